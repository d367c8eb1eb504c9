/*
 * Runs the driver's "request a tour" workflows on a mobile client and provides the input page that
 * several of them use to collect a tour number or barcode. The static TourenAnfordern dispatcher
 * picks a typed handler. Most handlers open a CTourUebernehmen page, wait for its callback, write
 * a SA100 request record, shorten the service ping interval while a CHinweisDlg waits for the
 * answer, and then restore it. The page hands its result back through the callback stored by
 * DoModalNotBlocking in one of two ways: the user confirms input in OnOk, or an incoming SA50
 * record carries a tour id. The static fields m_iModus and G_bWriteSA911_Keine_BCID are shared by
 * every handler and page instance in the process.
 */
using CommonUtilities;
using Interfaces;
using PageBase;
using System;
using System.Security.Cryptography;
using System.Text;
using WkBase;
using JalreRio;

namespace BusinessLogik {
    /// <summary>
    /// Input page that asks for a tour number or barcode. Its static methods also hold all the
    /// request flows that use this page, or that go around it.
    /// </summary>
    public class CTourUebernehmen : PrabordBasePage, IWkModalDlg {

        /// <summary>
        /// Request mode passed to every CHinweisDlg. TourenAnfordern resets it to 0 on each call,
        /// and only type "8" loads it from the Fahreranmeldung/ModusTourenAnfordern setting, so a
        /// later flow keeps whatever value the last dispatch left behind.
        /// </summary>
        private static int m_iModus = 0;
        /// <summary>
        /// Process-wide one-shot flag. It makes the type 6 flow write its SA911 record only the
        /// first time a barcode is confirmed, not once per request.
        /// </summary>
        private static bool G_bWriteSA911_Keine_BCID = true;

        /// <summary>
        /// Title and label text given by the caller. It is shown both as the page title and as the
        /// label above the input box.
        /// </summary>
        string m_strInfoText;
        /// <summary>
        /// Continuation set by DoModalNotBlocking and called exactly once by DoModalEvent or
        /// OnCancel. If it is null, those methods show an error instead.
        /// </summary>
        IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// Set only by EingangSatzart50, when an SA50 with a tour id arrives while the page is
        /// open.
        /// </summary>
        public bool m_bTourVorhanden { get; private set; } = false;
        /// <summary>
        /// Tour id or barcode as last normalised by OnOk, or the tour id taken from an SA50.
        /// Handlers read it in the callback, before the page is disposed.
        /// </summary>
        public string m_strRequestID { get; private set; }

        /// <summary>
        /// Turns a compact tour id into the "number/eight-character suffix" form used for lookups.
        /// For example, "T14427820170914" drops the leading T and becomes "144278/20170914".
        /// </summary>
        public string TourIdStdFormat
        {
            get
            {
                // Ids that are null, empty, already contain a slash or are shorter than 10
                // characters are returned as they are, so the split below always has at least two
                // leading characters.
                if (string.IsNullOrEmpty(m_strRequestID) || m_strRequestID.Contains("/") || m_strRequestID.Length < 10)
                    return m_strRequestID;

                string ret = m_strRequestID;
                if (ret.StartsWith("T"))
                    ret = ret.Substring(1);

                // The separator always goes before the last eight characters, whatever the length
                // of the number part.
                int iTrennerPos = ret.Length - 8;
                ret = ret.Substring(0, iTrennerPos) + "/" + ret.Substring(iTrennerPos);

                return ret;
            }
        }

        /// <summary>
        /// Dispatches on the configured request type "1" to "8". Any other string does nothing.
        /// Nothing happens either when MobileMain.CheckSysTime fails.
        /// </summary>
        public static void TourenAnfordern(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourenAnfordernTyp)
        {
            JalreRio.WkEnvironment.Instance.Logger.log("TourenAnfordern Typ=" + strTourenAnfordernTyp);

            // The whole request is abandoned, without any message from this method, when the
            // system time check fails.
            if (!MobileMain.CheckSysTime())
                return;

            // Reset here so that only type "8" runs with a mode other than 0.
            m_iModus = 0;

            if (strTourenAnfordernTyp == "1")
                TourenAnfordernTyp_1(grafikAdapter, parent);

            if (strTourenAnfordernTyp == "2")
                TourenAnfordernTyp_2(grafikAdapter, parent);

            if (strTourenAnfordernTyp == "3")
                TourenAnfordernTyp_3(grafikAdapter, parent);

            if (strTourenAnfordernTyp == "4")
                TourenAnfordernTyp_4(grafikAdapter, parent);

            if (strTourenAnfordernTyp == "5")
                TourenAnfordernTyp_5(grafikAdapter, parent);

            if (strTourenAnfordernTyp == "6")
                TourenAnfordernTyp_6(grafikAdapter, parent);

            if (strTourenAnfordernTyp == "7")
                TourenAnfordernTyp_7(grafikAdapter, parent);

            if (strTourenAnfordernTyp == "8")
            {
                // The mode read here changes how type 8 requests the tour. With 0 it writes SA100
                // code 3 and lowers the ping. With anything else it pauses the service instead.
                m_iModus = WkSessionData.Instance.INI_Ablauf.GetInt(
                    "Fahreranmeldung", "ModusTourenAnfordern", 0);

                string strInfoText = LNG.DE(
                    "Bitte geben Sie Ihre Tournummer ein. Sie finden diese auf Ihrem Beladeschein und im TourPlanClient in der Tourenübersicht."
                    );
                TourenAnfordernTyp_8(grafikAdapter, parent, strInfoText);
            }
        }

        #region TourenAnfordern "Typ-Methoden"
        /// <summary>
        /// Simplest flow: asks for confirmation and then writes SA100 code 1 without a tour id. It
        /// does not wait for an answer.
        /// </summary>
        public static void TourenAnfordernTyp_1(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            grafikAdapter.ShowQuestion(
                LNG.DE("Wollen Sie wirklich eine neue Tour anfordern?"),
                        (s1, r1) => {
                            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(1, "", 0);
                            grafikAdapter.ShowInformation(LNG.DE("Tour wird angefordert..."));
                        },
                        (s2, r2) => { }
            );

        }

