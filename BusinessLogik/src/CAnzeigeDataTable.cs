/*
 * Shows a WkDataTable as a page of name/value lines under a large dark-red heading, with only an
 * OK button. The constructor stores the title, heading and table and builds the whole page at
 * once. The caller then chains DoModalNotBlocking to register the result handler and gets the same
 * page back. OK and Cancel both report to that handler, or show an error and return to the parent
 * when none was registered, and then dispose the page.
 */
using System;
using System.Data;
using Interfaces;
using PageBase;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Zeigt eine WkDataTable in einer Tabelle an
    /// </summary>
    public class CAnzeigeDataTable : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// Stays null until DoModalNotBlocking is called, and OnOk and OnCancel branch on it.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;
        private string m_strTitel;
        private string m_strUeberschrift;
        private JalreRio.WkDataTable m_dtAnzeigeDaten;

        /// <summary>
        /// Mit Datatable aufrufen
        /// </summary>
        public static CAnzeigeDataTable ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, String strTitel,
            String strUeberschrift, JalreRio.WkDataTable dtAnzeigeDaten)
        {
            // Returns the built page with no handler yet, so DoModalNotBlocking must follow before
            // OK or Cancel can report a result.
            return new CAnzeigeDataTable(grafikAdapter, parent, strTitel, strUeberschrift, dtAnzeigeDaten);
        }

        /// <summary>
        /// Mit Datatable aufrufen
        /// </summary>
        public CAnzeigeDataTable(IWkGrafik grafikAdapter, IWkBasicDialog parent, String strTitel,
            String strUeberschrift, JalreRio.WkDataTable dtAnzeigeDaten) : base(
                (int) WkFensterGrService.AnzeigeDataTable, grafikAdapter, parent, true)
        {
            m_strTitel = strTitel;
            m_strUeberschrift = strUeberschrift;
            m_dtAnzeigeDaten = dtAnzeigeDaten;

            // Runs only after the three fields are set, because InitializePage reads the title,
            // heading and table.
            InitializePage();
        }

        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        public override void InitializePage()
        {

            EnableBackButtonWithoutMessage();

            this.SetTitel(m_strTitel);

            this.AddTopButton(LNG.DE("OK"), new WkEventHandler(OnOk), true);

            this.SetHeader();

            var nPropTitelHervorhebung = WkElementProperties.Create(
                this.m_GrafikAdapter.GetColor(this.m_GrafikAdapter.WkColor.DarkRed)
                );
            nPropTitelHervorhebung.SetTextSize(28);
            nPropTitelHervorhebung.SetFontStyle("Bold");
            this.AddFiller(AutoID, BelowPreviousElement, 1);
            this.AddLabel(AutoID, BelowPreviousElement + Place_at(Locate.CenterHorizontal, "MAINLAYOUT"),
                nPropTitelHervorhebung,
                m_strUeberschrift,
                NullWkEventHandler);

            this.AddFiller(AutoID, BelowPreviousElement, 1);

            // Two empty labels act as invisible column anchors: each name label is placed right of
            // BLOCK1_SPALTE1 and each value right of BLOCK2_SPALTE1. Their sizes scale with the
            // screen height, so with HeightPixels 1000 the casts give 30 and 600.
            this.AddLabel("BLOCK1_SPALTE1", BelowPreviousElement,
                WkElementProperties.CreatePx((int)(WkEnvironment.Instance.HeightPixels * 0.03), 1), "", NullWkEventHandler);
            this.AddLabel("BLOCK2_SPALTE1", LocateSameAsPreviousElement,
                WkElementProperties.CreatePx((int)(WkEnvironment.Instance.HeightPixels * 0.6), 1), "", NullWkEventHandler);

            var nPropEintragTitel = this.EditTextProps(0.48);
            nPropEintragTitel.SetFontStyle("Bold");

            // Every row needs at least two columns. Column 0 becomes the bold name followed by
            // CWKLNG.COLONBL, and column 1 becomes the value. A DBNull cell shows as empty text,
            // and an empty table leaves only the heading.
            foreach (DataRow dr in m_dtAnzeigeDaten.Rows)
            {
                String strBezeichnung = dr[0].ToString();
                String strInhalt = dr[1].ToString();

                this.AddLabel(AutoID, BelowPreviousElement + Place_at(Locate.RightOf, "BLOCK1_SPALTE1"),
                    nPropEintragTitel,
                    strBezeichnung + CWKLNG.COLONBL,
                    NullWkEventHandler);


                // LocateSameAsPreviousElement keeps the value on the line of its name label, while
                // BelowPreviousElement above starts a new line for each row.
                this.AddLabel(AutoID, LocateSameAsPreviousElement + Place_at(Locate.RightOf, "BLOCK2_SPALTE1"),
                    CMDEPage.Size_WrapContent,
                    strInhalt,
                    NullWkEventHandler);

            }

            ResumePageLayout(this.RootElement);

        }

        //Abbrechen auf diese Seite geklickt
        public override void OnCancel(object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                //versehentlich ohne Modal-Event aufgerufen
                ShowError(LNG.DE("Versehentlich ohne Modal-EventHandler aufgerufen: {0}", GetType().Name));

                base.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            // Runs in both branches, so the page is disposed after either the handler or the
            // return to the parent.
            Dispose();
			
        }

        void OnOk(object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Versehentlich ohne Modal-EventHandler aufgerufen: {0}", GetType().Name));

                base.ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }

            Dispose();
        }


        /// <summary>
        /// An explicit interface member, so a handler that receives the page as IWkModalDlg can
        /// return it to its parent. It only forwards to the base.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }


    }
}
