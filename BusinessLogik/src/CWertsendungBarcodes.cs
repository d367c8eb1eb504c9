/*
 * Lets the user add and remove barcodes for one stop's valuables shipment, stored through
 * CTourBewegungsDaten under the area WERTSENDUNG. The constructor reads the tour position from
 * CBcSetup and keeps the stop ID it was given. It then builds the page, reading the list from the
 * stored movement data. Adding (a click on the barcode field) and deleting (a list tap plus a
 * question) both write to the store and then call RefreshDialog, which builds a fresh instance and
 * hands it the same modal callback. OK either refreshes a tab-holding parent or reports to the
 * callback set through DoModalNotBlocking.
 */
using System;
using Interfaces;
using PageBase;
using System.Data;
using JalreRio;

namespace BusinessLogik
{
	public class CWertsendungBarcodes : ObdemexBasePage, Interfaces.IWkModalDlg
	{
		/// <summary>
		/// Area key used for every read, existence check, write and delete this page makes through
		/// CTourBewegungsDaten.
		/// </summary>
		public static readonly string OEPAG_WERTSENDUNG = "WERTSENDUNG";
		/// <summary>
		/// Set by DoModalNotBlocking and null until then; OnOk and OnCancel show an error and
		/// return to the parent while it is still null, and RefreshDialog copies it into the
		/// replacement page.
		/// </summary>
		private Interfaces.IWkModalDlgEventHandler m_ModalEvent = null;
		/// <summary>
		/// Tour position read from CBcSetup at construction; passed as the position when reading,
		/// adding and deleting barcodes.
		/// </summary>
		private string m_strTourPosID;
		/// <summary>
		/// Stop chosen by the caller: it selects the customer shown at the top, is the last
		/// argument of the list query and is the LS value when a barcode is added.
		/// </summary>
		private string m_strLSTourPosID;
		private Interfaces.IWkGrafikElement m_ListView = null;
		private Interfaces.IWkListAdapter<DataRow> m_ListAdapter = null;

		/// <summary>
		/// Builds and lays out the page at once; callers chain DoModalNotBlocking on the result to
		/// receive OK or cancel.
		/// </summary>
		public static CWertsendungBarcodes ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strLSPosID)
        {
			return new CWertsendungBarcodes(grafikAdapter, parent, strLSPosID);
        }

		public CWertsendungBarcodes(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strLSPosID)
			: base(0, grafikAdapter, parent, false)
		{
			m_strTourPosID = CBcSetup.Instance.m_strTourPosID;
			m_strLSTourPosID = strLSPosID;

			// InitializePage reads both IDs for the customer line and the list query, so they must
			// be set before this call.
			InitializePage();
		}

		/// <summary>
		/// Stores the callback and returns this page without waiting, so it can be chained on
		/// ShowDialog.
		/// </summary>
		public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();

            SetTitel(JalreRio.LNG.DE(97668)/* "Barcodes bearbeiten" */);
			AddMenueBarItem(ObdemexIcons.IDI_CANCEL, CMDEPage.VISIBLE, JalreRio.LNG.DE(37769)/* MenueItemStr.CANCEL */, base.ReturnToParentOnClick);
			AddMenueBarSpace(0.2, 0.1);

            // TitleBar Mitte ist unbelegt

            AddTopButton(JalreRio.LNG.DE(9766) , new WkEventHandler(OnOk), true);

            // Weiter, Menue und Logo
            SetHeader();

			AddFiller(this.AutoID, this.BelowPreviousElement, 1);

