/*
 * Bridges PoiListener callbacks into .NET events: each callback's arguments are wrapped in an
 * immutable EventArgs class and passed to the matching handler field. IPoiListenerImplementor is a
 * Java-registered object that implements IPoiListener, so the Java side can call its seven
 * callback methods directly. Each method reads its handler field and, if one is attached, invokes
 * it with the sender captured at construction and a new EventArgs built from the arguments.
 * __IsEmpty lets the owner tell whether any handler is still attached to an instance.
 */
using System;
using Android.Runtime;

namespace DE.Velviren.Android.Lorriria {
	/// <summary>
	/// Holds the two values of an addPoiItemResult callback; both are fixed in the constructor and
	/// exposed only through getters, so a handler cannot change what other handlers see.
	/// </summary>
	public class AddPoiItemResultEventArgs : EventArgs {
		public AddPoiItemResultEventArgs (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}
		int p0;
		public int P0 {
			get { return p0; }
		}

		global::DE.Velviren.Android.Lorriria.Enums.ApiError p1;
		public global::DE.Velviren.Android.Lorriria.Enums.ApiError P1 {
			get { return p1; }
		}
	}

	public class AddPoiLayerResultEventArgs : EventArgs {
		public AddPoiLayerResultEventArgs (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}
		int p0;
		public int P0 {
			get { return p0; }
		}

		global::DE.Velviren.Android.Lorriria.Enums.ApiError p1;
		public global::DE.Velviren.Android.Lorriria.Enums.ApiError P1 {
			get { return p1; }
		}
	}

	public class DeleteAllPoiLayerResultEventArgs : EventArgs {
		public DeleteAllPoiLayerResultEventArgs (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}
		int p0;
		public int P0 {
			get { return p0; }
		}

		global::DE.Velviren.Android.Lorriria.Enums.ApiError p1;
		public global::DE.Velviren.Android.Lorriria.Enums.ApiError P1 {
			get { return p1; }
		}
	}

	/// <summary>
	/// Unlike the other result classes, this one carries two ints ahead of the ApiError, matching
	/// the three-argument DeletePoiItemResult callback in order.
	/// </summary>
	public class DeletePoiItemResultEventArgs : EventArgs {
		public DeletePoiItemResultEventArgs (int p0, int p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
		}
		int p0;
		public int P0 {
			get { return p0; }
		}

		int p1;
		public int P1 {
			get { return p1; }
		}

		global::DE.Velviren.Android.Lorriria.Enums.ApiError p2;
		public global::DE.Velviren.Android.Lorriria.Enums.ApiError P2 {
			get { return p2; }
		}
	}

	public class DeletePoiLayerResultEventArgs : EventArgs {
		public DeletePoiLayerResultEventArgs (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}
		int p0;
		public int P0 {
			get { return p0; }
		}

		global::DE.Velviren.Android.Lorriria.Enums.ApiError p1;
		public global::DE.Velviren.Android.Lorriria.Enums.ApiError P1 {
			get { return p1; }
		}
	}

	/// <summary>
	/// Carries the two strings of an OnPoiClicked callback unchanged, in the order they were
	/// received.
	/// </summary>
	public class PoiClickedEventArgs : EventArgs {
		public PoiClickedEventArgs (string p0, string p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}
		string p0;
		public string P0 {
			get { return p0; }
		}

		string p1;
		public string P1 {
			get { return p1; }
		}
	}

	public class ShowPoiLayerResultEventArgs : EventArgs {
		public ShowPoiLayerResultEventArgs (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}
		int p0;
		public int P0 {
			get { return p0; }
		}

		global::DE.Velviren.Android.Lorriria.Enums.ApiError p1;
		public global::DE.Velviren.Android.Lorriria.Enums.ApiError P1 {
			get { return p1; }
		}
	}

	/// <summary>
	/// The Register name lets the Android runtime create and look up the Java peer under this path;
	/// it must match the name passed to StartCreateInstance in the constructor.
	/// </summary>
	[global::Android.Runtime.Register ("mono/de/velviren/android/lorriria/PoiListenerImplementor")]
	sealed class IPoiListenerImplementor : global::Java.Lang.Object, global::DE.Velviren.Android.Lorriria.IPoiListener {
		/// <summary>
		/// Passed as the sender argument of every event this instance raises, so handlers see the
		/// owner object rather than this listener.
		/// </summary>
		object sender;

		/// <summary>
		/// The base call creates the Java instance through its no-argument constructor and takes
		/// over its local reference; FinishCreateInstance then completes construction on that
		/// Handle, so the two calls must stay in this order.
		/// </summary>
		public IPoiListenerImplementor (object sender) : base (
			global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/de/velviren/android/lorriria/PoiListenerImplementor", "()V"),
			JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
			this.sender = sender;
		}

		/// <summary>
		/// Public field rather than an event; while it is null, AddPoiItemResult callbacks are
		/// dropped without error.
		/// </summary>
		public EventHandler<global::DE.Velviren.Android.Lorriria.AddPoiItemResultEventArgs> AddPoiItemResultHandler;
		public void AddPoiItemResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			// The handler is read into a local once, so a handler removed between the null check
			// and the call cannot cause a null invocation.
			var __h = AddPoiItemResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.AddPoiItemResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.AddPoiLayerResultEventArgs> AddPoiLayerResultHandler;
		public void AddPoiLayerResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = AddPoiLayerResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.AddPoiLayerResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.DeleteAllPoiLayerResultEventArgs> DeleteAllPoiLayerResultHandler;
		public void DeleteAllPoiLayerResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = DeleteAllPoiLayerResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.DeleteAllPoiLayerResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.DeletePoiItemResultEventArgs> DeletePoiItemResultHandler;
		public void DeletePoiItemResult (int p0, int p1, global::DE.Velviren.Android.Lorriria.Enums.ApiError p2)
		{
			var __h = DeletePoiItemResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.DeletePoiItemResultEventArgs (p0, p1, p2));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.DeletePoiLayerResultEventArgs> DeletePoiLayerResultHandler;
		public void DeletePoiLayerResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = DeletePoiLayerResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.DeletePoiLayerResultEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.PoiClickedEventArgs> OnPoiClickedHandler;
		public void OnPoiClicked (string p0, string p1)
		{
			var __h = OnPoiClickedHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.PoiClickedEventArgs (p0, p1));
		}

		public EventHandler<global::DE.Velviren.Android.Lorriria.ShowPoiLayerResultEventArgs> ShowPoiLayerResultHandler;
		public void ShowPoiLayerResult (int p0, global::DE.Velviren.Android.Lorriria.Enums.ApiError p1)
		{
			var __h = ShowPoiLayerResultHandler;
			if (__h != null)
				__h (sender, new global::DE.Velviren.Android.Lorriria.ShowPoiLayerResultEventArgs (p0, p1));
		}
		/// <summary>
		/// Returns true only when all seven handler fields are null; a single attached handler
		/// makes it false. Passing a null value throws NullReferenceException.
		/// </summary>
		internal static bool __IsEmpty (IPoiListenerImplementor value)
		{
			return value.AddPoiItemResultHandler == null &&  value.AddPoiLayerResultHandler == null &&  value.DeleteAllPoiLayerResultHandler == null &&  value.DeletePoiItemResultHandler == null &&  value.DeletePoiLayerResultHandler == null &&  value.OnPoiClickedHandler == null &&  value.ShowPoiLayerResultHandler == null;
		}
	}
}
