/*
 * Implements the Java geocoder listener interface in .NET by turning each callback into a delegate
 * call. The constructor creates the Java-side instance in two steps and then stores sender. Each
 * callback reads its handler field into a local; if the handler is not null, it invokes it with
 * sender and a new event-args object built from the callback's arguments. __IsEmpty reports
 * whether neither handler is attached.
 */
using System;
using Android.Runtime;
using Java.Interop;
using DE.Velviren.Android.Lorriria.Enums;

namespace DE.Velviren.Android.Lorriria {
	[global::Android.Runtime.RegisterAttribute ("mono/de/velviren/android/lorriria/GeocoderListenerImplementor")]
	internal sealed class IGeocoderListenerImplementor : global::Java.Lang.Object, IGeocoderListener {
		/// <summary>
		/// Passed as the sender to every handler call; it can be any value, including null.
		/// </summary>
		object sender;
	
		/// <summary>
		/// The base constructor receives the new local reference with TransferLocalRef, so the
		/// wrapper takes ownership of it. FinishCreateInstance then runs the Java no-argument
		/// constructor on that handle, before sender is stored.
		/// </summary>
		public IGeocoderListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/de/velviren/android/lorriria/GeocoderListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V", new JValue[]{});
			this.sender = sender;
		}
		
		/// <summary>
		/// These are public delegate fields, not events, so callers can assign or combine them
		/// directly; null means nothing is listening.
		/// </summary>
		public EventHandler<GeocodeAddressResultEventArgs> GeocodeAddressResultHandler;
		public EventHandler<GetGeocodedAddressResultEventArgs> GetGeocodedAddressResultHandler;
		
		public void GeocodeAddressResult (int p0, int p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			// Copying the field to a local first means a change to the field between the null
			// check and the call cannot lead to invoking null.
			var __h = GeocodeAddressResultHandler;
			if (__h != null)
				__h (sender, new GeocodeAddressResultEventArgs (p0, p1, p2));
		}
		
		public void GetGeocodedAddressResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1, double p2, double p3, string p4, string p5, string p6, string p7, string p8, string p9)
		{
			// Uses the same copy-then-check step, then passes all ten callback values to the event
			// args in their original order.
			var __h = GetGeocodedAddressResultHandler;
			if (__h != null)
				__h (sender, new GetGeocodedAddressResultEventArgs (p0, p1, p2, p3, p4, p5, p6, p7, p8, p9));
		}
		
		/// <summary>
		/// Returns true only when both handler fields are null. value is dereferenced directly, so
		/// it must not be null.
		/// </summary>
		internal static bool __IsEmpty (IGeocoderListenerImplementor value)
		{
			return value.GeocodeAddressResultHandler == null && value.GetGeocodedAddressResultHandler == null;
		}
	}
}
