/*
 * Collects a vehicle, a location and a parking space for parking a vehicle and hands them back
 * through the public properties, which only this class can set. The constructor keeps a passed
 * location only if TourenUtils.GetStandortBez finds a description for it; otherwise all three
 * location fields stay empty strings. Each chooser opens a selection dialog whose callback stores
 * the pick and rewrites that chooser's text. The parking space can only be chosen once a location
 * is set, because its list is requested for the location number. OK needs a parking space or a
 * location and then reports Ok to the handler set through DoModalNotBlocking; cancel reports
 * Cancel; both dispose the page.
 */
using System;

using Interfaces;
using PageBase;

using JalreRio;

namespace BusinessLogik {
	public class CFahrzeugAbstellen
		:PrabordBasePage, IWkModalDlg {
		private IWkModalDlgEventHandler m_ModalEvent;
		private string m_IstFZID;

		public String m_strFahrzeugNr {
			get;
			private set;
		}
		
		public String m_strStandortNr {
			get;
			private set;
		}

		public String m_strStandortTyp {
			get;
			private set;
		}
		
		public String m_strStandortBez {
			get;
			private set;
		}
		
		/// <summary>
		/// Stays null until OnStellplatz gets an OK result; InitializePage concatenates it with
		/// CWKLNG.BL, so while null the chooser shows just that suffix.
		/// </summary>
		public String m_StrStellpatz {
			get;
			private set;
		}
		public static CFahrzeugAbstellen ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent,
			string strFahrzeugNr, string strStandortNr, string strStandortTyp)
			{
			return new CFahrzeugAbstellen(grafikAdapter, parent, strFahrzeugNr, strStandortNr, strStandortTyp);
		}

