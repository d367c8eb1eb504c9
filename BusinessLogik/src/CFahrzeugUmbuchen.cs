/*
 * Lets the user choose a tractor, a trailer, a location and a parking space and, on OK, writes one
 * WriteSatzart129 message for each chosen resource with that parking space. Unlike the other
 * selection pages it has no modal handler: OK and cancel both return to the parent with refresh
 * set to true. The passed location is kept only when TourenUtils.GetStandortBez resolves a
 * description for it. Each chooser's callback stores the picked ID and label in fields and
 * rewrites the chooser text. OnOk combines those fields with the parking-space text read back from
 * the page.
 */
using System;

using Interfaces;
using PageBase;

using JalreRio;

namespace BusinessLogik {
	public class CFahrzeugUmbuchen
		:PrabordBasePage {

		private string m_strFahrzeugNr;
		private string m_StrFahrzeugBezeichnung;
		private string m_StrTrailerNr;
		private string m_StrTrailerBezeichnung;

		private string m_strStandortNr;
		private string m_strStandortTyp;
		private string m_strStandortBez;
		private string m_StrStellpatz;
		private string m_IstFZID;

		public static CFahrzeugUmbuchen ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent,
			string strStandortNr, string strStandortTyp)	{
			return new CFahrzeugUmbuchen(grafikAdapter, parent, strStandortNr, strStandortTyp);
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		public CFahrzeugUmbuchen(IWkGrafik grafikAdapter, IWkBasicDialog parent,
			string strStandortNr, string strStandortTyp)
			:base (60, grafikAdapter, parent, true) {
			
			// Vorbelegung. Keine Dialog-Elemente vorhanden, die die Standort-Werte setzen,
			m_strStandortNr = "";
			m_strStandortBez = "";
			m_strStandortTyp = "";
			// A location is accepted only if a description is found; otherwise number, type and
			// description stay empty strings.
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
		/// Choosers for vehicle IDC_FZ_ID, trailer IDC_HG_ID, location IDC_STANDORT and parking
		/// space IDC_STELLPLATZ; OnOk reads the last two back as text.
		/// </summary>
		public override void InitializePage() {
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();

			SetTitel(string.Empty);

			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
			SetHeader();

			string strStandort = string.Empty;
			if (!String.IsNullOrEmpty(m_strStandortNr)) {
				strStandort = m_strStandortBez + CWKLNG.NOWKT(" (") + m_strStandortNr + CWKLNG.BRE;
			}

			// Vehicle and trailer choosers start empty; their number fields are filled only by the
			// OnFahrzeug and OnTrailer callbacks.
			AddChooser(CWKLNG.NOWKT("IDC_FZ_ID"), BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRZEUG), string.Empty, null, new WkEventHandler(OnFahrzeug));
			AddChooser(CWKLNG.NOWKT("IDC_HG_ID"), BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_HAENGER), string.Empty, null, new WkEventHandler(OnTrailer));
			AddChooser(CWKLNG.NOWKT("IDC_STANDORT"), BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_STANDORT), strStandort, null, new WkEventHandler(OnStandort));
			// m_StrStellpatz is null when the page is first built, so the ?? keeps the chooser
			// text empty instead of passing null.
			AddChooser(CWKLNG.NOWKT("IDC_STELLPLATZ"), BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_STELLPLATZ), m_StrStellpatz ?? string.Empty, null, new WkEventHandler(OnStellplatz));

			ResumePageLayout(RootElement);
		}

		public override void SetActionBar(string dlgtitel)
		{
		}

		public void OnFahrzeug(object sender, EventArgs args) {
			// Vehicle list: list kind 0 with the current vehicle number preselected and null as
			// the second ID.
			CTrailerAuswahl.ShowDialog(m_GrafikAdapter, this, m_strFahrzeugNr, null, 0, false).DoModalNotBlocking(
			    delegate (IWkModalDlg s, WkModalDlgResult r)
		     	{
				if (r.Status == WkModalDlgResult.OK) {
					CTrailerAuswahl _CTrailerAuswahl = (CTrailerAuswahl)s;
					m_strFahrzeugNr = _CTrailerAuswahl.m_strSelectedRessourcenID;
					m_StrFahrzeugBezeichnung = _CTrailerAuswahl.m_strSelected_KENNZEICHEN;
					// Aktuelle Liste aktualisieren
					m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_FZ_ID")),
					    m_StrFahrzeugBezeichnung + CWKLNG.NOWKT(" (") + m_strFahrzeugNr + CWKLNG.BRE);

				}
				s.ReturnToParent(false);
			});
		}

		public void OnTrailer(object sender, EventArgs args) {
			// Same selection dialog as OnFahrzeug but with list kind 1 and m_IstFZID as the second
			// ID; this callback returns to the parent with refresh set to true.
			CTrailerAuswahl.ShowDialog(m_GrafikAdapter, this, m_StrTrailerNr, m_IstFZID, 1, false).DoModalNotBlocking(
			    delegate (IWkModalDlg s, WkModalDlgResult r)
		     	{
				if (r.Status == WkModalDlgResult.OK) {
					CTrailerAuswahl _CTrailerAuswahl = (CTrailerAuswahl)s;
					m_StrTrailerNr = _CTrailerAuswahl.m_strSelectedRessourcenID;
					m_StrTrailerBezeichnung = _CTrailerAuswahl.m_strSelected_KENNZEICHEN;
				    // Aktuelle Liste aktualisieren
					m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_HG_ID")),
				        m_StrTrailerBezeichnung+CWKLNG.NOWKT(" (")+m_StrTrailerNr + CWKLNG.BRE);
				}
				s.ReturnToParent(true);
			});
		}
		
		public void OnStandort(object sender, EventArgs args) {
		    CStandortAuswahl.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
		    delegate (IWkModalDlg s, WkModalDlgResult r)
		    {
				if (r.Status == WkModalDlgResult.CANCEL) {
				    s.ReturnToParent(false);
					return;
				}

				if (r.Status == WkModalDlgResult.OK) {
					// r.Value is a string array with the number at index 0 and the description at
					// index 1; m_strStandortTyp keeps the value set in the constructor.
					m_strStandortNr = ((string[])r.Value)[0];	// NR
					m_strStandortBez = ((string[])r.Value)[1];	// Bez
					// Aktuelle Liste aktualisieren
					m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_STANDORT")),
					    m_strStandortBez+CWKLNG.NOWKT(" (") + m_strStandortNr +CWKLNG.BRE);
				}
				s.ReturnToParent(false);
			});
		}

		public void OnStellplatz(object sender, EventArgs args) {
			// The parking-space list is keyed by the location number, so this chooser refuses with
			// an error until a location is set.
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

		/// <summary>
		/// Action to do when the cancel button has been clicked.
		/// </summary>
		public override void OnCancel(object sender, EventArgs args) {
		    // Vorhandene, offene Softkeyboards schliessen
		    m_GrafikAdapter.GetKbdManager().HideSoftKbd();
		    // No message is written on cancel; the page returns to its parent with a refresh.
		    ReturnToParent(true);
		}

		private void OnOk(object sender, EventArgs args) {
		    // Vorhandene, offene Softkeyboards schliessen
		    m_GrafikAdapter.GetKbdManager().HideSoftKbd();

			string sStandortNr = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_STANDORT"))).Text;
			// The parking space is read from the chooser's displayed text, not from
			// m_StrStellpatz; an empty text stops OK with an information message before anything
			// is written.
			string sStellplatz = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_STELLPLATZ"))).Text;

			if (String.IsNullOrEmpty(sStellplatz)) {
			    ShowInformation(LNG.DE(CWKLNG.WKT_(73086)));
			    return;
			}

			// A single RESSOURCE_DATEN is filled with the shared values and used for both writes;
			// only the resource number, type and manual km reading change between them.
			RESSOURCE_DATEN ress = new RESSOURCE_DATEN();
			ress.strTourID = "";
			ress.strTourPosID = "";
			ress.strKennzeichen = "";	// Kommt vom Check-In
			ress.strOrt = "";	// Frei
			ress.iEigenFremd = 0;	// Eigen
			ress.strErfassterWert = "";
			ress.strPlombennummer = "";
			ress.strGestellFahrzeug = "";
			ress.iVorgabe = 2;	// 0= freie Erfassung, 1= Vorgegebene Ressource, 2= Umbuchung/Abstellung
			ress.iEingabeTyp = 1;	// 0= per Barcode-Scanner, 1= manuell, 2= Oberflaechen-Touch

			ress.strStellplatz = sStellplatz;

		    // A tractor is written with iTyp 0 and a trailer with iTyp 1; when both are set, two
		    // messages go out, tractor first.
		    if (!String.IsNullOrEmpty(m_strFahrzeugNr)) {
		    	ress.strRessourceNr = m_strFahrzeugNr;
				ress.iTyp = 0;	// 0= Zugmaschine, 1= Anhaenger, 2= Ladeabstiegsstelle, 3= Entladeabstiegsstelle
				ress.dKmStandManuell = 0;
				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart129(ress);
			}

			if (!String.IsNullOrEmpty(m_StrTrailerNr)) {
		    	ress.strRessourceNr = m_StrTrailerNr;
				ress.iTyp = 1;	// 0= Zugmaschine, 1= Anhaenger, 2= Ladeabstiegsstelle, 3= Entladeabstiegsstelle
				ress.dKmStandManuell = 0;
				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart129(ress);
		    }
		    // Both numbers can only be empty here when no message was written, so an information
		    // message is shown and the page stays open.
		    if ((String.IsNullOrEmpty(m_StrTrailerNr)) && (String.IsNullOrEmpty(m_strFahrzeugNr))) {
			    ShowInformation(LNG.DE(CWKLNG.WKT_(73087)));
			    return;
		    }
		    
		    ReturnToParent(true);
		}
	}
}
