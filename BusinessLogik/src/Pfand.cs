/*
 * Two pages of the mobile UI. CPfand lists the barcodes recorded for one tour position and lets
 * the user add a barcode from a scanner text field or delete one after a confirmation. It finishes
 * the task through a modal callback or the parent tab holder. CPostEingang lists received or
 * written messages, toggles their read status and writes new messages. Neither page updates in
 * place: CPfand builds a fresh instance and swaps it into the tab holder, and CPostEingang
 * constructs a new page and disposes itself, so each rebuild reads the data again from the store.
 */
using CommonUtilities;
using Interfaces;
using JalreRio;
using PageBase;

using WkBase;

using System;
using System.Data;
using System.Text;

namespace BusinessLogik
{
	/////////////////////////////////////////////////////////////////////////
	///
	/// Pfand
	/// 
	
	public class CPfand : PrabordBasePage, IWkModalDlg, IWkTabPage, IWkBasicDialog
	{
		/// <summary>
		/// Callback set by DoModalNotBlocking. OnOk and OnCancel invoke it, and each rebuilt page
		/// gets the same one, so the caller still receives the result after any number of
		/// refreshes.
		/// </summary>
		IWkModalDlgEventHandler m_ModalEvent;

		/// <summary>
		/// When true the page only displays: no finish button, no scan listener, and clicks on the
		/// field or on list rows are ignored.
		/// </summary>
		bool m_bShowOnly = false;
		/// <summary>
		/// Tour position whose barcodes are listed, added and deleted; it is passed unchanged to
		/// every rebuilt instance.
		/// </summary>
		string m_strTourPosID = "";

		IWkGrafikElement m_ListView;
		/// <summary>
		/// Holds the rows built by InsertTable. OnClickListView indexes it by row id, and when it
		/// is empty the finish button asks before closing.
		/// </summary>
		IWkListAdapter<DataRow> m_ListAdapter;

		public static CPfand ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool showOnly, string strTourPosID)
		{
			return new CPfand(grafikAdapter, parent, showOnly, strTourPosID);
		}

		/// <summary>
		/// The constructor builds the whole layout through InitializePage, so both fields must be
		/// assigned before that call.
		/// </summary>
		public CPfand (IWkGrafik grafikAdapter, IWkBasicDialog parent, bool showOnly, string strTourPosID) : 
			base(450, grafikAdapter, parent, false)
		{
			m_bShowOnly = showOnly;
			m_strTourPosID = strTourPosID;

			InitializePage();
		}

		public string TabName { get; private set; }