        /// <summary>
        /// Asks for a tour id. If the tour is already stored locally, it only assigns the current
        /// driver and co-driver. Otherwise it asks for confirmation and requests the tour with
        /// SA100 code 2.
        /// </summary>
        public static void TourenAnfordernTyp_2(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            // Hilfsvariable um mehrfaches Übernehmen der Tour zu vermeiden
            bool bTourExist = false;

            // Only the title of the input page. The message shown while waiting is built later
            // from the entered id.
            string strInfoText = LNG.DE("Tourdaten werden überprüft...");

            // The callback runs once the user confirms, cancels, or an SA50 supplies a tour id.
            ShowDialog(grafikAdapter, parent, strInfoText).DoModalNotBlocking((s, r) =>
            {
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    s.ReturnToParent(true);
                    return;
                }

                CTourUebernehmen dlg = (CTourUebernehmen)s;
                if (r.Status == WkModalDlgResult.OK)
                {
                    string strTourID = dlg.m_strRequestID;

                    // The lookup uses the slash form from TourIdStdFormat, but the messages and
                    // the SA100 record below use the raw m_strRequestID.
                    bTourExist = TourExists(dlg.TourIdStdFormat);
                    // 1vcl: Fahrer / 2vcl: Fahrer + Beifahrer
                    if (bTourExist)
                    {
                        // Even for an existing tour, the driver and co-driver from CBcSetup are
                        // written to it before the user is told that it exists.
                        TourenUtils.SetTourFahrerBeifahrer(dlg.TourIdStdFormat, CBcSetup.Instance.m_strFahrer, CBcSetup.Instance.m_strBeifahrer);
                    }

                    if (bTourExist)
                    {
                        string strMeldung = string.Format(LNG.DE("Tour mit ID {0} ist bereits vorhanden."), strTourID);
                        grafikAdapter.ShowInformation(strMeldung, (s1, r1) =>
                        {
                            s.ReturnToParent(true);
                        });
                    }
                    else
                    {
                        grafikAdapter.ShowQuestion(
                                    LNG.DE("Wollen Sie wirklich eine neue Tour anfordern?"),
                            (s1, r1) =>
                            {
                                // The command is just the raw id as entered or as normalised by
                                // OnOk.
                                string strCommand = string.Format("{0}", strTourID);
                                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(2, strCommand, 0);
                                PrabordService.Instance.SetNewPingTime(10);

                                strInfoText = string.Format("oTape-Anforderung der Tour {0} wird vorbereitet...", strTourID);
                                CHinweisDlg.ShowDialog(grafikAdapter, dlg, strInfoText, 2, m_iModus, strTourID).DoModalNotBlocking((s3, r3) =>
                                {
                                    // Restores the normal ping interval from Server/pingtime
                                    // (default 120), but never below 60. A configured 30 therefore
                                    // becomes 60. The same restore follows every wait dialog in
                                    // this class.
                                    int iPingtime = WkSessionData.Instance.INI_Kommunikation.GetInt("Server", "pingtime", 120);
                                    if (iPingtime < 60)
                                        iPingtime = 60;
                                    PrabordService.Instance.SetNewPingTime(iPingtime);

                                    CHinweisDlg dlgHinweis = (CHinweisDlg)s3;
                                    if (r3.Status == WkModalDlgResult.CANCEL)
                                        dlgHinweis.ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
                                });
                            },
                            (s4, r4) =>
                            {
                                ((CMDEPage)parent).RefreshDialog();
                            }
                        );
                    }
                }
            });
        }

