using System;
using PageBase;
using System.Threading;
using Interfaces;
using JalreRio;
using static JalreRio.LNG;
using static JalreRio.WkUtil;

namespace BusinessLogik
{
    /// <summary>
    /// wird ausgespielt wenm Pb in Processing
    /// und vorher Telemetriedaten angekommen sind
    /// oder wenn Fahrer wechselt
    /// </summary>
    public partial class PrabordDlg : PrabordBasePage, IHasFktForUIThread
    {
        private void SetGSMStatus() {
            if (!m_showGSMBars)
            {
                return;
            }
            bool nachtModus = WkEnvironment.Instance.NightMode;

            this.GetElement("IDC_GPRS_SIG_0"     ).Visible(m_GSM_LEVEL <= 0 && !nachtModus && !m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_0_ERR" ).Visible(m_GSM_LEVEL <= 0 && !nachtModus && !m_NO_CONN &&  m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_0" ).Visible(m_GSM_LEVEL <= 0 && !nachtModus && m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_0_ERR" ).Visible(m_GSM_LEVEL <= 0 && !nachtModus && m_NO_CONN && m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_0_NACHT"    ).Visible(m_GSM_LEVEL <= 0 &&  nachtModus && !m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_0_NACHT_ERR").Visible(m_GSM_LEVEL <= 0 &&  nachtModus && !m_NO_CONN &&  m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_0_NACHT" ).Visible(m_GSM_LEVEL <= 0 &&  nachtModus && m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_0_NACHT_ERR" ).Visible(m_GSM_LEVEL <= 0 &&  nachtModus && m_NO_CONN && m_SIG_ERR);

            this.GetElement("IDC_GPRS_SIG_1"     ).Visible(m_GSM_LEVEL == 1 && !nachtModus && !m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_1_ERR" ).Visible(m_GSM_LEVEL == 1 && !nachtModus && !m_NO_CONN &&  m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_1" ).Visible(m_GSM_LEVEL == 1 && !nachtModus && m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_1_ERR" ).Visible(m_GSM_LEVEL == 1 && !nachtModus && m_NO_CONN && m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_1_NACHT"    ).Visible(m_GSM_LEVEL == 1 &&  nachtModus && !m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_1_NACHT_ERR").Visible(m_GSM_LEVEL == 1 &&  nachtModus && !m_NO_CONN &&  m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_1_NACHT" ).Visible(m_GSM_LEVEL == 1 &&  nachtModus && m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_1_NACHT_ERR" ).Visible(m_GSM_LEVEL == 1 &&  nachtModus && m_NO_CONN && m_SIG_ERR);

            this.GetElement("IDC_GPRS_SIG_2"     ).Visible(m_GSM_LEVEL == 2 && !nachtModus && !m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_2_ERR" ).Visible(m_GSM_LEVEL == 2 && !nachtModus && !m_NO_CONN &&  m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_2" ).Visible(m_GSM_LEVEL == 2 && !nachtModus && m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_2_ERR" ).Visible(m_GSM_LEVEL == 2 && !nachtModus && m_NO_CONN && m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_2_NACHT"    ).Visible(m_GSM_LEVEL == 2 &&  nachtModus && !m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_2_NACHT_ERR").Visible(m_GSM_LEVEL == 2 &&  nachtModus && !m_NO_CONN &&  m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_2_NACHT" ).Visible(m_GSM_LEVEL == 2 &&  nachtModus && m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_2_NACHT_ERR" ).Visible(m_GSM_LEVEL == 2 &&  nachtModus && m_NO_CONN && m_SIG_ERR);

            this.GetElement("IDC_GPRS_SIG_3"     ).Visible(m_GSM_LEVEL == 3 && !nachtModus && !m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_3_ERR" ).Visible(m_GSM_LEVEL == 3 && !nachtModus && !m_NO_CONN &&  m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_3" ).Visible(m_GSM_LEVEL == 3 && !nachtModus && m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_3_ERR" ).Visible(m_GSM_LEVEL == 3 && !nachtModus && m_NO_CONN && m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_3_NACHT"    ).Visible(m_GSM_LEVEL == 3 &&  nachtModus && !m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_3_NACHT_ERR").Visible(m_GSM_LEVEL == 3 &&  nachtModus && !m_NO_CONN &&  m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_3_NACHT" ).Visible(m_GSM_LEVEL == 3 &&  nachtModus && m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_3_NACHT_ERR" ).Visible(m_GSM_LEVEL == 3 &&  nachtModus && m_NO_CONN && m_SIG_ERR);

            this.GetElement("IDC_GPRS_SIG_4"     ).Visible(m_GSM_LEVEL == 4 && !nachtModus && !m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_4_ERR" ).Visible(m_GSM_LEVEL == 4 && !nachtModus && !m_NO_CONN &&  m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_4" ).Visible(m_GSM_LEVEL == 4 && !nachtModus && m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_4_ERR" ).Visible(m_GSM_LEVEL == 4 && !nachtModus && m_NO_CONN && m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_4_NACHT"    ).Visible(m_GSM_LEVEL == 4 &&  nachtModus && !m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_4_NACHT_ERR").Visible(m_GSM_LEVEL == 4 &&  nachtModus && !m_NO_CONN &&  m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_4_NACHT" ).Visible(m_GSM_LEVEL == 4 &&  nachtModus && m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_4_NACHT_ERR" ).Visible(m_GSM_LEVEL == 4 &&  nachtModus && m_NO_CONN && m_SIG_ERR);

            this.GetElement("IDC_GPRS_SIG_5"     ).Visible(m_GSM_LEVEL >= 5 && !nachtModus && !m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_5_ERR" ).Visible(m_GSM_LEVEL >= 5 && !nachtModus && !m_NO_CONN &&  m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_5" ).Visible(m_GSM_LEVEL >= 5 && !nachtModus && m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_5_ERR" ).Visible(m_GSM_LEVEL >= 5 && !nachtModus && m_NO_CONN && m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_5_NACHT"    ).Visible(m_GSM_LEVEL >= 5 &&  nachtModus && !m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_5_NACHT_ERR").Visible(m_GSM_LEVEL >= 5 &&  nachtModus && !m_NO_CONN &&  m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_5_NACHT" ).Visible(m_GSM_LEVEL >= 5 &&  nachtModus && m_NO_CONN && !m_SIG_ERR);
            this.GetElement("IDC_GPRS_SIG_NO_CON_5_NACHT_ERR" ).Visible(m_GSM_LEVEL >= 5 &&  nachtModus && m_NO_CONN && m_SIG_ERR);
        }

        private bool StartOptionVerarbeitet()
        {
            if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Fahreranmeldung", "FitForDutyTest", 7, 0, "0") != "0")
            {
                using(var curDb = new CDbCursorSql())
                {
                    string sel = @"SELECT SETUP_START_OPTION FROM Setup";
                    curDb.Open(sel);
                    if (!curDb.MoveFirst())
                    {
                        return false;
                    }
                    
                    if (curDb.GetString("SETUP_START_OPTION") != "FFD_PWD")
                        return false;
                }

                CPasswortDlg.ShowDialog(m_GrafikAdapter, this, 3)
                    .DoModalNotBlocking((s, r) => {
                        if (r.Status == WkModalDlgResult.OK) {
                            CBcSetup.Instance.WriteSetup(@"SETUP_START_OPTION = ''");
                            s.ReturnToParent(true);
                        }
                    });
                return true;
            }
            return false;
        }

        private void Epilog(string strTourenAnfordernTyp, string htmlCode) {
            if(StartOptionVerarbeitet()) {
                return;
            }
            
            bool bAnmeldungEinblenden = false;

            if(string.IsNullOrEmpty(ThreadData.Instance.m_strFahrer1ID))
            {
                if(TourenUtils.DatenAusTelemetrieVorhanden())
                {
                    bAnmeldungEinblenden = true;
                }
            }

            if ((WkSessionData.Instance.INI_Ablauf.GetInt("Fahreranmeldung", "FahrerAnmeldeDialog", 0) == 1 || strTourenAnfordernTyp == "8"))
            {
                if (string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
                {
                    bAnmeldungEinblenden = true;
                }
            }

            if(!bAnmeldungEinblenden && strTourenAnfordernTyp == "8")
            {
                if(   CBcSetup.Instance.m_iTourStatus != 2
                   && CBcSetup.Instance.m_iTourStatus != 3
                   && TourenUtils.ExistTour() == 0) {
                    bAnmeldungEinblenden = true;
                }
            }
            
            if(!bAnmeldungEinblenden)
            {
                if(m_iGasRueckerfassung == 8 || m_iGasRueckerfassung == 9)
                {
                    if(CBcSetup.Instance.m_iTourStatus == 2 || CBcSetup.Instance.m_iTourStatus == 3)
                    {
                        if(string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
                        {
                            bAnmeldungEinblenden = true;
                        }
                    }
                }
            }

            if(WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "RENSAVIA" && 
               WkSessionData.Instance.INI_Ablauf.GetInt("Fahreranmeldung", "FahrerAnmeldeDialog", 0) == 0) {
                bAnmeldungEinblenden = false;
            }

            if(AppModus.m_AutoBCId) {
                bAnmeldungEinblenden = false;
            }
                
            // (nicht angemeldet) LKW hat evlt. Schalter in Stellung "Fahrer" aufgeschaltet, ist aber wieder abgebaut worden
            if(   strTourenAnfordernTyp == "6" 
               && CBcSetup.Instance.m_iTourStatus == 0
               && string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID)
               && TourenUtils.ExistTour() <= 0
               && bAnmeldungEinblenden == false) {
                int anzNachrichtenausgang = TourenUtils.AnzNachrichtenausgang();
                if(!string.IsNullOrEmpty(CBcSetup.Instance.m_strBCID) && anzNachrichtenausgang > 0) {
                    ShowInformation(DE("Sie haben noch {0} unübertragene Auftrag(e)", anzNachrichtenausgang) + CWKLNG.CR + 
                                        DE("Diese müssen zunächst in Prabo erfasst werden bevor die nächste Tour geladen wird."),
                                        (s, e) => { });
                    return; 
                }
            }
            
            if(PrabordUpdate.UpdateAvailable(out string updateDir1, out string updateVersion1))
            {   
                WkEnvironment.Instance.Logger.log("UpdateAvailable updateDir=" + updateDir1 + "  updateVersion=" + updateVersion1);
                if(m_bStart) 
                {
                    ShowInformation(DE("Es ist eine neue Version gefunden worden.") + CWKLNG.CR + DE("Version") + CWKLNG.COLONBL + updateVersion1 + CWKLNG.CR + 
                    DE("Bitte starten Sie nach Prabo nach die Daten (manueller Datenabgleich)."),
                                    (s, e) => { });
                    return;
                }

                AddMenueBarItem(PrabordIcons.IDI_EXTRAS, 
                                CMDEPage.VISIBLE, 
                                DE("Neue Version vorhanden. Version") + CWKLNG.COLONBL + updateVersion1, 
                                (s, e) => { });

                if(!m_CancelUpdateMessage)
                {
                    // 20200317 - soll den onPause evt. früher stören
                    new WkRetardEventHandler(2000, (s, e) => {
                        try
                        {
                            while(!ActivityState.Instance.m_IsAppInBackground && !ActivityState.Instance.m_CancelUpdateMessage)
                            {
                                Thread.Sleep(500);
                            }
                            Thread.Sleep(1000);
                            WkEnvironment.Instance.Logger.debug(nameof(MobileMain.IsAppInBackground) + "(27) State=" + ActivityState.Instance.m_IsAppInBackground);
                            if(ActivityState.Instance.m_IsAppInBackground && !ActivityState.Instance.m_CancelUpdateMessage)
                            {
                                Thread.Sleep(1000);
                                ActivityState.Instance.m_CancelUpdateMessage = true;
                                WkEnvironment.Instance.Logger.debug(nameof(MobileMain.IsAppInBackground) + "(28) State=" + ActivityState.Instance.m_IsAppInBackground);
                                ShowInformation(DE("Es ist eine neue Version gefunden worden.") + CWKLNG.CR + DE("Version") + CWKLNG.COLONBL + updateVersion1 + CWKLNG.CR + 
                                DE("Bitte starten Sie nach Prabo nach die Daten (manueller Datenabgleich)."),
                                                (s1, e1) => { });
                                
                            }
                            else
                            {
                                ActivityState.Instance.m_CancelUpdateMessage = true;
                            }
                        }
                        catch(Exception ex)
                        {
                            WkEnvironment.Instance.Logger.error(ex.ToString());
                            ActivityState.Instance.m_CancelUpdateMessage = true;
                        }
                    });
                }

                if(bAnmeldungEinblenden) {
                    CAnmeldung.ShowDialog(m_GrafikAdapter, this)
                        .DoModalNotBlocking((s1, r1) => {
                            #if DEBUG
                                System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                                sw.Start();
                            #endif
                            TourenUtils.ClearAnmeldungDatenNachrichtenausgang();
                            WkEnvironment.Instance.Logger.Flush();
                            MobileMain.GetOsAdapter().FinishApp(0, 0); // 20200307 - NEU
                            #if DEBUG
                                WkEnvironment.Instance.Logger.debug("**sw 1 = " + sw.ElapsedMilliseconds);
                            #endif
                        });
                    return;
                }
            }
            else
            {   
                PrabordUpdate.ResumeUpdate();

                // 20231113 - #155 Prüfung ob Zusatzort bestätigt werden muss
                if(WkSessionData.Instance.INI_Ablauf.GetInt("Gas-/Gefahr- u. Kühltransport", "GasRueckerfassen", 0) == 10) {
                    int iPositionTypKunde     = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Aktionen", "AKTION_POSITIONS_TYP_6", 2, 0, "1")); 
                    int iPositionTypRollcontainer = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Aktionen", "AKTION_POSITIONS_TYP_8", 2, 0, "1"));
                    int iPositionType = -1;

                    if     (ThreadData.Instance.m_nCurActivity == iPositionTypKunde)
                        iPositionType = 6;
                    else if(ThreadData.Instance.m_nCurActivity == iPositionTypRollcontainer)
                        iPositionType = 8;

                    if(iPositionType > -1) {

                        CAbfahrtBestaetigenZusatzort.ShowDialog(m_GrafikAdapter, this, iPositionType)
                        .DoModalNotBlocking((s1, r1) => {
                        #if DEBUG
                            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                                sw.Start();
                            #endif
                            TourenUtils.ClearAnmeldungDatenNachrichtenausgang();
                            WkEnvironment.Instance.Logger.Flush();
                            MobileMain.GetOsAdapter().FinishApp(0, 0); // 20200307 - NEU
                            #if DEBUG
                                WkEnvironment.Instance.Logger.debug("**sw 1 = " + sw.ElapsedMilliseconds);
                            #endif
                        });
                        return;
                    }
                }
                if(bAnmeldungEinblenden)
                {
                    CAnmeldung.ShowDialog(m_GrafikAdapter, this)
                        .DoModalNotBlocking((s, r) => { 
                        #if DEBUG
                            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                                sw.Start();
                            #endif
                        TourenUtils.ClearAnmeldungDatenNachrichtenausgang();
                        WkEnvironment.Instance.Logger.Flush();
                        MobileMain.GetOsAdapter().FinishApp(0, 0); // 20200307 - NEU
                        #if DEBUG
                            WkEnvironment.Instance.Logger.debug("**sw 3 = " + sw.ElapsedMilliseconds);
                        #endif
                    });
                    return ;
                }

                if( CBcSetup.Instance.m_iRolle == 0 && CBcSetup.Instance.m_iTourStatus == 1)
                {
                    ZielAdresseEventHandler(null, EventArgs.Empty);
                    return ;
                }

                if(WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "RENVIVO" && CBcSetup.Instance.m_iTourStatus == 1)
                {
            	    ZielAdresseEventHandler(null, EventArgs.Empty);
                    return ;
                }


            }

            // #123
            if(m_WebView != null)
            {
                int retardTime = 1200; 
                if(m_bInitial) {
                    retardTime += 500;
                }
                m_bInitial = false;
                if(MobileMain.GetOsAdapter().DeviceModelName() == "A-317") {
                    retardTime *= 2;
                }
                new WkRetardEventHandler(retardTime, (s, e) => {

                    ChangeWebViewHtmlCode(htmlCode);

                    // 20230708 #128
                    foreach(CONDITIONS condition in m_conditions) {
                        condition.enabled = false;
                    }

                    if(WkVerbindungsStatus.GetCurrentStatus() >= WkVerbindungsStatus.EInstanzState.Disconnect) {
                        m_NO_CONN = true;
                    }

                    AktualisiereFahrename();
                    UpdateMailDashButton();
                    SetGSMStatus();

                    WkEnvironment.Instance.Logger.Flush();
                    TourAnfordern(null);
                    // #130 Warten mit manuellem nach vorne kommen, bis Pb wirklich ganz oben ist
                    while(MobileMain.IsAppInBackground) {
                        Thread.Sleep(500);
                    }
                    Thread.Sleep(1000);
                    MobileMain.GetInstance().AppInBackgroundHasCought();
                });
                return;
            }
            
            WkEnvironment.Instance.Logger.Flush();
            TourAnfordern(null); // Tour anfordern

            return;
        }

        // Sprache wird geladen sobald die Anzeige beginnt (MobilMain)
        private void LoadLNGandRefreshPage()
        {
            // m_LanguageIsLoaded sollte nie false sein. Trotzdem hier prüfen. (wir rufen ja auch bei BackButton auf)
            if(m_LanguageIsLoaded) {
                return ;
            }
            m_LanguageIsLoaded = true;

            string configuredLang = WkSessionData.Instance.INI_Layout.GetString("Allgemein", "Language", CWKLNG.STANDARD);
            if(configuredLang != CWKLNG.m_CurrentLanguage) {
                var cur = MobileMain.GetOsAdapter().WaitCursor();
                cur.Start(DE("Sprache wird auf {0} geändert ...", configuredLang) + " ...", 120, 
                    (s1, e) => {
                        CWKLNG.RequestLanguage(configuredLang);

                        cur.Cancel();
                        string htmlCode = HtmlCodeVorschreiben();
                        if(string.IsNullOrEmpty(htmlCode)) {
                            new WkRetardEventHandler(5000, (s2, e1) => {
                                ShowInformation(DE("Die Sprache wurde geändert!") + CWKLNG.CR + DE("Bitte Prabo-Seite neu laden!"), (s, r) => {});
                                return;
                            });
                        }
                        else {
                           try
                           { 
                               // Bedingungen die sich ändern (state == false)
                            foreach(CONDITIONS condition in m_conditions) {
                                    htmlCode = htmlCode.Replace(condition.actEx + condition.act, "");
                                    htmlCode = htmlCode.Replace(condition.otherEx + condition.other, "");
                                    htmlCode = htmlCode.Replace(condition.actEx + "NACHT" + condition.act, "");
                                    htmlCode = htmlCode.Replace(condition.otherEx + "NACHT" + condition.other, "");
                            }
                           }
                           catch(Exception e1) {
                                WkEnvironment.Instance.Logger.error(e1.ToString());
                           }
                            ChangeWebViewHtmlCode(htmlCode);
                        }
                    });
                return;
            }
        }

        // 20250318 - NEU - PPBV-355
        public void UpdateDateTime(object sender, EventArgs args) {

            // 20252803 - NEU
            if(m_Timer is null) {  
                return;
            }

            IWkGrafikElement element = this.GetElement("IDC_ZIELADRESSE");
            if(element is null) {
                m_Timer = null;
                return ;
            } 

            DateTime currentTime = DateTime.Now;

            string text = AnzeigeTourposUnterbrochen();
            if(string.IsNullOrEmpty(text)) {
                m_Timer = null;
                RefreshDialog();
                return ;
            }
            m_GrafikAdapter.UpdateText(element, text);
            
            m_Timer.StartTimer();
        }

        // 20250429 - NEU - PPBV-355
        private string AnzeigeTourposUnterbrochen()
        {
            if(WkSessionData.Instance.INI_Ablauf.GetInt("Aktionen", "ZeitZaehlerPauseManuell", 0) == 1 &&
                  ThreadData.Instance.m_nCurActivity == CBcSetup.Instance.m_nPauseManuellDefault) {
                
                ++m_iDauerManuellePause;
                TimeSpan ts;
                System.DateTime now;
                string pauseStart;
                string pausereDauer;

                ts = new TimeSpan(0, 0, m_iDauerManuellePause);
                now = System.DateTime.Now - ts;
                pauseStart = now.ToString("HH:mm");

                pausereDauer = string.Format("{0:D2}:{1:D2}:{2:D2}", m_iDauerManuellePause / 3600,
                                                                     m_iDauerManuellePause % 3600 / 60,
                                                                     m_iDauerManuellePause % 60);
                return string.Format("Manuelle Pause!" +
                    "\n\nPause seit {0} Uhr" +
                     "\nDauer:  {1}" +
                    "\n\nPause beenden", pauseStart, pausereDauer);
            }

            if(m_iTourPosStatus != TourposStatus.Unterbrochen) {
                return "";
            }
            
            CBcSetup.Instance.m_iTourPosUnterbrochen++;

            string dauerUnterbrochen;
            string text;
            DB_KUNDEN_DATEN kundendaten;
            string strName1;
            
            dauerUnterbrochen = string.Format("{0:D2}:{1:D2}:{2:D2}", CBcSetup.Instance.m_iTourPosUnterbrochen / 3600,
                                                                      CBcSetup.Instance.m_iTourPosUnterbrochen % 3600 / 60,
                                                                      CBcSetup.Instance.m_iTourPosUnterbrochen % 60);

            ThreadData.Instance.m_bActivityIsLocked = false; // 20191218

            text = JalreRio.LNG.DE("Abladevorgang für\n{0}\nist unterbrochen!\n\nDauer:  {1}\n\nFortsetzen");
            kundendaten = new DB_KUNDEN_DATEN();
            TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, kundendaten);
            strName1 = kundendaten.strName1;
            if(WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "SOLVONOR")
            {
                strName1 = string.Format("VKST {0}", kundendaten.strKdNr);
            }
            if(WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "VELRONIX")
            {
                // #104
                strName1 = string.Format("{0} - {1}\n{2}", kundendaten.strKdNr, kundendaten.strName1, kundendaten.strOrt);      
            }
            
            return string.Format(text, strName1, dauerUnterbrochen);
        }

        /// <summary>A part of the page text that is shown only while its condition holds (#128).</summary>
        private class CONDITIONS
        {
            public bool enabled;
            public string act = "";
            public string actEx = "";
            public string other = "";
            public string otherEx = "";
        }
        private System.Collections.Generic.List<CONDITIONS> m_conditions = new System.Collections.Generic.List<CONDITIONS>();

        /// <summary>Page text last generated by RefreshDialog, kept for LoadLNGandRefreshPage.</summary>
        private string m_strHtmlCode = "";

        private string HtmlCodeVorschreiben()
        {
            return m_strHtmlCode;
        }

        private void ChangeWebViewHtmlCode(string htmlCode)
        {
            // The delayed update may come after the page was closed, when it has no adapter any more.
            if (m_WebView is IWkHasHtml webView && m_GrafikAdapter != null)
            {
                m_GrafikAdapter.RunOnUiThread(new Action(() => webView.SetHtml(htmlCode)));
            }
        }
    }
}
