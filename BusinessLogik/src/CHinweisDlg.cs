/*
 * Shows a waiting page while a tour is fetched for the device, and closes with Ok once a tour is
 * known. In modus 0 the page listens for incoming records 50 and 51 and for connection status. It
 * keeps a start time in m_Time that drives a 180-second timeout, and setting m_Time to -1 stops
 * that check. Any other modus downloads tour data over HTTP into a text file in the application
 * directory, then passes each tab-separated line on to message processing. The Ok, Cancel and
 * registration-error exits remove the listeners, report to the handler stored by
 * DoModalNotBlocking (or return to the parent when none is set) and dispose the page.
 */
using System;
using System.IO;
using System.Text;
using Interfaces;
using PageBase;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// CHinweisDlg
    /// </summary>
    public class CHinweisDlg : PrabordBasePage, IWkModalDlg
    {
        #region "Eigenschaften"

        /// <summary>
        /// Gibt die Member der Eigenschaften TourVorhanden zurück oder legt sie fest.
        /// </summary>
        public bool m_bTourVorhanden { get; private set; }


        /// <summary>
        /// Gibt die Member der Eigenschaften TourID zurück oder legt sie fest.
        /// </summary>
        public string m_strTourID { get; private set; }

        #endregion

        /// <summary>
        /// Text shown in the first label. RefreshDialog passes it on unchanged when the page is
        /// rebuilt.
        /// </summary>
        private string m_strInfoText;
        /// <summary>
        /// Request type passed to the download path. The value 8 adds a third button to the
        /// download error box.
        /// </summary>
        private int m_iTourenAnfordernTyp;
        /// <summary>
        /// Selects the flow: 0 waits for pushed records and connection status, and any value above
        /// 0 downloads directly. VerbindungsStatusListener also ignores status while this is above
        /// 0.
        /// </summary>
        private int m_iModus;
        private string m_TourNr;


        /// <summary>
        /// Null means no caller registered through DoModalNotBlocking. OnOk, OnCancel and the
        /// registration error then show an error and return to the parent instead.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent = null;

        /// <summary>
        /// Shared by all instances. It serves both as the response buffer and as the lock object,
        /// so only one download runs at a time.
        /// </summary>
        private static StringBuilder m_WebData = new StringBuilder(10000);

        /// <summary>
        /// Start of the current timeout window, in milliseconds. A value of -1 means an answer
        /// arrived or the page is closing, and VerbindungsstatusPruefung then skips the timeout
        /// check.
        /// </summary>
        private long m_Time;

        /// <summary>
        /// Created on the first RequestService call and reused by every later call and every
        /// instance.
        /// </summary>
        private static IWkWebClient m_WebHandler = null;

        /// <summary>
        /// Tour numbers from record 51, appended in order. It is never cleared, so a second record
        /// 51 on the same instance would add to the existing entries.
        /// </summary>
        public CStringArray m_strArrTouren = new CStringArray();

        /// <summary>
        /// Set when record 50 delivers a tour, so that a later record 51 only stops the timer and
        /// unregisters instead of evaluating the tour list.
        /// </summary>
        bool m_bSA50alreadyDetected = false;

        public CHinweisDlg(
                IWkGrafik grafikAdapter,
                IWkBasicDialog parent,
                string strInfoText,
                int iTourenAnfordernTyp,
                int iModus,
                string tourNr)
            : base(150, grafikAdapter, parent, true)
        {
            // The values are stored before InitializePage, because it reads m_strInfoText,
            // m_iModus, m_TourNr and m_iTourenAnfordernTyp.
            m_strInfoText = strInfoText;
            m_iTourenAnfordernTyp = iTourenAnfordernTyp;
            m_iModus = iModus;
            m_TourNr = tourNr;
            InitializePage();
        }

        public static CHinweisDlg ShowDialog(
                IWkGrafik grafikAdapter,
                IWkBasicDialog parent,
                string strInfoText,
                int iTourenAnfordernTyp,
                int iModus,
                string tourNr)
        {
            // Only constructs the page. The constructor builds the layout and, for modus above 0,
            // starts the download at once.
            return new CHinweisDlg(grafikAdapter, parent, strInfoText, iTourenAnfordernTyp, iModus, tourNr);
        }

        /// <summary>
        /// DoModal not blocking
        /// </summary>
        /// <param name="weiter">Event which is fired if modal page ends</param>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            // Returns immediately. The result arrives later through the handler, as Ok from OnOk
            // or as Cancel from OnCancel or the registration error.
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// The info text and the tour status IDC_TXT_TOUR_STATUS. In modus 0 the page waits for
        /// the office's answer (records 50/51, connection status, 180 s timeout); any other modus
        /// requests the tour directly.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(string.Empty);

            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, JalreRio.LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));

            // The first label holds the info text. The second label, found later by its ID
            // IDC_TXT_TOUR_STATUS, starts empty and is filled by the record handlers.
            AddFiller(AutoID, BelowPreviousElement, 1);
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strInfoText, NullWkEventHandler);
            AddFiller(AutoID, BelowPreviousElement, 1);
            AddLabel(CWKLNG.NOWKT("IDC_TXT_TOUR_STATUS"), BelowPreviousElement, Size_WrapContent, string.Empty, NullWkEventHandler);

            ResumePageLayout(RootElement);

            if (m_iModus > 0)
            {
                TourAnforderungPraWeb(m_TourNr, m_iTourenAnfordernTyp);
                return;
            }

            // The time is taken before the listeners are added, so the 180-second window starts
            // when the page opens.
            m_Time = WkUtil.CurrentTimeMillis();
            WkScheduler<WkEingangSatzart50>.Instance.AddListener(EingangSatzart50);
            WkScheduler<WkEingangSatzart51>.Instance.AddListener(EingangSatzart51);
            WkScheduler<WkVerbindungsStatus>.Instance.AddListener(VerbindungsStatusListener);
        }

        /// <summary>
        /// RefreshDialog
        /// </summary>
        public override void RefreshDialog()
        {
            // Rebuilding runs the constructor and InitializePage again, so a dialog with modus
            // above 0 repeats the download. The modal handler is copied so the caller still gets
            // the result, and then this instance is disposed.
            var newDlg = CHinweisDlg.ShowDialog(m_GrafikAdapter, m_Parent, m_strInfoText, m_iTourenAnfordernTyp, m_iModus, m_TourNr);
            newDlg.m_ModalEvent = m_ModalEvent;
            Dispose();
        }

        private string GetDataFileNameTourRequest()
        {
            // Fixed file shared by the download steps. TourAnforderungPraWeb deletes it,
            // RequestService writes it when the status is positive, and the parser reads it back.
            return WkEnvironment.Instance.GetApplicationDir() + "Request_GetTourData" + ".txt";
        }

        private void TourAnforderungPraWeb(string tourNr, int iTourenAnfordernTyp)
        {
            // Pauses the background service during the download. OnOk, OnCancel and the "request
            // via connection" button switch it back on.
            PrabordService.Instance.Pause = true;

            // Deleting first ensures that an existing file can only come from this request. A
            // leftover file would otherwise pass the existence check below.
            WkFileUtils.DeleteFile(GetDataFileNameTourRequest());

            var cur = MobileMain.GetOsAdapter().WaitCursor();
            cur.Start(JalreRio.LNG.DE(CWKLNG.WKT_(100055)) + " ...", 60, (s, r) =>
                {
                    int res = -1;

                    string strError = string.Empty;

                    try
                    {
                        int iRolle = CBcSetup.Instance.m_iRolle;

                        res = RequestTourPraWeb(tourNr, CBcSetup.Instance.m_strBCID, iRolle);
                        if (res < 0)
                        {
                            // Negative results are shown as a positive number. For example, -998
                            // from RequestService appears as 998 after the error prefix.
                            strError = CWKLNG.CRLF + JalreRio.LNG.DE(CWKLNG.WKT_(3895)) + CWKLNG.BL + (-res);
                        }
                    }
                    catch (Exception ex)
                    {
                        WkEnvironment.Instance.Logger.warn("Error TourRequest: " + ex.ToString());
                        strError += CWKLNG.CRLF + ex.Message;
                    }

                    bool bExists = WkFileUtils.Exists(GetDataFileNameTourRequest());

                    // Any result of 0 or less, or a missing file, counts as failure. A positive
                    // status without a file adds one hint, and a status of exactly 0 adds another.
                    if (res <= 0 || !bExists)
                    {
                        if (res > 0)
                            strError += CWKLNG.CRLF + CWKLNG.WKT_(100092);

                        if (res == 0)
                            strError += CWKLNG.CRLF + CWKLNG.WKT_(100093);

                        cur.SetText(JalreRio.LNG.DE(CWKLNG.WKT_(100056)) + strError);

                        // Keeps the error text visible on the wait cursor for two seconds before
                        // the cursor closes and the message box appears.
                        WkUtil.Sleep(2000);

                        cur.Cancel();

                        ShowMessageBoxFehler(
                                JalreRio.LNG.DE(CWKLNG.WKT_(3895)),
                                JalreRio.LNG.DE(CWKLNG.WKT_(100056)) + CWKLNG.COLONBL + strError,
                                JalreRio.LNG.DE(CWKLNG.WKT_(19109)),
                                (s1, r1) =>
                                {
                                    // The first button closes the page as Ok even though no tour
                                    // was loaded. The second button retries by rebuilding the
                                    // page.
                                    OnOk(this, EventArgs.Empty);
                                },
                                CWKLNG.WKT_(100094),
                                (s2, r2) =>
                                {
                                    RefreshDialog();
                                },
                                (m_iTourenAnfordernTyp == 8 ? CWKLNG.WKT_(100095) : null),
                                (s2, r2) =>
                                {
                                    // Resuming the service and forcing modus 0 makes the rebuilt
                                    // dialog react to connection status again. The message of
                                    // record type 100 with code 3 carries the requested tour number, and
                                    // the ping time is shortened to 10 before rebuilding.
                                    PrabordService.Instance.Pause = false;
                                    m_iModus = 0;
                                    string strData = string.Format("{0}", tourNr);
                                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(3, strData, 0);
                                    PrabordService.Instance.SetNewPingTime(10);
                                    RefreshDialog();
                                });


                        return;
                    }

                    int iReceived1 = 0;

                    cur.SetText(JalreRio.LNG.DE(CWKLNG.WKT_(42921)) + " ...");
                    try
                    {
                        int iSatzart, iPos;
                        // Tab is both the separator between the record type and the rest of the
                        // line, and the field separator passed on to message processing.
                        char ZEICHEN_UNTERTEILER = '\x0009';  // /t

                        string strLine;
                        using (StreamReader streamReader = new StreamReader(GetDataFileNameTourRequest()))
                        {
                            strLine = streamReader.ReadLine();
                            while (strLine != null)
                            {
                                iSatzart = 0;
                                // Only the first tab is cut. For "51\tA\tB", record type 51 is
                                // parsed and "A\tB" is passed on. Lines without a tab are skipped
                                // and are not counted.
                                iPos = strLine.IndexOf(ZEICHEN_UNTERTEILER);
                                if (iPos >= 0)
                                {
                                    string strSA = strLine.Substring(0, iPos);
                                    strLine = strLine.Substring(iPos + 1);
                                    iSatzart = WkUtil.ToInt(strSA);

                                    ++iReceived1;

                                    if (iSatzart == 51)
                                    {
                                        // The handler for record 51 is registered before the line
                                        // is processed, so it is in place while this record is
                                        // being handled.
                                        WkScheduler<WkEingangSatzart51>.Instance.AddListener(EingangSatzart51);
                                    }

                                    PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten(iSatzart, strLine, ZEICHEN_UNTERTEILER);

                                    // Updates the progress text after every tenth processed line,
                                    // for example at 10, 20 and 30.
                                    if (iReceived1 % 10 == 0)
                                        cur.SetText(JalreRio.LNG.DE(CWKLNG.WKT_(100057), iReceived1));
                                }

                                strLine = streamReader.ReadLine();
                            }
                            streamReader.Close();
                        }

                        cur.Cancel();

                        // Success is judged by the counted lines and not by the download status. A
                        // file with no tab-separated lines brings up the notice.
                        if (iReceived1 <= 0)
                        {
                            MobileMain.GetOsAdapter().RunOnUiThread(() =>
                                {
                                    ShowMessageBoxHinweis(
                                        JalreRio.LNG.DE(CWKLNG.WKT_(21904)),
                                        JalreRio.LNG.DE(CWKLNG.WKT_(100059)),
                                        JalreRio.LNG.DE(CWKLNG.WKT_(22799)),
                                        null);
                                });
                        }

                    }
                    catch (Exception ex)
                    {
                        cur.Cancel();
                        ShowMessageBoxFehler(
                            JalreRio.LNG.DE(CWKLNG.WKT_(3895)),
                            ex.ToString(),
                            JalreRio.LNG.DE(CWKLNG.WKT_(22799)),
                            null, null, null, null, null);
                    }

                    // The page closes as Ok whenever a tour exists afterwards, whatever the parse
                    // outcome. RunOnUiThreadSync moves the close onto the UI thread from the
                    // cursor callback.
                    if (TourenUtils.ExistTour() > 0)
                    {
                        MobileMain.GetOsAdapter().RunOnUiThreadSync(() =>
                            {
                                OnOk(this, EventArgs.Empty);
                            });
                    }
                });
        }

        public int RequestTourPraWeb(string tourId, string bcid, int iRolle)
        {
            // The same lock is taken again inside RequestService. C# locks can be re-entered by
            // the thread that holds them, so the nested lock does not block.
            lock (m_WebData)
            {
                // A negative role is sent as 0. For example, -1 becomes "Rolle=0".
                if (iRolle < 0)
                    iRolle = 0;

                // Tour ID and BCID are URL-encoded so that spaces or '&' in them cannot break the
                // query string.
                string service = "/praweb/praweb.dll?GetTourData"
                    + "&TourID=" + WkUtil.URLEncode(tourId)
                    + "&BCID=" + WkUtil.URLEncode(bcid)
                    + "&Rolle=" + iRolle;

                return RequestService(m_WebData, service);
            }
        }

        public int RequestService(StringBuilder res, string service)
        {
            // Returns -998 without any network access when no buffer or no service path is given.
            if (res == null || string.IsNullOrEmpty(service))
            {
                return -998;
            }

            string strHostName = WkSessionData.Instance.INI_Kommunikation.GetString("Server", "servername", "http://203.0.113.62");
            int iPortNr = WkSessionData.Instance.INI_Kommunikation.GetInt("Server", "serverport", 80);
            string strWeb;
            // The URL is the configured host, a colon, the port and the service path, with port 80
            // when no port is configured.
            strWeb = strHostName + ":" + iPortNr + service;

            string strHostHeader = WkSessionData.Instance.INI_Kommunikation.GetString("Server", "HostHeader", "");

            lock (m_WebData)
            {
                // This is the value returned if the download call fails to replace it.
                int intResultStatus = -99;

                if (m_WebHandler == null)
                {
                    m_WebHandler = MobileMain.GetOsAdapter().GetWkWebClient();
                    m_WebHandler.PKCStype = WkSessionData.Instance.INI_Kommunikation.GetString("Auth", "KeyStore", "PKCS12");
                }

                // Clears the shared buffer so the previous response is not mixed with this one.
                m_WebData.Length = 0;

                var targetUrl = strWeb;
                var userName = (string)null;
                var password = (string)null;
                var logonDomain = (string)null;

                // No user name, password or domain is passed. Only a positive status leads to
                // writing the file, and that status is returned to the caller as it stands.
                intResultStatus = m_WebHandler.DownloadHttpsClientCert(targetUrl, userName, password, logonDomain, m_WebData);

                if (intResultStatus > 0)
                {
                    // FileMode.Create replaces any existing file with the buffer contents.
                    using (var writer = new TextOutputStreamWriter(new FileStream(GetDataFileNameTourRequest(), FileMode.Create)))
                    {
                        writer.Write(m_WebData.ToString());
                    }
                }
                return intResultStatus;
            }
        }

        private void EingangSatzart50(WkEingangSatzart50 InhaltSA50)
        {
            string strTour = InhaltSA50.GetTourID();

            WkEnvironment.Instance.Logger.log("EingangSatzart50: " + strTour);

            // A record 50 with an empty tour ID is only logged, and the page keeps waiting.
            if (!string.IsNullOrEmpty(strTour))
            {
                m_Time = -1;

                m_bSA50alreadyDetected = true;

                WkScheduler<WkVerbindungsStatus>.Instance.RemoveListener(this);
                WkScheduler<WkEingangSatzart51>.Instance.RemoveListener(this);
                WkScheduler<WkEingangSatzart50>.Instance.RemoveListener(this);

                // The tour is marked as requested and exposed through m_strTourID and
                // m_bTourVorhanden before OnOk hands the page back to the caller.
                TourenUtils.SetzeKennzeichenTourAngefordert(strTour);
                m_strTourID = strTour;
                m_bTourVorhanden = true;
                m_GrafikAdapter.UpdateText(GetElement("IDC_TXT_TOUR_STATUS"), JalreRio.LNG.DE(CWKLNG.WKT_(73091)) + CWKLNG.BL + "(" + strTour + ")");


                MobileMain.GetOsAdapter().RunOnUiThreadSync(() =>
                    {
                        OnOk(this, EventArgs.Empty);
                    });
            }
        }

        private void EingangSatzart51(WkEingangSatzart51 InhaltSA51)
        {
            // Record 51 ends the wait every time, even when record 50 has already been handled,
            // before the flag check below.
            m_Time = -1;

            WkScheduler<WkVerbindungsStatus>.Instance.RemoveListener(this);
            WkScheduler<WkEingangSatzart51>.Instance.RemoveListener(this);
            WkScheduler<WkEingangSatzart50>.Instance.RemoveListener(this);

            if (m_bSA50alreadyDetected)
                return;

            WkEnvironment.Instance.Logger.log("EingangSatzart51: " + InhaltSA51.m_iAnzTouren);
            CStringArray strArrTouren = InhaltSA51.GetTouren();
            int iAnzTouren = InhaltSA51.m_iAnzTouren;
            string strFehlerText = InhaltSA51.m_strFehlerText;
            char cUnterTeiler = ',';

            const int iPosTourNr = 0;

            // Tourobjekte initialisieren
            for (int iTour = 0; iTour < iAnzTouren; iTour++)
            {
                string strTour = strArrTouren.GetAt(iTour);

                CStringArray daten = new CStringArray();
                TourenUtils.DatenAufbereiten(strTour, daten, 2, cUnterTeiler);
                string strTourNr = daten.GetAt(iPosTourNr);
                m_strArrTouren.Add(strTourNr);

                int iTourSchluessel = WkUtil.toInt(daten.GetAt(1));
            }

            // At least one tour marks a tour as present and closes the dialog. With zero tours the
            // error text is shown, and the dialog stays open unless the firm setting is RENVIVO.
            m_bTourVorhanden = false;
            if (iAnzTouren > 0)
            {
                m_bTourVorhanden = true;
                m_GrafikAdapter.UpdateText(GetElement("IDC_TXT_TOUR_STATUS"), JalreRio.LNG.DE(CWKLNG.WKT_(73091)));

                WkScheduler<WkVerbindungsStatus>.Instance.RemoveListener(this);
                WkScheduler<WkVerbindungsStatus>.Instance.RemoveListener(this);
                WkScheduler<WkEingangSatzart51>.Instance.RemoveListener(this);

                MobileMain.GetOsAdapter().RunOnUiThreadSync(() =>
                    {
                        OnOk(this, EventArgs.Empty);
                    });
            }
            else
            {
                if (string.IsNullOrEmpty(strFehlerText))
                {
                    strFehlerText = JalreRio.LNG.DE(CWKLNG.WKT_(95255));
                }
                else
                {
                    strFehlerText = JalreRio.LNG.DE(WkUtil.DecodeString(strFehlerText));
                }

                if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "RENVIVO")
                {
                    strFehlerText = strFehlerText + CWKLNG.CRLF + JalreRio.LNG.DE(CWKLNG.WKT_(95256));

                    // Under this firm setting the follow-up for request type 8 opens with the
                    // error text. The main dialog is used as parent when this page was opened from
                    // CTourUebernehmen.
                    MobileMain.GetOsAdapter().RunOnUiThreadSync(() =>
                        {
                            if (m_Parent is CTourUebernehmen)
                            {
                                CTourUebernehmen.TourenAnfordernTyp_8(m_GrafikAdapter, WkSessionData.Instance.m_PrabordDlg, strFehlerText);
                            }
                            else
                            {
                                CTourUebernehmen.TourenAnfordernTyp_8(m_GrafikAdapter, m_Parent, strFehlerText);
                            }
                        });
                }
                else
                {
                    strFehlerText = strFehlerText + CWKLNG.CRLF + JalreRio.LNG.DE(CWKLNG.WKT_(76577));
                    // Without that firm setting the page stays open and shows the error in the
                    // status label.
                    m_GrafikAdapter.UpdateText(GetElement("IDC_TXT_TOUR_STATUS"), strFehlerText);
                }
            }
        }

        public override void VerbindungsStatusListener(WkVerbindungsStatus status)
        {
            // Connection status is ignored in download mode.
            if (m_iModus > 0)
                return;

            if (status == null || InstanceIsInvalid)
                return;

            // For this mode the registration checks below are skipped and only the connection and
            // timeout check runs.
            if (AppModus.IstFremdfahrer())
            {
                VerbindungsstatusPruefung(status);
                return;
            }

            if (string.IsNullOrEmpty(CBcSetup.Instance.m_strBCID))
                return;

            // If the device is not activated at the server or the BCID is not registered, waiting
            // stops. The BCID is cleared before the error is shown.
            if (!ThreadData.Instance.g_bDeviceActivatedAtServer || ThreadData.Instance.g_bBCID_NichtRegistriert)
            {
                WkScheduler<WkVerbindungsStatus>.Instance.RemoveListener(this);
                WkScheduler<WkEingangSatzart51>.Instance.RemoveListener(this);
                WkScheduler<WkEingangSatzart50>.Instance.RemoveListener(this);

                string strBCID = CBcSetup.Instance.m_strBCID;
                CBcSetup.Instance.m_strBCID = string.Empty;
                string strInfo = JalreRio.LNG.DE(CWKLNG.WKT_(98931), strBCID) + CWKLNG.CRLF + JalreRio.LNG.DE(CWKLNG.WKT_(47161));
                ShowError(strInfo, (s, r) =>
                    {
                        // After confirmation the flags are reset, queued outgoing messages whose
                        // data contain the BCID between tabs are deleted, and the page closes as
                        // Cancel.
                        ThreadData.Instance.g_bDeviceActivatedAtServer = true;
                        ThreadData.Instance.g_bBCID_NichtRegistriert = false;

                        using (var cursor = new CDbCursorSql())
                        {
                            string strSQL = string.Format("DELETE FROM Nachrichtenausgang WHERE NA_DATEN LIKE '%\t{0}\t%'", strBCID.Replace("'", "''"));
                            cursor.SQLExecute(strSQL);
                        }

                        m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                        if (m_ModalEvent == null)
                        {
                            base.ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                            this.ReturnToParent(false);
                        }
                        else
                        {
                            m_ModalEvent(this, WkModalDlgResult.Cancel);
                        }

                        Dispose();
                    });
                return;
            }

            VerbindungsstatusPruefung(status);
        }

        private void VerbindungsstatusPruefung(WkVerbindungsStatus status)
        {
            try
            {
                if (status.VerbindungErr())
                {
                    // A connection error restarts the timeout window if timing is still active.
                    // The auto-closing box offers leaving the application, through the main dialog
                    // if one exists.
                    if (m_Time > 0)
                        m_Time = WkUtil.CurrentTimeMillis();

                    ShowMessageBoxAutoClose(CWKLNG.WKT_(21904),
                         CWKLNG.WKT_(99401) + CWKLNG.CRLF +
                         CWKLNG.WKT_(99402) + CWKLNG.CRLF +
                         CWKLNG.WKT_(99403) + CWKLNG.CRLF + CWKLNG.CRLF + status.ToMessage(),
                         15000, CWKLNG.WKT_(73074),
                         new EventHandler((object s, EventArgs r) =>
                          {
                              if (WkSessionData.Instance.m_PrabordDlg != null)
                              {
                                  WkSessionData.Instance.m_PrabordDlg.ExitOnClick(this, EventArgs.Empty);
                              }
                              else
                              {
                                  MobileMain.GetOsAdapter().FinishApp(0, 90);
                              }
                          }
                            )
                        );
                }
                else
                {
                    // Once an answer has arrived or the page is closing, status updates no longer
                    // lead to a timeout.
                    if (m_Time < 0)
                        return;

                    if (status.VerbindungOk())
                    {
                        if (ThreadData.Instance.g_odtLetzteServerantwortmitDaten != null)
                        {
                            double seit = (COleDateTime.Current().GetDateTime() - ThreadData.Instance.g_odtLetzteServerantwortmitDaten.GetDateTime()).TotalSeconds;
                            // Server data within the last 30 seconds counts as progress and
                            // restarts the window. For example, data 12 s ago resets m_Time and
                            // skips the timeout check.
                            if (seit < 30.0)
                            {
                                m_Time = WkUtil.CurrentTimeMillis();
                                return;
                            }
                        }

                        // If m_Time was T and status arrives at T+181000 ms with no recent data,
                        // the message appears. The window restarts, so the next message can come
                        // no sooner than 180 s later.
                        if (WkUtil.CurrentTimeMillis() - m_Time > 180 * 1000)
                        {
                            m_Time = WkUtil.CurrentTimeMillis();
                            ShowMessageBoxAutoClose(CWKLNG.WKT_(21904),
                                 CWKLNG.WKT_(99401) + " (Timeout)" + CWKLNG.CRLF +
                                 CWKLNG.WKT_(99404) + CWKLNG.CRLF +
                                 CWKLNG.WKT_(99405),
                                 15000, CWKLNG.WKT_(73074),
                                 new EventHandler((object s, EventArgs r) =>
                                  {
                                      if (WkSessionData.Instance.m_PrabordDlg != null)
                                      {
                                          WkSessionData.Instance.m_PrabordDlg.ExitOnClick(this, EventArgs.Empty);
                                      }
                                      else
                                      {
                                          MobileMain.GetOsAdapter().FinishApp(0, 90);
                                      }
                                  }
                                    )
                                );
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors during the check are only logged, so a failing status update leaves the
                // page open.
                WkEnvironment.Instance.Logger.error("VerbindungsstatusPruefung: " + ex.Message);
            }
        }

        public void OnOk(object sender, EventArgs e)
        {
            // The service is resumed before the validity check, so a disposed instance still
            // undoes the pause from the download path.
            PrabordService.Instance.Pause = false;

            if (InstanceIsInvalid)
                return;

            // The timer stops and all three listeners are removed before the caller is notified,
            // so no late record or status can act on the closing page.
            m_Time = -1;
            WkScheduler<WkVerbindungsStatus>.Instance.RemoveListener(this);
            WkScheduler<WkEingangSatzart50>.Instance.RemoveListener(this);
            WkScheduler<WkEingangSatzart51>.Instance.RemoveListener(this);

            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            if (m_ModalEvent == null)
            {
                ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }

            Dispose();
        }

        /// <summary>
        /// OnCancel
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">args</param>
        public override void OnCancel(object sender, EventArgs args)
        {
            PrabordService.Instance.Pause = false;

            if (InstanceIsInvalid)
                return;

            // The timer stops as soon as Cancel is pressed. Declining the question leaves the page
            // open, but without the timeout check.
            m_Time = -1;

            string strErr;
            // Only the question text depends on the firm setting. The confirm path is the same in
            // both cases.
            if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "RENVIVO")
            {
                strErr = JalreRio.LNG.DE(CWKLNG.WKT_(97917));
            }
            else
            {
                strErr = JalreRio.LNG.DE(CWKLNG.WKT_(95257));
            }

            ShowQuestion(strErr, (s1, r1) =>
            {
                // Confirming tears down the page like OnOk does, but reports Cancel to the
                // handler.
                WkScheduler<WkVerbindungsStatus>.Instance.RemoveListener(this);
                WkScheduler<WkEingangSatzart50>.Instance.RemoveListener(this);
                WkScheduler<WkEingangSatzart51>.Instance.RemoveListener(this);

                m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                if (m_ModalEvent == null)
                {
                    ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                    ReturnToParent(false);
                }
                else
                {
                    m_ModalEvent(this, WkModalDlgResult.Cancel);
                }

                Dispose();
            },
            (s2, r2) =>
            {
                return;
            });
        }

        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            // The explicit interface member forwards to the base page, so interface callers get
            // the base behaviour.
            return base.ReturnToParent(refreshDialog);
        }
    }
}