		// Modales Warten
		public new WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter) {
			m_ModalEvent = weiter;

			return this;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public CFahrzeugAbstellen(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strFahrzeugNr,
			string strStandortNr, string strStandortTyp)
			:base (61, grafikAdapter, parent, false) {

			// Vorbelegung. Keine Dialog-Elemente vorhanden, die die Standort-Werte setzen,
			m_strStandortNr = "";
			m_strStandortBez = "";
			m_strStandortTyp = "";

			m_strFahrzeugNr = strFahrzeugNr;
			
			// Number, type and description are taken over only together: if the lookup returns
			// null, the passed location is dropped and all three fields stay empty strings.
			if (!String.IsNullOrEmpty(strStandortNr)) {
			    if (strStandortTyp == null) {
					strStandortTyp = "";
			    }
				String strNewStandortBez = TourenUtils.GetStandortBez(strStandortNr, strStandortTyp);
			    if (strNewStandortBez != null) {
			    	m_strStandortTyp = strStandortTyp;
				    m_strStandortBez = strNewStandortBez;
				    m_strStandortNr = strStandortNr;
				}
			}

			InitializePage();
		}

		/// <summary>
		/// Choosers for vehicle IDC_FZ_ID, location IDC_STANDORT and parking space IDC_STELLPLATZ,
		/// whose handlers write the picked values back into them.
		/// </summary>
		public override void InitializePage() {
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();

			SetTitel(string.Empty);

			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
			SetHeader();

			string strFahrzeug = string.Empty;
			// The vehicle text is the registration from GetKennzeichen, then " (", the number and
			// CWKLNG.BRE; with no vehicle number the chooser shows only the CWKLNG.BL suffix.
			if (!String.IsNullOrEmpty(m_strFahrzeugNr)) {
				strFahrzeug = TourenUtils.GetKennzeichen(m_strFahrzeugNr, 0) + CWKLNG.NOWKT(" (") + m_strFahrzeugNr + CWKLNG.BRE;
			}
			string strStandort = string.Empty;
			if (!String.IsNullOrEmpty(m_strStandortNr)) {
				strStandort = m_strStandortBez + CWKLNG.NOWKT(" (") + m_strStandortNr + CWKLNG.BRE;
			}

			AddChooser(CWKLNG.NOWKT("IDC_FZ_ID"), BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRZEUG), strFahrzeug + CWKLNG.BL, null, new WkEventHandler(OnFahrzeug));
			AddChooser(CWKLNG.NOWKT("IDC_STANDORT"), BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_STANDORT), strStandort + CWKLNG.BL, null, new WkEventHandler(OnStandort));
			AddChooser(CWKLNG.NOWKT("IDC_STELLPLATZ"), BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_STELLPLATZ), m_StrStellpatz + CWKLNG.BL, null, new WkEventHandler(OnStellplatz));

			ResumePageLayout(RootElement);
		}

		#region Action Handling.
		public override void SetActionBar(string dlgtitel)
		{
		}
		#endregion

		public void OnFahrzeug(object sender, EventArgs args) {
			// Opens the vehicle list with the current number preselected; only an OK result copies
			// the chosen resource ID and registration back, and the selection dialog is returned
			// to its parent in either case.
			CTrailerAuswahl.ShowDialog(m_GrafikAdapter, this, m_strFahrzeugNr, m_IstFZID, 0, true).DoModalNotBlocking(
			    delegate (IWkModalDlg s, WkModalDlgResult r)
		     	{
				if (r.Status == WkModalDlgResult.OK) {
					CTrailerAuswahl _CTrailerAuswahl = (CTrailerAuswahl)s;
					m_strFahrzeugNr = _CTrailerAuswahl.m_strSelectedRessourcenID;
					string strFahrzeugBezeichnung = _CTrailerAuswahl.m_strSelected_KENNZEICHEN;

					// Aktuelle Liste aktualisieren
					m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_FZ_ID")),
				    	strFahrzeugBezeichnung+CWKLNG.NOWKT(" (")+m_strFahrzeugNr + CWKLNG.BRE);
				}
				s.ReturnToParent(false);
			});
		}
		
		public void OnStandort(object sender, EventArgs args) {
		    CStandortAuswahl.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
		    delegate (IWkModalDlg s, WkModalDlgResult r)
		    {
				// Cancel returns early, so the previously stored location stays as it was.
				if (r.Status == WkModalDlgResult.CANCEL) {
				    s.ReturnToParent(false);
					return;
				}

				if (r.Status == WkModalDlgResult.OK) {
					// r.Value is cast to a string array: index 0 is the location number, index 1
					// its description. The type field is not touched here and keeps the value set
					// in the constructor.
					m_strStandortNr = ((string[])r.Value)[0];	// NR
					// The site number and description are kept and the description is shown.
					string sStandortBez = ((string[])r.Value)[1];	// Bez
					m_strStandortBez = sStandortBez;
					// Aktuelle Liste aktualisieren
					m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_STANDORT")),
					    sStandortBez+CWKLNG.NOWKT(" (") + m_strStandortNr +CWKLNG.BRE);
				}
				s.ReturnToParent(false);
			});
		}

		public void OnStellplatz(object sender, EventArgs args) {
			// The parking-space list is requested for m_strStandortNr, so without a location an
			// error is shown and no dialog opens.
			if (String.IsNullOrEmpty(m_strStandortNr)) {
				ShowError(LNG.DE(CWKLNG.WKT_(73085)));
				return;
			}
		    CStellplatzAuswahl.ShowDialog(m_GrafikAdapter, this, m_strStandortNr).DoModalNotBlocking(
		        delegate (IWkModalDlg s, WkModalDlgResult r) {
				if (r.Status == WkModalDlgResult.CANCEL) {
				    s.ReturnToParent(false);
					return;
				}

				if (r.Status == WkModalDlgResult.OK) {
					m_StrStellpatz = ((string[])r.Value)[0];
					// Aktuelle Liste aktualisieren
					m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_STELLPLATZ")), m_StrStellpatz);
				}
				s.ReturnToParent(false);
			});
		}

		public override void OnCancel(object sender, EventArgs args) {
		    // Vorhandene, offene Softkeyboards schliessen
		    m_GrafikAdapter.GetKbdManager().HideSoftKbd();

			// Without a registered handler the result cannot be delivered, so an error naming this
			// class is shown and the page returns to its parent itself.
			if (m_ModalEvent == null)
			  {
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			  }
			else 
				m_ModalEvent(this, WkModalDlgResult.Cancel);

			Dispose();
		  } 

		private void OnOk(object sender, EventArgs args) {
		    // Vorhandene, offene Softkeyboards schliessen
		    m_GrafikAdapter.GetKbdManager().HideSoftKbd();

			// Only the case where both are empty is refused; a location alone is enough to close
			// with Ok, and the vehicle is not checked.
			if (String.IsNullOrEmpty(m_StrStellpatz) && String.IsNullOrEmpty(m_strStandortNr)) {
			    ShowInformation(LNG.DE(CWKLNG.NOWKT("Bitte geben Sie einen Stellplatz oder Standort ein!")));
			    return;
			}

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
