/*
 * Edits the tractor-trailer pairing of the current tour: it loads the tour's vehicle and trailer,
 * lets the user replace the trailer and, on OK, stores both in the setup. A trailer choice is
 * written to the tour at once through TourenUtils.SetTourFazTrailer, and the page then rebuilds
 * itself through RefreshDialog, which creates a fresh CFazDef and hands it the modal handler.
 * While m_bKmStandNeuSetzenErlaubt is true, a checkbox offers a km change dialog; a confirmed
 * change writes WriteSatzart190, switches the setup trailer and clears the flag, so the rebuilt
 * page has no checkbox. Cancel, while the flag is still set, restores the tour's trailer from the
 * setup value.
 */
using System;

using Interfaces;
using PageBase;

using JalreRio;

// WerteInDB - QU_TOU_FAZ_TRAILER

namespace BusinessLogik {
	/// <summary>
	/// Selection of tractor and trailer for the current tour.
	/// </summary>
	public class CFazDef
		:PrabordBasePage, IWkModalDlg {
		/// <summary>
		/// Bestimmt, ob eine KM-Stand-Abfrage nach einem Zugmaschinen-Wechsel zulaessig ist.
		/// </summary>
		private bool m_bKmStandNeuSetzenErlaubt;

		private IWkModalDlgEventHandler m_ModalEvent;

		/// <summary>
		/// Trailer number shown in IDC_TRACTOR: loaded from strTrailerNummer, replaced by either
		/// selection path and written to SETUP_HAENGER on OK.
		/// </summary>
		private string m_strTractorNr = "";

		DB_TOUR_FAZ_TRAILER_DATEN m_aDBTourFazTrailerDaten = new DB_TOUR_FAZ_TRAILER_DATEN();

		public static CFazDef ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent) {
			// ShowDialog passes true, so the km checkbox is offered; only RefreshDialog passes a
			// flag that may have been cleared.
			return new CFazDef(grafikAdapter, parent, true);
		}

