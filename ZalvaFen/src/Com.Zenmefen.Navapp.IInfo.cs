#pragma warning disable 1591

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Info']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/Info", "", "Com.Zenmefen.Navapp.IInfoInvoker")]
	public interface IInfo : global::Com.Zenmefen.Navapp.Internals.IData {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Info']/method[@name='getAttributeBoolean' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("getAttributeBoolean", "(Ljava/lang/String;)Z", "GetGetAttributeBoolean_Ljava_lang_String_Handler:Com.Zenmefen.Navapp.IInfoInvoker, ZalvaFen")]
		bool GetAttributeBoolean (string p0);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Info']/method[@name='getAttributeBoolean' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='boolean']]"
		[global::Android.Runtime.Register ("getAttributeBoolean", "(Ljava/lang/String;Z)Z", "GetGetAttributeBoolean_Ljava_lang_String_ZHandler:Com.Zenmefen.Navapp.IInfoInvoker, ZalvaFen")]
		bool GetAttributeBoolean (string p0, bool p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Info']/method[@name='getAttributeDouble' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("getAttributeDouble", "(Ljava/lang/String;)D", "GetGetAttributeDouble_Ljava_lang_String_Handler:Com.Zenmefen.Navapp.IInfoInvoker, ZalvaFen")]
		double GetAttributeDouble (string p0);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Info']/method[@name='getAttributeDouble' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='double']]"
		[global::Android.Runtime.Register ("getAttributeDouble", "(Ljava/lang/String;D)D", "GetGetAttributeDouble_Ljava_lang_String_DHandler:Com.Zenmefen.Navapp.IInfoInvoker, ZalvaFen")]
		double GetAttributeDouble (string p0, double p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Info']/method[@name='getAttributeInt' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("getAttributeInt", "(Ljava/lang/String;)I", "GetGetAttributeInt_Ljava_lang_String_Handler:Com.Zenmefen.Navapp.IInfoInvoker, ZalvaFen")]
		int GetAttributeInt (string p0);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Info']/method[@name='getAttributeInt' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register ("getAttributeInt", "(Ljava/lang/String;I)I", "GetGetAttributeInt_Ljava_lang_String_IHandler:Com.Zenmefen.Navapp.IInfoInvoker, ZalvaFen")]
		int GetAttributeInt (string p0, int p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Info']/method[@name='getAttributeJSONArray' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("getAttributeJSONArray", "(Ljava/lang/String;)Lorg/json/JSONArray;", "GetGetAttributeJSONArray_Ljava_lang_String_Handler:Com.Zenmefen.Navapp.IInfoInvoker, ZalvaFen")]
		global::Org.Json.JSONArray GetAttributeJSONArray (string p0);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Info']/method[@name='getAttributeJSONArray' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='org.json.JSONArray']]"
		[global::Android.Runtime.Register ("getAttributeJSONArray", "(Ljava/lang/String;Lorg/json/JSONArray;)Lorg/json/JSONArray;", "GetGetAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_Handler:Com.Zenmefen.Navapp.IInfoInvoker, ZalvaFen")]
		global::Org.Json.JSONArray GetAttributeJSONArray (string p0, global::Org.Json.JSONArray p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Info']/method[@name='getAttributeLong' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("getAttributeLong", "(Ljava/lang/String;)J", "GetGetAttributeLong_Ljava_lang_String_Handler:Com.Zenmefen.Navapp.IInfoInvoker, ZalvaFen")]
		long GetAttributeLong (string p0);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Info']/method[@name='getAttributeLong' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='long']]"
		[global::Android.Runtime.Register ("getAttributeLong", "(Ljava/lang/String;J)J", "GetGetAttributeLong_Ljava_lang_String_JHandler:Com.Zenmefen.Navapp.IInfoInvoker, ZalvaFen")]
		long GetAttributeLong (string p0, long p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Info']/method[@name='getAttributeString' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("getAttributeString", "(Ljava/lang/String;)Ljava/lang/String;", "GetGetAttributeString_Ljava_lang_String_Handler:Com.Zenmefen.Navapp.IInfoInvoker, ZalvaFen")]
		string GetAttributeString (string p0);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Info']/method[@name='getAttributeString' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("getAttributeString", "(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;", "GetGetAttributeString_Ljava_lang_String_Ljava_lang_String_Handler:Com.Zenmefen.Navapp.IInfoInvoker, ZalvaFen")]
		string GetAttributeString (string p0, string p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Info']/method[@name='setAttributeBoolean' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='boolean']]"
		[global::Android.Runtime.Register ("setAttributeBoolean", "(Ljava/lang/String;Z)V", "GetSetAttributeBoolean_Ljava_lang_String_ZHandler:Com.Zenmefen.Navapp.IInfoInvoker, ZalvaFen")]
		void SetAttributeBoolean (string p0, bool p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Info']/method[@name='setAttributeDouble' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='double']]"
		[global::Android.Runtime.Register ("setAttributeDouble", "(Ljava/lang/String;D)V", "GetSetAttributeDouble_Ljava_lang_String_DHandler:Com.Zenmefen.Navapp.IInfoInvoker, ZalvaFen")]
		void SetAttributeDouble (string p0, double p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Info']/method[@name='setAttributeInt' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register ("setAttributeInt", "(Ljava/lang/String;I)V", "GetSetAttributeInt_Ljava_lang_String_IHandler:Com.Zenmefen.Navapp.IInfoInvoker, ZalvaFen")]
		void SetAttributeInt (string p0, int p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Info']/method[@name='setAttributeJSONArray' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='org.json.JSONArray']]"
		[global::Android.Runtime.Register ("setAttributeJSONArray", "(Ljava/lang/String;Lorg/json/JSONArray;)V", "GetSetAttributeJSONArray_Ljava_lang_String_Lorg_json_JSONArray_Handler:Com.Zenmefen.Navapp.IInfoInvoker, ZalvaFen")]
		void SetAttributeJSONArray (string p0, global::Org.Json.JSONArray p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Info']/method[@name='setAttributeLong' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='long']]"
		[global::Android.Runtime.Register ("setAttributeLong", "(Ljava/lang/String;J)V", "GetSetAttributeLong_Ljava_lang_String_JHandler:Com.Zenmefen.Navapp.IInfoInvoker, ZalvaFen")]
		void SetAttributeLong (string p0, long p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Info']/method[@name='setAttributeString' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("setAttributeString", "(Ljava/lang/String;Ljava/lang/String;)V", "GetSetAttributeString_Ljava_lang_String_Ljava_lang_String_Handler:Com.Zenmefen.Navapp.IInfoInvoker, ZalvaFen")]
		void SetAttributeString (string p0, string p1);
		
	}
}
#pragma warning restore 1591
