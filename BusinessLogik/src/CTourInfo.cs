/*
 * Shows a read-only page describing one tour. The constructor stores the tour ID and builds the
 * page at once. The page queries the tour header row and the tour's stops, then adds one label per
 * header column and one multi-line label per stop. Each stop label joins address fields with
 * per-stop figures from separate queries on shipping units and load-carrier movements.
 * DoModalNotBlocking registers the callback that OK and Cancel report to; without one, both show
 * an error and return to the parent, and both dispose the page afterwards.
 */
#define Debug

using System;
using System.Diagnostics;

namespace BusinessLogik
{
    public class CTourInfo : PrabordBasePage, Interfaces.IWkModalDlg
    {
        /// <summary>
        /// Null until DoModalNotBlocking sets it; while null, OnOk and OnCancel fall back to an
        /// error message and ReturnToParent instead of reporting a result.
        /// </summary>
        private Interfaces.IWkModalDlgEventHandler m_ModalEvent;
       

        /// <summary>
        /// The page is fully built when this returns, because the constructor runs InitializePage;
        /// the caller attaches its result callback afterwards through DoModalNotBlocking.
        /// </summary>
        public static CTourInfo ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strTourID)
        {
            return new CTourInfo(grafikAdapter, parent, strTourID);
        }
        /// <summary>
        /// Only stores the callback and returns the same instance so the call can be chained on
        /// ShowDialog; it neither blocks nor waits.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }
        string m_strTourID;

        #region Tourinformation

        /// <summary>
        /// Konstruktor
        /// </summary>
        public CTourInfo(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strTourID)
            : base(110, grafikAdapter, parent, true)
        {
            // Assigned before InitializePage runs, because the title and both tour queries read
            // the tour ID.
            m_strTourID = strTourID;
            InitializePage();
        }

        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetTitel(m_strTourID);
            // The cancel menu item and the top OK button both end this page; see OnCancel and
            // OnOk.
            AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, JalreRio.LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddTopButton(JalreRio.LNG.DE(CWKLNG.WKT_(282)), new JalreRio.WkEventHandler(OnOk), true);
            SetHeader();

