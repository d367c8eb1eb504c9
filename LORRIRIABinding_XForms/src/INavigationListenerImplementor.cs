/*
 * Adapts Java navigation listener callbacks to .NET delegates. Each interface method reads one
 * public delegate field and, if it is set, invokes it with the sender object stored at
 * construction and a new EventArgs holding the callback's arguments in their original order. The
 * constructor creates the backing Java object, so an instance can be handed to Java code as an
 * INavigationListener. Callers attach handlers by assigning or combining the delegate fields, and
 * __IsEmpty reports whether any remain set. The class keeps no other state, and a callback with no
 * subscriber is silently dropped.
 */
using System;
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria
{
	/// <summary>
	/// Names the Java class for this type. Because DoNotGenerateAcw is not set, the build generates
	/// a Java wrapper under this name, and the class name string in the constructor must match it
	/// exactly.
	/// </summary>
	[global::Android.Runtime.Register ("mono/de/velviren/android/lorriria/NavigationListenerImplementor")]
	internal sealed class INavigationListenerImplementor : global::Java.Lang.Object, global::DE.Velviren.Android.Lorriria.INavigationListener {
		/// <summary>
		/// Passed as the sender to every handler. It is set once in the constructor, never changed
		/// afterwards, and is null if the caller passed null.
		/// </summary>
		object sender;

		/// <summary>
		/// Two-phase Java construction: StartCreateInstance allocates an instance of the registered
		/// Java class and returns a local reference. The base constructor takes over that reference
		/// through TransferLocalRef, so this object owns the handle from this point on.
		/// </summary>
		public INavigationListenerImplementor (object sender) 
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/de/velviren/android/lorriria/NavigationListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			// Runs the no-argument Java constructor on the handle now held by this managed peer;
			// its "()V" signature must agree with the one passed to StartCreateInstance above.
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			// Assigned only after the Java constructor has run, so a callback fired during
			// construction would see a null sender.
			this.sender = sender;
		}

		/// <summary>
		/// A public field rather than an event, so subscribers use += and -= directly and any code
		/// holding the instance can also overwrite or clear it. __IsEmpty tests it against null.
		/// </summary>
		public EventHandler<global::DE.Velviren.Android.Lorriria.AppendDestinationAddressResultEventArgs> AppendDestinationAddressResultHandler;
				public void AppendDestinationAddressResult (int p0, int p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			// Copying the field into a local before the null check means a handler removed on
			// another thread between the check and the call cannot cause a NullReferenceException.
			// The snapshot's subscribers still run even if one of them unsubscribes in the
			// meantime.
			var __h = AppendDestinationAddressResultHandler;
			// With no subscriber the callback does nothing and no EventArgs is allocated. With
			// several subscribers, each runs in subscription order, and an exception from one
			// stops the rest and propagates out of this method.
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.AppendDestinationAddressResultEventArgs (p0, p1, p2));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.AppendDestinationCoordinateResultEventArgs> AppendDestinationCoordinateResultHandler;
				public void AppendDestinationCoordinateResult (int p0, int p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			var __h = AppendDestinationCoordinateResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.AppendDestinationCoordinateResultEventArgs (p0, p1, p2));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.AppendGeocodedDestinationResultEventArgs> AppendGeocodedDestinationResultHandler;
				public void AppendGeocodedDestinationResult (int p0, int p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			var __h = AppendGeocodedDestinationResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.AppendGeocodedDestinationResultEventArgs (p0, p1, p2));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.CalculateRoutesResultEventArgs> CalculateRoutesResultHandler;
				/// <summary>
				/// Unlike the three Append callbacks above, this one carries only two values, and
				/// the EventArgs constructor receives them in the same p0, p1 order.
				/// </summary>
				public void CalculateRoutesResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = CalculateRoutesResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.CalculateRoutesResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.CoiInfoEventArgs> CoiInfoHandler;
				/// <summary>
				/// Arguments are forwarded without checks or conversion, so null strings in p2 or
				/// p3 reach the handlers as null. For example, CoiInfo(1.5, 2.5, null, "x", 0)
				/// yields CoiInfoEventArgs(1.5, 2.5, null, "x", 0).
				/// </summary>
				public void CoiInfo (double p0, double p1, string p2, string p3, double p4)
		{
			var __h = CoiInfoHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.CoiInfoEventArgs (p0, p1, p2, p3, p4));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.CrossingInfoEventArgs> CrossingInfoHandler;
				/// <summary>
				/// Follows the same forwarding pattern, with three strings between the leading
				/// doubles and the trailing double. Argument order must stay intact because the
				/// EventArgs constructor is positional.
				/// </summary>
				public void CrossingInfo (double p0, double p1, string p2, string p3, string p4, double p5)
		{
			var __h = CrossingInfoHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.CrossingInfoEventArgs (p0, p1, p2, p3, p4, p5));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.DestinationReachedEventArgs> DestinationReachedHandler;
				public void DestinationReached (int p0)
		{
			var __h = DestinationReachedHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.DestinationReachedEventArgs (p0));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.GetCurrentDestinationResultEventArgs> GetCurrentDestinationResultHandler;
				/// <summary>
				/// Here the ApiError comes second and an extra int comes third, unlike the Append
				/// callbacks where ApiError is last; positions are copied exactly as received.
				/// </summary>
				public void GetCurrentDestinationResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1, int p2)
		{
			var __h = GetCurrentDestinationResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.GetCurrentDestinationResultEventArgs (p0, p1, p2));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.GetDestinationCoordinateCountResultEventArgs> GetDestinationCoordinateCountResultHandler;
				public void GetDestinationCoordinateCountResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1, int p2)
		{
			var __h = GetDestinationCoordinateCountResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.GetDestinationCoordinateCountResultEventArgs (p0, p1, p2));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.GetDestinationCoordinateResultEventArgs> GetDestinationCoordinateResultHandler;
				public void GetDestinationCoordinateResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1, double p2, double p3)
		{
			var __h = GetDestinationCoordinateResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.GetDestinationCoordinateResultEventArgs (p0, p1, p2, p3));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.GetEmergencyRouteRadiusResultEventArgs> GetEmergencyRouteRadiusResultHandler;
				public void GetEmergencyRouteRadiusResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1, int p2)
		{
			var __h = GetEmergencyRouteRadiusResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.GetEmergencyRouteRadiusResultEventArgs (p0, p1, p2));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.GetEmergencyRoutingEnabledResultEventArgs> GetEmergencyRoutingEnabledResultHandler;
				/// <summary>
				/// Passes the two bools and the trailing int through in position, after the int and
				/// the ApiError.
				/// </summary>
				public void GetEmergencyRoutingEnabledResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1, bool p2, bool p3, int p4)
		{
			var __h = GetEmergencyRoutingEnabledResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.GetEmergencyRoutingEnabledResultEventArgs (p0, p1, p2, p3, p4));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.GetReferenceRouteFileResultEventArgs> GetReferenceRouteFileResultHandler;
				/// <summary>
				/// The string comes before the ApiError in this signature, so
				/// GetReferenceRouteFileResultEventArgs takes (int, string, ApiError) rather than
				/// the (int, ApiError, ...) order of the other Get callbacks.
				/// </summary>
				public void GetReferenceRouteFileResult (int p0, string p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			var __h = GetReferenceRouteFileResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.GetReferenceRouteFileResultEventArgs (p0, p1, p2));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.InsertDestinationAddressResultEventArgs> InsertDestinationAddressResultHandler;
				public void InsertDestinationAddressResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = InsertDestinationAddressResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.InsertDestinationAddressResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.InsertDestinationCoordinateResultEventArgs> InsertDestinationCoordinateResultHandler;
				public void InsertDestinationCoordinateResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = InsertDestinationCoordinateResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.InsertDestinationCoordinateResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.InsertGeocodedDestinationResultEventArgs> InsertGeocodedDestinationResultHandler;
				public void InsertGeocodedDestinationResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = InsertGeocodedDestinationResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.InsertGeocodedDestinationResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.MarkDestinationCoordinateAsViaPointResultEventArgs> MarkDestinationCoordinateAsViaPointResultHandler;
				public void MarkDestinationCoordinateAsViaPointResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = MarkDestinationCoordinateAsViaPointResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.MarkDestinationCoordinateAsViaPointResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.NavigateWithGuiGeocodingResultEventArgs> NavigateWithGuiGeocodingResultHandler;
				public void NavigateWithGuiGeocodingResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = NavigateWithGuiGeocodingResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.NavigateWithGuiGeocodingResultEventArgs (p0, p1));
		}

		/// <summary>
		/// A plain EventHandler, because the callback has no parameters; handlers receive a new
		/// empty EventArgs on each call.
		/// </summary>
		public EventHandler NewRouteAvailableHandler;
				public void NewRouteAvailable ()
		{
			var __h = NewRouteAvailableHandler;
			if (__h != null)
				__h (sender, new System.EventArgs ());
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.RemoveAllDestinationCoordinatesResultEventArgs> RemoveAllDestinationCoordinatesResultHandler;
				public void RemoveAllDestinationCoordinatesResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = RemoveAllDestinationCoordinatesResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.RemoveAllDestinationCoordinatesResultEventArgs (p0, p1));
		}

		/// <summary>
		/// Same no-data pattern as NewRouteAvailable, so a handler cannot tell one call from
		/// another by its arguments.
		/// </summary>
		public EventHandler RouteCalculatedHandler;
				public void RouteCalculated ()
		{
			var __h = RouteCalculatedHandler;
			if (__h != null)
				__h (sender, new System.EventArgs ());
		}

		public EventHandler RoutingStartedHandler;
				public void RoutingStarted ()
		{
			var __h = RoutingStartedHandler;
			if (__h != null)
				__h (sender, new System.EventArgs ());
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.SetAsReferenceRouteResultEventArgs> SetAsReferenceRouteResultHandler;
				public void SetAsReferenceRouteResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = SetAsReferenceRouteResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.SetAsReferenceRouteResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.SetEmergencyRouteRadiusResultEventArgs> SetEmergencyRouteRadiusResultHandler;
				public void SetEmergencyRouteRadiusResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = SetEmergencyRouteRadiusResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.SetEmergencyRouteRadiusResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.SetEmergencyRoutingEnabledResultEventArgs> SetEmergencyRoutingEnabledResultHandler;
				public void SetEmergencyRoutingEnabledResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = SetEmergencyRoutingEnabledResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.SetEmergencyRoutingEnabledResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.SetRoutingModeHybridResultEventArgs> SetRoutingModeHybridResultHandler;
				public void SetRoutingModeHybridResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = SetRoutingModeHybridResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.SetRoutingModeHybridResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.SkipNextDestinationResultEventArgs> SkipNextDestinationResultHandler;
				public void SkipNextDestinationResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = SkipNextDestinationResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.SkipNextDestinationResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.StartAlternativeNavigationResultEventArgs> StartAlternativeNavigationResultHandler;
				public void StartAlternativeNavigationResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = StartAlternativeNavigationResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.StartAlternativeNavigationResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.StartNavigationResultEventArgs> StartNavigationResultHandler;
				public void StartNavigationResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = StartNavigationResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.StartNavigationResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.StartReferenceRouteResultEventArgs> StartReferenceRouteResultHandler;
				public void StartReferenceRouteResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = StartReferenceRouteResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.StartReferenceRouteResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.StartRouteFromFileResultEventArgs> StartRouteFromFileResultHandler;
				public void StartRouteFromFileResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = StartRouteFromFileResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.StartRouteFromFileResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.StartNavigationSimulationResultEventArgs> StartNavigationSimulationResultHandler;
				public void StartNavigationSimulationResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = StartNavigationSimulationResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.StartNavigationSimulationResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.StartTourResultEventArgs> StartTourResultHandler;
				public void StartTourResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = StartTourResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.StartTourResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.StatusInfoEventArgs> StatusInfoHandler;
				/// <summary>
				/// Forwards four doubles in order. Nothing here rate-limits or merges calls, so
				/// each Java invocation produces one round of handler calls.
				/// </summary>
				public void StatusInfo (double p0, double p1, double p2, double p3)
		{
			var __h = StatusInfoHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.StatusInfoEventArgs (p0, p1, p2, p3));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.StopNavigationResultEventArgs> StopNavigationResultHandler;
				public void StopNavigationResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = StopNavigationResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.StopNavigationResultEventArgs (p0, p1));
		}

		/// <summary>
		/// The last callback; its field is also the final term in __IsEmpty, which has to name
		/// every handler field declared in this class.
		/// </summary>
		public EventHandler<global::DE.Velviren.Android.Lorriria.SyncWithActiveNavigationResultEventArgs> SyncWithActiveNavigationResultHandler;
				public void SyncWithActiveNavigationResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = SyncWithActiveNavigationResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.SyncWithActiveNavigationResultEventArgs (p0, p1));
		}

		/// <summary>
		/// Returns true only when every handler field is null. The value argument must not be null,
		/// since the first field access would throw a NullReferenceException.
		/// </summary>
		internal static bool __IsEmpty (global::DE.Velviren.Android.Lorriria.INavigationListenerImplementor value)
		{
			// A handler on any single field makes the whole expression false. A handler field
			// added to the class without a matching term here would be ignored by this check.
			return value.AppendDestinationAddressResultHandler == null && value.AppendDestinationCoordinateResultHandler == null && value.AppendGeocodedDestinationResultHandler == null && value.CalculateRoutesResultHandler == null && value.CoiInfoHandler == null && value.CrossingInfoHandler == null && value.DestinationReachedHandler == null && value.GetCurrentDestinationResultHandler == null && value.GetDestinationCoordinateCountResultHandler == null && value.GetDestinationCoordinateResultHandler == null && value.GetEmergencyRouteRadiusResultHandler == null && value.GetEmergencyRoutingEnabledResultHandler == null && value.GetReferenceRouteFileResultHandler == null && value.InsertDestinationAddressResultHandler == null && value.InsertDestinationCoordinateResultHandler == null && value.InsertGeocodedDestinationResultHandler == null && value.MarkDestinationCoordinateAsViaPointResultHandler == null && value.NavigateWithGuiGeocodingResultHandler == null && value.NewRouteAvailableHandler == null && value.RemoveAllDestinationCoordinatesResultHandler == null && value.RouteCalculatedHandler == null && value.RoutingStartedHandler == null && value.SetAsReferenceRouteResultHandler == null && value.SetEmergencyRouteRadiusResultHandler == null && value.SetEmergencyRoutingEnabledResultHandler == null && value.SetRoutingModeHybridResultHandler == null && value.SkipNextDestinationResultHandler == null && value.StartAlternativeNavigationResultHandler == null && value.StartNavigationResultHandler == null && value.StartReferenceRouteResultHandler == null && value.StartRouteFromFileResultHandler == null && value.StartNavigationSimulationResultHandler == null && value.StartTourResultHandler == null && value.StatusInfoHandler == null && value.StopNavigationResultHandler == null && value.SyncWithActiveNavigationResultHandler == null;
		}
	}
}
