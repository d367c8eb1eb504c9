#pragma warning disable 1591

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Debug.InstructionListener']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/Debug$InstructionListener", "", "Com.Zenmefen.Navapp.IDebugInstructionListenerInvoker")]
	public interface IDebugInstructionListener : global::Com.Zenmefen.Navapp.Internals.ICallback {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Debug.InstructionListener']/method[@name='onInstruction' and count(parameter)=1 and parameter[1][@type='org.json.JSONObject']]"
		[global::Android.Runtime.Register ("onInstruction", "(Lorg/json/JSONObject;)V", "GetOnInstruction_Lorg_json_JSONObject_Handler:Com.Zenmefen.Navapp.IDebugInstructionListenerInvoker, ZalvaFen")]
		void OnInstruction (global::Org.Json.JSONObject p0);
		
	}
}
#pragma warning restore 1591