		/// <summary>
		/// Gets the current active dialog.
		/// Blocking mode: This returns the result value.
		/// Not blocking mode: This returns the dialog itself.
		/// </summary>
		public new WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter) {
			m_ModalEvent = weiter;

			return this;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public CFazDef(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool bKmStandNeuSetzenErlaubt)
			:base (76, grafikAdapter, parent, true) {
			m_bKmStandNeuSetzenErlaubt = bKmStandNeuSetzenErlaubt;
			InitializeData();
			InitializePage();
		}

		private void InitializeData() {
			TourenUtils.GetTourFazTrailerDaten(CBcSetup.Instance.m_strTourID, m_aDBTourFazTrailerDaten);
			m_strTractorNr = m_aDBTourFazTrailerDaten.strTrailerNummer;
		}
		
		/// <summary>
		/// The tour's vehicle, the trailer chooser (OnAuswahlTractor) and, while allowed, the box
		/// that sets a new odometer reading for the changed vehicle.
		/// </summary>
		public override void InitializePage() {
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();

			SetTitel(string.Empty);

			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
			SetHeader();

			AddChooser(CWKLNG.NOWKT("IDC_FAHRZEUG"), BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRZEUG), m_aDBTourFazTrailerDaten.strFazKennzeichen + CWKLNG.BL, null, NullWkEventHandler);

			// With no trailer number the empty value is shown as is; otherwise the registration
			// from GetKennzeichen with list kind 0, then " (", the number and CWKLNG.BRE.
			string strTractor = m_strTractorNr;
			if (!String.IsNullOrEmpty(m_strTractorNr)) {
				strTractor = TourenUtils.GetKennzeichen(m_strTractorNr, 0) + CWKLNG.NOWKT(" (") + m_strTractorNr + CWKLNG.BRE;
			}
			AddChooser(CWKLNG.NOWKT("IDC_TRACTOR"), BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_HAENGER), strTractor + CWKLNG.BL, LNG.DE(CWKLNG.WKT_(3942)), new WkEventHandler(OnAuswahlTractor));

			if (m_bKmStandNeuSetzenErlaubt) {
				AddCheckBox(CWKLNG.NOWKT("IDC_KM_NEU"), BelowPreviousElement, Size_WrapContent, string.Empty, new WkEventHandler(OnKmStandNeuSetzen));
			}

			ResumePageLayout(RootElement);
		}

		#region EventHandling - Selection Dialog Field
		public void OnAuswahlTractor(object sender, EventArgs e) {
			// The INI setting TruckWechsel, default 1, picks how the trailer is changed: 1 opens
			// the trailer list, 2 asks for free text input, and any other value makes the chooser
			// do nothing.
			int iTrailerWechsel = WkSessionData.Instance.INI_Ablauf.GetInt(
			    CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale")
			    ,CWKLNG.NOWKT("TruckWechsel") ,1);

			if (iTrailerWechsel == 1)
			  {
				int iTyp = 1;	// 1: Trailer-Auswahl-Liste

				// The current trailer number is passed both as preselection and as second ID. On
				// OK the tour is updated immediately and the page rebuilt; on any other result
				// only the selection dialog is closed.
				CTrailerAuswahl.ShowDialog(m_GrafikAdapter, this,
					m_aDBTourFazTrailerDaten.strTrailerNummer, m_aDBTourFazTrailerDaten.strTrailerNummer, iTyp, false).DoModalNotBlocking(
				       delegate (IWkModalDlg s, WkModalDlgResult r)
				       {
						if (r.Status == WkModalDlgResult.OK) {
							CTrailerAuswahl _CTrailerAuswahl = (CTrailerAuswahl)s;
							m_strTractorNr = _CTrailerAuswahl.m_strSelectedRessourcenID;
							TourenUtils.SetTourFazTrailer(CBcSetup.Instance.m_strTourID,
								m_aDBTourFazTrailerDaten.strFazNummer,
								_CTrailerAuswahl.m_strSelectedRessourcenID);
							RefreshDialog();
						} else
							s.ReturnToParent(false);
					});
			  }

			else if (iTrailerWechsel == 2)
			  {
				String sBezeichnung = LNG.DE(CWKLNG.WKT_(3942));
				String sWert = CWKLNG.WKT_(8457);

				CMengeEingabe.ShowDialog(m_GrafikAdapter, this, sBezeichnung, sWert,
				    "", 0.6, true, true, true).DoModalNotBlocking(
				        delegate (IWkModalDlg s, WkModalDlgResult r)
				        {
					// The typed value becomes the trailer number as entered, without a lookup
					// against any list.
					CMengeEingabe _CMengeEingabe = (CMengeEingabe)s;
					if (r.Status == WkModalDlgResult.OK) {
						m_strTractorNr = _CMengeEingabe.m_strMenge;
						TourenUtils.SetTourFazTrailer(CBcSetup.Instance.m_strTourID,
							m_aDBTourFazTrailerDaten.strFazNummer,
							m_strTractorNr);
						RefreshDialog();
					} else
						s.ReturnToParent(false);
				});
			  }
		}
		#endregion

		#region EventHandling - CheckBox
		private void OnKmStandNeuSetzen(object sender, EventArgs e) {
			// Nothing happens when no trailer is chosen or it equals the setup trailer, since then
			// there is no change to record.
			if (String.IsNullOrEmpty(m_strTractorNr)) {
				return;
			}
			if (m_strTractorNr == CBcSetup.Instance.m_strTrailer) {
				return;
			}
			CKilometerWechsel.ShowDialog(m_GrafikAdapter, this,
				CBcSetup.Instance.m_strTrailer, m_strTractorNr).DoModalNotBlocking(
				    delegate (IWkModalDlg s, WkModalDlgResult r)
				    {
				if (r.Status == WkModalDlgResult.CANCEL) {
				    // A cancelled km entry returns with refresh true and leaves the flag set, so
				    // the checkbox can be used again.
				    s.ReturnToParent(true);
					return;
				}
				
				CKilometerWechsel _CKilometerWechsel = (CKilometerWechsel)s;
				// Stores the manual km reading, then writes WriteSatzart190 with old trailer, km
				// before, new trailer and km after; the setup trailer is switched only afterwards,
				// so the message still gets the old one.
				if (r.Status == WkModalDlgResult.OK) {
					TourenUtils.SetKmManuell(_CKilometerWechsel.m_dKilometerNachWechsel);
					
				    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart190(CBcSetup.Instance.m_strTrailer,
						_CKilometerWechsel.m_dKilometerVorWechsel,
						m_strTractorNr, _CKilometerWechsel.m_dKilometerNachWechsel);
					
				    // in den Setup setzen
					CBcSetup.Instance.m_strTrailer = m_strTractorNr;
					
				    // Clearing the flag before RefreshDialog makes the rebuilt page omit the
				    // checkbox and makes OnCancel return before restoring the trailer.
				    m_bKmStandNeuSetzenErlaubt = false;
				    RefreshDialog();
				}
			});
		}
		#endregion

		#region DialogUpdate
		public override void RefreshDialog() {
			// The page is replaced rather than redrawn: the new instance reloads the tour data in
			// its constructor and takes over handler and flag, and this one is disposed. Example:
			// after a trailer is picked, the new page reads back the trailer SetTourFazTrailer
			// just stored.
			CFazDef dialog = new CFazDef(((CMDEPage)m_Parent).m_GrafikAdapter,
				m_Parent, m_bKmStandNeuSetzenErlaubt);
			dialog.m_ModalEvent = m_ModalEvent;
			Dispose();
		}
		#endregion

		#region EventHandling - Softkeys
		/// <summary>
		/// Action to do when the OK softkey has been clicked.
		/// </summary>
		private void OnOk(object sender, EventArgs args) {
		    // Vorhandene, offene Softkeyboards schliessen
		    m_GrafikAdapter.GetKbdManager().HideSoftKbd();

			// no dialog-field, use INI-Layoutvalue for merkmal
			CBcSetup.Instance.m_strFahrzeug = m_aDBTourFazTrailerDaten.strFazNummer;

			// Each setup column is written by its own WriteSetup call; SqlQuote doubles single
			// quotes, so a value like O'K becomes O''K and stays inside the literal.
			string _strSqlStmt = String.Format(
					PrabordDB.CWKLNG.NOWKT("SETUP_FAHRZEUG = '{0}'"),
					SqlQuote(m_aDBTourFazTrailerDaten.strFazNummer));
			CBcSetup.Instance.WriteSetup(_strSqlStmt);
			// no dialog-field, use INI-Layoutvalue for merkmal
			CBcSetup.Instance.m_strTrailer = m_strTractorNr;
			_strSqlStmt = String.Format(
					PrabordDB.CWKLNG.NOWKT("SETUP_HAENGER = '{0}'"),
					SqlQuote(m_strTractorNr));
			CBcSetup.Instance.WriteSetup(_strSqlStmt);

			// Leerfahrtenzahler in die Datenbank nachrichten
			PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0L,0);

			if (m_ModalEvent == null)
			  {
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			  }
			else 
			  m_ModalEvent(this, WkModalDlgResult.Ok);

			Dispose();
		}

		/// <summary>
		/// Escapes single quotes for use inside an SQL string literal.
		/// </summary>
		private static string SqlQuote(string value) {
			return value == null ? null : value.Replace("'", "''");
		}

		public override void OnCancel(Object sender, EventArgs args) {
		    // Vorhandene, offene Softkeyboards schliessen
		    m_GrafikAdapter.GetKbdManager().HideSoftKbd();
		    // Once a km change has been confirmed the flag is false, and cancel returns here
		    // without restoring the tour's trailer, reporting or closing the page.
		    if (!m_bKmStandNeuSetzenErlaubt) {
				return;
		    }

		    // Aktuelle TourFazuData setzen wie sie waren, so als ob gar nix
		    //    geaendert worden waere
			TourenUtils.SetTourFazTrailer(CBcSetup.Instance.m_strTourID,
				m_aDBTourFazTrailerDaten.strFazNummer,
				CBcSetup.Instance.m_strTrailer);			

			if (m_ModalEvent == null)
			  {
			    ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
			    ReturnToParent(false);
			  }
			else 
			  m_ModalEvent(this, WkModalDlgResult.Cancel);

			Dispose();
		}
		#endregion
        bool IWkModalDlg.ReturnToParent(bool refreshDialog) { return base.ReturnToParent(refreshDialog);}

	}
}
