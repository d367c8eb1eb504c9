/*
 * Builds the page's header: driver and message-count labels, GPRS, GPS, signal-strength and
 * ignition icons, a running-km label, the network provider, an action chooser, a new-tour icon
 * and, when unread mail exists, a mail chooser. Each element is placed by layout rules that name
 * earlier elements or refer to the element added just before, so the order of the Add calls sets
 * the layout. Several icon groups are stacked at one spot, with at most one of each group visible
 * at creation. The code reads the page fields m_showGSMBars, m_GSM_LEVEL, m_Ignition and
 * m_Compact, sets m_bShowHorn, and starts or stops the signal tone from the tour status and unread
 * mail.
 */
using System;
using System.IO;
using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    public partial class PrabordDlg : PrabordBasePage, IHasFktForUIThread
    {
		//##################################################################################
		//##################################################################################
		// 2008-02-12: Realisierung Legacy
		private void InitHeader_Traditional_Legacy()
		{
			// 2006-08-29: neu, um displayspezifisch an Bildschirmbreite anpassen zu können
			int nScaling = WkSessionData.Instance.INI_Layout.GetInt( "Display", "Skalierung", 100 ) ;
			// The configured scaling (default 100) is clamped to 20..200 percent, so 250 becomes
			// 200 and 5 becomes 20.
			if (nScaling < 20)
				nScaling = 20 ;
			if (nScaling > 200)
				nScaling = 200 ;
			// This is called before the first element is added, so every element below is created
			// after the scaling is set.
			WkEnvironment.Instance.SetControlScalingInPercent(nScaling) ;

			// The driver label starts with empty text, which AktualisiereFahrename fills right
			// after; tapping it runs OnAnmeldung.
			AddLabel("IDC_FAHRER", BelowPreviousElement, SizeWidth(0.45), "", new WkEventHandler(OnAnmeldung));
			AktualisiereFahrename();
			
			string sOffen ;
			// A positive count of outgoing messages is shown between the CWKLNG.BRB and CWKLNG.BRE
			// markers; zero or less shows "(--)" instead.
			int nOffen = TourenUtils.AnzNachrichtenausgang() ;
			if (nOffen > 0)
				sOffen = CWKLNG.BRB + nOffen.ToString() + CWKLNG.BRE ;
			else
				sOffen = "(--)" ;
			// IDC_OFFEN is anchored to the right edge below HEADLINE, and IDC_ANZ_NA_VERARB stacks
			// under it; the incoming count is always shown, even when it is zero.
			AddLabel("IDC_OFFEN", Place_at(Locate.AlignParentRight, "MAINLAYOUT") + Place_at(Locate.Below, "HEADLINE"), Size_WrapContent, sOffen, NullWkEventHandler) ;

			AddLabel("IDC_ANZ_NA_VERARB", Place_at(Locate.AlignParentRight, "MAINLAYOUT") + BelowPreviousElement, Size_WrapContent,
					 CWKLNG.BRB + WkNachrichtenEingang.GetAnzahl().ToString() + CWKLNG.BRE, NullWkEventHandler);


			// The three GPRS icons share one spot left of IDC_ANZ_NA_VERARB and all use
			// ShowGPRSVerbindungHandler; the first two start hidden.
			AddDrawable("IDC_GPRS_VERBINDUNG", 
						Place_at(Locate.LeftOf, "IDC_ANZ_NA_VERARB"), 
						DefaultIconSize, PrabordIcons.IDI_GPRS_VERBINDUNG, new WkEventHandler(ShowGPRSVerbindungHandler)).Visible(false);

			AddDrawable("IDC_GPRS_KEINE_VERBINDUNG_ERR", 
						Place_at(Locate.LeftOf, "IDC_ANZ_NA_VERARB"), 
						DefaultIconSize, PrabordIcons.IDI_GPRS_KEINE_VERBINDUNG_ERR, new WkEventHandler(ShowGPRSVerbindungHandler)).Visible(false);

			
			// The no-connection icon is the only GPRS icon visible at start, and only when signal
			// bars are not shown.
			AddDrawable("IDC_GPRS_KEINE_VERBINDUNG", 
						Place_at(Locate.LeftOf, "IDC_ANZ_NA_VERARB"), 
						DefaultIconSize, PrabordIcons.IDI_GPRS_KEINE_VERBINDUNG, new WkEventHandler(ShowGPRSVerbindungHandler)).Visible( ! m_showGSMBars );

			// PreviousElement here is IDC_GPRS_KEINE_VERBINDUNG, so the status label sits left of
			// the GPRS icon stack.
			AddLabel("IDC_STATUS_VERBINDUNG", Place_at(Locate.LeftOf, PreviousElement.Name) + 
			         							  Place_at(Locate.Below, "HEADLINE"), Size_WrapContent, "(--)", NullWkEventHandler) ;
			// BelowPreviousElement refers to IDC_STATUS_VERBINDUNG, the label added just before.
			AddLabel("IDC_ANZ_SATELLIT", BelowPreviousElement + Place_at(Locate.LeftOf, "IDC_GPRS_VERBINDUNG"), Size_WrapContent, "(--)", NullWkEventHandler) ;
			// Both GPS icons sit left of IDC_STATUS_VERBINDUNG; the plain one is visible and the
			// OK one starts hidden.
			AddDrawable("IDC_GPS_DATEN", Place_at(Locate.LeftOf, "IDC_STATUS_VERBINDUNG"), DefaultIconSize, PrabordIcons.IDI_GPS_DATEN, NullWkEventHandler) ;
			AddDrawable("IDC_GPS_DATEN_OK", Place_at(Locate.LeftOf, "IDC_STATUS_VERBINDUNG"), DefaultIconSize, PrabordIcons.IDI_GPS_DATEN_OK, NullWkEventHandler).Visible(false) ;

			// This label sits below the driver label with a "-- km/h" placeholder and anchors the
			// km label and the new-tour icon.
			AddLabel("IDC_EINSATZZEIT_REST", Place_at(Locate.Below, "IDC_FAHRER"), Size_WrapContent, "-- km/h", NullWkEventHandler) ;

			// The km text is the difference between the current and last running km. When both are
			// 0 it is " | 0 km". In compact mode "###0" rounds to whole km, so 1234.6 - 1000.0
			// gives " | 235 km". Otherwise "00.0" keeps one decimal with no separator, so 5.2
			// gives " 05.2 km".
			double dLaufendeKM = ThreadData.Instance.m_dLaufendeKM ;
			string sTotalStanding ;
			if (dLaufendeKM == 0.0 && ThreadData.Instance.m_dLetzteLaufendeKM == 0.0)
				sTotalStanding = " | 0 km" ;
			else if ( m_Compact )
				sTotalStanding = String.Format ( " | {0:###0} km", dLaufendeKM - ThreadData.Instance.m_dLetzteLaufendeKM ) ;
			else
				sTotalStanding = String.Format ( " {0:00.0} km", dLaufendeKM - ThreadData.Instance.m_dLetzteLaufendeKM ) ;

			// The km label sits right of IDC_EINSATZZEIT_REST and is shown only when
			// KmStandAendernBeiTour is nonzero; tapping it runs OnSetLaufendeKm.
			AddLabel ( "IDC_LAUFENDE_KM", 
					   Place_at ( Locate.Below, "IDC_FAHRER",
								  Locate.RightOf, "IDC_EINSATZZEIT_REST" ),
					   Size_WrapContent, 
					   sTotalStanding, 
					   new WkEventHandler(OnSetLaufendeKm) ).Visible ( WkSessionData.Instance.INI_Ablauf.GetInt ( "Tour-/Tourpositionsmerkmale", "KmStandAendernBeiTour", 0 ) != 0 ) ;

			//---------------------------------------------------
			// 2010-11-21: GSM-Signalstärke einfügen
			//---------------------------------------------------

			AddGSMStatus ( Place_at(Locate.LeftOf, "IDC_ANZ_NA_VERARB") ) ;
			// SetGSMStatus runs only for a level above zero; otherwise the icons keep the start
			// visibility set in AddGSMStatus.
			if ( m_GSM_LEVEL > 0 )
				SetGSMStatus() ;

			//---------------------------------------------------
			// 2013-09-06: Status Zündung einfügen (ggf)
			//---------------------------------------------------
			if ( m_Ignition >= 0 )
			{
				// The ignition icons use a square medium-size pixel box and are added only when
				// m_Ignition is 0 or more.
				var iconSize = WkElementProperties.CreatePx( WkEnvironment.Instance.PreferredIconSizeMedium, 
															 WkEnvironment.Instance.PreferredIconSizeMedium ) ;

				// ON is visible for m_Ignition > 0 and OFF, at the same spot, for exactly 0, so
				// exactly one of the two shows.
				AddDrawable("IDC_IGNITION_ON", Place_at(Locate.AlignParentRight, "MAINLAYOUT", Locate.Below, "IDC_ANZ_NA_VERARB"), iconSize, 
					PrabordIcons.IDI_IGNITION_ON, NullWkEventHandler).Visible( m_Ignition > 0 ) ;
			
				AddDrawable("IDC_IGNITION_OFF", LocateSameAsPreviousElement, iconSize, 
					PrabordIcons.IDI_IGNITION_OFF, NullWkEventHandler).Visible( m_Ignition == 0 ) ;
			}
			

			//---------------------------------------------------
			// 2015-09-18: Netzanbieter und Signalstausbalken (ggf.)
			//---------------------------------------------------
			if ( m_showGSMBars )
			{
				// An empty operator name falls back to "No SIM card" when there is no ICC card and
				// to "Keine Verbindung" otherwise.
				string networkProvider = MobileMain.GetOsAdapter().GetTelephony().NetworkOperatorName ;
				if ( string.IsNullOrEmpty(networkProvider) )
				{
					if ( ! MobileMain.GetOsAdapter().GetTelephony().HasIccCard )
						networkProvider = LNG.DE( "No SIM card" ) ;
					else
						networkProvider = LNG.DE( "Keine Verbindung" ) ;
				}
				// Roaming colours the provider text red; otherwise the default label properties
				// are used.
				var labelProps = WkElementProperties.Create() ;
				if ( MobileMain.GetOsAdapter().GetTelephony().IsNetworkRoaming )
					labelProps.SetTextColor ( m_GrafikAdapter.GetColor( m_GrafikAdapter.WkColor.Red) ) ;
				// The provider label sits left of and below IDC_ANZ_NA_VERARB.
				AddLabel ( "IDC_PROVIDER",
						   Place_at ( Locate.LeftOf, "IDC_ANZ_NA_VERARB",
									  Locate.Below, "IDC_ANZ_NA_VERARB" ),
						   labelProps,
						   networkProvider, 
						   NullWkEventHandler ) ;
			}

			//---------------------------------------------------
			AddLine("LINE_1", BelowPreviousElement, NullWkEventHandler); 

			//---------------------------------------------------
			// Start ActionLine ...
			//---------------------------------------------------
            WkElementProperties itemLayout = WkEnvironment.Instance.IsXForm ? EditTextProps(1) : EditTextProps(0.8);
            // The chooser gets argument 1 under XForm and 0.8 otherwise, plus a 2-wide light-gray
            // border.
            itemLayout.Border = 2;
            itemLayout.BorderColor = m_GrafikAdapter.GetColor ( m_GrafikAdapter.WkColor.LightGray ) ;
            
            // The current activity's name falls back to an empty string before trimming and
            // becomes the chooser text.
            string aktionsname = WkUtil.Coalesce ( TourenUtils.GetAktionBez(ThreadData.Instance.m_nCurActivity), "" ).Trim();
			// BelowPreviousElement places the chooser below the element added just before,
			// LINE_1.
			AddChooser("IDC_AKTION", BelowPreviousElement, itemLayout, 
					   m_GrafikAdapter.GetImage(PrabordIcons.IDI_PAUSE), aktionsname, null, new WkEventHandler(OnAktionAuswahl)) ;

            // This separator under the chooser is hidden under XForm.
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler).Visible ( !WkEnvironment.Instance.IsXForm ) ; 
			
            // 2.1.1.3 - FIX: Bugfix 4584 - Signale beim Prätablo setzen entsprechend der Einstellungen
			bool bHornTemp = WkSessionData.Instance.INI_Ablauf.GetInt("Optionen","Signalton",1) == 2 ;
			// Signalton (default 1) drives both flags. 1 leaves both false, 2 makes both true, and
			// any other value shows the horn with bHornTemp false.
			m_bShowHorn = WkSessionData.Instance.INI_Ablauf.GetInt("Optionen","Signalton",1) != 1 ;
			if ( !m_bShowHorn )
				bHornTemp = false ;

			// Tour status 1 takes the open branch. Only one branch runs, so IDC_NEUE_TOUR_MELDEN
			// is added once, at a placement that depends on the status.
			if (CBcSetup.Instance.m_iTourStatus == 1) // offen
			{
				// In the open branch, bHornTemp sets both SetNeueTourSichbarkeit and the icon's
				// visibility, and the icon sits right of IDC_AKTION.
				SetNeueTourSichbarkeit(bHornTemp);
				AddDrawable("IDC_NEUE_TOUR_MELDEN", Place_at(Locate.RightOf, "IDC_AKTION", Locate.AlignParentRight, "MAINLAYOUT", 
								 Locate.Below, "IDC_EINSATZZEIT_REST"), 
								 DefaultIconSize, PrabordIcons.IDI_NEUE_TOUR, new WkEventHandler(OnNeueTourMelden)).Visible(bHornTemp); 
				// The open branch starts the signal tone.
				StartSignalton();  // Aufruf des DialogObjektes
			}
			else // geschlossen
			{
				// In the closed branch, the icon sits at the right edge below LINE_1, its
				// visibility follows m_bSignalNeuesEreignis, and the tone is stopped.
				AddDrawable("IDC_NEUE_TOUR_MELDEN", Place_at( Locate.AlignParentRight, "MAINLAYOUT", Locate.Below, "LINE_1"), 
					 DefaultIconSize, PrabordIcons.IDI_NEUE_TOUR, new WkEventHandler(OnNeueTourMelden)).Visible(CBcSetup.Instance.m_bSignalNeuesEreignis); 
				StopSignalton();  // Aufruf des DialogObjektes
			}

            // 2015-06-23: ungelesene Nachrichten 
            // 2016-05-20: Refactoring und bedingt anzeigen
            if ( TourenUtils.UnreadMailExist() )
            {
                // The mail chooser always gets argument 1 and its own bordered properties,
                // whatever XForm says.
                itemLayout = EditTextProps(1);
                itemLayout.Border = 2;
                itemLayout.BorderColor = m_GrafikAdapter.GetColor( m_GrafikAdapter.WkColor.LightGray);

                // The mail chooser goes below IDC_AKTION; the two lines that follow frame it above
                // and below.
                AddChooser("IDC_MAIL", Place_at(Locate.Below, "IDC_AKTION"), itemLayout, m_GrafikAdapter.GetImage(PrabordIcons.IDI_MAIL_NEW),
                                                        LNG.DE("WKT_New_Main_Lbl_Mail"), null, new WkEventHandler(OnNewMail));
                AddLine ( AutoID, Place_at ( Locate.Below, "IDC_AKTION" ), NullWkEventHandler ) ;
                AddLine ( AutoID, Place_at ( Locate.Below, "IDC_MAIL" ), NullWkEventHandler ) ;
                // This runs after the tour branch, so unread mail starts the tone even when the
                // closed branch just stopped it.
                StartSignalton();

				// Both operands of & are evaluated. bHornTemp true implies a Signalton of 2, so
				// m_bShowHorn is true as well and the icon becomes visible.
				if ( this.ExistsElement ( "IDC_NEUE_TOUR_MELDEN" ) & bHornTemp )
				{
					this.GetElement ( "IDC_NEUE_TOUR_MELDEN" ).Visible ( m_bShowHorn );
				}
            }
            else
            {
                // Without unread mail, a single line goes below IDC_AKTION and is hidden under
                // XForm.
                AddLine ( AutoID, Place_at ( Locate.Below, "IDC_AKTION" ), NullWkEventHandler ).Visible ( !WkEnvironment.Instance.IsXForm ) ; 
            }
		}
		//##################################################################################
		//##################################################################################

   	    private void PrabordStatusDlgShow(Object sender, EventArgs args)
		{
 			// Opens the status page with this page's graphics adapter and this page.
 			PrabordStatusDlg.ShowPage ( m_GrafikAdapter, this ) ;
		} //PrabordStatusDlgShow

		/// <summary>
		/// Adds 48 signal icons: six levels (0 to 5), each with eight variants (normal, ERR,
		/// NO_CON, NO_CON_ERR, and the same four for NACHT). It returns without adding anything
		/// when bars are disabled or the placement is null.
		/// </summary>
		private void AddGSMStatus ( LayoutRuleList placeOfGsmStatus )
		{
			// Die Signalstärkeelemente generieren. Es gibt vier Elemente im Prärahmen. Je nachdem,
			// ob die Verbindung fehlerfrei ist oder nicht wird ein anderes Element sichtbar gemacht.
			if ( ! m_showGSMBars || placeOfGsmStatus == null )
				return ;

			// Night mode is read once and picks which level-0 icon starts visible.
			var nightMode = WkEnvironment.Instance.NightMode ;
			// All 48 icons share this one handler.
			WkEventHandler handlerIcoGsm = new WkEventHandler ( ShowGPRSVerbindungHandler ) ;

			// Only the first icon uses the passed placement; each later one uses
			// LocateSameAsPreviousElement, so the whole set sits at that spot as long as nothing
			// with another placement is inserted between them.
			AddDrawable("IDC_GPRS_SIG_0", placeOfGsmStatus, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_0, handlerIcoGsm).Visible(!nightMode);
			AddDrawable("IDC_GPRS_SIG_0_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_0_ERR, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_0", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_0, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_0_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_0_ERR, handlerIcoGsm).Visible(false);

			// SIG_0_NACHT is visible in night mode and SIG_0 in day mode, so one level-0 icon
			// shows at creation.
			AddDrawable("IDC_GPRS_SIG_0_NACHT", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_0_NACHT, handlerIcoGsm).Visible(nightMode);
			AddDrawable("IDC_GPRS_SIG_0_NACHT_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_0_NACHT_ERR, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_0_NACHT", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_0_NACHT, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_0_NACHT_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_0_NACHT_ERR, handlerIcoGsm).Visible(false);

			// Levels 1 to 5 all start hidden.
			AddDrawable("IDC_GPRS_SIG_1", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_1, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_1_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_1_ERR, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_1", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_1, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_1_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_1_ERR, handlerIcoGsm).Visible(false);

			AddDrawable("IDC_GPRS_SIG_1_NACHT", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_1_NACHT, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_1_NACHT_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_1_NACHT_ERR, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_1_NACHT", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_1_NACHT, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_1_NACHT_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_1_NACHT_ERR, handlerIcoGsm).Visible(false);

			AddDrawable("IDC_GPRS_SIG_2", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_2, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_2_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_2_ERR, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_2", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_2, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_2_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_2_ERR, handlerIcoGsm).Visible(false);

			AddDrawable("IDC_GPRS_SIG_2_NACHT", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_2_NACHT, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_2_NACHT_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_2_NACHT_ERR, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_2_NACHT", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_2_NACHT, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_2_NACHT_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_2_NACHT_ERR, handlerIcoGsm).Visible(false);

			AddDrawable("IDC_GPRS_SIG_3", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_3, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_3_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_3_ERR, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_3", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_3, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_3_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_3_ERR, handlerIcoGsm).Visible(false);

			AddDrawable("IDC_GPRS_SIG_3_NACHT", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_3_NACHT, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_3_NACHT_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_3_NACHT_ERR, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_3_NACHT", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_3_NACHT, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_3_NACHT_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_3_NACHT_ERR, handlerIcoGsm).Visible(false);

			AddDrawable("IDC_GPRS_SIG_4", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_4, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_4_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_4_ERR, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_4", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_4, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_4_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_4_ERR, handlerIcoGsm).Visible(false);

			AddDrawable("IDC_GPRS_SIG_4_NACHT", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_4_NACHT, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_4_NACHT_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_4_NACHT_ERR, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_4_NACHT", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_4_NACHT, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_4_NACHT_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_4_NACHT_ERR, handlerIcoGsm).Visible(false);

			// Level 5 is the last group; like the others, it follows the name pattern
			// IDC_GPRS_SIG_[NO_CON_]n[_NACHT][_ERR].
			AddDrawable("IDC_GPRS_SIG_5", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_5, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_5_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_5_ERR, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_5", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_5, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_5_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_5_ERR, handlerIcoGsm).Visible(false);

			AddDrawable("IDC_GPRS_SIG_5_NACHT", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_5_NACHT, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_5_NACHT_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_5_NACHT_ERR, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_5_NACHT", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_5_NACHT, handlerIcoGsm).Visible(false);
			AddDrawable("IDC_GPRS_SIG_NO_CON_5_NACHT_ERR", LocateSameAsPreviousElement, IconSizeMedium, PrabordIcons.IDB_MODEM_SIGNAL_NO_CON_5_NACHT_ERR, handlerIcoGsm).Visible(false);

		}

	}	// PrabordDlg : Page
} //BusinessLogik
