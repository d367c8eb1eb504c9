/*
 * Records a zero delivery at the current tour position. OnOk validates and stores the odometer
 * reading. A chain of dialogs then follows, each started from the continuation of the one before:
 * VE status selection, a comment, an optional tank level entry, an optional checklist, and finally
 * closing the tour position. The status and VE ID chosen in AuswahlStatus are kept in fields
 * because TourpositionAbschliessen needs them at the end of the chain. Only DialogBeenden, at the
 * end of that chain, and OnCancel pass a result to the continuation registered with
 * DoModalNotBlocking.
 */
using System;
using JalreRio;
using Interfaces;
using System.Data;
using PageBase;

namespace BusinessLogik
{
    /// <summary>
    /// NLE erfassen
    /// </summary>
    public class CNullEntladung : PrabordBasePage, IWkModalDlg
    {
        // letzter bekannter Kilometerstand
        private double m_dKilometerLetzterWert;

        // aktueller Kilometerstand aus der Eingabemaske
        private double m_dKmStandManuell;

        /// <summary>
        /// First VE ID of the tour position, set in AuswahlStatus; empty until then.
        /// </summary>
        private string m_strVEID;
        /// <summary>
        /// Status chosen in the status dialog; -1 until then.
        /// </summary>
        private int m_iStatusID;

        /// <summary>
        /// ModalEvent
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public static CNullEntladung ShowPage(IWkGrafik grafikAdapter, IWkBasicDialog parent, double dKilometerLetzterWert)
        {
            return new CNullEntladung(grafikAdapter, parent, dKilometerLetzterWert);
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public CNullEntladung(IWkGrafik grafikAdapter, IWkBasicDialog parent, double dKilometerLetzterWert)
            : base(329, grafikAdapter, parent, true)
        {
            // The last known reading is the lower bound in CheckDaten; a value of 0 turns the
            // upper-bound check off.
            m_dKilometerLetzterWert = dKilometerLetzterWert;
            m_dKmStandManuell = 0;

            m_strVEID = "";
            m_iStatusID = -1;

            InitializePage();
        }

        /// <summary>
        /// Setzt die ModalEvent
        /// </summary>
        /// <param name="weiter"></param>
        /// <returns></returns>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// The odometer field IDC_KILOMETER that CheckDaten reads; the menu offers the checklist of
        /// the activity that closes a zero delivery.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(LNG.DE(CWKLNG.WKT_(11125)));

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            // The cancel menu item runs OnCancel directly.
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);
            // The checklist item appears only when the activity named by Checklisten/Taetigkeit_5
            // (default "0") has a checklist to show; the activity string is also passed as the
            // item's name.
            string strTaetigkeit = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"), CWKLNG.NOWKT("Taetigkeit_5"), CWKLNG.NOWKT("0"));
            int iTaetigkeit = WkUtil.ToInt(strTaetigkeit);
            if (CCheckListe.ShowCheckListe(TourenUtils.GetAktionCheckListenID(iTaetigkeit)))
            {
                AddMenueBarItem(strTaetigkeit, VISIBLE, TourenUtils.GetAktionBez(iTaetigkeit), new EventHandler(OnChecklisteZurTaetigkeit));
            }