        // Methode wird aufgerufen wenn der Anruf 7'er (Tour übergeben) eingegangen ist
        // PA-1029
        public static void TourenAnfordernTyp_3(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            // Driven by a tour handover: the tour id is rebuilt from the handover dialog's tour
            // number plus year, month and day, in the same slash form that TourIdStdFormat
            // produces.
            CTourUebergeben.ShowDialog(grafikAdapter, parent).DoModalNotBlocking((s, r) =>
            {
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    s.ReturnToParent(false);
                    return;
                }

                CTourUebergeben dlg = (CTourUebergeben)s;

                if (r.Status == WkModalDlgResult.OK)
                {
                    string strTourID = string.Format("{0}/{1}{2}{3}", dlg.m_strTour, dlg.m_strJahr, dlg.m_strMonat, dlg.m_strTag);

                    if (TourExists(strTourID))
                    {
                        TourenUtils.SetTourFahrerBeifahrer(strTourID, dlg.m_strFahrerNr, CBcSetup.Instance.m_strBeifahrer);
                        // The page returns early with refresh only when the tour exists locally
                        // and either no driver is logged in or the handed-over driver is the
                        // current one. Every other case falls through to the SA100 code 4 request.
                        if ((string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer)) || (CBcSetup.Instance.m_strFahrer == dlg.m_strFahrerNr))
                        {
                            // With no driver logged in, the handed-over driver is adopted, and the
                            // driver label on the main page is updated to match.
                            if (string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
                            {
                                CBcSetup.Instance.m_strFahrer = dlg.m_strFahrerNr;
                                IWkGrafik GrafikPrabor = WkSessionData.Instance.m_PrabordDlg.m_GrafikAdapter;
                                GrafikPrabor.UpdateText(GrafikPrabor.GetElement("IDC_FAHRER"), dlg.m_strFahrerName);
                            }
                            s.ReturnToParent(true);
                            return;
                        }
                    }
                    // The command string is identical to strTourID.
                    string strCommand = string.Format("{0}/{1}{2}{3}", dlg.m_strTour, dlg.m_strJahr, dlg.m_strMonat, dlg.m_strTag);
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(4, strCommand, 0);
                }

                s.ReturnToParent(false);
            });
        }

        /// <summary>
        /// Lets the user choose or enter a tour, requests it with SA100 code 2, and, when the wait
        /// dialog reports several tours, shows them in an overview before returning to the main
        /// page.
        /// </summary>
        public static void TourenAnfordernTyp_4(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            WkEnvironment.Instance.Logger.log("TourenAnfordernTyp_4: " + parent);

            string strInfoText = LNG.DE("Bitte wählen Sie eine Tour aus.");

            ShowDialog(grafikAdapter, parent, strInfoText).DoModalNotBlocking((s, r) =>
            {
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    s.ReturnToParent(true);
                    return;
                }

                CTourUebernehmen dlg = (CTourUebernehmen)s;
                if (r.Status == WkModalDlgResult.OK)
                {
                    // Removes the parent page's SA50 listener before the request is written. From
                    // then on, only this page and the wait dialog react to SA50.
                    WkScheduler<WkEingangSatzart50>.Instance.RemoveListener((IWkDisposable)parent);
                    string strTourID = dlg.m_strRequestID;
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(2, strTourID, 0);
                    PrabordService.Instance.SetNewPingTime(10);

                    strInfoText = string.Format("Die Tour {0} wurde erfolgreich angefordert.", strTourID);
                    CHinweisDlg.ShowDialog(grafikAdapter, dlg, strInfoText, 4, m_iModus, strTourID).DoModalNotBlocking((s1, r1) => {
                        int iPingtime = WkSessionData.Instance.INI_Kommunikation.GetInt("Server", "pingtime", 120);
                        if (iPingtime < 60)
                            iPingtime = 60;
                        PrabordService.Instance.SetNewPingTime(iPingtime);

                        CHinweisDlg dlgHinweis = (CHinweisDlg)s1;
                        // A non-empty tour list from the wait dialog leads to the overview first.
                        // Either way, the flow ends on the main page.
                        if (dlgHinweis.m_strArrTouren.Count > 0)
                        {
                            CDialogTourenUebersichtAnfordern.ShowDialog(grafikAdapter, dlgHinweis, dlgHinweis.m_strArrTouren).DoModalNotBlocking((s2, r2)
                                => dlgHinweis.ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true));
                        }
                        else
                            dlgHinweis.ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);

                    });
                }
            });
        }

        /// <summary>
        /// Treats the ExistTour results 1 and 2 as existing. Any other value means the tour is
        /// absent.
        /// </summary>
        private static bool TourExists(string strTourID)
        {
            int iTourExist = TourenUtils.ExistTour(strTourID);
            return iTourExist == 1 || iTourExist == 2;
        }

        /// <summary>
        /// Requests a new empty tour with SA100 code 5.
        /// </summary>
        public static void TourenAnfordernTyp_5(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            // Does nothing, and shows nothing, while the tour status is 2 or 3 or while a tour id
            // is already set.
            if (CBcSetup.Instance.m_iTourStatus == 2 || CBcSetup.Instance.m_iTourStatus == 3)
                return;

            if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
                return;

            grafikAdapter.ShowQuestion(
                        LNG.DE("Wollen Sie wirklich eine neue Tour anfordern?"),
                (s, r) => {
                    // The parent's SA50 listener is removed only after the user confirms.
                    // Declining keeps it in place.
                    WkScheduler<WkEingangSatzart50>.Instance.RemoveListener((IWkDisposable)parent);
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(5, "", 0);
                    PrabordService.Instance.SetNewPingTime(10);

                    // Passes an empty text and an empty id, so the wait dialog is driven only by
                    // kind 5 and the current m_iModus.
                    CHinweisDlg.ShowDialog(grafikAdapter, parent, "", 5, m_iModus, "").DoModalNotBlocking((s1, r1) => {
                        int iPingtime = WkSessionData.Instance.INI_Kommunikation.GetInt("Server", "pingtime", 120);
                        if (iPingtime < 60)
                            iPingtime = 60;
                        PrabordService.Instance.SetNewPingTime(iPingtime);

                        if (parent != null)
                            ((CMDEPage)parent).RefreshDialog();
                    });
                },
                (s1, r2) =>
                {
                    if (parent != null)
                        ((CMDEPage)parent).RefreshDialog();
                }
            );
        }

        /// <summary>
        /// Asks for a tour number and either reuses the local tour or requests it. How it requests
        /// depends on m_iModus and on whether the driver is an external one.
        /// </summary>
        public static void TourenAnfordernTyp_8(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strInfoText)
        {
            WkEnvironment.Instance.Logger.log("TourenAnfordernTyp_8: " + parent);

            ShowDialog(grafikAdapter, parent, strInfoText).DoModalNotBlocking((s, r) =>
            {
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    s.ReturnToParent(true);
                    return;
                }

                CTourUebernehmen dlg = (CTourUebernehmen)s;
                if (r.Status == WkModalDlgResult.OK)
                {
                    WkScheduler<WkEingangSatzart50>.Instance.RemoveListener((IWkDisposable)parent);
                    string strTourID = dlg.m_strRequestID;

                    // When the GasRueckerfassen setting has "10" at the read position and the
                    // local tour has status 5, that tour is deleted first. The existence check
                    // below then no longer finds it, and the tour is requested again.
                    if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Gas-/Gefahr- u. Kühltransport", "GasRueckerfassen", 2, 0, "0") == "10"
                        && TourenUtils.GetTourStat(dlg.TourIdStdFormat) == 5)
                        TourenUtils.DeleteTour(dlg.TourIdStdFormat);

                    // An existing tour needs no request. The flow returns straight to the main
                    // page.
                    if (TourExists(dlg.TourIdStdFormat))
                        ((CMDEPage)parent).ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
                    else
                    {
                        TourenUtils.DeleteTour(dlg.TourIdStdFormat);

                        // Mode 0 resumes the service, writes SA100 code 3 with the id and lowers
                        // the ping to 10. External drivers also get SA100 code 50.
                        if (m_iModus == 0)
                        {
                            PrabordService.Instance.Pause = false;
                            string strCommand = string.Format("{0}", strTourID);
                            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(3, strCommand, 0);
                            PrabordService.Instance.SetNewPingTime(10);
                            //PA-287
                            if (AppModus.IstFremdfahrer())
                                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(50, "", 0);
                        }
                        else
                        {
                            // In any other mode, no SA100 code 3 is written here. External drivers
                            // get SA100 code 50, followed by a 500 ms pause, and then the service
                            // is paused.
                            if (AppModus.IstFremdfahrer())
                            {
                                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(50, "", 0);
                                JalreRio.WkUtil.Sleep(500);
                            }
                            PrabordService.Instance.Pause = true;
                        }

                        // The wait dialog is given the same m_iModus, so it can act on the mode
                        // chosen above.
                        strInfoText = string.Format("oTape-Anforderung der Tour {0} wird vorbereitet...", strTourID);
                        CHinweisDlg.ShowDialog(grafikAdapter, dlg, strInfoText, 8, m_iModus, strTourID).DoModalNotBlocking((s1, r1) =>
                        {
                            int iPingtime = WkSessionData.Instance.INI_Kommunikation.GetInt("Server", "pingtime", 120);
                            if (iPingtime < 60)
                                iPingtime = 60;
                            PrabordService.Instance.SetNewPingTime(iPingtime);

                            CHinweisDlg dlgHinweis = (CHinweisDlg)s1;

                            dlgHinweis.ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
                        });
                    }
                }
            });
        }

        /// <summary>
        /// Flow for a barcode identifier (BCID). It clears the stored BCID, both in memory and in
        /// the BC_ID setting, before the input page opens. If the user cancels, the identifier
        /// stays empty.
        /// </summary>
        public static void TourenAnfordernTyp_6(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            WkEnvironment.Instance.Logger.log("TourenAnfordernTyp_6: Clear BCID");
            CBcSetup.Instance.m_strBCID = "";
            WkSessionData.Instance.INI_Prausr.Set("Allgemein", "BC_ID", CBcSetup.Instance.m_strBCID);
            WkSessionData.Instance.INI_Prausr.Save();

            WkEnvironment.Instance.Logger.log("TourenAnfordernTyp_6: " + parent);

            string strInfoText = LNG.DE("Fülle Barcode-Eingabe!");

            ShowDialog(grafikAdapter, parent, strInfoText).DoModalNotBlocking((s, r) =>
            {
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    s.ReturnToParent(true);
                    return;
                }

                CTourUebernehmen dlg = (CTourUebernehmen)s;
                if (r.Status == WkModalDlgResult.OK)
                {
                    WkScheduler<WkEingangSatzart50>.Instance.RemoveListener((IWkDisposable)parent);
                    if (string.IsNullOrEmpty(dlg.m_strRequestID))
                        WkEnvironment.Instance.Logger.log("TourUebernehmen: Clear BCID");
                    CBcSetup.Instance.m_strBCID = dlg.m_strRequestID;
                    WkSessionData.Instance.INI_Prausr.Set("Allgemein", "BC_ID", CBcSetup.Instance.m_strBCID);
                    WkSessionData.Instance.INI_Prausr.Save();

                    // Guarded by the static flag, so this record is written once per process run.
                    if (G_bWriteSA911_Keine_BCID)
                    {
                        G_bWriteSA911_Keine_BCID = false;
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart911(CWKLNG.NOWKT("AN_TourAnfordernTrailer"));
                        WkEnvironment.Instance.Logger.log(LNG.DE("SA 911 'AN_TourAnfordernTrailer' geschrieben"));
                    }

                    // ExistTour without an argument is used here. Any positive result counts as an
                    // existing tour, and the flow goes straight to the main page without sending a
                    // request.
                    if (TourenUtils.ExistTour() > 0)
                        ((CMDEPage)parent).ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
                    else
                    {
                        // Wasserstoff-Transport, Tour anfordern in Abhängigkeit der Ablaufvariante
                        if (TourenUtils.WASSERSTOFF_Ablauf())
                        {
                            // In the hydrogen variant, the user first picks the kind of tour.
                            // Cancelling that choice returns to its parent without sending
                            // anything.
                            CAuswahlTourenAnfordernTyp_6.ShowDialog(grafikAdapter, parent).DoModalNotBlocking((s2, r2) =>
                            {
                                if (r2.Status == WkModalDlgResult.CANCEL)
                                {
                                    s2.ReturnToParent(false);
                                    return;
                                }

                                CAuswahlTourenAnfordernTyp_6 dlgAuswahl = (CAuswahlTourenAnfordernTyp_6)s2;
                                if (r2.Status == WkModalDlgResult.OK)
                                {
                                    // A dispatch tour and any other choice both send SA100 code 6
                                    // with the BCID. Only the empty-tour choice sends SA100 code 5
                                    // together with code 50.
                                    if (dlgAuswahl.m_eTourTyp == CAuswahlTourenAnfordernTyp_6.eTourTyp.eDispoTour)
                                    {
                                        // bestehende oder vorgeplante Tour
                                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(6, CBcSetup.Instance.m_strBCID, 0);
                                    }
                                    else if (dlgAuswahl.m_eTourTyp == CAuswahlTourenAnfordernTyp_6.eTourTyp.eLeereTour)
                                    {
                                        // SA100 mit leerer Tour zusammen mit SA50 ohne Tournr
                                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(5, "", 0);
                                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(50, "", 0);
                                    }
                                    else
                                    {
                                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(6, CBcSetup.Instance.m_strBCID, 0);
                                    }

                                    // weitergehend bei jeweiligem aufgerufenem Hinweistext
                                    TourenAnfordernTyp_6_Warten(grafikAdapter, parent);
                                }
                            });

                        }
                        else
                        {
                            // Outside the hydrogen variant, the BCID request is always sent as
                            // SA100 code 6.
                            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(6, CBcSetup.Instance.m_strBCID, 0);
                            TourenAnfordernTyp_6_Warten(grafikAdapter, parent);
                        }
                    }
                }
            });
        }  // TourenAnfordernTyp_6

        /// <summary>
        /// Shared wait step of the type 6 flow. It lowers the ping, shows a kind 6 wait dialog
        /// keyed by the current BCID, then restores the ping and returns to the main page whatever
        /// the result.
        /// </summary>
        public static void TourenAnfordernTyp_6_Warten(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            PrabordService.Instance.SetNewPingTime(10);

            string strInfoText = string.Format("Tour {0} wird angefordert...", CBcSetup.Instance.m_strBCID);
            CHinweisDlg.ShowDialog(grafikAdapter, parent, strInfoText, 6, m_iModus, CBcSetup.Instance.m_strBCID).DoModalNotBlocking((s1, r1) =>
            {
                int iPingtime = WkSessionData.Instance.INI_Kommunikation.GetInt("Server", "pingtime", 120);
                if (iPingtime < 60)
                    iPingtime = 60;
                PrabordService.Instance.SetNewPingTime(iPingtime);

                CHinweisDlg dlgHinweis = (CHinweisDlg)s1;
                dlgHinweis.ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
            });
        }

        /// <summary>
        /// Requests the current driver's tour with SA100 code 8 and the driver number.
        /// </summary>
        public static void TourenAnfordernTyp_7(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            // The same silent guards as type 5, plus one more: the flow also stops when no driver
            // is logged in.
            if (CBcSetup.Instance.m_iTourStatus == 2 || CBcSetup.Instance.m_iTourStatus == 3)
                return;

            if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
                return;

            if (string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
                return;

            //PA-883  "RENVIVO"   Wenn es für den aktuellen Fahrer schon eine Tour gibt diese direkt laden und nicht fragen ob eine neue Tour geholt werden soll
            if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "RENVIVO" && TourenUtils.ExistTour() > 0)
            {
                ((CMDEPage)parent).ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
                return;
            }

            // One Firma value skips the question above and loads an existing tour straight away.
            grafikAdapter.ShowQuestion(
                        LNG.DE("Wollen Sie wirklich eine neue Tour anfordern?"),
                (s, r) => {
                    WkScheduler<WkEingangSatzart50>.Instance.RemoveListener((IWkDisposable)parent);

                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(8, CBcSetup.Instance.m_strFahrer, 0);
                    PrabordService.Instance.SetNewPingTime(10);

                    // Wait dialog of kind 7, keyed by the driver number. m_iModus keeps its
                    // current value, which is 0 when the dispatcher started this flow.
                    CHinweisDlg.ShowDialog(grafikAdapter, parent, string.Empty, 7, m_iModus, CBcSetup.Instance.m_strFahrer).DoModalNotBlocking((s1, r1) => {
                        int iPingtime = WkSessionData.Instance.INI_Kommunikation.GetInt("Server", "pingtime", 120);
                        if (iPingtime < 60)
                            iPingtime = 60;
                        PrabordService.Instance.SetNewPingTime(iPingtime);

                        // For that same Firma value, cancelling the wait chains into the type 8
                        // flow with a "no tour loaded, request tour?" text, instead of refreshing
                        // the parent.
                        if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "RENVIVO" && r1.Status == WkModalDlgResult.CANCEL)
                        {
                            string strText = LNG.DE("Es ist keine Tour geladen.");
                            strText += CWKLNG.CRLF + LNG.DE("Tour anfordern?");

                            TourenAnfordernTyp_8(grafikAdapter, parent, strText);
                            return;
                        }

                        // OK ends on the main page. Any other result refreshes the parent, if it
                        // is a CMDEPage.
                        if (r1.Status == WkModalDlgResult.OK)
                            ((CHinweisDlg)s1).ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
                        else
                            ((CMDEPage)parent)?.RefreshDialog();
                    });
                },
                (s1, r2) =>
                {
                    ((CMDEPage)parent)?.RefreshDialog();
                }
            );
        }

        /// <summary>
        /// Variant of type 8 used before unloading. Its result goes to OnDone instead of returning
        /// to the main page.
        /// </summary>
        public static void TourAnfordernVorEntlader(IWkGrafik grafikAdapter, IWkBasicDialog parent, EventHandler OnDone)
        {
            string strInfoText = LNG.DE(
                "Bitte geben Sie Ihre Tournummer ein. Sie finden diese auf Ihrem Beladeschein und im TourPlanClient in der Tourenübersicht."
                );

            ShowDialog(grafikAdapter, parent, strInfoText).DoModalNotBlocking((s, r) =>
            {
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    s.ReturnToParent(true);
                    return;
                }

                CTourUebernehmen dlg = (CTourUebernehmen)s;
                if (r.Status == WkModalDlgResult.OK)
                {
                    WkScheduler<WkEingangSatzart50>.Instance.RemoveListener((IWkDisposable)parent);
                    string strTourID = dlg.m_strRequestID;
                    // An existing local tour calls OnDone at once, with the input page as sender.
                    bool bTourExist = TourExists(dlg.TourIdStdFormat);
                    if (bTourExist)
                    {
                        OnDone(s, EventArgs.Empty);
                        return;
                    }

                    // DeleteTour is called for the id before the request is written.
                    TourenUtils.DeleteTour(dlg.TourIdStdFormat);

                    string strCommand = string.Format("{0}", strTourID);
                    // Unlike type 8, this request passes the user's role from CBcSetup.m_iRolle as
                    // the third SA100 argument.
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(3, strCommand, CBcSetup.Instance.m_iRolle);
                    PrabordService.Instance.SetNewPingTime(10);

                    strInfoText = string.Format("oTape-Anforderung der Tour {0} wird vorbereitet...", strTourID);
                    // Kind -1 marks this wait dialog as belonging to the unloading flow rather
                    // than to a numbered type.
                    CHinweisDlg.ShowDialog(grafikAdapter, parent, strInfoText, -1, m_iModus, strTourID).DoModalNotBlocking((s1, r1) =>
                    {
                        int iPingtime = WkSessionData.Instance.INI_Kommunikation.GetInt("Server", "pingtime", 120);
                        if (iPingtime < 60)
                            iPingtime = 60;
                        PrabordService.Instance.SetNewPingTime(iPingtime);

                        CHinweisDlg dlgHinweis = (CHinweisDlg)s1;
                        // Only an OK result that reports an existing tour continues. OK without a
                        // tour does nothing more here, and any other result returns the wait
                        // dialog to its parent.
                        if (r1.Status == WkModalDlgResult.OK)
                        {
                            bool bTourVorhanden = dlgHinweis.m_bTourVorhanden;
                            strTourID = dlgHinweis.m_strTourID;
                            // Before OnDone runs, the received tour becomes the current tour with
                            // status 2.
                            if (bTourVorhanden && OnDone != null)
                            {
                                //Übergabe an Aufrufer mit curTour der CBcSetup
                                CBcSetup.Instance.m_strTourID = strTourID;
                                CBcSetup.Instance.m_iTourStatus = 2;
                                OnDone(s, EventArgs.Empty);
                            }
                        }
                        else
                            s1.ReturnToParent(true);
                    });
                }
            });
        }
        #endregion

        #region CTourUebernehmen
        /// <summary>
        /// Builds the page. Because the constructor already lays it out, the caller must chain
        /// DoModalNotBlocking to attach the continuation.
        /// </summary>
        public static CTourUebernehmen ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strInfoText)
        {
            return new CTourUebernehmen(grafikAdapter, parent, strInfoText);
        }

        /// <summary>
        /// Only stores the continuation and returns the page. It does not block and does not show
        /// anything itself.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;

            return this;
        }
        #endregion

        /// <summary>
        /// Page layout 140 is passed to the base constructor. InitializePage runs inside the
        /// constructor, so the scan and SA50 listeners are active before DoModalNotBlocking stores
        /// the callback.
        /// </summary>
        public CTourUebernehmen(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strInfoText)
            : base(140, grafikAdapter, parent, true)
        {
            m_strInfoText = strInfoText;
            InitializePage();
        }

        /// <summary>
        /// Builds the menu, the OK button, the input box with its clear icon and the optional
        /// check-digit box, then subscribes to scans and incoming SA50 records.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(m_strInfoText);
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.7, 0.5);
            AddMenueBarItem(PrabordIcons.IDI_EXTRAS, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_EXTRAS_22411), new EventHandler(OnExtras));
            AddMenueBarSpace(0.7, 0.5);
            AddMenueBarItem(PrabordIcons.IDI_INFO, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_INFO_72990), new EventHandler(btnMenhrMessageTest));
            // When the configured request type is "8", an extra driver button is added. It starts
            // the type 7 flow through btnCancel.
            if (TourenUtils.GetIniValueTourenAnfordern() == "8")
            {
                AddMenueBarSpace(0.7, 0.5);
                AddMenueBarItem(PrabordIcons.IDI_FAHRER, CMDEPage.VISIBLE, "", new EventHandler(btnCancel));
            }
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
            SetHeader();

            // The label repeats the caller's text under the header. The input box below it gets
            // focus immediately.
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strInfoText, NullWkEventHandler);
            AddEditBox(CWKLNG.NOWKT("IDC_EDIT_WERT_ANFORDERN"), BelowPreviousElement, EditTextProps(0.8), "",
                new WkEventHandler(new EventHandler(m_NoOpEventHandler), new EventHandler(OnEditTextScanning))).DoFocus();
            AddDrawable(AutoID, LocateRightOfPreviousElement, IconSizeMedium, PrabordIcons.IDI_DELETE, new WkEventHandler(btnInputClear));
            // The check-digit (TVC) box exists only when TourAnfordernMitPruefziffer is 1. OnOk
            // reads it only in that same mode.
            if (WkSessionData.Instance.INI_Ablauf.GetInt("Fahreranmeldung", "TourAnfordernMitPruefziffer", 0) == 1)
            {
                AddEditBox(CWKLNG.NOWKT("IDC_TOUR_TVC"), BelowPreviousElement, EditTextProps(0.8), "", NullWkEventHandler);
                AddDrawable(AutoID, LocateRightOfPreviousElement, IconSizeMedium, PrabordIcons.IDI_DELETE, new WkEventHandler(btnTVCClear));
            }
            ResumePageLayout(RootElement);

            // Scans and SA50 records can both finish the page without the OK button being pressed.
            AddScanListener(OnProcessScanning);
            WkScheduler<WkEingangSatzart50>.Instance.AddListener(EingangSatzart50);
        }

        #region Scanning
        /// <summary>
        /// Always empty. OnEditTextScanning passes them to barcode processing as the prefix and
        /// suffix.
        /// </summary>
        string prefix = "";
        string suffix = "";

        /// <summary>
        /// A scan is handled only when this page is in the foreground. A non-empty barcode replaces
        /// the input and is submitted at once through OnOk.
        /// </summary>
        void OnProcessScanning(IWkScanResult scanResult)
        {
            if (scanResult == null || !IamForeground())
                return;

            string scan = scanResult.Barcode;
            if (string.IsNullOrEmpty(scan))
                return;

            this.m_GrafikAdapter.UpdateText(this.GetElement("IDC_EDIT_WERT_ANFORDERN"), scan);
            OnOk(this, EventArgs.Empty);
        }

        /// <summary>
        /// Text-watcher handler for the input box. It rewrites the box with the processed barcode
        /// text whenever processing returns something non-null.
        /// </summary>
        void OnEditTextScanning(object sender, EventArgs args)
        {
            if (sender == null)
                return;

            if (!(sender is IWkTextWatcher))
                return;

            if (((IWkTextWatcher)sender).s == null)
                return;

            string strText = WkBarcode.ProcessInput(((IWkTextWatcher)sender).s, prefix, suffix);
            if (strText != null)
            {
                this.m_GrafikAdapter.UpdateText(this.GetElement("IDC_EDIT_WERT_ANFORDERN"), strText);
            }
        }
        #endregion

        /// <summary>
        /// Focuses the IDC_TOUR element when the page has one. Otherwise it does nothing.
        /// </summary>
        public override void RefreshDialog()
        {
            if (!ExistsElement("IDC_TOUR"))
                return;

            this.GetElement("IDC_TOUR").DoFocus(0);
        }

        /// <summary>
        /// Intentionally ignores connection status changes while this page is open.
        /// </summary>
        public override void VerbindungsStatusListener(WkVerbindungsStatus status)
        {
        }

        /// <summary>
        /// Makes sure that only the first SA50 with a tour id completes the page.
        /// </summary>
        private bool m_bSA50alreadyDetected = false;

        /// <summary>
        /// SA50 listener. An SA50 without a tour id is only logged and keeps the page waiting.
        /// </summary>
        void EingangSatzart50(WkEingangSatzart50 InhaltSA50)
        {
            if (m_bSA50alreadyDetected)
                return;

            string strTourID = InhaltSA50.GetTourID();
            WkEnvironment.Instance.Logger.log("EingangSatzart50: " + strTourID);

            if (!string.IsNullOrEmpty(strTourID))
            {
                m_bSA50alreadyDetected = true;
                WkScheduler<WkEingangSatzart51>.Instance.RemoveListener(this);
                WkScheduler<WkEingangSatzart50>.Instance.RemoveListener(this);

                // For request type "6", m_strRequestID keeps what OnOk stored, because that flow
                // needs the barcode rather than the received tour id.
                if (TourenUtils.GetIniValueTourenAnfordern() != "6")
                    m_strRequestID = strTourID;

                m_bTourVorhanden = true;

                // The continuation is run synchronously on the UI thread, because the SA50 arrives
                // through the scheduler rather than from a UI event.
                MobileMain.GetOsAdapter().RunOnUiThreadSync(() =>
                 DoModalEvent());
            }
        }

        /// <summary>
        /// Validates the input and, if it passes, completes the page through DoModalEvent. Each
        /// failed check shows an error, or moves the focus, and leaves the page open.
        /// </summary>
        public void OnOk(object sender, EventArgs e)
        {
            this.m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            string inputText = ((IWkHasText)this.GetElement("IDC_EDIT_WERT_ANFORDERN")).Text;

            // incoming SA100 "R" 07 modus 2 Inhalt: TourID("R"+TourNr+JJJJMMTT)+PrüfZi(6 ziffrig)
            string strPruefZiffer = "";
            // Mode 1 requires a separate TVC entry. Mode 2, when the request type is "8", expects
            // six check digits appended to the tour number itself.
            int iModusFA = WkSessionData.Instance.INI_Ablauf.GetInt(
                "Fahreranmeldung", "TourAnfordernMitPruefziffer", 0);

            // The last six characters are split off as check digits before any normalising. For
            // example, "144278/20170914188402" leaves "144278/20170914" as the input.
            if ((inputText.Length > 6) && (TourenUtils.GetIniValueTourenAnfordern() == "8") && (iModusFA == 2))
            {
                strPruefZiffer = inputText.Substring(inputText.Length - 6);
                inputText = inputText.Substring(0, inputText.Length - 6);
            }

            string strPrefix = "";
            string strSuffix = "";

            // Barcode processing with an empty prefix and suffix. When it returns null, the raw
            // input is used unchanged.
            String res = WkBarcode.ProcessInput(inputText, strPrefix, strSuffix);
            if (res != null)
                m_strRequestID = res;
            else
                m_strRequestID = inputText;


            // Empty input is rejected here, before any format check.
            if (string.IsNullOrEmpty(m_strRequestID))
            {
                ShowError(LNG.DE("Bitte geben Sie einen Wert ein"));
                return;
            }

            //PA-767
            if (!(TourenUtils.GetIniValueTourenAnfordern() == "4") && !(TourenUtils.GetIniValueTourenAnfordern() == "6"))
            {
                // TourOA
                string strTourBcPrefix = "";
                // For type "8", a leading "T" is handled according to the configured prefix.
                // Slashes are removed only in the two branches below.
                if (TourenUtils.GetIniValueTourenAnfordern() == "8")
                {
                    strTourBcPrefix = WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(
                        "Fahreranmeldung", "TourenAnfordern", 2, 1, "");

                    // With no prefix configured, slashes are removed only from input that already
                    // starts with "T". For example, "T144278/20170914" becomes "T14427820170914".
                    if (string.IsNullOrEmpty(strTourBcPrefix))
                    {   //PA-1224: Raussexen, wenn am Anfang ein "T" steht
                        if (m_strRequestID.StartsWith("T"))
                            m_strRequestID = m_strRequestID.Replace("/", ""); //PA1183
                    }
                    else if ((strTourBcPrefix == "T") && (!m_strRequestID.StartsWith("T")))
                    {
                        // With prefix "T" and input without one, "144278/20170914" becomes
                        // "T14427820170914". Input that already starts with "T" keeps its slash.
                        m_strRequestID = strTourBcPrefix + m_strRequestID;
                        m_strRequestID = m_strRequestID.Replace("/", ""); //PA-1183: "/" im Barcode rausmachen
                    }
                }

                // One Firma value turns off the 20 flag passed to the tour-number check.
                bool bVorlaufziffern20 = true;
                if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "SOLVONOR")
                    bVorlaufziffern20 = false;

                // Format check for all request types except "4" and "6". The error text lists
                // example formats, and for type "8" also the examples that match the check-digit
                // mode.
                if (!TourenUtils.TourAnfordern_TourNrValid(m_strRequestID, bVorlaufziffern20))
                {
                    string strBenutzerInfo = "ungültig oder falsches Format\n\nTour-Identifikationsnummer:\n20130402\n20130402\n20130402";
                    if (TourenUtils.GetIniValueTourenAnfordern() == "8")
                    {
                        strBenutzerInfo += CWKLNG.CRLF + CWKLNG.CRLF;
                        strBenutzerInfo += "Beispielformat" + CWKLNG.COLON + CWKLNG.CRLF;
                        if (iModusFA != 2)
                        {
                            strBenutzerInfo += "144278/20170914" + CWKLNG.CRLF;
                            strBenutzerInfo += "T144278/20170914" + CWKLNG.CRLF;
                            strBenutzerInfo += "T12345620200520" + CWKLNG.CRLF;
                            if (strTourBcPrefix == "T")
                                strBenutzerInfo += "12345620200520";
                        }
                        else
                        {
                            strBenutzerInfo += "144278/20170914188402" + CWKLNG.CRLF;
                            strBenutzerInfo += "T144278/20170914188402" + CWKLNG.CRLF;
                            strBenutzerInfo += "T12345620200520461786" + CWKLNG.CRLF;
                            if (strTourBcPrefix == "T")
                                strBenutzerInfo += "12345620200520461786";
                        }
                    }

                    ShowError(strBenutzerInfo);
                    return;
                }
            }

            // Mode 1: an empty TVC box only moves the focus to it, with no message. A filled box
            // must match ComputeTVC for the normalised id.
            if (iModusFA == 1)
            {
                IWkGrafikElement eleTVC = this.GetElement("IDC_TOUR_TVC");
                string strTVC = ((IWkHasText)eleTVC).Text;
                if (string.IsNullOrEmpty(strTVC))
                {
                    eleTVC.DoFocus(1);
                    return;
                }

                if (!CheckTVC(m_strRequestID, strTVC))
                {
                    ShowError(LNG.DE("Eingabe ungültig. Falsche Prüfziffer TVC"));
                    return;
                }
            }
            else if ((TourenUtils.GetIniValueTourenAnfordern() == "8") && (iModusFA == 2))//PA-1228
            {
                // Prüfziffer eingegeben
                var s = Encoding.GetEncoding(65001);
                // The check digits come from a SHA-256 hash of the UTF-8 bytes of the normalised
                // id followed by the fixed text "Tour anfordern". The split-off digits must
                // therefore match the id after the prefix handling above.
                byte[] tourid = (s.GetBytes(m_strRequestID + "Tour anfordern"));

                SHA256 shaM = new SHA256Managed();
                byte[] digest = shaM.ComputeHash(tourid);

                string hash = "";
                // Each of the first six digest bytes is appended as a decimal number of 1 to 3
                // digits. That gives 6 to 18 characters, so taking the first six below always
                // succeeds.
                for (int i = 0; i < 6; i++) //6 Prüfziffern bei Fahreranmeldung
                    hash += digest[i].ToString();
                hash = hash.Substring(0, 6);

                //Vergleich mit der Eingabe
                if (!hash.Equals(strPruefZiffer))
                {
                    // On a mismatch, the whole input box is cleared, not just the check digits.
                    ShowError("Eingabe ungültig. Falsche Prüfziffer" + "\n" + "Bitte erneut anmelden!");
                    // Eingabe resetten
                    this.m_GrafikAdapter.UpdateText(this.GetElement("IDC_EDIT_WERT_ANFORDERN"), "");
                    return;
                }
            }

            DoModalEvent();
        }  // OnOk

        /// <summary>
        /// Returns false when either value is empty. Otherwise it compares the trimmed TVC, read as
        /// an integer, with the value ComputeTVC derives.
        /// </summary>
        static bool CheckTVC(string strTournr, string strTVC)
        {
            if (string.IsNullOrEmpty(strTournr) || string.IsNullOrEmpty(strTVC))
                return false;
            int iTVC = WkUtil.toInt(strTVC.Trim());
            return ComputeTVC(strTournr) == iTVC;
        }

        /// <summary>
        /// Weighted mod-97 check value over a 20-character form of the tour number. Null or empty
        /// input gives -1.
        /// </summary>
        static int ComputeTVC(string strTournr)
        {
            if (string.IsNullOrEmpty(strTournr))
                return -1;

            // The id is upper-cased, a leading T is dropped, slashes and spaces are removed, and
            // the rest is left-padded with zeros to 20 characters. For example, "T144278/20170914"
            // becomes "00000014427820170914".
            strTournr = strTournr.Trim().ToUpper();

            if (strTournr.StartsWith("T"))
                strTournr = StringUtils.Substring(strTournr, 1);

            strTournr = strTournr.Replace("/", "");
            strTournr = strTournr.Replace(" ", "");

            // The loop below reads only the first 20 characters, so anything beyond them is
            // ignored.
            while (strTournr.Length < 20)
                strTournr = "0" + strTournr;

            int iModulus = 0;
            // Each group of four characters adds 17 times its first digit pair and 31 times its
            // second. For "00000014427820170914" the sum is 0 + 434 + 3132 + 867 + 587 = 5020.
            for (int iGewichtung = 0; iGewichtung < 20; iGewichtung += 4)
            {
                iModulus += 17 * WkUtil.toInt(strTournr.Substring(iGewichtung, 2));
                iModulus += 31 * WkUtil.toInt(strTournr.Substring(iGewichtung + 2, 2));
            }

            // For a non-negative sum, the result is 97 minus the remainder, so it lies between 1
            // and 97. For example, 5020 % 97 = 73, giving a TVC of 24.
            iModulus %= 97;
            iModulus = 97 - iModulus;
            return iModulus;
        }

        /// <summary>
        /// Completes the page with an OK result. Handlers read the page's fields inside the
        /// callback, which runs before the page is disposed here.
        /// </summary>
        void DoModalEvent()
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Fehlende Methode zum Auswerten des DialogResults in {0}", GetType().Name));
                ReturnToParent(false);
            }
            else
                m_ModalEvent(this, WkModalDlgResult.Ok);

            // The page is disposed whether or not a callback was set.
            Dispose();
        }

        /// <summary>
        /// Back and cancel path. It hides the keyboard, hands a Cancel result to the continuation,
        /// and disposes of the page just as DoModalEvent does.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            this.m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Fehlende Methode zum Auswerten des DialogResults"));
                ReturnToParent(false);
            }
            else
                m_ModalEvent(this, WkModalDlgResult.Cancel);

            Dispose();
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the base page. It lets the handlers
        /// call ReturnToParent on the IWkModalDlg they receive.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog) { return base.ReturnToParent(refreshDialog); }

        /// <summary>
        /// Opens the extras page with this page as its parent.
        /// </summary>
        public void OnExtras(object sender, EventArgs e)
        {
            CExtras.ShowDialog(m_GrafikAdapter, this);
        }

        #region Button's
        /// <summary>
        /// Info button: shows the system information from TourenUtils.
        /// </summary>
        void btnMenhrMessageTest(object s, EventArgs r)
        {
            ShowInformation(LNG.DE("Information zum aktuell bereit gestellten WebMobil 3 Client") + ":\n" +
                TourenUtils.GetSystemInfo());
        }

        /// <summary>
        /// Clears the TVC box when it exists, then the main input, and returns the focus to the
        /// main input.
        /// </summary>
        void btnInputClear(object s, EventArgs r)
        {
            //Tour-TVC clear
            if (this.ExistsElement("IDC_TOUR_TVC"))
                this.m_GrafikAdapter.UpdateText(this.GetElement("IDC_TOUR_TVC"), "");

            //Eingabe clear
            this.m_GrafikAdapter.UpdateText(this.GetElement("IDC_EDIT_WERT_ANFORDERN"), "");
            this.GetElement("IDC_EDIT_WERT_ANFORDERN").DoFocus(1);
        }

        /// <summary>
        /// Registered only when the TVC box exists, so the element it clears is always present.
        /// </summary>
        void btnTVCClear(object s, EventArgs r)
        {
            //Tour-TVC clear
            this.m_GrafikAdapter.UpdateText(this.GetElement("IDC_TOUR_TVC"), "");
            this.GetElement("IDC_TOUR_TVC").DoFocus(1);
        }

        /// <summary>
        /// The driver button abandons this input and restarts through the dispatcher as request
        /// type "7", using this page's parent. The dispatcher resets m_iModus to 0 on the way.
        /// </summary>
        void btnCancel(object s, EventArgs r)
        {
            string strItemNo = "7"; //select IDC_TOURENANFORDERN_TYP_7

            TourenAnfordern(this.m_GrafikAdapter, m_Parent, strItemNo);

        }
        #endregion
    }
}
