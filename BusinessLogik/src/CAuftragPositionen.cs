/*
 * Shows the positions of one order as a list of multi-line entries and reports OK or Cancel to a
 * caller. A caller creates the page through ShowDialog and then registers a result handler with
 * DoModalNotBlocking. The constructor already builds the page, so the list is filled before any
 * handler exists. InsertList reads the positions and takes up to six line templates from the
 * layout settings. FormatiereLayoutZeile then fills each template's #...# placeholders from the
 * row and from sender and receiver data looked up by the order id. Count gives the number of
 * positions for an order id without opening the page.
 */
using Interfaces;
using System;
using System.Text;
using JalreRio;
using System.Data;
using WkDbInterface;

namespace BusinessLogik
{
    public class CAuftragPositionen : PrabordBasePage, IWkModalDlg
    {
        private string m_strVEID;
        private Interfaces.IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// Returns -1 when no id is given, 0 when the query yields no row, and otherwise the number
        /// of positions whose AUPOS_AUID equals the id.
        /// </summary>
        public static int Count(string strID)
        {
            if (string.IsNullOrEmpty(strID))
                return -1;
            // Single quotes in the id are doubled so it stays one SQL string literal; an id of A'1
            // becomes 'A''1'.
            string strWhere = string.Format("SELECT COUNT(*) AS {0} FROM Auftragsposition WHERE AUPOS_AUID = '{1}' ", "ANZ", strID.Replace("'", "''"));

            // The using block disposes the cursor on every return path, including the early return
            // for an empty result.
            using (CDbCursorSql anzahlCursor = new CDbCursorSql() )
            {
                anzahlCursor.Open(strWhere);
                if(!anzahlCursor.MoveFirst())
                    return 0;
                return anzahlCursor.GetInt("ANZ");
            }
        }

        /// <summary>
        /// Only constructs the page; call DoModalNotBlocking on the result so OnOk and OnCancel
        /// have a handler to report to.
        /// </summary>
        public static CAuftragPositionen ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strVEID)
        {
            return new CAuftragPositionen(grafikAdapter, parent, strVEID);
        }

