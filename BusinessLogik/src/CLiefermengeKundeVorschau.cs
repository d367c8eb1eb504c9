/*
 * Shows a delivery preview for the current tour position: the customer number and address, the XE
 * and XF numbers, and the article. All of it is loaded once in the constructor from the tour and
 * position IDs held by CBcSetup.Instance. InitializeData fills the private strings and the public
 * m_aGasDaten, and then InitializePage lays them out. The menu opens CXEXFBearb; when that dialog
 * closes with OK, the XE and XF numbers are reloaded and written into their labels. OK and Cancel
 * report to the handler from DoModalNotBlocking and dispose the page.
 */
using Interfaces;
using PageBase;
using JalreRio;
using System;
using CommonUtilities;

namespace BusinessLogik
{
	/// <summary>
	/// Anzeige einer Lieferliste.
	/// </summary>
	public class CLiefermengeKundeVorschau : PrabordBasePage, IWkModalDlg
	{
		private string m_strAdresseKunde;
		private string m_strKdNrLinkerTeil;
		private string m_strXENr;
		private string m_strXFNr;
		#region IWkModalDlg members ----------------------------------------
		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		/// <summary>
		/// Set by DoModalNotBlocking. While it is null, OnOk and OnCancel show an error and return
		/// to the parent instead of reporting.
		/// </summary>
		private IWkModalDlgEventHandler m_ModalEvent;
		#endregion

		public static CLiefermengeKundeVorschau ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
		{
			return new CLiefermengeKundeVorschau(grafikAdapter, parent);
		}
		#region public stuff ----------------------------------------

		/// <summary>
		/// Holds the article and tank data. Its strKdNr keeps the full customer number, unlike the
		/// trimmed part used as the title.
		/// </summary>
		public DTO_GAS m_aGasDaten = new DTO_GAS();

		#endregion

		public CLiefermengeKundeVorschau(IWkGrafik grafikAdapter,
			IWkBasicDialog parent)
			: base((int)Dialoge.DLG_BCLIEFERMENGENKUNDE,
					grafikAdapter,
					parent,
					true)
		{
			InitializeData();
			InitializePage();
		}

		/// <summary>
		/// Befüllen der Datenfelder
		/// </summary>
		private void InitializeData()
		{
			ARTIKEL_DATA artikelDaten = ARTIKEL_DATA.GetArtikelDaten(TourenUtils.GetArtikelNrFromAuftrag(CBcSetup.Instance.m_strTourPosID));
			m_aGasDaten.strArtikelNr = artikelDaten.strArtikelNummer;
			m_aGasDaten.strArtikelName1 = PrabordBasePage.StammdatenUebersetzung(100, artikelDaten.strArtikelNummer, artikelDaten.strArtikelName1);

			// Kundendaten
			DB_KUNDEN_DATEN dbKundenDaten = new DB_KUNDEN_DATEN();
			// Kundendaten
			dbKundenDaten = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
			int iPos = dbKundenDaten.strKdNr.IndexOf(CWKLNG.NOWKT("#"));
			// The number is split only at a "#" after the first character. "12345#07" gives
			// "12345", while "#07" or a number without "#" is kept whole, then trimmed.
			if (iPos > 0)
			{
				m_strKdNrLinkerTeil = StringUtils.Substring(dbKundenDaten.strKdNr, 0, iPos);
			}
			else
			{
				m_strKdNrLinkerTeil = dbKundenDaten.strKdNr;
			}
			m_strKdNrLinkerTeil = m_strKdNrLinkerTeil.Trim();

			// KundenAdresse aus Kundendaten bilden
			m_strAdresseKunde = string.Format(PrabordDB.CWKLNG.NOWKT("{0}\n{1}\n{2}\n{3} {4} {5}"),
				dbKundenDaten.strName1,
				dbKundenDaten.strName2,
				dbKundenDaten.strStrasse,
				dbKundenDaten.strLand,
				dbKundenDaten.strPLZ,
				dbKundenDaten.strOrt);

			// XE-XF Daten
			m_strXENr = TourenUtils.GetXENr(CBcSetup.Instance.m_strTourID, false);
			// Only the last five characters are shown, so "0012345678" becomes "45678". OnEditXEXF
			// repeats this cut, so both places must change together.
			if (m_strXENr.Length > 5)
			{
				m_strXENr = m_strXENr.Substring(m_strXENr.Length - 5);
			}
			m_strXFNr = TourenUtils.GetXFNr(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, false);
			if (m_strXFNr.Length > 5)
			{
				m_strXFNr = m_strXFNr.Substring(m_strXFNr.Length - 5);
			}
			// Tankdaten
			m_aGasDaten.strKdNr = dbKundenDaten.strKdNr;
			m_aGasDaten.strTankID = TourenUtils.GetTourPosTankID(CBcSetup.Instance.m_strTourPosID, CBcSetup.Instance.m_strTourID);
			// Tank number and capacity are filled only when the position has a tank ID and a tank
			// record is found. Otherwise they keep the defaults of the new DTO_GAS.
			if (!string.IsNullOrEmpty(m_aGasDaten.strTankID))
			{
				DB_TANK_DATEN tankDaten = null;

				// ggfs. Daten aus der Datenbank holen
				tankDaten = DB_TANK_DATEN.GetTankDaten(m_aGasDaten.strTankID, CBcSetup.Instance.m_strTourPosID);

				if (tankDaten != null)
				{
					m_aGasDaten.strNSIS = tankDaten.strNSIS;
					m_aGasDaten.iTankKapazitaet = tankDaten.iKapazitaet;
				}
			}
		}

