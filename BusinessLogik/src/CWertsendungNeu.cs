/*
 * Lists the stops of the current tour and, after a question naming the chosen stop's postcode and
 * town, opens CWertsendungBarcodes for that stop with this page as parent. Whether that page
 * returns OK or cancel, its callback only sends it back to its parent. OK and cancel here report
 * to the callback set through DoModalNotBlocking and then dispose this page; without a callback
 * they show an error and return to the parent first.
 */
using System;

namespace BusinessLogik
{
    public class CWertsendungNeu : ObdemexBasePage, Interfaces.IWkModalDlg
    {
		/// <summary>
		/// Set by DoModalNotBlocking; stays null if the caller never chains it.
		/// </summary>
		Interfaces.IWkModalDlgEventHandler m_ModalEvent = null;

		/// <summary>
		/// Constructs and lays out the page immediately.
		/// </summary>
		public static CWertsendungNeu ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent)
		{
			return new CWertsendungNeu(grafikAdapter, parent);
		}

		public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		public CWertsendungNeu(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent)
			: base(0, grafikAdapter, parent, false)
		{
            InitializePage();
		}

        /// <summary>
        /// The stops of the current tour; a tap on one asks for the valuables of that stop.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(string.Empty);
            AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_CANCEL, VISIBLE, JalreRio.LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddTopButton(JalreRio.LNG.DE(CWKLNG.WKT_(282)), new JalreRio.WkEventHandler(OnOk), true);
            SetHeader();

            // One row per tour position: its ID, the customer's first name, and postcode plus town
            // joined by CWKLNG.BL.
            JalreRio.WkDataTable dt = new JalreRio.WkDataTable();
            dt.Columns.Add(CWKLNG.NOWKT("TOURPOS_ID"), typeof(string));
            dt.Columns.Add(CWKLNG.NOWKT("NAME"), typeof(string));
            dt.Columns.Add(CWKLNG.NOWKT("ORT"), typeof(string));
            JalreRio.CStringArray strarrTourPos = new JalreRio.CStringArray();
            TourenUtils.GetTourPositionenZurTour(CBcSetup.Instance.m_strTourID, strarrTourPos);
            // GetCount bounds the loop, so a tour without positions leaves the table empty.
            for (int ii = 0; ii < strarrTourPos.GetCount(); ii++)
            {
                string strTourPosID = strarrTourPos.GetAt(ii);
                var data = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, strTourPosID);
                dt.Rows.Add(strTourPosID, data.strName1, data.strPLZ + CWKLNG.BL + data.strOrt);
            }
            JalreRio.WkArray<System.Data.DataRow> rows = new JalreRio.WkArray<System.Data.DataRow>();
            // Only the first table row is handed to the adapter; an empty table gives an empty
            // array, so the adapter always gets data.
            if (dt.Rows.Count > 0)
                rows.SetData(dt.Rows[0]);
            else
                rows.SetData(new System.Data.DataRow[0]);
            // TOURPOS_ID is the only key column, so OnClickItem finds the stop ID at index 0 of
            // the tag.
            var listAdapter = m_GrafikAdapter.CreateDataRowAdapter(rows, new JalreRio.WkEventHandler(OnClickItem), new string[] { CWKLNG.NOWKT("TOURPOS_ID") });
            AddListView(CWKLNG.NOWKT("IDC_TOURPOS"), BelowPreviousElement, Interfaces.WkElementProperties.CreateSize(), new Interfaces.WkElementContent(string.Empty), listAdapter);
            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Ignores senders without a tag. Otherwise it reads the stop ID, looks up its customer
        /// data and asks with postcode and town; yes opens the barcode page for that stop, no does
        /// nothing.
        /// </summary>
        private void OnClickItem(System.Object sender, System.EventArgs args)
        {
            if (!(sender is Interfaces.IWkHasTag))
                return;
            object tag = ((Interfaces.IWkHasTag)sender).GetTag();
            if (tag == null)
                return;

            string selectedTourPosId = ((Interfaces.IWkHolder<string[]>)tag).Value[0]; // ID in der TourPos Tabelle fuer den gewaehlten Eintrag

            // Zielfiliale anzeigen

            var data = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, selectedTourPosId);
            var strPlzOrt = data.strPLZ + " " + data.strOrt;

            base.ShowQuestion((JalreRio.LNG.DE(97667, new object[]{ strPlzOrt })),
                                    (object s1, EventArgs r1) =>
                                    {
                                        // The nested callback returns the barcode page to its
                                        // parent for both results.
                                        CWertsendungBarcodes.ShowDialog(m_GrafikAdapter, this, selectedTourPosId).DoModalNotBlocking(
                        (Interfaces.IWkModalDlg s2, Interfaces.WkModalDlgResult r2) =>
                        {
                            CWertsendungBarcodes dialog = (CWertsendungBarcodes)s2; // eigenes Fenster

                            // Zurück in den Parent, entweder Modal beenden oder zurueck aufs eigene Fenster
                            s2.ReturnToParent(false);
                        });
                                    },
                  (object s2, System.EventArgs r2) => { return; });
        }

        /// <summary>
        /// Reports OK, or without a callback shows an error and returns to the parent; the page is
        /// disposed in both cases.
        /// </summary>
        public void OnOk(System.Object sender, System.EventArgs e)
        {
            // Logisch abgeschlossen beenden
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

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
            Dispose();
        }

        /// <summary>
        /// Same flow as OnOk with the cancel result, including the final Dispose.
        /// </summary>
        public override void OnCancel(System.Object sender, System.EventArgs args)
        {
            // nichts ausgesucht abgeschlossen beenden
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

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
            Dispose();
        }

        /// <summary>
        /// Forwards the interface call to the base ReturnToParent.
        /// </summary>
        bool Interfaces.IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
			return base.ReturnToParent(refreshDialog);
        }
    }
}
