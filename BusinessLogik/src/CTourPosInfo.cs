/*
 * Builds the information page for one tour stop as HTML in a web view. InitializePage picks
 * sections by the kind of stop (target depot, start depot or other), and each Get_ method appends
 * its table to one shared WkHtmlElement. GenerateButton then adds the finish button and wraps
 * everything in a page with the dialog style. The static ShowDialog that takes a handler may first
 * ask for seal numbers on a pick-up tour and store them in CBcSetup before it creates the page.
 * The web view's OK action runs OnOk and any other action runs OnCancel. DialogBeenden reports Ok
 * to the stored handler and disposes the page, and a location listener can close the page once the
 * truck leaves the stop's radius.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using JalreRio;
using Interfaces;

namespace BusinessLogik
{
	/// <summary>
	/// Description of CTourPosInfo.
	/// </summary>
	public class CTourPosInfo : PrabordBasePage, IWkModalDlg
	{
		/// <summary>
		/// Handler set by DoModalNotBlocking and called by OnCancel and DialogBeenden. While it is
		/// null, both methods show an error and return to the parent page themselves instead of
		/// invoking anything.
		/// </summary>
		private IWkModalDlgEventHandler m_ModalEvent;
		/// <summary>
		/// The stop this page shows. It may differ from CBcSetup.Instance.m_strTourPosID.
		/// GeofencingAbfahrt returns true only when the two are equal, so a page for any other stop
		/// never closes by geofence.
		/// </summary>
		private string m_strTourPosID;
		/// <summary>
		/// True only when the page is created through ShowDialogDisplayOnly. GenerateButton then
		/// writes the close label, skips all signature logic and leaves bUnterschrift at false.
		/// </summary>
		private bool m_bDisplayOnly;

		/// <summary>
		/// Values for the headerStyle argument of TableFragment.
		/// </summary>
		public static readonly int HeaderStyleStandard = 0;
		/// <summary>
		/// With this value TableFragment writes no heading row. '~' alignment suffixes in the
		/// headings are still parsed, so data cells are still wrapped in alignment divs.
		/// </summary>
		public static readonly int HeaderStyleNone = 1;

		/// <summary>
		/// Bit values for tableStyle: 1 adds a bottom border, 2 adds a right border.
		/// </summary>
		public static readonly int TableStyleNoBorder = 0;
		public static readonly int TableStyleBottomBorder = 1;
		public static readonly int TableStyleRightBorder = 2;
		public static readonly int TableStyleRightBottomBorder = 3;

		/// <summary>
		/// Attribute text for every table the Get_ methods open. It is static so that the static
		/// AppendHtmlTable can use the same attributes for the table tag the page generator wraps
		/// around its rows.
		/// </summary>
		private static readonly string m_HtmlTableAttr = CWKLNG.NOWKT("cellspacing='0' cellpadding='2' style='border-collapse:collapse;border:none' width='100%'");

		/// <summary>
		/// GeofencingAbfahrtListener closes the page on leaving the area only while this is true.
		/// </summary>
		private bool m_bGeofencingAutoCloseEnabled = true;

		/// <summary>
		/// The constructor is private, so instances come only from the static ShowDialog methods.
		/// The whole page, including the queries and the HTML, is built here. A handler attached
		/// later with DoModalNotBlocking is only needed once the user presses the button or
		/// cancels.
		/// </summary>
		private CTourPosInfo(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourPosID, bool bDisplayOnly) : base(200, grafikAdapter, parent, false)
		{
			m_strTourPosID = strTourPosID;
			m_bDisplayOnly = bDisplayOnly;
			// Betrag starts at 0 and InitializePage sets it after the page is built. Only stops
			// that are neither start nor target depot get a non-zero amount from Get_Rechnung.
			Betrag = 0;

			// InitializeData fills the target area and currency before InitializePage runs.
			InitializeData();
			InitializePage();
		}

		/// <summary>
		/// Doubles single quotes so the value fits in a quoted SQL literal, e.g. O'Neil becomes
		/// O''Neil. null stays null, and string.Format prints null as empty.
		/// </summary>
		private static string SqlText(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// The page opens at once unless all of these hold: the Firma value matches, the current
		/// tour has the pick-up type, a unit was loaded at the current stop, some vehicle or
		/// trailer can be selected, and a selectable resource still has no seal. Only then is the
		/// seal question asked. Every path creates the page with modalEvent, except a cancelled
		/// seal entry, which hands the cancel result straight to modalEvent.
		/// </summary>
		public static void ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourPosID, IWkModalDlgEventHandler modalEvent)
		{

			// Any Firma setting other than this one shows the page at once, with no seal question.
			if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("RENVIVO"))
			{
				new CTourPosInfo(grafikAdapter, parent, strTourPosID, false).DoModalNotBlocking(modalEvent);
				return;
			}

			bool bIstAbholtour;
			if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO"))
			{
				// Tour type 21 marks a pick-up tour for this setting. Other tours show the page
				// directly.
				bIstAbholtour = (TourenUtils.GetTourTyp(CBcSetup.Instance.m_strTourID) == 21);
			}
			else
			{
				bIstAbholtour = (TourenUtils.GetTourTyp(CBcSetup.Instance.m_strTourID) == 20);
			}

			if (!bIstAbholtour)
			{
				new CTourPosInfo(grafikAdapter, parent, strTourPosID, false).DoModalNotBlocking(modalEvent);
				return;
			}

			bool bAuswahlFahrzeugMoeglich = false;
			bool bAuswahlTrailerMoeglich = false;
			// A WAB vehicle or trailer that is set is always selectable. The plain vehicle and
			// trailer count only when they are set and IstGestellFahrzeug returns 0.
			bool bAuswahlWABFahrzeugMoeglich = (!string.IsNullOrEmpty(CBcSetup.Instance.m_strWABFahrzeug));
			bool bAuswahlWABTrailerMoeglich = (!string.IsNullOrEmpty(CBcSetup.Instance.m_strWABTrailer));

			// The plain vehicle is checked only when no WAB vehicle is set, so at most one of the
			// two vehicle flags can be true. The trailer check below follows the same rule for the
			// two trailer flags.
			if (!bAuswahlWABFahrzeugMoeglich)
			{
				if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrzeug))
				{
					// Any return value other than 0 leaves the vehicle out of the seal selection,
					// even when a vehicle number is set.
					if (CTrailerAuswahl.IstGestellFahrzeug(CBcSetup.Instance.Fahrzeug) == 0)
					{
						bAuswahlFahrzeugMoeglich = true;
					}
				}
			}

			if (!bAuswahlWABTrailerMoeglich)
			{
				if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strTrailer))
				{
					if (CTrailerAuswahl.IstGestellFahrzeug(CBcSetup.Instance.Trailer) == 0)
					{
						bAuswahlTrailerMoeglich = true;
					}
				}
			}

			// alle LM schon abgeschlossen => keine Plombennummer notwendig
			bool bLMIstAbgeschl = false;

			// This uses the current stop from CBcSetup, not strTourPosID. Any shipping unit loaded
			// at that stop makes bLMIstAbgeschl true.
			string strSQLSperr
				 = string.Format(CWKLNG.NOWKT("SELECT VE_LADEN_STATUS FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' LIMIT 1"), SqlText(CBcSetup.Instance.m_strTourPosID));
			using (CDbCursorSql curSperr = new CDbCursorSql())
			{
				curSperr.Open(strSQLSperr);
				// Only the existence of a row is used here. The load status value in that row is
				// not read.
				bLMIstAbgeschl = curSperr.MoveFirst();
			}

			if (!bLMIstAbgeschl)
			{
				new CTourPosInfo(grafikAdapter, parent, strTourPosID, false).DoModalNotBlocking(modalEvent);
				return;
			}

			// With nothing selectable there is nothing to seal, so the page opens directly with
			// the caller's handler.
			if (!(bAuswahlFahrzeugMoeglich || bAuswahlTrailerMoeglich || bAuswahlWABFahrzeugMoeglich || bAuswahlWABTrailerMoeglich))
			{
				new CTourPosInfo(grafikAdapter, parent, strTourPosID, false).DoModalNotBlocking(modalEvent);
				return;
			}

			// The question is asked only when at least one selectable resource still has no seal
			// number.
			bool bHatOffenePlombe = false;
			if (bAuswahlFahrzeugMoeglich)
			{
				bHatOffenePlombe |= (string.IsNullOrEmpty(CBcSetup.Instance.m_strPlombennummer_Fahrzeug));
			}
			if (bAuswahlTrailerMoeglich)
			{
				bHatOffenePlombe |= (string.IsNullOrEmpty(CBcSetup.Instance.m_strPlombennummer_Trailer));
			}
			if (bAuswahlWABFahrzeugMoeglich)
			{
				bHatOffenePlombe |= (string.IsNullOrEmpty(CBcSetup.Instance.m_strPlombennummer_WABFahrzeug));
			}
			if (bAuswahlWABTrailerMoeglich)
			{
				bHatOffenePlombe |= (string.IsNullOrEmpty(CBcSetup.Instance.m_strPlombennummer_WABTrailer));
			}

			if (!(bHatOffenePlombe))
			{
				new CTourPosInfo(grafikAdapter, parent, strTourPosID, false).DoModalNotBlocking(modalEvent);
				return;
			}

			// The first delegate handles "yes", the second "no". Both capture the four flags
			// computed above, so the selection is based on the state at the time of the question.
			grafikAdapter.ShowQuestion(CWKLNG.NOWKT("Wollen Sie Plomben erfassen?"),
			delegate (object sja, EventArgs eja) {

				// The flags are checked again when "yes" is chosen, so resources that got a seal
				// in the meantime are not offered.
				DoPlombenerfassung(grafikAdapter, parent, bAuswahlFahrzeugMoeglich && string.IsNullOrEmpty(CBcSetup.Instance.m_strPlombennummer_Fahrzeug),
					bAuswahlTrailerMoeglich && string.IsNullOrEmpty(CBcSetup.Instance.m_strPlombennummer_Trailer),
					bAuswahlWABFahrzeugMoeglich && string.IsNullOrEmpty(CBcSetup.Instance.m_strPlombennummer_WABFahrzeug),
					bAuswahlWABTrailerMoeglich && string.IsNullOrEmpty(CBcSetup.Instance.m_strPlombennummer_WABTrailer),
			delegate (IWkModalDlg s, WkModalDlgResult r) {
				// Cancel passes the result to the caller without showing the page. OK opens the
				// page.
				if (r.Status == WkModalDlgResult.CANCEL)
				{
					// Passing null as sender together with the cancel result tells the caller that
					// no page was opened.
					modalEvent.Invoke(null, r);
					return;
				}
				// Any other status, including OK after all seals were written, opens the page with
				// the original handler.
				new CTourPosInfo(grafikAdapter, parent, strTourPosID, false).DoModalNotBlocking(modalEvent);
			}
			);

			}, delegate (object snein, EventArgs enein) {
				// Answering "no" still opens the page, without any seal.
				new CTourPosInfo(grafikAdapter, parent, strTourPosID, false).DoModalNotBlocking(modalEvent);
			});
		}

		/// <summary>
		/// Returns the page without a handler. The caller has to attach one with
		/// DoModalNotBlocking; until then, both OK and cancel show an error and return to the
		/// parent page.
		/// </summary>
		public static CTourPosInfo ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourPosID)
		{
			return new CTourPosInfo(grafikAdapter, parent, strTourPosID, false);
		}

		/// <summary>
		/// Same as ShowDialog without a handler, but GenerateButton shows only the close label and
		/// asks for no signature.
		/// </summary>
		public static CTourPosInfo ShowDialogDisplayOnly(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourPosID)
		{
			return new CTourPosInfo(grafikAdapter, parent, strTourPosID, true);
		}

		/// <summary>
		/// Runs the seal capture loop. The selection dialog lists the resources allowed by the four
		/// flags. Picking one opens an entry dialog, its result is collected in aRessourcePlombe,
		/// and the list is shown again. When the selection dialog finally closes with OK in seal
		/// mode, every collected seal is written to CBcSetup and the database, and done is invoked
		/// once.
		/// </summary>
		private static void DoPlombenerfassung(IWkGrafik grafikAdapter, IWkBasicDialog parent,
			bool bAuswahlFahrzeugMoeglich, bool bAuswahlTrailerMoeglich, bool bAuswahlWABFahrzeugMoeglich, bool bAuswahlWABTrailerMoeglich,
			IWkModalDlgEventHandler done)
		{
			// Shared by the selection dialog and the nested entry callback below. Entries added
			// while seals are entered are the ones the seal-mode branch later writes to the setup.
			List<RESSOURCE_DATEN> aRessourcePlombe = new List<RESSOURCE_DATEN>();
			CRessourcenAuswahl.ShowDialog(grafikAdapter, parent, aRessourcePlombe,
				bAuswahlFahrzeugMoeglich, bAuswahlTrailerMoeglich, bAuswahlWABFahrzeugMoeglich, bAuswahlWABTrailerMoeglich, 0)
				.DoModalNotBlocking(delegate (IWkModalDlg s, WkModalDlgResult r)
							{
								// Every result other than OK reaches done unchanged. ShowDialog's
								// callback treats only cancel as an abort, so any other non-OK
								// status still opens the page.
								if (r.Status != WkModalDlgResult.OK)
								{
									done.Invoke(null, r);
									return;
								}

				// The sender is the selection dialog itself. Its m_eRessourceArt tells whether the
				// list was confirmed in seal mode or whether a single resource was picked for
				// entry.
				CRessourcenAuswahl ressAuswahl = (CRessourcenAuswahl)s;
				if (ressAuswahl.m_eRessourceArt == CRessourceErfassen.RessourceArt.ePlombe)
				{
					string strSQL;
					// A later entry of the same type overwrites the setup field written by an
					// earlier one, so the last seal of each type in the list wins. Entries with
					// any other iTyp are skipped.
					foreach (RESSOURCE_DATEN ressource in aRessourcePlombe)
					{
						// iTyp 0, 1, 2 and 5 map to the vehicle, trailer, WAB vehicle and WAB
						// trailer seal. Each one is written to the setup right away.
						if (ressource.iTyp == (int)RESSOURCE_DATEN.Ressource.Fahrzeug)
						{
							CBcSetup.Instance.m_strPlombennummer_Fahrzeug = ressource.strPlombennummer;
							// The SETUP_ fragment is handed to WriteSetup with the seal inside a
							// quoted literal, so any quote in the seal is doubled first; for
							// example AB'1 is written as AB''1.
							strSQL = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_PLOMBE_FAHRZEUG = '{0}'"), SqlText(CBcSetup.Instance.m_strPlombennummer_Fahrzeug));
							CBcSetup.Instance.WriteSetup(strSQL);
						}
						if (ressource.iTyp == (int)RESSOURCE_DATEN.Ressource.Trailer)
						{
							CBcSetup.Instance.m_strPlombennummer_Trailer = ressource.strPlombennummer;
							strSQL = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_PLOMBE_HAENGER = '{0}'"), SqlText(CBcSetup.Instance.m_strPlombennummer_Trailer));
							CBcSetup.Instance.WriteSetup(strSQL);
						}
						if (ressource.iTyp == (int)RESSOURCE_DATEN.Ressource.WABFahrzeug)
						{
							CBcSetup.Instance.m_strPlombennummer_WABFahrzeug = ressource.strPlombennummer;
							strSQL = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_PLOMBE_WAB_FAHRZEUG = '{0}'"), SqlText(CBcSetup.Instance.m_strPlombennummer_WABFahrzeug));
							CBcSetup.Instance.WriteSetup(strSQL);
						}
						if (ressource.iTyp == (int)RESSOURCE_DATEN.Ressource.WABTrailer)
						{
							CBcSetup.Instance.m_strPlombennummer_WABTrailer = ressource.strPlombennummer;
							strSQL = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_PLOMBE_WAB_HAENGER = '{0}'"), SqlText(CBcSetup.Instance.m_strPlombennummer_WABTrailer));
							CBcSetup.Instance.WriteSetup(strSQL);
						}
					}

					// The caller is notified once, after all new seals have been stored.
					done.Invoke(null, r);
					return;
				}

				// When no RessourceArt below matches, these defaults and iTyp -1 are used.
				string strRessourceNr = "Ressource1Nr";
				string strIcon = CWKLNG.NOWKT("");
				string strRessourceBezeichnung = CWKLNG.NOWKT("Ressource1Bez");
				int iTyp = -1;

				// m_eRessourceArt holds a single value, so at most one of these four blocks runs
				// and sets the icon, number, label and type used for the entry dialog.
				if(ressAuswahl.m_eRessourceArt == CRessourceErfassen.RessourceArt.eFahrzeug)
				{
					strIcon = PrabordIcons.IDI_FAHRZEUG;
					strRessourceNr = CBcSetup.Instance.Fahrzeug;
					strRessourceBezeichnung = TourRessourcenHandler.GetFahrzeugKennzeichen(strRessourceNr, strRessourceNr);
					iTyp = (int)RESSOURCE_DATEN.Ressource.Fahrzeug;
				}

				if(ressAuswahl.m_eRessourceArt == CRessourceErfassen.RessourceArt.eTrailer)
				{
					strIcon = PrabordIcons.IDI_HAENGER;
					strRessourceNr = CBcSetup.Instance.Trailer;
					strRessourceBezeichnung = TourRessourcenHandler.GetTrailerKennzeichen(strRessourceNr, strRessourceNr);
					iTyp = (int)RESSOURCE_DATEN.Ressource.Trailer;
				}

				if (ressAuswahl.m_eRessourceArt == CRessourceErfassen.RessourceArt.eWABFahrzeug)
				{
					strIcon = PrabordIcons.IDI_WAB_FAHRZEUG;
					strRessourceNr = CBcSetup.Instance.m_strWABFahrzeug;
					strRessourceBezeichnung = TourRessourcenHandler.GetWABFahrzeugBezeichnung(strRessourceNr, strRessourceNr);
					iTyp = (int)RESSOURCE_DATEN.Ressource.WABFahrzeug;
				}

				if (ressAuswahl.m_eRessourceArt == CRessourceErfassen.RessourceArt.eWABTRailer)
				{
					strIcon = PrabordIcons.IDI_WAB;
					strRessourceNr = CBcSetup.Instance.m_strWABTrailer;
					strRessourceBezeichnung = TourRessourcenHandler.GetWABTrailerBezeichnung(strRessourceNr, strRessourceNr);
					iTyp = (int)RESSOURCE_DATEN.Ressource.WABTrailer;
				}

				// Opens the seal entry for the chosen resource, with the selection dialog as
				// parent and an empty start text. Its callback decides whether the selection list
				// is shown again and whether it is refreshed.
				CRessourceErfassen.ShowDialog(ressAuswahl.m_GrafikAdapter, ressAuswahl,
					CRessourceErfassen.RessourceArt.ePlombe,
					strIcon,
					strRessourceNr,
					strRessourceBezeichnung,
					string.Empty, false)
				.DoModalNotBlocking(delegate (IWkModalDlg s1, WkModalDlgResult r1)
					{
						// Cancel returns to the list without refreshing it and stores nothing.
						if (r1.Status != WkModalDlgResult.OK)
						{
							s1.ReturnToParent(false);
							return;
						}

						// After OK, the entry dialog's m_strRessourceNr holds the typed seal
						// number, not a resource number.
						CRessourceErfassen ressErf = (CRessourceErfassen)s1;

						bool add = true;
					  // The action list of the current stop in CBcSetup is read again for each
					  // entry, so a seal saved by an earlier entry is already part of it.
					  List<RESSOURCE_DATEN> ressListe = CRessourcenAktion.GetRessourceAktionenTourPos(CBcSetup.Instance.m_strTourPosID, (int)RESSOURCE_DATEN.Kontext.KONTEXT_ABLAUF);
						foreach (RESSOURCE_DATEN ra in ressListe)
						{
							// An existing action for the same resource number gets the new seal.
							// The loop stops at the first match and saves the history.
							if (ra.strRessourceNr == strRessourceNr)
							{
								// The existing action object is changed in place and also put in
								// aRessourcePlombe, so the later setup write uses this same seal.
								ra.strPlombennummer = ressErf.m_strRessourceNr;
								add = false;
								aRessourcePlombe.Add(ra);
								CRessourcenAktion.SaveHistory();
								s1.ReturnToParent(true);
								return;
							}
						}
						if (add)
						{
							RESSOURCE_DATEN rd = new RESSOURCE_DATEN();
							// GetTourRessource fills rd from the current tour, the current stop,
							// the resource type and the resource number chosen above.
							TourenUtils.GetTourRessource(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, iTyp, strRessourceNr, rd);
							// iVorgabe 1 gets its own label in Get_Ressourcen; 0 and 2 share
							// another.
							rd.iVorgabe = (int)RESSOURCE_DATEN.Vorgabe.AUFLADEN;
							rd.strPlombennummer = ressErf.m_strRessourceNr;

							aRessourcePlombe.Add(rd);

							// Adding the new action to the stop's list keeps it in step with
							// aRessourcePlombe before the history is saved.
							ressListe.Add(rd);
						}

						// SaveHistory stores the action list, and ReturnToParent(true) shows the
						// selection again with refreshed content, so further seals can be entered
						// or the list confirmed.
						CRessourcenAktion.SaveHistory();
						s1.ReturnToParent(true);
					}
				);
			});
		}

		/// <summary>
		/// Decides whether leaving the stop's area may close the page. InitializePage asks it
		/// before registering the location listener, GenerateButton before choosing the button
		/// label, and OnOk before asking the departure question.
		/// </summary>
		public static bool GeofencingAbfahrt(string strTourPosID)
		{
			if (string.IsNullOrEmpty(strTourPosID)) return false;
			// Only the stop that CBcSetup marks as current can use geofencing; pages for other
			// stops return false here.
			if (strTourPosID != CBcSetup.Instance.m_strTourPosID) return false;

			string strGeofencing = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Geofencing"), CWKLNG.NOWKT("GeofencingAbfahrt"), CWKLNG.NOWKT("0"));
			// "0" turns the check off, "1" skips the start depot, "2" applies only at the start
			// depot, and any other value applies everywhere.
			if (strGeofencing == CWKLNG.NOWKT("0")) return false;

			// Example: with setting "1", a start depot returns false while a customer stop goes on
			// to the coordinate check. With "2" it is the other way round.
			bool isStart = TourenUtils.IstStartLager(strTourPosID);
			if (strGeofencing == CWKLNG.NOWKT("1") && isStart)
			{
				return false;
			}
			if (strGeofencing == CWKLNG.NOWKT("2") && isStart == false)
			{
				return false;
			}

			double dLatitude;
			double dLongitude;
			double dRadiusMeter;
			// GetZielNavDaten takes no stop argument. It supplies the raw, still scaled target
			// values that InitializeData later converts for the listener.
			TourenUtils.GetZielNavDaten(out dLatitude, out dLongitude, out dRadiusMeter);

			// A zero coordinate or a radius of zero or less means there is no usable target area.
			if (dLatitude == 0) return false;
			if (dLongitude == 0) return false;
			if (dRadiusMeter <= 0) return false;

			return true;
		}

		#region IWkModalDlg Members
		/// <summary>
		/// This only stores the handler; the page itself is shown elsewhere.
		/// </summary>
		public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			// A second call replaces the earlier handler. The page itself is returned, so the call
			// can be chained right after construction.
			m_ModalEvent = weiter;
			return this;
		}
		#endregion

		#region CTourPosInfo Members
		/// <summary>
		/// Set once by InitializePage and then passed to ResumePageLayout.
		/// </summary>
		public IWkGrafikElement HtmlView
		{
			get;
			private set;
		}

		/// <summary>
		/// Gross amount from Get_Rechnung, rounded to the cent, for stops that are neither start
		/// nor target depot. Depot stops keep 0.
		/// </summary>
		public double Betrag
		{
			get;
			private set;
		}

		/// <summary>
		/// Set by GenerateButton: true means the stop still needs a signature. It stays false for
		/// cancelled, finished or display-only stops, and the geofence close clears it before the
		/// page ends.
		/// </summary>
		public bool bUnterschrift
		{
			get;
			private set;
		}

		/// <summary>
		/// The section order below is the order on the page. A stop that is both target and start
		/// depot gets the target-depot sections, because that test comes first.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			// The null-conditional read gives a null title when no customer data is found for the
			// stop.
			SetTitel(TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, m_strTourPosID)?.strName1);

			WkHtmlElement htmlElement = new WkHtmlElement("");
			double dBetrag = 0.0;
			if (TourenUtils.IstZielLager(m_strTourPosID))
			{
				Get_ZiellagerEntlader(htmlElement);
				Get_EntladenZiellager(htmlElement);
				Get_PfandZiellager(htmlElement);
				Get_LademittelZiellager(htmlElement);
			}
			else if (TourenUtils.IstStartLager(m_strTourPosID))
			{
				Get_Geladen_Startlager(htmlElement);
				Get_Lademittel(htmlElement);
			}
			else
			{
				Get_Entladen(htmlElement);
				Get_GeladenGeplRetoure(htmlElement);
				Get_Pfand(htmlElement);
				Get_LeergutAusBewegungsdaten(htmlElement);
				Get_DienstleistungAusBewegungsdaten(htmlElement);
				Get_Wertsendungen(htmlElement);
				Get_Lademittel(htmlElement);
				// dBetrag stays 0.0 in both depot branches, so only customer stops pass an amount
				// on to GenerateButton and Betrag.
				Get_Rechnung(htmlElement, htmlElement, out dBetrag);
			}
			// Resources are listed for every kind of stop, after the stop-specific sections and
			// before the button.
			Get_Ressourcen(htmlElement);
			Betrag = dBetrag;

			// GenerateButton appends the button to htmlElement and returns a new element that
			// wraps the whole content in an html page with the dialog style; that element becomes
			// the web view's content.
			HtmlView = AddWebView(CWKLNG.NOWKT("IDC_HTML"), PlaceNotSpecified, WkElementProperties.CreateSize(1.0),
				GenerateButton(htmlElement, TourenUtils.KundeIstBarzahler(m_strTourPosID), dBetrag, false), new WkEventHandler(HtmlEventHandler));
			ResumePageLayout(HtmlView);

			// Closes the page when the truck leaves the stop's area (see GeofencingAbfahrtListener).
			if (GeofencingAbfahrt(m_strTourPosID))
			{
				// The listener is removed again in DialogBeenden, which every closing path runs.
				WkScheduler<IWkLocation>.Instance.AddListener(GeofencingAbfahrtListener);
			}
		}

		private void InitializeData()
		{

			// The out values go straight into the fields as raw numbers and are scaled in place by
			// the lines below.
			TourenUtils.GetZielNavDaten(out m_dTourPosLatitude, out m_dTourPosLongitude, out m_dTourPosRadiusKM);
			// Target coordinates come back as integers scaled by 100000 and are turned into
			// degrees here, e.g. 4812345 becomes 48.12345. GeofencingAbfahrt tests the raw values
			// for zero before any scaling.
			m_dTourPosLatitude = m_dTourPosLatitude * 0.00001;
			m_dTourPosLongitude = m_dTourPosLongitude * 0.00001;
			// The radius is kept in km because GeofencingAbfahrtListener compares it directly with
			// the distance from GetCoordDistance. A raw 250 m becomes 0.25.
			m_dTourPosRadiusKM = m_dTourPosRadiusKM / 1000; // in Meter => in Kilomter

			// Currency text added after every amount line in Get_Rechnung.
			m_strCurreny = TourenUtils.GetCurrencySymbol(true);
		}

		/// <summary>
		/// Like the three coordinate fields below, this is filled only by InitializeData, which the
		/// constructor runs before InitializePage.
		/// </summary>
		private string m_strCurreny;
		private double m_dTourPosLatitude;
		private double m_dTourPosLongitude;
		private double m_dTourPosRadiusKM;

		/// <summary>
		/// Liefert/Holt die Plombennummer, Fahrzeuge und Anhänger
		/// </summary>
		/// <param name="htmlElement"></param>
		private void Get_Ressourcen(WkHtmlElement htmlElement)
		{

			// Writes a centred title, then either a placeholder text when the stop has no resource
			// actions, or a table with five columns: action, resource kind, plate, seal and an
			// empty last column.
			htmlElement.Add(CWKLNG.NOWKT("<br>"));
			htmlElement.Add(CWKLNG.NOWKT("<div align='center'><b>") + LNG.DE(CWKLNG.WKT_(66682)) + CWKLNG.NOWKT("</b></div>"));
			htmlElement.Add(CWKLNG.NOWKT("<br>"));

			// Reads the actions of the stop shown on this page, not of the current stop in
			// CBcSetup.
			List<RESSOURCE_DATEN> ressListe = CRessourcenAktion.GetRessourceAktionenTourPos(m_strTourPosID, (int)RESSOURCE_DATEN.Kontext.KONTEXT_ABLAUF);
			if (ressListe.Count == 0)
			{
				htmlElement.Add(CWKLNG.NOWKT("<div align='center'><i>"));
				htmlElement.Add(CWKLNG.WKT_(81951));
				htmlElement.Add(CWKLNG.NOWKT("</i></div><br>"));
				return;
			}

			htmlElement.Add(CWKLNG.NOWKT("<table width='100%' cellspacing='0'>"));

			htmlElement.Add(CWKLNG.NOWKT("<tr>"));
			htmlElement.Add(string.Format(CWKLNG.NOWKT("<td width='10%'><b>{0}</b></td>"), LNG.DE(CWKLNG.WKT_(11102))));
			htmlElement.Add(string.Format(CWKLNG.NOWKT("<td width='25%'><b>{0}</b></td>"), LNG.DE(CWKLNG.WKT_(6552))));
			htmlElement.Add(string.Format(CWKLNG.NOWKT("<td width='25%'><b>{0}</b></td>"), LNG.DE(CWKLNG.WKT_(97970))));
			htmlElement.Add(string.Format(CWKLNG.NOWKT("<td width='15%'><b>{0}</b></td>"), LNG.DE(CWKLNG.WKT_(67336))));
			htmlElement.Add(CWKLNG.NOWKT("<td width='25%'>&nbsp;</td>"));
			htmlElement.Add(CWKLNG.NOWKT("</tr>"));

			// Resources are sorted by type. List.Sort is not stable, so entries of equal type may
			// change order.
			ressListe.Sort((x, y) => (x.iTyp < y.iTyp) ? -1 : (x.iTyp > y.iTyp) ? 1 : 0);
			foreach (RESSOURCE_DATEN rd in ressListe)
			{
				htmlElement.Add(CWKLNG.NOWKT("<tr>"));

				// Values 0 and 2 share one label; 1 has its own.
				if (rd.iVorgabe == 0 || rd.iVorgabe == (int)RESSOURCE_DATEN.Vorgabe.ABLADEN)
				{
					htmlElement.Add(string.Format(CWKLNG.NOWKT("<td width='10%'>{0}</td>"), LNG.DE(CWKLNG.WKT_(26576))));
				}
				if (rd.iVorgabe == (int)RESSOURCE_DATEN.Vorgabe.AUFLADEN)
				{
					htmlElement.Add(string.Format(CWKLNG.NOWKT("<td width='10%'>{0}</td>"), LNG.DE(CWKLNG.WKT_(26579))));
				}

				// Resource kind cell: one label for each known iTyp and an empty cell for any
				// other value, so every row keeps its column count here.
				if (rd.iTyp == (int)RESSOURCE_DATEN.Ressource.Fahrzeug)
				{
					htmlElement.Add(string.Format(CWKLNG.NOWKT("<td width='25%'>{0}</td>"), LNG.DE(CWKLNG.WKT_(3942))));
				}
				else if (rd.iTyp == (int)RESSOURCE_DATEN.Ressource.Trailer)
				{
					htmlElement.Add(string.Format(CWKLNG.NOWKT("<td width='25%'>{0}</td>"), LNG.DE(CWKLNG.WKT_(13689))));
				}
				else if (rd.iTyp == (int)RESSOURCE_DATEN.Ressource.WABFahrzeug)
				{
					htmlElement.Add(string.Format(CWKLNG.NOWKT("<td width='25%'>{0}</td>"), LNG.DE(CWKLNG.WKT_(66852))));
				}
				else if (rd.iTyp == (int)RESSOURCE_DATEN.Ressource.WABTrailer)
				{
					htmlElement.Add(string.Format(CWKLNG.NOWKT("<td width='25%'>{0}</td>"), LNG.DE(CWKLNG.WKT_(66853))));
				}
				else
				{
					htmlElement.Add(CWKLNG.NOWKT("<td width='25%'>&nbsp;</td>"));
				}

				string strKennzeichen = rd.strKennzeichen;
				// Own resources (iEigenFremd 0) show the current plate and fall back to the stored
				// plate when none is found.
				if (rd.iEigenFremd == 0)
				{
					// The current plate is looked up by resource number and type.
					strKennzeichen = TourenUtils.GetKennzeichen(rd.strRessourceNr, rd.iTyp);
					if (string.IsNullOrEmpty(strKennzeichen))
					{
						strKennzeichen = rd.strKennzeichen;
					}
				}

				// Plate and seal text go into the cells as they are.
				htmlElement.Add(string.Format(CWKLNG.NOWKT("<td width='25%'>{0}</td>"), strKennzeichen));
				htmlElement.Add(string.Format(CWKLNG.NOWKT("<td width='15%'>{0}</td>"), rd.strPlombennummer));
				htmlElement.Add(CWKLNG.NOWKT("<td width='25%'>&nbsp;</td>"));
				htmlElement.Add(CWKLNG.NOWKT("</tr>"));
			}

			htmlElement.Add(CWKLNG.NOWKT("</table>"));
		}

		private void GeofencingAbfahrtListener(IWkLocation location)
		{
			// Location events may still arrive after the page is gone, so they are ignored then.
			if (InstanceIsInvalid) return;

			// The flag is cleared while the departure question from OnOk is shown.
			if (m_bGeofencingAutoCloseEnabled == false) return;
			if (location == null) return;
			if (location.IsValid == false) return;

			// Ziellager überspringen
			if (TourenUtils.IstZielLager(m_strTourPosID))  return;

			// nur während Fahrt ...
			if (TourenUtils.Fahren() == false) return;

			// A distance equal to the radius still counts as inside, and the page stays open.
			double dDistance = JalreRio.WkMath.GetCoordDistance(m_dTourPosLatitude, m_dTourPosLongitude, location.Latitude, location.Longitude);
			// Coordinates are in degrees after InitializeData, and distance and radius are in km.
			// With a 250 m radius (0.25), a distance of 0.3 closes the page, while 0.25 keeps it
			// open.
			if (dDistance <= m_dTourPosRadiusKM) return;
			
			// Without a graphics adapter the event is ignored and the page stays open.
			if (m_GrafikAdapter != null)
			{
				// Closing is moved onto the UI thread. bUnterschrift is cleared first, so a page
				// closed by geofence reports no signature.
				m_GrafikAdapter.RunOnUiThread(() => {
					bUnterschrift = false;
					DialogBeenden(); 
				});
			}
		}

		/// <summary>
		/// Converter that returns the same load-carrier icon for any position, type or source text
		/// it is given.
		/// </summary>
		private class Lademittel_ToImageConverter : IWkTypeConverter
		{
			private IWkGrafik grafikAdapter;

			public Lademittel_ToImageConverter(IWkGrafik ga)
			{
				grafikAdapter = ga;
			}

			public object Convert(int pos, Type type, string source)
			{
				return grafikAdapter.GetImage(PrabordIcons.IDI_LADEMITTEL);
			}
		}

		/// <summary>
		/// Liefert/Holt den Schalter zum "Speichern und Weiter"
		/// </summary>
		/// <param name="htmlElement"></param>
		/// <param name="bKundeIstBarzahler"></param>
		/// <param name="dBetrag"></param>
		/// <param name="bFertig"></param>
		private WkHtmlElement GenerateButton(WkHtmlElement htmlElement, bool bKundeIstBarzahler, double dBetrag, bool bFertig)
		{
			// Builds the button row and decides its label and bUnterschrift. bFertig comes in as
			// false from InitializePage and may be set true below for a stop that needs no
			// signature, which changes only the label. At the end the content is wrapped into an
			// html page with the dialog style.
			string strButtonStyle;
			string strTableStyle;
			string strTableColor = CWKLNG.NOWKT("");

			// XForm uses a CSS class and sizes taken from the screen; the other path uses fixed
			// attributes and a grey background.
			if (WkEnvironment.Instance.IsXForm)
			{
				if (WkEnvironment.Instance.OS == 1)
				{
					// On OS 1 the button height is one tenth of the screen height in dp, minus 10.
					float fheight = WkElementProperties.CreateSize(1, 0.1).height / WkEnvironment.Instance.Density - 10;
					// InvariantCulture keeps the decimal separator a dot, so the CSS stays valid
					// in every culture. Example: a tenth of the screen of 200 at density 2 gives
					// 200 / 2 - 10 = 90px.
					strTableStyle = string.Format(System.Globalization.CultureInfo.InvariantCulture, "class='signature_button' style='height: {0}px;' cellpadding='0'", fheight);
					strButtonStyle = string.Format("style='font-size: {0}px;'", WkEnvironment.Instance.PreferredTextSizeLarge);
				}
				else
				{
					strTableStyle = "class='signature_button' style='height: 9%;' cellpadding='0'";
					strButtonStyle = string.Format(System.Globalization.CultureInfo.InvariantCulture, "style='font-size: {0}px;'", WkEnvironment.Instance.PreferredTextSizeLarge * WkEnvironment.Instance.ScaledDensity);
				}
				strTableColor = "style='border-top:none;'";
			}
			else
			{
				strTableStyle = "bgcolor='#E0E0E0' style='background:E0E0E0;width:100%' cellpadding='8'";
				strButtonStyle = "size='6'";
			}

			// The "OK" in startPress is the action that HtmlEventHandler checks to call OnOk.
			string str2 = CWKLNG.NOWKT("<br><br><center><table " + strTableStyle + " cellspacing='0'><tr ontouchstart=\"startPress(this,5000,'OK')\"><td " + strTableColor + "><center><a style='width:100%'><font " + strButtonStyle + " color='black'>") +
				CWKLNG.NOWKT("&nbsp;{0}&nbsp;") + CWKLNG.NOWKT("</font></a></center></td></tr></table></center></form>");

			// Status of the shown stop on the current tour.
			int ntposStatus = TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, m_strTourPosID);

			// Tour stop status 4 or 5, or display-only mode, shows a single close label and no
			// signature.
			if (ntposStatus == TourposStatus.Storniert || ntposStatus == TourposStatus.Beendet || m_bDisplayOnly)
			{
				htmlElement.Add(string.Format(str2, CWKLNG.NOWKT("&nbsp;&nbsp;&nbsp;&nbsp;") + LNG.DE(CWKLNG.WKT_(37551)) + CWKLNG.NOWKT("&nbsp;&nbsp;&nbsp;&nbsp;")));
			}
			else
			{
				bool bIstStartlager = TourenUtils.IstStartLager(m_strTourPosID);
				bool bIstZiellager = TourenUtils.IstZielLager(m_strTourPosID);

				// A signature is required at every stop except the target depot.
				bUnterschrift = !bIstZiellager;

				if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO"))
				{
					// Number of units still to be unloaded at this stop.
					int iGestellNrMax = TourenUtils.GetAnzZuEntladen(m_strTourPosID);

					// With this Firma setting, a start or target depot with units to unload needs
					// a signature. A stop with none to unload at a customer of type "L" is
					// finished with no signature.
					if ((bIstStartlager || bIstZiellager) && (iGestellNrMax > 0))
					{
						bUnterschrift = true;
						bFertig = false;
					}
					else if (iGestellNrMax == 0)
					{
						string strKundennummer;
						string strKundenart;
						TourenUtils.GetKundenNummerUndArt(m_strTourPosID, out strKundennummer, out strKundenart);
						if (strKundenart == CWKLNG.NOWKT("L"))
						{
							bUnterschrift = false;
							bFertig = true;
						}
					}
				}

				// With geofencing active the page closes on departure, so the generic label is
				// used even when a signature is needed.
				bool bGeofencingAbfahrt = GeofencingAbfahrt(m_strTourPosID);
				// The signature label is used only without geofencing and when the stop is not
				// finished. A cash customer with an amount above 0 gets a different label.
				if ((bUnterschrift) && (bGeofencingAbfahrt == false) && (bFertig == false))
				{
					if (bKundeIstBarzahler)
					{
						// Cash-customer stops are logged with their amount here, even when it is
						// 0. The format #0.00 gives at least one integer digit and two decimals;
						// for example 12.5 becomes 12.50, using the current culture's decimal
						// separator.
						TourenUtils.WriteBarzahlerLog(GetType().Name
							+ " " +
							m_strTourPosID
							+ " " +
							dBetrag.ToString(CWKLNG.NOWKT("#0.00")));
					}

					// A cash customer with an amount of 0.00 gets the normal signature label.
					if (bKundeIstBarzahler && (dBetrag > 0.0))
					{
						htmlElement.Add(string.Format(str2, LNG.DE(CWKLNG.WKT_(82420))));
					}
					else
					{
						htmlElement.Add(string.Format(str2, LNG.DE(CWKLNG.WKT_(80666))));
					}
				}
				else
				{
					// For another Firma value, a target depot with nothing left to unload gets an
					// extra text above the button.
					if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("COOP-RETAIL"))
					{
						if ((bIstZiellager) &&
							(TourenUtils.GetAnzZuEntladen(m_strTourPosID) <= 0))
						{
							htmlElement.Add(CWKLNG.NOWKT("<br><br>"));
							htmlElement.Add(CWKLNG.NOWKT("<font size='5'>") + (CWKLNG.WKT_(98290)) + CWKLNG.NOWKT("<font>"));
							htmlElement.Add(CWKLNG.NOWKT("<br>"));
						}
					}

					htmlElement.Add(string.Format(str2, CWKLNG.NOWKT("&nbsp;&nbsp;&nbsp;&nbsp;") + LNG.DE(CWKLNG.WKT_(9766)) + CWKLNG.NOWKT("&nbsp;&nbsp;&nbsp;&nbsp;")));
				}
			}
			WkHtmlPageGenerator pageGenerator;

			// Transparent background for XForm, light grey otherwise.
			if (WkEnvironment.Instance.IsXForm)
			{
				pageGenerator = new WkHtmlPageGenerator(CWKLNG.NOWKT("<html>"), CWKLNG.NOWKT("</html>"), "#00000000");
			}
			else
			{
				pageGenerator = new WkHtmlPageGenerator(CWKLNG.NOWKT("<html>"), CWKLNG.NOWKT("</html>"), "#b0b3b8");
			}

			// The same style text is passed to Generate below.
			string strStyle = m_GrafikAdapter.WkResources.Dlg_200_WebViewStyle;

			if (WkEnvironment.Instance.IsXForm)
			{
				// In XForm mode, every copy of the style text is removed from the body before
				// Generate adds the style.
				string clearHtml = htmlElement.ToHtmlString().Replace(strStyle, string.Empty);
				htmlElement.Clear();
				htmlElement.Add(clearHtml);
			}
			// Generate returns a new element; htmlElement itself is not returned.
			return pageGenerator.Generate(htmlElement, strStyle);
		}

		/// <summary>
		/// Get_ZiellagerEntlader
		/// </summary>
		/// <param name="htmlElement"></param>
		private void Get_ZiellagerEntlader(WkHtmlElement htmlElement)
		{
			// Shows what the target depot receives. Units to unload here that carry the default
			// load status are merged per article and then split into a goods table, a PL deposit
			// table and a PP return-barcode table, followed by the load carriers unloaded at this
			// stop. All four tables are written only after the load-carrier query has found a
			// movement.
			int nPosStatus = TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, m_strTourPosID);

			// Daten zu den Versandeinheiten "einsammlen"

			WkDataTable dataTableVE = new WkDataTable();

			// The column order must match the object arrays added below, because Rows.Add fills
			// the columns by position.
			dataTableVE.Columns.Add(CWKLNG.NOWKT("VE_ID"), typeof(string));
			dataTableVE.Columns.Add(CWKLNG.NOWKT("ARTIKEL_NR"), typeof(string));
			dataTableVE.Columns.Add(CWKLNG.NOWKT("SPERRKZ"), typeof(string));
			dataTableVE.Columns.Add(CWKLNG.NOWKT("ARTIKEL_NAME"), typeof(string));
			dataTableVE.Columns.Add(CWKLNG.NOWKT("ANZAHL"), typeof(int));
			dataTableVE.Columns.Add(CWKLNG.NOWKT("LADEN_STATUS"), typeof(int));
			dataTableVE.Columns.Add(CWKLNG.NOWKT("PACK_ART"), typeof(string));
			dataTableVE.Columns.Add(CWKLNG.NOWKT("GEB_EINHEIT"), typeof(string));
			dataTableVE.Columns.Add(CWKLNG.NOWKT("VE_BARCODE"), typeof(string));

			string strSQL = CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR, VE_ARTIKEL_NAME_1,VE_PACK_ANZ,VE_SPERRKZ,")
				+ CWKLNG.NOWKT(" VE_PACK_ART,VE_LADEN_STATUS,VE_ENTLADEN_STATUS,VE_BARCODE,VE_ID,VE_GEBINDE_ANZ,VE_GEBINDE_EINHEIT,VE_ANBRUCH,VE_GEBINDE_WERT FROM Versandeinheit ");

			// An empty setting turns off the deposit-bag exclusion.
			string strPfandsackArtikelNr = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("LademittelLeergut"), CWKLNG.NOWKT("PfandsackArtikelNr"), CWKLNG.NOWKT(""));
			// For role 2, or when no deposit-bag article is set, deposit-bag units stay in the
			// query.
			if ((CBcSetup.Instance.m_iRolle != 2) && (string.IsNullOrEmpty(strPfandsackArtikelNr) == false))
			{
				strSQL += string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' AND VE_ARTIKEL_NR!='{1}' "), SqlText(m_strTourPosID), SqlText(strPfandsackArtikelNr));
			}
			else
			{
				strSQL += string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' "), SqlText(m_strTourPosID));
			}

			// Only units whose load status equals the default load status are listed.
			strSQL += string.Format(PrabordDB.CWKLNG.NOWKT(" AND VE_LADEN_STATUS={0} "), CBcSetup.Instance.m_nVEStatLadenDefault);

			strSQL += PrabordDB.CWKLNG.NOWKT(" ORDER BY VE_BARCODE_GESTELL DESC, VE_ID"); // sortierung absteigend, damit in den Gestelle zuerst kommt, bevor die einzlnen Packstück

			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				int iVEPackAnz = 0;
				int iVEGebindeAnz = 0;
				int iVEAnbruch = 0;

				cursor.Open(strSQL);

				if (cursor.MoveFirst())
				{
					do
					{
						string strVEID = cursor.GetString(CWKLNG.NOWKT("VE_ID"));
						// For three particular Firma values, only units generated by WriteSA30 are
						// listed. All other settings list every unit.
						if ((WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("LANRIRIO"))
							&& (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("DALMEDOR"))
							&& (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("CALMEVIA"))
							|| TourenUtils.IsGeneratedByWriteSA30(strVEID))
						{
							string strVEArtikelNr = cursor.GetString(CWKLNG.NOWKT("VE_PACK_ART"));
							iVEAnbruch = cursor.GetInt(CWKLNG.NOWKT("VE_ANBRUCH"));
							iVEGebindeAnz = cursor.GetInt(CWKLNG.NOWKT("VE_GEBINDE_ANZ"));
							string strVEGebindeEinheitArtikelNr = cursor.GetString(CWKLNG.NOWKT("VE_GEBINDE_EINHEIT"));
							iVEPackAnz = cursor.GetInt(CWKLNG.NOWKT("VE_PACK_ANZ"));
							string strVEBarcode = cursor.GetString(CWKLNG.NOWKT("VE_BARCODE"));

							// Containers are counted instead of packs when there are containers
							// and the unit is not partial, or when the container unit differs from
							// the pack type. For example, 2 containers of 24 packs, not partial,
							// counts as 2.
							bool bBenutzeGestell = ((iVEGebindeAnz > 0)
								&& (iVEAnbruch == 0 ||
									(cursor.GetString(CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")) !=
									cursor.GetString(CWKLNG.NOWKT("VE_PACK_ART")))));

							// Units whose pack count and container count are both 0 are skipped.
							if ((iVEPackAnz > 0) || (iVEGebindeAnz > 0))
							{
								// Filled for a blocked unit only. The SPERRKZ column it goes into
								// is later appended to the article number cell, so the marker
								// appears under the article number.
								string strMengeNZ = "";
								// spezielle Anzeige von N.Z.
								if (cursor.GetInt(CWKLNG.NOWKT("VE_SPERRKZ")) == 1)
								{
									strMengeNZ = CWKLNG.NOWKT("<br/><font color='red'>") + CWKLNG.NOWKT("N.Z.") + CWKLNG.NOWKT("</font>");
								}

								if (bBenutzeGestell)
								{
									// The PACK_ART column gets the container unit when containers
									// are counted and the pack type otherwise, so that the later
									// quantity text matches the counted amount.
									strVEArtikelNr = cursor.GetString(CWKLNG.NOWKT("VE_GEBINDE_EINHEIT"));
								}
								else
								{
									strVEArtikelNr = cursor.GetString(CWKLNG.NOWKT("VE_PACK_ART"));
								}

								int iVEStatus;
								// Once an unload status is set it takes priority over the load
								// status.
								if (cursor.GetInt(CWKLNG.NOWKT("VE_ENTLADEN_STATUS")) == 0)
								{
									iVEStatus = cursor.GetInt(CWKLNG.NOWKT("VE_LADEN_STATUS"));
								}
								else
								{
									iVEStatus = cursor.GetInt(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"));
								}

								// ANZAHL gets the container count or the pack count, whichever
								// bBenutzeGestell chose.
								dataTableVE.Rows.Add(new object[] {
										strVEID,
												cursor.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR")),
												strMengeNZ,
												cursor.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_1")),
												bBenutzeGestell ? iVEGebindeAnz : iVEPackAnz, 
												iVEStatus	// aktueller Entladestatus
												,
												strVEArtikelNr,
												strVEGebindeEinheitArtikelNr,
										strVEBarcode
									}
								);

							}
						}
					}
					while (cursor.MoveNext());
				}
			}

			// Clone copies only the columns, so dataTableVENeu starts empty and receives the
			// merged rows.
			WkDataTable dataTableVENeu = (WkDataTable)dataTableVE.Clone();

			foreach (DataRow drOld in dataTableVE.Rows)
			{
				string strVEID = WkUtil.ToString(drOld[CWKLNG.NOWKT("VE_ID")]);
				string strARTIKEL_NR = WkUtil.ToString(drOld[CWKLNG.NOWKT("ARTIKEL_NR")]);
				string strSPERRKZ = WkUtil.ToString(drOld[CWKLNG.NOWKT("SPERRKZ")]);
				string strARTIKEL_NAME = WkUtil.ToString(drOld[CWKLNG.NOWKT("ARTIKEL_NAME")]);
				int intANZAHL = WkUtil.toInt(drOld[CWKLNG.NOWKT("ANZAHL")]);
				int intLADEN_STATUS = WkUtil.toInt(drOld[CWKLNG.NOWKT("LADEN_STATUS")]);
				string strPACK_ART = WkUtil.ToString(drOld[CWKLNG.NOWKT("PACK_ART")]);
				string strGEB_EINHEIT = WkUtil.ToString(drOld[CWKLNG.NOWKT("GEB_EINHEIT")]);
				string strVE_BARCODE = WkUtil.ToString(drOld[CWKLNG.NOWKT("VE_BARCODE")]);
				bool bSchonVorhanden = false;

				// Rows of the deposit-bag article are never merged and always stay on their own
				// line.
				if (strARTIKEL_NR != strPfandsackArtikelNr)
				{
					foreach (DataRow drNew in dataTableVENeu.Rows)
					{
						// Rows are merged on article, pack type, blocked marker and status, and
						// their counts are added, e.g. 3 + 2 gives one row of 5. The first row's
						// VE_ID and barcode are kept.
						if (WkUtil.ToString(drNew[CWKLNG.NOWKT("ARTIKEL_NR")]) == strARTIKEL_NR
							&& WkUtil.ToString(drNew[CWKLNG.NOWKT("PACK_ART")]) == strPACK_ART
							&& WkUtil.ToString(drNew[CWKLNG.NOWKT("SPERRKZ")]) == strSPERRKZ
							&& WkUtil.toInt(drNew[CWKLNG.NOWKT("LADEN_STATUS")]) == intLADEN_STATUS
							)
						{
							drNew[CWKLNG.NOWKT("ANZAHL")] = WkUtil.toInt(drNew[CWKLNG.NOWKT("ANZAHL")]) + intANZAHL;
							bSchonVorhanden = true;
							break;
						}
					}
				}

				if (bSchonVorhanden)
				{
					continue;
				}
				// First occurrence of a combination: the row is copied with its own VE_ID and
				// barcode.
				DataRow drNewSuche = dataTableVENeu.NewRow();

				drNewSuche[CWKLNG.NOWKT("VE_ID")] = strVEID;
				drNewSuche[CWKLNG.NOWKT("ARTIKEL_NR")] = strARTIKEL_NR;
				drNewSuche[CWKLNG.NOWKT("SPERRKZ")] = strSPERRKZ;

				drNewSuche[CWKLNG.NOWKT("ARTIKEL_NAME")] = strARTIKEL_NAME;
				drNewSuche[CWKLNG.NOWKT("ANZAHL")] = intANZAHL;
				drNewSuche[CWKLNG.NOWKT("LADEN_STATUS")] = intLADEN_STATUS;
				drNewSuche[CWKLNG.NOWKT("PACK_ART")] = strPACK_ART;
				drNewSuche[CWKLNG.NOWKT("GEB_EINHEIT")] = strGEB_EINHEIT;
				drNewSuche[CWKLNG.NOWKT("VE_BARCODE")] = strVE_BARCODE;

				dataTableVENeu.Rows.Add(drNewSuche);
			}

			// Display rows for the goods table: article number with marker, name with quantity and
			// status, and VE_ID, which is used for the lookup below and is not shown.
			WkDataTable dataTableInfoDisplayVE = new WkDataTable();

			dataTableInfoDisplayVE.Columns.Add(CWKLNG.NOWKT("VE_ARTIKEL_NAME_1"), typeof(string));
			dataTableInfoDisplayVE.Columns.Add(CWKLNG.NOWKT("ANZAHL"), typeof(string));
			dataTableInfoDisplayVE.Columns.Add(CWKLNG.NOWKT("VE_ID"), typeof(string));

			foreach (DataRow dr in dataTableVENeu.Rows)
			{
				string strVEID = WkUtil.ToString(dr[CWKLNG.NOWKT("VE_ID")]);
				// PL and PP units are left out here and shown in their own tables below.
				if (
					strVEID.StartsWith(CWKLNG.NOWKT("PL")) || strVEID.StartsWith(CWKLNG.NOWKT("PP")))
				{
					// kein Anzeigen von Pfand und Retouren (die Barcodes werden getrennt ausgewiesen)
					continue;
				}

				// The status number is turned into its display text.
				string strLadenStatus = TourenUtils.GetStatusBez(WkUtil.toInt(dr[CWKLNG.NOWKT("LADEN_STATUS")]));

				// Quantity text: the count formatted for its pack type and container unit, a
				// blank, then the unit name.
				string strVolleAnzahl = WkIsoMasseinheit.ConvertFormatKGMPackArt(WkUtil.ToDouble(dr[CWKLNG.NOWKT("ANZAHL")]), WkUtil.ToString(dr[CWKLNG.NOWKT("PACK_ART")]), WkUtil.ToString(dr[CWKLNG.NOWKT("GEB_EINHEIT")]))
					+ CWKLNG.BL + WkIsoMasseinheit.IsoToText(WkUtil.ToString(dr[CWKLNG.NOWKT("PACK_ART")]));

				// A second merged row with the same VE_ID adds its quantity and status as another
				// line in the first display row instead of creating a new row.
				DataRow[] drArray = dataTableInfoDisplayVE.Select(CWKLNG.NOWKT("VE_ID='")
					+ strVEID + CWKLNG.NOWKT("'"));

				if (drArray != null && drArray.Length > 0)
				{
					drArray[0][CWKLNG.NOWKT("ANZAHL")] = drArray[0][CWKLNG.NOWKT("ANZAHL")] + CWKLNG.NOWKT("<br/>") + strVolleAnzahl + CWKLNG.BL + CWKLNG.BRB + strLadenStatus + CWKLNG.BRE;
				}
				else
				{
					dataTableInfoDisplayVE.Rows.Add(new object[] {
							WkUtil.ToString(dr[CWKLNG.NOWKT("ARTIKEL_NR")])+WkUtil.ToString(dr[CWKLNG.NOWKT("SPERRKZ")]),
							WkUtil.ToString(dr[CWKLNG.NOWKT("ARTIKEL_NAME")])+ CWKLNG.NOWKT("<br/>")+ strVolleAnzahl + CWKLNG.BL + CWKLNG.BRB + strLadenStatus + CWKLNG.BRE,
							strVEID});
				}

			}

			// The array keeps the goods rows after the variable is reused for the next table.
			DataRow[] drArtikelGruppe = dataTableInfoDisplayVE.Select();
			dataTableInfoDisplayVE = new WkDataTable();

			dataTableInfoDisplayVE.Columns.Add(CWKLNG.NOWKT("LEERGUT_ID"), typeof(string));
			dataTableInfoDisplayVE.Columns.Add(CWKLNG.NOWKT("BESCHREIBUNG"), typeof(string));
			dataTableInfoDisplayVE.Columns.Add(CWKLNG.NOWKT("PACKANZ"), typeof(int));

			// Filter nur PL
			foreach (DataRow dr in dataTableVENeu.Rows)
			{
				// PL rows become deposit rows with article number, name and count.
				if (WkUtil.ToString(dr[CWKLNG.NOWKT("VE_ID")]).StartsWith(CWKLNG.NOWKT("PL")))
				{
					string strAnzahl = WkUtil.ToString(dr[CWKLNG.NOWKT("ANZAHL")]);
					dataTableInfoDisplayVE.Rows.Add(new object[] {
						WkUtil.ToString(dr[CWKLNG.NOWKT("ARTIKEL_NR")]),
						WkUtil.ToString(dr[CWKLNG.NOWKT("ARTIKEL_NAME")]),
						strAnzahl});
				}
			}

			DataRow[] drArtikelGruppePfand = dataTableInfoDisplayVE.Select();
			dataTableInfoDisplayVE = new WkDataTable();

			dataTableInfoDisplayVE.Columns.Add(CWKLNG.NOWKT("VEBEWEG_BARCODES_ID"), typeof(int));
			dataTableInfoDisplayVE.Columns.Add(CWKLNG.NOWKT("VEBEWEG_BARCODES_BARCODE"), typeof(string));

			// Filter nur PP
			int i = 0;
			// PP rows are numbered 1, 2, 3 … in the order of the merged table and show only their
			// barcode.
			foreach (DataRow dr in dataTableVENeu.Rows)
			{
				if (WkUtil.ToString(dr[CWKLNG.NOWKT("VE_ID")]).StartsWith(CWKLNG.NOWKT("PP")))
				{
					i++;
					dataTableInfoDisplayVE.Rows.Add(new object[] {
						WkUtil.ToString(i),
						WkUtil.ToString(dr[CWKLNG.NOWKT("VE_BARCODE")])});
				}
			}

			DataRow[] drArtikelGruppePfandRetoure = dataTableInfoDisplayVE.Select();

			// Lademittelbewegungen holen
			WkDataTable dtTmp = new WkDataTable();

			dtTmp.Columns.Add(CWKLNG.NOWKT("LM_ORGNR"), typeof(int));
			dtTmp.Columns.Add(CWKLNG.NOWKT("LM_BEZEICHNUNG"), typeof(string));
			dtTmp.Columns.Add(CWKLNG.NOWKT("LMB_ANZ_GELADEN"), typeof(int));

			// Load-carrier IDs are collected over all stops; each is then queried for this stop
			// alone.
			strSQL = CWKLNG.NOWKT("SELECT DISTINCT LMB_LM_ID FROM Lademittelbewegungen");
			using (CDbCursorSql cursorLM = new CDbCursorSql())
			{
				cursorLM.Open(strSQL);
				if (cursorLM.MoveFirst() == false)
				{
					// Without any load-carrier movement the method returns before adding any
					// table, so the goods, deposit and returns tables are not shown either.
					return;
				}

				do
				{
					string strLM_ID = cursorLM.GetInt(CWKLNG.NOWKT("LMB_LM_ID")).ToString();
					strSQL = PrabordDB.CWKLNG.NOWKT("SELECT LM_ORGNR, LMB_ANZ_ENTLADEN AS ANZAHL, LM_BEZEICHNUNG ");
					// Only the first row found for each load carrier at this stop is read.
					strSQL += string.Format(PrabordDB.CWKLNG.NOWKT(" FROM Lademittelbewegungen, Lademittel WHERE LMB_LM_ID = LM_ID AND LMB_TOURPOS_ID = '{0}' AND LMB_LM_ID={1}"), SqlText(m_strTourPosID), strLM_ID);
					using (CDbCursorSql curLMB = new CDbCursorSql())
					{
						curLMB.Open(strSQL);
						if (curLMB.MoveFirst() == false)
						{
							// continue inside a do…while jumps to the while condition, so MoveNext
							// still runs; the using block disposes curLMB before that.
							continue;
						}

						int nOrgnr = curLMB.GetInt(PrabordDB.CWKLNG.NOWKT("LM_ORGNR"));
						int nAnz = curLMB.GetInt(PrabordDB.CWKLNG.NOWKT("ANZAHL"));
						string strLM_BEZEICHNUNG = curLMB.GetString(PrabordDB.CWKLNG.NOWKT("LM_BEZEICHNUNG"));

						// Load carriers without a positive unloaded count are left out.
						if (nAnz > 0)
						{
							dtTmp.Rows.Add(new object[] {
							nOrgnr, strLM_BEZEICHNUNG, nAnz});

						}
					}
				}
				while (cursorLM.MoveNext());

				DataRow[] drLademittel = dtTmp.Select();

				htmlElement.Add(CWKLNG.NOWKT("<br>"));
				htmlElement.Add(CWKLNG.NOWKT("<div align='center'><b>") + CWKLNG.WKT_(14636) + CWKLNG.NOWKT("</b></div>"));

				htmlElement.Add(CWKLNG.NOWKT("<table ") + m_HtmlTableAttr + CWKLNG.NOWKT(">"));
				// Two headings, so only the first two display columns are shown and VE_ID stays
				// hidden.
				string[] s = { LNG.DE(CWKLNG.WKT_(49818)) + CWKLNG.NOWKT("<br/>") + CWKLNG.WKT_(84762), LNG.DE(CWKLNG.WKT_(5800)) + CWKLNG.NOWKT("<br/>") + LNG.DE(CWKLNG.WKT_(19105)) };

				// For this table the counter shows the same number on both sides of the slash.
				TableFragment(drArtikelGruppe, s.Length, drArtikelGruppe.Length == 0 ? "" :
					CWKLNG.NOWKT("<div style='float:right;'>") + drArtikelGruppe.Length.ToString() + CWKLNG.NOWKT(" / ")
					+ drArtikelGruppe.Length.ToString() + CWKLNG.BL
					+ LNG.DE(CWKLNG.WKT_(9679)) + CWKLNG.NOWKT("</div>"),
					s, HeaderStyleStandard, TableStyleBottomBorder, ref htmlElement);

				htmlElement.Add(CWKLNG.NOWKT("</table>"));

				htmlElement.Add(CWKLNG.NOWKT("<br><div align='center'><b>") + CWKLNG.WKT_(73121) + CWKLNG.NOWKT("</b></div>"));

				htmlElement.Add(CWKLNG.NOWKT("<table ") + m_HtmlTableAttr + CWKLNG.NOWKT(">"));
				// The suffix ~right right-aligns the count column; TableFragment strips it from
				// the heading.
				string[] b = { LNG.DE(CWKLNG.WKT_(49818)), LNG.DE(CWKLNG.WKT_(5800)), CWKLNG.WKT_(8254) + CWKLNG.NOWKT("~right") };

				// An empty title means no title row for this table.
				TableFragment(drArtikelGruppePfand, b.Length, CWKLNG.NOWKT(""), b, HeaderStyleStandard, TableStyleBottomBorder, ref htmlElement);

				htmlElement.Add(CWKLNG.NOWKT("</table>"));

				htmlElement.Add(CWKLNG.NOWKT("<br><div align='center'><b>") + CWKLNG.WKT_(82469) + CWKLNG.NOWKT("</b></div>"));

				htmlElement.Add(CWKLNG.NOWKT("<table ") + m_HtmlTableAttr + CWKLNG.NOWKT(">"));
				// Two columns: running number and barcode.
				string[] m = { LNG.DE(CWKLNG.WKT_(8273)), LNG.DE(CWKLNG.WKT_(9545)) };

				TableFragment(drArtikelGruppePfandRetoure, m.Length, CWKLNG.NOWKT(""), m, HeaderStyleStandard, TableStyleBottomBorder, ref htmlElement);

				htmlElement.Add(CWKLNG.NOWKT("</table>"));

				htmlElement.Add(CWKLNG.NOWKT("<br><div align='center'><b>") + CWKLNG.WKT_(9323) + CWKLNG.NOWKT("</b></div>"));

				htmlElement.Add(CWKLNG.NOWKT("<table ") + m_HtmlTableAttr + CWKLNG.NOWKT(">"));
				string[] x = { LNG.DE(CWKLNG.WKT_(49818)), LNG.DE(CWKLNG.WKT_(5800)), CWKLNG.WKT_(8254) + CWKLNG.NOWKT("~right") };

				TableFragment(drLademittel, x.Length, CWKLNG.NOWKT(""), x, HeaderStyleStandard, TableStyleBottomBorder, ref htmlElement);

				htmlElement.Add(CWKLNG.NOWKT("</table>"));
			}
		}

		private void Get_EntladenZiellager(WkHtmlElement htmlElement)
		{
			// Lists the goods to unload at the target depot with the default load status, merged
			// per article, pack type, marker and status. Unlike Get_ZiellagerEntlader, it skips PL
			// units (except for role 2), merges deposit-bag rows too, writes only the goods table,
			// and adds nothing at all when no unit is left after filtering.
			int nPosStatus = TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, m_strTourPosID);

			// Daten zu den Versandeinheiten "einsammlen"

			WkDataTable dataTableVE = new WkDataTable();

			dataTableVE.Columns.Add(CWKLNG.NOWKT("VE_ID"), typeof(string));
			dataTableVE.Columns.Add(CWKLNG.NOWKT("ARTIKEL_NR"), typeof(string));
			dataTableVE.Columns.Add(CWKLNG.NOWKT("SPERRKZ"), typeof(string));
			dataTableVE.Columns.Add(CWKLNG.NOWKT("ARTIKEL_NAME"), typeof(string));
			dataTableVE.Columns.Add(CWKLNG.NOWKT("ANZAHL"), typeof(int));
			dataTableVE.Columns.Add(CWKLNG.NOWKT("LADEN_STATUS"), typeof(int));
			dataTableVE.Columns.Add(CWKLNG.NOWKT("PACK_ART"), typeof(string));
			dataTableVE.Columns.Add(CWKLNG.NOWKT("GEB_EINHEIT"), typeof(string));

			string strSQL = CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR, VE_ARTIKEL_NAME_1,VE_PACK_ANZ,VE_SPERRKZ,")
				+ CWKLNG.NOWKT(" VE_PACK_ART,VE_LADEN_STATUS,VE_ENTLADEN_STATUS,VE_BARCODE,VE_ID,VE_GEBINDE_ANZ,VE_GEBINDE_EINHEIT,VE_ANBRUCH,VE_GEBINDE_WERT FROM Versandeinheit ");

			string strPfandsackArtikelNr = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("LademittelLeergut"), CWKLNG.NOWKT("PfandsackArtikelNr"), CWKLNG.NOWKT(""));
			if ((CBcSetup.Instance.m_iRolle != 2) && (string.IsNullOrEmpty(strPfandsackArtikelNr) == false))
			{
				strSQL += string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' AND VE_ARTIKEL_NR!='{1}' "), SqlText(m_strTourPosID), SqlText(strPfandsackArtikelNr));
			}
			else
			{
				strSQL += string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' "), SqlText(m_strTourPosID));
			}

			strSQL += string.Format(PrabordDB.CWKLNG.NOWKT(" AND VE_LADEN_STATUS={0} "), CBcSetup.Instance.m_nVEStatLadenDefault);

			strSQL += PrabordDB.CWKLNG.NOWKT(" ORDER BY VE_BARCODE_GESTELL DESC, VE_ID"); // sortierung absteigend, damit in den Gestell zuerst kommt, bevor die einzlnen Packstück

			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				int iVEPackAnz = 0;
				int iVEGebindeAnz = 0;
				int iVEAnbruch = 0;

				cursor.Open(strSQL);

				if (cursor.MoveFirst())
				{
					do
					{
						string strVEID = cursor.GetString(CWKLNG.NOWKT("VE_ID"));

						// Role 2 also lists PL units; all other roles skip them.
						if ((CBcSetup.Instance.m_iRolle == 2)
							|| (strVEID.StartsWith(CWKLNG.NOWKT("PL")) == false))
						{
							if ((WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("LANRIRIO"))
								&& (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("DALMEDOR"))
								&& (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("CALMEVIA"))
								|| TourenUtils.IsGeneratedByWriteSA30(strVEID))
							{
								string strVEArtikelNr = cursor.GetString(CWKLNG.NOWKT("VE_PACK_ART"));
								iVEAnbruch = cursor.GetInt(CWKLNG.NOWKT("VE_ANBRUCH"));
								iVEGebindeAnz = cursor.GetInt(CWKLNG.NOWKT("VE_GEBINDE_ANZ"));
								string strVEGebindeEinheitArtikelNr = cursor.GetString(CWKLNG.NOWKT("VE_GEBINDE_EINHEIT"));
								iVEPackAnz = cursor.GetInt(CWKLNG.NOWKT("VE_PACK_ANZ"));

								// Same rule as in Get_ZiellagerEntlader: containers are counted
								// when there are any and the unit is whole, or when its container
								// unit differs from its pack type.
								bool bBenutzeGestell = (iVEGebindeAnz > 0) &&
									(iVEAnbruch == 0 ||
										(cursor.GetString(CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")) !=
										cursor.GetString(CWKLNG.NOWKT("VE_PACK_ART")))
									);

								if ((iVEPackAnz > 0) || (iVEGebindeAnz > 0))
								{
									string strMengeNZ = "";
									// spezielle Anzeige von N.Z.
									if (cursor.GetInt(CWKLNG.NOWKT("VE_SPERRKZ")) == 1)
									{
										strMengeNZ = CWKLNG.NOWKT("<br/><font color='red'>") + CWKLNG.NOWKT("N.Z.") + CWKLNG.NOWKT("</font>");
									}

									if (bBenutzeGestell)
									{
										strVEArtikelNr = cursor.GetString(CWKLNG.NOWKT("VE_GEBINDE_EINHEIT"));
									}
									else
									{
										strVEArtikelNr = cursor.GetString(CWKLNG.NOWKT("VE_PACK_ART"));
									}

									int iVEStatus;
									if (cursor.GetInt(CWKLNG.NOWKT("VE_ENTLADEN_STATUS")) == 0)
									{
										iVEStatus = cursor.GetInt(CWKLNG.NOWKT("VE_LADEN_STATUS"));
									}
									else
									{
										iVEStatus = cursor.GetInt(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"));
									}
									dataTableVE.Rows.Add(new object[]
										{strVEID,
												cursor.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR")),
												strMengeNZ,
												cursor.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_1")),
											bBenutzeGestell ? iVEGebindeAnz : iVEPackAnz,  
											iVEStatus	// aktueller Entladestatus
												,
												strVEArtikelNr,
												strVEGebindeEinheitArtikelNr}
									);

								}
							}
						}
					}
					while (cursor.MoveNext());
				}
			}

			// With no unit left after filtering, nothing at all is added to the page.
			if (dataTableVE.Rows.Count == 0)
			{
				return;
			}

			WkDataTable dataTableVENeu = (WkDataTable)dataTableVE.Clone();

			foreach (DataRow drOld in dataTableVE.Rows)
			{
				string strVEID = WkUtil.ToString(drOld[CWKLNG.NOWKT("VE_ID")]);
				string strARTIKEL_NR = WkUtil.ToString(drOld[CWKLNG.NOWKT("ARTIKEL_NR")]);
				string strSPERRKZ = WkUtil.ToString(drOld[CWKLNG.NOWKT("SPERRKZ")]);
				string strARTIKEL_NAME = WkUtil.ToString(drOld[CWKLNG.NOWKT("ARTIKEL_NAME")]);
				int intANZAHL = WkUtil.toInt(drOld[CWKLNG.NOWKT("ANZAHL")]);
				int intLADEN_STATUS = WkUtil.toInt(drOld[CWKLNG.NOWKT("LADEN_STATUS")]);
				string strPACK_ART = WkUtil.ToString(drOld[CWKLNG.NOWKT("PACK_ART")]);
				string strGEB_EINHEIT = WkUtil.ToString(drOld[CWKLNG.NOWKT("GEB_EINHEIT")]);
				bool bSchonVorhanden = false;

				// Every row takes part in the merge here; the deposit-bag article is held back
				// only by the SQL filter.
				foreach (DataRow drNew in dataTableVENeu.Rows)
				{
					if (WkUtil.ToString(drNew[CWKLNG.NOWKT("ARTIKEL_NR")]) == strARTIKEL_NR
						&& WkUtil.ToString(drNew[CWKLNG.NOWKT("PACK_ART")]) == strPACK_ART
						&& WkUtil.ToString(drNew[CWKLNG.NOWKT("SPERRKZ")]) == strSPERRKZ
						&& WkUtil.toInt(drNew[CWKLNG.NOWKT("LADEN_STATUS")]) == intLADEN_STATUS
						)
					{
						drNew[CWKLNG.NOWKT("ANZAHL")] = WkUtil.toInt(drNew[CWKLNG.NOWKT("ANZAHL")]) + intANZAHL;
						bSchonVorhanden = true;
						break;
					}
				}

				if (bSchonVorhanden)
				{
					continue;
				}
				DataRow drNewSuche = dataTableVENeu.NewRow();

				drNewSuche[CWKLNG.NOWKT("VE_ID")] = strVEID;
				drNewSuche[CWKLNG.NOWKT("ARTIKEL_NR")] = strARTIKEL_NR;
				drNewSuche[CWKLNG.NOWKT("SPERRKZ")] = strSPERRKZ;
				drNewSuche[CWKLNG.NOWKT("ARTIKEL_NAME")] = strARTIKEL_NAME;
				drNewSuche[CWKLNG.NOWKT("ANZAHL")] = intANZAHL;
				drNewSuche[CWKLNG.NOWKT("LADEN_STATUS")] = intLADEN_STATUS;
				drNewSuche[CWKLNG.NOWKT("PACK_ART")] = strPACK_ART;
				drNewSuche[CWKLNG.NOWKT("GEB_EINHEIT")] = strGEB_EINHEIT;

				dataTableVENeu.Rows.Add(drNewSuche);
			}

			// The line break is added only once there is something to show.
			htmlElement.Add(CWKLNG.NOWKT("<br>"));

			WkDataTable dataTableInfoDisplayVE = new WkDataTable();

			dataTableInfoDisplayVE.Columns.Add(CWKLNG.NOWKT("VE_ARTIKEL_NAME_1"), typeof(string));
			dataTableInfoDisplayVE.Columns.Add(CWKLNG.NOWKT("ANZAHL"), typeof(string));
			dataTableInfoDisplayVE.Columns.Add(CWKLNG.NOWKT("VE_ID"), typeof(string));

			foreach (DataRow dr in dataTableVENeu.Rows)
			{
				string strVEID = WkUtil.ToString(dr[CWKLNG.NOWKT("VE_ID")]);
				string strLadenStatus = TourenUtils.GetStatusBez(WkUtil.toInt(dr[CWKLNG.NOWKT("LADEN_STATUS")]));

				string strVolleAnzahl = WkIsoMasseinheit.ConvertFormatKGMPackArt(WkUtil.ToDouble(dr[CWKLNG.NOWKT("ANZAHL")]), WkUtil.ToString(dr[CWKLNG.NOWKT("PACK_ART")]), WkUtil.ToString(dr[CWKLNG.NOWKT("GEB_EINHEIT")]))
					+ CWKLNG.BL + WkIsoMasseinheit.IsoToText(WkUtil.ToString(dr[CWKLNG.NOWKT("PACK_ART")]));

				// Same VE_ID lookup as in Get_ZiellagerEntlader: a repeated VE_ID adds a line to
				// the existing display row.
				DataRow[] drArray = dataTableInfoDisplayVE.Select(CWKLNG.NOWKT("VE_ID='")
					+ strVEID + CWKLNG.NOWKT("'"));

				if (drArray != null && drArray.Length > 0)
				{
					drArray[0][CWKLNG.NOWKT("ANZAHL")] = drArray[0][CWKLNG.NOWKT("ANZAHL")] + CWKLNG.NOWKT("<br/>") + strVolleAnzahl + CWKLNG.BL + CWKLNG.BRB + strLadenStatus + CWKLNG.BRE;
				}
				else
				{
					dataTableInfoDisplayVE.Rows.Add(new object[] {
							WkUtil.ToString(dr[CWKLNG.NOWKT("ARTIKEL_NR")])+WkUtil.ToString(dr[CWKLNG.NOWKT("SPERRKZ")]),
							WkUtil.ToString(dr[CWKLNG.NOWKT("ARTIKEL_NAME")])+ CWKLNG.NOWKT("<br/>")+ strVolleAnzahl + CWKLNG.BL + CWKLNG.BRB + strLadenStatus + CWKLNG.BRE,
							strVEID});

				}

			}

			int numberOfRows;

			DataRow[] drArtikelGruppe = dataTableInfoDisplayVE.Select();
			numberOfRows = 0;
			if (drArtikelGruppe != null)
			{
				numberOfRows = drArtikelGruppe.Length;
			}

			htmlElement.Add(CWKLNG.NOWKT("<div align='center'><b>") + CWKLNG.WKT_(14636) + CWKLNG.NOWKT("</b></div>"));

			htmlElement.Add(CWKLNG.NOWKT("<table ") + m_HtmlTableAttr + CWKLNG.NOWKT(">"));

			//Überschrift:
			string[] s = { LNG.DE(CWKLNG.WKT_(49818)) + CWKLNG.NOWKT("<br/>") + CWKLNG.WKT_(84762), LNG.DE(CWKLNG.WKT_(5800)) + CWKLNG.NOWKT("<br/>") + LNG.DE(CWKLNG.WKT_(19105)) };

			// This counter shows the shown rows out of the rows in the display table; both come
			// from the same table.
			TableFragment(drArtikelGruppe, s.Length, CWKLNG.NOWKT("<div style='float:right;'>") + numberOfRows.ToString() + CWKLNG.NOWKT(" / ")
				+ dataTableInfoDisplayVE.Rows.Count.ToString() + CWKLNG.BL
				+ LNG.DE(CWKLNG.WKT_(9679)) + CWKLNG.NOWKT("</div>"),
				s, HeaderStyleStandard, TableStyleBottomBorder, ref htmlElement);
			htmlElement.Add(CWKLNG.NOWKT("</table>"));
		}

		/// <summary>
		/// Liefert/Holt woviel Entladen wird
		/// </summary>
		/// <param name="htmlElement"></param>
		private void Get_Entladen(WkHtmlElement htmlElement)
		{
			// Lists the units to unload at this stop with a counter of unloaded units. The cursor
			// is closed explicitly once its rows have been copied into a table.
			CDbCursorSql cursor = new CDbCursorSql();
			// MENGEIST starts as a copy of the pack count and is lowered below when returns are
			// booked for a unit.
			string sql = string.Format(CWKLNG.NOWKT("SELECT VE_BARCODE_GESTELL,VE_ARTIKEL_NR,VE_ARTIKEL_NAME_1 AS VE_ARTIKEL_NAME,VE_PACK_ANZ,VE_PACK_ANZ AS MENGEIST,VE_ENTLADEN_STATUS,VE_ID FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' "), SqlText(m_strTourPosID));
			sql += PrabordDB.CWKLNG.NOWKT(" ORDER BY VE_BARCODE_GESTELL, VE_ID");
			cursor.Open(sql);

			WkDataTable dataSet = cursor.ToDataTable();
			cursor.Close();

			htmlElement.Add(CWKLNG.NOWKT("<br>"));

			// Without units, only the line break stays on the page.
			if (dataSet.Rows.Count == 0)
			{
				return;
			}
			// Status values come from the settings, with 100 as the default for unloaded and 200
			// for loaded.
			int iStausEntladen = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_ENTLADEN"), 100);

			// When the first VE_ID starts with P, the counter further down shows summed quantities
			// instead of unit counts.
			bool ispp = false;
			// Whether quantities are totalled is decided by the first row's VE_ID alone.
			if (dataSet.Rows[0][CWKLNG.NOWKT("VE_ID")].ToString().StartsWith(CWKLNG.NOWKT("P")))
				ispp = true;
			DataTable RetourenAnzeigeTable = dataSet.Clone();

			// Return data is used only when it belongs to the stop shown here.
			AUFTRAG_MENGEN_AENDERUNG retouren = CEntladen.GetRetouren();
			DataRow[] sortedRows = null;
			int iMenge = 0;
			int iMengeist = 0;
			// Example: units of 10 packs with 3 returned and 5 packs with 5 returned give iMenge
			// 15 and iMengeist 7; the fully returned unit is not kept.
			if (retouren != null && retouren.TourPosID == m_strTourPosID)
			{
				foreach (DataRow itm in dataSet.Rows)
				{
					// rest is the amount booked as return for this shipping unit. Only units with
					// less returned than packed are kept, and the remaining quantity is shown,
					// e.g. 10 packed and 3 returned shows 7.
					int rest = retouren.Amount((string)itm[CWKLNG.NOWKT("VE_ID")]);
					// These string casts assume ToDataTable yields string cells. Any other cell
					// type throws InvalidCastException.
					if (rest < WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_PACK_ANZ")]))
					{
						if (rest > 0)
						{
							itm[CWKLNG.NOWKT("MENGEIST")] = (WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_PACK_ANZ")]) - rest).ToString();
							iMengeist += WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_PACK_ANZ")]) - rest;
						}
						else
						{
							iMengeist += WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_PACK_ANZ")]);
						}
						RetourenAnzeigeTable.ImportRow(itm);
					}
					iMenge += WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_PACK_ANZ")]);
				}

				// The status is compared as text, for example VE_ENTLADEN_STATUS='100' with the
				// default setting.
				sortedRows = RetourenAnzeigeTable.Select(CWKLNG.NOWKT("VE_ENTLADEN_STATUS='") + iStausEntladen.ToString() + CWKLNG.NOWKT("'"));
			}
			else
			{
				sortedRows = dataSet.Select(CWKLNG.NOWKT("VE_ENTLADEN_STATUS='") + iStausEntladen.ToString() + CWKLNG.NOWKT("'"));
				// Without returns, the quantities are summed only when the first VE_ID starts with
				// P; otherwise both stay 0 and the unit counter is used instead.
				if (ispp == true)
				{
					foreach (DataRow itm in dataSet.Rows)
					{
						iMenge += WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_PACK_ANZ")]);
						iMengeist += WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_PACK_ANZ")]);
					}
				}
			}

			int iAnzahl = 0;
			if (sortedRows != null)
			{
				iAnzahl = sortedRows.Length;
			}

            htmlElement.Add(CWKLNG.NOWKT("<div align='center'><b>") + LNG.DE(CWKLNG.WKT_(14636)) + CWKLNG.NOWKT("</b></div>"));

            htmlElement.Add(CWKLNG.NOWKT("<table ") + m_HtmlTableAttr + CWKLNG.NOWKT(">"));
            // Five headings show the first five query columns: rack barcode, article number, name,
            // pack count and MENGEIST. Status and VE_ID are not shown.
            string[] s = { LNG.DE(CWKLNG.WKT_(8901)), CWKLNG.WKT_(6228), CWKLNG.WKT_(9641), CWKLNG.WKT_(60884), CWKLNG.WKT_(64009) };
			// With a first VE_ID starting "P", the counter shows summed pack quantities. Otherwise
			// it shows the number of unloaded units out of all units.
			if (!ispp)
			{
				TableFragment(sortedRows, s.Length, CWKLNG.NOWKT("<div style='float:right;'>") + iAnzahl.ToString() + CWKLNG.NOWKT(" / ")
				+ dataSet.Rows.Count.ToString() + CWKLNG.BL
				+ LNG.DE(CWKLNG.WKT_(73036)) + CWKLNG.NOWKT("</div>"),
				s, HeaderStyleStandard, TableStyleBottomBorder, ref htmlElement);
			}
			else
			{
                TableFragment(sortedRows, s.Length, CWKLNG.NOWKT("<div style='float:right;'>") + iMengeist.ToString() + CWKLNG.NOWKT(" / ")
				+ iMenge.ToString() + CWKLNG.BL
				+ LNG.DE(CWKLNG.WKT_(840)) + CWKLNG.NOWKT("</div>"),
				s, HeaderStyleStandard, TableStyleBottomBorder, ref htmlElement);
			}
            htmlElement.Add(CWKLNG.NOWKT("</table>"));
		}

		/// <summary>
		/// Zeigt für EIN_GEST Lagerorte
		/// </summary>
		/// <param name="htmlElement"></param>
		private void Get_Entladen_GebindeNurGestellNr(WkHtmlElement htmlElement)
		{

			// Shows the distinct rack barcodes already unloaded at this stop, in one column
			// without a heading row. The counter shows the same number twice, since both numbers
			// come from the same table.
			int iStausEntladen = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_ENTLADEN"), 100);

			WkDataTable dataSet;
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				string sql = string.Format(CWKLNG.NOWKT("SELECT DISTINCT VE_BARCODE_GESTELL FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' AND VE_ENTLADEN_STATUS='{1}' "), SqlText(m_strTourPosID), iStausEntladen);
				sql += PrabordDB.CWKLNG.NOWKT(" ORDER BY VE_BARCODE_GESTELL");
				cursor.Open(sql);

				dataSet = cursor.ToDataTable();
			}

			if (dataSet.Rows.Count == 0)
			{
				return;
			}

			htmlElement.Add(CWKLNG.NOWKT("<br>"));

			DataRow[] sortedRows = dataSet.Select();

			int iTempVORGELADEN = 0;
			if (sortedRows != null)
			{
				iTempVORGELADEN = sortedRows.Length;
			}

			int headerStyle = HeaderStyleStandard;

			htmlElement.Add(CWKLNG.NOWKT("<div align='center'><b>") + LNG.DE(CWKLNG.WKT_(14636)) + CWKLNG.NOWKT("</b></div>"));

			htmlElement.Add(CWKLNG.NOWKT("<table ") + m_HtmlTableAttr + CWKLNG.NOWKT(">"));
			
			string[] s = { CWKLNG.WKT_(5844)};
			headerStyle = HeaderStyleNone;
			TableFragment(sortedRows, s.Length, CWKLNG.NOWKT("<div style='float:right;'>") + iTempVORGELADEN.ToString() + CWKLNG.NOWKT(" / ")
				+ dataSet.Rows.Count.ToString() + CWKLNG.BL
				+ LNG.DE(CWKLNG.WKT_(9641)) + CWKLNG.NOWKT("</div>"),
				s, headerStyle, TableStyleBottomBorder, ref htmlElement);
			htmlElement.Add(CWKLNG.NOWKT("</table>"));
		}

		/// <summary>
		/// Zeigt die geplanten Abholung, kein Änderung moeglich
		/// </summary>
		/// <param name="htmlElement"></param>
		private void Get_GeplanteAbholung(WkHtmlElement htmlElement)
		{
			// Shows the units to be picked up at this stop with an identifier, a name and a status
			// text. The identifier takes the first non-empty value of rack barcode, barcode, mark
			// number and VE_ID; the name falls back to the goods description.
			WkDataTable dataSet;
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				string sql =
					CWKLNG.NOWKT("SELECT ")
					+ CWKLNG.NOWKT(" (CASE WHEN VE_BARCODE_GESTELL = '' THEN (CASE WHEN VE_BARCODE='' THEN  (CASE WHEN VE_ZEICHEN_NR='' THEN VE_ID ELSE VE_ZEICHEN_NR END) ELSE VE_BARCODE END) ELSE VE_BARCODE_GESTELL END),")
					+ CWKLNG.NOWKT(" (CASE WHEN VE_ARTIKEL_NAME_1 = '' THEN VE_WAREN_BEZEICHNUNG ELSE VE_ARTIKEL_NAME_1 END),")
					+ CWKLNG.NOWKT(" VE_LADEN_STATUS FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' ");
				sql += PrabordDB.CWKLNG.NOWKT(" ORDER BY VE_LADEN_STATUS DESC, VE_BARCODE_GESTELL, VE_BARCODE, VE_ID");
				// Format runs after ORDER BY has been appended; that text has no braces, so only
				// {0} is filled.
				sql = string.Format(sql, SqlText(m_strTourPosID));

				cursor.Open(sql);

				dataSet = cursor.ToDataTable();
			}

			if (dataSet.Rows.Count == 0)
			{
				return;
			}

			htmlElement.Add(CWKLNG.NOWKT("<br>"));

			int iStausLaden = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_LADEN"), 200);
			DataRow[] sortedRows = dataSet.Select(CWKLNG.NOWKT("VE_LADEN_STATUS='") + iStausLaden.ToString() + CWKLNG.NOWKT("'"));

			string strLanguage = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);

			int headerStyle = HeaderStyleStandard;

			string[] s = { LNG.DE(CWKLNG.WKT_(7636)), LNG.DE(CWKLNG.WKT_(9641)), LNG.DE(CWKLNG.WKT_(180)) };

			foreach (DataRow dr in dataSet.Rows)
			{
				// Index 2 is VE_LADEN_STATUS in the SELECT above. The numeric filter in sortedRows
				// has already run, so translating it to text here is safe.
				dr[2] = CEntladen.Translate(strLanguage, WkUtil.toInt(dr[2]));
			}

			htmlElement.Add(CWKLNG.NOWKT("<div align='center'><b>") + LNG.DE(CWKLNG.WKT_(95284)) + CWKLNG.NOWKT("</b></div>"));

			htmlElement.Add(CWKLNG.NOWKT("<table ") + m_HtmlTableAttr + CWKLNG.NOWKT(">"));

			// All units are listed; the counter shows loaded units out of all units.
			TableFragment(dataSet.Select(), s.Length, CWKLNG.NOWKT("<div style='float:right;'>") + sortedRows.Length.ToString() + CWKLNG.NOWKT(" / ")
				+ dataSet.Rows.Count.ToString() + CWKLNG.BL
				+ CEntladen.Translate(strLanguage, iStausLaden) + CWKLNG.NOWKT("</div>"),
				s, headerStyle, TableStyleBottomBorder, ref htmlElement);

			htmlElement.Add(CWKLNG.NOWKT("</table>"));
		}

		/// <summary>
		/// Liefert/Holt woviel Entladen wird
		/// </summary>
		/// <param name="htmlElement"></param>
		private void Get_Entladen_Gebinde(WkHtmlElement htmlElement)
		{
			// Shows every unit to unload here with a status text and a quantity text; return data
			// can lower the quantity. The counter counts unloaded units among those not fully
			// returned.
			WkDataTable dataSet;
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				string orderby = CWKLNG.NOWKT(" (CASE WHEN VE_BARCODE_GESTELL = '' THEN (CASE WHEN VE_BARCODE='' THEN VE_ID ELSE VE_BARCODE END) ELSE VE_BARCODE_GESTELL END),");

				// For this Firma value, the first column is the plain barcode instead of the
				// fallback chain.
				if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("OBTANO"))
				{
					orderby = CWKLNG.NOWKT(" VE_BARCODE,");
				}

				// MENGE is the container count, or the pack count when there are no containers,
				// followed by a blank and the container unit or a fallback text.
				string sql =
					  CWKLNG.NOWKT("SELECT ")
					 + orderby
					 + CWKLNG.NOWKT(" VE_ENTLADEN_STATUS,VE_ARTIKEL_NAME_1,")
					 + CWKLNG.NOWKT(" (CASE WHEN VE_GEBINDE_ANZ=0 THEN VE_PACK_ANZ ELSE VE_GEBINDE_ANZ END) ")
					 + WkDbInterface.CWkDbConnection.CONCAT
					 + CWKLNG.NOWKT(" ' ' ")
					 + WkDbInterface.CWkDbConnection.CONCAT
					 + CWKLNG.NOWKT(" (CASE WHEN VE_GEBINDE_EINHEIT = '' THEN '") + CWKLNG.WKT_(26919) + CWKLNG.NOWKT("' ELSE VE_GEBINDE_EINHEIT END)")
					 + CWKLNG.NOWKT(" AS MENGE, VE_GEBINDE_ANZ AS MENGEIST,VE_GEBINDE_EINHEIT,VE_ARTIKEL_NR,VE_PACK_ANZ,"
					 + "VE_GEBINDE_WERT,VE_ID,VE_GEBINDE_ANZ,VE_PACK_ART FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' ");
				sql += PrabordDB.CWKLNG.NOWKT(" ORDER BY VE_ENTLADEN_STATUS DESC, VE_BARCODE_GESTELL, VE_BARCODE, VE_ID");
				sql = string.Format(sql, SqlText(m_strTourPosID));

				cursor.Open(sql);

				dataSet = cursor.ToDataTable();
			}

			if (dataSet.Rows.Count == 0)
			{
				return;
			}

			htmlElement.Add(CWKLNG.NOWKT("<br>"));

			int iStausEntladen = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_ENTLADEN"), 100);

			DataTable RetourenAnzeigeTable = dataSet.Clone();

			AUFTRAG_MENGEN_AENDERUNG retouren = CEntladen.GetRetouren();
			DataRow[] sortedRows = null;
			if (retouren != null && retouren.TourPosID == m_strTourPosID)
			{
				foreach (DataRow itm in dataSet.Rows)
				{
					string strVEPackArt = (string)itm[CWKLNG.NOWKT("VE_PACK_ART")];
					// When the pack count is 0, the container count is used as the base for the
					// return calculation.
					int iVEPackAnz = WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_PACK_ANZ")]);
					if (iVEPackAnz == 0)
					{
						iVEPackAnz = WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_GEBINDE_ANZ")]);
					}

					int rest = retouren.Amount((string)itm[CWKLNG.NOWKT("VE_ID")]);
					// A fully returned unit, with rest at or above the base count, is not
					// imported. It is then missing from the counter but still listed, because the
					// table shows all of dataSet.
					if (rest < iVEPackAnz)
					{
						if (rest > 0)
						{
							int iMengeist = iVEPackAnz - rest; // Eingabe, wie viele durchgefuehrt worden sind
							int gewicht = WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_GEBINDE_WERT")]); // WAb-Packstueck ...
							// A weight of zero or less is treated as 1, so there is no division by
							// zero and the quantity is shown as is.
							if (gewicht <= 0)
							{
								gewicht = 1;
							}
							// Delivered quantity is divided by the unit weight. A whole result is
							// shown in container units, otherwise in pack units. For example, 12
							// delivered with weight 6 shows "2" containers, while 13 shows "13"
							// packs.
							double dmassf = (double)iMengeist * (double)1 / (double)gewicht;
							// With Epsilon*100 as tolerance, only an exact whole number counts.
							if (System.Math.Abs(dmassf % 1) <= (Double.Epsilon * 100))
							{

								itm[CWKLNG.NOWKT("MENGEIST")] = ((int)dmassf).ToString(); //Mengenanzeige Entladen Aenderung
								itm[CWKLNG.NOWKT("MENGE")] = ((int)dmassf) + CWKLNG.BL + itm[CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")]; // unten am Text
							}
							else
							{
								itm[CWKLNG.NOWKT("MENGEIST")] = iMengeist.ToString();
								if (string.IsNullOrEmpty(strVEPackArt))
								{
									strVEPackArt = CWKLNG.WKT_(26919);
								}
								itm[CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")] = strVEPackArt;
								itm[CWKLNG.NOWKT("MENGE")] = iMengeist + CWKLNG.BL + strVEPackArt;
							}
						}
						RetourenAnzeigeTable.ImportRow(itm);
					}
				}

				// sortedRows is selected before the status column is turned into text below. A
				// filter on the numeric status would find nothing after that.
				sortedRows = RetourenAnzeigeTable.Select(CWKLNG.NOWKT("VE_ENTLADEN_STATUS='") + iStausEntladen.ToString() + CWKLNG.NOWKT("'"));
			}
			else
			{
				sortedRows = dataSet.Select(CWKLNG.NOWKT("VE_ENTLADEN_STATUS='") + iStausEntladen.ToString() + CWKLNG.NOWKT("'"));
			}

			string strLanguage = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);

			int headerStyle = HeaderStyleStandard;

			string[] s = { LNG.DE(CWKLNG.WKT_(7636)), LNG.DE(CWKLNG.WKT_(180)) };

			foreach (DataRow dr in dataSet.Rows)
			{
				// Index 1 is VE_ENTLADEN_STATUS only because column 0 is the orderby expression.
				// Reordering the SELECT list changes which column gets translated.
				dr[1] = CEntladen.Translate(strLanguage, WkUtil.toInt(dr[1])); //ENTLADEN_STATUS
			}

			htmlElement.Add(CWKLNG.NOWKT("<div align='center'><b>") + LNG.DE(CWKLNG.WKT_(14636)) + CWKLNG.NOWKT("</b></div>"));

			htmlElement.Add(CWKLNG.NOWKT("<table ") + m_HtmlTableAttr + CWKLNG.NOWKT(">"));

			// All rows of dataSet are listed. The changes made above were made on these same rows,
			// so they show here.
			TableFragment(dataSet.Select(), s.Length, CWKLNG.NOWKT("<div style='float:right;'>") + sortedRows.Length.ToString() + CWKLNG.NOWKT(" / ")
				+ dataSet.Rows.Count.ToString() + CWKLNG.BL
				+ CEntladen.Translate(strLanguage, iStausEntladen) + CWKLNG.NOWKT("</div>"),
				s, headerStyle, TableStyleBottomBorder, ref htmlElement);
			htmlElement.Add(CWKLNG.NOWKT("</table>"));

		}

		/// <summary>
		/// Zeigt für EIN_GEST Lagerorte
		/// </summary>
		/// <param name="htmlElement"></param>
		private void Get_Geladen_Startlager(WkHtmlElement htmlElement)
		{

			// Shows the distinct rack barcodes loaded at this start depot, without a heading row
			// and with a counter that shows the same number twice.
			int iStausLaden = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_LADEN"), 200);

			WkDataTable dataSet;
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				string sql = string.Format(CWKLNG.NOWKT("SELECT DISTINCT VE_BARCODE_GESTELL FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' AND VE_LADEN_STATUS='{1}' "), SqlText(m_strTourPosID), iStausLaden);
					sql += PrabordDB.CWKLNG.NOWKT(" ORDER BY VE_BARCODE_GESTELL");
				cursor.Open(sql);

				dataSet = cursor.ToDataTable();
			}

			if (dataSet.Rows.Count == 0)
			{
				return;
			}

			htmlElement.Add(CWKLNG.NOWKT("<br>"));

			DataRow[] sortedRows = dataSet.Select();

			int iTempVORGELADEN = 0;
			if (sortedRows != null)
			{
				iTempVORGELADEN = sortedRows.Length;
			}

			int headerStyle = HeaderStyleStandard;

			htmlElement.Add(CWKLNG.NOWKT("<div align='center'><b>") + LNG.DE(CWKLNG.WKT_(73117)) + CWKLNG.NOWKT("</b></div>"));

			htmlElement.Add(CWKLNG.NOWKT("<table ") + m_HtmlTableAttr + CWKLNG.NOWKT(">"));

			string[] s = { CWKLNG.WKT_(5844) };
			headerStyle = HeaderStyleNone;
			TableFragment(sortedRows, s.Length, CWKLNG.NOWKT("<div style='float:right;'>") + iTempVORGELADEN.ToString() + CWKLNG.NOWKT(" / ")
				+ dataSet.Rows.Count.ToString() + CWKLNG.BL
				+ LNG.DE(CWKLNG.WKT_(9641)) + CWKLNG.NOWKT("</div>"),
				s, headerStyle, TableStyleBottomBorder, ref htmlElement);
			htmlElement.Add(CWKLNG.NOWKT("</table>"));
		}

		/// <summary>
		/// Get_GeladenGeplRetoure
		/// </summary>
		/// <param name="htmlElement"></param>
		private void Get_GeladenGeplRetoure(WkHtmlElement htmlElement)
		{
			// Lists the units loaded at this stop that are not PL and not yet unloaded, with
			// target and actual quantities added to the name cell. Load returns for the stop are
			// read first. Rows that have return entries and already carry the load status are not
			// imported, so they are not shown.
			int nPosStatus = TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, m_strTourPosID);

			string strSQL
				 = PrabordDB.CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR,VE_ARTIKEL_NAME_1,VE_PACK_ANZ AS MENGESOLL, VE_PACK_ANZ AS MENGEIST, VE_GEBINDE_ANZ,VE_PACK_ANZ, VE_LADEN_STATUS,VE_ID,VE_PACK_ART,VE_GEBINDE_EINHEIT,VE_ANBRUCH,VE_SPERRKZ");
			strSQL += string.Format(PrabordDB.CWKLNG.NOWKT(" FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' AND (SUBSTR(VE_ID, 1, 2) <> 'PL') AND VE_ENTLADEN_STATUS=0 "), SqlText(m_strTourPosID));

			string strPfandsackArtikelNr = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("LademittelLeergut"), CWKLNG.NOWKT("PfandsackArtikelNr"), CWKLNG.NOWKT(""));
			if (string.IsNullOrEmpty(strPfandsackArtikelNr) == false)
			{
				strSQL += string.Format(PrabordDB.CWKLNG.NOWKT("  AND VE_ARTIKEL_NR!='{0}' "), SqlText(strPfandsackArtikelNr));
			}

			strSQL += PrabordDB.CWKLNG.NOWKT(" ORDER BY VE_BARCODE_GESTELL, VE_ID");

			WkDataTable dataSet;
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				cursor.Open(strSQL);

				dataSet = cursor.ToDataTable();
			}

			if ((dataSet == null) || (dataSet.Rows.Count == 0))
			{
				return;
			}

			// Load-side quantity changes for this tour and stop.
			AUFTRAG_MENGEN_AENDERUNG retouren = AUFTRAG_MENGEN_AENDERUNG.GetCreateLaden(CBcSetup.Instance.m_strTourID, m_strTourPosID);

			DataTable dataSetNeu = dataSet.Clone();

			int iStausLaden = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_LADEN"), 200);

			DataRow[] sortedRows = null;

			int gesamtMenge = 0;

			foreach (DataRow itm in dataSet.Rows)
			{
				// The cell is cast to string, so ToDataTable must deliver string cells here.
				int nLadenStatus = WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_LADEN_STATUS")]);
				string strvevid = WkUtil.ToString(itm[CWKLNG.NOWKT("VE_ID")]);

				// nur den aktuellen TP es Frahtzeugs betrachten
				AUFTRAG_MENGEN_AENDERUNG retourenFiltered = null;
				// Return entries are narrowed to the current unit, and only when the data belongs
				// to this stop.
				if (retouren != null && retouren.TourPosID == m_strTourPosID)
				{
					retourenFiltered = retouren.FilterVEID(strvevid);
				}

				if ((WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO"))
					|| (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR"))
					|| (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA")))
				{
					// For three particular Firma values at a finished stop, preloaded units and
					// units with no return are hidden, except those generated by WriteSA30.
					if (nPosStatus == TourposStatus.Beendet)
					{
						// At a finished stop, a unit is hidden when it already has the load
						// status, or when it has no return and is not loaded. Only units generated
						// by WriteSA30 stay.
						bool bKannGeloeschtWerden = (retourenFiltered == null || retourenFiltered.Count == 0) && (nLadenStatus != iStausLaden);
						bool bHatVorgeladenStatus = nLadenStatus == iStausLaden;
						// vorgeladen SA30->gebucht üdürfen nicht gelöscht bzw das LM-vorgeladen wird nicht geschrieben weil Ausweisung von Vorgeladen-WI

						if (!TourenUtils.IsGeneratedByWriteSA30(strvevid))
						{
							if (bHatVorgeladenStatus || bKannGeloeschtWerden)
							{
								continue;
							}
						}
					}
				}

				int iVEPackAnz = WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_PACK_ANZ")]);
				string strVEPackArt = WkUtil.ToString((string)itm[CWKLNG.NOWKT("VE_PACK_ART")]);
				int iVEGebindeAnz = WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_GEBINDE_ANZ")]);
				string strVEGebindeEinheit = WkUtil.ToString((string)itm[CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")]);
				int iMenge = WkUtil.ToInt((string)itm[CWKLNG.NOWKT("MENGESOLL")]);

				// Example: 24 packs in 4 containers divides evenly and is shown as 4 containers;
				// 25 packs in 4 containers of a partial unit is shown as 25 packs.
				if (iVEGebindeAnz > 0)
				{
					// A pack count that divides evenly by the containers, or a unit that is not
					// partial, is shown in container units. Anything else is shown in pack units.
					if (iVEPackAnz % iVEGebindeAnz == 0 || (WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_ANBRUCH")]) == 0))
					{
						// The actual quantity is the full amount only when the unit has the
						// configured load status, otherwise 0.
						itm[CWKLNG.NOWKT("MENGEIST")] = (WkIsoMasseinheit.ConvertFormatKGM(nLadenStatus == iStausLaden ? iVEGebindeAnz : 0, strVEGebindeEinheit) + CWKLNG.BL + WkIsoMasseinheit.IsoToText(strVEGebindeEinheit));
						itm[CWKLNG.NOWKT("MENGESOLL")] = (WkIsoMasseinheit.ConvertFormatKGM(iVEGebindeAnz, strVEGebindeEinheit) + CWKLNG.BL + WkIsoMasseinheit.IsoToText(strVEGebindeEinheit));
					}
					else
					{
						itm[CWKLNG.NOWKT("MENGEIST")] = (WkIsoMasseinheit.ConvertFormatKGMPackArt(nLadenStatus == iStausLaden ? iVEPackAnz : 0, strVEPackArt, strVEGebindeEinheit) + CWKLNG.BL + WkIsoMasseinheit.IsoToText(strVEPackArt));
						itm[CWKLNG.NOWKT("MENGESOLL")] = (WkIsoMasseinheit.ConvertFormatKGMPackArt(iVEPackAnz, strVEPackArt, strVEGebindeEinheit) + CWKLNG.BL + WkIsoMasseinheit.IsoToText(strVEPackArt));
					}
				}
				else
				{
					itm[CWKLNG.NOWKT("MENGEIST")] = (WkIsoMasseinheit.ConvertFormatKGMPackArt(nLadenStatus == iStausLaden ? iVEPackAnz : 0, strVEPackArt, strVEGebindeEinheit) + CWKLNG.BL + WkIsoMasseinheit.IsoToText(strVEPackArt));
					itm[CWKLNG.NOWKT("MENGESOLL")] = (WkIsoMasseinheit.ConvertFormatKGMPackArt(iVEPackAnz, strVEPackArt, strVEGebindeEinheit) + CWKLNG.BL + WkIsoMasseinheit.IsoToText(strVEPackArt));
				}

				if (retourenFiltered == null || retourenFiltered.Count <= 0 || nLadenStatus != iStausLaden)
				{
					int iSP = WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_SPERRKZ")]);
					if (retourenFiltered == null || retourenFiltered.Count == 0)
					{
						// For units without returns, the blocked marker appears only when they
						// carry the load status.
						if (iSP == 1 && nLadenStatus == iStausLaden)
						{
							itm[CWKLNG.NOWKT("VE_ARTIKEL_NR")] += CWKLNG.NOWKT("<br/><br/><font color='red'>") +
									 CWKLNG.WKT_(84742) + CWKLNG.NOWKT("</font>");
						}
						// Target and actual quantities are appended to the name, since the table
						// shows only article number and name.
						itm[CWKLNG.NOWKT("VE_ARTIKEL_NAME_1")] += CWKLNG.NOWKT("<br/><b>") + LNG.DE(CWKLNG.WKT_(60884)) + CWKLNG.COLONBL + itm[CWKLNG.NOWKT("MENGESOLL")] + CWKLNG.NOWKT("<br/>") + LNG.DE(CWKLNG.WKT_(64009)) + CWKLNG.COLONBL + itm[CWKLNG.NOWKT("MENGEIST")] + CWKLNG.NOWKT("</b>");
						dataSetNeu.ImportRow(itm);
					}
					else
					{
						if (iSP == 1)
						{
							itm[CWKLNG.NOWKT("VE_ARTIKEL_NR")] += CWKLNG.NOWKT("<br/><br/><font color='red'>") +
									CWKLNG.WKT_(84742) + CWKLNG.NOWKT("</font>");
						}

						if (nLadenStatus != iStausLaden)
						{
							if (gesamtMenge > 0)
							{
								itm[CWKLNG.NOWKT("VE_LADEN_STATUS")] = iStausLaden.ToString();
								nLadenStatus = iStausLaden;
							}
						}

						if ((((double)gesamtMenge) < ((double)iMenge)) || (((double)gesamtMenge) < ((double)iVEGebindeAnz)))
						{
							if (gesamtMenge >= 0)
							{
								if (iVEGebindeAnz > 0)
								{
									if (iVEPackAnz > 0)
									{
										// Pack quantity per container uses integer division, e.g.
										// 24 packs in 4 containers reads "4 à 6". The divisor is
										// always above zero here.
										itm[CWKLNG.NOWKT("MENGESOLL")] = WkIsoMasseinheit.ConvertFormatKGM(iVEGebindeAnz, strVEGebindeEinheit) + CWKLNG.NOWKT("&nbsp;") + WkIsoMasseinheit.IsoToText(strVEGebindeEinheit) + CWKLNG.NOWKT(" à ") + (iMenge / iVEGebindeAnz) + CWKLNG.NOWKT("&nbsp;") + WkIsoMasseinheit.IsoToText(strVEPackArt);
									}
									else
									{
										itm[CWKLNG.NOWKT("MENGESOLL")] = WkIsoMasseinheit.ConvertFormatKGM(iVEGebindeAnz, strVEGebindeEinheit) + CWKLNG.NOWKT("&nbsp;") + WkIsoMasseinheit.IsoToText(strVEGebindeEinheit);
									}
								}

								if ((retourenFiltered != null) && (retourenFiltered.Count > 0))
								{
									itm[CWKLNG.NOWKT("MENGEIST")] = CWKLNG.NOWKT("");
									// One line per return item; line breaks are added only when
									// there are several items.
									foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM rItem in retourenFiltered.SortedArray)
									{
										itm[CWKLNG.NOWKT("MENGEIST")] +=
											(retourenFiltered.Count > 1 ? CWKLNG.NOWKT("<br/>") : CWKLNG.NOWKT(""))
											+ WkIsoMasseinheit.ConvertFormatKGMPackArt(rItem.iMenge, rItem.packArt, rItem.gebEinheit) + CWKLNG.NOWKT("&nbsp;") + WkIsoMasseinheit.IsoToText(rItem.MengenEinheit);
									}
								}
								else // müsste nicht vorkommen
								{
									if (iVEGebindeAnz > 0 && (iVEPackAnz % iVEGebindeAnz == 0 || (WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_ANBRUCH")]) == 0)))
									{
										itm[CWKLNG.NOWKT("MENGEIST")] = ((nLadenStatus == CBcSetup.Instance.m_nVEStatLadenDefault ? WkIsoMasseinheit.ConvertFormatKGM(iVEGebindeAnz, strVEGebindeEinheit) : CWKLNG.NOWKT("0")) + CWKLNG.BL + WkIsoMasseinheit.IsoToText(strVEGebindeEinheit));
										itm[CWKLNG.NOWKT("MENGESOLL")] = (WkIsoMasseinheit.ConvertFormatKGM(iVEGebindeAnz, strVEGebindeEinheit) + CWKLNG.BL + WkIsoMasseinheit.IsoToText(strVEGebindeEinheit));
									}
									else
									{
										itm[CWKLNG.NOWKT("MENGEIST")] = ((nLadenStatus == CBcSetup.Instance.m_nVEStatLadenDefault ? WkIsoMasseinheit.ConvertFormatKGMPackArt(iVEPackAnz, strVEPackArt, strVEGebindeEinheit) : CWKLNG.NOWKT("0")) + CWKLNG.BL + WkIsoMasseinheit.IsoToText(strVEPackArt));
										itm[CWKLNG.NOWKT("MENGESOLL")] = (WkIsoMasseinheit.ConvertFormatKGMPackArt(iVEPackAnz, strVEPackArt, strVEGebindeEinheit) + CWKLNG.BL + WkIsoMasseinheit.IsoToText(strVEPackArt));
									}
								}
							}
						}

						itm[CWKLNG.NOWKT("VE_ARTIKEL_NAME_1")] += CWKLNG.NOWKT("<br/><b>") + LNG.DE(CWKLNG.WKT_(60884)) + CWKLNG.COLONBL + itm[CWKLNG.NOWKT("MENGESOLL")] + CWKLNG.NOWKT("<br/>") + LNG.DE(CWKLNG.WKT_(64009)) + CWKLNG.COLONBL + itm[CWKLNG.NOWKT("MENGEIST")] + CWKLNG.NOWKT("</b>");
						dataSetNeu.ImportRow(itm);
					}
				}
			}

			// LIKE '%' keeps every row whose status is not null, so this is in effect all imported
			// rows.
			sortedRows = dataSetNeu.Select(CWKLNG.NOWKT("VE_LADEN_STATUS like '%'"));

			int iTempVORGELADEN = 0;
			if (sortedRows != null)
			{
				iTempVORGELADEN = sortedRows.Length;
			}
			if (iTempVORGELADEN == 0)
			{
				return;
			}

			htmlElement.Add(CWKLNG.NOWKT("<div align='center'><b>") + LNG.DE(CWKLNG.WKT_(95284)) + CWKLNG.NOWKT("</b></div>"));

			htmlElement.Add(CWKLNG.NOWKT("<table ") + m_HtmlTableAttr + CWKLNG.NOWKT(">"));

			// Two headings: article number with marker, and name with quantities.
			string[] sa = { LNG.DE(CWKLNG.WKT_(49818)) + CWKLNG.NOWKT("<br/>") + CWKLNG.WKT_(84762), LNG.DE(CWKLNG.WKT_(5800)) + CWKLNG.NOWKT("<br/>") + LNG.DE(CWKLNG.WKT_(19105)) };

			TableFragment(sortedRows, sa.Length, CWKLNG.NOWKT("<div style='float:right;'>") + iTempVORGELADEN.ToString() + CWKLNG.NOWKT(" / ")
				+ dataSetNeu.Rows.Count.ToString() + CWKLNG.BL
				+ LNG.DE(CWKLNG.WKT_(9679)) + CWKLNG.NOWKT("</div>"),
				sa, HeaderStyleStandard, TableStyleBottomBorder, ref htmlElement);
			htmlElement.Add(CWKLNG.NOWKT("</table>"));
		}

		private void Get_GeladenGeplRetoure_Design1(WkHtmlElement htmlElement)
		{
			// Variant that shows name, target quantity and actual quantity in three columns.
			// Returns from CLaden are applied only when they belong to this stop and hold a
			// positive amount. Either way only rows with the configured load status are listed.
			string strSQL
				 = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ARTIKEL_NAME_1,VE_PACK_ANZ AS MENGESOLL, VE_PACK_ANZ AS MENGEIST, VE_GEBINDE_ANZ,VE_PACK_ANZ, VE_LADEN_STATUS,VE_ID,VE_PACK_ART,VE_GEBINDE_EINHEIT,VE_ANBRUCH,VE_SPERRKZ FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' AND (SUBSTR(VE_ID, 1, 2) <> 'PL')")
				  , SqlText(m_strTourPosID));
			strSQL
				 += PrabordDB.CWKLNG.NOWKT(" ORDER BY VE_BARCODE_GESTELL, VE_ID");

			WkDataTable dataSet;
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				cursor.Open(strSQL);

				dataSet = cursor.ToDataTable();
			}

			if ((dataSet == null) || (dataSet.Rows.Count == 0))
			{
				return;
			}

			DataTable dataSetNeu = dataSet.Clone();

			int iStausLaden = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_LADEN"), 200);

			AUFTRAG_MENGEN_AENDERUNG retouren = CLaden.GetGeplRetoureVorhWare();

			DataRow[] sortedRows = null;

			// The return data is used only when it belongs to this stop and holds a positive
			// amount; otherwise the plain quantities are shown.
			if (retouren != null && retouren.TourPosID == m_strTourPosID && retouren.Amount() > 0)
			{
				foreach (DataRow itm in dataSet.Rows)
				{
					int nLadenStatus = WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_LADEN_STATUS")]);
					if (WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_SPERRKZ")]) == 1 && nLadenStatus == CBcSetup.Instance.m_nVEStatLadenDefault)
					{
						itm[CWKLNG.NOWKT("VE_ARTIKEL_NAME_1")] += CWKLNG.NOWKT("<br/>") + CWKLNG.BRB + CWKLNG.WKT_(84742) + CWKLNG.BRE;
					}
					int iVEPackAnz = WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_PACK_ANZ")]);
					int iVEGebindeAnz = WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_GEBINDE_ANZ")]);
					int iMenge = WkUtil.ToInt((string)itm[CWKLNG.NOWKT("MENGESOLL")]);

					if (iVEGebindeAnz > 0 && (iVEPackAnz % iVEGebindeAnz == 0 || (WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_ANBRUCH")]) == 0)))
					{
						itm[CWKLNG.NOWKT("MENGEIST")] = (iVEGebindeAnz + CWKLNG.BL + WkIsoMasseinheit.IsoToText(WkUtil.ToString(itm[CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")])));
						itm[CWKLNG.NOWKT("MENGESOLL")] = (iVEGebindeAnz + CWKLNG.BL + WkIsoMasseinheit.IsoToText(WkUtil.ToString(itm[CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")])));
					}
					else
					{
						itm[CWKLNG.NOWKT("MENGEIST")] = (iVEPackAnz + CWKLNG.BL + WkIsoMasseinheit.IsoToText(WkUtil.ToString(itm[CWKLNG.NOWKT("VE_PACK_ART")])));
						itm[CWKLNG.NOWKT("MENGESOLL")] = (iVEPackAnz + CWKLNG.BL + WkIsoMasseinheit.IsoToText(WkUtil.ToString(itm[CWKLNG.NOWKT("VE_PACK_ART")])));
					}

					// Amount returned for this unit.
					int nmenge = retouren.Amount((string)itm[CWKLNG.NOWKT("VE_ID")]);
					// Example: 24 packs in 4 containers with 6 returned shows the target as 4
					// containers of 6 packs each and the actual as 18 packs.
					if ((((double)nmenge) < ((double)iMenge)) || (((double)nmenge) < ((double)iVEGebindeAnz)))
					{
						if (nmenge > 0)
						{
							if (iVEGebindeAnz > 0)
							{
								if (iVEPackAnz > 0)
								{
									itm[CWKLNG.NOWKT("MENGESOLL")] = iVEGebindeAnz + CWKLNG.BL + WkIsoMasseinheit.IsoToText(WkUtil.ToString(itm[CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")])) + CWKLNG.NOWKT(" à ") + (iMenge / iVEGebindeAnz) + CWKLNG.BL + WkIsoMasseinheit.IsoToText(WkUtil.ToString(itm[CWKLNG.NOWKT("VE_PACK_ART")]));
								}
								else
								{
									itm[CWKLNG.NOWKT("MENGESOLL")] = iVEGebindeAnz + CWKLNG.BL + WkIsoMasseinheit.IsoToText(WkUtil.ToString(itm[CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")]));
								}
							}

							if (iVEPackAnz > 0)
							{
								// The loaded quantity is the planned quantity less the returned
								// one, e.g. 10 packs with 3 returned shows 7.
								itm[CWKLNG.NOWKT("MENGEIST")] = (iVEPackAnz - nmenge + CWKLNG.BL + WkIsoMasseinheit.IsoToText(WkUtil.ToString(itm[CWKLNG.NOWKT("VE_PACK_ART")])));
							}
							else
							{
								itm[CWKLNG.NOWKT("MENGEIST")] = (iVEGebindeAnz - nmenge + CWKLNG.BL + WkIsoMasseinheit.IsoToText(WkUtil.ToString(itm[CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")])));
							}
						}
					}
					dataSetNeu.ImportRow(itm);
				}

				sortedRows = dataSetNeu.Select(CWKLNG.NOWKT("VE_LADEN_STATUS='") + iStausLaden.ToString() + CWKLNG.NOWKT("'"));
			}
			else
			{
				foreach (DataRow itm in dataSet.Rows)
				{
					int nLadenStatus = WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_LADEN_STATUS")]);
					if (WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_SPERRKZ")]) == 1 && nLadenStatus == CBcSetup.Instance.m_nVEStatLadenDefault)
					{
						itm[CWKLNG.NOWKT("VE_ARTIKEL_NAME_1")] += CWKLNG.NOWKT("<br/>") + CWKLNG.BRB + CWKLNG.WKT_(84742) + CWKLNG.BRE;
					}
					int iVEPackAnz = WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_PACK_ANZ")]);
					int iVEGebindeAnz = WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_GEBINDE_ANZ")]);

					if (iVEGebindeAnz > 0)
					{
						if (iVEPackAnz % iVEGebindeAnz == 0 || (WkUtil.ToInt((string)itm[CWKLNG.NOWKT("VE_ANBRUCH")]) == 0))
						{
							itm[CWKLNG.NOWKT("MENGEIST")] = (iVEGebindeAnz + CWKLNG.BL + WkIsoMasseinheit.IsoToText(WkUtil.ToString(itm[CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")])));
							itm[CWKLNG.NOWKT("MENGESOLL")] = (iVEGebindeAnz + CWKLNG.BL + WkIsoMasseinheit.IsoToText(WkUtil.ToString(itm[CWKLNG.NOWKT("VE_GEBINDE_EINHEIT")])));
							// continue skips the pack-count lines below, so container rows keep
							// the container format.
							continue;
						}
					}
					itm[CWKLNG.NOWKT("MENGEIST")] = (iVEPackAnz + CWKLNG.BL + WkIsoMasseinheit.IsoToText(WkUtil.ToString(itm[CWKLNG.NOWKT("VE_PACK_ART")])));
					itm[CWKLNG.NOWKT("MENGESOLL")] = (iVEPackAnz + CWKLNG.BL + WkIsoMasseinheit.IsoToText(WkUtil.ToString(itm[CWKLNG.NOWKT("VE_PACK_ART")])));
				}

				// Only rows with the configured load status are listed and counted.
				sortedRows = dataSet.Select(CWKLNG.NOWKT("VE_LADEN_STATUS='") + iStausLaden.ToString() + CWKLNG.NOWKT("'"));
			}

			int iTempVORGELADEN = 0;
			if (sortedRows != null)
			{
				iTempVORGELADEN = sortedRows.Length;
			}
			if (iTempVORGELADEN == 0)
			{
				return;
			}

			// Three columns from the query: name, target and actual; ~right right-aligns both
			// quantity columns.
			string[] s = { LNG.DE(CWKLNG.WKT_(9641)), LNG.DE(CWKLNG.WKT_(60884)) + CWKLNG.NOWKT("~right"), LNG.DE(CWKLNG.WKT_(64009)) + CWKLNG.NOWKT("~right") };

			htmlElement.Add(CWKLNG.NOWKT("<div align='center'><b>") + LNG.DE(CWKLNG.WKT_(95284)) + CWKLNG.NOWKT("</b></div>"));

			htmlElement.Add(CWKLNG.NOWKT("<table ") + m_HtmlTableAttr + CWKLNG.NOWKT(">"));

			TableFragment(sortedRows, s.Length, CWKLNG.NOWKT("<div style='float:right;'>") + iTempVORGELADEN.ToString() + CWKLNG.NOWKT(" / ")
				+ dataSet.Rows.Count.ToString() + CWKLNG.BL
				+ LNG.DE(CWKLNG.WKT_(9679)) + CWKLNG.NOWKT("</div>"),
				s, HeaderStyleStandard, TableStyleBottomBorder, ref htmlElement);
			htmlElement.Add(CWKLNG.NOWKT("</table>"));
		}

		private void Get_Retoure(WkHtmlElement htmlElement, AUFTRAG_MENGEN_AENDERUNG retouren, string titel)
		{
			// Writes the return items of this stop as table rows grouped by unit. The caller must
			// already have opened a table, because the rows are added directly.
			if (retouren == null || retouren.TourPosID != m_strTourPosID)
			{
				return;
			}

			List<AUFTRAG_MENGEN_AENDERUNG_ITEM> daten = retouren.Daten;
			if (daten == null || daten.Count == 0)
			{
				htmlElement.Add(CWKLNG.NOWKT("<tr><td colspan='3'>") + LNG.DE(CWKLNG.WKT_(81951)) + CWKLNG.NOWKT("</td></tr>"));
				return;
			}

			// VE IDs that occur in the return data; each gets its own group.
			List<string> vorkommendeVEIDs = retouren.GetVersandeinheiten();
			if (vorkommendeVEIDs.Count == 0)
			{
				htmlElement.Add(CWKLNG.NOWKT("<tr><td colspan='3'>") + LNG.DE(CWKLNG.WKT_(81951)) + CWKLNG.NOWKT("</td></tr>"));
				return;
			}

			WkDataTable dataTable = new WkDataTable();
			dataTable.Columns.Add(CWKLNG.NOWKT("ARTIKELNR"), typeof(string));
			dataTable.Columns.Add(CWKLNG.NOWKT("BEZGRUND"), typeof(string));
			dataTable.Columns.Add(CWKLNG.NOWKT("MENGE"), typeof(string));

			AUFTRAG_MENGEN_AENDERUNG retourenFiltered;
			string strLanguage = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);

			string strGestellNr;
			string strOldGestellNr = null;

			string[] s = { LNG.DE(CWKLNG.WKT_(49818)) + CWKLNG.NOWKT("<br/>") + CWKLNG.WKT_(84762), (CWKLNG.WKT_(5800) + CWKLNG.NOWKT("<br>") + CWKLNG.WKT_(27490)), CWKLNG.WKT_(5810) };
			int rowCount = 0;
			bool first = true;
			string Title;

			string sql;
			// One cursor serves every item query and is opened again for each item.
			CDbCursorSql cursor = new CDbCursorSql();
			foreach (string vorkommendeVEID in vorkommendeVEIDs)
			{
				retourenFiltered = retouren.FilterVEID(vorkommendeVEID);
				if (retourenFiltered != null && retourenFiltered.Count > 0)
				{
					// The table is cleared for each unit, so each TableFragment call writes only
					// that unit's items.
					dataTable.Clear();
					strGestellNr = "";
					foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM itm in retourenFiltered.Daten)
					{
						rowCount++;
						// After the loop this holds the rack of the unit's last item, which is
						// used in the title.
						strGestellNr = itm.strGestell;

						string statusbez = CEntladen.Translate(strLanguage, itm.iStatus);

						sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_SPERRKZ FROM Versandeinheit WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}'"), SqlText(itm.strVEID), SqlText(m_strTourPosID));
						// One cursor is reopened for every item, to read that unit's blocked flag.
						cursor.Open(sql);
						string sperr = string.Empty;
						if (cursor.MoveFirst() && cursor.GetInt(CWKLNG.NOWKT("VE_SPERRKZ"))==1)
						{
							sperr = CWKLNG.NOWKT("<br/><font color='red'>") + CWKLNG.WKT_(84742) + CWKLNG.NOWKT("</font>");
						}
						int factor = itm.gebWert;
						if (factor <= 0)
						{
							factor = 1;
						}
						// The quantity is divided by the unit weight and truncated, e.g. 7 with
						// weight 3 shows 2. A weight of zero or less counts as 1.
						double gesAnz = (double)itm.iMenge * (double)1 / (double)factor;
						// Without a pack type the quantity is divided by the weight and shown in
						// the container unit; otherwise it is formatted by its quantity unit.
						if (string.IsNullOrEmpty(itm.packArt))
						{
							dataTable.Rows.Add(new object[]
					{
							itm.strArtNr + sperr,
							itm.strBezeichnung + CWKLNG.NOWKT("<br>") + statusbez,
							((int)gesAnz).ToString() + CWKLNG.NOWKT("&nbsp;")
							 + WkIsoMasseinheit.IsoToText(itm.gebEinheit)
					});
						}
						else
						{
							dataTable.Rows.Add(new object[]
					{
							itm.strArtNr + sperr,
							itm.strBezeichnung + CWKLNG.NOWKT("<br>") + statusbez,
							WkIsoMasseinheit.ConvertFormatKGMPackArt(itm.iMenge, itm.MengenEinheit, itm.gebEinheit) + CWKLNG.NOWKT("&nbsp;")
							 + WkIsoMasseinheit.IsoToText(itm.MengenEinheit)
					});
						}
					}
					// After the first rack title has been written, later groups get no title.
					if (!string.IsNullOrEmpty(strOldGestellNr))
					{
						Title = CWKLNG.NOWKT("");
						// LIKE '%' keeps every row that has an article number and sorts the rows
						// by it. Passing null headings gives no heading row and no alignment.
						TableFragment(dataTable.Select(CWKLNG.NOWKT("ARTIKELNR LIKE '%'"), CWKLNG.NOWKT("ARTIKELNR ASC")), s.Length, Title, null, HeaderStyleStandard, TableStyleBottomBorder, ref htmlElement);
					}
					else
					{
						// For three Firma values the first group gets no rack title; for all
						// others it reads the rack label, a colon and the rack number.
						if ((WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO"))
						|| (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR"))
						|| (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA")))
						{
							Title = CWKLNG.NOWKT("");
						}
						else
						{
							Title = LNG.DE(CWKLNG.WKT_(5844)) + CWKLNG.COLONBL + strGestellNr;
						}
						// If the first rack number is empty, later groups come back to this
						// branch, but first is already false, so the headings are not repeated.
						strOldGestellNr = strGestellNr;

						// erste Zeile soll mit Überschrift sein und die Ueberschrift soll im 2. Lauf unterbunden werden
						if (first)
						{
							TableFragment(dataTable.Select(CWKLNG.NOWKT("ARTIKELNR LIKE '%'"), CWKLNG.NOWKT("ARTIKELNR ASC")), s.Length, Title, s, HeaderStyleStandard, TableStyleBottomBorder, ref htmlElement);
							first = false;
						}
						else
						{
							TableFragment(dataTable.Select(CWKLNG.NOWKT("ARTIKELNR LIKE '%'"), CWKLNG.NOWKT("ARTIKELNR ASC")), s.Length, Title, null, HeaderStyleStandard, TableStyleBottomBorder, ref htmlElement);
						}
					}
				}
			}
		}

		private void Get_PfandZiellager(WkHtmlElement htmlElement)
		{
			// Lists the scanned barcodes of all units of the tour (stop argument null), numbered
			// across the tour. An empty result shows the fallback text instead of a table.
			WkDataTable dataSetPfand = new WkDataTable();
			dataSetPfand.Columns.Add(CWKLNG.NOWKT("VEBEWEG_BARCODES_ID"), typeof(int));
			dataSetPfand.Columns.Add(CWKLNG.NOWKT("VEBEWEG_BARCODES_BARCODE"), typeof(string));

			string strRetoureVEID = CWKLNG.NOWKT("");
			TOURVE_BEWEGUNGS_DATEN[] tourVEDaten = CTourBewegungsDaten.Instance.GET_TourVEDaten(CBcSetup.Instance.m_strTourID, null, strRetoureVEID);

			if (tourVEDaten != null)
			{

				int i = 0;
				foreach (TOURVE_BEWEGUNGS_DATEN vedaten in tourVEDaten)
				{
					foreach (TOURVE_SCANBARCODE scanbarcode in vedaten.m_aTourVEBarcodes)
					{
						// Barcodes are numbered 1, 2, 3 … across all shipping-unit data.
						i++;
						dataSetPfand.Rows.Add(new object[]
							{
				i,
				scanbarcode.strBarcode
				}
						);
					}
				}
			}

			AppendHtmlTable(m_GrafikAdapter, htmlElement, CWKLNG.NOWKT(""), dataSetPfand, LNG.DE(CWKLNG.WKT_(80669)) + CWKLNG.NOWKT("!"), 2, LNG.DE(CWKLNG.WKT_(8273)), LNG.DE(CWKLNG.WKT_(9545)));
		}

		private void Get_Pfand(WkHtmlElement htmlElement)
		{
			// Same list as Get_PfandZiellager, but only for this stop; units without a barcode
			// array are skipped.
			WkDataTable dataSetPfand = new WkDataTable();
			dataSetPfand.Columns.Add(CWKLNG.NOWKT("VEBEWEG_BARCODES_ID"), typeof(int));
			dataSetPfand.Columns.Add(CWKLNG.NOWKT("VEBEWEG_BARCODES_BARCODE"), typeof(string));

			string strRetoureVEID = CWKLNG.NOWKT("");
			TOURVE_BEWEGUNGS_DATEN[] tourVEDaten = CTourBewegungsDaten.Instance.GET_TourVEDaten(CBcSetup.Instance.m_strTourID, m_strTourPosID, strRetoureVEID);

			if (tourVEDaten != null)
			{

				int i = 0;
				foreach (TOURVE_BEWEGUNGS_DATEN vedaten in tourVEDaten)
				{
					if (vedaten.m_aTourVEBarcodes != null)
					{
						foreach (TOURVE_SCANBARCODE scanbarcode in vedaten.m_aTourVEBarcodes)
						{
							i++;
							dataSetPfand.Rows.Add(new object[]
							{
								i,
								scanbarcode.strBarcode
							});
						}
					}
				}
			}

			AppendHtmlTable(m_GrafikAdapter, htmlElement, CWKLNG.NOWKT(""), dataSetPfand, LNG.DE(CWKLNG.WKT_(80669)) + CWKLNG.NOWKT("!"), 2, LNG.DE(CWKLNG.WKT_(8273)), LNG.DE(CWKLNG.WKT_(9545)));
		}

		private void Get_Rechnung(WkHtmlElement htmlElement, WkHtmlElement html, out double dBruttoBetrag)
		{
			// Called before the amounts are read; its return value is not used here. The method
			// then writes each non-zero line item, a net sum, one line per VAT rate and the gross
			// sum, and hands the gross amount back rounded to the cent.
			CEntladen.GetPfandBewegungsdaten();

			AUFTRAG_MENGEN_AENDERUNG retouren = AUFTRAG_MENGEN_AENDERUNG.GetCreateEntladen(CBcSetup.Instance.m_strTourID, m_strTourPosID);

			// Order amounts, credit, sums and VAT of this stop, computed together with the unload
			// returns.
			TOURPOS_BARGELD_DATEN tourPosBetraege = TOURPOS_BARGELD_DATEN.GetTourPos_Betraege(m_strTourPosID, retouren);

			htmlElement.Add(CWKLNG.NOWKT("<table " + m_HtmlTableAttr + CWKLNG.NOWKT(" >")));

			// Amounts are written to the cash-customer log only when the customer pays cash.
			if (CAufgaben.m_IstBarzahler == true)
			{
				TourenUtils.WriteBarzahlerLog(GetType().Name + CWKLNG.NOWKT(" Aufträge ")
					+ tourPosBetraege?.AuftraegeFormatted);
			}

			// The order amount line is written only when the amount is not zero.
			if (tourPosBetraege.dBetrag_Auftraege.NEQ0())
			{
				htmlElement.Add(CWKLNG.NOWKT("<tr><td>"));
				htmlElement.Add(LNG.DE(CWKLNG.WKT_(9679)));
				htmlElement.Add(CWKLNG.NOWKT("</td><td><div align='right'>"));
				htmlElement.Add(tourPosBetraege.AuftraegeFormatted);
				htmlElement.Add(CWKLNG.BL + m_strCurreny + CWKLNG.NOWKT("</div></td></tr>"));
			}

			// Movement amounts of the stop: deposit, returns, return deposit and empties.
			TOURPOS_BEWEGUNGS_DATEN daten = CTourBewegungsDaten.Instance.GET_TourPosDaten(CBcSetup.Instance.m_strTourID, m_strTourPosID);

			if (CAufgaben.m_IstBarzahler == true)
			{
				TourenUtils.WriteBarzahlerLog(GetType().Name + CWKLNG.NOWKT("  ")
					+ daten);
			}

			// Each movement amount gets a line only when it is not 0.0; for cash customers most
			// lines are also written to the cash-customer log.
			if (daten.dPfand != 0.0)
			{
				string str;
				str = TOURPOS_BARGELD_DATEN.FormatCurrency(daten.dPfand);

				htmlElement.Add(CWKLNG.NOWKT("<tr><td>"));
				htmlElement.Add(LNG.DE(CWKLNG.WKT_(73710)));
				htmlElement.Add(CWKLNG.NOWKT("</td><td><div align='right'>"));
				htmlElement.Add(str);
				htmlElement.Add(CWKLNG.BL + m_strCurreny + CWKLNG.NOWKT("</div></td></tr>"));
			}

			if (daten.dRetouren != 0.0)
			{
				string str;
				str = TOURPOS_BARGELD_DATEN.FormatCurrency(daten.dRetouren);

				htmlElement.Add(CWKLNG.NOWKT("<tr><td>"));
				htmlElement.Add(LNG.DE(CWKLNG.WKT_(27813)));
				htmlElement.Add(CWKLNG.NOWKT("</td><td><div align='right'>"));
				htmlElement.Add(str);
				htmlElement.Add(CWKLNG.BL + m_strCurreny + CWKLNG.NOWKT("</div></td></tr>"));

				if (CAufgaben.m_IstBarzahler == true)
				{
					TourenUtils.WriteBarzahlerLog(GetType().Name + CWKLNG.NOWKT(" Retouren ")
						+ str);
				}
			}

			if (daten.dRetourenPfand != 0.0)
			{
				string str;
				str = TOURPOS_BARGELD_DATEN.FormatCurrency(daten.dRetourenPfand);

				htmlElement.Add(CWKLNG.NOWKT("<tr><td>"));
				htmlElement.Add(LNG.DE(CWKLNG.WKT_(27813) + CWKLNG.BL + CWKLNG.WKT_(73710)));
				htmlElement.Add(CWKLNG.NOWKT("</td><td><div align='right'>"));
				htmlElement.Add(str);
				htmlElement.Add(CWKLNG.BL + m_strCurreny + CWKLNG.NOWKT("</div></td></tr>"));

				if (CAufgaben.m_IstBarzahler == true)
				{
					TourenUtils.WriteBarzahlerLog(GetType().Name + CWKLNG.NOWKT(" RetourenPfand ")
						+ str);
				}
			}

			if (daten.dLeergut != 0.0)
			{
				string str;
				str = TOURPOS_BARGELD_DATEN.FormatCurrency(daten.dLeergut);

				htmlElement.Add(CWKLNG.NOWKT("<tr><td>"));
				htmlElement.Add(LNG.DE(CWKLNG.WKT_(73121)));
				htmlElement.Add(CWKLNG.NOWKT("</td><td><div align='right'>"));
				htmlElement.Add(str);
				htmlElement.Add(CWKLNG.BL + m_strCurreny + CWKLNG.NOWKT("</div></td></tr>"));

				if (CAufgaben.m_IstBarzahler == true)
				{
					TourenUtils.WriteBarzahlerLog(GetType().Name + CWKLNG.NOWKT(" Leergut ")
						+ str);
				}
			}

			if (tourPosBetraege.dBetrag_Gutschrift.NEQ0())
			{
				htmlElement.Add(CWKLNG.NOWKT("<tr><td>"));
				htmlElement.Add(LNG.DE(CWKLNG.WKT_(8384)));
				htmlElement.Add(CWKLNG.NOWKT("</td><td><div align='right'>"));
				htmlElement.Add(tourPosBetraege.GutschriftFormatted);
				htmlElement.Add(CWKLNG.BL + m_strCurreny + CWKLNG.NOWKT("</div></td></tr>"));

				if (CAufgaben.m_IstBarzahler == true)
				{
					TourenUtils.WriteBarzahlerLog(GetType().Name + CWKLNG.NOWKT(" Gutschrift ")
						+ tourPosBetraege.GutschriftFormatted);
				}
			}

			// Separator row: an empty label cell and a rule under the amounts.
			htmlElement.Add(CWKLNG.NOWKT("<tr><td>"));
			htmlElement.Add(CWKLNG.NOWKT("</td><td>"));
			htmlElement.Add(CWKLNG.NOWKT("<hr/></td></tr>"));

			htmlElement.Add(CWKLNG.NOWKT("<tr><td>"));
			htmlElement.Add(LNG.DE(CWKLNG.WKT_(67631)));

			htmlElement.Add(CWKLNG.NOWKT("</td><td><div align='right'><b>"));
			htmlElement.Add(tourPosBetraege.SummeFormatted);
			htmlElement.Add(CWKLNG.BL + m_strCurreny + CWKLNG.NOWKT("</b></div></td></tr>"));

			if (CAufgaben.m_IstBarzahler == true)
			{
				TourenUtils.WriteBarzahlerLog(GetType().Name + CWKLNG.NOWKT(" Nettobetrag ")
					+ tourPosBetraege.SummeFormatted);
			}

			htmlElement.Add(CWKLNG.NOWKT("<tr><td colspan='2'>&nbsp;</td></tr>"));

			// Only VAT rates with a non-empty rounded amount get a line.
			foreach (string str in tourPosBetraege.MwstKeys)
			{
				string strMwstBetrag;
				// An empty text for a rate means that rate gets no line.
				strMwstBetrag = tourPosBetraege.GetFormattedRoundCent(str);
				if (!string.IsNullOrEmpty(strMwstBetrag))
				{
					htmlElement.Add(CWKLNG.NOWKT("<tr><td>") + CWKLNG.WKT_(48370)
						+ CWKLNG.BL);
					htmlElement.Add(str);
					htmlElement.Add(CWKLNG.NOWKT(" %</td><td><div align='right'>"));
					htmlElement.Add(strMwstBetrag);
					htmlElement.Add(CWKLNG.BL + m_strCurreny + CWKLNG.NOWKT("</div></td></tr>"));

					if (CAufgaben.m_IstBarzahler == true)
					{
						TourenUtils.WriteBarzahlerLog(GetType().Name + CWKLNG.NOWKT(" Mwst ")
							+ str + CWKLNG.NOWKT(": ") + strMwstBetrag);
					}

				}
			}

			htmlElement.Add(CWKLNG.NOWKT("<tr><td>"));
			htmlElement.Add(CWKLNG.NOWKT(" </td><td>"));
			htmlElement.Add(CWKLNG.NOWKT("<hr/></td></tr>"));

			htmlElement.Add(CWKLNG.NOWKT("<tr><td>"));
			htmlElement.Add(LNG.DE(CWKLNG.WKT_(67632)));
			htmlElement.Add(CWKLNG.NOWKT("</td><td><div align='right'><b>"));

			// Gross sum; the displayed text and the returned amount both use cent rounding.
			WkCurrency erg = tourPosBetraege.GetBruttoSumme();

			htmlElement.Add(erg.FormatRoundCent());

			htmlElement.Add(CWKLNG.BL + m_strCurreny + CWKLNG.NOWKT("</b></div></td></tr>"));
			htmlElement.Add(CWKLNG.NOWKT("<tr><td colspan='2'>"));
			htmlElement.Add(CWKLNG.NOWKT("<hr></td></tr>"));

			// The gross amount is handed back rounded to the cent, as it is shown.
			dBruttoBetrag = erg.ToDoubleRoundCent();

			if (CAufgaben.m_IstBarzahler == true)
			{
				TourenUtils.WriteBarzahlerLog(GetType().Name + CWKLNG.NOWKT(" Brutto ")
					+ erg.FormatRoundCent());
			}

			htmlElement.Add(CWKLNG.NOWKT("</table>"));
		}

		private void Get_LeergutAusBewegungsdaten(WkHtmlElement htmlElement)
		{
			// Lists empties from the movement data with article number, translated name and count.
			// When no item has a count above 0, the planned PL units are listed instead.
			WkDataTable dataSet = new WkDataTable();
			dataSet.Columns.Add(CWKLNG.NOWKT("LEERGUT_ID"), typeof(string));
			dataSet.Columns.Add(CWKLNG.NOWKT("BESCHREIBUNG"), typeof(string));
			dataSet.Columns.Add(CWKLNG.NOWKT("PACKANZ"), typeof(int));

			CBewegungsdatenContainer<CLeergutBewegungsdatenItem> leergutBewegungsdaten = CLeergut.GetLeergutBewegungsdaten(m_strTourPosID);
			if (leergutBewegungsdaten != null && leergutBewegungsdaten.Count > 0)
			{
				foreach (CLeergutBewegungsdatenItem item in leergutBewegungsdaten)
				{
					if (item.iPackAnz > 0)
					{
						dataSet.Rows.Add(new object[]
							{
								item.strArtikelNummer, PrabordBasePage.StammdatenUebersetzung(100, item.strArtikelNummer, item.strArtikelName), item.iPackAnz
							}
						);
					}
				}
			}

			// Without movement rows above 0, the order data is used instead.
			if (dataSet.Rows.Count == 0)
			{
				Get_LeergutAusAuftrag(htmlElement);
				return;
			}

			AppendHtmlTable(m_GrafikAdapter, htmlElement, CWKLNG.NOWKT(""), dataSet, LNG.DE(CWKLNG.WKT_(81894)) + CWKLNG.NOWKT("!"), 3, LNG.DE(CWKLNG.WKT_(49818)), LNG.DE(CWKLNG.WKT_(5800)), LNG.DE(CWKLNG.WKT_(8254)) + CWKLNG.NOWKT("~right"));
		}

		private void Get_LeergutAusAuftrag(WkHtmlElement htmlElement)
		{
			// Lists PL units from the orders: at the target depot by unload stop, elsewhere by
			// load stop.
			WkDataTable dataSet = new WkDataTable();
			dataSet.Columns.Add(CWKLNG.NOWKT("LEERGUT_ID"), typeof(string));
			dataSet.Columns.Add(CWKLNG.NOWKT("BESCHREIBUNG"), typeof(string));
			dataSet.Columns.Add(CWKLNG.NOWKT("PACKANZ"), typeof(int));

			string strSQL = CWKLNG.NOWKT("SELECT VE_ID, VE_ARTIKEL_NR, VE_ARTIKEL_NAME_1, VE_PACK_ANZ FROM Versandeinheit ");
			if (TourenUtils.IstZielLager(m_strTourPosID))
			{
				strSQL += string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' "), SqlText(m_strTourPosID));
			}
			else
			{
				strSQL += string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE VE_ID_TOURPOS_LADEN = '{0}' "), SqlText(m_strTourPosID));
			}

			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				cursor.Open(strSQL);
				if (cursor.MoveFirst())
				{
					do
					{
						// Only PL units count as empties here.
						if (cursor.GetString(CWKLNG.NOWKT("VE_ID")).StartsWith(CWKLNG.NOWKT("PL")))
						{
							// PL units with a quantity of 0 are skipped.
							int iVEAnsolBasismenge = cursor.GetInt(CWKLNG.NOWKT("VE_PACK_ANZ"));
							if (iVEAnsolBasismenge == 0)
							{
								// continue inside do…while runs the MoveNext condition, so the
								// loop goes on with the next unit.
								continue;
							}
							string strArtNr = cursor.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR"));
							string strArtikel = cursor.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_1"));

							dataSet.Rows.Add
							(new object[]
							{
								strArtNr, PrabordBasePage.StammdatenUebersetzung(100, strArtNr, strArtikel), iVEAnsolBasismenge
					}
							);
						}
					}
					while (cursor.MoveNext());
				}

			}

			AppendHtmlTable(m_GrafikAdapter, htmlElement, CWKLNG.NOWKT(""), dataSet, LNG.DE(CWKLNG.WKT_(81894)) + CWKLNG.NOWKT("!"), 3, LNG.DE(CWKLNG.WKT_(49818)), LNG.DE(CWKLNG.WKT_(5800)), LNG.DE(CWKLNG.WKT_(8254)) + CWKLNG.NOWKT("~right"));
		}

		private void Get_DienstleistungAusBewegungsdaten(WkHtmlElement htmlElement)
		{
			// Lists the services of this stop with article number, name, count and unit; when
			// there are none, the fallback text is shown.
			WkDataTable dataSet = new WkDataTable();

			dataSet.Columns.Add(CWKLNG.NOWKT("DIENSTLEISTUNG_ID"), typeof(string));
			dataSet.Columns.Add(CWKLNG.NOWKT("BESCHREIBUNG"), typeof(string));
			dataSet.Columns.Add(CWKLNG.NOWKT("PACKANZ"), typeof(int));
			dataSet.Columns.Add(CWKLNG.NOWKT("EINHEIT"), typeof(string));

			CBewegungsdatenContainer<CDienstleistungBewegungsdatenItem> dienstleistungBewegungsdaten = CDienstleistung.GetDienstleistungBewegungsdaten(m_strTourPosID);
			if (dienstleistungBewegungsdaten != null && dienstleistungBewegungsdaten.Count > 0)
			{
				foreach (CDienstleistungBewegungsdatenItem item in dienstleistungBewegungsdaten)
				{
					// The unit is looked up for every item, including those skipped for a count of
					// 0.
					string strEinheit = TourenUtils.GetArtikelEinheit(item.strArtikelNummer);

					// Only services with a quantity above 0 are listed.
					if (item.iPackAnz > 0)
					{
						dataSet.Rows.Add(new object[]
						{
							item.strArtikelNummer,item.strArtikelName, item.iPackAnz,strEinheit
						});
					}
				}
			}
			AppendHtmlTable(m_GrafikAdapter, htmlElement, CWKLNG.NOWKT(""), dataSet, LNG.DE(CWKLNG.WKT_(97799)) + CWKLNG.NOWKT("!"), 4, LNG.DE(CWKLNG.WKT_(49818)), LNG.DE(CWKLNG.WKT_(5800)), LNG.DE(CWKLNG.WKT_(8254)) + CWKLNG.NOWKT("~right"), LNG.DE(CWKLNG.WKT_(8291)) + CWKLNG.NOWKT("~right"));

		}

		private void Get_LademittelZiellager(WkHtmlElement htmlElement)
		{
			// Lists the load carriers still on board at the target depot. For each carrier, the
			// loaded and unloaded counts of the whole tour are summed, and only positive net
			// counts are shown.
			WkDataTable dataSet = new WkDataTable();
			dataSet.Columns.Add(CWKLNG.NOWKT("LM_ORGNR"), typeof(int));
			dataSet.Columns.Add(CWKLNG.NOWKT("LM_BEZEICHNUNG"), typeof(string));
			dataSet.Columns.Add(CWKLNG.NOWKT("LMB_ANZ_GELADEN"), typeof(int));

			string strSQL = CWKLNG.NOWKT("SELECT DISTINCT LMB_LM_ID FROM Lademittelbewegungen");
			using (CDbCursorSql cursorLM = new CDbCursorSql())
			{
				cursorLM.Open(strSQL);
				if (cursorLM.MoveFirst() == false)
				{
					return;
				}

				do
				{
					int nLM_ID = cursorLM.GetInt(CWKLNG.NOWKT("LMB_LM_ID"));
					strSQL = PrabordDB.CWKLNG.NOWKT("SELECT LM_ORGNR, SUM(LMB_ANZ_GELADEN) AS ANZ_GELADEN, SUM(LMB_ANZ_ENTLADEN) AS ANZ_ENTLADEN, LM_BEZEICHNUNG ");
					// LIKE on the tour ID sums movements of every stop whose ID starts with it.
					// The net count is loaded minus unloaded, e.g. 10 - 4 = 6, and only positive
					// counts are shown.
					strSQL += string.Format(PrabordDB.CWKLNG.NOWKT(" FROM Lademittelbewegungen, Lademittel WHERE LMB_LM_ID = LM_ID AND LMB_TOURPOS_ID LIKE '{0}%' AND LMB_LM_ID={1}"), SqlText(CBcSetup.Instance.m_strTourID), nLM_ID);
					int nOrgnr;
					int nAnzahl;
					string strLM_BEZEICHNUNG;
					using (CDbCursorSql cursorLMB = new CDbCursorSql())
					{
						cursorLMB.Open(strSQL);
						if (cursorLMB.MoveFirst() == false)
						{
							// continue reaches the while condition, so the next carrier is read.
							continue;
						}

						nOrgnr = cursorLMB.GetInt(PrabordDB.CWKLNG.NOWKT("LM_ORGNR"));
						int nGeladen = cursorLMB.GetInt(PrabordDB.CWKLNG.NOWKT("ANZ_GELADEN"));
						int nEntladen = cursorLMB.GetInt(PrabordDB.CWKLNG.NOWKT("ANZ_ENTLADEN"));
						strLM_BEZEICHNUNG = cursorLMB.GetString(PrabordDB.CWKLNG.NOWKT("LM_BEZEICHNUNG"));
						nAnzahl = nGeladen - nEntladen;
					}

					if (nAnzahl > 0)
					{
						dataSet.Rows.Add(new object[]
						{
							nOrgnr, strLM_BEZEICHNUNG, nAnzahl
						});
					}
				}
				while (cursorLM.MoveNext());
			}

			AppendHtmlTable(m_GrafikAdapter, htmlElement, CWKLNG.NOWKT(""), dataSet, LNG.DE(CWKLNG.WKT_(80670)) + CWKLNG.NOWKT("!"), 3, LNG.DE(CWKLNG.WKT_(49818)), LNG.DE(CWKLNG.WKT_(5800)), LNG.DE(CWKLNG.WKT_(8254)) + CWKLNG.NOWKT("~right"));
		}

		private int Get_Wertsendungen(WkHtmlElement htmlElement)
		{
			//Einzelwertsendungen zuerst
			string strSQL;

			// Shows two tables of units marked with VE_KENNZEICHEN3 = 1: first those unloaded
			// here, then those loaded here. Units without a rack are listed one by one and racks
			// once with their lowest status. Rows with status 0 are hidden.
			WkDataTable dataSet;
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				strSQL = string.Format(
					CWKLNG.NOWKT("SELECT ' ',")
				  + CWKLNG.NOWKT(" (CASE WHEN VE_BARCODE='' THEN  (CASE WHEN VE_ZEICHEN_NR='' THEN VE_ID ELSE VE_ZEICHEN_NR END) ELSE VE_BARCODE END) AS BARCODE,")
				  + CWKLNG.NOWKT(" VE_ENTLADEN_STATUS AS STATUS,VE_ID FROM Versandeinheit WHERE  VE_BARCODE_GESTELL = '' AND VE_ID_TOURPOS_ENTLADEN = '{0}' AND VE_KENNZEICHEN3 = 1 ")
				  , SqlText(m_strTourPosID));
				// UNION ALL joins the single units and the one-row-per-rack part below.
				strSQL += CWKLNG.NOWKT(" UNION ALL ");
				// MIN gives a rack its lowest status: with units at 100 and 0 it gets 0 and is
				// hidden by the filter below.
				strSQL += string.Format(
					CWKLNG.NOWKT("SELECT DISTINCT VE_BARCODE_GESTELL, ")
				  + CWKLNG.NOWKT(" VE_BARCODE_GESTELL AS BARCODE,")
				  + CWKLNG.NOWKT(" MIN(VE_ENTLADEN_STATUS) AS STATUS,VE_ID FROM Versandeinheit WHERE VE_BARCODE_GESTELL != '' AND VE_ID_TOURPOS_ENTLADEN = '{0}' AND VE_KENNZEICHEN3 = 1 ")
				  , SqlText(m_strTourPosID));
				strSQL += CWKLNG.NOWKT(" GROUP BY VE_BARCODE_GESTELL");

				strSQL += CWKLNG.NOWKT(" ORDER BY VE_ENTLADEN_STATUS DESC, VE_BARCODE_GESTELL, BARCODE");
				cursor.Open(strSQL);

				dataSet = cursor.ToDataTable();
			}

			htmlElement.Add(CWKLNG.NOWKT("<br>"));

			string strLanguage = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);
			int iStausEntladen = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_ENTLADEN"), 100);

			// Units with status 0 are hidden, and the counter compares shown rows with all rows.
			DataRow[] sortedRows = dataSet.Select(CWKLNG.NOWKT("STATUS<>'") + 0
			+ CWKLNG.NOWKT("'"));

			if ((sortedRows != null) && (sortedRows.Length > 0))
			{
				int iRowCount = 0;
				foreach (DataRow row in sortedRows)
				{
					iRowCount++;
					// Column 0 holds a placeholder in the query and is replaced by a running
					// number.
					row[0] = iRowCount.ToString();
					// The status is replaced by its display text after filtering, since the filter
					// compares the raw values.
					row[2] = CEntladen.Translate(strLanguage, WkUtil.toInt(row[2]));
				}

				htmlElement.Add(CWKLNG.NOWKT("<div align='center'><b>") + LNG.DE(CWKLNG.WKT_(97644)) + CWKLNG.NOWKT("</b></div>"));

				htmlElement.Add(CWKLNG.NOWKT("<table ") + m_HtmlTableAttr + CWKLNG.NOWKT(">"));

				// Three columns: running number, barcode and status; VE_ID in the fourth column is
				// not shown.
				string[] s = { CWKLNG.WKT_(8273), LNG.DE(CWKLNG.WKT_(9545)), CWKLNG.WKT_(180) };

				TableFragment(sortedRows, s.Length, CWKLNG.NOWKT("<div style='float:right;'>") + sortedRows.Length.ToString() + CWKLNG.NOWKT(" / ")
				+ dataSet.Rows.Count.ToString() + CWKLNG.BL
				+ LNG.DE(CWKLNG.WKT_(68398)) + CWKLNG.NOWKT("</div>"),
				s, HeaderStyleStandard, TableStyleBottomBorder, ref htmlElement);

				htmlElement.Add(CWKLNG.NOWKT("</table>"));
			}

			strSQL = string.Format(
				CWKLNG.NOWKT("SELECT ' ', ")
			  + CWKLNG.NOWKT(" (CASE WHEN VE_BARCODE='' THEN  (CASE WHEN VE_ZEICHEN_NR='' THEN VE_ID ELSE VE_ZEICHEN_NR END) ELSE VE_BARCODE END) AS BARCODE,")
			   + CWKLNG.NOWKT(" VE_LADEN_STATUS AS STATUS FROM Versandeinheit WHERE VE_BARCODE_GESTELL = '' AND VE_ID_TOURPOS_LADEN = '{0}' AND VE_KENNZEICHEN3 = 1 ")
			  , SqlText(m_strTourPosID));
			strSQL += CWKLNG.NOWKT(" UNION ALL ");
			strSQL += string.Format(
				CWKLNG.NOWKT("SELECT DISTINCT VE_BARCODE_GESTELL, ")
			 + CWKLNG.NOWKT(" VE_BARCODE_GESTELL AS BARCODE,")
			 + CWKLNG.NOWKT(" MIN(VE_LADEN_STATUS) AS STATUS FROM Versandeinheit WHERE VE_BARCODE_GESTELL != '' AND VE_ID_TOURPOS_LADEN = '{0}' AND VE_KENNZEICHEN3 = 1 ")
			  , SqlText(m_strTourPosID));
			strSQL += CWKLNG.NOWKT(" GROUP BY VE_BARCODE_GESTELL");

			strSQL += CWKLNG.NOWKT(" ORDER BY VE_LADEN_STATUS DESC, VE_BARCODE_GESTELL, BARCODE");
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				cursor.Open(strSQL);

				dataSet = cursor.ToDataTable();
			}

			int iStausLaden = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_LADEN"), 200);
			// When there are no loaded rows, the method returns 0 without writing the second
			// table.
			DataRow[] sortedRows2 = dataSet.Select(CWKLNG.NOWKT("STATUS<>'") + 0 + CWKLNG.NOWKT("'"));
			if (sortedRows2 == null || sortedRows2.Length == 0)
			{
				return 0;
			}

			htmlElement.Add(CWKLNG.NOWKT("<br>"));

			int headerStyle = HeaderStyleStandard;
			string[] sx = { LNG.DE(CWKLNG.WKT_(8273)), LNG.DE(CWKLNG.WKT_(9545)), LNG.DE(CWKLNG.WKT_(180)) };
			int iReihenFolge = 0;
			foreach (DataRow dr in sortedRows2)
			{
				iReihenFolge++;
				dr[0] = iReihenFolge.ToString();
				dr[2] = CEntladen.Translate(strLanguage, WkUtil.toInt(dr[2]));
			}

			htmlElement.Add(CWKLNG.NOWKT("<div align='center'><b>") + LNG.DE(CWKLNG.WKT_(97645)) + CWKLNG.NOWKT("</b></div>"));

			htmlElement.Add(CWKLNG.NOWKT("<table ") + m_HtmlTableAttr + CWKLNG.NOWKT(">"));

			TableFragment(sortedRows2, sx.Length, CWKLNG.NOWKT("<div style='float:right;'>") + sortedRows2.Length.ToString() + CWKLNG.NOWKT(" / ")
				+ dataSet.Rows.Count.ToString() + CWKLNG.BL
				+ CEntladen.Translate(strLanguage, iStausLaden) + CWKLNG.NOWKT("</div>"),
				sx, headerStyle, TableStyleBottomBorder, ref htmlElement);

			htmlElement.Add(CWKLNG.NOWKT("</table>"));

			// Returns how many loading rows were shown; 0 when there are none.
			return iReihenFolge;
		}

		private int Get_AuftraegeTHM(WkHtmlElement htmlElement)
		{
			// Builds a table per goods description for units not marked with VE_KENNZEICHEN3. Each
			// description gets one row per slot 0 to 10 that holds data, with an unloaded and a
			// loaded column when that direction has any data. Returns how many descriptions got
			// rows.
			string strSQL = string.Format(CWKLNG.NOWKT("SELECT DISTINCT VE_WAREN_BEZEICHNUNG AS BEZEICHNUNG FROM Versandeinheit "
				+ "WHERE VE_KENNZEICHEN3 = 0 AND (VE_ID_TOURPOS_ENTLADEN = '{0}' OR VE_ID_TOURPOS_LADEN = '{0}') ORDER BY VE_WAREN_BEZEICHNUNG"), SqlText(m_strTourPosID));

			WkDataTable dataSetVE;
			using (CDbCursorSql cursorVE = new CDbCursorSql())
			{
				cursorVE.Open(strSQL);
				dataSetVE = cursorVE.ToDataTable();
			}

			if (dataSetVE.Rows.Count == 0)
			{
				return (0);		// in HTML keine andere Auftraege
			}

			// Labels per load-carrier ID, short name preferred, used for the slot rows below.
			Hashtable tmBez = new Hashtable();
			// Texte aus Tabelle holen
			strSQL = CWKLNG.NOWKT("SELECT LM_ID, COALESCE(LM_KURZ_BEZEICHNUNG, LM_BEZEICHNUNG) AS BEZEICHNUNG FROM Lademittel");
			using (CDbCursorSql cursorVE = new CDbCursorSql())
			{
				cursorVE.Open(strSQL);
				if (cursorVE.MoveFirst())
				{
					do
					{
						// Hashtable.Add throws ArgumentException if LM_ID repeats in Lademittel.
						tmBez.Add(cursorVE.GetInt(CWKLNG.NOWKT("LM_ID")), cursorVE.GetString(CWKLNG.NOWKT("BEZEICHNUNG")));
					}
					while (cursorVE.MoveNext());
				}
			}

			// Per-description counts keyed by TM_ slot name, one matrix per direction.
			ObjectMatrix ladenAktuell = new ObjectMatrix();
			ObjectMatrix entladenAktuell = new ObjectMatrix();

			bool isEntladen = false;
			bool isLaden = false;

			foreach (DataRow drVE in dataSetVE.Rows)
			{
				string strArtikelBezeichnung = (string)drVE[CWKLNG.NOWKT("BEZEICHNUNG")];

				strSQL = CWKLNG.NOWKT("SELECT ")
				 + CWKLNG.NOWKT("SUM(VE_TM_1) AS ETM_1, SUM(VE_TM_2) AS ETM_2, SUM(VE_TM_3) AS ETM_3, SUM(VE_TM_4) AS ETM_4, SUM(VE_TM_5) AS ETM_5, SUM(VE_TM_6) AS ETM_6, SUM(VE_TM_7) AS ETM_7, SUM(VE_TM_8) AS ETM_8, SUM(VE_TM_9) AS ETM_9, SUM(VE_TM_10) AS ETM_10 ")

				 + string.Format(CWKLNG.NOWKT(" FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}'"
				 + " AND VE_WAREN_BEZEICHNUNG = '{1}'")

				 , SqlText(m_strTourPosID), SqlText(strArtikelBezeichnung));
				strSQL += PrabordDB.CWKLNG.NOWKT(" AND VE_KENNZEICHEN3 = 0 ");

				using (CDbCursorSql cursorVE = new CDbCursorSql())
				{
					cursorVE.Open(strSQL);
					int iCount = cursorVE.Count();

					// The SUM query gives one row; any further row is added to the first one.
					if (cursorVE.MoveFirst())
					{
						for (int ir = 1; ir <= 10; ir++)
						{
							// The sums of the ten VE_TM columns are stored per description under
							// TM_1 to TM_10.
							int ietm = cursorVE.GetInt(CWKLNG.NOWKT("ETM_") + ir);
							// isEntladen turns true as soon as any slot sum is above 0 and then
							// stays true for all descriptions.
							isEntladen = isEntladen || ietm > 0;
							entladenAktuell.Put(strArtikelBezeichnung, CWKLNG.NOWKT("TM_") + ir, ietm);
						}
						while (cursorVE.MoveNext())
						{
							for (int ir = 1; ir <= 10; ir++)
							{
								int ietm = entladenAktuell.GetInt(strArtikelBezeichnung, CWKLNG.NOWKT("TM_") + ir) +
									cursorVE.GetInt(CWKLNG.NOWKT("ETM_") + ir);
								isEntladen = isEntladen || ietm > 0;
								entladenAktuell.Put(strArtikelBezeichnung, CWKLNG.NOWKT("TM_") + ir, ietm);
							}
						}
					}
				}

				// Looks for units of this description whose ten counts are all 0.
				strSQL = string.Format(CWKLNG.NOWKT("SELECT VE_ID FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' "), SqlText(m_strTourPosID));
				strSQL += string.Format(CWKLNG.NOWKT(" AND VE_WAREN_BEZEICHNUNG = '{0}' AND "), SqlText(strArtikelBezeichnung));
				strSQL += CWKLNG.NOWKT(" VE_TM_1=0 AND VE_TM_2=0 AND VE_TM_3=0 AND VE_TM_4=0 AND VE_TM_5=0 AND VE_TM_6=0 AND VE_TM_7=0 AND VE_TM_8=0 AND VE_TM_9=0 AND VE_TM_10=0 ");
				strSQL += PrabordDB.CWKLNG.NOWKT(" AND VE_KENNZEICHEN3 = 0 ");
				using (CDbCursorSql cursorVE = new CDbCursorSql())
				{
					cursorVE.Open(strSQL);
					if (cursorVE.MoveFirst())
					{
						isEntladen = true;
						// TM_0 marks that units with all ten counts at zero exist, so slot 0 then
						// gets a row of its own.
						entladenAktuell.Put(strArtikelBezeichnung, CWKLNG.NOWKT("TM_") + 0, 0);
					}
				}

				strSQL = CWKLNG.NOWKT("SELECT ")
				 + CWKLNG.NOWKT("SUM(VE_TM_1) AS LTM_1, SUM(VE_TM_2) AS LTM_2, SUM(VE_TM_3) AS LTM_3, SUM(VE_TM_4) AS LTM_4, SUM(VE_TM_5) AS LTM_5, SUM(VE_TM_6) AS LTM_6, SUM(VE_TM_7) AS LTM_7, SUM(VE_TM_8) AS LTM_8, SUM(VE_TM_9) AS LTM_9, SUM(VE_TM_10) AS LTM_10 ")

				 + string.Format(CWKLNG.NOWKT(" FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}'"
				 + " AND VE_WAREN_BEZEICHNUNG = '{1}'")

				 , SqlText(m_strTourPosID), SqlText(strArtikelBezeichnung));
				strSQL += PrabordDB.CWKLNG.NOWKT(" AND VE_KENNZEICHEN3 = 0 ");
				using (CDbCursorSql cursorVE = new CDbCursorSql())
				{
					cursorVE.Open(strSQL);
					cursorVE.Count();
					if (cursorVE.MoveFirst())
					{
						for (int ir = 1; ir <= 10; ir++)
						{
							int ietm = cursorVE.GetInt(CWKLNG.NOWKT("LTM_") + ir);
							isLaden = isLaden || ietm > 0;
							ladenAktuell.Put(strArtikelBezeichnung, CWKLNG.NOWKT("TM_") + ir, ietm);
						}
						while (cursorVE.MoveNext())
						{
							for (int ir = 1; ir <= 10; ir++)
							{
								int ietm = entladenAktuell.GetInt(strArtikelBezeichnung, CWKLNG.NOWKT("LTM_") + ir) +
									cursorVE.GetInt(CWKLNG.NOWKT("LTM_") + ir);
								isLaden = isLaden || ietm > 0;
								ladenAktuell.Put(strArtikelBezeichnung, CWKLNG.NOWKT("TM_") + ir, ietm);
							}
						}
					}
				}

				strSQL = string.Format(CWKLNG.NOWKT("SELECT VE_ID FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' "), SqlText(m_strTourPosID));
				strSQL += string.Format(CWKLNG.NOWKT(" AND VE_WAREN_BEZEICHNUNG = '{0}' AND "), SqlText(strArtikelBezeichnung));
				strSQL += CWKLNG.NOWKT(" VE_TM_1=0 AND VE_TM_2=0 AND VE_TM_3=0 AND VE_TM_4=0 AND VE_TM_5=0 AND VE_TM_6=0 AND VE_TM_7=0 AND VE_TM_8=0 AND VE_TM_9=0 AND VE_TM_10=0 ");
				strSQL += PrabordDB.CWKLNG.NOWKT(" AND VE_KENNZEICHEN3 = 0 ");
				using (CDbCursorSql cursorVE = new CDbCursorSql())
				{
					cursorVE.Open(strSQL);
					if (cursorVE.MoveFirst())
					{
						isLaden = true;
						ladenAktuell.Put(strArtikelBezeichnung, CWKLNG.NOWKT("TM_") + 0, 0);
					}
				}
			}

			// The table has two fixed columns plus one per direction that has any data.
			int cntSpaltenbreite = 2;
			if (isEntladen == true)
			{
				cntSpaltenbreite++;
			}
			if (isLaden == true)
			{
				cntSpaltenbreite++;
			}

			string strThStyle = CWKLNG.NOWKT("");
			string strTdStyle = CWKLNG.NOWKT("");
			if (WkEnvironment.Instance.IsXForm == false)
			{
				strThStyle = CWKLNG.NOWKT("style='border-top:none;border-left:none;border-bottom:solid 1px;border-right:solid 1px;'");
				strTdStyle = CWKLNG.NOWKT("style='border-top:none;border-left:none;border-bottom:solid 1px;border-right:solid 1px;'");
			}

			string strTd = CWKLNG.NOWKT("<td ") + strTdStyle + CWKLNG.NOWKT(">");
			string strTh = CWKLNG.NOWKT("<th ") + strThStyle + CWKLNG.NOWKT(">");

			bool bfirstv = true;

			int nreihe = 0;
			htmlElement.Add(CWKLNG.NOWKT("<table width='100%' border='0' cellpadding='1' cellspacing='0'>"));
			foreach (DataRow drVE in dataSetVE.Rows)
			{
				// The mark lets the heading of this description be undone below when no row for it
				// gets written.
				htmlElement.MarkForUndo();

				string strArtikelBezeichnung = (string)drVE[CWKLNG.NOWKT("BEZEICHNUNG")];

				// The description heading spans every column; every heading after the first gets a
				// line break before its text.
				string dze
					 = CWKLNG.NOWKT("<tr style='text-decoration:none;color:#800000;'>")

					 + CWKLNG.NOWKT("<td colspan='") + cntSpaltenbreite
					 ;
				dze += CWKLNG.NOWKT("' style='border-top:none;border-left:none;border-right:none;border-bottom:solid 1px;'><b>");
				if (bfirstv == false)
					dze += CWKLNG.NOWKT("<br>");
				else bfirstv = false;

				dze
					= dze
					 + strArtikelBezeichnung
					 + CWKLNG.NOWKT("</b></td>")
					 + CWKLNG.NOWKT("</tr>")
					 ;

				htmlElement.Add(dze);

				htmlElement.Add(CWKLNG.NOWKT("<tr>"));
				htmlElement.Add(strTh + CWKLNG.WKT_(8273) + CWKLNG.NOWKT("</th>"));
				htmlElement.Add(strTh + CWKLNG.WKT_(5800) + CWKLNG.NOWKT("</th>"));

				if (isEntladen == true)
				{
					htmlElement.Add(strTh + CWKLNG.WKT_(14636) + CWKLNG.NOWKT("</th>"));
				}

				if (isLaden == true)
				{
					htmlElement.Add(strTh + CWKLNG.WKT_(73117) + CWKLNG.NOWKT("</th>"));
				}
				htmlElement.Add(CWKLNG.NOWKT("</tr>"));

				int nZeilenNr = 1;
				bool bZeileGeschrieben = false;
				// Example: slot 3 with 0 unloaded and 2 loaded gets a row, slot 5 with both 0 does
				// not, and slot 0 gets a row only when a TM_0 key was put.
				for (int iri = 0; iri <= 10; iri++)
				{
					// Slot labels are looked up by LM_ID 0 to 10. A missing label falls back to a
					// default text.
					string strBez = (string)tmBez[iri];
					int iEntlade = entladenAktuell.GetInt(strArtikelBezeichnung, CWKLNG.NOWKT("TM_") + iri);
					int iLade = ladenAktuell.GetInt(strArtikelBezeichnung, CWKLNG.NOWKT("TM_") + iri);

					if (iri <= 0 || iEntlade != 0 || iLade != 0)
					{
						// Prüfe, ob der aktuelle Wert angezeigt werden soll
						if (iri != 0 || entladenAktuell.Contains(strArtikelBezeichnung, CWKLNG.NOWKT("TM_") + iri) || ladenAktuell.Contains(strArtikelBezeichnung, CWKLNG.NOWKT("TM_") + iri))
						{
							bZeileGeschrieben = true;
							// The Hashtable indexer returns null for a missing ID, which leads to
							// the default label.
							if (string.IsNullOrEmpty(strBez))
							{
								strBez = LNG.DE(CWKLNG.WKT_(97646));
							}

							htmlElement.Add(CWKLNG.NOWKT("<tr>"));
							htmlElement.Add(strTd + (nZeilenNr++) + CWKLNG.NOWKT("</td>"));
							htmlElement.Add(strTd + strBez + CWKLNG.NOWKT("</td>"));

							if (isEntladen == true)
							{
								htmlElement.Add(strTd + iEntlade + CWKLNG.NOWKT("</td>"));
							}
							if (isLaden == true)
							{
								htmlElement.Add(strTd + iLade + CWKLNG.NOWKT("</td>"));
							}
							htmlElement.Add(CWKLNG.NOWKT("</tr>"));
						}
					}
				}
				if (bZeileGeschrieben == true)
				{
					nreihe++;
				}
				else
				{
					// Nothing was shown for this description, so its heading and header row are
					// removed back to the mark.
					htmlElement.Undo();
				}

			}

			htmlElement.Add(CWKLNG.NOWKT("</table>"));
			htmlElement.Add(CWKLNG.NOWKT("<br>"));

			// in HTML drin
			return nreihe;
		}

		private int Get_Lademittel(WkHtmlElement htmlElement)
		{
			// Lists the load-carrier movements of this stop with unloaded and loaded counts,
			// leaving out rows where both are 0. One Firma value shows name, unloaded and loaded
			// in three columns; all others show number, name and both counts. Returns the number
			// of rows.
			string strSQL;

			WkDataTable dataSet;
			if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("OBTANO"))
			{
				// ROWID holds the carrier name, or the raw ID when no name is found.
				strSQL = PrabordDB.CWKLNG.NOWKT("SELECT COALESCE((SELECT LM_BEZEICHNUNG FROM Lademittel WHERE LMB_LM_ID = LM_ID LIMIT 1),LMB_LM_ID) AS ROWID, COALESCE(LMB_ANZ_ENTLADEN,0) AS ENTLADEN, ")
				+ PrabordDB.CWKLNG.NOWKT(" COALESCE(LMB_ANZ_GELADEN,0) AS GELADEN")
				+ PrabordDB.CWKLNG.NOWKT(" FROM Lademittelbewegungen ");
				strSQL += string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE LMB_TOURPOS_ID = '{0}' "
				 + " AND (COALESCE(LMB_ANZ_GELADEN,0) <> 0 OR COALESCE(LMB_ANZ_ENTLADEN,0) <> 0 ) "), SqlText(m_strTourPosID));
				using (CDbCursorSql cursor = new CDbCursorSql())
				{
					cursor.Open(strSQL);
					dataSet = cursor.ToDataTable();
				}

				AppendHtmlTable(m_GrafikAdapter, htmlElement, CWKLNG.NOWKT(""), dataSet, LNG.DE(CWKLNG.WKT_(80670)) + CWKLNG.NOWKT("!"), 3,
					LNG.DE(CWKLNG.WKT_(5800)), LNG.DE(CWKLNG.WKT_(14636)) + CWKLNG.NOWKT("~right"), LNG.DE(CWKLNG.WKT_(14638)) + CWKLNG.NOWKT("~right"));
				// Returns the number of load-carrier rows found, which may be 0.
				return dataSet.Count();
			}
			else
			{

				// ROWID holds the carrier number or the raw ID, and BEZEICHNUNG holds the name.
				strSQL = PrabordDB.CWKLNG.NOWKT("SELECT COALESCE((SELECT LM_ORGNR FROM Lademittel WHERE LMB_LM_ID = LM_ID LIMIT 1),LMB_LM_ID) AS ROWID, (SELECT LM_BEZEICHNUNG FROM Lademittel WHERE LMB_LM_ID = LM_ID LIMIT 1) AS BEZEICHNUNG, COALESCE(LMB_ANZ_ENTLADEN,0) AS ENTLADEN, ")
				+ PrabordDB.CWKLNG.NOWKT(" COALESCE(LMB_ANZ_GELADEN,0) AS GELADEN")
				+ PrabordDB.CWKLNG.NOWKT(" FROM Lademittelbewegungen ");
				strSQL += string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE LMB_TOURPOS_ID = '{0}' "
				 + " AND (COALESCE(LMB_ANZ_GELADEN,0) <> 0 OR COALESCE(LMB_ANZ_ENTLADEN,0) <> 0 ) "), SqlText(m_strTourPosID));
				using (CDbCursorSql cursor = new CDbCursorSql())
				{
					cursor.Open(strSQL);
					dataSet = cursor.ToDataTable();
				}

				// An empty table counts as all empty; the numbering loop then does nothing.
				bool isErsteSpalteLeer = true;
				foreach (DataRow drx in dataSet.Rows)
				{
					if (string.IsNullOrEmpty(WkUtil.ToString(drx[0])) == false)
					{
						isErsteSpalteLeer = false;
						break;
					}
				}

				if (isErsteSpalteLeer == true)
				{
					// When every first-column value is empty, a running number 1, 2, 3 … is put
					// there instead.
					for (int iri = 1; iri <= dataSet.Rows.Count; iri++)
					{
						dataSet.Rows[iri - 1][0] = iri.ToString();
					}
					AppendHtmlTable(m_GrafikAdapter, htmlElement, CWKLNG.NOWKT(""), dataSet, LNG.DE(CWKLNG.WKT_(80670)) + CWKLNG.NOWKT("!"), 4,
						LNG.DE(CWKLNG.WKT_(8273)), LNG.DE(CWKLNG.WKT_(5800)), LNG.DE(CWKLNG.WKT_(14636)) + CWKLNG.NOWKT("~right"), LNG.DE(CWKLNG.WKT_(73117)) + CWKLNG.NOWKT("~right"));
				}
				else
				{
					AppendHtmlTable(m_GrafikAdapter, htmlElement, CWKLNG.NOWKT(""), dataSet, LNG.DE(CWKLNG.WKT_(80670)) + CWKLNG.NOWKT("!"), 4,
						LNG.DE(CWKLNG.WKT_(49818)), LNG.DE(CWKLNG.WKT_(5800)), LNG.DE(CWKLNG.WKT_(14636)) + CWKLNG.NOWKT("~right"), LNG.DE(CWKLNG.WKT_(73117)) + CWKLNG.NOWKT("~right"));
				}
				return dataSet.Count();
			}
		}

		private string Get_Packstuecke(bool bEntladen)
		{
			// Builds a plain-text summary of total and done units for unloading or loading, with
			// the customer address in front when unloading. Returns an empty string when the stop
			// has no units.
			string str = CWKLNG.NOWKT("");

			bool bVorladen = false;
			// With LadevorgangKurz at position 2 not "0", a start depot is counted by the preload
			// status instead of the load status.
			if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LadevorgangKurz"), 2, 0, CWKLNG.NOWKT("0")) != CWKLNG.NOWKT("0"))
			{
				if (TourenUtils.IstStartLager(m_strTourPosID))
				{
					bVorladen = true;
				}
			}

			int iVEGesamt = 0;
			int iVEEntladen = 0;

			int nVEStat = 0;

			// Done means equal to the default unload status when unloading and to the default load
			// status when loading.
			if (bEntladen)
			{
				// VE-Status geänderte setzten ...
				nVEStat = CBcSetup.Instance.m_nVEStatEntladenDefault;
			}
			else
			{
				nVEStat = CBcSetup.Instance.m_nVEStatLadenDefault;
			}

			string strSQL;

			if (bEntladen)
			{
				strSQL = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ENTLADEN_STATUS FROM Versandeinheit WHERE (VE_ID_TOURPOS_ENTLADEN = '{0}')")
				, SqlText(m_strTourPosID));
			}
			else
			{
				strSQL = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_LADEN_STATUS, VE_STATUS_VORGELADEN FROM Versandeinheit WHERE (VE_ID_TOURPOS_LADEN = '{0}')")
				, SqlText(m_strTourPosID));
			}
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				cursor.Open(strSQL);

				if (cursor.MoveFirst())
				{
					do
					{
						int nVEStatVorhanden = 0;
						if (bEntladen)
						{
							nVEStatVorhanden = cursor.GetInt(PrabordDB.CWKLNG.NOWKT("VE_ENTLADEN_STATUS"));
						}
						else if (!bVorladen)
						{
							nVEStatVorhanden = cursor.GetInt(PrabordDB.CWKLNG.NOWKT("VE_LADEN_STATUS"));
						}
						else { nVEStatVorhanden = cursor.GetInt(PrabordDB.CWKLNG.NOWKT("VE_STATUS_VORGELADEN")); }

						// Only units whose status equals the configured default count as done.
						if (nVEStatVorhanden == nVEStat)
						{
							iVEEntladen++;
						}
						iVEGesamt++;
					}
					while (cursor.MoveNext());
				}
			}

			// With no units at all, no text is built and the empty string is returned.
			if (iVEGesamt > 0)
			{
				string strPackAnzahl;
				string strPackAnzahlEntladen;

				if (bEntladen)
				{
					DB_KUNDEN_DATEN kunden = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, m_strTourPosID);
					// Address lines: name 1, name 2, street, then country-postal code and city,
					// followed by three blank lines.
					str = string.Format(CWKLNG.NOWKT("{0}\n{1}\n{2}\n{3}-{4}  {5}")
						, kunden.strName1
						, kunden.strName2
						, kunden.strStrasse
						, kunden.strLand
						, kunden.strPLZ
						, kunden.strOrt) + CWKLNG.CRLF + CWKLNG.CRLF + CWKLNG.CRLF;
				}

				if (bEntladen)
				{
					strPackAnzahl = CWKLNG.WKT_(95285);
					strPackAnzahlEntladen = CWKLNG.WKT_(95286);
					strPackAnzahlEntladen = strPackAnzahlEntladen + CWKLNG.CRLF + CWKLNG.CRLF;
				}
				else
				{
					strPackAnzahl = CWKLNG.WKT_(95287);
					strPackAnzahlEntladen = CWKLNG.WKT_(95288);
				}

				// Value "2" at a start depot counts every unit as done.
				if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LadevorgangKurz"), 2, 0, CWKLNG.NOWKT("0")) == CWKLNG.NOWKT("2") && TourenUtils.IstStartLager(m_strTourPosID))
				{
					iVEEntladen = iVEGesamt;
				}

				// The language texts hold a {0} placeholder for the count.
				strPackAnzahl = string.Format(strPackAnzahl, iVEGesamt);
				// Example: 12 units with 9 done fill the two texts with 12 and 9.
				strPackAnzahlEntladen = string.Format(strPackAnzahlEntladen, iVEEntladen);

				str += strPackAnzahl;
				str = str + CWKLNG.CRLF + CWKLNG.CRLF;
				str += strPackAnzahlEntladen;
			}

			return str;
		}

		#region HTML Support methods

		public static int AppendHtmlTable(IWkGrafik grafikAdapter, WkHtmlElement htmlElement, string title, System.Data.DataTable dt,
			string textIfEmpty, int colcount, params string[] colHeads)
		{
			// A null table is passed on as a null row array, any other table as all its rows.
			if (dt == null)
			{
				return AppendHtmlTable(grafikAdapter, htmlElement, title, (DataRow[])null, textIfEmpty, colcount, colHeads);
			}
			else
			{
				return AppendHtmlTable(grafikAdapter, htmlElement, title, dt.Select(), textIfEmpty, colcount, colHeads);
			}
		}

		public static int AppendHtmlTable(IWkGrafik grafikAdapter, WkHtmlElement htmlElement, string title, DataRow[] dataRows,
			string textIfEmpty, int colcount, params string[] colHeads)
		{
			// Return codes: -1 means no target element or no columns, -2 means fewer headings than
			// columns, 0 means no rows, and otherwise the number of rows written.
			if (htmlElement == null || colcount <= 0)
			{
				return -1;
			}

			// A missing or empty heading list passes this check and gives a table without
			// headings.
			if (colHeads != null && colHeads.Length > 0)
			{
				if (colHeads.Length < colcount)
				{
					return -2;
				}
			}
			// null here makes TableFragment create the element, which the page generator then
			// wraps in a table.
			WkHtmlElement headerAndFooter = null;
			// Headings and rows go into a separate element first, which the page generator then
			// wraps in a table.
			int ergebnis = TableFragment(dataRows, colcount, title, colHeads, HeaderStyleStandard, TableStyleBottomBorder, ref headerAndFooter);
			// With no rows, the built fragment is dropped and only textIfEmpty is written, in
			// italics.
			if ((dataRows == null) || (dataRows.Length == 0))
			{
				htmlElement.Add(CWKLNG.NOWKT("<div align='center'><i>"));
				htmlElement.Add(textIfEmpty);
				htmlElement.Add(CWKLNG.NOWKT("</i></div><br>"));
				return 0;
			}

			WkHtmlPageGenerator pageGenerator;

			if (WkEnvironment.Instance.IsXForm)
			{
				pageGenerator = new WkHtmlPageGenerator(CWKLNG.NOWKT("<table ") + m_HtmlTableAttr + CWKLNG.NOWKT(">"), CWKLNG.NOWKT("</table>"),
				"#00000000");
			}
			else
			{
				pageGenerator = new WkHtmlPageGenerator(CWKLNG.NOWKT("<table ") + m_HtmlTableAttr + CWKLNG.NOWKT(">"), CWKLNG.NOWKT("</table>"),
				"#b0b3b8");
			}

			// Generate wraps the fragment in the table tags and the style, and its HTML text is
			// appended to htmlElement.
			htmlElement.Add(pageGenerator.Generate(headerAndFooter, grafikAdapter.WkResources.Dlg_200_WebViewStyle).ToHtmlString());
			return ergebnis;
		}

		#endregion

		private static int TableFragment(DataRow[] dataRows, int colcount, string title,
			string[] colHeads, int headerStyle, int tableStyle, ref WkHtmlElement html)
		{
			// Writes an optional title row, an optional heading row and one row per DataRow into
			// html, creating html when it is null. Cells take the first colcount columns of each
			// row by index. Returns the number of data rows, or 0 for empty input.
			string strHtml = CWKLNG.NOWKT("");
			string[] headerBefore = null;
			string[] headerAfter = null;
			string borderBottom;
			// tableStyle is a bit set: 1 adds a bottom border, 2 adds a right border, and 3 adds
			// both.
			if ((tableStyle & TableStyleBottomBorder) != 0)
			{
				borderBottom = CWKLNG.NOWKT("solid 1px");
			}
			else
			{
				borderBottom = CWKLNG.NOWKT("none");
			}

			// The title row spans all colcount columns.
			if (string.IsNullOrEmpty(title) == false)
			{
				strHtml
					 = CWKLNG.NOWKT("<tr style='text-decoration:none;color:#800000;'>")

					 + CWKLNG.NOWKT("<td colspan='") + colcount
					 ;
				strHtml
					 += CWKLNG.NOWKT("' style='border-top:none;border-left:none;border-right:none;border-bottom:solid 1px;'><b>");

				strHtml
					= strHtml
					 + title
					 + CWKLNG.NOWKT("</b></td>")
					 + CWKLNG.NOWKT("</tr>")
					 ;
			}

			int nRowCount;
			// Headings and alignment are built only when both headings and rows exist. With no
			// rows, data cells get no alignment wrappers.
			if ((colcount > 0) && (colHeads != null && dataRows.Length > 0))
			{
				// colHeads needs at least colcount entries, because the loop indexes it up to
				// colcount - 1; AppendHtmlTable checks this, and the other callers pass exactly
				// colcount.
				headerBefore = new string[colHeads.Length];
				headerAfter = new string[colHeads.Length];
				if (headerStyle == HeaderStyleStandard)
				{
					strHtml = strHtml + CWKLNG.NOWKT("<tr style='text-decoration:none;color:#800000;'>");
				}

				for (int iri = 0; iri < colcount; iri++)
				{
					headerBefore[iri] = CWKLNG.NOWKT("");
					headerAfter[iri] = CWKLNG.NOWKT("");
					// Only a '~' after the first character counts as an alignment suffix; a '~' at
					// position 0 stays in the heading text.
					if (colHeads[iri].IndexOf(CWKLNG.NOWKT("~")) > 0)
					{
						// DC Headeralignment
						string align = StringUtils.Substring(colHeads[iri], colHeads[iri].IndexOf(CWKLNG.NOWKT("~")) + 1);
						// This writes the cut heading back into the caller's array. Passing the
						// same array again gives headings with no alignment.
						colHeads[iri] = StringUtils.Substring(colHeads[iri], 0, colHeads[iri].IndexOf(CWKLNG.NOWKT("~")));
						// Example: "Menge~right" is cut to "Menge" with align "right"; "Menge~"
						// gives an empty align and no wrapper.
						if (string.IsNullOrEmpty(align) == false)
						{
							// The alignment div also wraps every data cell of the same column, not
							// only the heading.
							headerBefore[iri] = CWKLNG.NOWKT("<div align='") + align + CWKLNG.NOWKT("'>");
							headerAfter[iri] = CWKLNG.NOWKT("</div>");
						}

					}
					if (headerStyle == HeaderStyleStandard)
					{
						// The last column never gets a right border, whatever the style.
						if (iri == colcount - 1)
						{
							strHtml = strHtml + CWKLNG.NOWKT("<td style='border-top:none;border-left:none;border-right:none;border-bottom:")
								+ borderBottom + CWKLNG.NOWKT(";'><b>") + headerBefore[iri] + colHeads[iri] + headerAfter[iri] + CWKLNG.NOWKT("</b></td>");
						}
						else
						{
							if ((tableStyle & TableStyleRightBorder) != 0)
							{
								strHtml = strHtml + CWKLNG.NOWKT("<td style='border-top:none;border-left:none;border-right:solid 1px;border-bottom:")
									+ borderBottom + CWKLNG.NOWKT(";'><b>") + headerBefore[iri] + colHeads[iri] + headerAfter[iri] + CWKLNG.NOWKT("</b></td>");
							}
							else
							{
								strHtml = strHtml + CWKLNG.NOWKT("<td style='border-top:none;border-left:none;border-right:none;border-bottom:")
									+ borderBottom + CWKLNG.NOWKT(";'><b>") + headerBefore[iri] + colHeads[iri] + headerAfter[iri] + CWKLNG.NOWKT("</b></td>");
							}
						}
					}
				}

				if (headerStyle == HeaderStyleStandard)
				{
					strHtml = strHtml + CWKLNG.NOWKT("</tr>");
				}
			}

			if (html == null)
			{
				html = new WkHtmlElement(strHtml);
			}
			else
			{
				html.Add(strHtml);
			}

			nRowCount = 0;
			// Empty input still gives one full-width placeholder row, and the method returns 0.
			if (dataRows.Length == 0)
			{
				html.Add(CWKLNG.NOWKT("<tr>"));
				html.Add(CWKLNG.NOWKT("<td colspan='") + colcount + CWKLNG.NOWKT("'><div align='center'>") + LNG.DE(CWKLNG.WKT_(81951)) + CWKLNG.NOWKT("</div>"));
				html.Add(CWKLNG.NOWKT("</tr>\r\n"));
				return nRowCount;
			}

			nRowCount = 0;
			for (int row = 0; row < dataRows.Length; row++)
			{
				html.Add(CWKLNG.NOWKT("<tr>"));
				for (int col = 0; col < colcount; col++)
				{
					// Example with colcount 3 and style 3: the first two cells get a right border,
					// the last none, and all cells get a bottom border.
					if (col < colcount - 1)
					{
						if ((tableStyle & TableStyleRightBorder) != 0)
						{
							html.Add(CWKLNG.NOWKT("<td ")
								+ CWKLNG.NOWKT("style='border-top:none;border-left:none;border-bottom:")
								+ borderBottom + CWKLNG.NOWKT(";border-right:solid 1px;'") + CWKLNG.NOWKT(">"));
						}
						else
						{
							html.Add(CWKLNG.NOWKT("<td ")
								+ CWKLNG.NOWKT("style='border-top:none;border-left:none;border-bottom:")
								+ borderBottom + CWKLNG.NOWKT(";border-right:none;'") + CWKLNG.NOWKT(">"));
						}
					}
					else
					{
						html.Add(CWKLNG.NOWKT("<td ")
							+ CWKLNG.NOWKT("style='border-top:none;border-left:none;border-bottom:")
							+ borderBottom + CWKLNG.NOWKT(";border-right:none'") + CWKLNG.NOWKT(">"));
					}
					// headerBefore is null when no headings were given; then the cells are written
					// without wrappers.
					if (headerBefore != null)
					{
						html.Add(headerBefore[col]);
					}
					// Cell text is read by column index, so every row needs at least colcount
					// columns.
					html.Add(WkUtil.ToString(dataRows[row][col]));
					if (headerAfter != null)
					{
						html.Add(headerAfter[col]);
					}
					html.Add(CWKLNG.NOWKT("</td>"));
				}
				html.Add(CWKLNG.NOWKT("</tr>\r\n"));
				nRowCount++;
			}
			return nRowCount;
		}

		#region IWkModalDlg Members
		public void HtmlEventHandler(object sender, EventArgs args)
		{
			// Receives the web view's events; the first string of the event is taken as the
			// action.
			string action = null;

			WkStringArrEventArgs stringArrArgs = (WkStringArrEventArgs)args;

			// A missing or empty string array gives an empty action, which is handled as cancel.
			if (stringArrArgs.StrArray != null && stringArrArgs.StrArray.Length > 0)
			{
				action = stringArrArgs.StrArray[0];
			}
			else
			{
				action = CWKLNG.NOWKT("");
			}

			// Any action other than "OK", including a missing one, is handled as cancel. The cast
			// throws when the args are not WkStringArrEventArgs.
			if (action.Equals(CWKLNG.NOWKT("OK")))
			{
				OnOk(sender, args);
			}
			else
			{
				//default is OnCancel
				OnCancel(sender, args);
			}
		}

		public override void OnCancel(object sender, EventArgs args)
		{
			// Without a handler an error is shown and the page returns by itself. The page is
			// disposed in both cases.
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent.Invoke(this, WkModalDlgResult.Cancel);
			}


			// Dispose runs after the handler, or after the error and return, has finished.
			this.Dispose();
		}

		private void OnOk(object sender, EventArgs args)
		{

			// Finishes the page. When geofencing applies and the stop is not the target depot, it
			// asks first.
			bool bGeofencingAbfahrt = GeofencingAbfahrt(m_strTourPosID);
			// Auto-close is turned off while the departure question is open. "No" turns it on
			// again, and "yes" closes the page.
			if ((bGeofencingAbfahrt) && (TourenUtils.IstZielLager(m_strTourPosID) == false))
			{
				this.m_bGeofencingAutoCloseEnabled = false;

				string strFrage = CWKLNG.WKT_(95289) + CWKLNG.CRLF;
				strFrage = strFrage + CWKLNG.WKT_(95290) + CWKLNG.CRLF + CWKLNG.CRLF;

				strFrage += CWKLNG.WKT_(95291);

				// The first delegate is "yes" and ends the page; the second is "no".
				ShowQuestion(strFrage, 
					delegate (object s1, EventArgs r1) { DialogBeenden(); },
					 delegate (object s2, EventArgs r2) { this.m_bGeofencingAutoCloseEnabled = true; });
			}
			else
			{
				DialogBeenden();
			}
		}
		#endregion
		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			// Explicit interface implementation that forwards to the base page.
			return base.ReturnToParent(refreshDialog);
		}

		public void DialogBeenden()
		{
			// The listener is removed before the validity check, so no more location events reach
			// a page that is closing or gone.
			WkScheduler<IWkLocation>.Instance.RemoveListener(this);
			if (InstanceIsInvalid)
			{
				return;
			}

			// This is reached from OnOk, from the "yes" answer to the departure question and from
			// the geofence listener.
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(72958)));
				ReturnToParent(false);
			}
			else
			{
				// The handler gets Ok, and the page is disposed afterwards.
				m_ModalEvent.Invoke(this, WkModalDlgResult.Ok);
			}
			this.Dispose();
		}

		#endregion
	}
}