		/// <summary>
		/// The customer number and address, the XE and XF numbers (IDC_XE_NR, IDC_XF_NR, editable
		/// through the menu) and the article to deliver.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();

			// The title is the trimmed customer number part built in InitializeData.
			SetTitel(m_strKdNrLinkerTeil);

			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
			SetHeader();

			AddMenueBarItem(PrabordIcons.IDI_DETAILS, VISIBLE, CWKLNG.NOWKT("OnEditXEXF"), new EventHandler(OnEditXEXF));

			AddFiller(AutoID, BelowPreviousElement, 1);
			AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strAdresseKunde, NullWkEventHandler);
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			// OnEditXEXF uses these two IDs to find the labels it updates.
			AddLabel(CWKLNG.NOWKT("IDC_XE_NR"), BelowPreviousElement, Size_WrapContent, m_strXENr, NullWkEventHandler);
			AddLabel(CWKLNG.NOWKT("IDC_XF_NR"), BelowPreviousElement, Size_WrapContent, m_strXFNr, NullWkEventHandler);
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_aGasDaten.strArtikelNr + CWKLNG.BL + m_aGasDaten.strArtikelName1, NullWkEventHandler);

			ResumePageLayout(RootElement);
		}

		public void OnEditXEXF(object sender, EventArgs args)
		{
			CXEXFBearb.ShowDialog(m_GrafikAdapter,this).DoModalNotBlocking(
				(s, r) =>
				{
					// Cancel closes the edit dialog and returns here without refreshing this page.
					if(r.Status == WkModalDlgResult.CANCEL)
					{
						s.ReturnToParent(false);
						return;
					}
					if(r.Status == WkModalDlgResult.OK)
					{
						// After OK the numbers are read again through TourenUtils rather than
						// taken from the edit dialog, then cut to five characters as in
						// InitializeData.
						m_strXENr = TourenUtils.GetXENr(CBcSetup.Instance.m_strTourID, false);
						if (m_strXENr.Length > 5)
						{
							m_strXENr = m_strXENr.Substring(m_strXENr.Length - 5);
						}
						m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_XE_NR")), m_strXENr);
						m_strXFNr = TourenUtils.GetXFNr(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, false);
						if (m_strXFNr.Length > 5)
						{
							m_strXFNr = m_strXFNr.Substring(m_strXFNr.Length - 5);
						}
						m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_XF_NR")), m_strXFNr);
						s.ReturnToParent(false);
					}
				});
		}

		public void OnOk(object sender, EventArgs e)
		{
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182),GetType().Name)); // m_ModalEvent ist nicht gesetzt {0}.DoModal()?
				ReturnToParent(false);
			}
			else
			{
				// The OK result carries no data; the caller can read m_aGasDaten from the dialog
				// itself.
				m_ModalEvent(this, WkModalDlgResult.Ok);
			}
			Dispose();
		}

		public override void OnCancel(object sender, EventArgs args)
		{
			// Hides the soft keyboard before the page is reported as cancelled and disposed.
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182),GetType().Name)); // m_ModalEvent ist nicht gesetzt {0}.DoModal()?
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, WkModalDlgResult.Cancel);
			}
			Dispose();
		}

		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return ReturnToParent(refreshDialog);
		}

	}
}
