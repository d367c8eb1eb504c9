using System;

using Interfaces;
using PageBase;

using JalreRio;

namespace BusinessLogik {
	/// <summary>
	/// Shows the driver and co-driver of the given tour; the result goes only to the callback.
	/// </summary>
	public class CFahrerVerwaltung
		:PrabordBasePage, IWkModalDlg {
		private IWkModalDlgEventHandler m_ModalEvent;

		private String m_TourID;

		private string strTourFahrer;
		private string strTourBeifahrer;

		public static CFahrerVerwaltung ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string tourID)	{
			return new CFahrerVerwaltung(grafikAdapter, parent, tourID);
		}
		
		public new WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter) {
			m_ModalEvent = weiter;

			return this;
		}

  		/// <summary>
		/// Constructor
		/// </summary>
        public CFahrerVerwaltung(IWkGrafik grafikAdapter, IWkBasicDialog parent, String tourID)
			:base (55, grafikAdapter, parent, true) {

			m_TourID = tourID;
			// Driver and co-driver are read before InitializePage so the page can show them.
			TourenUtils.GetTourFahrerBeifahrer(tourID, out strTourFahrer, out strTourBeifahrer);

			InitializePage ();
		}

 		public override void OnDestroy() {
			// Logfile schreiben
			base.EventLog(LNG.DE(CWKLNG.WKT_(72971), this.GetType().ToString()));
		 }
		/// <summary>
		/// Action to do when the cancel button has been clicked.
		/// </summary>
		public override void OnCancel(object sender, EventArgs args) {
			if (m_ModalEvent == null)
			  {
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			  }
			else 
				m_ModalEvent(this, WkModalDlgResult.Cancel);

			Dispose();
		}

		/// <summary>
		/// Action to do when the Softkey OK has been clicked.
		/// </summary>
		public void OnOK(object sender, EventArgs e) {
			if (m_ModalEvent == null)
			  {
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			  }
			else 
			  m_ModalEvent(this, WkModalDlgResult.Ok);

			Dispose();
		}
        bool IWkModalDlg.ReturnToParent(bool refreshDialog) { return base.ReturnToParent(refreshDialog);}
	}
}
