/*
 * Builds an entry page for a new stop's customer number and address, then adds the stop to the
 * current tour. The constructor stores the tour, stop and position type and builds the page at
 * once. OnOk reads the fields through Text, checks the two required ones, calls TourPosAnfuegen
 * and then WriteSatzart102, and returns to the parent with a refresh. The static methods
 * TourPosAnfuegen and DeleteTourPos use only their arguments and the database, so other pages can
 * call them without an instance.
 */
using System;

using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Adds a stop to the current tour on the device: customer number and address are entered,
    /// the stop is appended to the tour's Tourstation rows and the customer data go to the office
    /// (Satzart 102). DeleteTourPos removes such a stop with its movement data again.
    /// </summary>
    public class CTourstopErfassen : PrabordBasePage
    {
        string m_strTourID;
        /// <summary>
        /// Used only to pick the title, so the page shows the customer of the stop it was opened
        /// from, not of the stop being added.
        /// </summary>
        string m_strTourPosID;
        /// <summary>
        /// Passed unchanged into TOURPOS_POSITIONS_TYP of the new row.
        /// </summary>
        int m_iPositionsTyp;

        public static CTourstopErfassen ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourID, string strTourPosID, int iPositionsTyp)
        {
            return new CTourstopErfassen(grafikAdapter, parent, strTourID, strTourPosID, iPositionsTyp);
        }

        public CTourstopErfassen(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourID, string strTourPosID, int iPositionsTyp)
            : base(607, grafikAdapter, parent, true)
        {
            m_strTourID = strTourID;
            m_strTourPosID = strTourPosID;
            m_iPositionsTyp = iPositionsTyp;

            InitializePage();
        }

        /// <summary>
        /// Customer number IDC_KDNR, name IDC_NAME1, street IDC_STRASSE, zip IDC_PLZ and town IDC_ORT,
        /// all read by OnOk.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(TourenUtils.GetKundenName(m_strTourID, m_strTourPosID));

            AddTopButton(LNG.DE(282), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            // Focus starts on the customer number, the first required field.
            AddEditBox(CWKLNG.NOWKT("IDC_KDNR"), BelowPreviousElement, EditTextProps(1), string.Empty, NullWkEventHandler).DoFocus(0);
            AddEditBox(CWKLNG.NOWKT("IDC_NAME1"), BelowPreviousElement, EditTextProps(1), string.Empty, NullWkEventHandler);
            AddEditBox(CWKLNG.NOWKT("IDC_STRASSE"), BelowPreviousElement, EditTextProps(1), string.Empty, NullWkEventHandler);
            // Zip and town share one row, taking 0.3 and 0.7 of the width.
            AddEditBox(CWKLNG.NOWKT("IDC_PLZ"), BelowPreviousElement, EditTextProps(0.3), string.Empty, NullWkEventHandler);
            AddEditBox(CWKLNG.NOWKT("IDC_ORT"), LocateRightOfPreviousElement, EditTextProps(0.7), string.Empty, NullWkEventHandler);

            ResumePageLayout(RootElement);
        }

        string Text(string strID)
        {
            // Trimming means a field holding only spaces counts as empty in OnOk's check.
            return ((IWkHasText)GetElement(CWKLNG.NOWKT(strID))).Text.Trim();
        }

        public void OnOk(object sender, EventArgs e)
        {
            // The keyboard is hidden before validation, so it is also closed when an error is
            // shown.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            string strKdNr = Text("IDC_KDNR");
            string strName1 = Text("IDC_NAME1");
            // Only customer number and name are required; street, zip and town may be empty.
            if (string.IsNullOrEmpty(strKdNr) || string.IsNullOrEmpty(strName1))
            {
                ShowError(LNG.DE(46379));
                return;
            }

            // Customer type and tank id are empty here. WriteSatzart102 on the next line receives
            // the town before the zip, unlike TourPosAnfuegen.
            TourPosAnfuegen(m_strTourID, strKdNr, "", strName1, Text("IDC_STRASSE"), Text("IDC_PLZ"), Text("IDC_ORT"), "", m_iPositionsTyp);
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart102(strKdNr, "", strName1, "", Text("IDC_STRASSE"), Text("IDC_ORT"), Text("IDC_PLZ"), "", "", "", "");

            // Returning with true asks the parent to refresh, so the new stop can appear; cancel
            // returns with false and writes nothing.
            ReturnToParent(true);
        }

        /// <summary>
        /// Appends a stop (next running number, status open) to the tour and returns its id.
        /// </summary>
        public static string TourPosAnfuegen(string strTourID, string strKdNr, string strKdArt, string strName1, string strStrasse, string strPLZ, string strOrt, string strTankID, int iPositionsTyp)
        {
            // 1 is kept only when MoveFirst finds no row; otherwise the highest running number
            // plus one is used, so a tour whose highest is 4 gets 5.
            int iLfNr = 1;
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT MAX(TOURPOS_LFNR) AS LFNR FROM Tourstation WHERE TOURPOS_TOURID = ?"), strTourID);
                if (cursor.MoveFirst())
                    iLfNr = cursor.GetInt(CWKLNG.NOWKT("LFNR")) + 1;

                // The id joins tour id and running number with a slash, for example tour T1 and
                // number 5 give T1/5.
                string strTourPosID = strTourID + CWKLNG.NOWKT("/") + iLfNr.ToString();
                // Status and deletion flag are written as literal 0; the parameters follow the
                // column order.
                cursor.SQLExecute(CWKLNG.NOWKT("INSERT INTO Tourstation (TOURPOS_ID, TOURPOS_TOURID, TOURPOS_LFNR, TOURPOS_KDNR, TOURPOS_KD_ART, TOURPOS_NAME1, TOURPOS_STRASSE, TOURPOS_PLZ, TOURPOS_ORT, TOURPOS_TANK_ID, TOURPOS_STATUS, TOURPOS_KZ_GELOESCHT, TOURPOS_POSITIONS_TYP) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, 0, 0, ?)"), strTourPosID, strTourID, iLfNr, strKdNr, strKdArt, strName1, strStrasse, strPLZ, strOrt, strTankID, iPositionsTyp);
                return strTourPosID;
            }
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            ReturnToParent(false);
        }

        /// <summary>
        /// Removes a stop and everything recorded for it: shipping units, order lines, load carrier
        /// movements, the return capture and the stop's movement data.
        /// </summary>
        public static void DeleteTourPos(string strTourID, string strTourPosID)
        {
            // A null or empty stop id returns at once and deletes nothing.
            if (string.IsNullOrEmpty(strTourPosID))
                return;

            string strPos = strTourPosID;
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                // Shipping units and order lines are removed whether the stop is their loading or
                // their unloading stop.
                cursor.SQLExecute(CWKLNG.NOWKT("DELETE FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = ? OR VE_ID_TOURPOS_ENTLADEN = ?"), strPos, strPos);
                cursor.SQLExecute(CWKLNG.NOWKT("DELETE FROM Auftragsposition WHERE AUPOS_ID_TOURPOS_LADEN = ? OR AUPOS_ID_TOURPOS_ENTLADEN = ?"), strPos, strPos);
                cursor.SQLExecute(CWKLNG.NOWKT("DELETE FROM Lademittelbewegungen WHERE LMB_TOURPOS_ID = ?"), strPos);
                cursor.SQLExecute(CWKLNG.NOWKT("DELETE FROM Rueckerfassung WHERE RUECK_TOURPOS_ID = ?"), strPos);
                cursor.SQLExecute(CWKLNG.NOWKT("DELETE FROM Tourstation WHERE TOURPOS_ID = ?"), strPos);
            }
            // Movement data are removed after the cursor is closed, by tour id and stop id.
            CTourBewegungsDaten.Instance.DELETE_TourPosDaten(strTourID, strTourPosID);
        }
    }
}
