/*
 * Confirmation page shown when departure is allowed instead of loading; it preselects a target
 * action and asks the driver to confirm. InitializePage builds the menu bar and sets the current
 * activity from the AKTION_STARTLAGER INI entry or the arrival default. It stores that activity in
 * ThreadData and writes it to the setup, then shows the action chooser, an optional hint icon, the
 * OK button and the customer address. The caller must register its result callback through
 * DoModalNotBlocking; OnOK passes Ok to that callback and disposes the page. Changing the action
 * in OnAktionAuswahl updates the shared ThreadData, WkSessionData and CBcSetup state and sends the
 * matching records.
 */
using System;
using static CWKLNG;
using System.Collections.Generic;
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
    /// Abfahrt vorgesehen aus Datenbank. Es wird eine Zieltätigkeit vorgeschlagen.
    /// </summary>
    public class CAbfahrtBestaetigen : PrabordBasePage, IWkModalDlg
    {
        // Events
        Interfaces.IWkModalDlgEventHandler m_ModalEvent;     // methode des Events; wird mit dem Ergebnis aufgerufen 
        // new instance; no initialization
        public static CAbfahrtBestaetigen ShowDialog(
           IWkGrafik grafikAdapter,
           IWkBasicDialog parent)
        {
            // Only constructs the page, which also builds its layout. Chain DoModalNotBlocking on
            // the result so OnOK has a callback to report to.
            return new CAbfahrtBestaetigen(grafikAdapter, parent);
        }
        /// <summary>
        /// Nach Aufruf des Dialoges sofort, ohne dass der Parent auf DialogErgebnis warten muss, zurückkehren
        /// </summary>
        /// <param name="weiter"></param>
        /// <returns></returns>
        public WkBasicDialog DoModalNotBlocking( Interfaces.IWkModalDlgEventHandler weiter )
        {
            // Stores the callback that OnOK invokes with the Ok result, and returns the page so it
            // can be chained straight after ShowDialog.
            m_ModalEvent = weiter;
            return this;
        }
        // ctor
        public CAbfahrtBestaetigen(
           IWkGrafik grafikAdapter,
           IWkBasicDialog parent)
           : base(308, grafikAdapter, parent, true)
        {
            // The whole page is built inside the constructor, so the CBcSetup, ThreadData and INI
            // values that InitializePage reads must be set before the dialog is created.
            InitializePage();
        }
        public override void InitializePage()
        {
            SetDefaultOrientationMode();
            DisableBackButton();
            SetTitel(LNG.DE(CWKLNG.WKT_ABFAHRT_ERLAUBT_STATT_LADUNG_72961));
            string strAktionBez;
            WkElementProperties props;
            // ------------------------
            //          -SOFTKEYS
            // ------------------------
            //
            // ext
            AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_EXTRAS, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_EXTRAS_22411), new EventHandler(OnExtras));
            AddMenueBarSpace(0.7, 0.2);
            // anrufen
            if (CBcSetup.Instance.m_bTelefonFunktionen)
            {
                AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_EXTRAS, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_TELEFONSUPPORT_12184), new EventHandler(StartPhoneSupport));
                AddMenueBarSpace(0.7, 0.2);
            }
            // mail
            AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_MAIL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_MAIL_11877), new EventHandler(OnMail));
            AddMenueBarSpace(0.7, 0.2);
            // The tour-info item is added only when the Allgemein/Firma INI entry equals one
            // specific value; OnClickTourInfo repeats the same check before it opens anything.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR"))
            {
                AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_MAIL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_TOURINFO_82201), new EventHandler(OnClickTourInfo));
                AddMenueBarSpace(0.7, 0.2);
            }
            // tourübersicht
            AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_TOUR, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_TOUR_17298), new EventHandler(OnTourUebersicht));
            AddMenueBarSpace(0.7, 0.2);
            // info
            AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_INFO_72990), new EventHandler(OnInfo));
            // text
            string strErlaubt = CWKLNG.WKT_ABFAHRT_VORGESEHEN_72957;
            // This label becomes RootElement, which ResumePageLayout lays out at the end; every
            // later element is placed below the one added before it.
            RootElement = AddLabel(AutoID, CMDEPage.PlaceNotSpecified, CMDEPage.Size_WrapContent, strErlaubt, NullWkEventHandler);
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            // ------------------------
            //     AKTION AUS DATENBANK 
            // ------------------------            
            Boolean bVKSTInfoVorhanden = false;
            string strID;
            //
            // Wenn Ladehinweis für die ganze Tour hinterlegt ist und zur Zeit nur Ladepositionen bis zum Ende
            // oder bis zur nächsten Entladeposition kommen, diese allerdings noch nicht gescannt wurden. 
            //
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LadevorgangKurz"), 0) == 4)
            {
                strID = CBcSetup.Instance.m_strTourPosID;
                while (TourenUtils.TourPositionHatNurLaden(strID))
                {
                    if (TourenUtils.HasVKSTInfo(strID))
                    {
                        bVKSTInfoVorhanden = true;
                        break;
                    }
                    strID = TourenUtils.GetNextTourpos(strID);
                }
            }

            // Starts from the arrival default, but the INI value replaces it whenever it is
            // non-empty. Because the INI lookup falls back to "1", the arrival default is kept
            // only when the entry exists and is empty.
            Int32 iAktivitaet = CBcSetup.Instance.m_nAnkunftDefault;
            string strFILTER = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_STARTLAGER"), CWKLNG.NOWKT("1"));
            if (!string.IsNullOrEmpty(strFILTER))
            {
                iAktivitaet = WkUtil.ToInt(strFILTER);
            }
            // The chosen activity becomes the current one for the whole session and is persisted
            // as a setup line such as "SETUP_AKTION = 5" when the activity is 5.
            ThreadData.Instance.m_nCurActivity = iAktivitaet;
            string strSETUP_AKTION = string.Format(CWKLNG.NOWKT("SETUP_AKTION = {0}"), iAktivitaet);
            CBcSetup.Instance.WriteSetup(strSETUP_AKTION);

            // ------------------------
            // Aktionsanzeige
            // ------------------------
            props = JalreRio.WkEnvironment.Instance.IsXForm ? EditTextProps(1.0) : EditTextProps(0.8);
            props.Border = 2;
            props.BorderColor = m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGray);

            // A missing description becomes an empty string, so the chooser always gets non-null,
            // trimmed text.
            strAktionBez = (WkUtil.Coalesce(TourenUtils.GetAktionBez(ThreadData.Instance.m_nCurActivity), "").Trim());
            AddChooser(CWKLNG.NOWKT("IDC_AKTION"), BelowPreviousElement, props, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_PAUSE), strAktionBez, null,
               new WkEventHandler(OnAktionAuswahl));
            // After this filler, the hint icon is added only when the scan above found a load-only
            // position with hint info; tapping it runs ShowVKSTInfo.
            AddFiller(AutoID, BelowPreviousElement, 1);
            // -----------------------------
            // Hinweise
            // -----------------------------
            if (bVKSTInfoVorhanden)
                AddDrawable(CWKLNG.NOWKT("IDC_HINWEISE"), BelowPreviousElement + Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")), IconSizeLarge, PrabordBasePage.PrabordIcons.IDI_INFO, new WkEventHandler(ShowVKSTInfo));
            AddFiller(AutoID, BelowPreviousElement, 2);
            // ------------
            //     O-K
            // ------------
            WkElementProperties props3 = WkElementProperties.CreateSize(1.0, 0.15);
            props3.emphasized = true;
            props3.SetTextColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));
            if (!JalreRio.WkEnvironment.Instance.IsXForm)
            {
                props3.SetTextSize(JalreRio.WkEnvironment.Instance.PreferredTextSizeHuge);
            }
            props3.CornerRadius = m_GrafikAdapter.WkResources.PrimaryCornerRadius;
            // OnOK, not a separate command, hands the Ok result to the registered callback.
            AddButton(AutoID, BelowPreviousElement, props3, LNG.DE(CWKLNG.WKT_ABFAHRT_ERLAUBT_STATT_LADUNG_72961), new WkEventHandler(OnOK));
            AddFiller(AutoID, BelowPreviousElement, 1);

            // -------------
            // Empfänger Info
            // -------------
            // kundendaten abfragen
            DB_KUNDEN_DATEN psKunde = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
            string strKunde = string.Format(CWKLNG.NOWKT("{0}\n{1}\n{2}\n{3}-{4}  {5}"), psKunde.strName1, psKunde.strName2, psKunde.strStrasse, psKunde.strLand, psKunde.strPLZ, psKunde.strOrt);
            AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, strKunde, NullWkEventHandler);
            // Layout is resumed only after every element has been added, anchored at RootElement.
            ResumePageLayout(RootElement);
        }
        // Hinweise zu Tourposition und Lieferadresse anzeigen
        protected void ShowVKSTInfo(Object sender, System.EventArgs args)
        {
            // Repeats the forward walk from InitializePage without stopping early, collecting
            // every load-only position with info (TPList). It also collects the unloading
            // positions of the shipment units loaded there that carry info (VEList). Both lists
            // are then turned into one combined hint dialog.
            List<string> VEList = new List<string>();
            List<string> TPList = new List<string>();

            string strID = CBcSetup.Instance.m_strTourPosID;
            // Hinweise TourPos
            while (TourenUtils.TourPositionHatNurLaden(strID))
            {
                if (TourenUtils.HasVKSTInfo(strID))
                {
                    TPList.Add(strID);
                }
                //Hint-009 Hinweise zur Lieferadresse; Einlesen der zugehörigen VEID's grouping ist sinnlos, da: jede Position kann mehrere VE besitzen und jede VE_EntladeTopos ist verschieden
                CDbCursorSql dbCC = new CDbCursorSql();
                try
                {
                    string strSql = string.Format(NOWKT("SELECT DISTINCT VE_ID_TOURPOS_ENTLADEN FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}'"), (strID ?? "").Replace("'", "''"));
                    dbCC.Open(strSql);
                    if (dbCC.MoveFirst())
                    {
                        do
                        {
                            String strVE_ENTLADUMG = dbCC.GetString(NOWKT("VE_ID_TOURPOS_ENTLADEN"));
                            // Different loading positions can point to the same unloading
                            // position. The Contains check keeps each one once, so if A and B both
                            // unload at X, X is checked and added only once.
                            if (!VEList.Contains(strVE_ENTLADUMG))
                            {
                                if (TourenUtils.HasVKSTInfo(strVE_ENTLADUMG))
                                    VEList.Add(strVE_ENTLADUMG);
                            }
                        } while (dbCC.MoveNext());
                    }
                }
                finally
                {
                    // The cursor is disposed in finally, so it is released even when opening or
                    // reading throws.
                    if (dbCC != null)
                        dbCC.Dispose();
                }
                // Moves on to the next position; the loop ends at the first position that does not
                // only load.
                strID = TourenUtils.GetNextTourpos(strID);
            }
            string strHinweisTP = "";
            string strHinweisVK = "";
            // Both ID lists are resolved to hint objects in one call each. Every hint is rendered
            // with its own header line and separated by CRLF.
            CTourPosHinweise[] arr1 = TourenUtils.GetHinweise(TPList.ToArray());
            CTourPosHinweise[] arrVK = TourenUtils.GetHinweise(VEList.ToArray());
            // info.
            foreach (CTourPosHinweise t in arr1)
            {
                strHinweisTP = strHinweisTP + t.ToText("Hinweise zur Tourposition: \r\n", null) + CWKLNG.CRLF;
            }
            foreach (CTourPosHinweise t in arrVK)
            {
                strHinweisVK = strHinweisVK + t.ToText("\r\n\r\nHinweise zur Lieferadresse: \r\n", null) + CWKLNG.CRLF;
            }
            strHinweisTP = strHinweisTP.Trim();
            strHinweisVK = strHinweisVK.Trim();
            // When neither group produced any text, no dialog is shown at all.
            if (strHinweisVK.Length == 0 && strHinweisTP.Length == 0)
                return;
            // Tour-position hints come first, then a dashed separator, then delivery-address
            // hints. Closing the dialog returns to this page without a refresh.
            CVKSTInfo.ShowDialog(m_GrafikAdapter, this, strHinweisTP + CWKLNG.CRLF, CWKLNG.NOWKT("\n------------------------------------------------\n\n") + strHinweisVK, "",
               new Interfaces.IWkModalDlgEventHandler((Interfaces.IWkModalDlg s, Interfaces.WkModalDlgResult r) =>
               {
                   s.ReturnToParent(false);
               }));
        }
        // Aktion für KommandoMenü anzeigen
        public void OnAktionAuswahl(Object sender, System.EventArgs e)
        {
            // Saves the current lock state and locks the activity while the chooser is open. The
            // callback restores the saved value whatever the result, so a lock that was already
            // set stays set.
            bool bActivityIsLocked = ThreadData.Instance.m_bActivityIsLocked;

            ThreadData.Instance.m_bActivityIsLocked = true;
            CAktionAuswahl.ShowDialog(m_GrafikAdapter, this, false).DoModalNotBlocking((IWkModalDlg s, WkModalDlgResult r) =>
            {
                CAktionAuswahl cSrc = (CAktionAuswahl)s;

                // Only an OK result with an action different from the current one changes
                // anything. Cancelling, or choosing the same action again, writes nothing.
                if (r.Status == Interfaces.WkModalDlgResult.OK)
                {
                    int iNewAKTIONID = cSrc.selected_AKTION_ID;

                    string strNewBez;

                    strNewBez = TourenUtils.GetAktionBez(iNewAKTIONID);
                    int iCurAKTIONID = ThreadData.Instance.m_nCurActivity;
                    if (ThreadData.Instance.m_nCurActivity != iNewAKTIONID)
                    {
                        // Order on change: persist the setup line, update ThreadData and the
                        // vehicle state, then send record 211, plus record 215 when a remark was
                        // requested.
                        string strSETUP_AKTION = String.Format(NOWKT("SETUP_AKTION = {0}"), iNewAKTIONID);
                        CBcSetup.Instance.WriteSetup(strSETUP_AKTION);

                        ThreadData.Instance.m_nCurActivity = iNewAKTIONID;
                        WkSessionData.Instance.Set_VEHICLE_STATE(iNewAKTIONID);
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
                        if (cSrc.m_bMitBemerkung)
                        {
                            string strSatzart215Info = cSrc.m_strKommentar;
                            // A missing remark is sent as an empty string.
                            if (strSatzart215Info == null)
                                strSatzart215Info = "";
                            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart215(iNewAKTIONID, strSatzart215Info);
                        }
                        // Aktion Aktivität in meinen Dialog aktualisieren!
                        m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_AKTION")), strNewBez);
                        // Aktion Aktivität im Prabord Dialog aktualisieren!
                        WkSessionData.Instance.m_PrabordDlg.m_GrafikAdapter.UpdateText(
                           GetElement(CWKLNG.NOWKT("IDC_AKTION")), strNewBez);

                        // Choosing an action that is not a driving activity switches the driving
                        // state off; choosing a driving one leaves it as it is.
                        if (!cSrc.istFahrendeTaetigkeit)
                        {
                            CWkFahren.Instance.SetDrivingState(false);
                        }
                    }
                }

                ThreadData.Instance.m_bActivityIsLocked = bActivityIsLocked;

                // Returns from the chooser with a refresh, whether or not the action changed.
                s.ReturnToParent(true);
            });
        }
        // Extras anzeigen
        public void OnExtras(System.Object sender, System.EventArgs e)
        {
            CExtras.ShowDialog(m_GrafikAdapter, this);
        }
        // anklingeln
        public void StartPhoneSupport(Object sender, System.EventArgs e)
        {
            // On any OS other than Windows the configured number is passed to the phone at once.
            // The message for a missing number is only reached on Windows.
            bool bSTART_PHONE_TRICK = (JalreRio.WkEnvironment.Instance.OS != JalreRio.WkEnvironment.OS_WINDOWS);
            string strSupport = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Telefon"), CWKLNG.NOWKT("TelefonSupport"), "", 0);

            if (bSTART_PHONE_TRICK)
            {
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
        }
        // mail.
        public void OnMail(Object sender, System.EventArgs e)
        {
            CPostEingang dlg = CPostEingang.ShowDialog(m_GrafikAdapter, this, true, false);
        }
        // Tourinfo
        public void OnClickTourInfo(Object sender, System.EventArgs e)
        {
            // Does nothing without a current tour, or when the company INI entry does not match
            // the value that enables the menu item.
            if (String.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
                return;

            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("SOLVONOR"))
                return;

            // Closing the tour info returns here with a refresh.
            CTourInfo.ShowDialog(m_GrafikAdapter, this, CBcSetup.Instance.m_strTourID).DoModalNotBlocking((IWkModalDlg s, WkModalDlgResult r) =>
            {
                s.ReturnToParent(true);
            });
        }
        // TourenÜbersicht anzeigen
        public void OnTourUebersicht(Object sender, System.EventArgs e)
        {
            // Only a CANCEL result returns from the overview without a refresh; other results are
            // left to the overview itself.
            CDialogTourenUebersicht.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking((IWkModalDlg s, WkModalDlgResult r) =>
            {
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    s.ReturnToParent(false);
                }
            });
        }
        // Infobutton: aktuellen Wert in Meldung ausgeben.
        public void OnInfo(Object sender, System.EventArgs e)
        {
            base.ShowInformation("" + LNG.DE(CWKLNG.WKT_VERSION_72994) + CWKLNG.NOWKT(":\n") + TourenUtils.GetSystemInfo());
        }
        // o-k
        public void OnOK(Object sender, System.EventArgs e)
        {
            // Without a registered callback, an error is shown and the page returns to its parent.
            // Otherwise the callback gets Ok and decides what happens next.
            if (m_ModalEvent == null)       //sollte nicht passieren
            {
                ShowError(LNG.DE(CWKLNG.WKT_____ERROR_____STACK_74182, GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }

            // The page is disposed after the callback in both cases, so the callback must not rely
            // on the page staying usable afterwards.
            Dispose();
        }
        // cancel
        public override void OnCancel(Object sender, System.EventArgs args)
        {
            // no cancel
        }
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
    }//CAbfahrtBestaetigen
}
