/*
 * Wraps a Java NavAppError so C# code can read its message and stack trace as strings;
 * IErrorCallback.OnError receives values of this type.
 */
#pragma warning disable 1591

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NavAppError']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/NavAppError", "", "Com.Zenmefen.Navapp.INavAppErrorInvoker")]
	public interface INavAppError : global::Android.Runtime.IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NavAppError']/method[@name='getErrorMessage' and count(parameter)=0]"
		string ErrorMessage {
			// Bound to Java getErrorMessage with descriptor ()Ljava/lang/String;, so the Java
			// string arrives as a C# string.
			[global::Android.Runtime.Register ("getErrorMessage", "()Ljava/lang/String;", "GetGetErrorMessageHandler:Com.Zenmefen.Navapp.INavAppErrorInvoker, ZalvaFen")]
			get;
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='NavAppError']/method[@name='getStackTraceString' and count(parameter)=0]"
		string StackTraceString {
			// Gives the stack trace as text, not as an exception object; the descriptor must keep
			// matching the Java method's string return.
			[global::Android.Runtime.Register ("getStackTraceString", "()Ljava/lang/String;", "GetGetStackTraceStringHandler:Com.Zenmefen.Navapp.INavAppErrorInvoker, ZalvaFen")]
			get;
		}
	}
}
#pragma warning restore 1591
