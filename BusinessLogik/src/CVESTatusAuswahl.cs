/*
 * Shows a list of shipping-unit statuses for loading or unloading and, once one is chosen, runs a
 * chain of non-blocking follow-up dialogs before the status is written through TourenUtils and the
 * caller is told the result. The constructor stores its flags and calls InitializePage, which
 * builds the menu, a header label, an optional warning icon and the chooser list from the VEStatus
 * table. A click goes to OnClickListItem, then to UpdateVEStatus and usually
 * UpdateVEStatusSperrKz, and then to OnOk, BorcodeAufnehmen and DialogBeenden, which reports Ok to
 * the handler registered by DoModalNotBlocking and disposes the page. m_iStatusID is the shared
 * result: each path sets it before writing, and callers read it after Ok. An empty selected_VEID
 * turns the single-unit update into a bulk update of open or all units.
 */
using System;
using PageBase;

using WkBase;
using Interfaces;
using JalreRio;



namespace BusinessLogik {
    /// <summary>
    /// Page plus modal-dialog contract: callers get it from ShowDialog and must chain
    /// DoModalNotBlocking so that Ok and Cancel reach them instead of the error branches in
    /// OnCancel and DialogBeenden.
    /// </summary>
    public class CVEStatusAuswahl : PrabordBasePage, IWkModalDlg {

        /// <summary>
        /// Completion callback for the caller; while it is null, OnCancel and DialogBeenden show an
        /// error and return to the parent instead of reporting a result.
        /// </summary>
        IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// Marker unit id: when selected_VEID equals it, UpdateVEStatus writes nothing and goes
        /// straight to OnOk, so the caller only takes the chosen m_iStatusID.
        /// </summary>
        public static readonly string DefaultStatusVEID = CWKLNG.NOWKT("*");

        /// <summary>
        /// Stays -1 from the constructor until a path assigns the chosen status just before
        /// writing; the unloading-return branch of UpdateVEStatus replaces it with the default
        /// unloading status.
        /// </summary>
        public int m_iStatusID { get; private set; }
        /// <summary>
        /// Raw unit id or rack barcode as passed in; null or empty switches every step to the bulk
        /// behaviour, and the header formatting never changes this value.
        /// </summary>
        string selected_VEID;
        string m_VEInfo;
        bool m_bLaden;
        /// <summary>
        /// When set, the status query drops ids 100 and 200, which are the same values as the
        /// STATUS_ENTLADEN and STATUS_LADEN defaults read elsewhere in this class.
        /// </summary>
        bool m_bStornoGrund;
        /// <summary>
        /// Computed in the constructor before InitializePage, because the header text for a bulk
        /// change depends on it.
        /// </summary>
        bool bExistOffeVE;
        /// <summary>
        /// Chooses between UpdateVEStatusAlle and UpdateVEStatusNurOffene for bulk changes;
        /// InitializePage forces it to true when no open units exist.
        /// </summary>
        bool m_statusFuerAlle;
        /// <summary>
        /// Filled only when a unit is selected; a non-empty text adds the warning icon whose click
        /// shows it.
        /// </summary>
        string m_strHinweis;
        bool m_bIsSammelbarcode;

        /// <summary>
        /// Builds the page at once (the constructor already lays it out); the result still needs
        /// DoModalNotBlocking to deliver its outcome.
        /// </summary>
        public static CVEStatusAuswahl ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string veID, bool bLaden, bool bIsSammelbarcode, bool bStornoGrund, bool statusFuerAlle) {
            return new CVEStatusAuswahl(grafikAdapter, parent, veID, bLaden, bIsSammelbarcode, bStornoGrund, statusFuerAlle);
        }

