using System;
using System.Threading;

namespace Valralix.Mobile.Utils
{
	//==========================================================================
	/// <summary>Die Klasse kapselt die Synchronisationsobject Event für der Android.</summary>
	public class CWkEventAndroid : CWkEvent, IDisposable
	{
		//----------------------------------------------------------------------
		private EventWaitHandle m_aEvent;
		//----------------------------------------------------------------------
		/// <summary>Kunstruktor.</summary>
		/// <param name="bManualReset">Der manuelle Event.
		/// <br><b>TRUE</b> - manuelle Event.</br>
		/// <br><b>FALSE</b> - Auto-Event.</br></param>
		/// <param name="bInitialState">Der Anfangszustand.
		/// <br><b>TRUE</b> - der Event ist gesetzt.</br>
		/// <br><b>FALSE</b> - der Event ist nicht gesetzt.</br></param>
		/// <param name="sName">Der Name des Events für Zugriff auf anderen Prozessen.</param>
		public CWkEventAndroid(bool bManualReset, bool bInitialState, string sName)
		{
			// A null name creates an unnamed event local to the process. With a name, an event
			// already existing under it is opened instead, and then bInitialState does not apply.
			m_aEvent = new EventWaitHandle(bInitialState, bManualReset ? EventResetMode.ManualReset : EventResetMode.AutoReset, sName);
		}
		//----------------------------------------------------------------------
		/// <summary>Die Funktion setzt der Event.</summary>
		public void Set() { m_aEvent.Set(); }
		//----------------------------------------------------------------------
		/// <summary>Die Funktion setzt der Event zurück.</summary>
		public void Reset() { m_aEvent.Reset(); }
		//----------------------------------------------------------------------
		/// <summary>Die Funktion wartet bis der Event gesetzt wird.</summary>
		public void Wait() { m_aEvent.WaitOne(); }
		//----------------------------------------------------------------------
		/// <summary>Die Funktion wartet bis der Event gesetzt wird oder die angegebene Wartezeit vorüber ist.</summary>
		/// <param name="nWaitMs">Die Wartezeit in Millisekunden.</param>
		/// <returns>
		/// <br><b>TRUE</b> - der Event ist gesetzt.</br>
		/// <br><b>FALSE</b> - die Wartezeit ist vorüber.</br></returns>
		public bool Wait(uint nWaitMs) { return m_aEvent.WaitOne((int)nWaitMs); }
		
		public void Dispose()
		{
			Dispose(true);
			// The handle is already released here, so the finalizer has nothing left to do and is
			// skipped.
			System.GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// The finalizer passes false, so it never touches m_aEvent, which may already have
			// been finalized itself. After Dispose, calls on the event throw
			// ObjectDisposedException.
			if(disposing) m_aEvent.Dispose();
		}
		
		~CWkEventAndroid()
		{
			Dispose(false);
		}
	}
}
