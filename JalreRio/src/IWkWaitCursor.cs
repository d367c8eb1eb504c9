using System;

namespace JalreRio {
	/// <summary>
	/// A wait cursor shows text and a stop button while work runs.
	/// </summary>
	public interface IWkWaitCursor : IWkHasSetText {

		/// <summary>
		/// display a stop button with user text
		/// </summary>
		void Start( String text, int timeoutSec, EventHandler dothis);
		/// <summary>
		/// This overload adds a handler that runs when the user cancels.
		/// </summary>
		void Start( String text, int timeoutSec, EventHandler dothis, EventHandler doThisIfCancel);

		/// <summary>
		/// stop immediately without dothis (usually no call to RunWorkerCompleted
		/// </summary>
		void Cancel();

		/// <summary>
		/// true wert zeigt an, dass Waitcursor wird ausgeführt.
		/// </summary>
		bool IsRunning {
			get;
		}

		bool WaitInfinitely {
			get;
			set;
		}

		void Interrupt();

		/// end and dothis
		void Proceed();
	}
}
