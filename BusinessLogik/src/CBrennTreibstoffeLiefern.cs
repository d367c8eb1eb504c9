/*
 * Records the fuel delivered for each order unloaded at one stop, either as a tab of the stop's
 * tab holder or as a modal page. Orders come from the Versandeinheit table into a static list tied
 * to the unloading stop, so a new page instance for the same stop shows the quantities already
 * entered, while another stop reloads the list. Typed quantities move into the orders when the tab
 * is left, when OK is tapped and before the meter dialog opens; that dialog can replace them with
 * the sum of chosen telemetry readings. OK also updates each order's unit status, sets the static
 * IsProcessed flag and reports through the modal callback; SendeSA130AnZentrale later writes one
 * record per order from the same list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Interfaces;
using PageBase;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Fuel delivery tab of the stop dialog: one line per order of the stop (shipping units unloaded
    /// here) with planned and delivered quantity; the delivered quantity is typed or taken from the
    /// vehicle's meter readings (gauge icon). The orders live in the
    /// static m_aListLiefernAuftraege while the stop is open, so the entries survive switching tabs
    /// and are read by the signature page and the stop completion (CAufgaben), which sends them
    /// with SendeSA130AnZentrale and clears them.
    /// </summary>
    public class CBrennTreibstoffeLiefern : ObdemexBasePage, IWkModalDlg, IWkProcTabPage, IWkTabPage, IWkBasicDialog
    {
        /// <summary>
        /// Control names are a prefix plus the order number (VE_ID), so order "4711" gives
        /// IDC_EDIT_MENGE_IST_4711 and IDC_ZAEHLER_4711; OnZaehlerdaten gets the order back by
        /// cutting this prefix off the name.
        /// </summary>
        const string IDC_EDIT_MENGE_IST_ = "IDC_EDIT_MENGE_IST_";
        const string IDC_ZAEHLER_ = "IDC_ZAEHLER_";

        /// <summary>
        /// When true, the edit boxes are disabled and no gauge icons are added; MengenUebernehmen
        /// and the status update on OK then do nothing.
        /// </summary>
        private bool m_bShowOnly;
        /// <summary>
        /// Kept so that SelectThis can build a new page for the same stop.
        /// </summary>
        private string m_strTourPosID;
        /// <summary>
        /// Set by DoModalNotBlocking; if it is still null when the page ends, Beenden shows an
        /// error and returns to the parent itself.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// Orders of the open stop; filled on the first showing of the tab.
        /// </summary>
        public static List<LIEFERN_AUFTRAG> m_aListLiefernAuftraege = new List<LIEFERN_AUFTRAG>();

        /// <summary>
        /// Meter readings of the vehicle (telemetry) since the arrival at the open stop; readings
        /// taken over into an order are marked bMengeZugewiesen and are not offered again.
        /// </summary>
        static List<ABTANK_DATEN> m_aListAbtankDaten = new List<ABTANK_DATEN>();
        /// <summary>
        /// Static and filled on the first tap of a gauge icon, then reused for every later tap in
        /// the process.
        /// </summary>
        static CMapStringToString m_aMapArtikelMIXSANIA = null;

        /// <summary>
        /// Only constructs the page; the caller must chain DoModalNotBlocking, otherwise ending the
        /// page reports an error.
        /// </summary>
        public static CBrennTreibstoffeLiefern ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string tabName, bool showOnly, string strTourPosID)
        {
            return new CBrennTreibstoffeLiefern(grafikAdapter, parent, tabName, showOnly, strTourPosID);
        }

        public string TabName { get; private set; }

        /// <summary>
        /// Whether the tab was confirmed since the stop dialog was created.
        /// </summary>
        public static bool IsProcessed { get; private set; }

        /// <summary>
        /// Resets only the confirmed flag; the orders and the meter readings have their own clear
        /// methods.
        /// </summary>
        public static void Clear()
        {
            IsProcessed = false;
        }

        public static void ListLiefernAuftraegeClear()
        {
            m_aListLiefernAuftraege.Clear();
        }

        /// <summary>
        /// Emptying the readings makes the next gauge tap fetch them again from telemetry.
        /// </summary>
        public static void IXSANIAZugewieseMengenClear()
        {
            m_aListAbtankDaten.Clear();
        }

        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        public CBrennTreibstoffeLiefern(IWkGrafik grafikAdapter, IWkBasicDialog parent, string tabName, bool showOnly, string strTourPosID)
            : base(733, grafikAdapter, parent, true)
        {
            TabName = tabName;
            m_bShowOnly = showOnly;
            m_strTourPosID = strTourPosID;

            // The list is reloaded only when it is empty or its first order belongs to another
            // unloading stop, so for the same stop the quantities already taken over are kept; a
            // stop without orders is read again on every construction.
            if (m_aListLiefernAuftraege.Count == 0 || m_aListLiefernAuftraege[0].strPosIDEntladen != strTourPosID)
            {
                m_aListLiefernAuftraege.Clear();
                LadeAuftraege(strTourPosID, m_aListLiefernAuftraege);
            }
            InitializePage();
        }

        /// <summary>
        /// Reads the orders unloaded at the stop. An order without a customer order number is a
        /// planned supply (bPlanVersorgt).
        /// </summary>
        static void LadeAuftraege(string strTourPosID, List<LIEFERN_AUFTRAG> aList)
        {
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                // Units flagged as deleted (non-zero VE_KZ_GELOESCHT) are left out, and ordering
                // by article then VE_ID keeps the lines in a stable order.
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT * FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = ? AND (VE_KZ_GELOESCHT IS NULL OR VE_KZ_GELOESCHT = 0) ORDER BY VE_ARTIKEL_NR, VE_ID"), strTourPosID);
                if (!cursor.MoveFirst())
                    return;
                do
                {
                    string strArtikelNr = cursor.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR"));
                    // Units without an article are not listed; continue in a do-while still runs
                    // MoveNext, so the loop goes on with the next row.
                    if (string.IsNullOrEmpty(strArtikelNr))
                        continue;

                    LIEFERN_AUFTRAG auftrag = new LIEFERN_AUFTRAG();
                    auftrag.strAuftragNr = cursor.GetString(CWKLNG.NOWKT("VE_ID"));
                    auftrag.strControlID = IDC_EDIT_MENGE_IST_ + auftrag.strAuftragNr;
                    auftrag.strPosIDLaden = cursor.GetString(CWKLNG.NOWKT("VE_ID_TOURPOS_LADEN"));
                    auftrag.strPosIDEntladen = cursor.GetString(CWKLNG.NOWKT("VE_ID_TOURPOS_ENTLADEN"));
                    auftrag.strArtikelNr = strArtikelNr;
                    auftrag.strArtikelName = cursor.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NAME_1"));
                    // An empty customer order number marks the order as a planned supply, which
                    // Planversorgt checks.
                    auftrag.bPlanVersorgt = string.IsNullOrEmpty(cursor.GetString(CWKLNG.NOWKT("VE_BESTELL_NR")));
                    auftrag.dMengeSoll = cursor.GetDouble(CWKLNG.NOWKT("VE_VOLUMEN"));
                    auftrag.dTankkapazitaet = cursor.GetDouble(CWKLNG.NOWKT("VE_TANK_KAPAZITAET"));
                    string strEinheit = cursor.GetString(CWKLNG.NOWKT("VE_RUECKERFASSUNG_EINHEIT"));
                    // Unit and conversion factors are only overwritten by non-empty or positive
                    // column values; otherwise the values LIEFERN_AUFTRAG gives them stay.
                    if (!string.IsNullOrEmpty(strEinheit))
                        auftrag.strEinheit = strEinheit;
                    if (cursor.GetDouble(CWKLNG.NOWKT("VE_FKT_KG_2_CBM")) > 0)
                        auftrag.dFktKG2CBM = cursor.GetDouble(CWKLNG.NOWKT("VE_FKT_KG_2_CBM"));
                    if (cursor.GetDouble(CWKLNG.NOWKT("VE_FKT_KG_2_LTR")) > 0)
                        auftrag.dFktKG2LTR = cursor.GetDouble(CWKLNG.NOWKT("VE_FKT_KG_2_LTR"));
                    aList.Add(auftrag);
                }
                while (cursor.MoveNext());
            }
        }

        /// <summary>
        /// Whether the stop is a planned supply (any of its orders without a customer order).
        /// </summary>
        public static bool Planversorgt(string strTourPosID)
        {
            // The static list is used when it belongs to this stop; otherwise a temporary list is
            // loaded, which leaves the open stop's orders untouched.
            List<LIEFERN_AUFTRAG> aList = m_aListLiefernAuftraege;
            if (aList.Count == 0 || aList[0].strPosIDEntladen != strTourPosID)
            {
                aList = new List<LIEFERN_AUFTRAG>();
                LadeAuftraege(strTourPosID, aList);
            }
            return aList.Exists(a => a.bPlanVersorgt);
        }

        /// <summary>
        /// Per order the article with its planned quantity and the delivered quantity
        /// IDC_EDIT_MENGE_IST_&lt;order&gt;, read back on OK and when the tab is left.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(TabName);
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
            SetHeader();

            // One property set for all quantity boxes: half width and a number keyboard.
            WkElementProperties propsMenge = EditTextProps(0.5);
            propsMenge.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));
            foreach (LIEFERN_AUFTRAG auftrag in m_aListLiefernAuftraege)
            {
                AddLabel(AutoID, BelowPreviousElement, WkElementProperties.CreateSize(0.6), auftrag.strArtikelNr + CWKLNG.NOWKT(" | ") + StammdatenUebersetzung(100, auftrag.strArtikelNr, auftrag.strArtikelName), NullWkEventHandler);
                AddLabel(AutoID, LocateRightOfPreviousElement, WkElementProperties.CreateSize(0.4), CBrennTreibstoffeLaden.FormatiereWertRechtsbuendig(auftrag.dMengeSoll) + CWKLNG.BL + auftrag.strEinheit, NullWkEventHandler);
                // Written with the invariant culture, e.g. 12.5, so MengenUebernehmen reads the
                // same text back to the same value.
                AddEditBox(auftrag.strControlID, BelowPreviousElement, propsMenge, auftrag.dLiefermengeIst.ToString(CultureInfo.InvariantCulture), NullWkEventHandler);
                GetElement(auftrag.strControlID).SetEnabled(!m_bShowOnly);
                AddLabel(AutoID, LocateRightOfPreviousElement, Size_WrapContent, CWKLNG.BL2 + auftrag.strEinheit, NullWkEventHandler);
                if (!m_bShowOnly)
                    AddDrawable(IDC_ZAEHLER_ + auftrag.strAuftragNr, LocateRightOfPreviousElement, DefaultIconCtrlSize, PrabordIcons.IDI_TACHO, new WkEventHandler(OnZaehlerdaten));
            }

            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Takes the delivered quantities from the page into the orders; a quantity of 0 means no
        /// delivery was possible for that order.
        /// </summary>
        void MengenUebernehmen()
        {
            // In show-only mode the orders keep their stored quantities and status.
            if (m_bShowOnly)
                return;
            foreach (LIEFERN_AUFTRAG auftrag in m_aListLiefernAuftraege)
            {
                // Orders without an edit box on the current page are left unchanged.
                if (!ExistsElement(auftrag.strControlID))
                    continue;
                double dMenge;
                // Commas become dots before the invariant parse, so "12,5" and "12.5" both give
                // 12.5 and status eAbladenBeendet; empty, unreadable or negative text gives 0 and
                // eKeineLieferungMoeglich.
                string strText = ((IWkHasText)GetElement(auftrag.strControlID)).Text.Trim().Replace(',', '.');
                if (!double.TryParse(strText, NumberStyles.Float, CultureInfo.InvariantCulture, out dMenge) || dMenge < 0)
                    dMenge = 0;
                auftrag.dLiefermengeIst = dMenge;
                auftrag.eStatusLieferung = dMenge > 0 ? LIEFERN_AUFTRAG.StatusLieferung.eAbladenBeendet : LIEFERN_AUFTRAG.StatusLieferung.eKeineLieferungMoeglich;
            }
        }

        /// <summary>
        /// Offers the vehicle's meter readings since the arrival (BrennTreibstoffeArtikelauswahlIxsania)
        /// for an order; the readings chosen as delivery or flushing give the order's quantities.
        /// </summary>
        private void OnZaehlerdaten(object sender, EventArgs args)
        {
            // The order number is the control name after the IDC_ZAEHLER_ prefix; an unknown
            // number ends here without a dialog.
            string strAuftragNr = ((IWkGrafikElement)sender).Name.Substring(IDC_ZAEHLER_.Length);
            LIEFERN_AUFTRAG auftrag = m_aListLiefernAuftraege.Find(a => a.strAuftragNr == strAuftragNr);
            if (auftrag == null)
                return;
            // The typed quantities of all orders go into the list first, since the page draws its
            // boxes from the orders.
            MengenUebernehmen();

            COleDateTime odtAnkunft = ThreadData.Instance.m_odtKundenAnkunft;
            List<ABTANK_DATEN> aListOffen = new List<ABTANK_DATEN>();
            try
            {
                // The article mapping is imported once and then kept in the static field.
                if (m_aMapArtikelMIXSANIA == null)
                {
                    m_aMapArtikelMIXSANIA = new CMapStringToString();
                    ABTANK_DATEN.ImportArtikelMappingIXSANIA(m_aMapArtikelMIXSANIA);
                }
                // Readings are fetched only while the cache is empty, for the vehicle's external
                // number and since the arrival time; without vehicle data or external number,
                // error 99135 is shown and no dialog opens.
                if (m_aListAbtankDaten.Count == 0)
                {
                    FAHRZEUG_DATEN aFahrzeugDaten = new FAHRZEUG_DATEN();
                    if (!TourenUtils.GetFahrzeugDaten(CBcSetup.Instance.m_strFahrzeug, aFahrzeugDaten) || string.IsNullOrEmpty(aFahrzeugDaten.strExtFzNum))
                    {
                        ShowError(CWKLNG.WKT_(99135));
                        return;
                    }
                    ABTANK_DATEN.GetTelemetrieZaehlerdaten(MobileMain.GetOsAdapter().GetWkWebClient(), aFahrzeugDaten.strExtFzNum, odtAnkunft, m_aListAbtankDaten);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the mapping import or the telemetry fetch is shown as its
                // message, and no dialog opens.
                ShowError(ex.Message);
                return;
            }
            foreach (ABTANK_DATEN daten in m_aListAbtankDaten)
            {
                // Only readings not yet assigned to an order and valid for the arrival time are
                // offered, with their delivery and flushing marks reset so the dialog starts with
                // nothing chosen.
                if (!daten.bMengeZugewiesen && daten.IsValid(odtAnkunft))
                {
                    daten.bLieferMenge = false;
                    daten.bSpuelMenge = false;
                    aListOffen.Add(daten);
                }
            }

            BrennTreibstoffeArtikelauswahlIxsania.ShowDialog(m_GrafikAdapter, this, auftrag.strArtikelNr + CWKLNG.NOWKT(" | ") + auftrag.strArtikelName,
                CBrennTreibstoffeLaden.FormatiereWertRechtsbuendig(auftrag.dMengeSoll) + CWKLNG.BL + auftrag.strEinheit, aListOffen, m_aMapArtikelMIXSANIA, true)
                .DoModalNotBlocking((s, r) =>
                {
                    // On OK both quantities are rebuilt from zero out of the offered readings:
                    // e.g. 1200 and 300 marked as delivery and 50 as flushing give delivered 1500
                    // and flushing 50; the meter number comes from the last delivery reading.
                    if (r.Status == WkModalDlgResult.OK)
                    {
                        auftrag.dLiefermengeIst = 0;
                        auftrag.dSpuelmengeIst = 0;
                        foreach (ABTANK_DATEN daten in aListOffen)
                        {
                            if (daten.bLieferMenge)
                            {
                                auftrag.dLiefermengeIst += daten.dMenge;
                                auftrag.strZaehlernummer = daten.strZaehlerNr;
                            }
                            if (daten.bSpuelMenge)
                                auftrag.dSpuelmengeIst += daten.dMenge;
                            // Offered readings marked neither way become free again for other
                            // orders; readings assigned earlier were not offered and stay
                            // assigned.
                            daten.bMengeZugewiesen = daten.bLieferMenge || daten.bSpuelMenge;
                        }
                    }
                    // The page is refreshed only when the meter dialog ended with OK.
                    s.ReturnToParent(r.Status == WkModalDlgResult.OK);
                });
        }

        /// <summary>
        /// Sends the unloading state and delivered quantity of every order (Satzart 130).
        /// </summary>
        public static void SendeSA130AnZentrale()
        {
            // One timestamp is used for every record of this call.
            COleDateTime odtNow = COleDateTime.Current();
            foreach (LIEFERN_AUFTRAG auftrag in m_aListLiefernAuftraege)
            {
                // The quantity sent is delivered plus flushing, e.g. 1500 + 50 = 1550.
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(auftrag.strAuftragNr,
                                                                             auftrag.iVEStatusID,
                                                                             "",
                                                                             odtNow,
                                                                             0, "", odtNow, 0, 0, auftrag.dLiefermengeIst + auftrag.dSpuelmengeIst, "", "",
                                                                             0, 0, 0, 0, 0, TOURVE_SCANBARCODE.ZUORD_AUTO,
                                                                             auftrag.strArtikelNr, "", "", odtNow, odtNow,
                                                                             0, 0, 0, "", -1, "", "", "",
                                                                             "", 0, auftrag.strEinheit, 1, 0, 0, "");
            }
        }

        public bool Finished()
        {
            // The flag is static, so every instance reports true once any instance was confirmed
            // since the last Clear.
            return IsProcessed;
        }

        public override void RefreshDialog()
        {
            // Inside a tab holder, refreshing replaces the page by a fresh instance through
            // SelectThis.
            if (m_Parent is IWkIsTabHolderPage)
                SelectThis();
            else
                base.RefreshDialog();
        }

        public void OnUnselectTabpage()
        {
            // Leaving the tab saves the typed quantities, so the instance built on return shows
            // them.
            MengenUebernehmen();
        }

        public void OnSelectTabpage()
        {
        }

        public WkBasicDialog SelectThis()
        {
            if (m_Parent is IWkIsTabHolderPage)
            {
                // The new instance gets the same arguments, finds the static orders of the same
                // stop and keeps them, and takes over the modal callback.
                CBrennTreibstoffeLiefern aPage = new CBrennTreibstoffeLiefern(((WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, TabName, m_bShowOnly, m_strTourPosID);
                aPage.DoModalNotBlocking(m_ModalEvent);
                ((IWkIsTabHolderPage)m_Parent).Tabholder.Select(this, aPage);
                return aPage;
            }
            return this;
        }

        public void RecreateTabActionBar()
        {
            if (m_Parent is IWkIsTabHolderPage)
                ((IWkIsTabHolderPage)m_Parent).Tabholder.ResumePageLayout();
        }

        /// <summary>
        /// Left empty, so the page sets up no action bar of its own.
        /// </summary>
        public override void SetActionBar(string dlgtitel)
        {
        }

        private void OnOk(object sender, EventArgs args)
        {
            // The keyboard is hidden before the boxes are read.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            MengenUebernehmen();
            // The confirmed orders are unloaded here, so the stop's check for open units lets it close.
            if (!m_bShowOnly)
                foreach (LIEFERN_AUFTRAG auftrag in m_aListLiefernAuftraege)
                    TourenUtils.UpdateVEStatus(auftrag.strAuftragNr, auftrag.iVEStatusID, false, TOURVE_SCANBARCODE.ZUORD_AUTO, "", false);
            // The flag is set also in show-only mode.
            IsProcessed = true;
            Beenden(WkModalDlgResult.Ok);
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            Beenden(WkModalDlgResult.Cancel);
        }

        void Beenden(WkModalDlgResult result)
        {
            // With a callback, the callback decides where to go next; without one, an error is
            // shown and the page returns itself. The page is disposed in both cases.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(74182, GetType().Name));
                ReturnToParent(false);
            }
            else
                m_ModalEvent(this, result);
            Dispose();
        }

        /// <summary>
        /// Both interface versions of ReturnToParent forward to the base page.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }

        bool IWkTabPage.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }

        void IWkBasicDialog.Dispose()
        {
            Dispose();
        }
    }
}