        /// <summary>
        /// Returns the page itself so the handler can be attached in the same expression as
        /// ShowDialog.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter) {
            m_ModalEvent = weiter;
            return this;
        }

        /// <summary>
        /// All fields are assigned before InitializePage runs, because the layout and the status
        /// query read them; moving InitializePage up would build the page from defaults.
        /// </summary>
        public CVEStatusAuswahl(IWkGrafik grafikAdapter, IWkBasicDialog parent, string veID, bool bLaden, bool bIsSammelbarcode, bool bStornoGrund, bool statusFuerAlle)
            : base(345, grafikAdapter, parent, true) {
            m_iStatusID = -1;
            m_bStornoGrund = bStornoGrund;
            m_bLaden = bLaden;
            selected_VEID = veID;
            m_statusFuerAlle = statusFuerAlle;
            m_bIsSammelbarcode = bIsSammelbarcode;
            // Checks for open units at the current tour position held by CBcSetup, for loading or
            // unloading according to bLaden.
            bExistOffeVE = TourenUtils.ExistOffeneVersandeinheiten(bLaden, CBcSetup.Instance.m_strTourPosID);
            InitializePage();
        }

        /// <summary>
        /// Builds the page in a fixed order: menu bar, header label stored as RootElement, optional
        /// warning icon, a rule line and the status choosers, then ResumePageLayout on RootElement.
        /// </summary>
        public override void InitializePage() {
            EnableBackButtonWithoutMessage();
            SetTitel(LNG.DE(CWKLNG.WKT_(73228) /*Status erfassen*/));
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769) /*Zurück*/), ReturnToParentOnClick);
            AddMenueBarSpace(0.7, 0.5);

            AddMenueBarItem(PrabordIcons.IDI_LEER, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(73229) /*Bemerkungen häufig*/),
                new System.EventHandler(OnBemerkungenErfassen));

            // The photo item appears only when Bilder/FotoFunktionen is "1"; OnFotoverwaltung
            // checks the same setting again before acting.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Bilder"), CWKLNG.NOWKT("FotoFunktionen"), CWKLNG.NOWKT("0")) == CWKLNG.NOWKT("1")) {
                AddMenueBarSpace(0.7, 0.5);
                AddMenueBarItem(PrabordIcons.IDI_FOTO, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(73725) /*Fotoverwaltung*/), new System.EventHandler(OnFotoverwaltung));
            }

            // The barcode item needs BarcodeAufnehmen = 2, loading mode and a selected unit; in
            // every other case the barcode step is reached only through BorcodeAufnehmen after a
            // status is saved.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("LademittelLeergut"), CWKLNG.NOWKT("BarcodeAufnehmen"), 0) == 2
                && m_bLaden  && !string.IsNullOrEmpty(selected_VEID)) {
                AddMenueBarSpace(0.7, 0.5);
                AddMenueBarItem(PrabordIcons.IDI_FOTO, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(98722)), new System.EventHandler(OnBarcodeAufnehmen));
            }

            // Without a unit the header names the target of the bulk change: an explicit info text
            // first, otherwise open units for everyone or only deferred units, depending on
            // bExistOffeVE and m_statusFuerAlle.
            if (string.IsNullOrEmpty(selected_VEID))
            {
                if (!string.IsNullOrEmpty(m_VEInfo))
                {
                    RootElement = AddLabel(CWKLNG.NOWKT("IDC_ITEM"), CMDEPage.PlaceNotSpecified, CMDEPage.Size_WrapContent, m_VEInfo, NullWkEventHandler);
                }
                else if (bExistOffeVE)
                {
                    if (m_statusFuerAlle)
                    {
                        RootElement = AddLabel(CWKLNG.NOWKT("IDC_ITEM"), CMDEPage.PlaceNotSpecified, CMDEPage.Size_WrapContent, LNG.DE(CWKLNG.WKT_(73230) /*Neuer Status für alle offenen*/), NullWkEventHandler);
                    }
                    else
                    {
                        RootElement = AddLabel(CWKLNG.NOWKT("IDC_ITEM"), CMDEPage.PlaceNotSpecified, CMDEPage.Size_WrapContent, LNG.DE(CWKLNG.WKT_(73231) /*Neuer Status f?r zur?ckgestellte Versandeinheiten*/), NullWkEventHandler);
                    }
                }
                else
                {
                    // With no open units there is nothing to restrict to, so the bulk update is
                    // switched to all units.
                    m_statusFuerAlle = true;
                    RootElement = AddLabel(CWKLNG.NOWKT("IDC_ITEM"), CMDEPage.PlaceNotSpecified, CMDEPage.Size_WrapContent, LNG.DE(CWKLNG.WKT_(73230) /*Neuer Status für alle offenen*/), NullWkEventHandler);
                }
            }
            else
            {
                string veID = selected_VEID;
                // Display formatting only: ids of length 2 or more starting with "A" get a slash
                // after the first character, so "A123" shows as "A/123"; a "V" id is first
                // replaced by "V" plus the barcode of the unit at this tour position, so a barcode
                // "4711" shows as "V/4711". Shorter ids and other prefixes are shown unchanged.
                if (veID.Length > 1)
                {
                    if (veID.StartsWith(CWKLNG.NOWKT("A")) || veID.StartsWith(CWKLNG.NOWKT("V")))
                    {
                        if (veID.StartsWith(CWKLNG.NOWKT("V")))
                        {
                            string strBarcode = TourenUtils.GetBarcode(CBcSetup.Instance.m_strTourPosID, selected_VEID);
                            veID = CWKLNG.NOWKT("V") + strBarcode;
                        }
                        veID = veID.Insert(1, CWKLNG.NOWKT("/"));
                    }
                }
                RootElement = AddLabel(CWKLNG.NOWKT("IDC_ITEM"), CMDEPage.PlaceNotSpecified, CMDEPage.Size_WrapContent, LNG.DE(CWKLNG.WKT_(73232) /*Neuer Status für die Versandeinheit*/) + CWKLNG.COLONBL + veID, NullWkEventHandler);
            }

            // The hint text depends on the direction: the loading hint or the unloading hint of
            // the selected unit.
            if (!string.IsNullOrEmpty(selected_VEID)) {
                if (m_bLaden) {
                    m_strHinweis = TourenUtils.GetHinweisLaden(selected_VEID);
                } else {
                    m_strHinweis = TourenUtils.GetHinweisEntladen(selected_VEID);
                }
            }

            // The icon is placed at the right edge of MAINLAYOUT and does not take part in the
            // below-previous stacking of the list.
            if (!string.IsNullOrEmpty(m_strHinweis)) {
                AddDrawable(CWKLNG.NOWKT("IDC_HINWEISE"), Place_at(Locate.AlignParentRight, CWKLNG.NOWKT("MAINLAYOUT")), DefaultIconCtrlSize,
                    PrabordIcons.IDI_AU_WARNING, new WkEventHandler(OnHinweise));
            }

            // The choosers use BelowPreviousElement, so they stack under this rule in the order
            // InsertListStatusAuswahl adds them.
            AddLine(CWKLNG.NOWKT("RULE1"), BelowPreviousElement, NullWkEventHandler);
            InsertListStatusAuswahl();
            this.ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Reports Cancel to the registered handler, or shows an error and returns to the parent
        /// when none is registered; the page is disposed in both cases.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args) {
            if (m_ModalEvent == null) {
                ShowError(LNG.DE(CWKLNG.WKT_(74182) /*Die Seite [...] ist falsch aufgerufen worden!*/, this.GetType().Name));
                ReturnToParent(false);
            } else {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }

            Dispose();
        }

        /// <summary>
        /// Last common step after a status has been written. When GasRueckerfassen is 11 and the
        /// status is not the configured default unloading status, the driver must first confirm a
        /// leakage notice.
        /// </summary>
        void OnOk(object sender, EventArgs args) {
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 11 &&
                m_iStatusID != CBcSetup.Instance.m_nVEStatEntladenDefault)
            {
                //Frage an Fahrer
                string strLeckageHinweis = CWKLNG.WKT_(73263) /*Prüfen Sie Falls Sie bei der Sichtkontrolle Leckage-Anzeichen festgestellt haben folgende Maßnahmen: Entfernen Sie das Gebinde aus der Transporteinheit (LKW). Stellen Sie das Gebinde in einen gut belüfteten Raum und schließen Sie das Ventil.
                                          Entsorgen Sie dieses Gebinde erst, wenn das Gas nicht mehr zu riechen ist bzw. Anzeichen von Ventilvereisung auftreten.*/;
                // Message layout: notice text, one blank line, then "Status: " followed by the
                // name of the chosen status.
                strLeckageHinweis = strLeckageHinweis + CWKLNG.CRLF + CWKLNG.CRLF;
                strLeckageHinweis = strLeckageHinweis + CWKLNG.WKT_(180) /*Status*/ + CWKLNG.COLONBL + TourenUtils.GetStatusBez(m_iStatusID) + CWKLNG.CRLF;
                // Only the first answer continues to the barcode step; the second does nothing, so
                // the page stays open although the status is already saved.
                ShowQuestion(strLeckageHinweis, (s2, r2) => { BorcodeAufnehmen(); }, (s3, r3) => { });
            } else {
                BorcodeAufnehmen();
            }
        }


        /// <summary>
        /// For a selected unit, asks CBarcodes whether a closing barcode scan is required for this
        /// status and direction; if so it prompts and opens the barcode dialog, whose completion
        /// ends this dialog. Bulk changes and cases without a required scan end directly.
        /// </summary>
        void BorcodeAufnehmen()
        {
            //Barcode erfassen
            if (!string.IsNullOrEmpty(selected_VEID) && CBarcodes.BorcodeAufnehmen(m_iStatusID, selected_VEID, m_bLaden))
            {
                ShowError(LNG.DE(CWKLNG.WKT_(99874) /*Bitte abschließend den Barcode erfassen*/));
                OnBarcodeAufnehmen(this, EventArgs.Empty);
            } else {
                DialogBeenden();
            }
        }

        /// <summary>
        /// Common exit for successful paths: reports Ok to the handler (or shows the error and
        /// returns to the parent when none is set) and disposes this page.
        /// </summary>
        void DialogBeenden()
        {
            if (m_ModalEvent == null) {
                ShowError(LNG.DE(CWKLNG.WKT_(72958) /*Alte Ansicht!*/));
                ReturnToParent(false);
            } else {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            Dispose();
        }

        /// <summary>
        /// Edits the free-text remark of the unit without changing its status. The text dialog is
        /// preloaded with the stored remark; Ok saves the new text, and both Ok and Cancel close
        /// only the text dialog, leaving the status list open.
        /// </summary>
        public void OnBemerkungenErfassen(object sender, EventArgs args) {
            var title = CWKLNG.WKT_(73727) /*Freitext*/;
            string bemerkung = TourenUtils.GetVEBemerkung(selected_VEID, m_bLaden);
            var dlg = CTextEingabe.ShowDialog(m_GrafikAdapter, this, title, bemerkung, 10);
            dlg.DoModalNotBlocking((s, r) => { 
                if (r.Status == WkModalDlgResult.CANCEL) {
                    s.ReturnToParent(true);
                    return;
                }

                var td = (CTextEingabe)s;
                if (r.Status == WkModalDlgResult.OK) {
                    string newtext = td.m_strText;
                    TourenUtils.UpdateVEBemerkung(selected_VEID, newtext, m_bLaden);
                    s.ReturnToParent(true);
                };
            });
        }

        /// <summary>
        /// Reads the photo setting again; without a selected unit it only shows an explanation,
        /// otherwise it starts a wait cursor and opens photo management for the unit in the
        /// cursor's callback.
        /// </summary>
        public void OnFotoverwaltung(object sender, System.EventArgs args) {
            string strFotoFunktionen = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Bilder"), CWKLNG.NOWKT("FotoFunktionen"), CWKLNG.NOWKT("0"));
            if (strFotoFunktionen == CWKLNG.NOWKT("1")) {
                if (string.IsNullOrEmpty(selected_VEID)) {
                    string strHinweis = CWKLNG.WKT_(93861) /*Ein Foto im Status "Kundenleergut" ist generell nicht erfassbar, man kann bzw. muss es vorher einer Versandeinheit zuordnen.*/
                        + CWKLNG.CR + CWKLNG.CR
                        + CWKLNG.WKT_(93862) /* Es muss ein Kunde eingelesen sein aber keine Versandeinheit ausgewählt sein.*/;
                    ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(21904) /*Hinweis*/), strHinweis, LNG.DE(CWKLNG.WKT_(282) /*OK*/), null);
                }
                else {
                    MobileMain.GetOsAdapter().WaitCursor().Start(LNG.DE(CWKLNG.WKT_(77786) /*Geräte-Kamera wird geladen*/) + CWKLNG.NOWKT(" ..."), 60, (s, r) =>
                    {
                        CFotoVerwaltung.ShowDialog(m_GrafikAdapter, this, CFotoVerwaltung.FOTO_OBJECT_VE_ID, selected_VEID, null);
                    });
                }
            }
        }

        /// <summary>
        /// Opens the barcode dialog for the unit; whatever its result, completion calls
        /// DialogBeenden, so this page reports Ok and is disposed.
        /// </summary>
        public void OnBarcodeAufnehmen(object sender, System.EventArgs args) {
            CBarcodes.ShowDialog(m_GrafikAdapter, this, selected_VEID)
            .DoModalNotBlocking((s, r) => { DialogBeenden(); });
        }

        /// <summary>
        /// Shows the hint loaded in InitializePage under a fixed heading.
        /// </summary>
        public void OnHinweise(object sender, System.EventArgs e)
        {
            ShowInformation(LNG.DE(CWKLNG.WKT_(73233) /*Hinweis Statusänderung*/) + CWKLNG.NOWKT(":\n") + m_strHinweis);
        }

        /// <summary>
        /// Prefix of every chooser name; InsertListStatusAuswahl appends the status id, and
        /// GetStatus strips the prefix again, so both must use this same field.
        /// </summary>
        static readonly string status_tag = CWKLNG.NOWKT("IDC_STATUS_");
        static int status_tagLen = status_tag.Length;

        /// <summary>
        /// Recovers the status id from a chooser name, for example "IDC_STATUS_203" becomes "203"
        /// and then 203.
        /// </summary>
        public static int GetStatus(IWkGrafikElement elem) {
            return WkUtil.ToInt(StringUtils.Substring(elem.Name, status_tagLen));
        }

        /// <summary>
        /// Handles a chosen status along one of three paths: the configured loading status, a plain
        /// or commented status, or the rack-quantity signature at a start depot.
        /// </summary>
        public void OnClickListItem(object sender, System.EventArgs e) {

            IWkGrafikElement elem = (IWkGrafikElement)sender;

            // A nonzero value, together with a start-depot tour position, sends non-loading
            // statuses to the signature path instead of the remark check.
            int iTourRessourcenLagerErfassen = WkSessionData.Instance.INI_Ablauf.GetInt(
                CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LagerMindermengeUnterschrift"), 0);

            // Configured loading status, 200 when the setting is missing; the same key and default
            // are read again in UpdateVEStatus.
            int iStatusIDLaden = WkSessionData.Instance.INI_Ablauf.GetInt(
                CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_LADEN"),
                200);

            int iStatusID = GetStatus(elem);
            // The loading status skips the remark and signature checks. Only for RENVIVO is a
            // resource asked first.
            if (iStatusID == iStatusIDLaden) {
                m_iStatusID = iStatusID;
                if (WkSessionData.Instance.INI_Ablauf.GetString(
                    CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO")) {
                    EingabeRessource_LADEN();
                    return;
                }

                UpdateVEStatus("");
                return;
            }

            // The remark dialog, when needed, is preloaded with the unit's stored remark.
            string strTitel = CWKLNG.WKT_(77505) /*Bemerkung*/;
           
            string strBemerkung = TourenUtils.GetVEBemerkung(selected_VEID, m_bLaden);
            // The signature path is used only when the setting is nonzero and the current tour
            // position is a start depot; every other case takes the remark check.
            if (iTourRessourcenLagerErfassen == 0  || !TourenUtils.IstStartLager(CBcSetup.Instance.m_strTourPosID)) {
                // Statuses without a mandatory comment are applied immediately with an empty
                // comment.
                if (!TourenUtils.StatusKommentarPflichtig(iStatusID)) {
                    m_iStatusID = iStatusID;
                    UpdateVEStatus("");
                    return;
                }

                // m_iStatusID is assigned only on Ok, so Cancel closes just the text dialog and
                // leaves the list open for another choice; Ok passes the typed text as the status
                // comment.
                CTextEingabe.ShowDialog(m_GrafikAdapter, this, strTitel, strBemerkung, 10).DoModalNotBlocking((s, r) => {
                    if (r.Status == WkModalDlgResult.CANCEL) {
                        s.ReturnToParent(false);
                        return;
                    }
                    var dlg = (CTextEingabe)s;
                    if (r.Status == WkModalDlgResult.OK) {
                        m_iStatusID = iStatusID;
                        UpdateVEStatus(dlg.m_strText);
                    }
                });
            } else {
                // Finds the first unit (lowest VE_ID) on the rack whose barcode is selected_VEID
                // and which is loaded at this tour position; its id names the signature
                // screenshot, which stays null when no such unit exists.
                string strMitarbeiter = null;
                string strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ID FROM Versandeinheit WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}' ORDER BY VE_ID LIMIT 1"),
                    SqlText(selected_VEID), SqlText(CBcSetup.Instance.m_strTourPosID));
                using (var Cursor = new CDbCursorSql()) {
                    Cursor.Open(strSql);
                    if (Cursor.MoveFirst())
                    {
                        strMitarbeiter = MkeSignatureScreenshotName(Cursor.GetString(CWKLNG.NOWKT("VE_ID")), CBcSetup.Instance.m_strTourPosID);
                    }
                }
                // On Ok the status is written directly with "Unterschrieben von: " plus the
                // signer's name as comment and 0 for the acknowledgement value, then OnOk follows,
                // so this path bypasses UpdateVEStatus and its Firma-specific steps. Cancel closes
                // only the signature dialog.
                CUnterschriftBestaetigung.ShowDialog(m_GrafikAdapter, this, LNG.DE(CWKLNG.WKT_(96072) /*Bestätigung der Gestellmenge durch Unterschrift*/),
                    LNG.DE(CWKLNG.WKT_(96073) /*Bitte bestätigen Sie die Gestellmenge %1 durch Ihre Unterschrift.*/, selected_VEID), strMitarbeiter).DoModalNotBlocking(
                (s, r) =>
                    {
                        if (r.Status == WkModalDlgResult.CANCEL)
                        {
                            s.ReturnToParent(false);
                            return;
                        }

                        var dlg = (CUnterschriftBestaetigung)s;
                        if (r.Status == WkModalDlgResult.OK)
                        {
                            m_iStatusID = iStatusID;
                            string strUnterschrift = CWKLNG.NOWKT("Unterschrieben von: ") + dlg.MitarbeiterName;
                            int iQuittierung = 0;
                            TourenUtils.UpdateVEStatus(selected_VEID, m_iStatusID, m_bLaden, TOURVE_SCANBARCODE.ZUORD_MANUELL, strUnterschrift, m_bIsSammelbarcode, iQuittierung);
                            OnOk(this, EventArgs.Empty);
                            return;
                        } 
                });
            }
        }

        /// <summary>
        /// Builds the screenshot file name, for example tour position "T1" and unit "12" give
        /// "SIGLAGER_" plus CleanForFile("T1_12") plus ".jpg".
        /// </summary>
        public static string MkeSignatureScreenshotName(string veId, string strTourPosId)
        {
            return CWKLNG.NOWKT("SIGLAGER_") + TourenUtils.CleanForFile(strTourPosId + CWKLNG.NOWKT("_") + veId) + CWKLNG.NOWKT(".jpg");
        }

        /// <summary>
        /// Works out which resources the driver may assign to the unit before saving the loading
        /// status. A set WAB vehicle or trailer takes precedence; otherwise the plain vehicle or
        /// trailer is offered only when its master data has strGestellFahrzeug equal to "0".
        /// </summary>
        void EingabeRessource_LADEN() {
            bool bFahrzeug = false;
            bool bTrailer = false;
            bool bWABFahrzeug = false;
            bool bWABTRailer = false;

            if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strWABFahrzeug)) {
                bWABFahrzeug = true;
            } else if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrzeug)) {
                FAHRZEUG_DATEN fd = new FAHRZEUG_DATEN();
                TourenUtils.GetFahrzeugDaten(CBcSetup.Instance.m_strFahrzeug, fd);
                if (fd.strGestellFahrzeug == CWKLNG.NOWKT("0")) {
                    bFahrzeug = true;
                }
            }

            if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strWABTrailer)) {
                bWABTRailer = true;
            } else if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strTrailer)) {
                TRAILER_DATEN td = new TRAILER_DATEN();
                TourenUtils.GetTrailerDaten(CBcSetup.Instance.m_strTrailer, td);
                if (td.strGestellFahrzeug == CWKLNG.NOWKT("0")) {
                    bTrailer = true;
                }
            }

            // With nothing to offer, the status is written without asking.
            if (!bFahrzeug && !bTrailer && !bWABFahrzeug && !bWABTRailer) {
                UpdateVEStatus("");
                return;
            }

            // Maps the chosen kind to a resource code and plate: vehicle 0, trailer 1, WAB vehicle
            // 2, WAB trailer 5; an unmatched kind keeps -1 and an empty plate. The resource is
            // stored before the status update, and any result other than Ok closes only the
            // selection dialog.
            CRessourcenAuswahl.ShowDialog(m_GrafikAdapter, this, bFahrzeug, bTrailer, bWABFahrzeug, bWABTRailer, 1).DoModalNotBlocking((s, r) => {
                if (r.Status == WkModalDlgResult.OK) {
                    int iRessArt = -1;
                    string strPNZ = "";
                    CRessourcenAuswahl dlg = (CRessourcenAuswahl)s;
                    if (dlg.m_eRessourceArt == CRessourceErfassen.RessourceArt.eFahrzeug) {
                        iRessArt = 0;
                        strPNZ = CBcSetup.Instance.m_strFahrzeug;
                    } else if (dlg.m_eRessourceArt == CRessourceErfassen.RessourceArt.eTrailer) {
                        iRessArt = 1;
                        strPNZ = CBcSetup.Instance.m_strTrailer;
                    } else if (dlg.m_eRessourceArt == CRessourceErfassen.RessourceArt.eWABFahrzeug) {
                        iRessArt = 2;
                        strPNZ = CBcSetup.Instance.m_strWABFahrzeug;
                    } else if (dlg.m_eRessourceArt == CRessourceErfassen.RessourceArt.eWABTRailer) {
                        iRessArt = 5;
                        strPNZ = CBcSetup.Instance.m_strWABTrailer;
                    }
                    TourenUtils.UpdateVERessource_LADEN(selected_VEID, CBcSetup.Instance.m_strTourPosID, iRessArt, strPNZ);
                    UpdateVEStatus("");
                    dlg.Dispose();
                } else {
                    s.ReturnToParent(true);
                }
            });
        }

        /// <summary>
        /// Writes the chosen status, with Firma-specific detours that can open further dialogs and
        /// write only in their callbacks. It returns at once when the page is no longer valid,
        /// since it is reached from callbacks of other dialogs.
        /// </summary>
        void UpdateVEStatus(string strStatusKommentar) {
            if (this.InstanceIsInvalid) {
                return;
            }

            // Every write from this page records a manual assignment, never a scanned one.
            int iZuordnungArt = TOURVE_SCANBARCODE.ZUORD_MANUELL;

            if (!string.IsNullOrEmpty(selected_VEID)) {
                if (selected_VEID == DefaultStatusVEID) {
                    OnOk(this, EventArgs.Empty);
                    return;
                }

                // Configured default loading (200) and unloading (100) statuses, used to decide
                // which extra steps apply.
                int iTaetigkeit1  = WkSessionData.Instance.INI_Ablauf.GetInt(
                    CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_LADEN"), 
                    200);
                int iTaetigkeit2 = WkSessionData.Instance.INI_Ablauf.GetInt(
                    CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_ENTLADEN"),
                    100);

                // True for three configured Firma values that handle returns while unloading.
                bool bRetourenFirma = (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO")
                     || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR")
                     || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA"));

                // For LANRIRIO, DALMEDOR and CALMEVIA while unloading, any chosen status other than
                // the default unloading status is first applied as a return status to all units on
                // the rack. The unit is then stored with the default unloading status, with no
                // block flag.
                if (!m_bLaden && bRetourenFirma) {
                    
                    // The rows of every unit on the rack unloaded at this tour position must go to
                    // SetRetourenStatusEntladen while m_iStatusID still holds the chosen status;
                    // only afterwards is it replaced. For example, chosen 103 with default 100:
                    // the rack rows get 103 as return status and the unit itself is saved with 100
                    // and block flag 0.
                    if (m_iStatusID != iTaetigkeit2) {
                        System.Data.DataRow[] rows;
                        using (var Cursor = new CDbCursorSql()) {
                            string strSql = string.Format(PrabordDB.CWKLNG.NOWKT(
                                "SELECT VE_ARTIKEL_NR AS ARTIKEL, VE_WAREN_BEZEICHNUNG AS BEZEICHNUNG, VE_PACK_ANZ AS ANZAHL, VE_GEBINDE_WERT AS GEBINDE, VE_ANBRUCH AS ANBRUCH, VE_ENTLADEN_STATUS AS STATUS, VE_ID, VE_BARCODE_GESTELL, VE_GEBINDE_WERT, VE_GEBINDE_EINHEIT, VE_GEBINDE_ANZ, VE_PACK_ART, VE_LEERGUT_VERKAUF, VE_LEERGUT_BASIS FROM Versandeinheit WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"),
                                    SqlText(selected_VEID), SqlText(CBcSetup.Instance.m_strTourPosID));
                            Cursor.Open(strSql);
                            rows = Cursor.ToDataTable().Select();
                        }
                        CEntladen.SetRetourenStatusEntladen(selected_VEID, rows, m_iStatusID);
                        m_iStatusID = iTaetigkeit2;
                        UpdateVEStatusSperrKz(strStatusKommentar, iZuordnungArt , 0);
                    } else {
                        // Choosing the default unloading status needs no return handling; the
                        // status is saved as chosen.
                        UpdateVEStatusSperrKz(strStatusKommentar, iZuordnungArt, 0);                        
                        m_iStatusID = iTaetigkeit2;
                    }
                    return;
                }

                // For this Firma value, loading and the default unloading status are written at
                // once; any other unloading status first goes through an optional checklist.
                if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("HB")) {
                    if (m_bLaden || m_iStatusID == iTaetigkeit2) {
                        TourenUtils.UpdateVEStatus(selected_VEID, m_iStatusID, m_bLaden, iZuordnungArt, strStatusKommentar, m_bIsSammelbarcode);
                        OnOk(this, EventArgs.Empty);
                        return;
                    }

                    // The checklist activity comes from Checklisten/Taetigkeit_1 ("0" when
                    // missing); ShowCheckListe decides whether its checklist has to be shown at
                    // all.
                    string strTaetigkeitID = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"), CWKLNG.NOWKT("Taetigkeit_1"), CWKLNG.NOWKT("0"));
                    int iTaetigkeitID = WkUtil.ToInt(strTaetigkeitID);
                    int aktionChecklisteID = TourenUtils.GetAktionCheckListenID(iTaetigkeitID);
                    if (CCheckListe.ShowCheckListe( aktionChecklisteID )) {
                        // While the checklist is open, the current activity and vehicle state are
                        // switched to the checklist activity and a 211 record is written; the
                        // callback restores the previous activity and writes again before looking
                        // at the result, so both Ok and Cancel restore it.
                        int iLastActivity = ThreadData.Instance.m_nCurActivity;
                        ThreadData.Instance.m_nCurActivity = iTaetigkeitID;
                        WkSessionData.Instance.Set_VEHICLE_STATE(iTaetigkeitID);
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);

                        CCheckListe.ShowDialog(m_GrafikAdapter, this, aktionChecklisteID, strTaetigkeitID, true).DoModalNotBlocking((s, r) =>
                        {
                            ThreadData.Instance.m_nCurActivity = iLastActivity;
                            WkSessionData.Instance.Set_VEHICLE_STATE(iLastActivity);
                            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);

                            // Only Ok writes the status; any other result closes the checklist and
                            // leaves the status list open.
                            if (r.Status == WkModalDlgResult.OK) {
                                TourenUtils.UpdateVEStatus(selected_VEID, m_iStatusID, m_bLaden, iZuordnungArt, strStatusKommentar, m_bIsSammelbarcode);
                                OnOk(this, EventArgs.Empty);
                                return;
                            } else {
                                s.ReturnToParent(true);
                                return;
                            }
                        });
                        return;
                    }

                    // No checklist applies, so the status is written directly.
                    TourenUtils.UpdateVEStatus(selected_VEID, m_iStatusID, m_bLaden, iZuordnungArt, strStatusKommentar, m_bIsSammelbarcode);
                    OnOk(this, EventArgs.Empty);
                    return;
                }



                // For this Firma value the required photo count of the unit is read from
                // VE_TANK_FEIERTAG_BELIEFERUNG; a missing row counts as 0.
                if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DORVILOR")) 
                {
                    // For DORVILOR, photos are only required for the default loading and unloading
                    // statuses.
                    if ((m_iStatusID != iTaetigkeit1) && (m_iStatusID != iTaetigkeit2)) 
                    {
                        TourenUtils.UpdateVEStatus(selected_VEID, m_iStatusID, m_bLaden, iZuordnungArt, strStatusKommentar, m_bIsSammelbarcode);
                        OnOk(this, EventArgs.Empty);
                        return;
                    }

                    int fotoCount = 0;
                    using (CDbCursorSql Cursor = new CDbCursorSql()) {
                        string strSql = string.Format(
                            PrabordDB.CWKLNG.NOWKT("SELECT VE_TANK_FEIERTAG_BELIEFERUNG FROM Versandeinheit WHERE VE_ID = '{0}'"), SqlText(selected_VEID));
                        Cursor.Open(strSql);
                        if (Cursor.MoveFirst()) {
                            fotoCount = Cursor.GetInt(CWKLNG.NOWKT("VE_TANK_FEIERTAG_BELIEFERUNG"));
                        }
                    }

                    // Zero or negative counts need no photos and write at once.
                    if (fotoCount <= 0) {
                        TourenUtils.UpdateVEStatus(selected_VEID, m_iStatusID, m_bLaden, iZuordnungArt, strStatusKommentar, m_bIsSammelbarcode);
                        OnOk(this, EventArgs.Empty);
                        return;
                    }

                    // After a wait cursor and a one-second pause, the required count is announced
                    // and the modal photo dialog opens. The status is written only when the
                    // checked photos reach the count; for example with 3 required and 1 checked,
                    // the driver is told 2 are missing and the status is not written. Cancel
                    // closes only the photo dialog.
                    MobileMain.GetOsAdapter().WaitCursor().Start(LNG.DE(CWKLNG.WKT_(77932) /*Wird fotografiert..*/) + CWKLNG.NOWKT("..."), 60, (s, r) => {
                        WkUtil.Sleep(1000);
                        if (this.m_GrafikAdapter != null)
                        {
                            string dlgBody = LNG.DE(CWKLNG.WKT_(77806) /*Es benötigt%1 Fotos*/, fotoCount);
                            this.m_GrafikAdapter.ShowInformation(LNG.DE(CWKLNG.WKT_(30017)/*Hinweis*/) + CWKLNG.COLONBL + dlgBody, (ss, ee) => {
                                var dialog = CFotoVerwaltungModal.ShowDialog(this.m_GrafikAdapter, this, CFotoVerwaltung.FOTO_OBJECT_VE_ID, selected_VEID, fotoCount, false);
                                dialog.DoModalNotBlocking((s1, r1) =>
                                {
                                    if (r1.Status == WkModalDlgResult.CANCEL)
                                    {
                                        s1.ReturnToParent(true);
                                        return;
                                    }

                                    var dr = (CFotoVerwaltungModal)s1;
                                    if (r1.Status == WkModalDlgResult.OK)
                                    {
                                        int takenPhotos = dr.NumberOfCheckedFotos();

                                        if (takenPhotos >= fotoCount)
                                        {
                                            TourenUtils.UpdateVEStatus(selected_VEID, m_iStatusID, m_bLaden, iZuordnungArt, strStatusKommentar, m_bIsSammelbarcode);
                                            OnOk(this, EventArgs.Empty);
                                        }
                                        else
                                        {
                                            this.m_GrafikAdapter?.ShowInformation(LNG.DE(CWKLNG.WKT_(11125)/*Fehler*/) + CWKLNG.BL + LNG.DE(CWKLNG.WKT_(77807) /*Es fehlen noch %1 Fotos*/, (fotoCount - takenPhotos)));
                                        }
                                    }
                                });
                            });
                        }
                    });
                } else {
                    // Block flag for the final write; it stays 0 unless the goods-receipt
                    // documentation is needed and then declined.
                    int iBestPflichtig = 0;
                    // Documentation of goods receipt is considered only for the default loading
                    // status at a tour position that is not a depot. For LANRIRIO, DALMEDOR and
                    // CALMEVIA it is always required there, whatever the column says.
                    if (m_iStatusID == iTaetigkeit1 && m_bLaden && !TourenUtils.IstLager(CBcSetup.Instance.m_strTourPosID))
                    {
                        
                        // Reads whether this unit, loaded at this tour position, requires
                        // documentation; a missing row leaves the value 0.
                        using (CDbCursorSql Cursor = new CDbCursorSql()) {
                            string strSql = string.Format(
                            PrabordDB.CWKLNG.NOWKT("SELECT VE_BESTPFLICHTIG FROM Versandeinheit WHERE VE_ID = '{0}' AND VE_ID_TOURPOS_LADEN = '{1}'"), SqlText(selected_VEID), SqlText(CBcSetup.Instance.m_strTourPosID));
                            Cursor.Open(strSql);
                            if (Cursor.MoveFirst())
                            {
                                iBestPflichtig = Cursor.GetInt(CWKLNG.NOWKT("VE_BESTPFLICHTIG"));
                            }
                        }

                        if ((WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO"))
                             || (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR"))
                             || (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA"))) {
                            iBestPflichtig = 1;
                        }

                    }

                    // Cancel in the documentation dialog cancels this whole page through OnCancel;
                    // Ok writes with block flag 0 when the driver agreed and 1 when not.
                    if (iBestPflichtig > 0) {
                        CDokumentationWareneingang.ShowDialog(m_GrafikAdapter, this, selected_VEID).DoModalNotBlocking((s, r) =>
                        {
                            if (r.Status == WkModalDlgResult.CANCEL)
                            {
                                OnCancel(this, System.EventArgs.Empty);
                                return;
                            }
                            var dr = (CDokumentationWareneingang)s;
                            if (r.Status == WkModalDlgResult.OK)
                            {
                                if(dr.m_bZustimmung) 
                                    UpdateVEStatusSperrKz(strStatusKommentar, iZuordnungArt, 0);
                                else
                                    UpdateVEStatusSperrKz(strStatusKommentar, iZuordnungArt, 1);
                            }
                        });
                    }
                    else
                        UpdateVEStatusSperrKz(strStatusKommentar, iZuordnungArt, 0);
                }
            } else {
                // Bulk change without a unit: either only open units or all units of the tour
                // position get the status, with no extra dialogs before OnOk.
                if(!m_statusFuerAlle)
                    TourenUtils.UpdateVEStatusNurOffene(m_iStatusID, m_bLaden, iZuordnungArt, strStatusKommentar);
                else
                    TourenUtils.UpdateVEStatusAlle(m_iStatusID, m_bLaden, iZuordnungArt, strStatusKommentar);

                OnOk(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Final single-unit write with the given block flag. When a photo is required for the
        /// order, the photo dialog opens first and the status is written after it closes, whatever
        /// its result; otherwise the write happens at once.
        /// </summary>
        void UpdateVEStatusSperrKz(string strStatusKommentar, int iZuordnungArt, int iSperrKz) {


            if (TourenUtils.FotoZuAuftragNotwendig(selected_VEID, m_bLaden)) {
                MobileMain.GetOsAdapter().WaitCursor().Start(CWKLNG.WKT_(77786) /*Geräte-Kamera wird geladen*/ + CWKLNG.NOWKT(" ..."), 60, (s, r) => {
                    CFotoVerwaltungModal.ShowDialog(m_GrafikAdapter, this, CFotoVerwaltung.FOTO_OBJECT_VE_ID, selected_VEID, 0, false).DoModalNotBlocking((s1, r1) => {
                    TourenUtils.UpdateVEStatus(selected_VEID, m_iStatusID, m_bLaden, iZuordnungArt, strStatusKommentar, m_bIsSammelbarcode, iSperrKz);
                    OnOk(this, EventArgs.Empty);
                });
                });
            } else {

                if(!m_bLaden) {
                    int iTaetigkeit2 = WkSessionData.Instance.INI_Ablauf.GetInt(
                        CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_ENTLADEN"),
                        100);

                    // When unloading with the default status and a return list exists, that list
                    // is filtered to the current rack before the status is written.
                    if(m_iStatusID == iTaetigkeit2 && CEntladen.GetRetouren() != null) {

                        CEntladen.GetRetouren().FilterGestell(selected_VEID);

                        string strSql = string.Format (PrabordDB.CWKLNG.NOWKT("SELECT MIN(VE_ENTLADEN_STATUS) AS STATUS, MAX(VE_LADEN_STATUS) AS LADEN_STATUS,SUM(CASE WHEN VE_PACK_ANZ=0 THEN  VE_GEBINDE_ANZ ELSE VE_PACK_ANZ END) AS ANZAHL, VE_ANBRUCH AS ANBRUCH, VE_SORTIMENT_ID AS SORTIMENT ") +
                            PrabordDB.CWKLNG.NOWKT(" FROM Versandeinheit WHERE VE_BARCODE_GESTELL = '{0}' AND VE_ID_TOURPOS_ENTLADEN = '{1}'"),
                            SqlText(selected_VEID), SqlText(CBcSetup.Instance.m_strTourPosID));

                        using (CDbCursorSql Cursor = new CDbCursorSql()) {
                            Cursor.Open(strSql);
                            if(Cursor.MoveFirst()) {
                                int iAnzahl = Cursor.GetInt(CWKLNG.NOWKT("ANZAHL"));
                            }
                        }
                    }
                }

                // The write is followed by OnOk, which may still show the leakage notice and the
                // barcode step.
                TourenUtils.UpdateVEStatus(selected_VEID, m_iStatusID, m_bLaden, iZuordnungArt, strStatusKommentar, m_bIsSammelbarcode, iSperrKz);
                OnOk(this, EventArgs.Empty);
            }

        }

        /// <summary>
        /// Doubles single quotes so that values can be embedded in the quoted SQL literals of this
        /// class, for example "a'b" becomes "a''b"; null stays null.
        /// </summary>
        static string SqlText(string strWert) {
            return strWert == null ? null : strWert.Replace("'", "''");
        }

        /// <summary>
        /// Adds one chooser per matching status. Each chooser is named status_tag plus the id, so
        /// GetStatus can read it back, and gets its icon from the converter with a running index.
        /// </summary>
        void InsertListStatusAuswahl() {
            IWkTypeConverter iwkconv = new CLaden.VE_STATUS_ToImageConverter(m_GrafikAdapter); 
            string statId;
            int iIdx = 0;

            // Sort mode from the layout settings, "1" by default; it affects both the query and
            // whether a first item is added separately.
            string strSortierung = WkSessionData.Instance.INI_Layout.GetString(
                    CWKLNG.NOWKT("SortierungListe"), CWKLNG.NOWKT("SortVEStatus"), CWKLNG.NOWKT("1"));

            using (var Cursor = new CDbCursorSql()) {

                string strSqlVes = PrabordDB.CWKLNG.NOWKT("SELECT VESTAT_ID, VESTAT_BEZEICHNUNG FROM VEStatus ");

                // Only statuses flagged for the current direction are listed.
                if (m_bLaden) {
                    strSqlVes += PrabordDB.CWKLNG.NOWKT(" WHERE VESTAT_KZ_LADEN = 1 "); 
                } else { 
                    strSqlVes += PrabordDB.CWKLNG.NOWKT(" WHERE VESTAT_KZ_ENTLADEN = 1 ");
                }

                bool bFirstItemAdded = false;

                // In cancellation-reason mode the two default statuses are never offered, and no
                // separate first item is added.
                if (m_bStornoGrund) {
                    strSqlVes += PrabordDB.CWKLNG.NOWKT(" AND (VESTAT_ID <> 100) AND (VESTAT_ID <> 200)");
                } else {
                    // SOLVONOR only sees the ranges 101 to 149 and 201 to 249.
                    if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR")) {
                        strSqlVes += PrabordDB.CWKLNG.NOWKT(" AND ( ((VESTAT_ID >= 101) AND (VESTAT_ID <= 149)) OR ((VESTAT_ID >= 201) AND (VESTAT_ID <= 249)) )");
                    }

                    // Sort mode "3" places the default status (100 or 200, whichever the direction
                    // allows) first with its own query; the main query then excludes both and
                    // sorts by id descending. For example, unloading ids 100, 101 and 105 appear
                    // as 100, 105, 101.
                    if (strSortierung == CWKLNG.NOWKT("3")) {
                        var str = strSqlVes + PrabordDB.CWKLNG.NOWKT(" AND (VESTAT_ID = 100 OR VESTAT_ID = 200)");
                        Cursor.Open(str);
                        if(Cursor.MoveFirst()) {
                            bFirstItemAdded = true;
                            statId = Cursor.GetString(CWKLNG.NOWKT("VESTAT_ID"));
                            AddChooser(status_tag + statId, BelowPreviousElement, (IWkImage)iwkconv.Convert(iIdx++, typeof(IWkImage), statId), StammdatenUebersetzung(StammdatenItems.VEStatusNamen, statId,
                                Cursor.GetString(CWKLNG.NOWKT("VESTAT_BEZEICHNUNG"))), null, new WkEventHandler(OnClickListItem), WkChooserStyle.Default);
                        }
                    }
                }

                // Modes: "1" by name, "2" by id, "3" by id descending, "4" by the configured sort
                // order column; any other value adds no ORDER BY.
                if (strSortierung == CWKLNG.NOWKT("1")) {
                    strSqlVes += PrabordDB.CWKLNG.NOWKT(" ORDER BY VESTAT_BEZEICHNUNG");
                } else if (strSortierung == CWKLNG.NOWKT("2")) {
                    strSqlVes += PrabordDB.CWKLNG.NOWKT(" ORDER BY VESTAT_ID");
                } else if (strSortierung == CWKLNG.NOWKT("3")) {
                    strSqlVes += PrabordDB.CWKLNG.NOWKT(" AND (VESTAT_ID <> 100) AND (VESTAT_ID <> 200) ORDER BY VESTAT_ID DESC");
                } else if (strSortierung == CWKLNG.NOWKT("4")) {
                    strSqlVes += PrabordDB.CWKLNG.NOWKT(" ORDER BY VESTAT_SORT_REIHENFOLGE ASC");
                }
                
                Cursor.Open(strSqlVes);
                // When the main query is empty, the "no status available" label appears only if
                // mode "3" did not already add the default status.
                if (!Cursor.MoveFirst()) {
                    if(!bFirstItemAdded) {
                        AddLabel(CWKLNG.NOWKT("IDC_MESSAGE"), BelowPreviousElement, Size_WrapContent,
                            LNG.DE(CWKLNG.WKT_(73234) /*Es ist kein Status mehr verfügbar!*/), NullWkEventHandler);
                    }
                    return;
                }

                // MoveFirst has already placed the cursor on the first row, so the loop reads
                // before it advances.
                do {
                    statId = Cursor.GetString(CWKLNG.NOWKT("VESTAT_ID"));
                    AddChooser(status_tag + statId, BelowPreviousElement, (IWkImage)iwkconv.Convert(iIdx++, typeof(IWkImage), statId), StammdatenUebersetzung(StammdatenItems.VEStatusNamen, statId,
                              Cursor.GetString(CWKLNG.NOWKT("VESTAT_BEZEICHNUNG"))), null, new WkEventHandler(OnClickListItem), WkChooserStyle.Default);
                } while(Cursor.MoveNext());
            }
        }
        
    }
}
