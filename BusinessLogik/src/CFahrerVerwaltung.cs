/*
 * Shows the driver and co-driver of one tour as display-only choosers and reports the outcome to a
 * caller-supplied handler. The constructor looks both people up for the given tour ID before
 * building the page, so the page shows the data as it was at construction. Callers create it
 * through ShowDialog and then call DoModalNotBlocking to register the handler. OK and cancel pass
 * Ok or Cancel to that handler, or, if none was registered, show an error and return to the
 * parent; in every case the page is then disposed.
 */
using System;

using Interfaces;
using PageBase;

using JalreRio;

namespace BusinessLogik {
	public class CFahrerVerwaltung
		:PrabordBasePage, IWkModalDlg {
		private IWkModalDlgEventHandler m_ModalEvent;

		private String m_TourID;

		private string strTourFahrer;
		private string strTourBeifahrer;

		public static CFahrerVerwaltung ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string tourID)	{
			return new CFahrerVerwaltung(grafikAdapter, parent, tourID);
		}
		
		/// <summary>
		/// Stores the handler that OnOK and OnCancel invoke and returns the page itself rather than
		/// a result, so the outcome only ever arrives through that handler.
		/// </summary>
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
			// Fills both name fields through out parameters; this must run before InitializePage,
			// which reads them.
			TourenUtils.GetTourFahrerBeifahrer(tourID, out strTourFahrer, out strTourBeifahrer);

			InitializePage ();
		}

		/// <summary>
		/// Driver and co-driver of the tour, each with its icon; OK closes.
		/// </summary>
		public override void InitializePage() {
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();

			SetTitel(m_TourID);

			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOK), true); // Ok
			SetHeader();

			// Both choosers use NullWkEventHandler, so tapping them does nothing and the names
			// cannot be changed here.
			AddChooser(CWKLNG.NOWKT("IDC_FAHRER"), BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRER), TourenUtils.GetPersonNameVorname(strTourFahrer, false) + CWKLNG.BL, null, NullWkEventHandler);
			AddChooser(CWKLNG.NOWKT("IDC_BEIFAHRER"), BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_BEIFAHRER), TourenUtils.GetPersonNameVorname(strTourBeifahrer, false) + CWKLNG.BL, null, NullWkEventHandler);

			ResumePageLayout(RootElement);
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
