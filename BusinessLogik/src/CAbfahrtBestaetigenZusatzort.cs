/*
 * Confirmation page for leaving an extra stop, configured by a position type (6, 7 or 8). The
 * constructor unlocks the activity, marks the dialog active and applies the INI default activity
 * for that type at position 0. It then builds the page and registers a background listener. While
 * the page is open, the listener shows one driving warning at a time for types 6 and 8. OK removes
 * the listeners, applies the position 1 default, reports Ok to the callback registered with
 * DoModalNotBlocking, clears the active flag and disposes the page.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Windows;
using JalreRio;
using Interfaces;
using WkBase;
using PageBase;

namespace BusinessLogik
{
    /// <summary>
    /// Abfahrt vorgesehen aus WkWin_Menue (z.B. AbfahrtBeiKunde oder AbfahrtBeabreitung). Es wird eine Zieltätigkeit vorgeschlagen.
    /// </summary>
    public class CAbfahrtBestaetigenZusatzort : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// Static flag, set in InitializeData and cleared only in OnOK.
        /// </summary>
        public static bool m_bDlgAbfahrtBestaetigenZusatzortAktiv = false;

        /// <summary>
        /// Position type that selects the INI entry, the texts, the OK button label and whether the
        /// driving warning applies.
        /// </summary>
        private readonly int m_iPositionstyp;
        /// <summary>
        /// True while a driving warning is on screen, so OnBackground does not stack further
        /// warnings.
        /// </summary>
        private bool m_bHinweisbeiFahrt;

        Interfaces.IWkModalDlgEventHandler m_ModalEvent;     // methode des Events; wird mit dem Ergebnis aufgerufen 
                                                             // new instance; no initialization
        public static CAbfahrtBestaetigenZusatzort ShowDialog(
           IWkGrafik grafikAdapter,
           IWkBasicDialog parent,
           int iPositionstyp)
        {
            // Only constructs the page; the caller chains DoModalNotBlocking to receive the Ok
            // result.
            return new CAbfahrtBestaetigenZusatzort(grafikAdapter, parent, iPositionstyp);
        }
        /// <summary>
        /// Nach Aufruf des Dialoges sofort, ohne dass der Parent auf DialogErgebnis warten muss, zurückkehren
        /// </summary>
        /// <param name="weiter"></param>
        /// <returns></returns>
        public WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
        {
            // Stores the callback that OnOK reports to, and returns the page for chaining.
            m_ModalEvent = weiter;
            return this;
        }
        // ctor
        public CAbfahrtBestaetigenZusatzort(
           IWkGrafik grafikAdapter,
           IWkBasicDialog parent,
           int iPositionstyp) :
           base(309, grafikAdapter, parent, true)
        {
            m_iPositionstyp = iPositionstyp;
            // Clears any activity lock before the default activity is applied.
            ThreadData.Instance.m_bActivityIsLocked = false;

            // Data is initialised before the page, so the chooser shows the activity already set
            // from the INI.
            InitializeData();
            InitializePage();
        }
        /// <summary>
        /// Marks the dialog active, resets the warning guard and applies the position 0 default
        /// activity for this type.
        /// </summary>
        private void InitializeData()
        {
            m_bDlgAbfahrtBestaetigenZusatzortAktiv = true;
            m_bHinweisbeiFahrt = false;

            // Aktivität/Aktion zuweisen
            SetzeTaetigkeitVorgabeINI(0);
        }//InitializeDaten

        /// <summary>
        /// For types 6, 7 and 8 the activity comes from the matching AKTION_POSITIONS_TYP_n entry
        /// at position iPosINI (0 when the page opens, 1 on OK), with "1" as fallback; any other
        /// type keeps the current activity. Example: type 7, current activity 1, INI value 3 at
        /// position 0 switches to 3 and writes "SETUP_AKTION = 3". If position 1 also holds 3, OK
        /// then writes nothing.
        /// </summary>
        private void SetzeTaetigkeitVorgabeINI(int iPosINI)
        {
            int iAktivitaet = ThreadData.Instance.m_nCurActivity;

            if (m_iPositionstyp == 6)
            {
                iAktivitaet = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Aktionen"),
                   CWKLNG.NOWKT("AKTION_POSITIONS_TYP_6"), 2, iPosINI, CWKLNG.NOWKT("1")));
            }
            else if (m_iPositionstyp == 7)
            {
                iAktivitaet = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Aktionen"),
                   CWKLNG.NOWKT("AKTION_POSITIONS_TYP_7"), 2, iPosINI, CWKLNG.NOWKT("1")));
            }
            else if (m_iPositionstyp == 8)
            {
                iAktivitaet = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Aktionen"),
                   CWKLNG.NOWKT("AKTION_POSITIONS_TYP_8"), 2, iPosINI, CWKLNG.NOWKT("1")));
            }
            //
            if (iAktivitaet != ThreadData.Instance.m_nCurActivity)
            {
                // Only a real change updates ThreadData and the vehicle state, sends record 211
                // and writes the setup line.
                ThreadData.Instance.m_nCurActivity = iAktivitaet;
                WkSessionData.Instance.Set_VEHICLE_STATE(iAktivitaet);
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
                string strSETUP_AKTION = String.Format(CWKLNG.NOWKT("SETUP_AKTION = {0}"), iAktivitaet);
                CBcSetup.Instance.WriteSetup(strSETUP_AKTION);
            }
        }//SetzeTaetigkeitVorgabeINI

        public override void InitializePage()
        {
            SetDefaultOrientationMode();
            DisableBackButton();
            SetTitel(LNG.DE(CWKLNG.WKT_ABFAHRT_VORGESEHEN_91092));
            // ------------------------
            //          -SOFTKEYS
            // ------------------------
            //
            // anrufen
            if (CBcSetup.Instance.m_bTelefonFunktionen)
            {
                AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_EXTRAS, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_TELEFONSUPPORT_12184), new EventHandler(StartPhoneSupport));
                AddMenueBarSpace(0.7, 0.2);
            }
            // mail
            AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_MAIL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_MAIL_11877), new EventHandler(OnMail));
            AddMenueBarSpace(0.7, 0.2);
            // tourübersicht
            AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_TOUR, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_TOUR_17298), new EventHandler(OnTourUebersicht));
            AddMenueBarSpace(0.7, 0.2);
            // info
            AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_INFO_72990), new EventHandler(OnInfo));
            AddMenueBarSpace(0.7, 0.2);
            // exit
            AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_Beenden_73074), new EventHandler(ExitOnClick));
            //
            // Text
            string strErlaubt = CWKLNG.WKT_MAIN_MENUE_21904 + CWKLNG.COLON + CWKLNG.CR;
            string strText2;
            // Type 6 shows the extra-stop arrival and confirmation text. Every other type shows
            // the normal-trip text with the continue wording.
            if (m_iPositionstyp == 6)
            {
                strErlaubt = strErlaubt + CWKLNG.WKT_Zusatzort_ANFAHRT_93944 + CWKLNG.CR;
                strText2 = String.Format(CWKLNG.WKT_Zusatzort_ABFAHRT_93945, CWKLNG.WKT_Zusatzort_BESTAETIGEN_93946 + CWKLNG.CR);
                strErlaubt += strText2;
            }
            else
            {
                strErlaubt = strErlaubt + CWKLNG.WKT_NORMALFAHRT_92358 + CWKLNG.CR;
                strText2 = String.Format(CWKLNG.WKT_Zusatzort_ABFAHRT_92359, CWKLNG.WKT_Weiterfahren_JA_92351) + CWKLNG.CR;
                strErlaubt += strText2;
            }
            RootElement = AddLabel(AutoID, CMDEPage.PlaceNotSpecified, CMDEPage.Size_WrapContent, strErlaubt, NullWkEventHandler);
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            // ------------------------
            //     AKTION AUS DATENBANK 
            // ------------------------            
            //----------------------
            // Aktionsanzeige
            // ------------------------
            WkElementProperties props5 = EditTextProps(0.8);
            props5.Border = 2;
            props5.BorderColor = m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray);
            string strDetailaktion;             // string für Aktionsbez
            strDetailaktion = TourenUtils.GetAktionBez(ThreadData.Instance.m_nCurActivity);
            string strAktionBez = (WkUtil.Coalesce(strDetailaktion, "").Trim());
            AddChooser(CWKLNG.NOWKT("IDC_AKTION"), BelowPreviousElement, props5, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_PAUSE), strAktionBez, null, new WkEventHandler(OnAktionAuswahl));
            // The main dialog's action text is updated with the untrimmed description, so it
            // matches the activity just applied.
            WkSessionData.Instance.m_PrabordDlg.m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_AKTION")), strDetailaktion);
            AddFiller(AutoID, BelowPreviousElement, 2);

            // ------------
            //     O-K
            // ------------        
            WkElementProperties props1 = WkElementProperties.CreateSize(1.0);
            props1.emphasized = true;
            props1.SetTextColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));
            if (!JalreRio.WkEnvironment.Instance.IsXForm)
            {
                props1.SetTextSize(JalreRio.WkEnvironment.Instance.PreferredTextSizeHuge);
            }
            // The OK label follows the same type 6 versus other split as the text above.
            if (m_iPositionstyp == 6)
            {
                AddButton(AutoID, BelowPreviousElement, props1, CWKLNG.WKT_Zusatzort_BESTAETIGEN_93946, new WkEventHandler(OnOK));
            }
            else
            {
                AddButton(AutoID, BelowPreviousElement, props1, CWKLNG.WKT_Weiterfahren_JA_92351, new WkEventHandler(OnOK));
            }
            AddFiller(AutoID, BelowPreviousElement, 2);
            // ExitButton: MobilerDatenTerminal soll wenn von Partnerfirma mitgegeben auch ohne Tour beendet werden können
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            // A second exit entry below the OK button uses the same handler as the menu bar exit
            // item.
            AddChooser(CWKLNG.NOWKT("IDC_BTN_PRABORD_BEENDEN"), BelowPreviousElement, props5, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_SUSPEND), LNG.DE(CWKLNG.WKT_Beenden_73074), null, new WkEventHandler(ExitOnClick));
            // listener ist aktiv
            WkScheduler<IWkBackground>.Instance.AddListener(OnBackground);
            ResumePageLayout(RootElement);
        }//InitializePage

        /// <summary>
        /// Skips when a warning is already showing, when not driving, or when the type is neither 6
        /// nor 8. Type 6 gets the extra-stop warning and type 8 the transfer-point warning.
        /// Example: type 8 while driving shows one warning, and later calls return early until it
        /// is closed.
        /// </summary>
        private void OnBackground(IWkBackground fahren)
        {
            if (m_bHinweisbeiFahrt)
            {
                return;
            }
            if (!TourenUtils.Fahren())
            {
                return;
            }
            if (m_iPositionstyp != 6 && m_iPositionstyp != 8)
            {
                return;
            }
            // The guard is set before the message appears, so background calls arriving meanwhile
            // return early.
            m_bHinweisbeiFahrt = true;
            string strText;
            if (m_iPositionstyp == 6)
            {
                strText = CWKLNG.WKT_________HINWEIS_anfahren_zusatzort_93947;
            }
            else
            {
                strText = CWKLNG.WKT_UMLADEPUNKT_BERUEHRT_93113;
            }
            // Closing the warning clears the guard, so the next driving detection can warn again.
            ShowError(strText, (object s, EventArgs r) =>
            {
                m_bHinweisbeiFahrt = false;
            });
        }//OnBackground

        public void OnAktionAuswahl(Object sender, System.EventArgs e) { }

        // Extras anzeigen
        public void OnExtras(System.Object sender, System.EventArgs e)
        {
            CExtras.ShowDialog(m_GrafikAdapter, this);
        }
        // anklingeln
        public void StartPhoneSupport(Object sender, System.EventArgs e)
        {
            bool bSTART_PHONE_TRICK = true;
            string strSupport = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Telefon"), CWKLNG.NOWKT("TelefonSupport"), "", 0);

            if (bSTART_PHONE_TRICK)
            {
                // Passes the trimmed configured support number to the OS phone adapter.
                IWkOs adapter = MobileMain.GetOsAdapter();         // muss awlty angelegt sein        
                adapter.StartPhone(strSupport.Trim());
                return;
            }
            if (string.IsNullOrEmpty(strSupport))
            {
                base.ShowInformation(LNG.DE(CWKLNG.WKT_TELEFON_NICHT_MOEGLICH_72972));
                return;
            }
            IWkOs adapter2 = MobileMain.GetOsAdapter();          // muss awlty angelegt sein                        
            adapter2.StartPhone(strSupport.Trim());
        }//StartPhoneSupport
         // mail.
        public void OnMail(Object sender, System.EventArgs e)
        {
            CPostEingang dlg = CPostEingang.ShowDialog(m_GrafikAdapter, this, true, false);
        }//OnMail

        // TourenÜbersicht anzeigen
        public void OnTourUebersicht(Object sender, System.EventArgs e)
        {
            // Only a CANCEL result returns from the overview without a refresh.
            CDialogTourenUebersicht.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking((IWkModalDlg s, WkModalDlgResult r) =>
            {
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    s.ReturnToParent(false);
                }
            });
        }//OnTourUebersicht
         // Infobutton: aktuellen Wert in Meldung ausgeben.
        public void OnInfo(Object sender, System.EventArgs e)
        {
            base.ShowInformation("" + LNG.DE(CWKLNG.WKT_VERSION_72994) + CWKLNG.NOWKT(":\n") + TourenUtils.GetSystemInfo());
        }//OnInfo
        // o-k
        public void OnOK(Object sender, System.EventArgs e)
        {
            // Listeners are removed first so that no driving warning can appear while the page is
            // being closed.
            JalreRio.SchedulerContainer.Instance.RemoveAllListeners(this);
            Int32 iAktivitaet = ThreadData.Instance.m_nCurActivity;
            // Applies the position 1 INI default for this type before the callback runs, so the
            // callback sees the new current activity.
            SetzeTaetigkeitVorgabeINI(1);
            {
                // Without a registered callback, an error is shown and the page returns to its
                // parent; otherwise the callback receives Ok.
                if (m_ModalEvent == null)       //sollte nicht passieren
                {
                    ShowError(LNG.DE(CWKLNG.WKT_____ERROR_____72958));
                    ReturnToParent(false);
                }
                else
                {
                    m_ModalEvent(this, WkModalDlgResult.Ok);
                }
            }
            // The active flag is cleared and the page disposed after the callback, in both
            // branches.
            m_bDlgAbfahrtBestaetigenZusatzortAktiv = false;
            Dispose();
        }//OnOK
        // cancel
        public override void OnCancel(Object sender, System.EventArgs args)
        {
        }//OnCancel
         // wird aufgerufen wenn wir zum Delphi page control zurueckkehren
        public override void OnDestroy()
        {
            // Only writes an event log entry carrying the type name.
            EventLog(LNG.DE(CWKLNG.WKT_UNREGISTER_SCHEDULER_72971, GetType().ToString()));
        }
        /// <summary>
        /// Wir reichen Ansuchen nach Rückkehr diese an die Base Class weiter
        /// </summary>
        /// <param name="refreshDialog"></param>
        /// <returns></returns>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog) { return base.ReturnToParent(refreshDialog); }
    }//CAbfahrtBestaetigenZusatzort
}