		/// <summary>
		/// Only stores the callback and returns this page, so the call returns at once and the
		/// result arrives later through the handler.
		/// </summary>
		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		public override void	InitializePage()
		{
			EnableBackButtonWithoutMessage();

			TabName = JalreRio.LNG.DE (CWKLNG.WKT_(73710));
			// A non-zero setting switches the tab name and the label in front of the field to the
			// alternate texts; zero keeps the defaults.
			int PrabordScanAllGoodsFirst = WkSessionData.Instance.INI_Ablauf.GetInt (CWKLNG.NOWKT("LademittelLeergut"), CWKLNG.NOWKT("BarcodeAufnehmen"), 0);
			if (PrabordScanAllGoodsFirst != 0) {
				TabName = JalreRio.LNG.DE (CWKLNG.WKT_(9545));
			}
			SetTitel (TabName);
			AddMenueBarItem (PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, JalreRio.LNG.DE (CWKLNG.WKT_(37769)), new System.EventHandler (this.ReturnToParentOnClick)); 
			AddMenueBarSpace (0.2, 0.1);

			// In show-only mode a filler takes the place of the finish button and header.
			if (!m_bShowOnly) {
				AddTopButton (JalreRio.LNG.DE (CWKLNG.WKT_(9766)), new JalreRio.WkEventHandler (DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe), true);
				SetHeader ();
			} else {
				AddFiller (this.AutoID, CMDEPage.PlaceNotSpecified, 1);
			}

			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

			if (PrabordScanAllGoodsFirst == 0) {
				AddLabel (AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, CWKLNG.WKT_(74250) + CWKLNG.COLONBL, NullWkEventHandler);
			} else {
				AddLabel (AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, CWKLNG.WKT_(9545) + CWKLNG.COLONBL, NullWkEventHandler);
			}

            WkElementProperties Eprops = EditTextProps(1);
            Eprops.SetInputType(m_GrafikAdapter.GetKbdInputType (m_GrafikAdapter.KbdInputType.ClassText));

            // The scanner field takes focus at once. A click on it runs OnProcessClick, which
            // stores the typed text as a barcode.
            AddScannerTextField(CWKLNG.NOWKT("IDC_TALLONNR"), LocateRightOfPreviousElement, Eprops, true, MobileMain.GetOsAdapter().GetScannerHandler(), OnOk).DoFocus();
			IWkGrafikElement talonNrElement = this.GetElement (CWKLNG.NOWKT("IDC_TALLONNR"));

			((IWkEventClick)talonNrElement).AddClick (OnProcessClick);
			// Gaining focus shows the soft keyboard and losing it hides the keyboard; both
			// handlers return quietly if the adapter or its keyboard manager is missing.
			talonNrElement.SetOnFocus((s1, r1) =>
			{
                if (m_GrafikAdapter == null || m_GrafikAdapter.GetKbdManager() == null) return;
                m_GrafikAdapter.GetKbdManager().ShowSoftKbd();
			},
			(s2, r2) =>
			{
                if (m_GrafikAdapter == null || m_GrafikAdapter.GetKbdManager() == null) return;
			    m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			});

			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			AddFiller (AutoID, BelowPreviousElement, 1);

			WkDataTable dataTable = InsertTable ();
			// The list is keyed by the id column, whose values are row positions from InsertTable;
			// OnClickListView reads that key back from the row tag.
			m_ListAdapter = CreateDataRowList (dataTable, OnClickListView, new String[ ] { CWKLNG.NOWKT("VEBEWEG_BARCODES_ID") }, null);

			m_ListView = AddListView<DataRow> (CWKLNG.NOWKT("listview1"), Place_at(Locate.Below, PreviousElement), WkElementProperties.CreateSize(1.0), new WkElementContent(CWKLNG.NOWKT("Tabellenkopf")), m_ListAdapter);

			ResumePageLayout (RootElement);
            // Hides the keyboard even though the field was focused above, so the keyboard is
            // hidden once layout is finished.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
		}

		// Will be called by WkModalDlgHandler after removing the page
		public void OnUnselectTabpage()
		{
			// Pairs with OnSelectTabpage, so the scan listener exists only while this tab is
			// selected.
			RemoveScanListener ();
		}

		// Wird von WkTabHolderPage aufgerufen
		public void OnSelectTabpage()
		{
			// Redraws the list each time the tab is selected. In show-only mode it stops there,
			// without focusing the field or listening for scans.
			if (m_ListView != null) {
				m_ListView.InvalidateThis ();
			}
			if (m_bShowOnly)
				return;
			GetElement (CWKLNG.NOWKT ("IDC_TALLONNR")).DoFocus ();

			AddScanListener (DefaultOnProcessBarcode);
		}

		// Wenn diese Seite in einer TabPageHolder-Seite initialisiert wird, dann soll der
		// aktuelle TabHolder nur angezeigt werden (SelectThis)
		public WkBasicDialog SelectThis ()
		{
			// Refreshes by replacement: a fresh page with the same arguments and callback is built
			// and put into the tab holder in this page's place. Outside a tab holder nothing is
			// rebuilt and this page is returned unchanged.
			if (m_Parent is IWkIsTabHolderPage) {
				IWkModalDlgEventHandler modalEvent = m_ModalEvent;
				CPfand newpage = new CPfand (m_Parent.m_GrafikAdapter, m_Parent, m_bShowOnly, m_strTourPosID);
				newpage.DoModalNotBlocking (modalEvent);
				((IWkIsTabHolderPage)m_Parent).Tabholder.Select (this, newpage);
				return newpage;
			} else {
				return this;
			}
		}

