#pragma warning disable 1591

namespace Com.Zenmefen.Navapp {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Debug']"
	[global::Android.Runtime.Register ("com/zenmefen/navapp/Debug", "", "Com.Zenmefen.Navapp.IDebugInvoker")]
	public interface IDebug : global::Android.Runtime.IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Debug']/method[@name='clearCurrentLocation' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.Debug.CurrentLocationListener']]"
		[global::Android.Runtime.Register ("clearCurrentLocation", "(Lcom/zenmefen/navapp/Debug$CurrentLocationListener;)V", "GetClearCurrentLocation_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_Handler:Com.Zenmefen.Navapp.IDebugInvoker, ZalvaFen")]
		void ClearCurrentLocation (global::Com.Zenmefen.Navapp.IDebugCurrentLocationListener p0);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Debug']/method[@name='registerInstructionListener' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.Debug.InstructionListener']]"
		[global::Android.Runtime.Register ("registerInstructionListener", "(Lcom/zenmefen/navapp/Debug$InstructionListener;)V", "GetRegisterInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_Handler:Com.Zenmefen.Navapp.IDebugInvoker, ZalvaFen")]
		void RegisterInstructionListener (global::Com.Zenmefen.Navapp.IDebugInstructionListener p0);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Debug']/method[@name='setCurrentLocation' and count(parameter)=2 and parameter[1][@type='com.zenmefen.navapp.Routeable'] and parameter[2][@type='com.zenmefen.navapp.Debug.CurrentLocationListener']]"
		[global::Android.Runtime.Register ("setCurrentLocation", "(Lcom/zenmefen/navapp/Routeable;Lcom/zenmefen/navapp/Debug$CurrentLocationListener;)V", "GetSetCurrentLocation_Lcom_zenmefen_navapp_Routeable_Lcom_zenmefen_navapp_Debug_CurrentLocationListener_Handler:Com.Zenmefen.Navapp.IDebugInvoker, ZalvaFen")]
		void SetCurrentLocation (global::Com.Zenmefen.Navapp.IRouteable p0, global::Com.Zenmefen.Navapp.IDebugCurrentLocationListener p1);
		
		
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Debug']/method[@name='startTripDemo' and count(parameter)=3 and parameter[1][@type='java.lang.Short'] and parameter[2][@type='boolean'] and parameter[3][@type='com.zenmefen.navapp.Debug.TripDemoListener']]"
		[global::Android.Runtime.Register ("startTripDemo", "(SZLcom/zenmefen/navapp/Debug$TripDemoListener;)V", "GetStartTripDemo_SZLcom_zenmefen_navapp_Debug_TripDemoListener_Handler:Com.Zenmefen.Navapp.IDebugInvoker, ZalvaFen")]
		void StartTripDemo (short p0, bool p1, global::Com.Zenmefen.Navapp.IDebugTripDemoListener p2);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Debug']/method[@name='stopTripDemo' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.Debug.TripDemoListener']]"
		[global::Android.Runtime.Register ("stopTripDemo", "(Lcom/zenmefen/navapp/Debug$TripDemoListener;)V", "GetStopTripDemo_Lcom_zenmefen_navapp_Debug_TripDemoListener_Handler:Com.Zenmefen.Navapp.IDebugInvoker, ZalvaFen")]
		void StopTripDemo (global::Com.Zenmefen.Navapp.IDebugTripDemoListener p0);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zenmefen.navapp']/interface[@name='Debug']/method[@name='unregisterInstructionListener' and count(parameter)=1 and parameter[1][@type='com.zenmefen.navapp.Debug.InstructionListener']]"
		[global::Android.Runtime.Register ("unregisterInstructionListener", "(Lcom/zenmefen/navapp/Debug$InstructionListener;)V", "GetUnregisterInstructionListener_Lcom_zenmefen_navapp_Debug_InstructionListener_Handler:Com.Zenmefen.Navapp.IDebugInvoker, ZalvaFen")]
		void UnregisterInstructionListener (global::Com.Zenmefen.Navapp.IDebugInstructionListener p0);
		
	}
}
#pragma warning restore 1591