        /// <summary>
        /// Stores the handler that OnOk and OnCancel invoke and returns the same page, so the call
        /// can be chained after ShowDialog.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        public CAuftragPositionen (IWkGrafik grafikAdapter, IWkBasicDialog parent, string strVEID) : base(340, grafikAdapter, parent, true)
        {
            // The id must be stored before InitializePage runs, because the title and the position
            // query both read it.
            m_strVEID = strVEID;
            InitializePage();
        }
        
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            // The title shows the order id passed to the constructor.
            SetTitel(m_strVEID);
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, PageBase.CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.2, 0.1);
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
            SetHeader();

            // Entries are placed one below the previous element, so the list is added after the
            // menu bar, button and header, and the layout is resumed only once everything is in
            // place.
            InsertList();

            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Returns the number of entries added, which is 0 when the order has no positions.
        /// </summary>
        int InsertList()
        {
            int iZeile = 0;
            CDbCursorSql cursorAuftragsPos = new CDbCursorSql();
            string strWhereAuftragsPos = string.Format("SELECT * FROM Auftragsposition WHERE AUPOS_AUID = '{0}' ", (m_strVEID ?? "").Replace("'", "''"));
            cursorAuftragsPos.Open(strWhereAuftragsPos);
            // With no positions the cursor is closed here and no layout settings are read, so the
            // page shows only its menu, button and header.
            if (!cursorAuftragsPos.MoveFirst())
            {
                cursorAuftragsPos.Close();
                return iZeile;
            }

            // Each template comes from section PositionLayout with the shown default; a template
            // set to an empty string drops that line from every entry.
            string strLayoutZeile1 = WkSessionData.Instance.INI_Layout.GetString("PositionLayout", "AUPOS_DETAIL_ZEILE1", "#Warenbez#");
            string strLayoutZeile2 = WkSessionData.Instance.INI_Layout.GetString("PositionLayout", "AUPOS_DETAIL_ZEILE2", "Anz: #PackAnz#  Art:#PackArt#");
            string strLayoutZeile3 = WkSessionData.Instance.INI_Layout.GetString("PositionLayout", "AUPOS_DETAIL_ZEILE3", "#Gewicht# kg  #Volumen# cbm");
            string strLayoutZeile4 = WkSessionData.Instance.INI_Layout.GetString("PositionLayout", "AUPOS_DETAIL_ZEILE4", "#VersenderName#");
            string strLayoutZeile5 = WkSessionData.Instance.INI_Layout.GetString("PositionLayout", "AUPOS_DETAIL_ZEILE5", "#VersenderOrt#");
            string strLayoutZeile6 = WkSessionData.Instance.INI_Layout.GetString("PositionLayout", "AUPOS_DETAIL_ZEILE6", "#EmpfaengerName#");

            WkDataTable data = cursorAuftragsPos.ToDataTable();
            // One properties object is reused for all entries, so its background colour is set
            // anew on each pass.
            Interfaces.WkElementProperties box_daten_props = EditTextProps(1.0);
            box_daten_props.SetTextSize(WkEnvironment.Instance.PreferredTextSize);
            box_daten_props.ChooserSetting = new Interfaces.WkChooserSetting() { ChooserStyle = Interfaces.WkChooserStyle.Small };
            StringBuilder zeile = new StringBuilder();
            foreach (DataRow dr in data.Rows)
            {
                // Rows alternate starting with light yellow: rows 0, 2 and 4 are light yellow,
                // rows 1 and 3 white.
                if( (iZeile % 2) == 0 )
                {
                    box_daten_props.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightYellow));
                }
                else
                {
                    box_daten_props.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.White));
                }
                // The builder is reused across rows, so it is cleared before each row's lines are
                // appended.
                zeile.Clear();
                if(!string.IsNullOrEmpty(strLayoutZeile1))
                {
                    zeile.Append(FormatiereLayoutZeile(strLayoutZeile1, dr) + CWKLNG.CRLF);
                }
                if (!string.IsNullOrEmpty(strLayoutZeile2))
                {
                    zeile.Append(FormatiereLayoutZeile(strLayoutZeile2, dr) + CWKLNG.CRLF);
                }
                if (!string.IsNullOrEmpty(strLayoutZeile3))
                {
                    zeile.Append(FormatiereLayoutZeile(strLayoutZeile3, dr) + CWKLNG.CRLF);
                }
                if (!string.IsNullOrEmpty(strLayoutZeile4))
                {
                    zeile.Append(FormatiereLayoutZeile(strLayoutZeile4, dr) + CWKLNG.CRLF);
                }
                if (!string.IsNullOrEmpty(strLayoutZeile5))
                {
                    zeile.Append(FormatiereLayoutZeile(strLayoutZeile5, dr) + CWKLNG.CRLF);
                }
                if (!string.IsNullOrEmpty(strLayoutZeile6))
                {
                    zeile.Append(FormatiereLayoutZeile(strLayoutZeile6, dr) + CWKLNG.CRLF);
                }
                // Every used template adds its text plus a line break, even when the text is
                // empty; Trim removes the final break, so an empty line shows only where it falls
                // between filled lines.
                string szLayout = zeile.ToString().Trim();
                // Each position becomes one chooser entry followed by a separator line, both
                // placed below the previous element.
                AddChooser(AutoID, BelowPreviousElement, box_daten_props,
                    szLayout,
                    null, NullWkEventHandler);

                AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
                iZeile++;
            }

            cursorAuftragsPos.Close();

            return iZeile;
        }

        /// <summary>
        /// Replaces each known #...# placeholder in one template with values from the position row
        /// or from the order's sender and receiver data; placeholders not handled here stay in the
        /// text passed to the final clean-up.
        /// </summary>
        private string FormatiereLayoutZeile(string strZeile, DataRow dr)
        {
            string strFormatiert = strZeile;
            if (strFormatiert.Contains("#Zeichen#"))
            {
                string strZeichen = WkUtil.ToString(dr["AUPOS_ZEICHEN_NR"]);
                strFormatiert = strFormatiert.Replace("#Zeichen#", strZeichen);
            }
            if (strFormatiert.Contains("#PackAnz#"))
            {
                string strPackAnz = WkUtil.ToString(dr["AUPOS_PACK_ANZ"]);
                strFormatiert = strFormatiert.Replace("#PackAnz#", strPackAnz);
            }
            if (strFormatiert.Contains("#PackArt#"))
            {
                string strPackArt = WkUtil.ToString(dr["AUPOS_PACK_ART"]);
                strFormatiert = strFormatiert.Replace("#PackArt#", strPackArt);
            }
            if (strFormatiert.Contains("#ArtNr#"))
            {
                string strPackArt = WkUtil.ToString(dr["AUPOS_PACK_ART"]);
                strFormatiert = strFormatiert.Replace("#ArtNr#", strPackArt);
            }
            if (strFormatiert.Contains("#Anz_Art#"))
            {
                string strPackAnz = WkUtil.ToString(dr["AUPOS_PACK_ANZ"]);
                string strPackArt = WkUtil.ToString(dr["AUPOS_PACK_ART"]);
                string strGewicht = WkUtil.ToString(dr["AUPOS_GEWICHT"]);
                // The display depends on a setting for the current tour position: "2" or "3" shows
                // weight, and every other value, including a missing one that becomes "0", shows
                // count and pack type.
                string strMappingCode = TourenUtils.GetRueckerfassungEinheit(CBcSetup.Instance.m_strTourPosID);
                if (string.IsNullOrEmpty(strMappingCode))
                    strMappingCode = "0";
                string strAnzeigeAnzArt = "";
                if ((strMappingCode == "2") || (strMappingCode == "3")) // gewicht
                {
                    // With setting "2" and weight 120 the placeholder becomes "120", CWKLNG.BL,
                    // "kg"; with setting "1", count 3 and pack type KT it becomes "3", CWKLNG.BL,
                    // "KT".
                    strAnzeigeAnzArt = strGewicht + CWKLNG.BL + "kg";
                }
                else
                {
                    strAnzeigeAnzArt = strPackAnz + CWKLNG.BL + strPackArt;
                }
                strFormatiert = strFormatiert.Replace("#Anz_Art#", strAnzeigeAnzArt);
            }
            if (strFormatiert.Contains("#Warenbez#"))
            {
                string strWarenbez = WkUtil.ToString(dr["AUPOS_WAREN_BEZEICHNUNG"]);
                strFormatiert = strFormatiert.Replace("#Warenbez#", strWarenbez);
            }
            // For company SELNONIA, a line holding both #Gewicht# and #Volumen# becomes empty when
            // both values are 0, so the weight/volume line vanishes instead of showing "0 kg 0
            // cbm".
            if ((WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "SELNONIA") &&
                (strFormatiert.IndexOf("#Gewicht#") != -1) && (strFormatiert.IndexOf("#Volumen#") != -1) &&
                (WkUtil.ToDouble(dr["AUPOS_GEWICHT"]) == 0.0) && (WkUtil.ToDouble(dr["AUPOS_VOLUMEN"]) == 0.0))
            {
                // Clearing the text here also turns every later replacement into a no-op, so the
                // whole template line yields an empty string.
                strFormatiert = "";
            }
            else
            {
                // Outside that case #Gewicht# is filled even when the weight is 0.
                if (strFormatiert.Contains("#Gewicht#"))
                {
                    string strWert = WkUtil.ToString(dr["AUPOS_GEWICHT"]);
                    strFormatiert = strFormatiert.Replace("#Gewicht#", strWert);
                }
            }
            if (strFormatiert.Contains("#Volumen#"))
            {
                string strWert = WkUtil.ToString(dr["AUPOS_VOLUMEN"]);
                strFormatiert = strFormatiert.Replace("#Volumen#", strWert);
            }
            if (strFormatiert.Contains("#Lademeter#"))
            {
                string strWert = WkUtil.ToString(dr["AUPOS_LADEMETER"]);
                strFormatiert = strFormatiert.Replace("#Lademeter#", strWert);
            }
            // The sender and receiver data are looked up on every call, once per template and row,
            // whether or not the template uses those placeholders; a missing record is replaced by
            // a new default object so the replacements below do not dereference null.
            DB_AUFTRAG_VERSENDER_EMPFAENGER_DATEN venem_daten = DB_AUFTRAG_VERSENDER_EMPFAENGER_DATEN.GetVersenderEmpfaengerDaten(WkUtil.ToString(dr["AUPOS_AUID"]));
            if (venem_daten == null)
                venem_daten = new DB_AUFTRAG_VERSENDER_EMPFAENGER_DATEN();
            if (strFormatiert.Contains("#VersenderNummer#"))
            {
                strFormatiert = strFormatiert.Replace("#VersenderNummer#", venem_daten.strVersenderNummer);
            }
            if (strFormatiert.Contains("#VersenderName#"))
            {
                strFormatiert = strFormatiert.Replace("#VersenderName#", venem_daten.strVersenderName);
            }
            if (strFormatiert.Contains("#VersenderStrasse#"))
            {
                strFormatiert = strFormatiert.Replace("#VersenderStrasse#", venem_daten.strVersenderStrasse);
            }
            if (strFormatiert.Contains("#VersenderLkd#"))
            {
                strFormatiert = strFormatiert.Replace("#VersenderLkd#", venem_daten.strVersenderLkd);
            }
            if (strFormatiert.Contains("#VersenderPlz#"))
            {
                strFormatiert = strFormatiert.Replace("#VersenderPlz#", venem_daten.strVersenderPlz);
            }
            if (strFormatiert.Contains("#VersenderOrt#"))
            {
                strFormatiert = strFormatiert.Replace("#VersenderOrt#", venem_daten.strVersenderOrt);
            }
            if (strFormatiert.Contains("#EmpfaengerNummer#"))
            {
                strFormatiert = strFormatiert.Replace("#EmpfaengerNummer#", venem_daten.strEmpfaengerNummer);
            }
            if (strFormatiert.Contains("#EmpfaengerName#"))
            {
                strFormatiert = strFormatiert.Replace("#EmpfaengerName#", venem_daten.strEmpfaengerName);
            }
            if (strFormatiert.Contains("#EmpfaengerStrasse#"))
            {
                strFormatiert = strFormatiert.Replace("#EmpfaengerStrasse#", venem_daten.strEmpfaengerStrasse);
            }
            if (strFormatiert.Contains("#EmpfaengerLkd#"))
            {
                strFormatiert = strFormatiert.Replace("#EmpfaengerLkd#", venem_daten.strEmpfaengerLkd);
            }
            if (strFormatiert.Contains("#EmpfaengerPlz#"))
            {
                strFormatiert = strFormatiert.Replace("#EmpfaengerPlz#", venem_daten.strEmpfaengerPlz);
            }
            if (strFormatiert.Contains("#EmpfaengerOrt#"))
            {
                strFormatiert = strFormatiert.Replace("#EmpfaengerOrt#", venem_daten.strEmpfaengerOrt);
            }
            // The filled text passes through TourenUtils.TextCleanUp_KdZeile before it is
            // returned.
            return TourenUtils.TextCleanUp_KdZeile(strFormatiert);
        }

        /// <summary>
        /// With a handler registered the caller gets Cancel; without one an error naming this page
        /// type is shown and control returns to the parent page. The page is disposed in both
        /// cases.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            if (m_ModalEvent != null)
            {
                m_ModalEvent(this, Interfaces.WkModalDlgResult.Cancel);
            }
            else
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            Dispose();
        }

        /// <summary>
        /// Works like OnCancel but reports Ok and shows a different error text; the page is
        /// disposed afterwards as well.
        /// </summary>
        void OnOk(object sender, EventArgs args)
        {
            if (m_ModalEvent != null)
            {
                m_ModalEvent(this, Interfaces.WkModalDlgResult.Ok);
            }
            else
            {
                ShowError(LNG.DE(CWKLNG.WKT_(72958)));
                ReturnToParent(false);
            }
            Dispose();
        }

        /// <summary>
        /// Explicit interface member that forwards to the page's own ReturnToParent, so callers
        /// holding only IWkModalDlg can close the page.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }
    }
}