		public void	RecreateTabActionBar()
		{
			// Same replacement as SelectThis, but the new page is not returned.
			if (m_Parent is IWkIsTabHolderPage) {
				CPfand newpage = new CPfand (m_GrafikAdapter, m_Parent, m_bShowOnly, m_strTourPosID);
				newpage.DoModalNotBlocking (m_ModalEvent);
				((IWkIsTabHolderPage)m_Parent).Tabholder.Select (this, newpage);
			}
		}

		/// <summary>
		/// Empty override, so the base class's action bar setup does not run for this page.
		/// </summary>
		public override void SetActionBar(string dlgtitel)
		{
		}

		/////////////////////////////////////////////////////////////////////////
		///
		/// private
		///

		private WkDataTable InsertTable( ) 
		{
			WkDataTable table = new WkDataTable();
			table.Columns.Add(CWKLNG.NOWKT("VEBEWEG_BARCODES_ID"), typeof(int));
			table.Columns.Add(CWKLNG.NOWKT("VEBEWEG_BARCODES_BARCODE"), typeof(string));

			String strVEID = "";
			// Loads all movement records of the current tour and this position with an empty VE
			// id. A null result yields an empty table that has only its two columns.
			TOURVE_BEWEGUNGS_DATEN[] ary1 = CTourBewegungsDaten.Instance.GET_TourVEDaten(CBcSetup.Instance.m_strTourID, m_strTourPosID, strVEID);
			if (ary1 == null)
				return table;
			// The id is a running count across all records, so it equals the row position. For
			// example, records with two and one barcodes give ids 0, 1 and 2. OnClickListView
			// relies on this to index m_ListAdapter.
			int iCounter = 0;
			foreach (TOURVE_BEWEGUNGS_DATEN VEData in ary1) 
			{
				for (int i = 0; i < VEData.m_aTourVEBarcodes.Count; i++) {
					TOURVE_SCANBARCODE BarcodeScanned = VEData.m_aTourVEBarcodes[i];
					table.Rows.Add (new object[] { iCounter, BarcodeScanned.strBarcode });
					iCounter++;
				}
			}
			return table;
		}

		public void	OnClickListView(Object sender, EventArgs args)
		{
			// Read-only pages ignore row clicks.
			if (m_bShowOnly)
				return; // nur lesen

			if (sender is IWkHasTag) {
				Object tag = ((IWkHasTag)sender).GetTag ();
				if (tag != null) {
					// The tag holds the row's key values; the first is the id column, which is
					// also the row index.
					string strHolderMessage = ((IWkHolder<string[]>)tag).Value [0]; // also nur Index
					DataRow currentRow = m_ListAdapter [WkUtil.ToInt (strHolderMessage)];
					string barcodeGescannt = WkUtil.ToString (currentRow [CWKLNG.NOWKT("VEBEWEG_BARCODES_BARCODE")]);
					// Asks before deleting. On yes the barcode is removed by its text, not by its
					// row id, and the page is rebuilt from the store; the no branch does nothing.
					ShowQuestion (string.Format(CWKLNG.WKT_(74222), barcodeGescannt),
						(s1, r1) =>
						{
							string strVEID = "";
							CTourBewegungsDaten.Instance.DeleteBarcode(CBcSetup.Instance.m_strTourID, m_strTourPosID, strVEID, barcodeGescannt);
							RefreshDialog ();
						},
						(s2, r2) =>
						{
						});
				}
			}
		}