            // Tour header: one line per column of the tour row.
            JalreRio.WkDataTable tour = GetTourDaten();
            // The header block is skipped when the query yields no row, and only the first row is
            // shown if several match.
            if (tour != null && tour.Rows.Count > 0)
            {
                foreach (System.Data.DataColumn col in tour.Columns)
                {
                    // Each column value becomes its own wrapped label, in the column order of the
                    // SELECT in GetTourDaten; Convert.ToString turns DBNull into an empty string.
                    AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, Convert.ToString(tour.Rows[0][col]), NullWkEventHandler);
                }
            }
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            // Stops: address, then units, weight, load metres and load carriers loaded/unloaded.
            JalreRio.WkDataTable tourPos = GetTourPosDaten();
            // One label and one separator line per stop, in the order the Tourstation query
            // returns them; every stop triggers four further database queries.
            foreach (System.Data.DataRow row in tourPos.Rows)
            {
                string strTourPosID = Convert.ToString(row[CWKLNG.NOWKT("TOURPOS_ID")]);
                int iAnzGeladen;
                int iAnzEntladen;
                // The counts start at 0 and stay 0 if the movement query returns no row.
                GetAnzLademittel(strTourPosID, out iAnzGeladen, out iAnzEntladen);
                // The label holds customer number and name, street, postcode and town, then units
                // / weight / load metres / loaded-unloaded; with 3 units, weight 120, 4 load
                // metres, 2 loaded and 1 unloaded the last line reads "3 / 120 / 4 / 2-1", and a
                // -1 from a helper that found no row appears as it is.
                string strPos = string.Format(CWKLNG.NOWKT("{0} {1}\n{2}\n{3} {4}\n{5} / {6} / {7} / {8}-{9}"),
                    row[CWKLNG.NOWKT("TOURPOS_KDNR")], row[CWKLNG.NOWKT("TOURPOS_NAME1")], row[CWKLNG.NOWKT("TOURPOS_STRASSE")], row[CWKLNG.NOWKT("TOURPOS_PLZ")], row[CWKLNG.NOWKT("TOURPOS_ORT")],
                    GetAnzVersandeinheiten(strTourPosID), GetGewichtVersandeinheiten(strTourPosID), GetLademeterVersandeinheiten(strTourPosID), iAnzGeladen, iAnzEntladen);
                AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, strPos, NullWkEventHandler);
                AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            }
            // Layout is applied once, after all labels and lines have been added.
            ResumePageLayout(RootElement);
        }
        
        /// <summary>
        /// With a registered callback the result is Ok; without one an error is shown and the page
        /// returns to its parent without refresh. Dispose runs after the callback returns in both
        /// cases.
        /// </summary>
        private void OnOk(object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(72958)));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, Interfaces.WkModalDlgResult.Ok);
            }
            Dispose();
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the base ReturnToParent, so a
        /// callback holding only IWkModalDlg can close the page.
        /// </summary>
        bool Interfaces.IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return ReturnToParent(refreshDialog);
        }
        #region Tourdetails bestimmen
        /// <summary>
        /// Doubles every single quote so the value can be placed inside the quoted SQL literals
        /// below; null passes through, and string.Format renders a null argument as empty text.
        /// </summary>
        private static string SqlEscape(string strWert)
        {
            return strWert == null ? null : strWert.Replace("'", "''");
        }

        /// <summary>
        /// Builds the SELECT by concatenation; the trailing space in each fragment keeps column
        /// names and the FROM clause apart. Returns every Tourkopf row matching the tour ID.
        /// </summary>
        private JalreRio.WkDataTable GetTourDaten()
        {
            CDbCursorSql cursor = new CDbCursorSql();
            string sSql = PrabordDB.CWKLNG.NOWKT("SELECT TOUR_BEZEICHNUNG, TOUR_SPEDITEUR_INFO, TOUR_FAHRER_NR, ");
            sSql += PrabordDB.CWKLNG.NOWKT("TOUR_TOURBEGIN_PLAN, TOUR_TOURENDE_PLAN, ");
            sSql += PrabordDB.CWKLNG.NOWKT("TOUR_FAZ_NUMMER, TOUR_FAZ_KENNZEICHEN, TOUR_TRAILER_NUMMER, TOUR_TRAILER_KENNZEICHEN, TOUR_FAZ_GESAMTGEWICHT, TOUR_TRAILER_GESAMTGEWICHT ");
            string sWhere = string.Format(PrabordDB.CWKLNG.NOWKT("FROM Tourkopf WHERE TOUR_ID = '{0}'"), SqlEscape(m_strTourID));
            sSql += sWhere;
            cursor.Open(sSql);
            return cursor.ToDataTable();
        }

        /// <summary>
        /// Same pattern as GetTourDaten, returning every Tourstation row whose TOURPOS_TOURID
        /// equals the tour ID.
        /// </summary>
        private JalreRio.WkDataTable GetTourPosDaten()
        {
            CDbCursorSql cursor = new CDbCursorSql();
            string sSql = PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_ID, TOURPOS_ABFAHRT_PLAN, TOURPOS_ANKUNFT_PLAN, TOURPOS_KDNR, TOURPOS_STATUS, ");
            sSql += PrabordDB.CWKLNG.NOWKT("TOURPOS_TERMIN_VON, TOURPOS_TERMIN_BIS, TOURPOS_NAME1, TOURPOS_STRASSE, TOURPOS_PLZ, TOURPOS_ORT ");
            string sWhere = string.Format(PrabordDB.CWKLNG.NOWKT("FROM Tourstation WHERE TOURPOS_TOURID = '{0}'"), SqlEscape(m_strTourID));
            sSql += sWhere;
            cursor.Open(sSql);
            return cursor.ToDataTable();
        }

        /// <summary>
        /// Reads VE_LADEMETER as an int from the first shipping unit loaded or unloaded at the
        /// stop, or returns -1 when none matches; the same ID fills both placeholders of the OR
        /// condition.
        /// </summary>
        private int GetLademeterVersandeinheiten(string strTourPosID)
        {
            CDbCursorSql cursor = new CDbCursorSql();
            string sSql = PrabordDB.CWKLNG.NOWKT("SELECT VE_LADEMETER FROM Versandeinheit ");
            string sWhere = string.Format(PrabordDB.CWKLNG.NOWKT("WHERE VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}'"), SqlEscape(strTourPosID), SqlEscape(strTourPosID));
            sSql += sWhere;
            cursor.Open(sSql);
            int iRes = -1;
            if (cursor.MoveFirst())
            {
                iRes = cursor.GetInt(CWKLNG.NOWKT("VE_LADEMETER"));
            }
            return iRes;
        }

        /// <summary>
        /// Same query shape as GetLademeterVersandeinheiten, but reads VE_GEWICHT as a double from
        /// the first matching row; -1 means no shipping unit was found.
        /// </summary>
        private double GetGewichtVersandeinheiten(string strTourPosID)
        {
            CDbCursorSql cursor = new CDbCursorSql();
            string sSql = PrabordDB.CWKLNG.NOWKT("SELECT VE_GEWICHT FROM Versandeinheit ");
            string sWhere = string.Format(PrabordDB.CWKLNG.NOWKT("WHERE VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}'"), SqlEscape(strTourPosID), SqlEscape(strTourPosID));
            sSql += sWhere;
            cursor.Open(sSql);
            double dRes = -1;
            if (cursor.MoveFirst())
            {
                dRes = cursor.GetDouble(CWKLNG.NOWKT("VE_GEWICHT"));
            }
            return dRes;
        }


        /// <summary>
        /// COUNT(*) always yields one row, so -1 results only if the cursor cannot move to it; a
        /// unit both loaded and unloaded at the same stop matches the OR once and is counted once.
        /// </summary>
        private int GetAnzVersandeinheiten(string strTourPosID)
        {
            CDbCursorSql cursor = new CDbCursorSql();
            string sSql = PrabordDB.CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Versandeinheit ");
            string sWhere = string.Format(PrabordDB.CWKLNG.NOWKT("WHERE VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}'"), SqlEscape(strTourPosID), SqlEscape(strTourPosID));
            sSql += sWhere;
            cursor.Open(sSql);
            int iRes = -1;
            if (cursor.MoveFirst())
            {
                iRes = cursor.GetInt(CWKLNG.NOWKT("ANZ"));
            }
            return iRes;
        }

        /// <summary>
        /// Sums load-carrier movements for the stop into the two out parameters, which are zeroed
        /// first so they are assigned even on the early return.
        /// </summary>
        private void GetAnzLademittel(string strTourPosID, out int iAnzGeladen, out int iAnzEntladen)
        {
            iAnzGeladen = 0;
            iAnzEntladen = 0;

            CDbCursorSql cursor = new CDbCursorSql();
            string sSql = PrabordDB.CWKLNG.NOWKT("SELECT SUM(LMB_ANZ_GELADEN) AS ANZ_GELADEN, SUM(LMB_ANZ_ENTLADEN) AS ANZ_ENTLADEN FROM Lademittelbewegungen ");
            string sWhere = string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE LMB_TOURPOS_ID = '{0}'"), SqlEscape(strTourPosID));
            sSql += sWhere;
            cursor.Open(sSql);
            if (!cursor.MoveFirst())
                return;

            iAnzGeladen = cursor.GetInt(CWKLNG.NOWKT("ANZ_GELADEN"));
            iAnzEntladen = cursor.GetInt(CWKLNG.NOWKT("ANZ_ENTLADEN"));
        }
        #endregion

        /// <summary>
        /// Mirrors OnOk but reports Cancel; the fallback error message is given the class name.
        /// </summary>
        public override void OnCancel(object sender, EventArgs args)
        {
            if (m_ModalEvent == null)
            {
                ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent.Invoke(this, Interfaces.WkModalDlgResult.Cancel);
            }
     
            Dispose();
        }
        #endregion

        #region Lademitteltyp to Icon
        /// <summary>
        /// Converter that ignores all its arguments and returns the load-carrier icon from the
        /// graphics adapter passed to its constructor.
        /// </summary>
        private class Lademittel_ToImageConverter : Interfaces.IWkTypeConverter
        {
            Interfaces.IWkGrafik grafikAdapter;

            public Lademittel_ToImageConverter(Interfaces.IWkGrafik ga)
            {
                grafikAdapter = ga;
            }
            public object Convert(int pos, System.Type type, string source)
            {
                return grafikAdapter.GetImage(PrabordIcons.IDI_LADEMITTEL);
            }
        }
        #endregion

    }
}
