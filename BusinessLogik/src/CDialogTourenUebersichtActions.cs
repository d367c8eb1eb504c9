/*
 * Builds and drives the tour overview page for one selected tour. The constructor reads the tour
 * id and settings from the passed value map and the INI files, and InitializePage lays out menu
 * items, header buttons, a detail block, a clock label refreshed by a timer, and one chooser per
 * tour position. The header buttons start chains of non-blocking dialogs whose callbacks call the
 * next step, so accepting or activating a tour runs through resource checks, login, checklists,
 * mileage, tank level, temperature and document-number entry before returning to the main dialog.
 * State is shared through the CBcSetup and ThreadData singletons and through m_mapValues, whose
 * TOUR_STATUS entry is updated together with the database. The integer m_iGasRueckerfassung and
 * the Allgemein/Firma setting decide which branches run.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Interfaces;
using PageBase;
using JalreRio;
using WkDbInterface;
using CommonUtilities;
using static CWKLNG;
using cwkl = CWKLNG;

namespace BusinessLogik
{
	public class CDialogTourenUebersichtActions : PrabordBasePage, IWkModalDlg
	{
		// Schaltflaechen Ids
		private static readonly string aktionPrefix				= cwkl.NOWKT("AKTION_");
		/// <summary>
		/// Each position chooser is named aktionPrefix plus the tour position id, and its
		/// neighbouring icon is named aktionPrefixImg plus the id. The click handlers strip both
		/// prefixes from the sender's name to get the id back.
		/// </summary>
		private static readonly string aktionPrefixImg			= cwkl.NOWKT("AKTIONIMG_");

		// Events
		IWkModalDlgEventHandler		m_ModalEvent;

		// Variablen
		WkDataItemDictionary<string> m_mapValues;
		/// <summary>
		/// Countdown timer created at the end of InitializePage. UpdateDateTime restarts it after
		/// each tick. It is set to null, and cancelled in Dispose, OnTourAbbrechen and
		/// OnTourVerwerfen, so that a later tick ends the chain instead of updating the page.
		/// </summary>
		IWkCountDownTimer			m_Timer					= null;
		/// <summary>
		/// Status of the selected tour from the TOUR_STATUS map entry, or -1 when the map has no
		/// such key. It is compared with TourStatus constants to pick the header buttons and to
		/// gate printing in OnClickTourdetailsList.
		/// </summary>
		int							m_nTourStatus			= -1;
		/// <summary>
		/// Vehicle and trailer numbers stored for the selected tour. They are filled at the start
		/// of InitializePage and read by the resource selection handlers and by the mode-10 checks
		/// in OnTourAktivieren.
		/// </summary>
		DB_TOUR_FAZ_TRAILER_DATEN	m_aDBTourFazTrailerDaten= new DB_TOUR_FAZ_TRAILER_DATEN();
		/// <summary>
		/// Id of the tour shown on this page, taken from the TOUR_ID map entry. It is distinct from
		/// CBcSetup.Instance.m_strTourID, the globally active tour, which is set to this id only at
		/// specific steps.
		/// </summary>
		string						m_SelectedTourID;
		/// <summary>
		/// True when accepting should go straight on to activation; decided once in the
		/// constructor.
		/// </summary>
		bool						m_bTourAkzeptierenAutoAktivieren;
		/// <summary>
		/// Integer mode read from the GasRueckerfassen setting. The values 8, 9, 10 and 11 are
		/// tested throughout this class to choose menu items, buttons, dialogs and print paths; any
		/// other value falls through to the default branches.
		/// </summary>
		int							m_iGasRueckerfassung;

		/// <summary>
		/// Stores the callback that OnOk, OnCancel and the home menu item report to, and returns
		/// this page so the caller can chain it onto ShowDialog. Without a stored callback those
		/// handlers fall back to ReturnToParent.
		/// </summary>
		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		/// <summary>
		/// Only constructs the page. The constructor already builds the layout, so nothing more has
		/// to be called before the returned object is chained with DoModalNotBlocking.
		/// </summary>
		public static CDialogTourenUebersichtActions ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, WkDataItemDictionary<string> mapValues)
		{
			return new CDialogTourenUebersichtActions(	grafikAdapter, parent, mapValues);
		}

		/// <summary>
		/// Reads everything InitializePage needs and then calls it. TOUR_ID is read through the
		/// indexer without a ContainsKey check, unlike TOUR_STATUS, so the caller must put it into
		/// mapValues.
		/// </summary>
		public CDialogTourenUebersichtActions(IWkGrafik grafikAdapter, IWkBasicDialog parent, WkDataItemDictionary<string> mapValues)
			: base(130, grafikAdapter, parent, true)
		{
			m_mapValues							= mapValues;
			m_SelectedTourID					= m_mapValues[cwkl.NOWKT("TOUR_ID")];
			m_bTourAkzeptierenAutoAktivieren	= false;
			// Auto-activation needs the INI switch set to exactly 1 and a global tour status other
			// than 2 or 3. For example, switch 1 with status 2 leaves the flag false, so the page
			// offers accept instead of activate.
			if( (WkSessionData.Instance.INI_Ablauf.GetInt("Tour-/Tourpositionsmerkmale", "TourAkzeptierenAutoAktivieren", 0) == 1) &&
				(CBcSetup.Instance.m_iTourStatus != 2) && (CBcSetup.Instance.m_iTourStatus != 3) )
				m_bTourAkzeptierenAutoAktivieren = true;
			// The setting text is converted with WkUtil.ToInt and defaults to "0", which matches
			// none of the 8 to 11 mode tests.
			m_iGasRueckerfassung = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Gas-/Gefahr- u. Kühltransport", "GasRueckerfassen", 2, 0, "0"));

			// The full layout is built here, so every field above must already be set before this
			// call.
			InitializePage();
		}

		/// <summary>
		/// Lays out the whole page in a fixed order: menu bar, header buttons, header, detail
		/// labels, clock label and position list, and then starts the clock timer. Most elements
		/// are placed relative to the previous one, so the order of the Add calls is the visual
		/// order.
		/// </summary>
		public override void InitializePage()
		{
			// The tour's vehicle and trailer numbers are loaded first, because the mode-10 header
			// buttons further down are chosen from them.
			TourenUtils.GetTourFazTrailerDaten(m_SelectedTourID, m_aDBTourFazTrailerDaten);
			String tourDetailCaption;
			String tourDetailTour;
			// Splits the configured detail lines into a caption column and a value column, which
			// are shown side by side further down.
			GenerateTourDetailInfo(out tourDetailCaption, out tourDetailTour);

			// Tourstatus
			if( m_mapValues.ContainsKey(cwkl.NOWKT("TOUR_STATUS")) )
				m_nTourStatus									= int.Parse(m_mapValues[cwkl.NOWKT("TOUR_STATUS")]);

			SetDefaultOrientationMode();

			SetTitel( LNG.DE(WKT_Hm___Tour) );

			// The cancel item is always added. Each item below is added only when its setting is
			// on, and each is preceded by a spacer.
			AddMenueBarItem(		PrabordIcons.IDI_CANCEL,CMDEPage.VISIBLE,	LNG.DE(WKT_Abbrechen),	OnClickHomeButton );
			// Any positive mode gets a print item. Mode 8 prints the transport document through
			// CAusgabeTransportdokument; every other positive mode prints the tour report through
			// OnTourBerichtDrucken.
			if( m_iGasRueckerfassung > 0 )
			{
				AddMenueBarSpace(0.7, 0.2);
				if( m_iGasRueckerfassung ==  8 )
					AddMenueBarItem(	PrabordIcons.IDI_FAHRER,CMDEPage.VISIBLE,	LNG.DE(WKT_Tankauftrag),		OnTransportDokumentDrucken );
				else
					AddMenueBarItem(	PrabordIcons.IDI_FAHRER,CMDEPage.VISIBLE,	LNG.DE(WKT_Tourabschlussbericht),		OnTourBerichtDrucken );
			}

			// The vehicle change item needs TruckWechsel above 0 (default 1), global tour status 2
			// and a trailer set in CBcSetup, because OnFahrzeugWechsel reports that trailer and
			// then clears it.
			if(		( WkSessionData.Instance.INI_Ablauf.GetInt("Tour-/Tourpositionsmerkmale"	, "TruckWechsel"		, 1) > 0)
				&&	( CBcSetup.Instance.m_iTourStatus == 2 )
				&&	( !string.IsNullOrEmpty(CBcSetup.Instance.m_strTrailer) ) )
			{
				AddMenueBarSpace(0.7, 0.2);
				AddMenueBarItem(	PrabordIcons.IDI_FAHRZEUG,CMDEPage.VISIBLE,LNG.DE(WKT_Fahrzeug_wechseln),		OnFahrzeugWechsel );
			}
			// Tour abort is offered only when TourAbbrechen is exactly 1.
			if( WkSessionData.Instance.INI_Ablauf.GetInt("Tour-/Tourpositionsmerkmale"	, "TourAbbrechen"		, 0) == 1 )
			{
				AddMenueBarSpace(0.7, 0.2);
				AddMenueBarItem(		PrabordIcons.IDI_FAHRER,CMDEPage.VISIBLE,	LNG.DE(WKT_Tour_abbrechen),		OnTourAbbrechen );
			}

			// With BrennTreibstoffe on, an Extras item is added. The photo item additionally needs
			// FotoFunktionen "1", and OnFotoverwaltung checks that setting again when clicked.
			if(	WkSessionData.Instance.INI_Ablauf.GetInt("Gas-/Gefahr- u. Kühltransport", "BrennTreibstoffe",0) != 0 )
			{
				AddMenueBarSpace(0.7, 0.2);
				AddMenueBarItem(	PrabordIcons.IDI_CANCEL,CMDEPage.VISIBLE,	LNG.DE(WKT_Extras),				OnExtras );
				if( "1" == WkSessionData.Instance.INI_Ablauf.GetString("Bilder", "FotoFunktionen","0") )
				{
					AddMenueBarSpace(0.7, 0.2);
					AddMenueBarItem(	PrabordIcons.IDI_FOTO,	CMDEPage.VISIBLE,	LNG.DE(WKT_Fotoverwaltung),		OnFotoverwaltung );
				}
			}

			// Schaltflaechen im Kopfbereich
			bool bVerwerfen		= false;
			// Whether TourenUtils.TourWurdeAngefordert reports the tour as requested decides the
			// back button and, in most cases below, whether the discard button is added.
			bool bAngefordert	= TourenUtils.TourWurdeAngefordert(m_SelectedTourID);
			// Discard is only considered for an unprocessed tour. Mode 10 always allows it. Role
			// -1 allows it when the tour was requested. Other roles allow it when the tour was
			// requested and is not the tour currently in use by an active driver or co-driver.
			if( m_nTourStatus == TourStatus.eNICHT_BEARBEITET )
			{
				if( m_iGasRueckerfassung == 10 )
				{
					bVerwerfen = true;
				}
				else if( CBcSetup.Instance.m_iRolle == -1 )
				{
					if( bAngefordert )
						bVerwerfen = true;
				}
				else
				{
					bool bAktiveTour		= (CBcSetup.Instance.m_strTourID == m_SelectedTourID);
					// A driver (role 0) counts as active when the global tour status is 2 or 3. A
					// co-driver (role 1 or 2) counts as active when a tour position is set.
					// Example: role 0, status 1 and the same tour id gives bFahrerAktiv false, so
					// a requested tour can still be discarded.
					bool bFahrerAktiv		= (CBcSetup.Instance.m_iRolle == 0)
												&& ((CBcSetup.Instance.m_iTourStatus == 2) || (CBcSetup.Instance.m_iTourStatus == 3));
					bool bBeifahrerAktiv	= ((CBcSetup.Instance.m_iRolle == 1) || (CBcSetup.Instance.m_iRolle == 2))
												&& !string.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID);
					if( !bAktiveTour || (!bFahrerAktiv && !bBeifahrerAktiv) )
					{
						if( bAngefordert )
							bVerwerfen = true;
					}
				}
			}
			if( bAngefordert )
				DisableBackButton();
			else
				EnableBackButtonWithoutMessage();

			if( bVerwerfen )
				AddTopButton(LNG.DE(WKT_Tour_verwerfen), new WkEventHandler(OnTourVerwerfen), false);

			// Co-drivers (role 1 or 2) only get an OK button, which reports Ok to the stored
			// callback. The accept and activate buttons below are offered to the other roles.
			if( (CBcSetup.Instance.m_iRolle == 1) || (CBcSetup.Instance.m_iRolle == 2) )
			{
				AddTopButton(LNG.DE(WKT_OK), new WkEventHandler(OnOk), true);
			}
			else if( m_nTourStatus == TourStatus.eNICHT_BEARBEITET )
			{
				// An unprocessed tour gets either accept or, with auto-activation, activate. In
				// the auto-activation case OnTourAktivieren accepts the tour itself before
				// activating it.
				if( !m_bTourAkzeptierenAutoAktivieren )
					AddTopButton(LNG.DE(WKT_Tour_akzeptieren), new WkEventHandler(OnClickTourAccept), true);
				else
					AddTopButton(LNG.DE(WKT_Tour_aktivieren), new WkEventHandler(OnTourAktivieren), true);
			}
			else if( (CBcSetup.Instance.m_iTourStatus != 2) && (CBcSetup.Instance.m_iTourStatus != 3) && (m_nTourStatus == TourStatus.eAKZEPTIERT) )
			{
				// An already accepted tour can be activated only while no tour is running
				// globally, that is, while the global status is neither 2 nor 3.
				AddTopButton(LNG.DE(WKT_Tour_aktivieren), new WkEventHandler(OnTourAktivieren), true);
				// In mode 10 the resource buttons depend on whether the tour already has finished
				// positions, counted by both GetAnzTourPositionenErledigt_OBRIVEX variants. With
				// none, both tractor and trailer may be chosen. With some, only the tractor may be
				// chosen, and only when the tour has no trailer or its trailer record has
				// strGestellFahrzeug "0".
				if( m_iGasRueckerfassung == 10 )
				{
					bool bTrailerZiehen = false;
					if( TourenUtils.GetAnzTourPositionenErledigt_OBRIVEX(m_SelectedTourID, true) > 0 ||
						TourenUtils.GetAnzTourPositionenErledigt_OBRIVEX(m_SelectedTourID, false) > 0 )
					{
						bTrailerZiehen = true;
					}
					if( bTrailerZiehen )
					{
						bool bZugmaschineWaehlbar = false;
						if( string.IsNullOrEmpty(m_aDBTourFazTrailerDaten.strTrailerNummer) )
						{
							bZugmaschineWaehlbar = true;
						}
						else
						{
							TRAILER_DATEN trailer = new TRAILER_DATEN();
							if( TourenUtils.GetTrailerDaten(m_aDBTourFazTrailerDaten.strTrailerNummer, trailer) && (trailer.strGestellFahrzeug == "0") )
								bZugmaschineWaehlbar = true;
						}
						if( bZugmaschineWaehlbar )
							AddTopButton(LNG.DE(WKT_Zugmaschine_auswaehlen), new WkEventHandler(OnAuswahlTruckTractor), false);
					}
					else
					{
						AddTopButton(LNG.DE(WKT_Zugmaschine_auswaehlen), new WkEventHandler(OnAuswahlTruckTractor), false);
						AddTopButton(LNG.DE(WKT_Trailer_auswaehlen), new WkEventHandler(OnAuswahlTrailer), false);
					}
				}
			}
			SetHeader();

			//-----------------------------------------------------------------------------
			AddLine(cwkl.NOWKT("IDC_RULE1"),	BelowPreviousElement,	NullWkEventHandler);

			// For one specific Firma value a tour info icon is placed at the right edge of the
			// layout; OnClickTourInfo repeats the same check.
			if(	WkSessionData.Instance.INI_Ablauf.GetString ("Allgemein", "Firma",	cwkl.NOWKT("VALRALIX"))	== cwkl.NOWKT("SOLVONOR") )
			{
				// & 0xFFFE clears bit 0, which rounds the size down to an even pixel count. A
				// preferred size of 50 gives 65 and then 64; a size of 48 gives 62.4, which is
				// truncated to 62 and kept.
				int	iCtrlSize	= (int)(WkEnvironment.Instance.PreferredIconCtrlSize * 1.3) & 0xFFFE;

				AddDrawable(cwkl.NOWKT("IDC_TOUR_INFO"),	BelowPreviousElement+Place_at(Locate.AlignParentRight, cwkl.NOWKT("MAINLAYOUT")),
							WkElementProperties.CreateSizePx(iCtrlSize, iCtrlSize),
							PrabordIcons.IDI_UEBERSICHT,		new WkEventHandler(OnClickTourInfo));
			}

			// In fuel mode the tour-level markers appear in a row. The first marker goes below the
			// previous element and each later one to the right of the one before, which is why
			// posFirstIcon is switched after each drawn icon. An empty string is passed as the
			// position id here, whereas InsertListChooser passes each position's id.
			if(	WkSessionData.Instance.INI_Ablauf.GetInt("Gas-/Gefahr- u. Kühltransport", "BrennTreibstoffe", 0) != 0 )
			{
				int	iCtrlSize	= (int)(WkEnvironment.Instance.PreferredIconCtrlSize * 0.9) & 0xFFFE;

				LayoutRuleList posFirstIcon	= BelowPreviousElement;
				if( TourenUtils.AbsaugAuftragVorhanden(m_SelectedTourID, "") )
				{
					AddDrawable(		AutoID,	posFirstIcon,
								WkElementProperties.CreateSizePx(iCtrlSize, iCtrlSize),
								PrabordIcons.IDI_ABSAUGAUFTRAG,		NullWkEventHandler);
					posFirstIcon = LocateRightOfPreviousElement;
				}
				if( TourenUtils.KundenZeitfensterVorhanden(m_SelectedTourID, "") )
				{
					AddDrawable(		AutoID,	posFirstIcon,
								WkElementProperties.CreateSizePx(iCtrlSize, iCtrlSize),
								PrabordIcons.IDI_KUNDENZEITFENSTER,		NullWkEventHandler);
					posFirstIcon = LocateRightOfPreviousElement;
				}
				if( TourenUtils.StopGelAuftragVorhanden(m_SelectedTourID, "") )
				{
					AddDrawable(		AutoID,	posFirstIcon,
								WkElementProperties.CreateSizePx(iCtrlSize, iCtrlSize),
								PrabordIcons.IDI_STOPGELAUFTRAG,		NullWkEventHandler);
				}
			}

			// On XForm the caption and value labels are sized with CreateSize(0.4) and
			// CreateSize(0.6) so the two columns line up. On other platforms both labels wrap to
			// their content.
			WkElementProperties detailCaptionProps = WkEnvironment.Instance.IsXForm ? WkElementProperties.CreateSize(0.4) : CMDEPage.Size_WrapContent;
			WkElementProperties detailTourProps    = WkEnvironment.Instance.IsXForm ? WkElementProperties.CreateSize(0.6) : CMDEPage.Size_WrapContent;

			AddLabel(		cwkl.NOWKT("IDC_DETAILS_CAPTION"),	BelowPreviousElement,	detailCaptionProps,		tourDetailCaption,		NullWkEventHandler);
			AddLabel(		cwkl.NOWKT("IDC_DETAILS_TOUR"),		LocateRightOfPreviousElement,	detailTourProps,			tourDetailTour,			NullWkEventHandler);

			//-----------------------------------------------------------------------------
			DateTime nTime		= DateTime.Now;
			// The same text is rebuilt by UpdateDateTime on every tick. Both places must keep the
			// same format, or the label changes shape after the first tick.
			string sTime		= LNG.DE(WKT_Uhrzeit) + cwkl.COLONBL + nTime.ToString(cwkl.NOWKT("dd.MM.yyyy")) + "    "
									+ LNG.DE(WKT_Beginnend____________________________) + cwkl.NOWKT(": ") + nTime.ToString(cwkl.NOWKT("HH:mm"));
			AddLabel(		cwkl.NOWKT("IDC_DATE_TIME"),			BelowPreviousElement,	CMDEPage.Size_WrapContent,	sTime,					NullWkEventHandler);

			//-----------------------------------------------------------------------------
			AddLine(cwkl.NOWKT("IDC_RULE2"),	BelowPreviousElement,	NullWkEventHandler);

			// Adds one chooser per tour position below the second rule. When the tour has no
			// positions it returns without adding any chooser.
			InsertListChooser(m_SelectedTourID);

			ResumePageLayout(RootElement);

			//-----------------------------------------------------------------------------
			m_Timer	= MobileMain.GetOsAdapter().CreateTimer(1000, UpdateDateTime);
			// The timer is started once here. Each UpdateDateTime call starts it again, so it runs
			// as a chain of single ticks with 1000 passed as the interval.
			m_Timer.StartTimer();
		}

		public void OnExtras(object sender, EventArgs e)
		{
			CExtras.ShowDialog(m_GrafikAdapter, this);
		}

		public void OnFotoverwaltung(object sender, EventArgs args)
		{
			// The setting is checked again at click time. The photo dialog opens inside a wait
			// cursor with 60 passed as the duration, and with FOTO_OBJECT_UNDEFINED and an empty
			// id as its object.
			if( "1" == WkSessionData.Instance.INI_Ablauf.GetString("Bilder", "FotoFunktionen","0") )
				MobileMain.GetOsAdapter().WaitCursor().Start(LNG.DE(WKT_Fotos) + " ...", 60, (s,r)=>{ CFotoVerwaltung.ShowDialog(m_GrafikAdapter, this, CFotoVerwaltung.FOTO_OBJECT_UNDEFINED, "", null ); } );
		}

		/// <summary>
		/// Lets the driver pick a resource for the selected tour with selection type 1, then writes
		/// the result to the tour assignment and the setup.
		/// </summary>
		public void OnAuswahlTruckTractor(object sender, EventArgs e)
		{
			// The global tour id is switched to the selected tour while the selection dialog is
			// open. It is restored first thing in the callback, on OK and on cancel alike.
			string strTempTourID 			= CBcSetup.Instance.m_strTourID;
			CBcSetup.Instance.m_strTourID 	= m_SelectedTourID;

			int truckSelection = 1;
			CTrailerAuswahl.ShowDialog(m_GrafikAdapter, this, m_aDBTourFazTrailerDaten.strTrailerNummer, m_aDBTourFazTrailerDaten.strTrailerNummer, truckSelection, false).DoModalNotBlocking((s,r)=>
			{
				CBcSetup.Instance.m_strTourID 	= strTempTourID;
				if(r.Status == WkModalDlgResult.OK)
				{
					CTrailerAuswahl dlg = (CTrailerAuswahl)s;
					// The chosen resource is looked up as a vehicle. If its strGestellFahrzeug is
					// "1", it fills the vehicle slot and the trailer slot is cleared.
					bool istGestell = false;
					FAHRZEUG_DATEN temp = new FAHRZEUG_DATEN();
					if( TourenUtils.GetFahrzeugDaten(dlg.m_strSelectedRessourcenID, temp) )
					{
						if( temp.strGestellFahrzeug == "1")
							istGestell = true;
					}
					if( istGestell )
					{
						CBcSetup.Instance.m_strTrailer			= "";
						CBcSetup.Instance.m_strFahrzeug			= dlg.m_strSelectedRessourcenID;
						TourenUtils.SetTourFazTrailer(m_SelectedTourID, CBcSetup.Instance.m_strFahrzeug, CBcSetup.Instance.m_strTrailer);
					}
					else
					{
						// Otherwise the choice becomes the trailer. The vehicle slot is cleared
						// when the current vehicle is itself marked "1" or the tour has no vehicle
						// number; otherwise it is set to the tour's vehicle number. Example:
						// current vehicle marked "0" and tour vehicle F1 gives trailer = choice
						// and vehicle = F1.
						bool hasGestell = false;
						if( TourenUtils.GetFahrzeugDaten(CBcSetup.Instance.m_strFahrzeug, temp) )
						{
							if( temp.strGestellFahrzeug == "1" )
								hasGestell = true;
						}
						if( hasGestell || string.IsNullOrEmpty(m_aDBTourFazTrailerDaten.strFazNummer) )
						{
							CBcSetup.Instance.m_strTrailer		= dlg.m_strSelectedRessourcenID;
							CBcSetup.Instance.m_strFahrzeug		= "";
						}
						else
						{
							CBcSetup.Instance.m_strTrailer		= dlg.m_strSelectedRessourcenID;
							CBcSetup.Instance.m_strFahrzeug		= m_aDBTourFazTrailerDaten.strFazNummer;
						}
						TourenUtils.SetTourFazTrailer(m_SelectedTourID, CBcSetup.Instance.m_strFahrzeug, CBcSetup.Instance.m_strTrailer);
					}
					// The two slots are written to the setup one at a time, then a 211 record is
					// written and the page is rebuilt so that the header buttons reflect the new
					// resources.
					string strWhere		= string.Format(cwkl.NOWKT("SETUP_FAHRZEUG = '{0}'"),SqlText(CBcSetup.Instance.m_strFahrzeug));
					CBcSetup.Instance.WriteSetup(strWhere);
					strWhere			= string.Format(cwkl.NOWKT("SETUP_HAENGER = '{0}'"),SqlText(CBcSetup.Instance.m_strTrailer));
					CBcSetup.Instance.WriteSetup(strWhere);
					PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
					RefreshDialog();
				}
				else
				{
					// On cancel the selection dialog returns to this page and nothing is changed.
					s.ReturnToParent(false);
				}
			});
		}

		/// <summary>
		/// Picks a vehicle for the selected tour with selection type 0; the tour's trailer number
		/// is kept as it is.
		/// </summary>
		public void OnAuswahlTrailer(object sender, EventArgs e)
		{
			FAHRZEUG_DATEN temp = new FAHRZEUG_DATEN();
			// The selection is refused with a notice when the tour's trailer number resolves to a
			// vehicle record marked "1".
			if( TourenUtils.GetFahrzeugDaten(m_aDBTourFazTrailerDaten.strTrailerNummer, temp) )
			{
				if(temp.strGestellFahrzeug == "1")
				{
					string msg	= LNG.DE(WKT_Trailer_Einstellung_an_einem_Fahrzeug_nicht_erlaubt);
					ShowMessageBoxHinweis(LNG.DE(WKT_Ressource_UEBERSCHRIFT),  msg, LNG.DE(WKT_OK), null);
					return;
				}
			}
			// As in OnAuswahlTruckTractor, the global tour id is switched to the selected tour for
			// the dialog and restored in the callback.
			string strTempTourID	= CBcSetup.Instance.m_strTourID;
			CBcSetup.Instance.m_strTourID 	= m_SelectedTourID;

			int trailerSelection = 0;
			CTrailerAuswahl.ShowDialog(m_GrafikAdapter, this, m_aDBTourFazTrailerDaten.strFazNummer, m_aDBTourFazTrailerDaten.strFazNummer, trailerSelection, false).DoModalNotBlocking((s,r)=>
			{
				CBcSetup.Instance.m_strTourID 	= strTempTourID;
				if(r.Status == WkModalDlgResult.OK)
				{
					CTrailerAuswahl dlg = (CTrailerAuswahl)s;
					// The chosen resource always goes to the vehicle slot and only SETUP_FAHRZEUG
					// is written; the trailer held in CBcSetup is not touched.
					CBcSetup.Instance.m_strFahrzeug = dlg.m_strSelectedRessourcenID;
					TourenUtils.SetTourFazTrailer(m_SelectedTourID, CBcSetup.Instance.m_strFahrzeug, m_aDBTourFazTrailerDaten.strTrailerNummer);
					string strWhere = string.Format(cwkl.NOWKT("SETUP_FAHRZEUG = '{0}'"),SqlText(CBcSetup.Instance.m_strFahrzeug));
					CBcSetup.Instance.WriteSetup(strWhere);
					PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);

					RefreshDialog();
				}
				else
				{
					s.ReturnToParent(false);
				}
			});
		}


		/// <summary>
		/// Produces two parallel texts for the detail labels. Every line of the form
		/// "caption:value" adds its caption, including the colon, to strDetailCaption and the rest
		/// to strDetailTour, each followed by cwkl.CR. Lines without a colon, or starting with one,
		/// are dropped. Example: "Tournummer:4711" gives "Tournummer:" and "4711".
		/// </summary>
		private void GenerateTourDetailInfo(out String strDetailCaption, out String strDetailTour)
		{
			strDetailCaption					= "";
			strDetailTour						= "";
			Int32				idx				= -1;

			// Twelve layout lines are read from INI_Layout. The first six have defaults with #...#
			// placeholders; the rest default to empty.
			String[]			baDetail		= new string[] {	WkSessionData.Instance.INI_Layout.GetString("TourStartDetail", "TOUR_START_DETAIL_ZEILE1", cwkl.NOWKT("Tourbez.:#TourBezeichnung#")),
																WkSessionData.Instance.INI_Layout.GetString("TourStartDetail", "TOUR_START_DETAIL_ZEILE2", cwkl.NOWKT("Tournummer:#TourNr#")),
																WkSessionData.Instance.INI_Layout.GetString("TourStartDetail", "TOUR_START_DETAIL_ZEILE3", cwkl.NOWKT("Tourdatum:#TourDatum#")),
																WkSessionData.Instance.INI_Layout.GetString("TourStartDetail", "TOUR_START_DETAIL_ZEILE4", cwkl.NOWKT("Anzahl Pos:#AnzTourPos#")),
																WkSessionData.Instance.INI_Layout.GetString("TourStartDetail", "TOUR_START_DETAIL_ZEILE5", cwkl.NOWKT("Start:#TourBeginnPlan#")),
																WkSessionData.Instance.INI_Layout.GetString("TourStartDetail", "TOUR_START_DETAIL_ZEILE6", cwkl.NOWKT("Ende:#TourEndePlan#")),
																WkSessionData.Instance.INI_Layout.GetString("TourStartDetail", "TOUR_START_DETAIL_ZEILE7", ""),
																WkSessionData.Instance.INI_Layout.GetString("TourStartDetail", "TOUR_START_DETAIL_ZEILE8", ""),
																WkSessionData.Instance.INI_Layout.GetString("TourStartDetail", "TOUR_START_DETAIL_ZEILE9", ""),
																WkSessionData.Instance.INI_Layout.GetString("TourStartDetail", "TOUR_START_DETAIL_ZEILE10", ""),
																WkSessionData.Instance.INI_Layout.GetString("TourStartDetail", "TOUR_START_DETAIL_ZEILE11", ""),
																WkSessionData.Instance.INI_Layout.GetString("TourStartDetail", "TOUR_START_DETAIL_ZEILE12", "") };

			// Loads the tour header row into ALLE_TOUREN_DATA and adds the product name and
			// number, so the formatter receives them together with the row.
			CDbCursorSql cursor					= new CDbCursorSql();
			string		strSql					= string.Format(cwkl.NOWKT("SELECT * FROM Tourkopf WHERE TOUR_ID = '{0}'"), SqlText(m_SelectedTourID));
			cursor.SQLQuery(strSql);
			ALLE_TOUREN_DATA aTour				= ALLE_TOUREN_DATA.Load(cursor);

			TourenUtils.GetProduktFromTour(m_SelectedTourID, out aTour.strProduktName, out aTour.strProduktNr);

			var stb								= new System.Text.StringBuilder();
			// Every formatted line is followed by cwkl.CR, empty ones included. The final Trim
			// removes leading and trailing whitespace from the whole text.
			for( idx = 0; idx < baDetail.Length; ++idx )
			{
				stb.Append(TourenUtils.CAlleTouren_FormatiereLayoutZeile(baDetail[idx], aTour));
				stb.Append(cwkl.CR);
			}

			String strDetail = stb.ToString().Trim();
			String strDetailZeile = "";
			int nPos;
			// Cuts the text at each cwkl.CR. When no separator is found, or it sits at position 0,
			// the whole remainder is taken as the last line and the loop ends. Otherwise the part
			// before the separator is the line and the rest goes round again. TrimStart removes
			// leading '\n' characters before each search.
			do
			{
				strDetail	= strDetail.TrimStart('\n');
				nPos		= strDetail.IndexOf(cwkl.CR);
				if( nPos <= 0 )
				{
					strDetailZeile							= strDetail;
				}
				else
				{
					strDetailZeile							= StringUtils.Substring(strDetail, 0, nPos);
					strDetail							= StringUtils.Substring(strDetail, nPos + 1);
				}
				// Splits at the first colon only. "Start: 08:00" gives the caption "Start:" and
				// the value " 08:00", so later colons stay in the value.
				int nPosDP								= strDetailZeile.IndexOf(cwkl.NOWKT(":"));
				if( nPosDP > 0 )
				{
					strDetailCaption					+= StringUtils.Substring(strDetailZeile, 0, nPosDP+1) + cwkl.CR;
					strDetailTour						+= StringUtils.Substring(strDetailZeile, nPosDP+1) + cwkl.CR;
				}
			}
			while( nPos > 0 );
		}

		/// <summary>
		/// Shows the tour info dialog only for that Firma value. The dialog returns to this page
		/// when it is closed.
		/// </summary>
		private void OnClickTourInfo(object sender, EventArgs args)
		{
			if( WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", cwkl.NOWKT("VALRALIX")) == cwkl.NOWKT("SOLVONOR") )
			{
				CTourInfo.ShowDialog(m_GrafikAdapter, this, m_SelectedTourID).DoModalNotBlocking((s,r) =>
				{
					s.ReturnToParent(true);
				});
			}
		}

		/// <summary>
		/// Opens the info dialog for the tapped position, but first shows an error and stops when
		/// GefahrgutTransport_AktionErlaubt returns false.
		/// </summary>
		protected void ShowVKSTInfo(object sender, EventArgs args)
		{
			if(!TourenUtils.GefahrgutTransport_AktionErlaubt())
			{
				string msg		= LNG.DE(WKT_BRENNTREIBSTOFFE_NICHT_KOMPLETT_GELADEN);
				ShowError(msg);
				return;
			}
			// Both the chooser and its info icon use ShowVKSTInfo as their handler. Removing both
			// prefixes from the sender's name yields the position id, whichever of the two was
			// tapped.
			IWkGrafikElement source = (IWkGrafikElement) sender;
			string selPosId = source.Name;
			selPosId = selPosId.Replace(aktionPrefix, "").Replace(aktionPrefixImg, "");
			string strVKSTInfo1;
			string strVKSTInfo2;
			// The two info texts are fetched for the position and passed on together with the tour
			// and position ids; the dialog returns to this page in its callback.
			TourenUtils.GetVKSTInfo(selPosId, out strVKSTInfo1, out strVKSTInfo2);
			CVKSTInfo.ShowDialog(m_GrafikAdapter, this, strVKSTInfo1, strVKSTInfo2, "", m_SelectedTourID, selPosId, (s, r) =>
			{
				s.ReturnToParent(true);
			});
		}

		/// <summary>
		/// Handles a tap on a position chooser. In fuel mode it opens the actions dialog for that
		/// position. Otherwise it may print a document for the position, and it does nothing when
		/// any of the conditions below fails.
		/// </summary>
		private void OnClickTourdetailsList(object sender, EventArgs args)
		{
			IWkGrafikElement source = (IWkGrafikElement) sender;
			string selPosId = source.Name;
			selPosId = selPosId.Replace(aktionPrefix, "").Replace(aktionPrefixImg, "");

			if(		WkSessionData.Instance.INI_Ablauf.GetInt("Gas-/Gefahr- u. Kühltransport", "BrennTreibstoffe",0) != 0 )
			{
				CAktionenZiel.ShowDialog(m_GrafikAdapter, this, selPosId, false, -999);
				return;
			}

			// Printing is allowed in modes 8, 9 and 11, or for one specific Firma value.
			bool bDruckErlaubt	= (	(m_iGasRueckerfassung == 8)
								||	(m_iGasRueckerfassung == 9)
								||	(m_iGasRueckerfassung == 11)
								||	(WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", cwkl.NOWKT("VALRALIX"))	== cwkl.NOWKT("TORTARA")) );
			if( !bDruckErlaubt )
				return;

			// A status of 0 or below prints nothing; this includes -1, which is used when the map
			// had no TOUR_STATUS.
			if( m_nTourStatus <= 0 )
				return;

			// The position must be finished. Its status is read under the globally active tour id
			// from CBcSetup, not under m_SelectedTourID, and the print calls below use that same
			// id.
			if( TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, selPosId) != TourposStatus.Beendet )
				return;
			// In the WASSERSTOFF flow the delivery note is printed for the end-point position
			// stored for the active tour, not for the tapped position, and no confirmation
			// question is asked.
			if( TourenUtils.WASSERSTOFF_Ablauf() )
			{
				GAS_WASSERSTOFF_DATEN wasserstoffDaten	= TourenUtils.GetWasserstoffDaten(CBcSetup.Instance.m_strTourID);
				PrintTransportDokumentWASSERSTOFF(wasserstoffDaten.strEndPointTourPosID);
			}
			else
			{
				// A position whose customer kind is "Q" after trimming and upper-casing gets a
				// bill of loading; all others get a delivery note. The chooser's text is shown in
				// the question.
				if( cwkl.NOWKT("Q") == TourenUtils.GetTourPosKdArt(selPosId, CBcSetup.Instance.m_strTourID).Trim().ToUpper() )
					PrintBillOfLoading(selPosId, ((IWkHasText)source).Text);
				else
					PrintLieferschein(selPosId, ((IWkHasText)source).Text);
			}
		}

		/// <summary>
		/// Asks first and prints only on yes; the no handler does nothing, so the page stays as it
		/// is.
		/// </summary>
		private void PrintBillOfLoading(String strSelectedTourPos, String strTourPosDaten)
		{
			String strMessageBoxContent	= LNG.DE(WKT_Soll_der_Beladeschein_ausgedruckt_werden_);
			strMessageBoxContent		= strMessageBoxContent + cwkl.CR + cwkl.CR + strTourPosDaten;

			ShowQuestion(strMessageBoxContent,
				new System.EventHandler((sender1, args1) =>
				{
					// ReadIni
					String strDrucker							= WkSessionData.Instance.INI_System.GetString("Drucken", "Drucker", "");

					// Ausdruck aufbauen - ein StringArray kommt zurueck
					byte[] recv									= new byte[50000];
					CStringArray arZeilen						= new CStringArray();

					// The print builder fills arZeilen and the 50000-byte buffer and returns the
					// length used. PrintPage receives that length together with the printer name
					// from INI_System and an output file in the application directory.
					int recvLen									= PrabordPrinterUtils.CAuswahlNeuesZiel_PrintBillOfLoading(arZeilen, recv, CBcSetup.Instance.m_strTourID,
																						strSelectedTourPos);

					String sDruckDatei							= WkEnvironment.Instance.GetApplicationDir() + cwkl.NOWKT("BillOfLoadingAusdruck.txt");

					PrabordPrinterHandler.PrintPage(this, strDrucker, arZeilen, recvLen, sDruckDatei);
				}),
				new System.EventHandler((sender2, args2) =>
				{
					// Zurueck ohne Drucken
				}));
		}

		/// <summary>
		/// Same flow as PrintBillOfLoading, but the note is built by
		/// PrabordPrinterUtils.PrintLieferschein and written to LieferscheinAusdruck.txt.
		/// </summary>
		private void PrintLieferschein(String strSelectedTourPos, String strTourPosDaten)
		{
			String strMessageBoxContent	= LNG.DE(WKT_Soll_der_Lieferschein_ausgedruckt_werden_);
			strMessageBoxContent		= strMessageBoxContent + cwkl.CR + cwkl.CR + strTourPosDaten;

			ShowQuestion(strMessageBoxContent,
				new System.EventHandler((sender1, args1) =>
				{
					// ReadIni
					String strDrucker							= WkSessionData.Instance.INI_System.GetString("Drucken", "Drucker", "");

					// Ausdruck aufbauen - ein StringArray kommt zurueck
					byte[] recv									= new byte[50000];
					CStringArray arZeilen						= new CStringArray();

					int recvLen									= PrabordPrinterUtils.PrintLieferschein(arZeilen, recv, CBcSetup.Instance.m_strTourID,
																						strSelectedTourPos);

					String sDruckDatei							= WkEnvironment.Instance.GetApplicationDir() + cwkl.NOWKT("LieferscheinAusdruck.txt");

					PrabordPrinterHandler.PrintPage(this, strDrucker, arZeilen, recvLen, sDruckDatei);
				}),
				new System.EventHandler((sender2, args2) =>
				{
					// Zurueck ohne Drucken
				}));
		}

		/// <summary>
		/// Prints the delivery note at once, without a question, and offers a reprint in the
		/// handler passed to PrintPage.
		/// </summary>
		private void PrintTransportDokumentWASSERSTOFF(String strEndPointTourPosID)
		{
			// ReadIni
			String strDrucker							= WkSessionData.Instance.INI_System.GetString("Drucken", "Drucker", "");

			// Ausdruck aufbauen - ein StringArray kommt zurueck
			byte[] recv									= new byte[50000];
			CStringArray arZeilen						= new CStringArray();

			int recvLen									= PrabordPrinterUtils.PrintLieferschein(arZeilen, recv, CBcSetup.Instance.m_strTourID,
																					strEndPointTourPosID);

			String sDruckDatei							= WkEnvironment.Instance.GetApplicationDir() + cwkl.NOWKT("LieferscheinAusdruck.txt");

			PrabordPrinterHandler.PrintPage(this, strDrucker, arZeilen, recvLen, sDruckDatei, null,
				new EventHandler((s, eventArgs) =>
				{
					m_GrafikAdapter.ShowQuestion(LNG.DE(WKT_Soll_der_Lieferschein_erneut_gedruckt_werden_),
						new EventHandler((s1, a1) => {
							// The reprint runs under a wait cursor with 30 passed as its duration.
							// It casts the sender of the outer handler to PrinterHandler, calls
							// PrintAgain on it and then cancels the cursor, so PrintPage must
							// raise that handler with its PrinterHandler as sender.
							IWkWaitCursor cur = MobileMain.GetOsAdapter().WaitCursor();
							cur.Start(LNG.DE(WKT_Lieferschein_wird_erneut_gedruckt) + " ...", 30, new EventHandler((s2, a2) => {
								((PrinterHandler)s).PrintAgain();
								cur.Cancel();
							}));
						}),
						new EventHandler((s3, a3) => { })
						);

				}));
		}

		/// <summary>
		/// Reports Cancel to the stored callback. Without a callback it shows an error naming this
		/// type and returns to the parent. In both cases the page is disposed afterwards, which
		/// also stops the clock timer.
		/// </summary>
		public override void OnCancel(object sender, EventArgs args)
		{
			if( null == m_ModalEvent )
			{
				ShowError(LNG.DE(WKT_Unbehandelter_Fall_im_OnCancel__0_, GetType().Name));
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, WkModalDlgResult.Cancel);
			}
			Dispose();
		}

		/// <summary>
		/// Same pattern as OnCancel, but reports Ok. The error text shown without a callback is the
		/// same one OnCancel uses.
		/// </summary>
		public void OnOk(object sender, EventArgs e)
		{
			if( null == m_ModalEvent )
			{
				ShowError(LNG.DE(WKT_Unbehandelter_Fall_im_OnCancel__0_, GetType().Name));
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, WkModalDlgResult.Ok);
			}
			Dispose();
		}

		/// <summary>
		/// Timer tick: rewrites the clock label and restarts the timer. If the timer or the
		/// graphics adapter is gone, or the label no longer exists, m_Timer is set to null and no
		/// restart happens, which ends the chain.
		/// </summary>
		public void UpdateDateTime(object sender, EventArgs args)
		{
			if( null == m_Timer || null == m_GrafikAdapter )
			{
				m_Timer = null;
				return;
			}
			IWkGrafikElement e = GetElement(cwkl.NOWKT("IDC_DATE_TIME"));
			if( null == e )
			{
				m_Timer = null;
				return;
			}

			DateTime	now		= DateTime.Now;

			string strDateTime = LNG.DE(WKT_Uhrzeit) + cwkl.COLONBL + now.ToString(cwkl.NOWKT("dd.MM.yyyy")) + "    "
									+ LNG.DE(WKT_Beginnend____________________________) + cwkl.NOWKT(": ") + now.ToString(cwkl.NOWKT("HH:mm"));

			m_GrafikAdapter.UpdateText(e, strDateTime);
			// The next tick only happens because of this restart.
			m_Timer.StartTimer();
		}

		/// <summary>
		/// Only writes an event log entry with the type name; the timer is cleaned up in Dispose.
		/// </summary>
		public override void OnDestroy()
		{
			EventLog(LNG.DE(WKT_OnDestroy__0_, (GetType()).ToString() ));
		}

		/// <summary>
		/// Cancels and drops the timer before the base disposal, so no later tick works on a
		/// disposed page. OnOk, OnCancel and RefreshDialog call this.
		/// </summary>
		public void Dispose()
		{
			if( null != m_Timer )
			{
				m_Timer.Cancel();
				m_Timer = null;
			}
			base.Dispose();
		}

		/// <summary>
		/// Queries the position ids with one combined customer text, whose parts are joined by '\n'
		/// and ' ', and returns the result as a data table. The format string only uses {1}, so the
		/// tour id is the second argument and the leading empty string fills the unused {0}.
		/// </summary>
		private WkDataTable InsertList(string strTourID)
		{
			string strSql = string.Format("SELECT TOURPOS_ID, " +
				" TOURPOS_NAME1 " + CWkDbConnection.CONCAT + " '\n' " + CWkDbConnection.CONCAT + " TOURPOS_STRASSE " + CWkDbConnection.CONCAT + " '\n' " + CWkDbConnection.CONCAT
				+ " TOURPOS_LAND " + CWkDbConnection.CONCAT + " ' ' " + CWkDbConnection.CONCAT + " TOURPOS_PLZ " + CWkDbConnection.CONCAT + " ' ' " + CWkDbConnection.CONCAT
				+ " TOURPOS_ORT " + CWkDbConnection.CONCAT + " '\n' " + CWkDbConnection.CONCAT + " TOURPOS_TELEFON " + CWkDbConnection.CONCAT + " '\n' "
				+ " AS TOURPOS_KUNDE"
				+ " from Tourstation WHERE TOURPOS_TOURID = '{1}' ORDER BY TOURPOS_LFNR", "", SqlText(strTourID));
			var tempCursor = new CDbCursorSql();
			tempCursor.SQLQuery(strSql);
			return tempCursor.ToDataTable();
		}

		/// <summary>
		/// Adds one chooser per position of the tour, in TOURPOS_LFNR order. The text comes from
		/// eight configurable layout lines or, in mode 10 for position types 6 to 8, from
		/// FormatiereLayoutAnfahrtstelle. The form of the chooser and its icons depends on mode 10,
		/// fuel mode and the platform.
		/// </summary>
		private void InsertListChooser(string strTourID)
		{
			// Doppellinie auf KHD setzen, die bei den anderen Plattformen an Chooser gebunden ist
			if( WkEnvironment.Instance.IsXForm )
			{
				// On XForm a dashed line is drawn as a drawable 4 px high. The margins, top 4/2 -
				// 1 = 1 and bottom -(4/2) + 1 = -1, move it down one pixel and let the next
				// element start one pixel higher.
				var dblLineProps		= EditTextProps(1.0);
				dblLineProps.SetHeigthPx(4);
				dblLineProps.Margin		= new Offset(0, ((dblLineProps.height/2) - 1), 0, (-(dblLineProps.height/2) + 1));
				AddDrawable(AutoID, BelowPreviousElement, dblLineProps, PrabordIcons.IDI_DASH_LINE, NullWkEventHandler);
			}

			// Every column is wrapped in COALESCE with '', so KUNDEN_DATEN.Load and the formatters
			// read empty strings instead of NULLs.
			String strSql = string.Format(cwkl.NOWKT("SELECT TOURPOS_ID, ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_TOURID, '') AS TOURPOS_TOURID , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_KDNR, '') AS TOURPOS_KDNR , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_KD_ART, '') AS TOURPOS_KD_ART , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_TANK_ID, '') AS TOURPOS_TANK_ID , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_NAME1, '') AS TOURPOS_NAME1 , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_NAME2, '') AS TOURPOS_NAME2 , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_STRASSE, '') AS TOURPOS_STRASSE , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_LAND, '') AS TOURPOS_LAND , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_PLZ, '') AS TOURPOS_PLZ , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_ORT, '') AS TOURPOS_ORT , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_ORTS_ZUSATZ, '') AS TOURPOS_ORTS_ZUSATZ , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_KD_GEBIET, '') AS TOURPOS_KD_GEBIET , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_ANKUNFT_PLAN, '') AS TOURPOS_ANKUNFT_PLAN , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_TERMIN_VON, '') AS TOURPOS_TERMIN_VON , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_TERMIN_BIS, '') AS TOURPOS_TERMIN_BIS , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_TERMIN_VON2, '') AS TOURPOS_TERMIN_VON2 , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_TERMIN_BIS2, '') AS TOURPOS_TERMIN_BIS2 , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_TELEFON, '') AS TOURPOS_TELEFON , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_MOBILTELEFON, '') AS TOURPOS_MOBILTELEFON , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_KD_KLASSIFIZIERUNG, '') AS TOURPOS_KD_KLASSIFIZIERUNG , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_BEMERKUNG1, '') AS TOURPOS_BEMERKUNG1 , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_BEMERKUNG2, '') AS TOURPOS_BEMERKUNG2 , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_LADEBEMERKUNG, '') AS TOURPOS_LADEBEMERKUNG , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_LFNR, '') AS TOURPOS_LFNR , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_ABFAHRT_PLAN, '') AS TOURPOS_ABFAHRT_PLAN , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_STATUS, '') AS TOURPOS_STATUS , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_MANUELL, '') AS TOURPOS_MANUELL , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_ANSPRECH1, '') AS TOURPOS_ANSPRECH1 , ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_ANSPRECH2, '') AS TOURPOS_ANSPRECH2,  ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_VKST_INFO1, '') AS TOURPOS_VKST_INFO1,  ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_VKST_INFO2, '') AS TOURPOS_VKST_INFO2,  ")
				+ cwkl.NOWKT(" COALESCE(TOURPOS_POSITIONS_TYP, '') AS TOURPOS_POSITIONS_TYP  ")
				+ cwkl.NOWKT(" from Tourstation WHERE TOURPOS_TOURID = '{0}' ORDER BY TOURPOS_LFNR"), SqlText(strTourID));

			string[] baKdDetails = new string[] {	WkSessionData.Instance.INI_Layout.GetString("Kundenschaltflaeche", "KD_DETAIL_ZEILE1", cwkl.NOWKT("#Name1#")),
													WkSessionData.Instance.INI_Layout.GetString("Kundenschaltflaeche", "KD_DETAIL_ZEILE2", cwkl.NOWKT("#Strasse#")),
													WkSessionData.Instance.INI_Layout.GetString("Kundenschaltflaeche", "KD_DETAIL_ZEILE3", cwkl.NOWKT("#Land# #Plz# #Ort#")),
													WkSessionData.Instance.INI_Layout.GetString("Kundenschaltflaeche", "KD_DETAIL_ZEILE4", cwkl.NOWKT("Tel.:#Telefon#")),
													WkSessionData.Instance.INI_Layout.GetString("Kundenschaltflaeche", "KD_DETAIL_ZEILE5", cwkl.NOWKT("#Zeitfenster1# / #Zeitfenster2#")),
													WkSessionData.Instance.INI_Layout.GetString("Kundenschaltflaeche", "KD_DETAIL_ZEILE6", cwkl.NOWKT("Sollankunft:#AnkunftPlan#")),
													WkSessionData.Instance.INI_Layout.GetString("Kundenschaltflaeche", "KD_DETAIL_ZEILE7", ""),
													WkSessionData.Instance.INI_Layout.GetString("Kundenschaltflaeche", "KD_DETAIL_ZEILE8", "") };

			CDbCursorSql cursor					= new CDbCursorSql();
			cursor.SQLQuery(strSql);
			// With no rows the method returns at this point, leaving the layout as built so far.
			if( !cursor.MoveFirst() )
				return;

			var stb								= new System.Text.StringBuilder();
			// One StringBuilder is reused for every row and cleared at the start of each pass.
			do
			{
				// Alle fuer die Darstellung benoetigten Tourdaten (bzgl. der Kundenschaltflaeche) laden
				KUNDEN_DATEN tourdaten			= KUNDEN_DATEN.Load(cursor);
				string selTourPosID				= cursor.GetString(cwkl.NOWKT("TOURPOS_ID"));
				bool istLager					= TourenUtils.IstLager(selTourPosID);

				stb.Clear();

				// In mode 10, positions of type 6, 7 or 8 are shown with
				// FormatiereLayoutAnfahrtstelle, and an empty result skips the row entirely.
				// Because the loop is a do-while, continue jumps to cursor.MoveNext(), so the loop
				// still advances.
				if(	(m_iGasRueckerfassung == 10) &&
					(	(tourdaten.iPositionstyp == 6)  ||
						(tourdaten.iPositionstyp == 7)  ||
						(tourdaten.iPositionstyp == 8) ) )
				{
					string strAnfahrtstelle		= TourenUtils.FormatiereLayoutAnfahrtstelle(tourdaten, selTourPosID);
					if( string.IsNullOrEmpty(strAnfahrtstelle) )
						continue;
					// Farb- und Fett-Kennung verlorengehen lassen
					strAnfahrtstelle			= strAnfahrtstelle.Replace( "<font color='blue'><b>", "");
					// Only these three exact tag strings are removed; any other form of markup
					// stays in the text.
					strAnfahrtstelle			= strAnfahrtstelle.Replace( "<font color='red'><b>", "");
					strAnfahrtstelle			= strAnfahrtstelle.Replace( "</b></font>", "");
					stb.Append(strAnfahrtstelle);
					stb.Append(cwkl.CR);
				}
				else
				{
					// zur Tour gehoerende Adressdaten zusammen in TextParagraph schreiben
					for( int i = 0; i < baKdDetails.Length; ++i )
					{
						string strKdData			= TourenUtils.FormatiereLayoutKdZeile(baKdDetails[i], tourdaten, istLager, selTourPosID);
						if( !string.IsNullOrEmpty(strKdData) )
						{
							// Farb- und Fett-Kennung verlorengehen lassen
							strKdData				= strKdData.Replace( "<font color='blue'><b>", "");
							strKdData				= strKdData.Replace( "<font color='red'><b>", "");
							strKdData				= strKdData.Replace( "</b></font>", "");
							stb.Append(strKdData);
							// in diese Zeile nach der letzten Zeile kein CR mehr anfuegen
							if( i < (baKdDetails.Length-1) )
								stb.Append(cwkl.CR);
						}
					}
				}

				// VKST
				if(	m_iGasRueckerfassung == 10 )
				{
					// Werte holen
					string kdnr, kdArt;
					// In mode 10 the customer kind, upper-cased when present, and the position
					// type choose the chooser image through GetTourPosImage.
					TourenUtils.GetKundenNummerUndArt(selTourPosID, out kdnr, out kdArt);
					if( !string.IsNullOrEmpty(kdArt) ) kdArt = kdArt.ToUpper();
					int posTypeInt				= TourenUtils.GetTourposPositionType(selTourPosID);
					string imageName			= TourenUtils.GetTourPosImage(kdArt, posTypeInt);

					// The chooser takes the full width (1.0) on XForm and 0.92 elsewhere, where an
					// icon is added to its right.
					var strTempProps			= EditTextProps( (WkEnvironment.Instance.IsXForm) ? 1.0 : 0.92);
					strTempProps.ChooserSetting = new WkChooserSetting { ChooserStyle = WkChooserStyle.FIT_CONTENT_HEIGHT };
					var strTempElement			= new WkElementContent(stb.ToString());

					// Vorbedingungen fuer die Infoanzeige pruefen
					if(		( kdArt != cwkl.NOWKT("Q"))
						&&	!istLager
						&&	(posTypeInt != 6)
						&&	(posTypeInt != 7)
						&&	(posTypeInt != 8) )
					{
						// Only positions whose kind is not "Q", that are not a warehouse and whose
						// type is not 6, 7 or 8 reach this branch. For a kind other than "L", a
						// cooldown restriction replaces the image with "snowm.png".
						if( TourenUtils.ExistAbkuehlfahrtBeschraenkung_KUNDE(selTourPosID) && (kdArt != cwkl.NOWKT("L")) )
						{
							imageName = "snowm.png";
						}

						WkEventHandler	info;
						info							= new WkEventHandler(ShowVKSTInfo);

						// On XForm the image is attached to the chooser setting and the tap
						// handler sits on the chooser row itself. Elsewhere the image is set on
						// the element content, and an info icon named aktionPrefixImg plus the id
						// is placed to the right with the same handler, followed by a rule under
						// the chooser.
						if( WkEnvironment.Instance.IsXForm )
						{
							// auf der KHD kann die komplette Schaltflaeche mit Text und Bild
							//  gebaut werden, wenn das Bild als LinkedIcon gesetzt wird
							if( !string.IsNullOrEmpty(imageName) )
								strTempProps.ChooserSetting.TourChooserImage = new TourChooserImage { Name = imageName, EventHandler = NullWkEventHandler};
							// die eigentliche Aktion ist bei KHD auf die Datenzeile, nicht auf das Bild
							//  gebunden; darum muss die Zeile an dieser Stelle auch angelegt werden
							AddChooser(aktionPrefix+selTourPosID, BelowPreviousElement, strTempProps, stb.ToString(), null, info);
						}
						else
						{
							if( !string.IsNullOrEmpty(imageName) )
								strTempElement.SetImage( m_GrafikAdapter.GetImage(imageName) );
							IWkGrafikElement e = m_GrafikAdapter.AddChooser(aktionPrefix+selTourPosID, strTempElement, info, BelowPreviousElement, BelowPreviousElement, strTempProps);

												AddDrawable(aktionPrefixImg+selTourPosID, BelowPreviousElement+Place_at(Locate.RightOf, e), DefaultIconCtrlSize,	PrabordIcons.	IDI_INFO,		new WkEventHandler(ShowVKSTInfo));
												AddLine(AutoID, Place_at(Locate.Below, e),	NullWkEventHandler);
						}
					}
					else
					{
						// The remaining positions get the same layout but no tap action. Off XForm
						// an IDI_LEER icon takes the place of the info icon.
						if( WkEnvironment.Instance.IsXForm )
						{
							// auf der KHD kann die komplette Schaltflaeche mit Text und Bild
							//  gebaut werden, wenn das Bild als LinkedIcon gesetzt wird
							if( !string.IsNullOrEmpty(imageName) )
								strTempProps.ChooserSetting.TourChooserImage = new TourChooserImage { Name = imageName, EventHandler = NullWkEventHandler};
							// die eigentliche Aktion ist bei KHD auf die Datenzeile, nicht auf das Bild
							//  gebunden; darum muss die Zeile an dieser Stelle auch angelegt werden
							AddChooser(aktionPrefix+selTourPosID, BelowPreviousElement, strTempProps, stb.ToString(), null, NullWkEventHandler);
						}
						else
						{
							if( !string.IsNullOrEmpty(imageName) )
								strTempElement.SetImage( m_GrafikAdapter.GetImage(imageName) );
							IWkGrafikElement e = m_GrafikAdapter.AddChooser(aktionPrefix+selTourPosID, strTempElement, NullWkEventHandler, BelowPreviousElement, BelowPreviousElement, strTempProps);

												AddDrawable(aktionPrefixImg+selTourPosID, BelowPreviousElement+Place_at(Locate.RightOf, e), DefaultIconCtrlSize,	PrabordIcons.	IDI_LEER,		NullWkEventHandler);
												AddLine(AutoID, Place_at(Locate.Below, e),		NullWkEventHandler);
						}
					}
				}
				else
				if(	(WkSessionData.Instance.INI_Ablauf.GetInt ("Gas-/Gefahr- u. Kühltransport", "BrennTreibstoffe", 0) != 0 ) )
				{
					// In fuel mode, non-XForm platforms add the chooser first so the marker icons
					// can be placed relative to it. XForm collects the markers in imgList and
					// creates the chooser afterwards with them in its setting.
					var strTempProps			= EditTextProps( (WkEnvironment.Instance.IsXForm) ? 1.0 : 0.9);
					strTempProps.ChooserSetting = new WkChooserSetting { ChooserStyle = WkChooserStyle.FIT_CONTENT_HEIGHT };
					var strTempElement			= new WkElementContent(stb.ToString());

						List<TourChooserImage> imgList = new List<TourChooserImage>();
						IWkGrafikElement chooser = null;

						if( !WkEnvironment.Instance.IsXForm )
						{
							chooser = m_GrafikAdapter.AddChooser(aktionPrefix+selTourPosID, strTempElement, new WkEventHandler(OnClickTourdetailsList), BelowPreviousElement, BelowPreviousElement, strTempProps);
						}

						//-----------------------------------------------------------------------------
						int iCtrlSize = (int)(WkEnvironment.Instance.PreferredIconCtrlSize * 0.8) & 0xFFFE;

						IWkGrafikElement lastIcon = null;
						// The first marker goes to the right of the chooser under the
						// BelowPreviousElement rule. Each later marker goes to the right of the
						// chooser and below the previous marker, so the markers stack in a column.
						LayoutRuleList ruleList		= BelowPreviousElement;
						if( TourenUtils.AbsaugAuftragVorhanden(strTourID, selTourPosID) )
						{
							if( WkEnvironment.Instance.IsXForm )
							{
								imgList.Add( new TourChooserImage{ Name = PrabordIcons.IDI_ABSAUGAUFTRAG, SizeInPx = iCtrlSize, EventHandler = NullWkEventHandler} );
							}
							else
							{
								lastIcon = AddDrawable( AutoID, ruleList+Place_at(Locate.RightOf, chooser),
													WkElementProperties.CreateSizePx(iCtrlSize, iCtrlSize),
													PrabordIcons.IDI_ABSAUGAUFTRAG, NullWkEventHandler);
								ruleList = Place_at(Locate.Below, lastIcon);
							}
						}
						if( TourenUtils.KundenZeitfensterVorhanden(strTourID, selTourPosID) )
						{
							if( WkEnvironment.Instance.IsXForm )
							{
								imgList.Add( new TourChooserImage{ Name = PrabordIcons.IDI_KUNDENZEITFENSTER, SizeInPx = iCtrlSize, EventHandler = NullWkEventHandler} );
							}
							else
							{
								lastIcon = AddDrawable( AutoID, ruleList+Place_at(Locate.RightOf, chooser),
													WkElementProperties.CreateSizePx(iCtrlSize, iCtrlSize),
													PrabordIcons.IDI_KUNDENZEITFENSTER, NullWkEventHandler);
								ruleList = Place_at(Locate.Below, lastIcon);
							}
						}
						if( TourenUtils.StopGelAuftragVorhanden(strTourID, selTourPosID) )
						{
							if( WkEnvironment.Instance.IsXForm )
							{
								imgList.Add( new TourChooserImage{ Name = PrabordIcons.IDI_STOPGELAUFTRAG, SizeInPx = iCtrlSize, EventHandler = NullWkEventHandler} );
							}
							else
							{
								lastIcon = AddDrawable( AutoID, ruleList+Place_at(Locate.RightOf, chooser),
													WkElementProperties.CreateSizePx(iCtrlSize, iCtrlSize),
													PrabordIcons.IDI_STOPGELAUFTRAG, NullWkEventHandler);
							}
						}

						//-----------------------------------------------------------------------------
						if( WkEnvironment.Instance.IsXForm )
						{
							strTempProps.ChooserSetting.TourChooserImages = imgList;
							chooser = AddChooser(aktionPrefix+selTourPosID, BelowPreviousElement, strTempProps, stb.ToString(), null, new WkEventHandler(OnClickTourdetailsList));
						}
						else
						{
							// Off XForm a rule is placed under the chooser to close the row.
							AddLine(AutoID, Place_at(Locate.Below, chooser),	NullWkEventHandler);
						}
				}
				else
				{
					// wenn alle anderen Pruefungen keine besonderen Ereignisse gefunden haben, wird nur ein Element zurueckgegeben
					AddChooser(aktionPrefix+selTourPosID, BelowPreviousElement, stb.ToString(),	null, new WkEventHandler(OnClickTourdetailsList), WkChooserStyle.FIT_CONTENT_HEIGHT);
				}
			}
			while( cursor.MoveNext() );
		}

		private void OnClickDetails(object sender, EventArgs args)
		{
		}

		/// <summary>
		/// Rebuilds the page by constructing a new instance with the same parent, adapter and value
		/// map. The new instance runs InitializePage again and sees any TOUR_STATUS change made to
		/// the shared map; then the modal callback is handed over and this instance is disposed.
		/// </summary>
		public void RefreshDialog()
		{
			var refresh			= new CDialogTourenUebersichtActions(m_Parent.m_GrafikAdapter, m_Parent, m_mapValues);
			refresh.m_ModalEvent= m_ModalEvent;
			Dispose();
		}

		/// <summary>
		/// Cancel menu item: without a callback the page returns to its parent, otherwise Cancel is
		/// reported. Unlike OnCancel, it does not dispose the page.
		/// </summary>
		private void OnClickHomeButton(object sender, EventArgs args)
		{
			if( null == m_ModalEvent )
				ReturnToParent(true);
			else
				m_ModalEvent(this, WkModalDlgResult.Cancel);
		}

		/// <summary>
		/// Hands output of the transport document for the selected tour to
		/// CAusgabeTransportdokument.
		/// </summary>
		private void OnTransportDokumentDrucken(object sender, EventArgs e)
		{
			CAusgabeTransportdokument.TransportDokument( m_GrafikAdapter, this, m_SelectedTourID );
		}

		/// <summary>
		/// Prints the tour report for the selected tour. Mode 9 prints a summary instead and stops
		/// there. With AusdruckAdrNachLand set to 1, a country dialog runs first and its ISO3 code
		/// is passed to the report; otherwise an empty code is passed.
		/// </summary>
		private void OnTourBerichtDrucken(object sender, EventArgs e)
		{
			String strDrucker							= WkSessionData.Instance.INI_System.GetString("Drucken", "Drucker", "");
			byte[] recv									= new byte[50000];
			int recvLen									= 0;
			String druckDatei							= "";
			CStringArray arZeilen						= new CStringArray();

			if( m_iGasRueckerfassung == 9 ) 		//Fuer DirektVKSt Summary Ausdruck
			{
				recvLen									= PrabordPrinterUtils.DRUCK_Summary(arZeilen, recv, m_SelectedTourID);

				druckDatei								= WkEnvironment.Instance.GetApplicationDir() + cwkl.NOWKT("SummaryAusdruck.txt");
				PrabordPrinterHandler.PrintPage(this, strDrucker, arZeilen, recvLen, druckDatei);
				return;
			}


			if( WkSessionData.Instance.INI_Ablauf.GetInt ("Drucken", "AusdruckAdrNachLand", 0) == 1)
			{
				// The report is printed only on OK, but the country dialog returns to this page in
				// either case.
				CAuswahlLandISO3.ShowDialog(m_GrafikAdapter, this, "TourKopfPrn").DoModalNotBlocking((s,r) =>
				{
					if(r.Status == WkModalDlgResult.OK)
					{
						String strLandISO3 = ((CAuswahlLandISO3)s).m_strLandISO3;

						recvLen = PrabordPrinterUtils.DRUCK_TourBericht(arZeilen, recv, m_SelectedTourID, strLandISO3, true);
						druckDatei = WkEnvironment.Instance.GetApplicationDir() + cwkl.NOWKT("TourBerichtAusdruck.txt");
						PrabordPrinterHandler.PrintPage(this, strDrucker, arZeilen, recvLen, druckDatei);
					}
					s.ReturnToParent(true);
				});
			}
			else
			{
				recvLen									= PrabordPrinterUtils.DRUCK_TourBericht(arZeilen, recv, m_SelectedTourID, "", true );
				druckDatei								= WkEnvironment.Instance.GetApplicationDir() + cwkl.NOWKT("TourBerichtAusdruck.txt");
				PrabordPrinterHandler.PrintPage(this, strDrucker, arZeilen, recvLen, druckDatei);
			}
		}

		/// <summary>
		/// Vehicle change during a running tour. After a confirmed mileage entry it stores the
		/// mileage, reports the old trailer, clears the trailer, deletes the tour's trailer
		/// assignment and goes back to the main dialog.
		/// </summary>
		private void OnFahrzeugWechsel(object sender, EventArgs e)
		{
			CKilometerBearb.ShowPage(m_GrafikAdapter, this, false, 0).DoModalNotBlocking((s,r) =>
				{
					CKilometerBearb kilometerBearb	= (CKilometerBearb)s;
					bool bKmachen					= ((CKilometerBearb)s).bOk;
					if( r.Status == WkModalDlgResult.CANCEL || !bKmachen )
					{
						s.ReturnToParent(true);
						return;
					}
					TourenUtils.SetKmManuell(kilometerBearb.dKmStandManuell);

					// WriteSatzart190 runs before the trailer is cleared, so the record carries
					// the trailer being removed.
					PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart190(CBcSetup.Instance.m_strTrailer, kilometerBearb.dKmStandManuell, "", 0);

					CBcSetup.Instance.m_strTrailer		= "";
					CBcSetup.Instance.WriteSetup(cwkl.NOWKT("SETUP_HAENGER = ''"));
					TourenUtils.DeleteTourFazTrailer(CBcSetup.Instance.m_strTourID, 1);


					// FahrerAbmeldenAutomatik is called with false here, whereas discarding a tour
					// calls it with true.
					TourenUtils.FahrerAbmeldenAutomatik(false);

					ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
				});
		}

		/// <summary>
		/// Asks for confirmation, then aborts the selected tour through TourenUtils.TourAbbrechen.
		/// A false result shows a not-found error and keeps the page open.
		/// </summary>
		private void OnTourAbbrechen(object sender, EventArgs e)
		{
			bool showKmEingabe	= false;
			if( !string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID) )
				showKmEingabe	= (CBcSetup.Instance.m_iTourStatus == 2);

			ShowQuestion(LNG.DE(WKT_Soll_diese_Tour__0__endgueltig_abgebrochen_werden_, m_SelectedTourID), new EventHandler((s1, e1) =>
			{
				if( !TourenUtils.TourAbbrechen(m_SelectedTourID) )
				{
					ShowError(LNG.DE(WKT_Tour_nicht_gefunden) + cwkl.CR + LNG.DE(WKT_Die_Tournummer_0__wurde_in_die_Datenbank_nicht_gefunden, m_SelectedTourID));
					return;
				}

				// The timer is stopped here because the page is left without Dispose being called.
				if( null != m_Timer )
				{
					m_Timer.Cancel();
					m_Timer = null;
				}

				// In Fremdfahrer mode the main dialog's ExitFremdTourabschluss takes over;
				// otherwise the page returns to its parent.
				if( AppModus.IstFremdfahrer() )
					WkSessionData.Instance.m_PrabordDlg.ExitFremdTourabschluss();
				else
					ReturnToParent(true);
			}),
			new EventHandler((s2, e2) => {  }));
		}

		/// <summary>
		/// After confirmation: stops the clock, writes a 100 record with code 7 and the current
		/// role, deletes the tour, clears the tour and position ids in memory and in the setup,
		/// resets the global tour status to 0 and returns to the main dialog. The record is written
		/// before DeleteTour, while the tour still exists.
		/// </summary>
		private void OnTourVerwerfen(object sender, EventArgs e)
		{
			ShowQuestion(LNG.DE(WKT_Soll_die_ausgewaehlte_Tour_endgueltig_abgebrochen_werden_), new EventHandler((s1, e1) =>
			{
				if( null != m_Timer )
				{
					m_Timer.Cancel();
					m_Timer = null;
				}

				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(7, m_SelectedTourID, CBcSetup.Instance.m_iRolle);

				// Touren aus DB loeschen
				TourenUtils.DeleteTour(m_SelectedTourID);

				// Setup anpassen
				CBcSetup.Instance.m_strTourID					= "";
				CBcSetup.Instance.m_strTourPosID				= "";
				CBcSetup.Instance.WriteSetup(cwkl.NOWKT("SETUP_TOUR_ID = '', SETUP_TOUR_POS_ID = '', SETUP_LAST_DONE_TOUR_POS_ID = ''"));

				CBcSetup.Instance.m_iTourStatus					= 0;

				PrabordDB.Instance.m_Nachrichtenverarbeitung.AktualisiereZieladresseNurText();
				TourenUtils.FahrerAbmeldenAutomatik(true);

				ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
			}),
			new EventHandler((s2, e2) => {  }));
		}

		/// <summary>
		/// Entry point of the accept chain: system time check, pending software update, the mode-11
		/// login requirement, then TourAkzeptierenWeiter. Each gate returns early and leaves the
		/// tour unaccepted.
		/// </summary>
		private void OnClickTourAccept(object sender, EventArgs args)
		{
			WkEnvironment.Instance.Logger.log(cwkl.NOWKT("OnClickTourAccept ") + m_SelectedTourID);

			if( !MobileMain.CheckSysTime() )
				return;

			string		updateDir;
			string		updateVersion;
			// A pending update blocks accepting; the info box starts PerformUpdate when it is
			// confirmed.
			if(PrabordUpdate.UpdateAvailable(out updateDir, out updateVersion))
			{
				WkEnvironment.Instance.Logger.log(cwkl.NOWKT("UpdateAvailable updateDir = ") + updateDir + cwkl.NOWKT("  updateVersion = ")+updateVersion);
				ShowInformation(LNG.DE(WKT_Touraufruf_nicht_moeglich) + cwkl.CR +
					LNG.DE(WKT_Eine_SW_Aktualisierung_ist_notwendig_Weiter__Zur_Aenderung_des_Setups__w_hlen_) + cwkl.COLONBL + updateVersion+ cwkl.CR +
					LNG.DE(WKT_w_hlen_Sie__OK__um_die_Aenderung_zu_starten), new EventHandler((s1, e1) =>
					{
						PrabordUpdate.PerformUpdate(updateDir, this.m_GrafikAdapter, false);
					})
					);
				return;
			}

			// Mode 11 first marks the globally active tour as unprocessed and clears the global
			// id. Without a logged-in driver it asks for login. The login button restores the
			// global id from TOUR_ID, marks that tour accepted and opens the login dialog; the
			// accept chain does not continue from here in that case.
			if( m_iGasRueckerfassung == 11 )
			{
				TourenUtils.UpdateTourStat(TourStatus.eNICHT_BEARBEITET, CBcSetup.Instance.m_strTourID);
				CBcSetup.Instance.m_strTourID					= "";
				if( string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer) )
				{
					ShowMessageBoxFehler(LNG.DE(WKT_Ressource_UEBERSCHRIFT), LNG.DE(WKT_Bitte_anmelden), LNG.DE(WKT_Anmelden),
						new EventHandler((s, r) =>
						{
							CBcSetup.Instance.m_strTourID	= m_mapValues[cwkl.NOWKT("TOUR_ID")];
							TourenUtils.UpdateTourStat(TourStatus.eAKZEPTIERT, CBcSetup.Instance.m_strTourID);
							CAnmeldung.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking((s2, r2) =>
							{
								s2.ReturnToParent(true);
							});
						}),
						LNG.DE(WKT_Schenken_Sie_dieser_Meldung_keine_Beachtung),
						NullEventHandler
						);
					return;
				}
			}

			TourAkzeptierenWeiter(sender, args);
		}



		private void TourAkzeptierenWeiter(object sender, EventArgs args)
		{
			// Modes 8 and 9 log the driver out automatically before the tour is accepted.
			if( (m_iGasRueckerfassung == 8 )
				 || ( m_iGasRueckerfassung == 9 ) )
				TourenUtils.FahrerAbmeldenAutomatik(true);

			string		strTempTourId		= m_SelectedTourID;
			// The status is updated in the database and in the shared map together, so that
			// RefreshDialog and OnTourAktivieren see the accepted tour.
			TourenUtils.UpdateTourStat(TourStatus.eAKZEPTIERT, strTempTourId);
			m_mapValues[cwkl.NOWKT("TOUR_STATUS")]		= TourStatus.eAKZEPTIERT.ToString();
			// For four Firma values an empty vehicle slot is filled from TOUR_FAZ_NUMMER of the
			// tour header; a vehicle that is already set is kept.
			if( (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", cwkl.NOWKT("VALRALIX"))	== cwkl.NOWKT("SOLVONOR"))
				||	(WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", cwkl.NOWKT("VALRALIX"))	== cwkl.NOWKT("LANRIRIO"))
				||	(WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", cwkl.NOWKT("VALRALIX"))	== cwkl.NOWKT("DALMEDOR"))
				||	(WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", cwkl.NOWKT("VALRALIX"))	== cwkl.NOWKT("CALMEVIA")) )
			{
				if( string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrzeug) )
				{
					string	sql2				= string.Format(cwkl.NOWKT("SELECT TOUR_STATUS,TOUR_FAZ_KENNZEICHEN,TOUR_FAZ_NUMMER FROM Tourkopf WHERE TOUR_ID = '{0}'"), SqlText(strTempTourId) );

					var cursor					= new CDbCursorSql();
					cursor.Open(sql2);
					if( cursor.MoveFirst() )
						CBcSetup.Instance.m_strFahrzeug = cursor.GetString(cwkl.NOWKT("TOUR_FAZ_NUMMER"));
				}
			}

			// Tour AcceptFlag setzen.
			PrabordDB.Instance.m_Nachrichtenverarbeitung.SetTourAttachmentStatus(strTempTourId, 1);



			// A mode-9 tour without positions first gets one through LeereTourFuellen. Either way
			// the chain ends in TourAkzeptierenAbschliessen, unless that capture dialog is
			// cancelled.
			if( ( m_iGasRueckerfassung == 9 ) && (TourenUtils.GetAnzTourPositionen(strTempTourId) == 0) )
			{
				LeereTourFuellen(sender, args);
			}
			else
			{
				TourAkzeptierenAbschliessen(sender, args);
			}
		}




		/// <summary>
		/// Makes the selected tour globally active with a placeholder position id built from the
		/// tour id plus "/xxx", then lets the driver capture a position. Cancel reverts the tour to
		/// unprocessed in the database and the map and clears both global ids. OK clears the
		/// placeholder and finishes accepting.
		/// </summary>
		private void LeereTourFuellen(object sender, EventArgs args)
		{
			CBcSetup.Instance.m_strTourID					= m_SelectedTourID;
			CBcSetup.Instance.m_strTourPosID				= m_SelectedTourID + cwkl.NOWKT("/xxx");

			int auswahlQuelleKunde					= (int) EAuswahlQuelleKunde.BehaelterPlatznr;
			// Tourposition erfassen
			CAuswahlQuelleKunde.ShowDialog(m_GrafikAdapter, this, auswahlQuelleKunde).DoModalNotBlocking((s,r)=>
																							{
				if( r.Status == WkModalDlgResult.CANCEL )
				{
					TourenUtils.UpdateTourStat(TourStatus.eNICHT_BEARBEITET, m_SelectedTourID);
					m_mapValues[cwkl.NOWKT("TOUR_STATUS")]	= TourStatus.eNICHT_BEARBEITET.ToString();
					CBcSetup.Instance.m_strTourID = "";
					CBcSetup.Instance.m_strTourPosID = "";
					s.ReturnToParent(true);
					return;
				}
				else
				if( r.Status == WkModalDlgResult.OK )
				{
					CBcSetup.Instance.m_strTourPosID = "";
					TourAkzeptierenAbschliessen(sender, args);
				} } );
		}

		/// <summary>
		/// Final accept step: for one Firma value sets the mileage to 1, writes a 110 record for
		/// the selected tour, rebuilds the page and, with auto-activation, continues with
		/// OnTourAktivieren.
		/// </summary>
		private void TourAkzeptierenAbschliessen(object sender, EventArgs args)
		{
			// für kmStart (Datensatz 110) wird 1 geschrieben
			if( WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", cwkl.NOWKT("VALRALIX")) == cwkl.NOWKT("RENVIVO"))
			{
				double	dKmStand		= 1;
				TourenUtils.SetLaufendeKm(dKmStand);
				TourenUtils.SetKmManuell(dKmStand);
				// m_dLetzteLaufendeKM is set from m_dLaufendeKM after a start mileage is written;
				// the same step follows every start mileage in this class.
				ThreadData.Instance.m_dLetzteLaufendeKM	= ThreadData.Instance.m_dLaufendeKM;
			}
			// Schreibe Datensatz 110
			PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart110(m_SelectedTourID, 0, 0, 0, "", 0, 0);

			RefreshDialog();

			// Activation runs after the page has been rebuilt.
			if( m_bTourAkzeptierenAutoAktivieren )
				OnTourAktivieren(sender, args);
		}

		/// <summary>
		/// Late activation step: selects the first target and goes back to the main dialog if that
		/// fails. A tour in the aborted state is marked as resumed.
		/// </summary>
		private void OnAutomatikErstesZielAktivieren(double dKmStandManuell, double dMautManuell)
		{
			if( !TourenUtils.SetNextTarget(true, true, null) )
			{
				ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
				return;
			}

			if( TourenUtils.GetTourStat(CBcSetup.Instance.m_strTourID) == TourStatus.eABGEBROCHEN )
				TourenUtils.UpdateTourStat(TourStatus.eWIEDER_AUFGENOMMEN, CBcSetup.Instance.m_strTourID);

			// For one Firma value, the two entries LOGIN and START are written through
			// CUnterschriftBerg.EintragRueckmeldeDateiBerg.
			if( WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", cwkl.NOWKT("VALRALIX"))	== cwkl.NOWKT("BERG") )
			{
				CUnterschriftBerg.EintragRueckmeldeDateiBerg(cwkl.NOWKT("LOGIN"));
				CUnterschriftBerg.EintragRueckmeldeDateiBerg(cwkl.NOWKT("START"));
			}


			string strKmStandAendern	= WkSessionData.Instance.INI_Ablauf.GetString("Tour-/Tourpositionsmerkmale", "KmStandAendernBeiTour", "0");
			// KmStandAendernBeiTour "5" skips the automatic mileage update; "2" and "3" ask for
			// the mileage first, unless the Firma setting is RENVIVO.
			if( strKmStandAendern != cwkl.NOWKT("5") )
				TourenUtils.AktualisiereKmStand(true);

			if( WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", cwkl.NOWKT("VALRALIX"))	!= cwkl.NOWKT("RENVIVO") )
			{
				if(		(strKmStandAendern == cwkl.NOWKT("2"))
					||	(strKmStandAendern == cwkl.NOWKT("3")) )
				{
					// The entered mileage becomes the running, manual and tour-start mileage, and
					// the toll value is taken over before the chain continues with the tank level.
					// Cancel returns to this page and ends the chain.
					CKilometerBearb.ShowPage(m_GrafikAdapter, this, false, 0).DoModalNotBlocking((s,r) =>
																					{
						CKilometerBearb kilometerBearb = (CKilometerBearb)s;
						bool bKmachen				= ((CKilometerBearb)s).bOk;
						if( r.Status == WkModalDlgResult.CANCEL || !bKmachen )
						{
							s.ReturnToParent(true);
							return;
						}
						dKmStandManuell			= kilometerBearb.dKmStandManuell;
						TourenUtils.SetLaufendeKm(dKmStandManuell);
						TourenUtils.SetKmManuell(dKmStandManuell);
						ThreadData.Instance.m_dLetzteLaufendeKM	= ThreadData.Instance.m_dLaufendeKM;

						CTourBewegungsDaten.Instance.SetKilomterstandBeiTourStart(
							CBcSetup.Instance.m_strTourID, dKmStandManuell);

						dMautManuell			= kilometerBearb.dMautManuell;

						OnEingabeTankfuellstand(dKmStandManuell, dMautManuell);
					});
					return;
				}
			}
			// Without a mileage dialog the values passed in are forwarded unchanged.
			OnEingabeTankfuellstand(dKmStandManuell, dMautManuell);

		}

		/// <summary>
		/// Modes 8 and 11 need the tank level at tour start before activation continues; other
		/// modes continue with 0.
		/// </summary>
		private void OnEingabeTankfuellstand(double dKmStandManuell, double dMautManuell)
		{
			long lTankfuellstand		= 0;

			// Touren mit Tankfuellung müssen Tankfuellstand registrieren
			if(	(m_iGasRueckerfassung == 8) || (m_iGasRueckerfassung == 11) )
			{
				CTankfuellstand.ShowDialog(m_GrafikAdapter, this, E_TANKFUELLSTAND.FACTORY_INIT).DoModalNotBlocking((s,r)=>
																							{
					if( r.Status == WkModalDlgResult.CANCEL )
					{
						s.ReturnToParent(true);
						return;
					}
					CTankfuellstand dlg		= (CTankfuellstand)s;
					if( r.Status == WkModalDlgResult.OK )
					{
						lTankfuellstand		= dlg.m_iTankfuellstand;
						CTourBewegungsDaten.Instance.SetTankFuellstandTourStart(
							CBcSetup.Instance.m_strTourID, (Int32) lTankfuellstand);
						// A 110 record with the tank level and "XENR=" is written when the tour
						// has no sources, or when the first position that is not the start
						// warehouse has a customer kind other than "Q". The search stops before
						// the last list entry, so with a single position no candidate is found and
						// no record is written.
						if( TourenUtils.GetAnzTourQuellen(CBcSetup.Instance.m_strTourID, false) == 0)
						{
							PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart110(CBcSetup.Instance.m_strTourID, lTankfuellstand, 0, 0, "XENR=", 0, 0);
						}
						else
						{
							// alle Positionen der Tour holen
							CStringArray tourPosListe				= new CStringArray();
							TourenUtils.GetTourPositionenZurTour(CBcSetup.Instance.m_strTourID, tourPosListe);
							int iPosAnz	= tourPosListe.GetCount();
							string tourPosID = "";
							// erste Position, die nicht das Startlager ist
							for( int ix = 0; ix < (iPosAnz - 1); ++ix )
							{
								string partID	= tourPosListe.GetAt(ix);
								if( !TourenUtils.IstStartLager(partID) )
								{
									tourPosID	= partID;
									break;
								}
							}

							if( !string.IsNullOrEmpty(tourPosID) &&
								( cwkl.NOWKT("Q") != TourenUtils.GetTourPosKdArt(tourPosID, CBcSetup.Instance.m_strTourID).Trim().ToUpper()) )
							{
								PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart110(CBcSetup.Instance.m_strTourID, lTankfuellstand, 0, 0, "XENR=", 0, 0);
							}
						}

						// The chain continues only on OK.
						OnZielAktivierenWeiter(lTankfuellstand, dKmStandManuell, dMautManuell);
					}
				});
			}
			else
			{
				OnZielAktivierenWeiter(lTankfuellstand, dKmStandManuell, dMautManuell);
			}
		}

		/// <summary>
		/// Handles the LadevorgangKurz values "3" and "4". When the current position is the start
		/// warehouse and Lagerfunktionen is 0, the position is marked begun and a 120 record is
		/// written further down, with temperatures when they are taken.
		/// </summary>
		private void OnZielAktivierenWeiter(long lTankfuellstand, double dKmStandManuell, double dMautManuell)
		{
			bool			bWriteSA120		= false;
			string			strLadeVorAnkunft = WkSessionData.Instance.INI_Ablauf.GetString("Tour-/Tourpositionsmerkmale", "LadevorgangKurz", "0");
			if( (strLadeVorAnkunft == cwkl.NOWKT("3")) || (strLadeVorAnkunft == cwkl.NOWKT("4")) )
			{
				if( TourenUtils.IstStartLager(CBcSetup.Instance.m_strTourPosID) )
				{
					if( WkSessionData.Instance.INI_Ablauf.GetInt("Tour-/Tourpositionsmerkmale", "Lagerfunktionen", 0) == 0 )
					{
						TourenUtils.UpdateTourPosStat(TourposStatus.Begonnen);
						bWriteSA120				= true;
					}
				}
			}

			// StillZeit oder StartLagerzeit zurueck auf default
			int nAktionNr							= CBcSetup.Instance.m_nAnkunftDefault;
			// With global tour status 2, LadevorgangKurz "3" and the start warehouse, the activity
			// becomes the AKTION_STARTLAGER setting (default "1") instead of m_nAnkunftDefault; an
			// empty setting keeps the default. The activity is stored in ThreadData and in the
			// setup, and an activity change is scheduled.
			if( (CBcSetup.Instance.m_iTourStatus == 2) && (strLadeVorAnkunft == cwkl.NOWKT("3"))
				 && TourenUtils.IstStartLager(CBcSetup.Instance.m_strTourPosID) )
			{
				String starlagerAktion				= WkSessionData.Instance.INI_Ablauf.GetString("Aktionen", cwkl.NOWKT("AKTION_STARTLAGER"), "1");
				if( !string.IsNullOrEmpty(starlagerAktion) )
					nAktionNr						= WkUtil.ToInt(starlagerAktion);
				ThreadData.Instance.m_nCurActivity	= nAktionNr;

				String strWhere						= string.Format(cwkl.NOWKT("SETUP_AKTION = {0}"),	nAktionNr);
				CBcSetup.Instance.WriteSetup(strWhere);
				IWkActivityChanged nEvent			= null;
				WkScheduler<IWkActivityChanged>.Instance.ScheduleData(nEvent);
			}

			bool bQueryTemperatur					= false;
			bool bNeueTourSichtbarkeit				= true;
			WkSessionData.Instance.m_PrabordDlg.AktualisiereZielAdresseText();
			// For values "3" and "4", a current position other than the start warehouse leaves the
			// new-tour indicator alone. At the start warehouse, TemperaturErfassung "1" turns the
			// temperature query on.
			if( (strLadeVorAnkunft == cwkl.NOWKT("3")) || (strLadeVorAnkunft == cwkl.NOWKT("4")) )
			{
				if( TourenUtils.IstStartLager(CBcSetup.Instance.m_strTourPosID) )
				{
					// Temperaturerfassung wird nur beim Startlager durchgefuehrt
					if( WkSessionData.Instance.INI_Ablauf.GetString("Gas-/Gefahr- u. Kühltransport",
						"TemperaturErfassung","0")
							== "1" )
					{
						bQueryTemperatur				= true;
					}
				}
				else
				{
					bNeueTourSichtbarkeit			= false;
				}
			}

			// The new-tour indicator is hidden only when the setup's new-event signal is set.
			if( bNeueTourSichtbarkeit && CBcSetup.Instance.m_bSignalNeuesEreignis )
				WkSessionData.Instance.m_PrabordDlg.SetNeueTourSichbarkeit(false);

			if( bQueryTemperatur )
			{
				bool	bQueryKT				= true;
				bool	bQueryFD				= true;
				// Both temperatures are asked for by default. For one Firma value
				// TemperaturEingabe_FD_TK decides, and if neither temperature is wanted the dialog
				// is skipped.
				if( WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", cwkl.NOWKT("VALRALIX")) == cwkl.NOWKT("VELRONIX") )
				{	// lese INI-Ablauf, ob TK oder VT gefragt
					TourenUtils.TemperaturEingabe_FD_TK( out bQueryFD, out bQueryKT);
				}

				// wenn keine Temperatur TK und VT gefragt wird -> keine Eingabe
				if( bQueryKT || bQueryFD )
				{
					CTemperaturErfassung.ShowDialog(m_GrafikAdapter, this, bQueryKT, bQueryFD).DoModalNotBlocking((s,r1) =>
																											{
						// -999 is passed for a temperature that was not taken, both when the
						// dialog is not confirmed and when no dialog is shown.
						int parN_TK_Grad					= -999;
						int parN_FD_Grad					= -999;
						if( r1.Status== WkModalDlgResult.OK )
						{
							parN_TK_Grad					= ((CTemperaturErfassung)s).m_iTKGrad;
							parN_FD_Grad					= ((CTemperaturErfassung)s).m_iFDGrad;
						}
						if( bWriteSA120 )
						{
							PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID,
								CBcSetup.Instance.m_strTourPosID, "", "", false, 0, dKmStandManuell, parN_TK_Grad, parN_FD_Grad);
						}
						TDN_Erfassen(lTankfuellstand, dKmStandManuell, dMautManuell);
					} );
					return;
				}
			}

			if( bWriteSA120 )
			{
				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID,
					CBcSetup.Instance.m_strTourPosID, "", "", false, 0, dKmStandManuell, -999, -999);
			}
			TDN_Erfassen(lTankfuellstand, dKmStandManuell, dMautManuell);
		}

		/// <summary>
		/// Mode 8 with a TDNNummer setting other than "0" asks for a transport document number.
		/// This happens only when the first position that is not the start warehouse exists and is
		/// not of kind "Q", found by the same search as in OnEingabeTankfuellstand. Cancel returns
		/// to this page; OK finishes activation.
		/// </summary>
		private void TDN_Erfassen(long lTankfuellstand, double dKmStandManuell, double dMautManuell)
		{
			if( (m_iGasRueckerfassung == 8) &&
				((WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Gas-/Gefahr- u. Kühltransport", "TDNNummer", 2, 0, "0")) != "0") )
			{
				CStringArray	 tourPosListe= new CStringArray();
				TourenUtils.GetTourPositionenZurTour(CBcSetup.Instance.m_strTourID, tourPosListe);
				int iPosAnz					= tourPosListe.GetCount();
				string tourPosID			= "";
				// erste Position, die nicht das Startlager ist
				for( int ix = 0; ix < (iPosAnz - 1); ++ix )
				{
					string partID			= tourPosListe.GetAt(ix);
					if( !TourenUtils.IstStartLager(partID) )
					{
						tourPosID			= partID;
						break;
					}
				}

				if( !string.IsNullOrEmpty(tourPosID) &&
					( cwkl.NOWKT("Q") != TourenUtils.GetTourPosKdArt(tourPosID, CBcSetup.Instance.m_strTourID).Trim().ToUpper()) )
				{
					CTransportdokumentNrErfassen.ShowDialog( m_GrafikAdapter, this ).DoModalNotBlocking((s,r)=>

					{
						m_GrafikAdapter.GetKbdManager().HideSoftKbd();

						if( r.Status == WkModalDlgResult.CANCEL )
						{
							s.ReturnToParent(true);
							return;
						}
						if( r.Status == WkModalDlgResult.OK )
							OnZielAktivierenFertigstellen(lTankfuellstand, dKmStandManuell, dMautManuell);
					});
					return;
				}
			}
			OnZielAktivierenFertigstellen(lTankfuellstand, dKmStandManuell, dMautManuell);
		}

		/// <summary>
		/// Last activation step. Here any LadevorgangKurz value starting with "3" counts, while
		/// OnZielAktivierenWeiter compares for exactly "3". Value "4" runs
		/// CAktionenZiel.TourposAutomatic and then falls through to geofencing and the main dialog.
		/// A "3" value at the start warehouse shows the departure confirmation and then opens the
		/// position actions instead.
		/// </summary>
		private void OnZielAktivierenFertigstellen(long lTankfuellstand, double dKmStandManuell, double dMautManuell)
		{
			string			strLadeVorAnkunft		= WkSessionData.Instance.INI_Ablauf.GetString("Tour-/Tourpositionsmerkmale", "LadevorgangKurz", "0", 0);
			if( strLadeVorAnkunft.StartsWith(cwkl.NOWKT("3")) || (strLadeVorAnkunft == cwkl.NOWKT("4")) )
			{
				if( strLadeVorAnkunft == cwkl.NOWKT("4") )
					CAktionenZiel.TourposAutomatic();
				else
				if( TourenUtils.IstStartLager(CBcSetup.Instance.m_strTourPosID) )
				{
					CAbfahrtBestaetigen.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking((s,r)=>
					{
						CAktionenZiel aktionen= new CAktionenZiel(m_GrafikAdapter, this, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, true, 3 );
					});
					return;
				}
			}
			TourenUtils.SetGeofencingFromTourPos();
			ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
		}

		/// <summary>
		/// Activate button handler and head of the activation chain. It checks resources, driver
		/// permission, start date, status and positions, prepares the global setup, handles driver
		/// login, writes the tour start and continues through TourAktivieren_Weiter.
		/// </summary>
		private void OnTourAktivieren(object sender, EventArgs args)
		{
			// Für Aufträge aus Nachrichten sind gestellte Ressourcen zwingend
			if( m_iGasRueckerfassung == 10 )
			{
				// Mode 10 requires a provided resource. A tour vehicle marked "1" is enough.
				// Otherwise the two error branches together reject every case where
				// bTrailerGestellt (trailer record marked "0") is false, and both show the same
				// message.
				bool bFahrzeugGestellt	= false;
				bool bTrailerGestellt	= false;
				bool bFahrzeugGezogen	= false;

				FAHRZEUG_DATEN fahrzeug					= new FAHRZEUG_DATEN();
				if( TourenUtils.GetFahrzeugDaten(m_aDBTourFazTrailerDaten.strFazNummer, fahrzeug) && ( fahrzeug.strGestellFahrzeug == "1" ) )
					bFahrzeugGestellt					= true;
				if( !bFahrzeugGestellt )
				{
					TRAILER_DATEN trailer				= new TRAILER_DATEN();
					if( TourenUtils.GetTrailerDaten(m_aDBTourFazTrailerDaten.strTrailerNummer, trailer) && ( trailer.strGestellFahrzeug == "0" ) )
						bTrailerGestellt				= true;
					if( TourenUtils.GetFahrzeugDaten(m_aDBTourFazTrailerDaten.strFazNummer, fahrzeug) && ( fahrzeug.strGestellFahrzeug == "0" ) )
						bFahrzeugGezogen				= true;
					if( bFahrzeugGezogen && !bTrailerGestellt )
					{
						ShowError(LNG.DE(WKT_Es_muss_ein_gestelltes_Fahrzeug_verwendet_werden));
						return;
					}
					if( !bTrailerGestellt && !bFahrzeugGezogen )
					{
						ShowError(LNG.DE(WKT_Es_muss_ein_gestelltes_Fahrzeug_verwendet_werden));
						return;
					}
				}
			}

			// In mode 11 the logged-in driver must be permitted for the tour's product.
			if( (m_iGasRueckerfassung == 11) && !TourenUtils.PruefeBerechtigungFahrerProdukt(m_SelectedTourID, CBcSetup.Instance.m_strFahrer) )
			{
				ShowError(LNG.DE(WKT_Fahrer_fuer_Produkt_nicht_berechtigt));
				return;
			}

			if( null != WkSessionData.Instance.m_PrabordDlg )
				WkSessionData.Instance.m_PrabordDlg.m_htmlPosY				= 0;

			// Finds the earliest planned begin of all active tours with a status up to accepted.
			// When FahrerPrüfungTourannahme is 1, the query is limited to the logged-in driver
			// and/or co-driver.
			var zielDatum								= new COleDateTime();
			var dbTourkopf								= new CDbCursorSql();
			string sqlStr								= cwkl.NOWKT("SELECT MIN(TOUR_TOURBEGIN_PLAN) AS DATUM") +
			cwkl.NOWKT(" FROM Tourkopf") +
			cwkl.NOWKT(" WHERE TOUR_AKTIV = 1") +
			cwkl.NOWKT(" AND TOUR_STATUS <= ") + TourStatus.eAKZEPTIERT.ToString();
			var  firma									= WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", cwkl.NOWKT("VALRALIX"));

			if( WkSessionData.Instance.INI_Ablauf.GetInt("Fahreranmeldung", "FahrerPrüfungTourannahme", 0) == 1 )
			{
				string strFahrerBeifahrer				= "";
				if( !string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer) && !string.IsNullOrEmpty(CBcSetup.Instance.m_strBeifahrer) )
				{
					strFahrerBeifahrer					= string.Format(cwkl.NOWKT(" AND (TOUR_FAHRER_NR = '{0}' OR TOUR_FAHRER_NR = '{1}')"),
															SqlText(CBcSetup.Instance.m_strFahrer), SqlText(CBcSetup.Instance.m_strBeifahrer));
				}
				else if( !string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer) )
				{
					strFahrerBeifahrer					= string.Format(cwkl.NOWKT(" AND TOUR_FAHRER_NR = '{0}'"), SqlText(CBcSetup.Instance.m_strFahrer));
				}
				else if( !string.IsNullOrEmpty(CBcSetup.Instance.m_strBeifahrer) )
				{
					strFahrerBeifahrer					= string.Format(cwkl.NOWKT(" AND TOUR_FAHRER_NR = '{0}'"), SqlText(CBcSetup.Instance.m_strBeifahrer));
				}

				sqlStr									+= strFahrerBeifahrer;
			}
			dbTourkopf.Open(sqlStr);
			if( dbTourkopf.MoveFirst() )
				zielDatum							= dbTourkopf.GetDateTime(cwkl.NOWKT("DATUM"));

			// Unless TourenUebersichtAlle is 2, and when the earliest date passes
			// COleDateTime.IsValid, a tour whose TourBeginnPlan text differs from that date
			// formatted as "dd.MM.yy HH:mm" is refused; "01.01.01 00:00" is exempt. With request
			// mode "5" the refused tour is also reset to unprocessed.
			if( (WkSessionData.Instance.INI_Ablauf.GetInt	("Tour-/Tourpositionsmerkmale"	, "TourenUebersichtAlle",0) != 2)
				&& (COleDateTime.IsValid(zielDatum, WkUtil.DATETIME_2002)) )
			{
				String strTourDatum = m_mapValues[cwkl.NOWKT("TourBeginnPlan")];
				if( strTourDatum != cwkl.NOWKT("01.01.01 00:00") && strTourDatum != zielDatum.ToString(cwkl.NOWKT("dd.MM.yy HH:mm")) )
				{
					if( TourenUtils.GetIniValueTourenAnfordern() == cwkl.NOWKT("5") )
					{
						CBcSetup.Instance.m_strTourID   = "";
						CBcSetup.Instance.m_strTourPosID= "";
						m_mapValues[cwkl.NOWKT("TOUR_STATUS")]		= TourStatus.eNICHT_BEARBEITET.ToString();
						TourenUtils.UpdateTourStat(TourStatus.eNICHT_BEARBEITET, m_mapValues[cwkl.NOWKT("TOUR_ID")]);
					}

					String msg1						= LNG.DE(WKT_Diese_Tour_kann_erst_am__0__gestartet_werden);
					ShowMessageBoxFehler(LNG.DE(WKT_Tourfehler), msg1, LNG.DE(WKT_OK), null);
					return;
				}
			}
			// Without auto-activation only an accepted tour goes on; any other status ends the
			// click without a message.
			if( !m_bTourAkzeptierenAutoAktivieren && (m_mapValues[cwkl.NOWKT("TOUR_STATUS")] != TourStatus.eAKZEPTIERT.ToString()) )
				return;

			// A tour without positions is refused unless the request mode is "5". The message is
			// formatted with the tour id and the tour designation.
			if( (TourenUtils.GetAnzTourPositionen(m_mapValues[cwkl.NOWKT("TOUR_ID")]) == 0)
				&& (TourenUtils.GetIniValueTourenAnfordern() != cwkl.NOWKT("5")) )
			{
				String strMsgFormat			= LNG.DE(WKT_Die_Tour_kann_nicht_verwendet_werden_) + cwkl.CR;
				String strKeinePosition		= LNG.DE(WKT_Es_ist_keine_Tourposition_vorhanden_);
				String strMsgTour			= string.Format(strMsgFormat, m_mapValues[cwkl.NOWKT("TOUR_ID")], m_mapValues[cwkl.NOWKT("TourBezeichnung")]);
				strMsgFormat				= string.Format(cwkl.NOWKT("{0}{1}"), strMsgTour, strKeinePosition);
				ShowMessageBoxFehler( LNG.DE(WKT_Tourfehler), strMsgFormat, LNG.DE(WKT_OK) );
				return;
			}

			// fuer kmStart wird 1 geschrieben
			if( WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", cwkl.NOWKT("VALRALIX")) == cwkl.NOWKT("RENVIVO"))
			{
				double	dKmStand					= 1;
				TourenUtils.SetLaufendeKm(dKmStand);
				TourenUtils.SetKmManuell(dKmStand);
				ThreadData.Instance.m_dLetzteLaufendeKM	= ThreadData.Instance.m_dLaufendeKM;
			}

			// With auto-activation, a tour that is not yet accepted is accepted here, in the
			// database, in the map and with a 110 record.
			if(m_bTourAkzeptierenAutoAktivieren && (m_mapValues[cwkl.NOWKT("TOUR_STATUS")] != TourStatus.eAKZEPTIERT.ToString() ) )
			{
				TourenUtils.UpdateTourStat(TourStatus.eAKZEPTIERT, m_SelectedTourID);
				m_mapValues[cwkl.NOWKT("TOUR_STATUS")]			= TourStatus.eAKZEPTIERT.ToString();

				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart110(m_mapValues[cwkl.NOWKT("TOUR_ID")], 0, 0, 0, "", 0, 0);
			}

			// In modes 8, 9 and 10 with FahrerauswahlTourannahme 1, the driver is cleared, so the
			// login check further down always finds no driver.
			if( (m_iGasRueckerfassung == 8) || (m_iGasRueckerfassung == 9) ||
				(m_iGasRueckerfassung == 10) )
			{
				if( WkSessionData.Instance.INI_Ablauf.GetInt("Fahreranmeldung", "FahrerauswahlTourannahme", 0) == 1 )
				{	// Fahrer-Daten löschen
					CBcSetup.Instance.m_strFahrer		= "";
					String strWhere						= string.Format(cwkl.NOWKT("SETUP_FAHRER_NR = '{0}'"), "");
					CBcSetup.Instance.WriteSetup(strWhere);
				}
			}

			// From here on the selected tour is the globally active one.
			CBcSetup.Instance.m_strTourID				= m_mapValues[cwkl.NOWKT("TOUR_ID")];

			// When RessoucenAusTourKopfUebernehmen is 1, only empty resource slots are filled from
			// the tour's assignment.
			if( string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrzeug) || string.IsNullOrEmpty(CBcSetup.Instance.m_strTrailer) )
			{
				if( WkSessionData.Instance.INI_Ablauf.GetInt("Fahreranmeldung", "RessoucenAusTourKopfUebernehmen", 0) == 1 )
				{
					DB_TOUR_FAZ_TRAILER_DATEN dbTrailerFaz	= new DB_TOUR_FAZ_TRAILER_DATEN();
					TourenUtils.GetTourFazTrailerDaten(CBcSetup.Instance.m_strTourID, dbTrailerFaz);

					// es soll nur die nicht vom Anmeldedialog vorhandene Ressource ueberschrieben werden!
					if( string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrzeug) )
						CBcSetup.Instance.m_strFahrzeug			= dbTrailerFaz.strFazNummer;
					if( string.IsNullOrEmpty(CBcSetup.Instance.m_strTrailer) )
						CBcSetup.Instance.m_strTrailer			= dbTrailerFaz.strTrailerNummer;
				}
			}

			// With FahrerauswahlTourannahme 1, login dialog variant 3 always shows the login.
			// Otherwise a missing driver opens the login in modes 8 to 10, or goes straight to
			// CheckAngemeldetAndFitForDuty. Those branches replace the rest of this method; that
			// path repeats the start steps but skips the fuel vehicle write and the start-amount
			// capture.
			if( WkSessionData.Instance.INI_Ablauf.GetInt("Fahreranmeldung", "FahrerauswahlTourannahme", 0) == 1 )
			{
				if( WkSessionData.Instance.INI_Ablauf.GetInt("Fahreranmeldung", "FahrerAnmeldeDialog", 0) == 3 )
				{
					// A confirmed login with a driver continues. Cancel, or OK without a driver,
					// returns to this page.
					CAnmeldung.ShowDialog(m_GrafikAdapter, this, true).DoModalNotBlocking((s,r) => { if(r.Status == WkModalDlgResult.CANCEL)
																								{ s.ReturnToParent(false); }
																									if(r.Status == WkModalDlgResult.OK )
																										{ if(! string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
			{
																											CheckAngemeldetAndFitForDuty();
			}
																											else
																												{ s.ReturnToParent(false); } } } );
					return;
				}
				else
				{
					if( string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer) )
					{
						if( (m_iGasRueckerfassung == 8) || (m_iGasRueckerfassung == 9) ||
							(m_iGasRueckerfassung == 10) )
						{
							CAnmeldung.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking((s,r) =>{ if( r.Status == WkModalDlgResult.CANCEL)
																								{s.ReturnToParent(false); }
																									if(r.Status == WkModalDlgResult.OK )
																										{ if( !string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
			{
																											CheckAngemeldetAndFitForDuty();
			}
																											else
																												{s.ReturnToParent(false); } } });
							return;
						}
						else
						{
							CheckAngemeldetAndFitForDuty();
							return;
						}
					}
				}
			}

			// Fuel mode always takes the tour's vehicle number, replacing any vehicle from the
			// login or the setup.
			if( WkSessionData.Instance.INI_Ablauf.GetInt("Gas-/Gefahr- u. Kühltransport",	"BrennTreibstoffe",0) != 0 )
			{
				CBcSetup.Instance.m_strFahrzeug					= m_aDBTourFazTrailerDaten.strFazNummer;
				String strWhere									= string.Format(cwkl.NOWKT("SETUP_FAHRZEUG = '{0}'"), SqlText(m_aDBTourFazTrailerDaten.strFazNummer));
				CBcSetup.Instance.WriteSetup(strWhere);
			}



			// StillZeit auf den tatsaechlichen Wert setzen
			ThreadData.Instance.m_nCurActivity				= CBcSetup.Instance.m_nStillDefault;
			// The current activity is set to the standstill default in ThreadData and in the
			// setup, and an activity change is scheduled.
			String strWhere2								= string.Format(cwkl.NOWKT("SETUP_AKTION = {0}"), CBcSetup.Instance.m_nStillDefault);
			CBcSetup.Instance.WriteSetup(strWhere2);
			IWkActivityChanged nEvent						= new IWkActivityChanged(false);
			WkScheduler<IWkActivityChanged>.Instance.ScheduleData(nEvent);

			//-----
			bool bTrailerZiehen								= false;
			// Mode 10 treats a tour with finished positions as continued, and the start record is
			// written with the continuation status. If the trailer then differs from the original
			// one, mileage is asked for and reported in a 190 record before the chain goes on.
			if( m_iGasRueckerfassung == 10 )
			{
				if( TourenUtils.GetAnzTourPositionenErledigt_OBRIVEX(CBcSetup.Instance.m_strTourID, true) > 0 ||
					TourenUtils.GetAnzTourPositionenErledigt_OBRIVEX(CBcSetup.Instance.m_strTourID, false) > 0 )
				{
					bTrailerZiehen							= true;
				}
			}
			TOUR_START_SA110(0, 0, bTrailerZiehen);

			if( bTrailerZiehen )
			{
				DB_TOUR_FAZ_TRAILER_DATEN trailerDaten		= new DB_TOUR_FAZ_TRAILER_DATEN();
				TourenUtils.GetTourFazTrailerDaten(m_SelectedTourID, trailerDaten);
				if( CBcSetup.Instance.m_strTrailer != trailerDaten.strTrailerNummerOrg )
				{
					CKilometerBearb.ShowPage(m_GrafikAdapter, this, false, TourenUtils.GetKmManuell()).DoModalNotBlocking((s,r) =>
					{
						CKilometerBearb kilometerBearb		= (CKilometerBearb)s;
						bool bKmachen						= ((CKilometerBearb)s).bOk;
						if( r.Status == WkModalDlgResult.CANCEL || !bKmachen )
						{
							s.ReturnToParent(true);
							return;
						}
						TourenUtils.SetKmManuell(kilometerBearb.dKmStandManuell);
						PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart190("", 0, CBcSetup.Instance.m_strTrailer, kilometerBearb.dKmStandManuell);

						TourAktivieren_Weiter();
					});
				}
				else
				{
					TourAktivieren_Weiter();
				}
			}
			else
			{
				TourAktivieren_Weiter();
			}
		}

		/// <summary>
		/// Fuel mode captures the start amounts before the hint check; other modes go straight to
		/// the hints.
		/// </summary>
		private void TourAktivieren_Weiter()
		{
			if( WkSessionData.Instance.INI_Ablauf.GetInt("Gas-/Gefahr- u. Kühltransport",	"BrennTreibstoffe",0) != 0 )
				AnfangsMengenErfassen();
			else
				CheckHinweise();
		}

		/// <summary>
		/// Start path after login. Without a driver, except in mode 11, it shows a login prompt and
		/// stops. Otherwise it repeats the activity reset, the tour start record and the trailer
		/// mileage check of OnTourAktivieren, and ends in CheckAngemeldetAndFitForDuty_Weiter.
		/// </summary>
		private void CheckAngemeldetAndFitForDuty()
		{
			if( (m_iGasRueckerfassung != 11) && string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer) )
			{
				ShowMessageBoxFehler(LNG.DE(WKT_Ressource_UEBERSCHRIFT), LNG.DE(WKT_Bitte_anmelden), LNG.DE(WKT_Anmelden),
					new EventHandler((s1, r1) =>
					{
						CAnmeldung.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking((s, r) => { s.ReturnToParent(true); });
					}),
					LNG.DE(WKT_Schenken_Sie_dieser_Meldung_keine_Beachtung),
					NullEventHandler
					);
				return;
			}
			ThreadData.Instance.m_nCurActivity									= CBcSetup.Instance.m_nStillDefault;
			String strWhere2													= string.Format(cwkl.NOWKT("SETUP_AKTION = {0}"), CBcSetup.Instance.m_nStillDefault);
			CBcSetup.Instance.WriteSetup(strWhere2);
			IWkActivityChanged nEvent											= new IWkActivityChanged(false);
			WkScheduler<IWkActivityChanged>.Instance.ScheduleData(nEvent);

			//-----
			bool bTrailerZiehenA								= false;
			if( m_iGasRueckerfassung == 10 )
			{
				if( TourenUtils.GetAnzTourPositionenErledigt_OBRIVEX(CBcSetup.Instance.m_strTourID, true) > 0 ||
					TourenUtils.GetAnzTourPositionenErledigt_OBRIVEX(CBcSetup.Instance.m_strTourID, false) > 0 )
				{
					bTrailerZiehenA								= true;
				}
			}
			TOUR_START_SA110(0, 0, bTrailerZiehenA);

			if( bTrailerZiehenA )
			{
				DB_TOUR_FAZ_TRAILER_DATEN trailerDaten		= new DB_TOUR_FAZ_TRAILER_DATEN();
				TourenUtils.GetTourFazTrailerDaten(m_SelectedTourID, trailerDaten);
				if( CBcSetup.Instance.m_strTrailer != trailerDaten.strTrailerNummerOrg )
				{
					CKilometerBearb.ShowPage(m_GrafikAdapter ,this, false, TourenUtils.GetKmManuell()).DoModalNotBlocking((s,r) =>
					{
						CKilometerBearb kilometerBearb					= (CKilometerBearb)s;
						bool bKmachen									= ((CKilometerBearb)s).bOk;
						if( r.Status == WkModalDlgResult.CANCEL || !bKmachen )
						{
							s.ReturnToParent(true);
							return;
						}
						TourenUtils.SetKmManuell(kilometerBearb.dKmStandManuell);
						PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart190("", 0, CBcSetup.Instance.m_strTrailer, kilometerBearb.dKmStandManuell);

						CheckAngemeldetAndFitForDuty_Weiter();
					});
				}
				else
				{
					CheckAngemeldetAndFitForDuty_Weiter();
				}
			}
			else
			{
				CheckAngemeldetAndFitForDuty_Weiter();
			}
		}

		/// <summary>
		/// Copies the running kilometres to the last value before the hint check.
		/// </summary>
		private void CheckAngemeldetAndFitForDuty_Weiter()
		{
			ThreadData.Instance.m_dLetzteLaufendeKM								= ThreadData.Instance.m_dLaufendeKM;

			CheckHinweise();
		}

		/// <summary>
		/// Start amounts dialog: cancel returns to this page, OK continues with the hints.
		/// </summary>
		private void AnfangsMengenErfassen()
		{
			BrennTreibstoffeLademenge.ShowDialog(m_GrafikAdapter, this, E_BREENNSTOFFMENGE.ANFANGSMENGE).DoModalNotBlocking((s,r) =>
			{
				if( r.Status == WkModalDlgResult.CANCEL )
				{
					s.ReturnToParent(true);
				}
				if( r.Status == WkModalDlgResult.OK )
				{
					CheckHinweise();
				}
			});
		}

		/// <summary>
		/// With TourStartHinweisePruefen 1 or 2 and info texts on the tour, a notice must be
		/// acknowledged before the checklist. Outside mode 10 a warning about the
		/// temperature-dependent colour change is appended.
		/// </summary>
		private void CheckHinweise()
		{
			// Prüfung auf Hinweise aus Stammdaten oder Tourposition
			int iCheck = WkSessionData.Instance.INI_Ablauf.GetInt("Tour-/Tourpositionsmerkmale", "TourStartHinweisePruefen", 0);
			if( (iCheck == 1) || (iCheck == 2) )
			{
				if( TourenUtils.ExistVKSTInfoOnTour(m_mapValues[cwkl.NOWKT("TOUR_ID")]) )
				{
					// Datenbankwerte gefunden, Prüfung auf Hinweise durchführen
					String strVorHinweise	= LNG.DE(WKT_Bitte_VOR_der_TOURFAHRT_die_HINWEISE_pruefen_);
					if( m_iGasRueckerfassung != 10 )
						strVorHinweise		= strVorHinweise + cwkl.NOWKT("\n\n(") + LNG.DE(WKT_Vorsicht_Temperaturabhaengiger_Schaltfl_chenfarbwechsel_) + cwkl.BRE;

					WkElementProperties props = WkElementProperties.CreateSize(1.0, 0.8 );
					props.SetTextSize(WkEnvironment.Instance.PreferredTextSizeLarge);
					props.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightYellow)) ;

					ShowMessageBoxHinweis( LNG.DE(WKT_Ressource_UEBERSCHRIFT), strVorHinweise, LNG.DE(WKT_Verstanden),
						new EventHandler((s, r) =>
						{
							Checkliste();
						})
						);
					return;
				}
			}
			Checkliste();
		}

		/// <summary>
		/// Tour start checklist. Modes other than 0 and 10 go straight to the mileage step. Mode 10
		/// takes the checklist from Taetigkeit_8 for a continued tour and from Taetigkeit_3
		/// otherwise, and skips it for a new tour when test "4" is not allowed.
		/// </summary>
		private void Checkliste()
		{
			if( (m_iGasRueckerfassung != 0) && (m_iGasRueckerfassung != 10) )
			{
				KilometerBearbeiten(null);
				return;
			}

			int checkListenType						= CCheckListe.CHECKLISTE_TOUR_START;
			string sSprungTage						= "";
			int p_rTestart							= -1;
			if( m_iGasRueckerfassung == 10 )
			{
				// je nachdem ob schon die zweite(!) Tour gestartet wird, muss ein anderer Test durchgeführt werden (3 bzw 8)
				bool bTrailerZiehen					= false;
				if( TourenUtils.GetAnzTourPositionenErledigt_OBRIVEX(m_SelectedTourID, true) > 0 ||
					TourenUtils.GetAnzTourPositionenErledigt_OBRIVEX(m_SelectedTourID, false) > 0 )
				{
					bTrailerZiehen					= true;
				}
				if( !bTrailerZiehen && !TourenUtils.IsTestAllowed(CBcSetup.Instance.m_strFahrer, CBcSetup.Instance.m_strTourPosID, "4"))
				{
					KilometerBearbeiten(null);
					return;
				}
				if( bTrailerZiehen )
					sSprungTage							= WkSessionData.Instance.INI_Ablauf.GetString("Checklisten", "Taetigkeit_8" , "0");
				else
					sSprungTage							= WkSessionData.Instance.INI_Ablauf.GetString("Checklisten", "Taetigkeit_3" , "0");

				p_rTestart							= WkUtil.ToInt(sSprungTage);
				checkListenType						= TourenUtils.GetAktionCheckListenID( p_rTestart );
			}
			// In mode 10 the activity is switched to the checklist's activity number and locked
			// while the checklist is open. The callback unlocks and restores it before anything
			// else, on OK and cancel alike, and a 211 record is written at both points.
			if( CCheckListe.ShowCheckListe( checkListenType ) )
			{
				bool bFahrerlos					= true;
				int iLastActivity				= -1;
				if( m_iGasRueckerfassung == 10 )
				{
					iLastActivity							= ThreadData.Instance.m_nCurActivity;
					ThreadData.Instance.m_nCurActivity		= p_rTestart;
					WkSessionData.Instance.Set_VEHICLE_STATE(p_rTestart);
					PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
					ThreadData.Instance.m_bActivityIsLocked	= true;
					bFahrerlos								= false;
				}
				CCheckListe.ShowDialog(m_GrafikAdapter, this, checkListenType, sSprungTage, bFahrerlos).DoModalNotBlocking((s,r) =>
																					{
					if( m_iGasRueckerfassung == 10 )
					{
						ThreadData.Instance.m_bActivityIsLocked	= false;
						ThreadData.Instance.m_nCurActivity		= iLastActivity;
						WkSessionData.Instance.Set_VEHICLE_STATE(iLastActivity);
						PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
					}
					if( r.Status == WkModalDlgResult.OK )
					{
						// A confirmed checklist records test "4" for the driver and passes itself
						// as parent, so a cancelled mileage entry returns to the checklist.
						TourenUtils.UpdateTestdaten(CBcSetup.Instance.m_strFahrer,	cwkl.NOWKT("4"));
						// KmBearbeitung als Folgedialog
						KilometerBearbeiten((CCheckListe)s);
					}
					else
					{
						s.ReturnToParent(true);
					} } );
			}
			else
			{
				// Kilometerbearbeitung als Folgedialog
				KilometerBearbeiten(null);
			}
		}

		/// <summary>
		/// KmStandAendernBeiTour values "4" to "7" ask for the mileage at start, with the extended
		/// dialog in mode 10. Any other value continues with zero mileage and toll.
		/// </summary>
		private void KilometerBearbeiten(CMDEPage parent)
		{
			double dKmStandManuell			= 0;
			double dMautManuell				= 0;

			string strKmStandAendern		= WkSessionData.Instance.INI_Ablauf.GetString("Tour-/Tourpositionsmerkmale", "KmStandAendernBeiTour", "0");
			if(	(strKmStandAendern == cwkl.NOWKT("4"))	||
				(strKmStandAendern == cwkl.NOWKT("5")) ||
				(strKmStandAendern == cwkl.NOWKT("6")) ||
				(strKmStandAendern == cwkl.NOWKT("7")) )
			{
				if( m_iGasRueckerfassung == 10 )
				{
					KilometerBearb_2( parent );
				}
				else
				{
					KilometerBearb( parent );
				}
				return;
			}

			BemerkungenZuTourPositionenAnzeigen(dKmStandManuell, dMautManuell);
		}

		/// <summary>
		/// Mileage dialog. ii is 0, so the first flag passed is false. Cancel returns to the given
		/// parent page, or to this page when there is none. OK sets the running, manual and
		/// tour-start mileage, writes a 110 start record with the mileage and goes on to the
		/// position remarks.
		/// </summary>
		private void KilometerBearb(CMDEPage parent)
		{
			double dKmStandManuell			= 0;
			double dMautManuell				= 0;
			int ii							= 0;

			CKilometerBearb.ShowPage(m_GrafikAdapter, this, (ii == 2), (double) 0).DoModalNotBlocking((s,r) =>
																													{
																														m_GrafikAdapter.GetKbdManager().HideSoftKbd();
				dKmStandManuell				= ((CKilometerBearb)s).dKmStandManuell;
				dMautManuell				= ((CKilometerBearb)s).dMautManuell;

				bool bKmachen				= ((CKilometerBearb)s).bOk;
				if( r.Status == WkModalDlgResult.CANCEL || !bKmachen )
				{
					if( parent != null )
						((CKilometerBearb)s).ReturnToThisPage(parent, true);
					else
						s.ReturnToParent(true);
					return;
				}

				TourenUtils.SetLaufendeKm(dKmStandManuell);
				TourenUtils.SetKmManuell(dKmStandManuell);

				CTourBewegungsDaten.Instance.SetKilomterstandBeiTourStart(
					CBcSetup.Instance.m_strTourID, dKmStandManuell);
				ThreadData.Instance.m_dLetzteLaufendeKM	= ThreadData.Instance.m_dLaufendeKM;

				TOUR_START_SA110(0, dKmStandManuell, false);
				BemerkungenZuTourPositionenAnzeigen(dKmStandManuell, dMautManuell);
			});
		}

		/// <summary>
		/// Extended mileage dialog that also returns a certificate id and the vehicle weight. The
		/// weight is stored as the tour-start tank level only while that is still 0, and it is
		/// passed to the 110 start record; the second certificate id stays empty.
		/// </summary>
		private void KilometerBearb_2(CMDEPage parent)
		{
			double dKmStandManuell			= 0;
			string strZertifikatID1			= "";
			string strZertifikatID2			= "";

			CKilometerBearb_2.ShowPage(m_GrafikAdapter, this, 0, 0).DoModalNotBlocking((s,r) =>
																				{
				dKmStandManuell				= ((CKilometerBearb_2)s).m_dKmStandManuell;
				strZertifikatID1			= ((CKilometerBearb_2)s).m_strZertifikat;

				bool bKmachen				= ((CKilometerBearb_2)s).bOk;
				if( r.Status == WkModalDlgResult.CANCEL || !bKmachen )
				{
					if( parent != null )
						((CKilometerBearb_2)s).ReturnToThisPage(parent, true);
					else
						s.ReturnToParent(true);
					return;
				}

				TourenUtils.SetLaufendeKm(dKmStandManuell);
				TourenUtils.SetKmManuell(dKmStandManuell);
				int iGewicht				= (int) ((CKilometerBearb_2)s).m_dGewichtFahrzeug;

				// der Tankstand muss noch in die DB geschrieben werden, damit die EntsorgungsBestaetigung bzgl Durchbuchung der Summen stimmig ist
				TOUR_BEWEGUNGS_DATEN pValue	= CTourBewegungsDaten.Instance.GET_TourDaten(CBcSetup.Instance.m_strTourID);
				if( (pValue != null) && (pValue.iTankFuellstandTourStart == 0) )
					CTourBewegungsDaten.Instance.SetTankFuellstandTourStart(
							CBcSetup.Instance.m_strTourID, iGewicht);

				CTourBewegungsDaten.Instance.SetKilomterstandBeiTourStart(
					CBcSetup.Instance.m_strTourID, dKmStandManuell);
				CTourBewegungsDaten.Instance.SetZertifikatIDs(
					CBcSetup.Instance.m_strTourID, strZertifikatID1, strZertifikatID2);

				TOUR_START_SA110(iGewicht, dKmStandManuell, false);
				BemerkungenZuTourPositionenAnzeigen(dKmStandManuell, 0);
			} );
		}

		/// <summary>
		/// For one Firma value, collects the loading remarks of the tour's positions, except the
		/// last list entry, and shows them in a notice before the first target is activated. In
		/// every other case it goes straight there.
		/// </summary>
		private void BemerkungenZuTourPositionenAnzeigen(double dKmStandManuell, double dMautManuell)
		{

			if( WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", cwkl.NOWKT("VALRALIX"))	== cwkl.NOWKT("NORRALIX") )
			{
				// alle Tourpositionen der Tour laden und deren Ladebemerkungen zusammenfassen
				CStringArray tourPosListe			= new CStringArray();

				TourenUtils.GetTourPositionenZurTour(m_SelectedTourID,tourPosListe);
				string strLadeBemerkung				= "";
				string strBemerkungen				= "";
				int tpListSize						= tourPosListe.GetCount();
				for(int ii							= 0; ii < (tpListSize -1); ++ii )
				{
					string tpID					= tourPosListe.GetAt(ii);
					TourenUtils.GetTourPosLadeBemerkung(tpID,m_SelectedTourID,out strLadeBemerkung,false);

					if( !string.IsNullOrEmpty(strLadeBemerkung) )
					{
						string kundenName			=  TourenUtils.GetKundenName(m_SelectedTourID, tpID );
						strBemerkungen				+=  kundenName;
						strBemerkungen				+= cwkl.COLON;
						strBemerkungen				+= cwkl.CRLF;

						string[] ergebnis;

						// Each remark is split at ';', trimmed, and empty parts are dropped.
						// "Rampe 3; ;Hinten laden" gives two lines under the customer name and
						// colon, followed by a blank line.
						ergebnis					= strLadeBemerkung.Split(';');


						foreach( string linieTemp in ergebnis)
						{
							string linie			= linieTemp;
							linie					= linie.Trim();
							if(!string.IsNullOrEmpty(linie) )
							{
								strBemerkungen			+= linie;
								strBemerkungen			+= cwkl.CRLF;
							}
						}
						strBemerkungen				+= cwkl.CRLF;
					}
				}
				if( !string.IsNullOrEmpty(strBemerkungen) )
				{
					WkElementProperties strTempProps	= WkElementProperties.CreateSize(1.0);
					strTempProps.SetTextSize(WkEnvironment.Instance.PreferredTextSizeLarge);
					strTempProps.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightYellow));

					CWkMessageBox.ShowDialog(m_GrafikAdapter, this, 0, WKT_HINWEIS,
					strBemerkungen, MessageBoxBtn.MB_OK,
					LNG.DE(WKT_Hinweis), string.Empty, null, strTempProps).DoModalNotBlocking((s,r) =>
																			{
						OnAutomatikErstesZielAktivieren(dKmStandManuell, dMautManuell);
					} );
					return;
				}
			}
			OnAutomatikErstesZielAktivieren(dKmStandManuell, dMautManuell);
		}

		/// <summary>
		/// Writes the tour start. The database status is set to BEGONNEN, or to FORTFUEHREN for a
		/// continued tour and back to BEGONNEN right after the 110 record, so only the record is
		/// written under the continuation status. It then stores the tour id and two map flags in
		/// the setup and restarts the document numbering of the enabled features.
		/// </summary>
		private void TOUR_START_SA110(long lTankfuellstand, double dKmStandManuell, bool bTourFortfuehren)
		{
			// Status TOURSTATUS_TOUR_BEGONNEN
			int nTempState									= TourStatus.eBEGONNEN;
			if( bTourFortfuehren )
				nTempState									= TourStatus.eFORTFUEHREN;
			TourenUtils.UpdateTourStat(nTempState, CBcSetup.Instance.m_strTourID);

			PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart110(CBcSetup.Instance.m_strTourID, lTankfuellstand, dKmStandManuell, 0, "", 0, 0);

			if( bTourFortfuehren )
				TourenUtils.UpdateTourStat(TourStatus.eBEGONNEN, CBcSetup.Instance.m_strTourID);

			// The two TOUR_KZ values are inserted without quotes, so both map entries must hold
			// numeric text.
			String strWhere									= string.Format(cwkl.NOWKT("SETUP_TOUR_ID = '{0}', SETUP_TOUR_KZ_REIHENFOLGE = {1}, SETUP_TOUR_KZ_EINGABE_KM = {2}"),
																SqlText(m_mapValues[cwkl.NOWKT("TOUR_ID")]), m_mapValues[cwkl.NOWKT("TOUR_KZ_REIHENFOLGE")], m_mapValues[cwkl.NOWKT("TOUR_KZ_EINGABE_KM_STAND")]);
			CBcSetup.Instance.WriteSetup(strWhere);
			CBcSetup.Instance.m_nKzReihenfolgeAenderbar		= WkUtil.ToInt(m_mapValues[cwkl.NOWKT("TOUR_KZ_REIHENFOLGE")]);

			if( WkSessionData.Instance.INI_Ablauf.GetInt("LademittelLeergut",	"Leergut",0) == 2 )
				CLeergutBewegungsdatenItem.InitLfNr_AuftragsNummerNeu();
			if( WkSessionData.Instance.INI_Ablauf.GetInt("LademittelLeergut",	"Dienstleistung",0) == 1 )
				CDienstleistungBewegungsdatenItem.InitLfNr_AuftragsNummerNeu();
			if( WkSessionData.Instance.INI_Ablauf.GetInt("Gas-/Gefahr- u. Kühltransport",	"BrennTreibstoffe",0) != 0 )
				CBrennTreibstoffeLaden.InitLfNr_AuftragsNummerNeu();
		}

		// Text fuer SQL-Literale maskieren
		private static string SqlText(string value)
		{
			// Null becomes an empty string and each single quote is doubled, so O'Neil becomes
			// O''Neil.
			return (value ?? "").Replace("'", "''");
		}
	}
}
