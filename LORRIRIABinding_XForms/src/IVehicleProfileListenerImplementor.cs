/*
 * Implements the vehicle-profile listener interface on a Java peer object and turns each callback
 * into a call on a matching handler field. The constructor first creates the Java instance, then
 * stores the sender that every handler receives as its first argument. Each of the six callback
 * methods reads its handler field once, does nothing if it is null, and otherwise passes the
 * callback's arguments unchanged and in the same order into a new event-args object. __IsEmpty
 * reports whether all six handler fields are unset.
 */
using System;
using Android.Runtime;
using DE.Velviren.Android.Lorriria.Enums;


namespace DE.Velviren.Android.Lorriria
{

    [global::Android.Runtime.Register ("mono/de/velviren/android/lorriria/VehicleProfileListenerImplementor")]
    internal sealed class IVehicleProfileListenerImplementor : global::Java.Lang.Object, global::DE.Velviren.Android.Lorriria.IVehicleProfileListener
    {
        /// <summary>
        /// Passed as the sender of every handler call; it is set after the Java instance exists and
        /// is never changed afterwards.
        /// </summary>
        object sender;

	    /// <summary>
	    /// These are public fields rather than events, so callers assign or combine delegates
	    /// directly; a field left null makes its callback a no-op.
	    /// </summary>
	    public System.EventHandler<ActivateExtendedVehicleAttributesResultEventArgs> ActivateExtendedVehicleAttributesResultHandler;
	    public System.EventHandler<ActivateVehicleProfileResultEventArgs> ActivateVehicleProfileResultHandler;
	    public System.EventHandler<GetActiveVehicleProfileResultEventArgs> GetActiveVehicleProfileResultHandler;
	    public System.EventHandler<GetVehicleProfileResultEventArgs> GetVehicleProfileResultHandler;
	    public System.EventHandler<GetVehicleProfilesCountResultEventArgs> GetVehicleProfilesCountResultHandler;
	    public System.EventHandler<SetExtendedVehicleAttributesResultEventArgs> SetExtendedVehicleAttributesResultHandler;

        /// <summary>
        /// The Java instance is made through its no-argument constructor, and TransferLocalRef
        /// hands the new local reference to the base object to own.
        /// </summary>
        public IVehicleProfileListenerImplementor (object sender) : base (
            global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/de/velviren/android/lorriria/VehicleProfileListenerImplementor", "()V"),
            JniHandleOwnership.TransferLocalRef)
        {
            // Completes the creation begun in the base-constructor argument, using the same
            // no-argument signature.
            global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
            this.sender = sender;
        }

        public void ActivateExtendedVehicleAttributesResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
        {
            // Copied to a local first, so a handler cleared on another thread between the null
            // check and the call cannot cause a null invocation.
            var __h = ActivateExtendedVehicleAttributesResultHandler;
            if (__h != null)
                __h (sender, new ActivateExtendedVehicleAttributesResultEventArgs (p0, p1));
        }

        public void ActivateVehicleProfileResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
        {
            var __h = ActivateVehicleProfileResultHandler;
            if (__h != null)
                __h (sender, new ActivateVehicleProfileResultEventArgs (p0, p1));
        }

        public void GetActiveVehicleProfileResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1, int p2)
        {
            var __h = GetActiveVehicleProfileResultHandler;
            if (__h != null)
                __h (sender, new GetActiveVehicleProfileResultEventArgs (p0, p1, p2));
        }

        /// <summary>
        /// The twelve values pass through in order and appear as P0 to P11 on the event args.
        /// </summary>
        public void GetVehicleProfileResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1, string p2, global::DE.Velviren.Android.Lorriria.Enums.VehicleType p3, int p4, double p5, double p6, double p7, double p8, double p9, int p10, global::DE.Velviren.Android.Lorriria.Enums.VehicleLoadTrc p11)
        {
            var __h = GetVehicleProfileResultHandler;
            if (__h != null)
                __h (sender, new GetVehicleProfileResultEventArgs (p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11));
        }

        public void GetVehicleProfilesCountResult (int p0, int p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2)
        {
            var __h = GetVehicleProfilesCountResultHandler;
            if (__h != null)
                __h (sender, new GetVehicleProfilesCountResultEventArgs (p0, p1, p2));
        }

        public void SetExtendedVehicleAttributesResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
        {
            var __h = SetExtendedVehicleAttributesResultHandler;
            if (__h != null)
                __h (sender, new SetExtendedVehicleAttributesResultEventArgs (p0, p1));
        }

        /// <summary>
        /// True only when none of the six handler fields is set, so a caller can tell whether the
        /// listener still forwards anything; passing null for value throws.
        /// </summary>
        internal static bool __IsEmpty (IVehicleProfileListenerImplementor value)
        {
            return value.ActivateExtendedVehicleAttributesResultHandler == null && value.ActivateVehicleProfileResultHandler == null && value.GetActiveVehicleProfileResultHandler == null && value.GetVehicleProfileResultHandler == null && value.GetVehicleProfilesCountResultHandler == null && value.SetExtendedVehicleAttributesResultHandler == null;
        }
    }
}
