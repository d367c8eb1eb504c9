/*
 * Lets the user pick a replacement article for one given article and hands that choice to a caller
 * through a non-blocking modal callback. The constructor loads and translates the source article's
 * name, then builds a page with one chooser for each other article whose ARTIKEL_TYP equals the
 * source's. Tapping a chooser asks for confirmation. On yes, the chooser's element name is stored
 * in m_strUmwgewandelteArtikelNr and OnOk passes the page to the handler registered through
 * DoModalNotBlocking. That handler must be set before the user acts; otherwise OK and cancel show
 * an error and return to the parent instead.
 */
using System;
using Interfaces;
using PageBase;
using JalreRio;

namespace BusinessLogik
{
    public class CProduktUmwandeln : PrabordBasePage, IWkModalDlg
    {
        private string m_strArtikelNr;

        private string m_strArtikelName;

        /// <summary>
        /// Read by the caller after an OK result; it stays null until the user confirms a choice.
        /// </summary>
        public string m_strUmwgewandelteArtikelNr;

        /// <summary>
        /// Set only by DoModalNotBlocking; while null, OnOk and OnCancel fall back to an error and
        /// ReturnToParent.
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// Only constructs the page, which builds itself in the constructor; callers chain
        /// DoModalNotBlocking on the result to receive the outcome.
        /// </summary>
        public static CProduktUmwandeln ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strArtikelNr)
        {
            return new CProduktUmwandeln(grafikAdapter, parent, strArtikelNr);
        }

        public CProduktUmwandeln(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strArtikelNr)
            : base(726, grafikAdapter, parent, true)
        {
            m_strArtikelNr = strArtikelNr;
            // Must run before InitializePage, because the page's first label shows
            // m_strArtikelName.
            InitializeData();
            InitializePage();
        }

        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        private void InitializeData()
        {
            ARTIKEL_DATA artikelDatenZ = new ARTIKEL_DATA();
            artikelDatenZ = ARTIKEL_DATA.GetArtikelDaten(m_strArtikelNr);
            m_strArtikelName = StammdatenUebersetzung(100, m_strArtikelNr, artikelDatenZ.strArtikelName1);
        }

        /// <summary>
        /// Asks for confirmation showing the old article and the tapped entry's text. The name of
        /// the tapped element is used as the new article number.
        /// </summary>
        /// <summary>
        /// The article to convert and one chooser per article of the same type, named by its
        /// article number; choosing one asks OnUmwandeln to confirm the conversion.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(CWKLNG.WKT_(96465));

            AddFiller(AutoID, BelowPreviousElement, 1);
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, CWKLNG.WKT_(320) + CWKLNG.COLONBL + m_strArtikelNr + " | " + m_strArtikelName, NullWkEventHandler);
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, CWKLNG.WKT_(96519) + CWKLNG.COLON, NullWkEventHandler);

            WkDataTable artikel;
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.Open(CWKLNG.NOWKT("SELECT ARTIKEL_ID, ARTIKEL_NAME_1, ARTIKEL_TYP FROM Artikel ORDER BY ARTIKEL_NAME_1"));
                artikel = cursor.ToDataTable();
            }
            // If the source article is not in the table, strTyp stays null; every row's ToString()
            // result then differs from null, so no chooser is added.
            string strTyp = null;
            foreach (System.Data.DataRow row in artikel.Rows)
            {
                // First pass only finds the source article's type; if the ID occurred twice, the
                // last matching row's type would win.
                if (row[CWKLNG.NOWKT("ARTIKEL_ID")].ToString() == m_strArtikelNr)
                    strTyp = row[CWKLNG.NOWKT("ARTIKEL_TYP")].ToString();
            }
            foreach (System.Data.DataRow row in artikel.Rows)
            {
                string strArtikelNr = row[CWKLNG.NOWKT("ARTIKEL_ID")].ToString();
                // Skips the source article itself and every article of a different type.
                if (strArtikelNr == m_strArtikelNr || row[CWKLNG.NOWKT("ARTIKEL_TYP")].ToString() != strTyp)
                    continue;
                // The chooser's ID is the article number, so OnUmwandeln can read the number back
                // from sender.Name.
                AddChooser(strArtikelNr, BelowPreviousElement, strArtikelNr + " | " + StammdatenUebersetzung(100, strArtikelNr, row[CWKLNG.NOWKT("ARTIKEL_NAME_1")].ToString()),
                    null, new WkEventHandler(OnUmwandeln));
            }

            ResumePageLayout(RootElement);
        }

        private void OnUmwandeln(Object sender, EventArgs args)
        {
            string strID = ((IWkGrafikElement)sender).Name;
			string strArtikelText = ((IWkHasText)GetElement(strID)).Text;

            string strTxtArtikelNrAlt = CWKLNG.WKT_(320) + CWKLNG.COLON + CWKLNG.CRLF + "   " + m_strArtikelNr + " | " + m_strArtikelName;
            string strTxtArtikelNrNeu = CWKLNG.WKT_(96519) + CWKLNG.COLON + CWKLNG.CRLF + "   " + strArtikelText;
            string sMessage = CWKLNG.WKT_(96465) + CWKLNG.CRLF + CWKLNG.CRLF + strTxtArtikelNrAlt + CWKLNG.CRLF + CWKLNG.CRLF + strTxtArtikelNrNeu;

            ShowQuestion(sMessage
                       , (s, r) => // yes
                       {
                           {
                               // Uses the outer handler's sender, the tapped chooser, not the
                               // question dialog's s.
                               m_strUmwgewandelteArtikelNr = ((IWkGrafikElement)sender).Name;
                               OnOk(sender, args);
                           }
                       }
                       , (s1, r2) => // no
                       {
                       }
                       );
        }

        private void OnOk(Object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));

                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }

            // Disposes the page after either path, so it must not be used after OK.
            Dispose();
        }

        public override void OnCancel(Object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }

            Dispose();
        }

        /// <summary>
        /// Explicit interface forwarding lets modal callbacks, which only hold an IWkModalDlg,
        /// close this page via the base implementation.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }
    }
}
