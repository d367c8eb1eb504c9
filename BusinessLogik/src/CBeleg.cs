/*
 * Shows one receipt of the current tour for entry or editing and saves it to the Belege table. The
 * constructor fills the category list and the currency list, the latter from the INI settings.
 * When a receipt id is given it also loads the stored values, and then it builds the controls from
 * those fields. The date and the remark are edited in nested dialogs, whose callbacks update the
 * field and the chooser text. OnOk reads the controls back, inserts or updates the row and reports
 * Ok to the handler set by DoModalNotBlocking; OnLoeschen deletes the row and then runs the same
 * OK path.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Interfaces;
using PageBase;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Implements IWkModalDlg so a caller can chain DoModalNotBlocking after ShowDialog and receive
    /// OK or cancel through its callback.
    /// </summary>
    public class CBeleg : ObdemexBasePage, IWkModalDlg
    {
        /*********************************************************************
         *  Member belegen
         ********************************************************************/
        IWkModalDlgEventHandler m_ModalEvent;        //!< handler to call on OK or cancel

        /// <summary>
        /// Empty means a new receipt: no row matches the load query, no delete item is shown, and
        /// OnOk inserts instead of updating.
        /// </summary>
        string m_strBelegID = "";

        /// <summary>
        /// Categories in combo order, so a list index equals a combo selection index;
        /// InitializePage relies on this when it preselects the stored category.
        /// </summary>
        List<BELEG_KATEGORIEN> m_aBelegKategorien = new List<BELEG_KATEGORIEN>();
        /// <summary>
        /// Comma-separated item text for the category combo, built in the same order as
        /// m_aBelegKategorien.
        /// </summary>
        string m_strComboBoxKategorie = "";
        /// <summary>
        /// Currencies in combo order, so IndexOf on the stored currency gives its selection index.
        /// </summary>
        List<string> m_lstWaehrungen = new List<string>();
        /// <summary>
        /// Comma-separated item text for the currency combo.
        /// </summary>
        string m_strComboBoxWaehrung = "";


        /// <summary>
        /// Starts as the current time and is replaced by the stored date or by the date dialog
        /// result; OnOk also uses it to build a new receipt's id.
        /// </summary>
        JalreRio.COleDateTime m_odtLeistungsDatum = new JalreRio.COleDateTime();
        /// <summary>
        /// Zero is shown as an empty edit box, because InitializePage prints only positive amounts
        /// and quantities.
        /// </summary>
        double m_dBetrag = 0.0;
        double m_dMenge = 0.0;
        /// <summary>
        /// Stored category text, matched against the list by text rather than by id to preselect
        /// the combo.
        /// </summary>
        string m_strKategorie = "";
        string m_strWaehrung = "";
        /// <summary>
        /// Placeholder the remark chooser shows when there is no remark (empty under IsXForm). OnOk
        /// stores an empty string when the chooser still holds it, and OnBemerkungenErfassen clears
        /// it before editing.
        /// </summary>
        string KEINE_BEMERKUNG = WkEnvironment.Instance.IsXForm ? "" : "[...]";
        string m_strBemerkung = "";

        /*********************************************************************
         *  Konstruktoren etc.
         ********************************************************************/
        public static CBeleg ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strBelegID)
        {
            // Only constructs the page; the caller must chain DoModalNotBlocking, otherwise OK and
            // cancel show an error and return to the parent.
            return new CBeleg(grafikAdapter, parent, strBelegID);
        }

        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            // Returning this allows chaining; OnOk or OnCancel invokes the handler once, before
            // the page disposes itself.
            this.m_ModalEvent = weiter;
            return this;
        }

        public CBeleg(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strBelegID)
            : base(702, grafikAdapter, parent, true) 
        {
            m_strBelegID = strBelegID;
            // Data must be loaded before the page is built, because InitializePage reads these
            // fields and both lists.
            InitializeData();
            InitializePage();
        }

        /*********************************************************************
         *  Methoden
         ********************************************************************/

        // Text für SQL-Literal aufbereiten (Hochkommas verdoppeln)
        internal static string SqlText(string str)
        {
            // Doubles each quote so the text can sit inside a quoted SQL literal; for example,
            // O'Neil becomes O''Neil, and null passes through unchanged.
            return str == null ? str : str.Replace("'", "''");
        }

        void InitializeData()
        {
            string strSQL;
            CDbCursorSql oCursor = new CDbCursorSql();

            // Set before any row is read, so a new receipt defaults to now.
            m_odtLeistungsDatum = JalreRio.COleDateTime.Current();
            m_strBemerkung = KEINE_BEMERKUNG;

            BELEG_KATEGORIEN oEnt = new BELEG_KATEGORIEN();

            // Ids do not follow list order. Ids 1 and 10 are the two multi-position categories
            // that enable the quantity fields, and id 10 sits second in the list.
            oEnt.iID = 1;
            oEnt.strText = LNG.TXT_MEHRERE_POS.WKT;
            m_strComboBoxKategorie += ( oEnt.strText + "," );
            m_aBelegKategorien.Add(oEnt);

            oEnt = new BELEG_KATEGORIEN();
            oEnt.iID = 10;
            oEnt.strText = LNG.TXT_MEHRERE_POS_INFO.WKT;
            m_strComboBoxKategorie += (oEnt.strText + ",");
            m_aBelegKategorien.Add(oEnt);

            oEnt = new BELEG_KATEGORIEN();
            oEnt.iID = 2;
            oEnt.strText = LNG.zIGGBezahlung.WKT;
            m_strComboBoxKategorie += ( oEnt.strText + "," );
            m_aBelegKategorien.Add(oEnt);

            oEnt = new BELEG_KATEGORIEN();
            oEnt.iID = 3;
            oEnt.strText = LNG.TXT_NEBENSPESEN.WKT;
            m_strComboBoxKategorie += (oEnt.strText + ",");
            m_aBelegKategorien.Add(oEnt);

            oEnt = new BELEG_KATEGORIEN();
            oEnt.iID = 4;
            oEnt.strText = LNG.TXT_AUSLAGEN.WKT;
            m_strComboBoxKategorie += (oEnt.strText + ",");
            m_aBelegKategorien.Add(oEnt);

            oEnt = new BELEG_KATEGORIEN();
            oEnt.iID = 5;
            oEnt.strText = LNG.TXT_TANKBELEG.WKT;
            m_strComboBoxKategorie += (oEnt.strText + ",");
            m_aBelegKategorien.Add(oEnt);

            oEnt = new BELEG_KATEGORIEN();
            oEnt.iID = 6;
            oEnt.strText = LNG.TXT_FAEHRE.WKT;
            m_strComboBoxKategorie += (oEnt.strText + ",");
            m_aBelegKategorien.Add(oEnt);

            oEnt = new BELEG_KATEGORIEN();
            oEnt.iID = 7;
            oEnt.strText = LNG.TXT_HOTEL.WKT;
            m_strComboBoxKategorie += (oEnt.strText + ",");
            m_aBelegKategorien.Add(oEnt);

            oEnt = new BELEG_KATEGORIEN();
            oEnt.iID = 8;
            oEnt.strText = LNG.TXT_BUSSKARTEN.WKT;
            m_strComboBoxKategorie += (oEnt.strText + ",");
            m_aBelegKategorien.Add(oEnt);

            oEnt = new BELEG_KATEGORIEN();
            oEnt.iID = 9;
            oEnt.strText = LNG.TXT_REPARATURRECHNUNGEN.WKT;
            // The last item gets no trailing comma, so the combo string has exactly one entry per
            // category.
            m_strComboBoxKategorie += oEnt.strText;
            m_aBelegKategorien.Add(oEnt);

            // Währungen aus INI-File holen
            string[] strArrayWaehrungen = WkSessionData.Instance.INI_Ablauf.GetString( LNG.NOWKT("Gas-/Gefahr- u. Kühltransport"),
                                                                                       LNG.NOWKT("Waehrungen"),
                                                                                       LNG.NOWKT("EUR,USD,BRL")).Split(',');
            // Each comma-separated INI entry becomes one list entry and one combo item, in the
            // same order; with the default value this gives EUR, USD and BRL.
            for( int i = 0; i < strArrayWaehrungen.Length; i++ )
            {
                m_lstWaehrungen.Add( strArrayWaehrungen[i] );
                m_strComboBoxWaehrung += strArrayWaehrungen[i];
                m_strComboBoxWaehrung += LNG.NOWKT(",");
            }
            // Removes the comma appended after the last entry, so EUR,USD,BRL, becomes
            // EUR,USD,BRL.
            m_strComboBoxWaehrung = m_strComboBoxWaehrung.TrimEnd(',');

            // vorhandenen Beleg anzeigen (sonst ist gleich leer)
            strSQL = String.Format( LNG.SQL("SELECT * FROM Belege WHERE BELEG_ID = '{0}' AND BELEG_TOUR_ID = '{1}'"), SqlText(m_strBelegID), SqlText(CBcSetup.Instance.m_strTourID));

            // Looks up the receipt by id and current tour, with both values quote-escaped.
            oCursor.Open( strSQL );
            // Only the first matching row is read; if none matches, the defaults set above remain.
            if( oCursor.MoveFirst() )
            {
                m_strKategorie = oCursor.GetString( LNG.NOWKT("BELEG_KATEGORIE") );
                m_dBetrag = oCursor.GetDouble( LNG.NOWKT("BELEG_BETRAG") );
                m_odtLeistungsDatum = oCursor.GetDateTime( LNG.SQL("BELEG_LEISTUNGS_DATUM") );
                m_strWaehrung = oCursor.GetString( LNG.NOWKT("BELEG_WAEHRUNG") );
                m_dMenge = oCursor.GetDouble(LNG.NOWKT("BELEG_MENGE"));
                m_strBemerkung = oCursor.GetString( LNG.NOWKT("BELEG_BEMERKUNG") );
                // OnOk stores the remark through WkUtil.EncodeString, so it is decoded here for
                // display.
                m_strBemerkung = JalreRio.WkUtil.DecodeString(m_strBemerkung);
            }
        }

        /// <summary>
        /// The fields OnOk reads back: date, amount, category, quantity, currency and remark.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(LNG.MSG_INF_BEL_CAPTION.WKT);

            AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);
            // The delete item exists only for a receipt that already has an id.
            if (!string.IsNullOrEmpty(m_strBelegID))
            {
                AddMenueBarItem(PrabordIcons.IDI_DELETE, CMDEPage.VISIBLE, string.Empty, new EventHandler(OnLoeschen));
                AddMenueBarSpace(0.2, 0.1);
            }
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
            SetHeader();

            // The chooser shows the date as dd.MM.yyyy; the time part stays in the field but is
            // not displayed.
            AddChooser(LNG.NOWKT("IDC_LEISTUNGS_DATUM"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_DATUM_ZEIT),
                m_odtLeistungsDatum.ToString(LNG.NOWKT("dd.MM.yyyy")), LNG.MSG_INF_BEL_CAPTION.WKT, new WkEventHandler(OnEingabeLeistungsDatum));
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            WkElementProperties propsZahl = EditTextProps(0.5);
            // Numeric keyboard; the same properties object is reused for the quantity edit box
            // below.
            propsZahl.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));
            AddEditBox(LNG.NOWKT("IDC_BETRAG"), BelowPreviousElement, propsZahl, m_dBetrag > 0 ? m_dBetrag.ToString() : string.Empty, NullWkEventHandler);
            AddComboBox(LNG.NOWKT("IDC_COMBO_WAEHRUNG"), LocateRightOfPreviousElement, EditTextProps(0.5), m_strComboBoxWaehrung, NullWkEventHandler);
            // The stored currency is preselected only if it is still in the INI list; otherwise
            // the combo keeps its default selection.
            if (m_lstWaehrungen.IndexOf(m_strWaehrung) >= 0)
                ((IWkSetSelection)GetElement(LNG.NOWKT("IDC_COMBO_WAEHRUNG"))).SetSelection(m_lstWaehrungen.IndexOf(m_strWaehrung));

            AddComboBox(LNG.NOWKT("IDC_COMBO_KATEGORIE"), BelowPreviousElement, EditTextProps(1.0), m_strComboBoxKategorie, new WkEventHandler(OnAuswahlKategorie));
            // A stored category text that is absent from the list leaves the default selection;
            // the loop does not break, so if several texts matched, the last one would win.
            for (int i = 0; i < m_aBelegKategorien.Count; i++)
            {
                if (m_aBelegKategorien[i].strText == m_strKategorie)
                    ((IWkSetSelection)GetElement(LNG.NOWKT("IDC_COMBO_KATEGORIE"))).SetSelection(i);
            }

            // Label, edit box and unit label form the quantity row, which OnAuswahlKategorie
            // enables and disables as one group.
            AddLabel(LNG.NOWKT("IDC_TXT_MENGE"), BelowPreviousElement, Size_WrapContent, string.Empty, NullWkEventHandler);
            AddEditBox(LNG.NOWKT("IDC_MENGE"), LocateRightOfPreviousElement, propsZahl, m_dMenge > 0 ? m_dMenge.ToString() : string.Empty, NullWkEventHandler);
            AddLabel(LNG.NOWKT("IDC_EINHEIT_MENGE"), LocateRightOfPreviousElement, Size_WrapContent, string.Empty, NullWkEventHandler);
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            // The remark chooser shows the stored remark, or the placeholder when there is none.
            AddChooser(LNG.NOWKT("IDC_BEMERKUNG"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_BEMERKUNG),
                m_strBemerkung, LNG.TXT_BELEG_BEMERKUNGEN.WKT, new WkEventHandler(OnBemerkungenErfassen));

            ResumePageLayout(RootElement);
        }

        protected void OnAuswahlKategorie(Object sender, EventArgs args)
        {
            // The combo is found again through the sender's name to read its current text.
            IWkGrafikElement kontrolle = (IWkGrafikElement)sender;
            string strIDC = kontrolle.Name;
            string strKategorie = ((IWkHasText)this.GetElement(strIDC)).Text;

            // Quantity is editable only for the two multi-position categories; choosing any other
            // text, for example the hotel category, disables all three quantity controls.
            if( strKategorie != LNG.TXT_MEHRERE_POS.WKT && strKategorie != LNG.TXT_MEHRERE_POS_INFO.WKT)
            {
                GetElement("IDC_TXT_MENGE").SetEnabled(false);
                GetElement("IDC_MENGE").SetEnabled(false);
                GetElement("IDC_EINHEIT_MENGE").SetEnabled(false);
            }
            else
            {
                GetElement("IDC_TXT_MENGE").SetEnabled(true);
                GetElement("IDC_MENGE").SetEnabled(true);
                GetElement("IDC_EINHEIT_MENGE").SetEnabled(true);
            }
        }

        // Leistungs-Datum erfassen
        protected void OnEingabeLeistungsDatum(Object sender, EventArgs args)
        {
            string strUeberschrift = LNG.MSG_INF_BEL_CAPTION.WKT;
            // Opens the date entry seeded with the current value; the callback runs when that
            // dialog closes.
            CDatumEingabe.ShowDialog(m_GrafikAdapter, this, strUeberschrift, m_odtLeistungsDatum).DoModalNotBlocking(
                (IWkModalDlg s, WkModalDlgResult r) =>
                {
                    // Parent-Aufruf, haben einen Dialog im Dialog
                    // zurück zum ParentDialog wenn der ChildDialog abgeschlossen ist.
                    if (r.Status == WkModalDlgResult.CANCEL)
                    {
                        // On cancel, both the field and the chooser keep their old date.
                        s.ReturnToParent(false);
                        return;
                    }
                    CDatumEingabe dlg = (CDatumEingabe)s;
                    if (r.Status == WkModalDlgResult.OK)
                    {
                        // Only the field and the chooser text change; the page is not rebuilt,
                        // because ReturnToParent is called with false.
                        m_odtLeistungsDatum = dlg.m_odtDatum;
                        m_GrafikAdapter.UpdateText(GetElement(LNG.NOWKT("IDC_LEISTUNGS_DATUM")), m_odtLeistungsDatum.ToString(LNG.NOWKT("dd.MM.yyyy")));
                        s.ReturnToParent(false);
                    }
                    return;
                }
            );
        }

        // Bemerkungen erfassen
        public void OnBemerkungenErfassen(object sender, System.EventArgs args)
        {
            // Clears the placeholder so the text dialog does not open with it as editable text.
            if (m_strBemerkung == KEINE_BEMERKUNG)
            {
                m_strBemerkung = "";
            }
            string strUeberschrift = LNG.TXT_BELEG_BEMERKUNGEN.WKT;

            // The current remark is passed in for editing.
            CTextEingabe.ShowDialog(this.m_GrafikAdapter, this, strUeberschrift, this.m_strBemerkung, 10).DoModalNotBlocking(
                (IWkModalDlg s, WkModalDlgResult r) =>
                {
                    // Parent-Aufruf, wir haben einen Dialog im Dialog
                    // zurück zum ParentDialog wenn der ChildDialog abgeschlossen ist.
                    if (r.Status == WkModalDlgResult.CANCEL)
                    {
                    // On cancel the field keeps its pre-dialog value, which is empty if it held
                    // the placeholder; OnOk reads the chooser's text, not this field.
                    s.ReturnToParent(true);
                        return;
                    }
                    CTextEingabe dlg = (CTextEingabe)s;
                    if (r.Status == WkModalDlgResult.OK)
                    {
                        m_strBemerkung = dlg.m_strText;
                        // An empty entry falls back to the placeholder, so the chooser shows it
                        // and OnOk later stores an empty remark.
                        if (string.IsNullOrEmpty(m_strBemerkung))
                        {
                            m_strBemerkung = KEINE_BEMERKUNG;
                        }
                        this.m_GrafikAdapter.UpdateText(GetElement(LNG.NOWKT("IDC_BEMERKUNG")), m_strBemerkung);
                        s.ReturnToParent(true);
                    }
                    return;
                }
            );
        }


        /*********************************************************************
         * Events ausführen - welche Aktion im Dialog wird beim Drücken eines Knopfes ausgeführt
         ********************************************************************/

        protected void OnLoeschen(Object sender, EventArgs args)
        {
            // Nothing happens unless the question is answered with yes.
            ShowQuestion(LNG.DE("Beleg wirklich löschen?"),
                    delegate(Object s, EventArgs r)
                    {
                        CDbCursorSql oCursor = new CDbCursorSql();
                        // Deletes by receipt id and current tour, with both values quote-escaped.
                        string sql = String.Format(LNG.NOWKT("DELETE FROM Belege WHERE BELEG_ID = '{0}' AND BELEG_TOUR_ID = '{1}'"), SqlText(m_strBelegID), SqlText(CBcSetup.Instance.m_strTourID));
                        oCursor.SQLExecute(sql);
                        // OnOk then validates the controls and writes an UPDATE for this id before
                        // reporting Ok. With an empty amount it stops at that error, and no result
                        // is reported.
                        OnOk(sender, args);
                    }, 
                    delegate(Object s1, EventArgs r2)
                    { 
                    }
            );
        }

        public override void OnCancel(Object sender, EventArgs args)
        {
            // Without a handler there is no caller to notify, so an error is shown and the page
            // returns to its parent directly.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE("Keine Reaktion auf {0} definiert.", this.GetType().Name));

                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }

            // The handler runs before Dispose, so a callback can still read the page's fields.
            Dispose();
        }

        public void OnOk(object sender, System.EventArgs e)
        {
            // The soft keyboard is hidden before any error dialog or page change.
            this.m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            string strBetrag = ((IWkHasText)this.GetElement(LNG.NOWKT("IDC_BETRAG"))).Text;
            // The amount is required; only an empty text is rejected here.
            if (string.IsNullOrEmpty(strBetrag))
            {
                ShowError(LNG.DE("Bitte geben Sie einen Betrag ein"));
                GetElement(LNG.NOWKT("IDC_BETRAG")).DoFocus(0);
                return;
            }
            string strKategorie = ((IWkHasText)this.GetElement(LNG.NOWKT("IDC_COMBO_KATEGORIE"))).Text;

            // The quantity is read even while its edit box is disabled.
            double dMenge= (((IWkHasText)this.GetElement(LNG.NOWKT("IDC_MENGE"))).Text).ToDouble();
            // Quantity is checked only for the multi-position categories; every other category
            // accepts any quantity, including zero.
            if ((strKategorie == LNG.TXT_MEHRERE_POS.WKT || strKategorie == LNG.TXT_MEHRERE_POS_INFO.WKT) && dMenge <= 0)
            {
                // For example, multi-position with quantity 0 or an empty quantity stops here and
                // focuses the quantity box.
                ShowError(LNG.DE("Bitte geben Sie einen Betrag ein"));
                GetElement(LNG.NOWKT("IDC_MENGE")).DoFocus(0);
                return;
            }
            double dBetrag = strBetrag.ToDouble();
            string strWaehrung = ((IWkHasText)this.GetElement(LNG.NOWKT("IDC_COMBO_WAEHRUNG"))).Text;
            // The chooser's text is read, so the placeholder is still present when there is no
            // remark.
            string strBemerkung = ((IWkHasText)this.GetElement(LNG.NOWKT("IDC_BEMERKUNG"))).Text;

            // Stays -1 when the combo text matches no category and is written as -1.
            int iKategorieID = -1;

            // KatogorieID holen
            foreach( BELEG_KATEGORIEN oKategorien in m_aBelegKategorien)
            {
                // The first category whose text matches supplies the id.
                if( oKategorien.strText == strKategorie )
                {
                    iKategorieID = oKategorien.iID;
                    break;
                }
            }

            // The column takes no null, so "no remark" is written as an empty string.
            if (strBemerkung == KEINE_BEMERKUNG)
            {
                strBemerkung = ""; //DB-Type nvarchar(255) --> kein null möglich
            }
            else
            {
                // Encoded here and decoded again in InitializeData.
                strBemerkung = WkUtil.EncodeString(strBemerkung, true);
            }

            // einfügen
            CDbCursorSql oCursor = new CDbCursorSql();
            string strSQL = "";

            // New and existing receipts are told apart only by whether the page was opened with an
            // id.
            if( string.IsNullOrEmpty(m_strBelegID) )
            {
                // The new id is the tour id, then '#', then the service date as 14 digits in
                // yyyyMMddHHmmss form. Replacing commas with dots turns an amount formatted as
                // 12,5 under a comma-decimal culture into 12.5 for SQL.
                strSQL = String.Format( LNG.SQL("INSERT INTO Belege (BELEG_ID, BELEG_TOUR_ID, BELEG_KATEGORIE_ID, BELEG_KATEGORIE, BELEG_BETRAG, BELEG_LEISTUNGS_DATUM, BELEG_WAEHRUNG, BELEG_BEMERKUNG, BELEG_MENGE) " +
                                                                    "VALUES ('{0}','{1}',{2},'{3}',{4},{5},'{6}','{7}','{8}')"),
                                                                    SqlText(CBcSetup.Instance.m_strTourID + "#" + m_odtLeistungsDatum.ToString(LNG.NOWKT("yyyyMMddHHmmss"))),
                                                                    SqlText(CBcSetup.Instance.m_strTourID),
                                                                    iKategorieID,
                                                                    SqlText(strKategorie),
                                                                    dBetrag.ToString().Replace(',', '.'),
                                                                    STR.QUOT + m_odtLeistungsDatum.ToSqlDateTime() + STR.QUOT,
                                                                    SqlText(strWaehrung),
                                                                    SqlText(strBemerkung),
                                                                    dMenge.ToString().Replace(',', '.'));
            }
            else
            {
                // The update selects the row by BELEG_ID alone; the category id is written
                // unquoted and the other values quoted.
                strSQL = String.Format(LNG.SQL("UPDATE Belege SET BELEG_KATEGORIE_ID = {0}, BELEG_KATEGORIE = '{1}', BELEG_BETRAG = '{2}', BELEG_LEISTUNGS_DATUM = {3}, BELEG_WAEHRUNG = '{4}', BELEG_BEMERKUNG = '{5}', BELEG_MENGE = '{6}' WHERE BELEG_ID = '{7}'"),
                                                                    iKategorieID,
                                                                    SqlText(strKategorie),
                                                                    dBetrag.ToString().Replace(',', '.'),
                                                                    STR.QUOT + m_odtLeistungsDatum.ToSqlDateTime() + STR.QUOT,
                                                                    SqlText(strWaehrung),
                                                                    SqlText(strBemerkung),
                                                                    dMenge.ToString().Replace(',', '.'),
                                                                    SqlText(m_strBelegID));
            }
            oCursor.SQLExecute(strSQL);

            // Same result path as OnCancel, but with Ok, so the caller can refresh its view.
            if (m_ModalEvent==null)
            {
                ShowError(LNG.DE("Keine Reaktion auf {0} definiert.", this.GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            Dispose();
        }

        /// <summary>
        /// Forwards to the base page's ReturnToParent, which nested dialog callbacks reach through
        /// the interface.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }
    }
}
