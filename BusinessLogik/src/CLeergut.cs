/*
 * Manages the empties (Leergut) tab page of a tour stop. It keeps the empties booking items in one
 * static container shared by every instance, shows them as a list, and creates or changes items
 * through chains of non-blocking modal dialogs. The constructor loads the container for the given
 * tour position when its context differs, then builds the page. List clicks and the toolbar entry
 * lead through administrator, unloading-point and article selection to the quantity dialog, whose
 * OK result adds or updates an item. When the setting LademittelLeergut/Leergut is 2, items carry
 * administrator, loading point, unloading point and pallet spaces; otherwise they are matched by
 * article, loading position and a depot target built from the tour position ID.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;
//
using PageBase;
using JalreRio;
using Interfaces;
using System.Data;

namespace BusinessLogik
{
	/// <summary>
	/// BusinessLogik Leergut
	/// </summary>
	public partial class CLeergut : PrabordBasePage, IWkModalDlg, IWkProcTabPage, IWkTabPage, IWkBasicDialog
	{
		// Globales Bewegungsdatencontainer-Objekt, um mehrere TourPos-Leergutaufgaben zu verwalten
		static private readonly CBewegungsdatenContainer<CLeergutBewegungsdatenItem> m_LeergutBewegungsdatenContainer = new CBewegungsdatenContainer<CLeergutBewegungsdatenItem>();

		// Modaler Eventhandler
		private IWkModalDlgEventHandler m_ModalEvent;
		/// <summary>
		/// When true, the page is read-only: no done button, no new-entry toolbar item, and list
		/// clicks return at once.
		/// </summary>
		private bool m_bShowOnly;
		/// <summary>
		/// Tour position this page books for; it is the loading position of new items and the base
		/// from which the depot target ZielLager is built.
		/// </summary>
		private string m_strTourPosID;
		//
		public string TabName { get; private set; }
        #region [Properties]
        /// <summary>
        /// Liefert das globale Bewegungsdatencontainer-Object zurück
        /// </summary>
        /// <returns>CBewegungsdatenContainer</returns>
        public static CBewegungsdatenContainer<CLeergutBewegungsdatenItem> GetLeergutBewegungsdaten()
        {
            // Hands out the shared container whatever its context; Finished reads its processed
            // flag through this overload.
            return m_LeergutBewegungsdatenContainer;
        }

        /// <summary>
        /// Liefert das globale Bewegungsdatencontainer-Objekt zurück, wenn es zum Kontext passt,
        /// ansonsten einen neu aus der Datenbank geladenen Container.
        /// </summary>
        /// <param name="strTourPosID"></param>
        /// <returns></returns>
        public static CBewegungsdatenContainer<CLeergutBewegungsdatenItem> GetLeergutBewegungsdaten(string strTourPosID)
        {
            // If the shared container already holds this tour position's data, it is returned as
            // is, so unsaved edits made on the page stay visible to the caller.
            if (m_LeergutBewegungsdatenContainer.IsContext(strTourPosID))
            {
                return m_LeergutBewegungsdatenContainer;
            }
            // +++ Lade die Bewegungsdaten bei einem anderen Kontext als letztes Mal aus der Datenbank und liefere den daraus neu erzeugten Container zurück.
            CBewegungsdatenContainer<CLeergutBewegungsdatenItem> bewegungsdaten = new CBewegungsdatenContainer<CLeergutBewegungsdatenItem>();
            // For any other context the data is loaded into a separate container, so the shared
            // one keeps its current context and changes to the returned copy never reach it.
            CLeergutBewegungsdatenItem.Load(bewegungsdaten, strTourPosID, false);
            return bewegungsdaten;
        }

        /// <summary>
        /// Empties the container that every CLeergut instance works on.
        /// </summary>
        public static void ClearLeergutBewegungsdaten()
        {
            m_LeergutBewegungsdatenContainer.Clear();
        }
        #endregion
        /// <summary>
        /// Only builds the page; the caller chains DoModalNotBlocking on the result to supply the
        /// continuation that OnCancel later calls.
        /// </summary>
        public static CLeergut ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string tabName, bool showOnly, string strTourPosID)
		{
            return new CLeergut(grafikAdapter, parent, tabName, showOnly, strTourPosID);
		}

		/// <summary>
		/// Stores the continuation used by OnCancel, RefreshDialog and SelectThis, and returns this
		/// so the call can be chained right after ShowDialog.
		/// </summary>
		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter) {
			m_ModalEvent = weiter;
			return this;
		}

		// Gibt es noch offene Aufgaben, wird der weiter-Event nicht mehr behandelt!
		public bool Finished() {
			// True only after DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe or its question
			// callback has set the shared container to processed.
			return GetLeergutBewegungsdaten().IsProcessed;
		}
        //
        #region [Leergut über Entladestelle]
        readonly string VerwalterProcessingPrefix = "EID--";
        /// <summary>
        /// Marks list IDs that MkEntladestelleId builds, so OnClickListItemHTML can tell them apart
        /// and strip the prefix before splitting.
        /// </summary>
        readonly string EntladeStellenIndikator = "*"; // Wird benötigt um zwischen Abladestelle und Leergut, wenn beide den gleichnamigen Verwalter haben, unterscheiden zu können.
        /// <summary>
        /// Separates the parts of such an ID; none of the joined values may contain it, or the
        /// split in OnClickListItemHTML shifts the parts.
        /// </summary>
        readonly string ParamDelimiter = "::";
        #endregion
        //
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="grafikAdapter"></param>
        /// <param name="parent"></param>
        /// <param name="tabName"></param>
		public CLeergut(IWkGrafik grafikAdapter, IWkBasicDialog parent, string tabName, bool showOnly, string strTourPosID) : base(442, grafikAdapter, parent, false)
        {
			// Allgemeine Parameter übernehmen
			TabName = tabName;
			// Read by InitializePage and OnClickListItemHTML, so it must be set before
			// InitializePage runs below.
			m_bShowOnly = showOnly;
            // Kept so RefreshDialog and SelectThis can rebuild the page for the same tour
            // position.
            m_strTourPosID = strTourPosID;

            // Wurde in der Warteschlange schon ein andere Bewegungsdatencontainer hinterlegt? Dann jetzt wieder laden
            if (m_LeergutBewegungsdatenContainer.IsContext(strTourPosID) ==false)
            {
                // Lade die Bewegungsdaten für den gewünschten Kontext aus der Datenbank.
                CLeergutBewegungsdatenItem.Load(m_LeergutBewegungsdatenContainer, strTourPosID, false);
            }

			// Data comes before the page because InitializePage fills the list from the shared
			// container through InsertList.
			InitializeData();
            InitializePage();
        }

        /// <summary>
        /// Daten Operationen initiieren
        /// </summary>
        private void InitializeData()
        {
        }

        /// <summary>
        /// The list IDC_LEERGUT of the empties booked at this stop, the done button and the
        /// toolbar entry for booking new empties.
        /// </summary>
        public override void InitializePage()
        {
            // The back button leaves the page without a confirmation message.
            EnableBackButtonWithoutMessage();
            // The tab name is used both as the page title and as the list content label.
            SetTitel(TabName);

            // The cancel item leads to OnCancel, which hands a Cancel result to the stored
            // continuation.
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);
            // Editing controls appear only when the page is not read-only.
            if (!m_bShowOnly)
            {
                // The centre button completes this task and triggers the tab holder refresh.
                AddTopButton(LNG.DE(CWKLNG.WKT_(9766)), new WkEventHandler(DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe), true);
                SetHeader();
                // The new-empties toolbar item opens the selection chain in OnNeu.
                AddMenueBarItem(PrabordIcons.IDI_LEERGUT, VISIBLE, CWKLNG.NOWKT("OnNeu"), new EventHandler(OnNeu));
            }

            // Rows come from InsertList; the ID column, filled by MkEntladestelleId, is what
            // OnClickListItemHTML reads back as the first string of its event arguments.
            IWkListAdapter<DataRow> rows = CreateDataRowList(InsertList(), new WkEventHandler(OnClickListItemHTML), new string[] { CWKLNG.NOWKT("ID") });
            AddListView(CWKLNG.NOWKT("IDC_LEERGUT"), BelowPreviousElement, WkElementProperties.CreateSize(), new WkElementContent(TabName), rows);

            // Lays the page out only after all elements have been added.
            ResumePageLayout(RootElement);
        }

        //
        #region [ID-Operationen] - 11.09.2010
        private string MkEntladestelleId(string EntladestellenNummer, string EntladestellenArt, string VerwalterNr, string VerwalterArt, string TourposId)
        {
            // Joins five parts behind the prefix, e.g. "100", "K", "7", "V", "T1" gives
            // "EID--100::K::7::V::T1"; a null part becomes empty, so the part count stays five.
            return VerwalterProcessingPrefix + EntladestellenNummer + ParamDelimiter + EntladestellenArt + ParamDelimiter + VerwalterNr + ParamDelimiter + VerwalterArt + ParamDelimiter + TourposId;
        }
        #endregion

        /// <summary>
        /// Reacts to a click on a list row; the clicked ID decides between pallet-space entry,
        /// article selection or pack-count editing.
        /// </summary>
        public void OnClickListItemHTML(object sender, System.EventArgs args)
        {

            // Stays 0 unless a matching item is found, so the dialog opens with an empty count for
            // new entries.
            int iPackAnz = 0;
            // Divisor turning stored pallet spaces into a count, e.g. 1.5 spaces give 3; it is
            // also passed to the quantity dialog.
            double dStellplaetze = 0.5;

            string strARTID;

            // Wenn nur anzeigen -> Tabblatt ist Abschlussblatt
            if (m_bShowOnly)
            {
                // The read-only closing tab ignores clicks entirely.
                return;
            }

            // Für Detailintensive Leergutverwaltung
            if (args is WkStringArrEventArgs)
            {
                // Only string-array arguments carry the row ID; other argument types fall through
                // with no action.
                WkStringArrEventArgs evargs = (WkStringArrEventArgs)args;
                // The ID comes URL-encoded from the HTML list and must be decoded before prefixes
                // are checked.
                strARTID = WkUtil.URLDecode(evargs.StrArray[0]);
                // 
                if (WkSessionData.Instance.INI_Ablauf.GetInt("LademittelLeergut", "Leergut", 0) == 2)
                {
                    // An ID without the "*" marker means the click edits pallet spaces; with the
                    // marker it opens article selection.
                    bool isPackAmount = true;
                    if (strARTID.StartsWith(this.EntladeStellenIndikator))
                    {
                        // The marker is stripped first so the following prefix check sees the ID
                        // as MkEntladestelleId built it.
                        strARTID = strARTID.Substring(this.EntladeStellenIndikator.Length);
                        isPackAmount = false;
                    }
                    // Der Aufruf von dem Kontextuelen-Menü der Entladestellen hat ein anderes Prefix
                    if (strARTID.StartsWith(VerwalterProcessingPrefix))
                    {
                        // Jetzt kommt die ARTID -> also was eine Entladestellen ID ist. -> Jetzt müssen die Anteile geparsed werden.
                        string[] anteile = StringUtils.Split(strARTID.Substring(VerwalterProcessingPrefix.Length), ParamDelimiter);
                        // At least number and kind of both the unloading point and the
                        // administrator are needed; IDs with fewer parts are ignored.
                        if (anteile.Length > 3)
                        {
                            //
                            string EntladestellenNummer = anteile[0];
                            string EntladestellenArt = anteile[1];
                            string VerwalterNummer = anteile[2];
                            string VerwalterArt = anteile[3];
                            // The tour position part is optional; without it an empty string is
                            // passed on.
                            string TourposId = (anteile.Length > 4) ? anteile[4] : String.Empty;
                            //
                            string BeladeStellenNummer;
                            string BeladeStellenArt;
                            // The loading point comes from the globally set tour position, not
                            // from m_strTourPosID.
                            TourenUtils.GetKundenNummerUndArt(CBcSetup.Instance.m_strTourPosID, out BeladeStellenNummer, out BeladeStellenArt);
                            //
                            // Vorhanden?
                            if (isPackAmount)
                            {
                                // Finds the first item with the same administrator, loading point
                                // and unloading point to prefill the dialog.
                                foreach (CLeergutBewegungsdatenItem bewegungsdatum in m_LeergutBewegungsdatenContainer)
                                {
                                    if ((bewegungsdatum.VerwalterNummer == VerwalterNummer) && (bewegungsdatum.VerwalterArt == VerwalterArt) && (bewegungsdatum.BeladestelleNummer == BeladeStellenNummer) && (bewegungsdatum.BeladstelleArt == BeladeStellenArt)
                                        && (bewegungsdatum.EntladestellenNummer == EntladestellenNummer) && (bewegungsdatum.EntladestellenArt == EntladestellenArt))
                                    {
                                        // Truncating cast, e.g. Einheiten 1.25 gives 2.
                                        iPackAnz = (int)(bewegungsdatum.Einheiten / dStellplaetze);
                                        break;
                                    }
                                }
                                //
                                string sMengeFormat = "40";
                                int iMaterialIndikator = 0;
                                //
                                CMengeEingabe.ShowDialog(m_GrafikAdapter, this, LNG.DE("Palettenplätze pro Palette"), "", sMengeFormat, 00.00, false, false, false, dStellplaetze, "", iMaterialIndikator, null, iPackAnz)
                                    .DoModalNotBlocking((s, r) =>
                                    {
                                        // Any result other than OK leaves the items untouched and
                                        // returns without a refresh.
                                        if (r.Status != WkModalDlgResult.OK)
                                        {
                                            s.ReturnToParent(false);
                                            return;
                                        }
                                        //
                                        double stellplaetze = WkUtil.ToDouble(((CMengeEingabe)s).m_strMenge);
                                        //
                                        foreach (CLeergutBewegungsdatenItem item in CLeergutBewegungsdatenItem.GetEntladestellenItems(m_LeergutBewegungsdatenContainer, EntladestellenNummer, EntladestellenArt, VerwalterNummer, VerwalterArt))
                                        {
                                            // The entered pallet spaces go to every item of this
                                            // unloading point and administrator, not only to the
                                            // clicked row.
                                            item.SetEinheiten(stellplaetze);
                                        }
                                        //
                                        s.ReturnToParent(true);
                                    }
                                    );
                            }
                            else
                            {
                                // A marked ID opens article selection preset to the parsed
                                // administrator, unloading point and tour position.
                                if (anteile.Length > 3)
                                {
                                    // Dann rufe mal eine Leergutauswahl mit den kompletten Bezügen auf.
                                    AuswahlLeergut(this, VerwalterNummer, VerwalterArt, EntladestellenNummer, EntladestellenArt, TourposId);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Reset so a count from the other branch cannot leak in.
                    iPackAnz = 0;
                    // Drops the last three characters and appends " -2", e.g. "4711-001" gives
                    // "4711- -2"; the same rule is used in NeuesLeergutBearbeiten, so both find
                    // the same items.
                    string ZielLager = StringUtils.Substring(m_strTourPosID, 0, m_strTourPosID.Length - 3) + " -2"; // Die Leergutaufgabe soll ins Depot
                    CLeergutBewegungsdatenItem currentItem = null;
                	//
		            foreach (CLeergutBewegungsdatenItem item in m_LeergutBewegungsdatenContainer)
                    {
                		// In this mode an item is matched by article, this page's tour position as
                		// loading position and the depot target.
                		if ((item.strArtikelNummer == strARTID)&&(item.strPosIDLaden == m_strTourPosID)&&(item.strPosIDEntladen == ZielLager))
				        {
                            currentItem = item;
					        // Derived count from pallet spaces, replaced below by the item's own
					        // pack count once an item is found.
					        iPackAnz = (int)(item.Einheiten / dStellplaetze);
					        break;
				        }
                    }
                    //
	                if (currentItem != null)
		                iPackAnz = currentItem.iPackAnz;
                    //
                    CLeergutBearb.ShowDialog(m_GrafikAdapter, this, strARTID, iPackAnz)
                            .DoModalNotBlocking((s,r1) =>
                            {
                                // Cancel keeps the container unchanged and returns without a
                                // refresh.
                                if (r1.Status != WkModalDlgResult.OK)
                                {
                                    s.ReturnToParent(false);
                                    return;
                                }
                                //
                                int[] iRetPack = (int[])r1.Value;
                                //
                                if (currentItem == null)
		                        {
			                        // New items in this mode have no quantity differentiation and
			                        // no unloading point references.
			                        string strMengeDifferenzierung = string.Empty, strPosIDLaden = string.Empty, strPosIDEntladen = string.Empty, strEntladestellenNummer = string.Empty, strEntladestellenArt = string.Empty;
			                        // The first returned value is the pack count; the item loads
			                        // at this tour position and unloads at the depot target.
			                        currentItem = new CLeergutBewegungsdatenItem("P", strARTID, m_strTourPosID, ZielLager, iRetPack[0], -1, strMengeDifferenzierung, strPosIDLaden, strPosIDEntladen, strEntladestellenNummer, strEntladestellenArt);
			                        // Added to the shared container so InsertList shows it when
			                        // the page is rebuilt.
			                        m_LeergutBewegungsdatenContainer.Add(currentItem);
		                        }
		                        else
			                        currentItem.SetPackAnz(iRetPack[0]);
                                //
                                s.ReturnToParent(true);
                            }
                        );
                }
            }
        }

        /// <summary>
        /// RefreshDialog
        /// </summary>
        public override void RefreshDialog()
        {
            // The continuation is taken over so the rebuilt page can still report Cancel to the
            // tour dialog.
            IWkModalDlgEventHandler weiter = m_ModalEvent;
            // Rebuilds the page as a new instance with the same settings, which re-reads the
            // shared container into the list.
            CLeergut.ShowDialog(((CMDEPage)m_Parent).m_GrafikAdapter, m_Parent, TabName, m_bShowOnly, m_strTourPosID).DoModalNotBlocking(weiter);
        }

        #region [IWkProcTabPage]        
        /// <summary>
        /// Nothing needs saving when the tab is left, since edits go straight into the shared
        /// container.
        /// </summary>
        public void OnUnselectTabpage()
        { }

        /// <summary>
        /// The list is built in the constructor, so selecting the tab needs no extra work.
        /// </summary>
        public void OnSelectTabpage()
        { }

        /// <summary>
        /// Selecting the tab replaces this instance with a freshly built one, so the list shows the
        /// current container content.
        /// </summary>
        public WkBasicDialog SelectThis()
        {
            // Only a tab-holding parent can swap pages; otherwise this instance stays in place.
            if (m_Parent is IWkIsTabHolderPage)
            {
                // The continuation must move to the new instance, or its Cancel would reach no
                // one.
                IWkModalDlgEventHandler weiter = m_ModalEvent;
                CLeergut me = new CLeergut(((WkBasicDialog)m_Parent).m_GrafikAdapter, m_Parent, TabName, m_bShowOnly, m_strTourPosID);
                me.DoModalNotBlocking(weiter);
                ((IWkIsTabHolderPage)m_Parent).Tabholder.Select(this, me);
                // Callers continue with the new instance, not with this one.
                return me;
            }
            else
            {
                // Nichts zu tun -> war schon ausgewählt. (Workaround)
                return this;
            }
        }

        /// <summary>
        /// Only a tab-holding parent has an action bar to lay out again.
        /// </summary>
        public void RecreateTabActionBar()
        {
            // The layout call goes to the tab holder, not to this page.
            if (m_Parent is IWkIsTabHolderPage)
            {
                ((IWkIsTabHolderPage)m_Parent).Tabholder.ResumePageLayout();
            }
        }
        #endregion

		// FUNKTIONSTASTEN
		public override void SetActionBar(string dlgtitel)
		{
		}
        /// <summary>
        /// Legt ein neues Bewegungsdatenobjekt Leergut an. Da diese UI für alle gleichermaßen gilt,
        /// wird auf die Auswahl der Artikel ggf. die Auswahl des Verwalters vorgeschaltet wenn LademittelLeergut == 2
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
		private void OnNeu (object sender, EventArgs args)
		{
            // Lade- und Entladepositionen können bei verschiedenen Verwaltern auf ein und derselben Tourposition liegen.
            if (WkSessionData.Instance.INI_Ablauf.GetInt("LademittelLeergut", "Leergut", 0) == 2)
            {
                // In administrator mode the chain starts with choosing the administrator of the
                // empties.
                CVerwalterAuswahl.ShowDialog(m_GrafikAdapter, this)
                    .DoModalNotBlocking((IWkModalDlg s, WkModalDlgResult r) =>
                        {
                            // Cancel here returns with a refresh, so the list is rebuilt.
                            if (r.Status != WkModalDlgResult.OK)
                            {
                                s.ReturnToParent(true);
                                return;
                            }
                            //
                            CVerwalterAuswahl verwalterDlg = (CVerwalterAuswahl)s;
                            // The number may be empty; then the unloading point count check below
                            // is skipped.
                            string strVerwalterNummer = verwalterDlg.Nummer;
                            string strVerwalterArt = verwalterDlg.Art;
                            // Re-reads the setting when the dialog closes; only when it is still 2
                            // can the shortcuts below be taken.
                            if (WkSessionData.Instance.INI_Ablauf.GetInt("LademittelLeergut", "Leergut", 0) == 2)
                            {
                                // True only when an administrator was chosen and the tour has no
                                // unloading points for it.
                                bool isEmptyLeergufabladestellen = false;
                                if (!String.IsNullOrEmpty(strVerwalterNummer))
                                {
                                    // Counts the administrator's unloading points on the whole
                                    // tour, not only on this stop.
                                    isEmptyLeergufabladestellen = (TourenUtils.GetCount_VerwalterLeergutabladestellen(CBcSetup.Instance.m_strTourID, strVerwalterNummer, strVerwalterArt) == 0);
                                }
                                //
                                if (isEmptyLeergufabladestellen)
                                {
                                    // With no other open stop left to act as an unloading point,
                                    // entry is refused unless the company setting is "CALRILIA".
                                    if ((WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") != "CALRILIA")&&(TourenUtils.GetAnzTourPositionenNichtErledigt(CBcSetup.Instance.m_strTourID) <= 1))
                                    {
                                        // The message is shown in German as written, without a
                                        // text ID lookup.
                                        string strMessage = "Es stehen auf der Tour keine offenen Tourpositionen mehr zur Verfügung, die als Abladestelle verwendet werden könnten.";
                                        strMessage += CWKLNG.CRLF + CWKLNG.CRLF;
                                        strMessage += "Eine Erfassung ist aus diesem Grund nicht möglich. Bitte sprechen Sie mit Ihrem Disponenten.";
                                        //
                                        ShowMessageBoxHinweis(LNG.DE("Hinweis"), strMessage, LNG.DE("OK"));
                                        //
                                        s.ReturnToParent(true);
                                        // Entry is refused; the page is refreshed and no item is
                                        // created.
                                        return;
                                    }

                                    // CalriLia
                                    if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "CALRILIA")
                                    {
                                          // For "CALRILIA" the administering party itself stands
                                          // in as the unloading point, and no unloading stop is
                                          // passed.
                                          AuswahlLeergut(this, strVerwalterNummer, strVerwalterArt, strVerwalterNummer, strVerwalterArt,"");
                                          // Returns before the fallback to the last open tour
                                          // position below.
                                          return;
                                    }
                                    //
                                    string TourPosID = TourenUtils.GetLastOpenTourposID(CBcSetup.Instance.m_strTourID);
                                    String strKundenNummer, strKundenArt;
                                    // Its customer number and kind become the unloading point
                                    // references.
                                    TourenUtils.GetKundenNummerUndArt(TourPosID, out strKundenNummer, out strKundenArt);
                                    // Dann rufe mal eine Leergutauswahl mit den kompletten Bezügen auf.
                                    AuswahlLeergut(this, verwalterDlg.Nummer, verwalterDlg.Art, strKundenNummer, strKundenArt, TourPosID);
                                    // Skips the unloading point selection dialog that follows.
                                    return;
                                }
                            }
                            //
                            LeergutAbladeStellen.ShowDialog(verwalterDlg.m_GrafikAdapter, verwalterDlg, strVerwalterNummer, strVerwalterArt)
                                .DoModalNotBlocking((IWkModalDlg s1, WkModalDlgResult r1) =>
                                {
                                    // The cast holds because the continuation is attached to that
                                    // dialog.
                                    LeergutAbladeStellen aufgabenDlg = (LeergutAbladeStellen)s1;
                                    //
                                    if (r1.Status == WkModalDlgResult.CANCEL)
                                    {
                                        // Cancel in the unloading point dialog returns without a
                                        // refresh; other results go on to article selection.
                                        s1.ReturnToParent(false);
                                        return;
                                    }
                                    //
                                    verwalterDlg?.Dispose();
                                    // The chosen stop's number and kind become the unloading point
                                    // references passed to article selection.
                                    string BeladestelleNummer = aufgabenDlg.Nummer;
                                    string BeladestelleArt = aufgabenDlg.Art;
                                    // The chosen stop's tour position later becomes the unloading
                                    // position of a new item.
                                    string strEntladeTourPosID = aufgabenDlg.TourPosID;
                                    // The admin dialog is the parent of the unloading point
                                    // dialog, but article selection opens with this page as
                                    // parent.
                                    AuswahlLeergut(this, strVerwalterNummer, strVerwalterArt, BeladestelleNummer, BeladestelleArt, strEntladeTourPosID);
                                }
                                );
                        }
                        );
            }
            else
            {
                // Without administrator mode, article selection opens with no references, and new
                // items go to the depot.
                AuswahlLeergut(this, null, null, null, null, null);
            }
        }

        /// <summary>
        /// Opens article selection; its pallet spaces and its selected article feed the shared
        /// container and the pack-count dialog.
        /// </summary>
        private void AuswahlLeergut(IWkBasicDialog parent, string strVerwalterNummer, string strVerwalterArt, string strEntladestellenNummer, string strEntladestellenArt, string strEntladeTourPosID)
        {
            // The references are passed on so the selection can be limited to the administrator
            // and unloading point.
            CAuswahlLeergut.ShowDialog(m_GrafikAdapter, parent, strVerwalterNummer, strVerwalterArt, strEntladestellenNummer, strEntladestellenArt, strEntladeTourPosID, false, 1)
                    .DoModalNotBlocking((s, r) =>
                        {
                            // Pallet spaces are read before the result status, so a positive value
                            // is applied even when the dialog is cancelled.
                            double stellplaetze = ((CAuswahlLeergut)s).Stellplaetze;
                            //
                            if (stellplaetze > 0)
                            {
                                // Every item of this unloading point and administrator gets the
                                // same pallet-space value.
                                foreach (CLeergutBewegungsdatenItem item in CLeergutBewegungsdatenItem.GetEntladestellenItems(m_LeergutBewegungsdatenContainer, strEntladestellenNummer, strEntladestellenArt, strVerwalterNummer, strVerwalterArt))
                                {
                                    item.SetEinheiten(stellplaetze);
                                }
                            }
                            //
                            if (r.Status == WkModalDlgResult.CANCEL)
                            {
                                // Cancel returns with a refresh; results other than OK and CANCEL
                                // do nothing here.
                                s.ReturnToParent(true);
                                return;
                            }
                            //
                            CAuswahlLeergut auswahlDlg = (CAuswahlLeergut)s;
                            // OK? -> Dann die Bearbeitungsseite aufrufen
                            if (r.Status == WkModalDlgResult.OK)
                            {
                                // OK without a chosen article ends the chain without editing.
                                string strARTID = auswahlDlg.selected_ARTID;
                                //
                                if (!String.IsNullOrEmpty(strARTID))
                                {
                                    string BeladestelleNummer, BeladestelleArt;
                                    // The loading point is the customer of this page's tour
                                    // position.
                                    TourenUtils.GetKundenNummerUndArt(m_strTourPosID, out BeladestelleNummer, out BeladestelleArt);
                                    // The selection dialog, not this page, is the parent of the
                                    // pack-count dialog.
                                    NeuesLeergutBearbeiten(strARTID, auswahlDlg, BeladestelleNummer, BeladestelleArt, strEntladestellenNummer, strEntladestellenArt, strEntladeTourPosID);
                                }
                            }
                            //
                        }
                            );
        }
        /// <summary>
        /// Opens the pack-count dialog for one article and creates or updates its item with the
        /// entered count and the pallet spaces found for its unloading point.
        /// </summary>
        public void NeuesLeergutBearbeiten(string strARTID, IWkBasicDialog parent, string strBeladestelleNummer, string strBeladestelleArt, string strEntladestellenNummer, string strEntladestellenArt, string strEntladeTourPosID)
        {
            // Starts at 0, so a new article opens with an empty count.
            int iPackAnz = 0;
            // Outside administrator mode this stays 0.0 and new or edited items get 0 pallet
            // spaces.
            double dStellplaetze = 0.0;
            // Same rule as in OnClickListItemHTML, so both find the same depot items.
            string ZielLager = StringUtils.Substring(m_strTourPosID, 0, m_strTourPosID.Length - 3) + " -2"; // Die Leergutaufgabe soll ins Depot
            // Captured by the dialog continuation below, which creates it when no match was found.
            CLeergutBewegungsdatenItem currentItem = null;

            // In administrator mode, items are matched by their references instead of by loading
            // position and depot target.
            if (WkSessionData.Instance.INI_Ablauf.GetInt("LademittelLeergut", "Leergut", 0) == 2)
            {
                // Remain empty if the article has no database row, and then only items without an
                // administrator match below.
                string VerwalterNummer = string.Empty;
                string VerwalterArt = string.Empty;
                //
                string strSql1 = String.Format("SELECT ARTIKEL_VERWALTER_NR, ARTIKEL_VERWALTER_ART FROM Artikel WHERE ARTIKEL_ID='{0}'", SqlEscape(strARTID));
                // The cursor is disposed when the block ends, even on an exception.
                using (CDbCursorSql itemsCursor1 = new CDbCursorSql())
                {
                    itemsCursor1.SQLQuery(strSql1);
                    // Only the first row is read; the article ID is expected to be unique.
                    if (itemsCursor1.MoveFirst())
                    {
                        VerwalterNummer = itemsCursor1.GetString("ARTIKEL_VERWALTER_NR");
                        VerwalterArt = itemsCursor1.GetString("ARTIKEL_VERWALTER_ART");
                    }
                }
                //
                foreach (CLeergutBewegungsdatenItem item in m_LeergutBewegungsdatenContainer)
                {
                    // Any item of the same unloading point, loading point and administrator
                    // supplies the current pallet spaces, as these are shared per unloading point.
                    if ((item.EntladestellenNummer == strEntladestellenNummer) && (item.EntladestellenArt == strEntladestellenArt) && 
                        (item.BeladestelleNummer == strBeladestelleNummer) && (item.BeladstelleArt == strBeladestelleArt) &&
                        (item.VerwalterNummer == VerwalterNummer) && (item.VerwalterArt == VerwalterArt))
                    {
                        // Overwritten on each match, so the value of the last matching item seen
                        // before the loop stops wins.
                        dStellplaetze = item.Einheiten;
                    }
                    //
                    if ((item.strArtikelNummer == strARTID)&&(item.BeladestelleNummer == strBeladestelleNummer)&&(item.BeladstelleArt == strBeladestelleArt)
                        && (item.EntladestellenNummer == strEntladestellenNummer) && (item.EntladestellenArt == strEntladestellenArt))
                        {
                            // The article's own item is matched without the administrator, since
                            // the article fixes it.
                            currentItem = item;
                            // Stopping here also ends the pallet-space search, so items after this
                            // one are not looked at.
                            break;
                        }
                }
            }
            else
            {
                // Outside administrator mode an item is matched by article, this tour position as
                // loading position and the depot target.
                foreach (CLeergutBewegungsdatenItem item in m_LeergutBewegungsdatenContainer)
                {
                    if ((item.strArtikelNummer == strARTID)&&(item.strPosIDLaden == m_strTourPosID)&&(item.strPosIDEntladen == ZielLager))
                    {
                        currentItem = item;
                        break;
                    }
                }
            }
            //
            if (currentItem != null)
            {
                // An existing item opens the dialog with its current pack count.
                iPackAnz = currentItem.iPackAnz;
            }
            //
            CLeergutBearb.ShowDialog(m_GrafikAdapter, parent, strARTID, iPackAnz)
                .DoModalNotBlocking((IWkModalDlg s, WkModalDlgResult r1) =>
                    {
                        // Only OK changes the container; any other result just returns.
                        if (r1.Status == WkModalDlgResult.OK)
                        {
                            int[] iRetPack = (int[])r1.Value;
                            //
                            if (currentItem == null)
                            {
                                // Wenn kein Entladeziel (= Verwalter/Entladestelle) ausgewählt wurde, dann erfolgt die Aufgabe auf das Depot.
                                if (String.IsNullOrEmpty(strEntladeTourPosID)) strEntladeTourPosID = ZielLager;
                                //
                                currentItem = new CLeergutBewegungsdatenItem("P", strARTID, m_strTourPosID, strEntladeTourPosID, iRetPack[0], -1, true, strBeladestelleNummer, strBeladestelleArt, strEntladestellenNummer, strEntladestellenArt);
                                // After creating or updating, the item gets the pallet spaces
                                // found above, which outside administrator mode is 0.0.
                                m_LeergutBewegungsdatenContainer.Add(currentItem);
                            }
                            else
                                currentItem.SetPackAnz(iRetPack[0]);
                            //
                            currentItem.SetEinheiten(dStellplaetze);
                        }
                        // Returns with a refresh whatever the result, so the list shows the
                        // current container.
                        s.ReturnToParent(true);
                    });
        }
        /// <summary>
        /// Mittig - Dieser Aufgabe erledigt
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
		private void DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe(object sender, EventArgs args)
        {
            // The soft keyboard is hidden before any message or page change follows.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            //
            if (m_LeergutBewegungsdatenContainer.Count > 0)
            {
                // Update das Tabblatt Offene Leergutaufgaben erst, wenn der erste Eintrag manuell Leergut erzeugt wurde.
                m_LeergutBewegungsdatenContainer.SetProcessed(true);
                // Marking the container processed makes Finished return true before the tab holder
                // is refreshed.
                IWkIsTabHolderPage parentAsTabHolderPage = (IWkIsTabHolderPage)m_Parent;
                // The tab holder rebuilds its tabs, including the open empties tasks tab.
                parentAsTabHolderPage.RefreshTabhholder(this);
            }
            else
            {
                // With no empties entered, the company setting decides whether a hint question
                // appears.
                string strCustomerErr = WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX");
                if ((strCustomerErr == "LANRIRIO")||(strCustomerErr == "DALMEDOR")||(strCustomerErr == "CALMEVIA")||(strCustomerErr == "OBTANO")) // Lanririo, Dalmedor , CALMEVIA, OBTANO dürfen auf den Anfänger-Hinweise verzichten
                {
                    // These settings finish directly, but only when the parent can refresh tabs.
                    if ((m_Parent != null)&&(m_Parent is IWkIsTabHolderPage))
                    {
                        m_LeergutBewegungsdatenContainer.SetProcessed(true);
                        ((IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
                    }
                    // Returns without the hint question in all these cases.
                    return;
                }

                // The message key differs for one company setting; both are passed to ShowQuestion
                // as keys.
                string strMessage;
                if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "CALRILIA")
                {
                    strMessage = "LeergutInfo0";
                }
                else
                {
                    strMessage = "LeergutInfo";
                }

                // Only a yes answer marks the container processed; a no answer does nothing and
                // leaves the task open.
                ShowQuestion(strMessage, (s1, r1) =>
                {
                    if ((m_Parent != null)&&(m_Parent is IWkIsTabHolderPage))
                    {
                        m_LeergutBewegungsdatenContainer.SetProcessed(true);
                        ((IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
                    }
                }, (s2, r2) => {});
            }
        }
        //
        // Für Listviewverwaltung eingebracht.
        #region [Schnitstelle]
        /// <summary>
        /// Insertlist
        /// </summary>
        /// <returns></returns>
        private JalreRio.WkDataTable InsertList()
        {
            // Column order must match the values added per row at the end of the loop.
            WkDataTable listData = new WkDataTable();
            listData.Columns.Add("ARTIKEL_ID", typeof(string));
            listData.Columns.Add("ARTIKEL_NAME_1", typeof(string));
            listData.Columns.Add("ARTIKEL_NAME_5", typeof(string));
            // Pack count of the item; only rows with a positive count are added.
            listData.Columns.Add("GELADEN", typeof(int));
            //
            listData.Columns.Add("VERWALTERNAME", typeof(string));
            // Holds HTML markup, so the list renders line breaks and colour.
            listData.Columns.Add("ENTLADESTELLE", typeof(string));
            // Pallet spaces as stored on the item.
            listData.Columns.Add("STELLPLAETZE", typeof(double));
            // Composite ID from MkEntladestelleId, read back when a row is clicked.
            listData.Columns.Add("ID", typeof(string));
            //
            if (m_LeergutBewegungsdatenContainer.Count == 0)
                return listData;
            // Both stay null outside administrator mode and are only used inside it.
            string strSql3 = null;
            // Opened once per listed item with its own parameters; closed after the loop.
            CDbCursorSql itemsCursor3 = null;

            // Declared outside the loop; outside administrator mode they stay empty for every row.
            string verwalterName = String.Empty;
            string verwalterNr = String.Empty;
            string verwalterArt = String.Empty;
            string entladestelle = String.Empty;
            // Read once, so the mode cannot change while the rows are built.
            bool isAktivLeergutAbladestellenVerwaltung = (WkSessionData.Instance.INI_Ablauf.GetInt("LademittelLeergut", "Leergut", 0) == 2);
            //
            if (isAktivLeergutAbladestellenVerwaltung)
            {
                // The cursor is reused by reopening it for each listed item.
                itemsCursor3 = new CDbCursorSql();
                // Template for the unloading point's name and its administrator, filled per item
                // with the escaped number and kind.
                strSql3 = "SELECT LGAS_KD_NAME AS ENTLADESTELLE, LGAS_VW_NR, LGAS_VW_ART, (SELECT VW_KD_NAME FROM Verwalter WHERE VW_KD_NR=LGAS_VW_NR AND VW_KD_ART=LGAS_VW_ART) AS VERWALTERNAME FROM Leergutabladestellen WHERE LGAS_KD_NR='{0}' AND LGAS_KD_ART='{1}'";
            }
            //
            foreach (CLeergutBewegungsdatenItem Leergut in m_LeergutBewegungsdatenContainer)
            {
                // Items with a pack count of 0 or less are not listed.
                if (Leergut.iPackAnz > 0)
                {
                    if (isAktivLeergutAbladestellenVerwaltung)
                    {
                        // The unloading point text is built from the tour position data of the
                        // item's unloading position.
                        TOURPOS_DATA tourPosData = TOURPOS_DATA.Create(CBcSetup.Instance.m_strTourID, Leergut.TourPosIdEntladestelle);
                        if (tourPosData == null)
                        {
                            // An unknown tour position shows this placeholder instead of an
                            // address.
                            entladestelle = "?EntladestellenNummer";
                        }
                        else
                        {
                            if (TourenUtils.IstZielLager(Leergut.TourPosIdEntladestelle))
                            {
                                // A depot target is shown in green to set it apart from customer
                                // stops.
                                entladestelle = "<font color='green'>" + tourPosData.strName1 + "<br>" + tourPosData.strPLZ + " - " + tourPosData.strOrt + "</font>";
                            }
                            else
                            {
                                entladestelle = tourPosData.strName1 + "<br>" + tourPosData.strPLZ + " - " + tourPosData.strOrt;
                            }
                        }
                        // Verwalter zu Abladestelle suchen.
                        if (String.IsNullOrEmpty(Leergut.EntladestellenNummer))
                        {
                            // Items without an unloading point get no administrator columns.
                            verwalterName = String.Empty;
                            verwalterNr = String.Empty;
                            verwalterArt = String.Empty;
                        }
                        else
                        {
                            // A missing kind is replaced by an empty string before escaping.
                            itemsCursor3.Open(String.Format(strSql3, SqlEscape(Leergut.EntladestellenNummer), SqlEscape(Leergut.EntladestellenArt ?? String.Empty)));
                            // Verwalter zu Artikel suchen.
                            string strSqlVerwalter = "SELECT VW_KD_NAME, VW_KD_PLZ, VW_KD_ORT, VW_KD_NR, VW_KD_ART FROM Verwalter " + String.Format("WHERE VW_KD_NR=(SELECT ARTIKEL_VERWALTER_NR FROM Artikel WHERE ARTIKEL_ID = '{0}') AND VW_KD_ART=(SELECT ARTIKEL_VERWALTER_ART FROM Artikel WHERE ARTIKEL_ID = '{0}')", SqlEscape(Leergut.strArtikelNummer));
                            // When the unloading point is found, its administrator is used first
                            // and then replaced by the article's administrator if that exists.
                            if (itemsCursor3.MoveFirst())
                            {
                                verwalterName = itemsCursor3.GetString("VERWALTERNAME") ?? String.Empty;
                                verwalterNr = itemsCursor3.GetString("LGAS_VW_NR") ?? String.Empty;
                                verwalterArt = itemsCursor3.GetString("LGAS_VW_ART") ?? String.Empty;
                                using (CDbCursorSql itemsCursor4 = new CDbCursorSql())
                                {
                                    itemsCursor4.Open(strSqlVerwalter);
                                    if (itemsCursor4.MoveFirst())
                                    {
                                        verwalterNr = itemsCursor4.GetString("VW_KD_NR") ?? String.Empty;
                                        verwalterArt = itemsCursor4.GetString("VW_KD_ART") ?? String.Empty;
                                        // Name, postal code and place are joined with a line break
                                        // for the HTML list.
                                        verwalterName = itemsCursor4.GetString("VW_KD_NAME") + "<br>" + itemsCursor4.GetString("VW_KD_PLZ") + " - " + itemsCursor4.GetString("VW_KD_ORT");
                                    }
                                }
                            }
                            else
                            {
                                // Without an unloading point row, only the article's administrator
                                // is tried.
                                using (CDbCursorSql itemsCursor5 = new CDbCursorSql())
                                {
                                    itemsCursor5.Open(strSqlVerwalter);
                                    if (itemsCursor5.MoveFirst())
                                    {
                                        verwalterNr = itemsCursor5.GetString("VW_KD_NR") ?? String.Empty;
                                        verwalterArt = itemsCursor5.GetString("VW_KD_ART") ?? String.Empty;
                                        verwalterName = itemsCursor5.GetString("VW_KD_NAME") + "<br>" + itemsCursor5.GetString("VW_KD_PLZ") + " - " + itemsCursor5.GetString("VW_KD_ORT");
                                    }
                                    else
                                    {
                                        // If neither source yields an administrator, a fixed text
                                        // is shown and number and kind keep their earlier values.
                                        verwalterName = CWKLNG.WKT_(13963);
                                    }
                                }
                            }
                        }
                    }
                    //
                    listData.Rows.Add(new object[] { Leergut.strArtikelNummer, StammdatenUebersetzung(100, Leergut.strArtikelNummer, Leergut.strArtikelName), Leergut.strArtikelName5, Leergut.iPackAnz, verwalterName, entladestelle, Leergut.Einheiten, MkEntladestelleId(Leergut.EntladestellenNummer, Leergut.EntladestellenArt, verwalterNr, verwalterArt, Leergut.strPosIDEntladen) });
                }
            }
            // The shared cursor is only closed when it was created in administrator mode.
            if (itemsCursor3 != null) itemsCursor3.Close();
            // Returned empty, with columns only, when the container has no items.
            return listData;
        }

        /// <summary>
        /// Maskiert Hochkommas für die Verwendung in einem SQL-Literal.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlEscape(string value)
        {
            // Doubles every single quote so the value stays inside the SQL literal, e.g. a'b
            // becomes a''b; null stays null.
            return (value == null) ? null : value.Replace("'", "''");
        }
        #endregion

        /// <summary>
        /// Sonderverhalten in diesem Dialog, da dieser Dialog Bestandteil des
        /// Tourendialogs ist.
        /// </summary>
        public override void OnCancel(object sender, System.EventArgs args)
        {
            // Without a continuation the page cannot report to the tour dialog, so it shows an
            // error and returns to its parent.
            if (m_ModalEvent == null)
            {
                this.ShowError(LNG.DE("Vom Tourendialog wurde die Methode {0} nicht aufgerufen!", this.GetType().Name));
                this.ReturnToParent(false);
            }
            else
            {
                // The continuation decides what happens next with the Cancel result.
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            // The page is disposed in both cases, after the result has been passed on.
            Dispose();
        }

		#region [IWkModalDlg Implementation]
		/// <summary>
		/// Routes the interface call to the inherited ReturnToParent.
		/// </summary>
		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return ReturnToParent(refreshDialog);
		}
		#endregion
		#region [IWkTabPage Implementation]
		/// <summary>
		/// Routes the interface call to the same inherited ReturnToParent.
		/// </summary>
		bool IWkTabPage.ReturnToParent(bool refreshDialog)
		{
			return ReturnToParent(refreshDialog);
		}
		#endregion
		#region [IWkBasicDialog Implementation]
		/// <summary>
		/// Routes the interface call to the inherited Dispose.
		/// </summary>
		void IWkBasicDialog.Dispose()
		{
			Dispose();
		}
		#endregion
		#region [Converter Class]
		/// <summary>
		/// Type converter for list cells that always yields the empties icon.
		/// </summary>
		private class Leergut_ToImageConverter : IWkTypeConverter
		{
			/// <summary>
			/// Graphics adapter that supplies the icon image.
			/// </summary>
			IWkGrafik grafikAdapter;
			public Leergut_ToImageConverter(IWkGrafik ga)
			{
				grafikAdapter = ga;
			}

			/// <summary>
			/// Ignores position, type and source and returns the same icon for any input.
			/// </summary>
			public object Convert(int pos, Type type, string source)
			{
				return grafikAdapter.GetImage(PrabordIcons.IDI_LEERGUT);
			}
		}
		#endregion
	}
}