			DB_KUNDEN_DATEN data = new DB_KUNDEN_DATEN();
			TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, m_strLSTourPosID, data);

			// Header line: customer number, country and first name joined by CWKLNG.BL, with the
			// second name appended after CWKLNG.SLASH only when it is not null or empty.
			string strKundennummer = data.strKdNr + global::CWKLNG.BL + data.strLand + global::CWKLNG.BL + data.strName1;
			if (!string.IsNullOrEmpty(data.strName2))
				strKundennummer += global::CWKLNG.SLASH + data.strName2;

			AddLabel(this.AutoID, this.BelowPreviousElement, CMDEPage.Size_WrapContent, strKundennummer, NullWkEventHandler);
			AddLine(this.AutoID, this.BelowPreviousElement, NullWkEventHandler); // Trennlinie

			AddLabel(this.AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, JalreRio.LNG.DE(97669)+global::CWKLNG.COLONBL/* "Barcode" */, NullWkEventHandler);
			Interfaces.WkElementProperties props = EditTextProps(1);
			props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassText));
			// The scanner field's own handler is OnOk; adding the typed barcode happens through
			// the click handler OnProcessClick attached just below.
			AddScannerTextField("IDC_BARCODE", this.LocateRightOfPreviousElement, props, true, MobileMain.GetOsAdapter().GetScannerHandler(), OnOk)
			   .DoFocus(0);
			
			var barcode = GetElement("IDC_BARCODE");
			((Interfaces.IWkEventClick)barcode).AddClick(OnProcessClick);

			// Shows the soft keyboard while the barcode field has focus and hides it when focus
			// leaves; the null-conditional calls skip this when there is no adapter or keyboard
			// manager.
			barcode.SetOnFocus((s1, r1) => { m_GrafikAdapter?.GetKbdManager()?.ShowSoftKbd(); }, 
							   (s2, r2) => { m_GrafikAdapter?.GetKbdManager()?.HideSoftKbd(); });

			AddLine(this.AutoID, this.BelowPreviousElement, NullWkEventHandler); // Trennlinie
			AddFiller(this.AutoID, this.BelowPreviousElement, 1);

			// The list holds the barcodes read at build time; its key column VEBEWEG_BARCODES_ID
			// is what OnClickListView gets back from the row's tag.
			var mockTable = InsertTable();
			m_ListAdapter = base.CreateDataRowList(mockTable, OnClickListView,
												   new string[] {
												   "VEBEWEG_BARCODES_ID"
				}, null);

			m_ListView = AddListView("listview1", Place_at(Locate.Below, PreviousElement), Interfaces.WkElementProperties.CreateSize(1.0),
				new Interfaces.WkElementContent("Tabellenkopf"), m_ListAdapter);

			ResumePageLayout(RootElement);
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();// Keyboard ausblenden
		}

		/// <summary>
		/// Builds a two-column table of the barcodes of every unit returned for this tour,
		/// position, area and stop. If that result is null, the table comes back empty.
		/// </summary>
		private JalreRio.WkDataTable InsertTable()
		{
			var table = new JalreRio.WkDataTable();
			table.Columns.Add("VEBEWEG_BARCODES_ID", typeof(int));
			table.Columns.Add("VEBEWEG_BARCODES_BARCODE", typeof(string));

			var aVEs = CTourBewegungsDaten.Instance.GET_TourVEDaten(CBcSetup.Instance.m_strTourID, m_strTourPosID, OEPAG_WERTSENDUNG, m_strLSTourPosID);
			if (aVEs == null)
			{
				// Keine Entladung gescannt
				return table;
			}

			// Rows are numbered across all units, e.g. two units with 2 and 1 barcodes give IDs 0,
			// 1, 2; OnClickListView hands this ID to the list adapter's indexer.
			int i = 0;
			foreach (TOURVE_BEWEGUNGS_DATEN ve in aVEs)
			{
				foreach (TOURVE_SCANBARCODE barcode in ve.m_aTourVEBarcodes)
				{
					DataRow row = table.Rows.Add(i++, barcode.strBarcode);
				}
			}
			return table;
		}

		/// <summary>
		/// Ignores senders without a tag. Otherwise it reads the ID from the first key column,
		/// fetches the row and asks before deleting its barcode. Yes deletes it with this page's
		/// tour position and area and rebuilds the page; no does nothing.
		/// </summary>
		public void OnClickListView(System.Object sender, System.EventArgs args)
		{
			if (!(sender is Interfaces.IWkHasTag))
				return;
			object tag = ((Interfaces.IWkHasTag)sender).GetTag();
			if (tag == null)
				return;

			string strId = ((Interfaces.IWkHolder<string[]>)tag).Value[0];
			DataRow row = m_ListAdapter[WkUtil.ToInt(strId)];
			var strBarcode = WkUtil.ToString(row["VEBEWEG_BARCODES_BARCODE"]);

			base.ShowQuestion(string.Format(JalreRio.LNG.DE(97670), strBarcode),
							  (s1, r1) => { string pos = OEPAG_WERTSENDUNG; CTourBewegungsDaten.Instance.DeleteBarcode(CBcSetup.Instance.m_strTourID, m_strTourPosID, pos, strBarcode); this.RefreshDialog(); },
							  (s2, r2) => { return; });
		}

		/// <summary>
		/// Hides the keyboard, then asks a tab-holding parent to refresh; for any other parent it
		/// reports OK to the callback, or without one shows an error and returns to the parent.
		/// </summary>
		private void OnOk(object sender, System.EventArgs args)
		{
			m_GrafikAdapter.GetKbdManager()?.HideSoftKbd();

			if(m_Parent != null && m_Parent is Interfaces.IWkIsTabHolderPage)
			{
				((Interfaces.IWkIsTabHolderPage)m_Parent).RefreshTabhholder(this);
            }
			else
			{
				if (m_ModalEvent == null)
				{
					// Fehlerbehandlung
					ShowError(JalreRio.LNG.DE(74182, new[] { GetType().Name }))/* "Keine Rückmeldung im {0}"*/;
					ReturnToParent(false);
				}
				else
				{
					m_ModalEvent(this, Interfaces.WkModalDlgResult.Ok);
				}
			}
		}

		/// <summary>
		/// Click handler of the barcode field: hides the keyboard, then adds the field's text.
		/// </summary>
		private void OnProcessClick(System.Object sender, System.EventArgs args)
		{
			m_GrafikAdapter.GetKbdManager()?.HideSoftKbd();
            OnAddBarcode(sender, args);
		}

		/// <summary>
		/// Empty or blank input does nothing. Otherwise the text is trimmed, e.g. "  ABC  " becomes
		/// "ABC", then GS1-processed and checked. A barcode already booked for this area is
		/// rejected, and the field is cleared once the error is closed. Any other barcode is stored
		/// and the page rebuilt.
		/// </summary>
		public void OnAddBarcode(System.Object sender, System.EventArgs args)
		{
			// Barcode im Eingabefeld
			Interfaces.IWkGrafikElement barcode = GetElement("IDC_BARCODE");

			string strBarcode = ((Interfaces.IWkHasText)barcode).Text;
			if (string.IsNullOrEmpty(strBarcode))
			{
				return;
			}

			strBarcode = strBarcode.Trim();

			if (strBarcode.Length == 0)
				return;

            // GS1-Prozessierung
            var strProcessedBarcode = WkBarcode.ProcessInput(strBarcode, "]", "[");
            if (!string.IsNullOrEmpty(strProcessedBarcode))
                strBarcode = strProcessedBarcode;

			string strBereich = OEPAG_WERTSENDUNG;

			// The position is passed empty here while the tour and area are set, unlike the write
			// below.
			if (CTourBewegungsDaten.Instance.ExistsVeBewegBarcodesID(CBcSetup.Instance.m_strTourID, "", strBereich, strBarcode))
			{
                base.ShowError(string.Format(global::CWKLNG.WKT_(73765)/*Dieser Barcode {0} ist bereits in der Tour eingebucht*/, strBarcode),
                    (object s, EventArgs r) => { m_GrafikAdapter.UpdateText(barcode, ""); });
				return;
			}

            // Each add stores one barcode with iAnzBarcodes, iAnzCollies and iVorEntladen all 1,
            // and empty unit table and unit values.
            string strLS = m_strLSTourPosID;
			string strTableVE = "";
            string strVE = "";
			int iAnzBarcodes = 1;
			int iAnzCollies = 1;
			int iVorEntladen = 1;

            CTourBewegungsDaten.Instance.SetBarcode(CBcSetup.Instance.m_strTourID, m_strTourPosID, strBereich, strLS, strTableVE, strBarcode, iAnzBarcodes, iAnzCollies, iVorEntladen, strVE);
            RefreshDialog();
        }

		/// <summary>
		/// Creates a new instance for the same parent and stop and moves the modal callback over,
		/// so the rebuilt page reports to the same caller and its list is read afresh.
		/// </summary>
		public override void RefreshDialog()
		{
			ShowDialog(m_GrafikAdapter, m_Parent, m_strLSTourPosID).m_ModalEvent = m_ModalEvent;
		}

		/// <summary>
		/// Reports cancel to the callback, or without one shows an error and returns to the parent.
		/// </summary>
		public override void OnCancel(System.Object sender, System.EventArgs args)
		{
			if (m_ModalEvent == null)
			{
				// Fehlerbehandlung
				ShowError(JalreRio.LNG.DE(74182, new[] { GetType().Name }))/* "Keine Rückmeldung im {0}"*/;
				ReturnToParent(false);
			}
			else
			{
                m_ModalEvent(this, Interfaces.WkModalDlgResult.Cancel);
			}
		}

        /// <summary>
        /// Explicit interface member forwarding to the base ReturnToParent, so a callback holding
        /// only the IWkModalDlg can close the page.
        /// </summary>
        bool Interfaces.IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
			return base.ReturnToParent(refreshDialog);
        }
    }
}