		/// <summary>
		/// With barcodes present, finishing goes straight to OnOk. With none, three configured
		/// company values finish at once and all others ask first; on both paths an empty movement
		/// record is inserted when none exists, so a record for the position is there before OnOk.
		/// </summary>
		private void	DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe( Object sender, EventArgs args ) 
		{
			if (m_ListAdapter == null || m_ListAdapter.Count == 0) {
				String strVEID = "";
				m_GrafikAdapter.GetKbdManager().HideSoftKbd();
				// The company setting is read again for each of the three comparisons.
				if ((WkSessionData.Instance.INI_Ablauf.GetString (CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO")) || 
					(WkSessionData.Instance.INI_Ablauf.GetString (CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR")) ||
					(WkSessionData.Instance.INI_Ablauf.GetString (CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA"))){
					// A negative id is taken to mean that the position has no record yet.
					if (CTourBewegungsDaten.Instance.GetTourVEBewegungsDatenID(CBcSetup.Instance.m_strTourID, m_strTourPosID, strVEID) < 0) {
						CTourBewegungsDaten.Instance.INSERT_LeerenTourVEDatensatz(CBcSetup.Instance.m_strTourID, m_strTourPosID, strVEID);
					}
					OnOk (sender, args);

				} else {
					string message;
					// The same setting as in InitializePage picks which confirmation text is
					// shown.
					int PrabordScanAllGoodsFirst = WkSessionData.Instance.INI_Ablauf.GetInt (CWKLNG.NOWKT("LademittelLeergut"), CWKLNG.NOWKT("BarcodeAufnehmen"), 0);
					if (PrabordScanAllGoodsFirst != 0) {
						message = JalreRio.LNG.DE (CWKLNG.WKT_(86132));
					} else {
						message = JalreRio.LNG.DE(CWKLNG.WKT_(73713));
					}
					ShowQuestion (message,
						(s1, r1) =>
						{
							if (CTourBewegungsDaten.Instance.GetTourVEBewegungsDatenID(CBcSetup.Instance.m_strTourID, m_strTourPosID, strVEID) < 0) {
								CTourBewegungsDaten.Instance.INSERT_LeerenTourVEDatensatz(CBcSetup.Instance.m_strTourID, m_strTourPosID, strVEID);
							}
							OnOk (sender, args);
						},
						(s2, r2) =>
						{
						});
				}
			} else {
				OnOk (sender, args);
			}
		}
	
		/// <summary>
		/// Inside a tab holder the holder is asked to refresh for this page and the callback is not
		/// invoked. Otherwise the callback receives Ok; without a callback an error naming the
		/// class is shown before returning to the parent.
		/// </summary>
		private void OnOk(Object sender, EventArgs args ) 
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			
			if (m_Parent != null && m_Parent is IWkIsTabHolderPage) {
				((IWkIsTabHolderPage)m_Parent).RefreshTabhholder (this);
			} else if (m_ModalEvent == null) {
				ShowError (JalreRio.LNG.DE (CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent (false);
			} else {
				m_ModalEvent.Invoke (this, WkModalDlgResult.Ok);
			}
		}

		private void OnProcessClick(Object sender, EventArgs args)
		{
			// Ignored in show-only mode. Otherwise the keyboard is hidden before the barcode is
			// taken from the field.
			if (m_bShowOnly)
				return;
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			OnAddBarcode (sender, args);
		}

		/// <summary>
		/// Reads the field text and ignores null, empty or blank input. The trimmed text, for
		/// example "123" from "  123 ", is passed through WkBarcode.ProcessInput with the two
		/// bracket arguments, and a null or empty result keeps the trimmed text.
		/// </summary>
		public void	OnAddBarcode(Object sender, EventArgs args )
		{
			IWkGrafikElement elem = GetElement (CWKLNG.NOWKT("IDC_TALLONNR"));
			string barcode = ((IWkHasText) elem).Text;
			if (string.IsNullOrEmpty (barcode)) {
				return;
			}
			barcode = barcode.Trim ();
			if (barcode.Length == 0) {
				return;
			}
			string barc = WkBarcode.ProcessInput (barcode, "]", "[");
	        if (!string.IsNullOrEmpty(barc)) {
	            barcode = barc;
	        }

			// Barcode darf nicht 2x erfasst werden. Daher nachsehen, ob schon existiert
			String strVEID = "";
			// The duplicate check is called with the tour id and an empty position argument. When
			// it finds the barcode, the error callback clears the field and nothing is stored.
			if (CTourBewegungsDaten.Instance.ExistsVeBewegBarcodesID(CBcSetup.Instance.m_strTourID, "", strVEID, barcode)) {
				// Barcode existiert schon !!!
				ShowError (string.Format(CWKLNG.WKT_(73765), barcode),
					(s, r) => { m_GrafikAdapter.UpdateText (elem, ""); } );
				return;
			}

			// For one configured company value the barcode may contain only the digits 0 to 9;
			// otherwise the field is cleared after the error.
			if ((WkSessionData.Instance.INI_Ablauf.GetString (CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR"))) {
				if (!StringUtils.StringIsValid (barcode, "0123456789")) {
					// Barcode darf nur aus Ziffern bestehen !!!
					ShowError (string.Format(CWKLNG.WKT_(85308), barcode),
						(s, r) => { m_GrafikAdapter.UpdateText (elem, ""); } );
					return;
				}
			}

			String strKundenID = "";
			String strTourVeID = "";
			// The barcode is stored with status, kind and count all set to 1 and with empty
			// customer, VE and order fields.
			int iScanStatus = 1;
			int iScanArt = 1;
			int iAnzahl = 1;
			String strBestellNr = "";

			CTourBewegungsDaten.Instance.SetBarcode(CBcSetup.Instance.m_strTourID, m_strTourPosID, strVEID, strKundenID, strTourVeID, barcode, iScanStatus, iScanArt, iAnzahl, strBestellNr);

			// Rebuilds the page so the list shows the new row; inside a tab holder this creates a
			// fresh page with a new field.
			RefreshDialog ();
		}

		public override void RefreshDialog()
		{
			// The cast holds because SelectThis returns either this page or a new CPfand; copying
			// the callback repeats what SelectThis already wired.
			CPfand newpage = (CPfand)SelectThis ();
			newpage.m_ModalEvent = m_ModalEvent;
		}

		public override void OnCancel(Object sender, EventArgs args )
		{
			// Without a callback an error naming the class is shown and the page returns to its
			// parent; otherwise the callback receives Cancel.
			if (m_ModalEvent == null) {
				ShowError (JalreRio.LNG.DE (CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent (false);
			} else {
				m_ModalEvent.Invoke (this, WkModalDlgResult.Cancel);
			}
		}

		#region -------------------- IWkModalDlg -----------------------------

		/// <summary>
		/// Both ReturnToParent interface versions forward to the base method, so callers through
		/// either interface get the same behaviour.
		/// </summary>
		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return ReturnToParent (refreshDialog);
		}

		#endregion ------------------- IWkModalDlg -----------------------------

		#region -------------------- IWkTabPage -----------------------------

		bool IWkTabPage.ReturnToParent(bool refreshDialog)
		{
			return ReturnToParent (refreshDialog);
		}

		#endregion ------------------- IWkTabPage -----------------------------

		#region -------------------- IWkBasicDialog -----------------------------

		/// <summary>
		/// Forwards to the page's own Dispose.
		/// </summary>
		void IWkBasicDialog.Dispose()
		{
			Dispose ();
		}

		#endregion ------------------- IWkBasicDialog -----------------------------
	}


	/////////////////////////////////////////////////////////////////////////
	///
	/// CPostEingang
	/// 

	public class CPostEingang : PrabordBasePage
	{
		/// <summary>
		/// Received view only: true lists every message, false only unread ones.
		/// </summary>
		private bool m_bAlle = false;
		/// <summary>
		/// When true the sent messages are listed instead, and m_bAlle is not read.
		/// </summary>
		private bool m_bGesendeteNA = false;
		public static CPostEingang ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, bool bAlle, bool bGesendeteNA)
		{
			return new CPostEingang (grafikAdapter, parent, bAlle, bGesendeteNA);
		}
		/// <summary>
		/// As in CPfand, the constructor calls InitializePage, so the flags are set first;
		/// RefreshDialog relies on this to rebuild the page with the current flags.
		/// </summary>
		public CPostEingang (IWkGrafik grafikAdapter, IWkBasicDialog parent, bool bAlle, bool bGesendeteNA) : 
			base(600, grafikAdapter, parent, true)
		{
			m_bAlle = bAlle;
			m_bGesendeteNA = bGesendeteNA;
			InitializePage();
		}

		/// <summary>
		/// One chooser per received message (PEID_ plus its original id, read back by
		/// OnClickChooser) or, for the sent view, per written message; the menu switches the
		/// view and the top button writes a new message.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();

			SetTitel(LNG.DE(CWKLNG.WKT_(73716)));

			AddTopButton(LNG.DE(CWKLNG.WKT_(73716)), new WkEventHandler(OnNachrichtSchreiben), true);
			SetHeader();

			AddMenueBarItem(PrabordIcons.IDI_MAIL_NEW, VISIBLE, CWKLNG.NOWKT("OnRefreshNew"), new EventHandler(OnRefreshNew));
			AddMenueBarItem(PrabordIcons.IDI_MAIL, VISIBLE, CWKLNG.NOWKT("OnRefreshAll"), new EventHandler(OnRefreshAll));
			AddMenueBarItem(PrabordIcons.IDI_MAIL_WRITE, VISIBLE, CWKLNG.NOWKT("OnRefreshGeschriebeneNachrichten"), new EventHandler(OnRefreshGeschriebeneNachrichten));
			AddMenueBarItem(PrabordIcons.IDI_REFRESH, VISIBLE, CWKLNG.NOWKT("OnRefresh"), new EventHandler(OnRefresh));

			Converter = new PE_ToImageConverter(m_GrafikAdapter);
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			if (m_bGesendeteNA)
				InsertListGesendet();
			else
				InsertListEmpfangen(m_bAlle);

			ResumePageLayout(RootElement);
		}

		/// <summary>
		/// Menu handlers only change the view flags and rebuild; this one shows unread received
		/// messages, OnRefreshAll every received one.
		/// </summary>
		public void OnRefreshNew( Object sender, EventArgs args )
		{
			m_bAlle = false ;
			m_bGesendeteNA = false ;
		    RefreshDialog() ;
		}

		public void OnRefreshAll( Object sender, EventArgs args )
		{
			m_bAlle = true ;
			m_bGesendeteNA = false ;
		    RefreshDialog() ;
		}

		public void OnRefreshGeschriebeneNachrichten( Object sender, EventArgs args )
		{
			// Only the sent flag changes; m_bAlle keeps its value but is not read while this view
			// is shown.
			m_bGesendeteNA = true ;
		    RefreshDialog() ;
		}

		public void OnNachrichtSchreiben( Object sender, EventArgs args )
		{
			String strCaption = CWKLNG.WKT_(73716);
			// Opens a text input dialog. On Cancel old messages are cleaned up and the dialog
			// returns with a refresh. On OK the text is inserted into the outbox and written as a
			// type 300 record before the same cleanup; any other status does nothing.
			CTextEingabe.ShowDialog(m_GrafikAdapter, this, strCaption, "", 20).DoModalNotBlocking(
				(s, r) => {
					if (r.Status == WkModalDlgResult.CANCEL) {
						TourenUtils.DeleteAlteNachrichten();
						s.ReturnToParent (true);
					} else {
						CTextEingabe dlg = (CTextEingabe)s;
			            if (r.Status == WkModalDlgResult.OK) {
							String s300 = dlg.m_strText;

							PrabordDB.Instance.m_Nachrichtenverarbeitung.InsertPostausgang(s300);
							PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart300(s300);

							TourenUtils.DeleteAlteNachrichten();
							s.ReturnToParent (true);
						}
					}
				});
		}

		public void OnRefresh( Object sender, EventArgs args ) 
		{
		    RefreshDialog() ;
		}

		public override void RefreshDialog() 
		{
			// The new page builds itself in its constructor with the current flags, after which
			// this instance is disposed.
			CPostEingang pagenew = new CPostEingang(m_Parent.m_GrafikAdapter, m_Parent, m_bAlle, m_bGesendeteNA) ;
			Dispose();
		}

		private void AddMailItemEingang(NA_EINGANG_DATA pData)
		{
			string s = pData.odtEmpfangszeit.ToString (CWKLNG.NOWKT("dd.MM.yyyy HH:mm"));
			// The entry name is the prefix plus the original id, and the read flag picks the icon
			// through the converter.
			AddChooser (orgPEIDPrefix + pData.iOrgPEID.ToString(), BelowPreviousElement, (IWkImage) Converter.Convert (0, null, pData.iGelesen.ToString()), pData.strText, s, new WkEventHandler (OnClickChooser), WkChooserStyle.CheckStyle);
		}
		private void AddMailItemAusgang(NA_AUSGANG_DATA pData)
		{
			string s = pData.odtErstellzeit.ToString (CWKLNG.NOWKT("dd.MM.yyyy HH:mm"));
			AddChooser (orgPAIDPrefix + pData.iPAID.ToString(), BelowPreviousElement, (IWkImage) Converter.Convert (0, null, pData.iGesendet.ToString()), pData.strText, s, new WkEventHandler (OnClickChooser), WkChooserStyle.CheckStyle);
		}

		private PE_ToImageConverter Converter ;
		private int	InsertListEmpfangen(bool bAlle)
		{
			CDbCursorSql pSet = new CDbCursorSql();
			if (bAlle)
			{
				// Sorting by original id and then by part id puts the parts of one message next to
				// each other, in order.
				pSet.Open(PrabordDB.CWKLNG.NOWKT ("SELECT * FROM Posteingang ORDER BY PE_ORGID DESC, PE_ID ASC"));
			}
			else
			{
				pSet.Open(PrabordDB.CWKLNG.NOWKT ("SELECT * FROM Posteingang WHERE PE_KZ_GELESEN=0 ORDER BY PE_ORGID DESC, PE_ID ASC"));
			}
			
		    int iZaehler = 0 ;
			// An empty result returns 0 without adding any entry.
			if (!pSet.MoveFirst()) {
				return 0 ;
			}
			
			NA_EINGANG_DATA pData = null ;
			do {
				int iPEID = pSet.GetInt(PrabordDB.CWKLNG.NOWKT ("PE_ID")) ;
				COleDateTime odtEmpfangszeit = pSet.GetDateTime(PrabordDB.CWKLNG.NOWKT ("PE_EMPFANGSZEIT")) ;
				int iGelesen = pSet.GetInt(PrabordDB.CWKLNG.NOWKT ("PE_KZ_GELESEN")) ;
				String strText = pSet.GetString(PrabordDB.CWKLNG.NOWKT ("PE_TEXT")) ;
				long iOrgPEID = pSet.GetLong(PrabordDB.CWKLNG.NOWKT ("PE_ORGID")) ;
				strText = WkUtil.DecodeString(strText) ;

				NA_EINGANG_DATA pNewData = new NA_EINGANG_DATA(strText) ;
	            pNewData.iPEID = iPEID ;
				pNewData.odtEmpfangszeit = odtEmpfangszeit ;
				pNewData.iGelesen = iGelesen ;
				pNewData.iOrgPEID = iOrgPEID ;
				// Consecutive rows with the same original id are joined into one entry; continue
				// jumps to the MoveNext test, so joined rows are not counted. Example: original 7
				// with parts 3 and 4, then original 5 with part 1, gives two entries, the first
				// holding both texts, and returns 2.
				if (pData != null) {
					if (pData.iOrgPEID == pNewData.iOrgPEID) {
						pData.strText += strText ;
						continue ;
					} else {
						// Adding lags one row: an entry is added only once the next original id
						// appears, so its text is complete. Its date and read flag come from its
						// first part, and the last entry is added after the loop.
						AddMailItemEingang(pData) ;
						pData = pNewData ;
					}
				} else {
					pData = pNewData ;
				}
				iZaehler++ ;
			} while (pSet.MoveNext());

			AddMailItemEingang(pData) ;
			return iZaehler ;
		}

		private int	InsertListGesendet()
		{
			CDbCursorSql pSet = new CDbCursorSql();
			pSet.Open(PrabordDB.CWKLNG.NOWKT ("SELECT * FROM Postausgang ORDER BY PA_ERSTELLZEIT DESC"));
			
		    int iZaehler = 0 ;
			if (!pSet.MoveFirst()) {
				return 0 ;
			}

			NA_AUSGANG_DATA pData = null ;
			do {
				int iPAID = pSet.GetInt(PrabordDB.CWKLNG.NOWKT ("PA_ID")) ;
				COleDateTime odtErstellzeit = pSet.GetDateTime(PrabordDB.CWKLNG.NOWKT ("PA_ERSTELLZEIT")) ;
				int iGesendet = pSet.GetInt(PrabordDB.CWKLNG.NOWKT ("PA_KZ_GESENDET")) ;
				NA_AUSGANG_DATA pNewData = new NA_AUSGANG_DATA(WkUtil.DecodeString(pSet.GetString(PrabordDB.CWKLNG.NOWKT ("PA_TEXT")))) ;
	            pNewData.iPAID = iPAID ;
				pNewData.odtErstellzeit = odtErstellzeit ;
				pNewData.iGesendet = iGesendet ;
				// One entry per row, newest first. The one-row lag mirrors InsertListEmpfangen but
				// merges nothing here, so the return value is the row count.
				if (pData != null) {
					AddMailItemAusgang(pData) ;
					pData = pNewData ;
				} else {
					pData = pNewData ;
				}
				iZaehler++ ;
			} while (pSet.MoveNext());

			AddMailItemAusgang(pData) ;
			return iZaehler ;
		}

		/// <summary>
		/// The prefixes keep entry names distinct across both lists; OnClickChooser uses them to
		/// tell the lists apart and strips the incoming prefix to get the id.
		/// </summary>
		private static readonly string orgPEIDPrefix = CWKLNG.NOWKT ("PEID_");
		private static readonly string orgPAIDPrefix = CWKLNG.NOWKT ("PAID_");
		/// <summary>
		/// Original id of the last clicked incoming message.
		/// </summary>
		private long selected_OrgPEID = 0;

		public override void OnCancel( Object sender, EventArgs args )
		{
				// Leaving the page cleans up old messages and returns with a refresh of the
				// parent.
				TourenUtils.DeleteAlteNachrichten();
				ReturnToParent (true);
		}
		private void OnClickChooser( Object sender, EventArgs args ) 
		{
			IWkGrafikElement elem = (IWkGrafikElement) sender;
			// The element name is the prefix plus the id, so stripping the prefix length yields
			// the id. Outgoing entries use orgPAIDPrefix and are not incoming messages, so a click
			// on one of those changes no read status.
			if (elem.Name.StartsWith(orgPAIDPrefix))
				return;
			selected_OrgPEID = WkUtil.ToLong(elem.Name.Substring(orgPEIDPrefix.Length)) ;

			// Each click toggles the read status. Only marking as read with a positive id writes a
			// type 310 record, with the id padded to 20 digits (42 becomes 00000000000000000042);
			// marking as unread writes nothing.
			if (TourenUtils.NachrichtIstGelesen(selected_OrgPEID)) {
				TourenUtils.UpdatePEStatusGelesen (selected_OrgPEID, false);
			} else {
				TourenUtils.UpdatePEStatusGelesen (selected_OrgPEID, true);
				if (selected_OrgPEID > 0) {
					String s310 = String.Format (CWKLNG.NOWKT("{0:00000000000000000000}"), selected_OrgPEID);
					COleDateTime odt = COleDateTime.Current ();
					PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart310 (s310, odt);
				}
			}

			// Rebuilds the page so the icon shows the new status.
			RefreshDialog();
		}

		/// <summary>
		/// Maps a flag given as text to a check icon: null, empty or "0" gives the empty box, "1"
		/// the crossed box, and any other value a fallback image. pos and type are ignored.
		/// </summary>
		public class PE_ToImageConverter : IWkTypeConverter
		{
			IWkGrafik grafikAdapter = null ;
		
			public PE_ToImageConverter (IWkGrafik ga)
			{
				this.grafikAdapter = ga ;
			}

			public Object Convert(int pos, Type type, String source) 
			{
				if (String.IsNullOrEmpty(source)) {
					return grafikAdapter.GetImage(PrabordIcons.IDI_LISTEN_CHECK_LEER) ;
				}
				if (source == CWKLNG.NOWKT("0")) {
					return grafikAdapter.GetImage(PrabordIcons.IDI_LISTEN_CHECK_LEER) ;
				}
				if (source == CWKLNG.NOWKT("1")) {
					return grafikAdapter.GetImage(PrabordIcons.IDI_LISTEN_CHECK_KREUZ) ;
				}
				else {
					return grafikAdapter.GetImage(CWKLNG.NOWKT("unknown.png")) ;
				}
			}
		}
	}
}