            AddFiller(AutoID, BelowPreviousElement, 1);
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(77019)), NullWkEventHandler);

            WkElementProperties props = EditTextProps(0.5);
            props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));
            // Enter in the field runs OnOk.
            AddEditBox(CWKLNG.NOWKT("IDC_KILOMETER"), BelowPreviousElement, props, string.Empty, new WkEventHandler(OnOk)).DoFocus();
            AddLabel(AutoID, LocateRightOfPreviousElement, Size_WrapContent, CWKLNG.BL2 + CWKLNG.NOWKT("km"), NullWkEventHandler);

            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Validates IDC_KILOMETER and stores the reading in m_dKmStandManuell; each failure shows
        /// an error and returns false. The checks run in this order: not empty; value from
        /// WkUtil.ToInt neither 0 nor above 9999999; not below the last known reading; and, when a
        /// last reading above 0 is known, not more than KmMaxBeiTour (default 2000) above it.
        /// </summary>
        private bool CheckDaten()
        {
            string sKilometer = ((IWkHasText)this.GetElement(CWKLNG.NOWKT("IDC_KILOMETER"))).Text;
            if (string.IsNullOrEmpty(sKilometer))
            {
                ShowError(LNG.DE(CWKLNG.WKT_(77019)));
                this.GetElement(CWKLNG.NOWKT("IDC_KILOMETER")).DoFocus(0);
                return false;
            }
            int iLen = WkUtil.ToInt(sKilometer);
            if ((iLen == 0) || (iLen > 9999999))
            {
                ShowError(LNG.DE(CWKLNG.WKT_(77982)));
                this.GetElement(CWKLNG.NOWKT("IDC_KILOMETER")).DoFocus(0);
                return false;
            }
            // m_dKmStandManuell is set before the remaining checks, so it holds the typed value
            // even when they fail.
            m_dKmStandManuell = WkUtil.ToDouble(sKilometer);
            if (m_dKmStandManuell < m_dKilometerLetzterWert)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(11125)) + CWKLNG.BL + LNG.DE(CWKLNG.WKT_(73112)) + CWKLNG.CR +
                          LNG.DE(CWKLNG.WKT_(73113), m_dKilometerLetzterWert) + CWKLNG.CR +
                          LNG.DE(CWKLNG.WKT_(73114), m_dKmStandManuell));
                return false;
            }

            // Test, ob Km > als ein gewisser Wert gegenüber dem letztenKm ist (Plausibilität)
            if (m_dKilometerLetzterWert > 0)
            {
                double dKmMaxBeiTour = WkSessionData.Instance.INI_Ablauf.GetDouble(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("KmMaxBeiTour"), 2000);
                // Example: a last reading of 150000 and a limit of 2000 allow up to 152000, so
                // 152500 is rejected.
                if (m_dKmStandManuell > (m_dKilometerLetzterWert + dKmMaxBeiTour))
                {

                    ShowError(LNG.DE(CWKLNG.WKT_(11125)) + CWKLNG.BL + LNG.DE(CWKLNG.WKT_(82817)) + CWKLNG.CR +
                              LNG.DE(CWKLNG.WKT_(82818), m_dKilometerLetzterWert) + CWKLNG.CR +
                              LNG.DE(CWKLNG.WKT_(82819), m_dKmStandManuell));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Removing the "menue_" prefix from the sender's element name gives the index passed to
        /// ChecklisteZurTaetigkeit.
        /// </summary>
        public void OnChecklisteZurTaetigkeit(object sender, EventArgs args)
        {
            string strIndex = ((IWkGrafikElement)sender).Name;
            strIndex = strIndex.Replace(CWKLNG.NOWKT("menue_"), "");
            CCheckListe.ChecklisteZurTaetigkeit(m_GrafikAdapter, this, strIndex, true);
        }


        /// <summary>
        /// After a valid reading, stores it as the manual odometer value and as the reading at
        /// customer arrival, advances the position status and starts the status selection.
        /// </summary>
        private void OnOk(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            // Prüfe Eingabe Km-Stand
            if (!CheckDaten()) return;

            // Setze manuellen Km-Stand
            TourenUtils.SetKmManuell(m_dKmStandManuell);

            // KmStand in Tourpos-merkmale speichern
            CTourBewegungsDaten.Instance.SetKilomterstandBeiAnkunftKunde(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, m_dKmStandManuell);

            // Ankunftszeit in TOURPOS_MERKMALE falls noch nicht vorhanden (aus Navi-Bericht)
            int iTourPosStatus = TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
            // Only planned, NLE and emptied positions change status. A planned one gets the
            // current time as arrival and becomes angekommen, and the other two become
            // ausgefuehrt. A record 120 with the odometer reading reports the change, and other
            // statuses skip this block.
            if ((iTourPosStatus == (int)TOURPOSSTAT_IST.geplant) || (iTourPosStatus == (int)TOURPOSSTAT_IST.Nle) ||
                (iTourPosStatus == (int)TOURPOSSTAT_IST.Geleert))
            {
                if (iTourPosStatus == (int)TOURPOSSTAT_IST.geplant)
                {
                    // Ankunftszeit
                    COleDateTime curOle = COleDateTime.Current();
                    CTourBewegungsDaten.Instance.SetKundeAnkunft(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, curOle);
                    iTourPosStatus = (int)TOURPOSSTAT_IST.angekommen;
                }
                else
                {
                    iTourPosStatus = (int)TOURPOSSTAT_IST.ausgefuehrt;
                }
                TourenUtils.UpdateTourPosStat(iTourPosStatus);
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID,
                    "", "", false, 0, m_dKmStandManuell, -999, -999);
            }

            // The rest of the chain runs in continuations, so OnOk returns right after the status
            // dialog is opened.
            AuswahlStatus();
            return;
        }

        /// <summary>
        /// Status vom VE auswählen
        /// </summary>
        public void AuswahlStatus()
        {
            CVEStatusAuswahlKontext kontext = CVEStatusAuswahlKontext.ShowDialog(m_GrafikAdapter, this,
                CVEStatusAuswahlKontext.m_iKontextNullEntladung);
            kontext.DoModalNotBlocking((s, r) =>
                {
                    // Cancel returns from the status dialog to this page without refreshing, and
                    // nothing further is written.
                    if (r.Status == WkModalDlgResult.CANCEL)
                    {
                        s.ReturnToParent(false);
                        return;
                    }

                    CVEStatusAuswahlKontext dlg = (CVEStatusAuswahlKontext)s;
                    m_iStatusID = dlg.m_iStatusID;

                    // Erste VE-ID
                    m_strVEID = TourenUtils.GetFirstOrderID(CBcSetup.Instance.m_strTourPosID, false);

                    // Without a VE ID the status update is skipped, but the chain goes on and the
                    // empty ID is later sent with record 130.
                    if (!string.IsNullOrEmpty(m_strVEID))
                    {
                        TourenUtils.UpdateVEStatus(m_strVEID, m_iStatusID, false,
                            TOURVE_SCANBARCODE.ZUORD_AUTO, "", false);
                    }
                    KommentarEingeben();
                });
        }

        /// <summary>
        /// Asks for a comment. Cancel returns to this page with refresh and stops the chain; OK
        /// writes the text as record 215 under the current activity and goes on to the tank level.
        /// Other results do nothing.
        /// </summary>
        private void KommentarEingeben()
        {
            string strKommentar = LNG.DE(CWKLNG.WKT_(77505)) + CWKLNG.NOWKT(":");
            CTextEingabe dlg = CTextEingabe.ShowDialog(m_GrafikAdapter, this, strKommentar, "", 10);
            dlg.DoModalNotBlocking((s, r) =>
            {
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    s.ReturnToParent(true);
                    return;
                }

                CTextEingabe d = (CTextEingabe)s;
                if (r.Status == WkModalDlgResult.OK)
                {
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart215(ThreadData.Instance.m_nCurActivity, d.m_strText);
                    EingabeFuellstand();
                }
            });
        }


        /// <summary>
        /// Eingabe des Tankfüllstandes vor Entladung
        /// </summary>
        public void EingabeFuellstand()
        {
            // The yes branch opens CNullEntladungFuellstand and continues to the checklist only on
            // its OK, while its Cancel stops the chain; the other answer goes straight to
            // ChecklisteBearbeiten.
            ShowQuestion(LNG.DE(CWKLNG.WKT_(92741)),
                (s, r) =>
                {
                    CNullEntladungFuellstand dlg = CNullEntladungFuellstand.ShowDialog(m_GrafikAdapter, this);
                    dlg.DoModalNotBlocking((s2, r2) =>
                        {
                            if (r2.Status == WkModalDlgResult.CANCEL)
                            {
                                s2.ReturnToParent(true);
                                return;
                            }

                            if (r2.Status == WkModalDlgResult.OK)
                            {
                                ChecklisteBearbeiten();
                            }
                        });
                },
                (s, r) =>
                {
                    ChecklisteBearbeiten();
                });
        }

        /// <summary>
        /// Bearbeitung einer Checkliste
        /// </summary>
        public void ChecklisteBearbeiten()
        {
            int iLastActivity;

            // Welche Ziffer von Taetigkeit_5 wird bei Anmeldung einer Leergangsfahrt verwendet? Default 0
            string strTaetigkeit_1 = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"), CWKLNG.NOWKT("Taetigkeit_5"), CWKLNG.NOWKT("0"));
            int iTaetigkeitIndex_1 = WkUtil.ToInt(strTaetigkeit_1);
            int iCheckListID = TourenUtils.GetAktionCheckListenID(iTaetigkeitIndex_1);

            // While the checklist is open, the vehicle activity is switched to the checklist's
            // activity, reported with record 211 and locked.
            if (CCheckListe.ShowCheckListe(iCheckListID))
            {
                // Merke aktuelles Fahrzeugzustandsignal
                iLastActivity = ThreadData.Instance.m_nCurActivity;

                // Fahrzeugzustand auf die Tätigkeit der Checkliste setzen und melden
                ThreadData.Instance.m_nCurActivity = iTaetigkeitIndex_1;
                WkSessionData.Instance.Set_VEHICLE_STATE(iTaetigkeitIndex_1);
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0L, 0);
                ThreadData.Instance.m_bActivityIsLocked = true;
                CCheckListe.ShowDialog(m_GrafikAdapter, this,
                   iCheckListID, strTaetigkeit_1, false).DoModalNotBlocking((s, r) =>
                    {
                        // The saved activity is restored and reported before the result is looked
                        // at, so the vehicle state is reset whether the checklist was confirmed or
                        // not; iLastActivity is captured by this lambda.
                        ThreadData.Instance.m_bActivityIsLocked = false;
                        ThreadData.Instance.m_nCurActivity = iLastActivity;
                        WkSessionData.Instance.Set_VEHICLE_STATE(iLastActivity);
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0L, 0);
                        if (r.Status == WkModalDlgResult.OK)
                        {
                            TourpositionAbschliessen();
                        }
                        else
                        {
                            s.ReturnToParent(true);
                        }
                    });
            }
            else
            {
                // Without a checklist for this activity, the position is closed at once.
                TourpositionAbschliessen();
            }

        }

        /// <summary>
        /// Closes the position: sends record 130 for m_strVEID with status m_iStatusID, sets status
        /// Abgeschlossen, reports it with record 120 (odometer 0) and ends the dialog.
        /// </summary>
        private void TourpositionAbschliessen()
        {
            // satzart130
            string strTripID = "";
            string strArtikelNr = "";
            string strOrgAuNr = "";
            string strBestellNr = "";

            // Liefernummer, Artikelnummer, Erzeuger und Bestellnummer von VE holen (für 130)
            VE_ENTLADEN_DATA ve_entladen_data = VE_ENTLADEN_DATA.Create(CBcSetup.Instance.m_strTourPosID);
            // Delivery note, article, original order and order numbers are taken only when the
            // unloading data belong to the VE chosen earlier; otherwise they stay empty.
            if (ve_entladen_data != null)
            {
                if (ve_entladen_data.strVEID == m_strVEID)
                {
                    strTripID = ve_entladen_data.strLSNr;
                    strArtikelNr = ve_entladen_data.strArtikelNummer;
                    strOrgAuNr = ve_entladen_data.strOrgAuNr;
                    strBestellNr = ve_entladen_data.strBestellNr;
                }
            }

            // Msg130 senden
            COleDateTime curOle = COleDateTime.Current();
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(m_strVEID, 0, "", curOle, m_iStatusID, "", curOle, 0, 0, 0, strTripID, "", 0, 0, 0, 0, 0, TOURVE_SCANBARCODE.ZUORD_AUTO, strArtikelNr, strOrgAuNr, strBestellNr, curOle, curOle, 0, 0, 0, "", -1, "", "", "", "");

            // Tourposition ist abgeschlossen
            TourenUtils.UpdateTourPosStat((int)TOURPOSSTAT_IST.Abgeschlossen);

            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0d, -999, -999);

            DialogBeenden();
        }

        /// <summary>
        /// Beendet den Dialog und ruft den weiteren Vorgang auf
        /// </summary>
        public void DialogBeenden()
        {
            // Passes Ok to the continuation, or without one shows an error naming the class and
            // returns to the parent; the page is disposed in both cases.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                // Aufruf des weiteren Vorgangs: Startet Bearbeitung eines neuen Switches
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            Dispose();
        }

        /// <summary>
        /// Reports Cancel to the continuation without writing any data.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                // Aufruf des weiteren Vorgangs: Startet Bearbeitung eines neuen Switches
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            Dispose();
        }

        #region _WkModalDlg Member

        /// <summary>
        /// ReturnToParent
        /// </summary>
        /// <param name="refreshDialog"></param>
        /// <returns></returns>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        { return base.ReturnToParent(refreshDialog); }

        #endregion
    }
}
