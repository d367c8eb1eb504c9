/*
 * Reads and writes per-tour, per-tour-position and per-VE records in the tables
 * TourBewegungsDaten, TourPosBewegungsDaten, VEBewegungsDaten and VEBarcodesBewegungsDaten. It
 * builds SQL text and runs it through CDbCursorSql. One lazily created instance holds the only
 * shared state, the next VEBEWEG_ID, which is seeded from the table maximum on first use and
 * handed out under a lock. Most setters follow one path: look up the row id by its key columns,
 * insert a blank row when the lookup returns -1, look the id up again, then update one or a few
 * columns by that id. Readers copy columns into the TOUR_BEWEGUNGS_DATEN, TOURPOS_BEWEGUNGS_DATEN
 * and TOURVE_BEWEGUNGS_DATEN structures, and caller-supplied strings pass through SqlStr before
 * they are placed between quotes.
 */
using System;
using System.Linq;
using JalreRio;


namespace BusinessLogik
{
    using CWKLNG = PrabordDB.CWKLNG;

    /// <summary>
    /// Single-instance data access class: the constructor is private, so callers reach the methods
    /// only through Instance, and all row ids except VEBEWEG_ID are looked up from the database on
    /// every call.
    /// </summary>
    public class CTourBewegungsDaten
    {
        /// <summary>
        /// Next VEBEWEG_ID to hand out. The constructor sets it once to MAX(VEBEWEG_ID)+1, and
        /// after that only INSERT_LeerenTourVEDatensatz advances it, under a lock. If the
        /// constructor's query yields no row it stays at 0. Example: a stored maximum of 41 gives
        /// 42, and the next two inserts use 42 and 43.
        /// </summary>
        private int m_iVBewegId;
        /// <summary>
        /// Accessor for the one shared object. The first read of this property runs the private
        /// constructor and with it the MAX query that seeds the id counter.
        /// </summary>
        public static CTourBewegungsDaten Instance
        {
            get { return lazyInstance.Value; }
        }
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode runs the factory only once even when several threads
        /// ask at the same time, so the counter is seeded a single time.
        /// </summary>
        private static readonly Lazy<CTourBewegungsDaten> lazyInstance = new Lazy<CTourBewegungsDaten>(() => new CTourBewegungsDaten());

        //*********************************************************
        //*                                                       *
        //*       Konstruktor, Destruktor, etc.                   *
        //*                                                       *
        //*********************************************************
        #region Konstruktor, Destruktor, etc.

        //---------------------------------------------------------
        // CTourBewegungsDaten
        private CTourBewegungsDaten()
        {
            // The cursor is disposed by the using block as soon as the maximum has been read.
            using (var DbCursor = new CDbCursorSql())
            {

                string strSql = string.Format(CWKLNG.NOWKT("SELECT MAX(VEBEWEG_ID) AS MAXID FROM VEBewegungsDaten"));
                DbCursor.Open(strSql);
                if (DbCursor.MoveFirst())
                {
                    // Adding 1 makes the counter point at the first id above the stored maximum.
                    // VE ids are later taken from this counter and are not generated by the
                    // database.
                    m_iVBewegId = DbCursor.GetInt(CWKLNG.NOWKT("MAXID")) + 1;
                }
            }  
        }
        #endregion

        //*********************************************************
        //*                                                       *
        //*              Public - Funktionen                      *
        //*                                                       *
        //*********************************************************
        #region Public - Funktionen

        //---------------------------------------------------------
        // Deletes Tour in der Tabelle TourBewegungsDaten
        public void DELETE_TourDaten(string strTourID)
        { 
            // Removes every TourBewegungsDaten row carrying this TourID. Position, VE and barcode
            // rows are left untouched and have their own delete methods below.
            CDbCursorSql DbCursor = new CDbCursorSql();

            //Sql zum Löschen der Tour in TourBewegungsDaten
            string strSql = string.Format(CWKLNG.NOWKT("DELETE FROM TourBewegungsDaten WHERE TOURBEWEG_TOURID = '{0}'"), SqlStr(strTourID));
           
            // The statement has no optional parts: a null TourID becomes '' through SqlStr and
            // string.Format, and then only rows with an empty TourID match.
            DbCursor.SQLExecute(strSql);
        }

        //---------------------------------------------------------
        // Deletes Tour-Position in der Tabelle TourPosBewegungsDaten
        public void DELETE_TourPosDaten(string strTourID, string strTourPosID)
        { 
            // With a null or empty TourPosID the AND clause is not added, so every position row of
            // the tour is deleted. With a TourPosID given, only that one position is deleted.
            CDbCursorSql DbCursor = new CDbCursorSql();
        
            //Sql zum Löschen der Tour in TourPosBewegungsDaten
            string strSql = string.Format(CWKLNG.NOWKT("DELETE FROM TourPosBewegungsDaten WHERE TOURPOSBEWEG_TOURID = '{0}'"), SqlStr(strTourID));
            // eine bestimmte TourPos löschen
            if (!string.IsNullOrEmpty(strTourPosID))
            {
                // The leading space separates the added condition from the closing quote of the
                // WHERE part. Example: tour T1 and position P2 give "... TOURPOSBEWEG_TOURID =
                // 'T1' AND TOURPOSBEWEG_TOURPOSID = 'P2'".
                string strSql1 = string.Format(CWKLNG.NOWKT(" AND TOURPOSBEWEG_TOURPOSID = '{0}'"), SqlStr(strTourPosID));
                strSql += strSql1;
            }
            
            DbCursor.SQLExecute(strSql);
        }

        //-------------------------------------------------------
        // Delete Tour-VE in der Tabelle VEBewegungsDaten in den Tabelle VEBarcodesBewegungsDaten
        public void DELETE_TourVEDaten(string strTourID, string strTourPosID, string strVEID)
        { 
            // Deletes in two passes. First the VEBewegungsDaten rows matching the tour and the
            // optional position and VE filters are found by id and deleted. Then the
            // VEBarcodesBewegungsDaten rows matching the same filters on that table's own key
            // columns are deleted. One cursor object serves the select and both deletes.
            CDbCursorSql DbCursor = new CDbCursorSql();
            string strSql, strSql1;
            string strVEBewegListe = "";

            // The filter narrows step by step: tour only, tour plus position, tour plus VE, or all
            // three, depending on which optional arguments are non-empty.
            strSql = string.Format(CWKLNG.NOWKT("SELECT VEBEWEG_ID FROM VEBewegungsDaten WHERE VEBEWEG_TOURID = '{0}'"), SqlStr(strTourID));
            if (!string.IsNullOrEmpty(strTourPosID))
            {
                strSql1 = string.Format(CWKLNG.NOWKT(" AND VEBEWEG_TOURPOSID = '{0}'"), SqlStr(strTourPosID));
                strSql += strSql1;
            }
            if (!string.IsNullOrEmpty(strVEID))
            {
                strSql1 = string.Format(CWKLNG.NOWKT(" AND VEBEWEG_VEID = '{0}'"), SqlStr(strVEID));
                strSql += strSql1;
            }
            DbCursor.Open(strSql);
            //Sql zum Löschen der Tour in VEBewegungsDaten
            if ((DbCursor.MoveFirst())) 
            {
                // Collects the ids as a comma list. Example: rows 7 and 9 give "7,9,", which the
                // TrimEnd below turns into "7,9" for the IN clause.
                do
                {
                    int iVEBewegID = DbCursor.GetInt(CWKLNG.NOWKT("VEBEWEG_ID"));
                    string strBuffer1 = string.Format(CWKLNG.NOWKT("{0},"), iVEBewegID);
                    strVEBewegListe += strBuffer1;
                }
                while (DbCursor.MoveNext());
            }

            // Cuts only trailing commas. When nothing matched, the list stays empty and the first
            // DELETE is skipped, so no statement with an empty IN list is sent.
            strVEBewegListe = strVEBewegListe.TrimEnd(',');
            //Wenn nicht leer dann Datensätze in VEBewegungsDaten und VEBarcodesBewegungsDaten löschen
            if (!string.IsNullOrEmpty(strVEBewegListe))
            {
                strSql = string.Format(CWKLNG.NOWKT("DELETE FROM VEBewegungsDaten WHERE VEBEWEG_ID IN ({0})"), strVEBewegListe);
                DbCursor.SQLExecute(strSql);
            }

            // Barcode rows are matched by their own tour, position and VE columns and not by the
            // ids collected above. This delete therefore runs even when no VEBewegungsDaten row
            // was found.
            strSql = string.Format(CWKLNG.NOWKT("DELETE FROM VEBarcodesBewegungsDaten WHERE VEBEWEG_BARCODES_TOURID = '{0}'"), SqlStr(strTourID));
            if (!string.IsNullOrEmpty(strTourPosID))
            {
                strSql1 = string.Format(CWKLNG.NOWKT(" AND VEBEWEG_BARCODES_TOURPOSID = '{0}'"), SqlStr(strTourPosID));
                strSql += strSql1;
            }
            if (!string.IsNullOrEmpty(strVEID))
            {
                strSql1 = string.Format(CWKLNG.NOWKT(" AND VEBEWEG_BARCODES_VEID = '{0}'"), SqlStr(strVEID));
                strSql += strSql1;
            }

            DbCursor.SQLExecute(strSql);   
        }

        //---------------------------------------------------------
        // Anzahl der Datensaetze in der Tabelle VEBewegungsDaten 
        public int GET_TourVEDatenCount(string strTourID, string strTourPosID, string strVEID)
        {
            string strSql1;
            // Uses the same filters as GET_TourVEDaten: the position and VE conditions are added
            // only when their arguments are non-empty.
            string strSql = string.Format(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM VEBewegungsDaten WHERE VEBEWEG_TOURID='{0}' "), SqlStr(strTourID));
            if (!string.IsNullOrEmpty(strTourPosID))
            {
                strSql1 = string.Format(CWKLNG.NOWKT(" AND VEBEWEG_TOURPOSID = '{0}'"), SqlStr(strTourPosID));
                strSql += strSql1;
            }
            if (!string.IsNullOrEmpty(strVEID))
            {
                strSql1 = string.Format(CWKLNG.NOWKT(" AND VEBEWEG_VEID = '{0}'"), SqlStr(strVEID));
                strSql += strSql1;
            }
            using (var DbCursor = new CDbCursorSql())
            {

                DbCursor.Open(strSql);

                // Returns 0 when the cursor yields no row. Otherwise the result is the ANZ column
                // of the single aggregate row.
                if (!(DbCursor.MoveFirst()))
                {
                    return 0;
                }
                return DbCursor.GetInt(global::CWKLNG.NOWKT("ANZ"));
            } 
        }

        //---------------------------------------------------------
        // Select in VEBewegungsDaten 
        public TOURVE_BEWEGUNGS_DATEN[] GET_TourVEDaten(string strTourID, string strTourPosID, string strVEID)
        {
            // Overload without the LS position filter. It passes null, so the barcodes of each
            // entry are not restricted by VEBEWEG_BARCODES_AUPOSID.
            return GET_TourVEDaten(strTourID, strTourPosID, strVEID, null);
        }

        //---------------------------------------------------------
        // Select in VEBewegungsDaten (=> mit LS-TourPosId zugeordneten Barcodes!)
        public TOURVE_BEWEGUNGS_DATEN[] GET_TourVEDaten(string strTourID, string strTourPosID, string strVEID, string strLSTourPosID)
        {
            // Returns one TOURVE_BEWEGUNGS_DATEN per matching VEBewegungsDaten row, each holding
            // the barcodes read by a second query for that row. With no match the result is a
            // zero-length array, never null.
            string strSql1;
            // Sql zum Lesen in VEBewegungsDaten
            string strSql = string.Format(CWKLNG.NOWKT("SELECT * FROM VEBewegungsDaten WHERE VEBEWEG_TOURID='{0}'"), SqlStr(strTourID));

            if (!string.IsNullOrEmpty(strTourPosID))
            {
                strSql1 = string.Format(CWKLNG.NOWKT(" AND VEBEWEG_TOURPOSID = '{0}'"), SqlStr(strTourPosID));
                strSql += strSql1;
            }
            if (!string.IsNullOrEmpty(strVEID))
            {
                strSql1 = string.Format(CWKLNG.NOWKT(" AND VEBEWEG_VEID = '{0}'"), SqlStr(strVEID));
                strSql += strSql1;
            }
            // Sorting by position and then by VE fixes the order in which callers see the entries.
            strSql += global::CWKLNG.NOWKT(" ORDER BY VEBEWEG_TOURPOSID, VEBEWEG_VEID");

            CDbCursorSql DbCursor = new CDbCursorSql();
            DbCursor.Open(strSql);
           
            // This zero-length array is what callers get back when MoveFirst finds nothing.
            TOURVE_BEWEGUNGS_DATEN[] TourVEDaten = new TOURVE_BEWEGUNGS_DATEN[0];
            int iTourVEDaten = 0;

            if ((!DbCursor.MoveFirst()))
            {
                return TourVEDaten;
            }
            // The array is sized from the cursor's row count before the loop, and iTourVEDaten
            // fills it one slot per row.
            TourVEDaten = new TOURVE_BEWEGUNGS_DATEN[DbCursor.Count()];
            do
            {
                int iVEBewegID = DbCursor.GetInt(CWKLNG.NOWKT("VEBEWEG_ID"));
                // The parameters are overwritten with the current row's key values. The barcode
                // query below therefore filters by this row's tour, position and VE, not by the
                // caller's possibly empty filters. Only strLSTourPosID keeps the caller's value.
                strTourID = DbCursor.GetString(CWKLNG.NOWKT("VEBEWEG_TOURID"));
                strTourPosID = DbCursor.GetString(CWKLNG.NOWKT("VEBEWEG_TOURPOSID"));
                strVEID = DbCursor.GetString(CWKLNG.NOWKT("VEBEWEG_VEID"));
                int iVEBewegAnzahl = DbCursor.GetInt(CWKLNG.NOWKT("VEBEWEG_ANZ"));
                string strVEBewegPackart = DbCursor.GetString(CWKLNG.NOWKT("VEBEWEG_PACKART"));

                TourVEDaten[iTourVEDaten] = new TOURVE_BEWEGUNGS_DATEN();
                TourVEDaten[iTourVEDaten].strTourID = strTourID;
                TourVEDaten[iTourVEDaten].strTourPosID = strTourPosID;
                TourVEDaten[iTourVEDaten].strVEID = strVEID;
                TourVEDaten[iTourVEDaten].iVEBewegAnzahl = iVEBewegAnzahl;
                TourVEDaten[iTourVEDaten].strVEBewegPackart = strVEBewegPackart;

                // The barcode list of this entry starts empty before the inner loop appends to it.
                TourVEDaten[iTourVEDaten].m_aTourVEBarcodes.Clear();

                // Sql zum Lesen in VEBarcodesBewegungsDaten
                strSql = string.Format(CWKLNG.NOWKT("SELECT * FROM VEBarcodesBewegungsDaten WHERE VEBEWEG_BARCODES_TOURID = '{0}'"), SqlStr(strTourID));

                // Both conditions test the row's own values. An empty position or VE stored in the
                // row leaves that column unfiltered for the barcode lookup.
                if (!string.IsNullOrEmpty(strTourPosID))
                {
                    strSql1 = string.Format(CWKLNG.NOWKT(" AND VEBEWEG_BARCODES_TOURPOSID = '{0}'"), SqlStr(strTourPosID));
                    strSql += strSql1;
                }

                if (!string.IsNullOrEmpty(strVEID))
                {
                    strSql1 = string.Format(CWKLNG.NOWKT(" AND VEBEWEG_BARCODES_VEID = '{0}'"), SqlStr(strVEID));
                    strSql += strSql1;
                }
                // Only the four-argument overload can set this. It limits the barcodes to those
                // whose VEBEWEG_BARCODES_AUPOSID equals the given LS position.
                if (!string.IsNullOrEmpty(strLSTourPosID))
                {
                    strSql1 = string.Format(CWKLNG.NOWKT(" AND VEBEWEG_BARCODES_AUPOSID = '{0}'"), SqlStr(strLSTourPosID));
                    strSql += strSql1;
                }


                // A second cursor is used because the outer one is still positioned on the current
                // VE row and is advanced only after this block.
                using (var DbCursor1 = new CDbCursorSql())
                {

                    DbCursor1.Open(strSql);


                    //Scanned Barcode  in VEBarcodesBewegungsDaten Struktur schreiben
                    if ((DbCursor1.MoveFirst()))
                    {
                        do
                        {
                            // Each barcode row becomes a TOURVE_SCANBARCODE with eleven mapped
                            // columns and is appended to the current entry in the order the query
                            // returns it.
                            TOURVE_SCANBARCODE TourVEBarcode = new TOURVE_SCANBARCODE();

                            TourVEBarcode.strLSPosID = DbCursor1.GetString(CWKLNG.NOWKT("VEBEWEG_BARCODES_AUPOSID"));
                            TourVEBarcode.strProdukt = DbCursor1.GetString(CWKLNG.NOWKT("VEBEWEG_BARCODES_WAREN_BEZEICHNUNG"));
                            TourVEBarcode.strBarcode = DbCursor1.GetString(CWKLNG.NOWKT("VEBEWEG_BARCODES_BARCODE"));
                            TourVEBarcode.iLaden = DbCursor1.GetInt(CWKLNG.NOWKT("VEBEWEG_BARCODES_TAETIGKEIT"));
                            TourVEBarcode.iZuordArt = DbCursor1.GetInt(CWKLNG.NOWKT("VEBEWEG_BARCODES_ZUORD_ART"));
                            TourVEBarcode.iBarcodeEbene = DbCursor1.GetInt(CWKLNG.NOWKT("VEBEWEG_BARCODES_EBENE"));
                            TourVEBarcode.strVerpackungID = DbCursor1.GetString(CWKLNG.NOWKT("VEBEWEG_BARCODES_VPID"));
                            TourVEBarcode.strTourID = DbCursor1.GetString(CWKLNG.NOWKT("VEBEWEG_BARCODES_TOURID"));
                            TourVEBarcode.strTourPosID = DbCursor1.GetString(CWKLNG.NOWKT("VEBEWEG_BARCODES_TOURPOSID"));
                            TourVEBarcode.strVEID = DbCursor1.GetString(CWKLNG.NOWKT("VEBEWEG_BARCODES_VEID"));
                            TourVEBarcode.strPalette = DbCursor1.GetString(CWKLNG.NOWKT("VEBEWEG_BARCODES_PALETTE"));
                            TourVEDaten[iTourVEDaten].m_aTourVEBarcodes.Add(TourVEBarcode);
                         }
                        while (DbCursor1.MoveNext());
                    }

                }
                // Advanced once per outer row, including rows that have no barcodes, so each slot
                // up to the counted size is filled.
                iTourVEDaten++;
                
            }
            while (DbCursor.MoveNext());

            return TourVEDaten;
        }
        //---------------------------------------------------------
        //liefert die VEBewegungsDatenId

        public int GetTourVEBewegungsDatenID(string strTourID, string strTourPosID, string strVEID)
        {
            // -1 is the "not found" value that SetBarcode and SetAnzahlPackart test for before
            // they insert a blank VE row.
            int iVBewegID = -1;
            // Any null key returns -1 at once. After trailing blanks are trimmed, an empty tour or
            // position also gives -1, while an empty VEID is still looked up as ''.
            if (strTourID == null || strTourPosID == null || strVEID == null)
            {
                return iVBewegID;
            }
            // Only trailing spaces are cut, so "T1  " is searched as "T1". The other methods in
            // this class pass their keys untrimmed.
            strTourID = strTourID.TrimEnd();
            strTourPosID = strTourPosID.TrimEnd();
            strVEID = strVEID.TrimEnd();
            if (strTourID.Length == 0 || strTourPosID.Length == 0)
            {
                return iVBewegID;
            }
            using (var DbCursor = new CDbCursorSql())
            {

                string strSql;
                strSql = string.Format(CWKLNG.NOWKT("SELECT VEBEWEG_ID FROM VEBewegungsDaten WHERE VEBEWEG_TOURID = '{0}' AND VEBEWEG_TOURPOSID = '{1}' AND VEBEWEG_VEID = '{2}'"),

                                                      SqlStr(strTourID), SqlStr(strTourPosID), SqlStr(strVEID));
                DbCursor.Open(strSql);

                // If several rows share the key, the id of the first row the cursor returns is
                // used.
                if ((DbCursor.MoveFirst()))
                {
                    iVBewegID = DbCursor.GetInt(CWKLNG.NOWKT("VEBEWEG_ID"));
                }
            }
            return iVBewegID;
        }
        //---------------------------------------------------------
        // Insert VE-Bewegungs-Daten 
        public int INSERT_LeerenTourVEDatensatz(string strTourID, string strTourPosID, string strVEID)
        {
            // Creates a VEBewegungsDaten row that holds only the id and the three key columns, and
            // returns the id it used.
            var iVBewegID = 0;
            // The counter is read and advanced inside a lock on the shared instance, so concurrent
            // callers in this process each get a different value. Example: with the counter at 42,
            // two calls receive 42 and 43 and leave it at 44.
            lock (Instance)
            {
                iVBewegID = m_iVBewegId++;
            }

            using (var DbCursor = new CDbCursorSql())
            {
                string strSql;
                // The id is written explicitly from the counter; the column and value lists both
                // hold four entries in the same order.
                strSql = CWKLNG.NOWKT("INSERT INTO VEBewegungsDaten ");
                strSql += CWKLNG.NOWKT("( ");
                strSql += CWKLNG.NOWKT("VEBEWEG_ID, ");
                strSql += CWKLNG.NOWKT("VEBEWEG_TOURID, ");
                strSql += CWKLNG.NOWKT("VEBEWEG_TOURPOSID, ");
                strSql += CWKLNG.NOWKT("VEBEWEG_VEID");
                strSql += CWKLNG.NOWKT(") ");

                strSql += CWKLNG.NOWKT("VALUES ");
                strSql += CWKLNG.NOWKT("( ");
                string strBuffer = string.Format(CWKLNG.NOWKT(" {0}, "), iVBewegID);
                strSql += strBuffer;
                strBuffer = string.Format(CWKLNG.NOWKT(" '{0}', "), SqlStr(strTourID));
                strSql += strBuffer;
                strBuffer = string.Format(CWKLNG.NOWKT(" '{0}', "), SqlStr(strTourPosID));
                strSql += strBuffer;
                strBuffer = string.Format(CWKLNG.NOWKT(" '{0}'  "), SqlStr(strVEID));
                strSql += strBuffer;
                strSql += CWKLNG.NOWKT(") ");

                DbCursor.SQLExecute(strSql);
            }
            return iVBewegID;
        }
        //---------------------------------------------------------
        // Barcode in der Tabelle Barcodes Bewegungs-Daten speichern
        public void SetBarcode(string strTourID, string strTourPosID, string strVEID, string strLSPosID, string strProdukt, string strBarcode, int iLaden, int iZuordArt, int iBarcodeEbene, string strVerpackungID)
        {

            // Makes sure a VEBewegungsDaten row exists for the tour, position and VE. Then it
            // either inserts the barcode or, when that barcode is already stored, replaces only
            // its product text.
            int iVBewegID = GetTourVEBewegungsDatenID(strTourID, strTourPosID, strVEID);
            // noch nicht erfasster Datensatz
            if (iVBewegID == -1)
            {
                // The id returned by the insert is not used; the row is looked up again, so the
                // trimming and empty-key rules of GetTourVEBewegungsDatenID apply. With an empty
                // TourPosID the lookup stays at -1 and the exception below follows the insert.
                INSERT_LeerenTourVEDatensatz(strTourID, strTourPosID, strVEID);
                iVBewegID = GetTourVEBewegungsDatenID(strTourID, strTourPosID, strVEID);
                if (iVBewegID == -1)
                {
                    // The message comes from WKT_ with a fixed number. Nothing is written to
                    // VEBarcodesBewegungsDaten in this case.
                    throw new WkException(global::CWKLNG.WKT_(74707));
                }
            }

            string strSql;

            using (var DbCursor = new CDbCursorSql())
            {

                //VEBewegungsDaten Datensatz Update(TourID, VEID, TourPosId) schreiben
                strSql = string.Format(CWKLNG.NOWKT("UPDATE VEBewegungsDaten SET VEBEWEG_TOURID = '{0}', VEBEWEG_TOURPOSID = '{1}', VEBEWEG_VEID = '{2}' WHERE VEBEWEG_ID = {3}"),
                                                       SqlStr(strTourID), SqlStr(strTourPosID), SqlStr(strVEID), iVBewegID);

                // Writes the three key columns again, with the values as passed (untrimmed), on
                // the row found by id.
                DbCursor.SQLExecute(strSql);
            }
            // möglicherweise gibt es den Datensatz schon ?
            bool bExistsBarcodeID = ExistsVeBewegBarcodesID(strTourID, strTourPosID, strVEID, strBarcode);

            {
                // Whether the same barcode is already stored for this tour, position and VE
                // decides between INSERT and UPDATE.
                CDbCursorSql DbCursor1 = new CDbCursorSql();

                // neuer Datensatz, also INSERT
                //VEBarcodesBewegungsDaten Datensatz (mit alle Felder) schreiben
                if (!bExistsBarcodeID)
                {
                    string strSql2;
                    // The new barcode row points to its VE row through VEBEWEG_BARCODES_VEBEWEG_ID
                    // and also stores tour, position and VE directly. The eleven columns and
                    // eleven values must stay in the same order.
                    strSql2 = CWKLNG.NOWKT("INSERT INTO VEBarcodesBewegungsDaten ");
                    strSql2 += CWKLNG.NOWKT("( ");
                    strSql2 += CWKLNG.NOWKT("VEBEWEG_BARCODES_VEBEWEG_ID, ");
                    strSql2 += CWKLNG.NOWKT("VEBEWEG_BARCODES_BARCODE, ");
                    strSql2 += CWKLNG.NOWKT("VEBEWEG_BARCODES_AUPOSID, ");
                    strSql2 += CWKLNG.NOWKT("VEBEWEG_BARCODES_WAREN_BEZEICHNUNG, ");
                    strSql2 += CWKLNG.NOWKT("VEBEWEG_BARCODES_TAETIGKEIT, ");
                    strSql2 += CWKLNG.NOWKT("VEBEWEG_BARCODES_ZUORD_ART, ");
                    strSql2 += CWKLNG.NOWKT("VEBEWEG_BARCODES_EBENE, ");
                    strSql2 += CWKLNG.NOWKT("VEBEWEG_BARCODES_VPID, ");
                    strSql2 += CWKLNG.NOWKT("VEBEWEG_BARCODES_TOURID, ");
                    strSql2 += CWKLNG.NOWKT("VEBEWEG_BARCODES_TOURPOSID ,");
                    strSql2 += CWKLNG.NOWKT("VEBEWEG_BARCODES_VEID");
                    strSql2 += CWKLNG.NOWKT(") ");

                    strSql2 += CWKLNG.NOWKT("VALUES ");
                    strSql2 += CWKLNG.NOWKT("( ");
                    string strBuffer2 = string.Format(CWKLNG.NOWKT(" {0}, "), iVBewegID);
                    strSql2 += strBuffer2;
                    strBuffer2 = string.Format(CWKLNG.NOWKT(" '{0}', "), SqlStr(strBarcode));
                    strSql2 += strBuffer2;
                    strBuffer2 = string.Format(CWKLNG.NOWKT(" '{0}', "), SqlStr(strLSPosID));
                    strSql2 += strBuffer2;
                    strBuffer2 = string.Format(CWKLNG.NOWKT(" '{0}', "), SqlStr(strProdukt));
                    strSql2 += strBuffer2;
                    // Numbers are written unquoted; strings are quoted after passing through
                    // SqlStr.
                    strBuffer2 = string.Format(CWKLNG.NOWKT(" {0}, "), iLaden);
                    strSql2 += strBuffer2;
                    strBuffer2 = string.Format(CWKLNG.NOWKT(" {0}, "), iZuordArt);
                    strSql2 += strBuffer2;
                    strBuffer2 = string.Format(CWKLNG.NOWKT(" {0}, "), iBarcodeEbene);
                    strSql2 += strBuffer2;
                    strBuffer2 = string.Format(CWKLNG.NOWKT(" '{0}', "), SqlStr(strVerpackungID));
                    strSql2 += strBuffer2;
                    strBuffer2 = string.Format(CWKLNG.NOWKT(" '{0}', "), SqlStr(strTourID));
                    strSql2 += strBuffer2;
                    strBuffer2 = string.Format(CWKLNG.NOWKT(" '{0}', "), SqlStr(strTourPosID));
                    strSql2 += strBuffer2;
                    strBuffer2 = string.Format(CWKLNG.NOWKT(" '{0}' "), SqlStr(strVEID));
                    strSql2 += strBuffer2;
                    strSql2 += CWKLNG.NOWKT(") ");
                    DbCursor1.SQLExecute(strSql2);
                }
                // existierender Datensatz --> hier ist nur das Produkt neu, sonst alles gleich
                // es kann durch loeschen eines Produktes (aelteres Produkt usw.) sein, dass es auf einmal das gleiche Prod ist
                // Insert zwischen 2 Records
                else
                {
                    string strSql3;
                    // Only the product text changes. The row is matched by tour, position, VE and
                    // barcode, so every row with that combination receives the new text.
                    strSql3 = string.Format(CWKLNG.NOWKT("UPDATE VEBarcodesBewegungsDaten SET VEBEWEG_BARCODES_WAREN_BEZEICHNUNG = '{0}' "),
                                       SqlStr(strProdukt));

                    // strSql is reused to join the SET part and the WHERE part; the WHERE text
                    // follows the trailing space of the SET part.
                    strSql = strSql3;
                    strSql3 = string.Format(CWKLNG.NOWKT("WHERE VEBEWEG_BARCODES_TOURID = '{0}' AND VEBEWEG_BARCODES_TOURPOSID = '{1}' AND VEBEWEG_BARCODES_VEID = '{2}' AND VEBEWEG_BARCODES_BARCODE = '{3}'"),
                                       SqlStr(strTourID), SqlStr(strTourPosID), SqlStr(strVEID), SqlStr(strBarcode));
                    strSql += strSql3;
                    DbCursor1.SQLExecute(strSql);
                }
            }
                
        }
        /// <summary>
        /// Stores the count and packaging kind on the VE row, creating the row first if needed.
        /// When the row still cannot be found it throws the same WkException as SetBarcode.
        /// </summary>
        public void SetAnzahlPackart(string strTourID, string strTourPosID, string strVEID, int iVEBewegAnzahl, string strVEBewegPackart)
        {

            int iVBewegID = GetTourVEBewegungsDatenID(strTourID, strTourPosID, strVEID);

            if (iVBewegID == -1)
            {
                INSERT_LeerenTourVEDatensatz(strTourID, strTourPosID, strVEID);
                iVBewegID = GetTourVEBewegungsDatenID(strTourID, strTourPosID, strVEID);
                if (iVBewegID == -1)
                {
                    throw new WkException(global::CWKLNG.WKT_(74707));
                }
            }

            using (var DbCursor = new CDbCursorSql())
            {

                //VEBewegungsDaten Datensatz Update(Anz + Packart) schreiben
                string strSql = string.Format(CWKLNG.NOWKT("UPDATE VEBewegungsDaten SET VEBEWEG_ANZ = {0}, VEBEWEG_PACKART = '{1}' WHERE VEBEWEG_ID = {2}"),
                                                       iVEBewegAnzahl, SqlStr(strVEBewegPackart), iVBewegID);

                // The count goes in unquoted and the packaging kind quoted after SqlStr. Example:
                // 3 and K give "SET VEBEWEG_ANZ = 3, VEBEWEG_PACKART = 'K'".
                DbCursor.SQLExecute(strSql);
            }
        }
        //---------------------------------------------------------
        //prüft ob das Barcode für die VE in der DB schon existiert
        public bool ExistsVeBewegBarcodesID(string strTourID, string strTourPosID, string strVEID, string strBarcode)
        {
            // Returns true when at least one barcode row matches. The position takes part in the
            // match only when strTourPosID is non-empty, so an empty position checks the barcode
            // across all positions of that tour and VE.
            bool bRetVal = false;


            using (var DbCursor = new CDbCursorSql())
            {

                string strSql;
                // The first fragment ends with a space, and the appended condition relies on it
                // because strSql1 starts directly with AND.
                strSql = CWKLNG.NOWKT("SELECT VEBEWEG_BARCODES_ID FROM VEBarcodesBewegungsDaten WHERE ") +
                         string.Format(CWKLNG.NOWKT("VEBEWEG_BARCODES_TOURID = '{0}' AND VEBEWEG_BARCODES_VEID = '{1}' AND VEBEWEG_BARCODES_BARCODE = '{2}' "),
                                       SqlStr(strTourID), SqlStr(strVEID), SqlStr(strBarcode));
                if (!string.IsNullOrEmpty(strTourPosID))
                {
                    string strSql1;
                    strSql1 = string.Format(CWKLNG.NOWKT("AND VEBEWEG_BARCODES_TOURPOSID = '{0}'"), SqlStr(strTourPosID));
                    strSql += strSql1;
                }

                DbCursor.Open(strSql);

                if ((DbCursor.MoveFirst()))
                {
                    bRetVal = true;
                }
            }
            return bRetVal;
        }
        //---------------------------------------------------------
        // löscht ein Barcode aus der DB
        public void DeleteBarcode(string strTourID, string strTourPosID, string strVEID, string strBarcode)
        {
            // Deletes by all four values with no optional parts, so a null or empty position
            // matches only rows whose position is ''.
            string strSql = string.Format(CWKLNG.NOWKT("DELETE FROM VEBarcodesBewegungsDaten WHERE VEBEWEG_BARCODES_TOURID = '{0}' AND VEBEWEG_BARCODES_TOURPOSID = '{1}' AND VEBEWEG_BARCODES_VEID = '{2}' AND VEBEWEG_BARCODES_BARCODE = '{3}'"),
                                                          SqlStr(strTourID), SqlStr(strTourPosID), SqlStr(strVEID), SqlStr(strBarcode));
           
            using (var DbCursor = new CDbCursorSql())
            {
                DbCursor.SQLExecute(strSql);
            }
                
        }
        //-------------------------------------------------------
        // Akt TourPos unterbrochen Set
        public void SetAktTourPosUnterbrochen(string strTourID, int iAktTourPosUnterbrochen)
        {
            // A null or empty TourID ends the call without writing anything.
            if (string.IsNullOrEmpty(strTourID))
            {
                return;
            }
            int iTourBewegID = -1;
            // liefert TourBewegungsID falls vorhanden
            iTourBewegID = GetTourBewegungsDatenID(strTourID);
            // noch nicht erfasster Datensatz
            if (iTourBewegID == -1)
            {
                // Creates the blank tour row, which holds -1 in this column, and reads its id
                // back. The update below then replaces the -1 with the given value.
                INSERT_LeerenTourDatensatz(strTourID);
                iTourBewegID = GetTourBewegungsDatenID(strTourID);
            }

            CDbCursorSql DbCursor = new CDbCursorSql();
            // Sql zum  Update der Tour in TourBewegungsDaten

            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourBewegungsDaten SET TOURBEWEG_AKT_TOURPOS_UNTERBROCHEN = {0}"), iAktTourPosUnterbrochen);
            // The WHERE part is added separately; its leading space separates it from the value
            // that ends the SET part.
            string strSql1 = string.Format(CWKLNG.NOWKT(" WHERE TOURBEWEG_ID = {0}"), iTourBewegID);

            strSql += strSql1;
            DbCursor.SQLExecute(strSql);
                        
        }

        //-------------------------------------------------------
        // Km Tour-Start Set
        public void SetKilomterstandBeiTourStart(string strTourID, double dKmTourStart)
        {
            // A null or empty TourID returns without effect. Otherwise the tour row is found or
            // created before the mileage is written.
            if (string.IsNullOrEmpty(strTourID))
            {
                return;
            }
            int iTourBewegID = -1;
            // liefert TourBewegungsID falls vorhanden
            iTourBewegID = GetTourBewegungsDatenID(strTourID);
            // noch nicht erfasster Datensatz
            if (iTourBewegID == -1)
            {
                INSERT_LeerenTourDatensatz(strTourID);
                iTourBewegID = GetTourBewegungsDatenID(strTourID);
            }

            // The value text comes from ToString in the current culture with commas changed to
            // points. Example: under a culture with a comma decimal separator, 12345,6 is written
            // as 12345.6.
            CDbCursorSql DbCursor = new CDbCursorSql();
            // Sql zum  Update der Tour in TourBewegungsDaten

            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourBewegungsDaten SET TOURBEWEG_KM_TOURSTART = {0} "), dKmTourStart.ToString().Replace(',', '.'));
            string strSql1 = string.Format(CWKLNG.NOWKT(" WHERE TOURBEWEG_ID = {0}"), iTourBewegID);

            strSql += strSql1;
            DbCursor.SQLExecute(strSql);
                        
        }

        //-------------------------------------------------------
        // Km Tour-Ende Set
        public void SetKilomterstandBeiTourEnde(string strTourID, double dKmTourEnde)
        {
            // Same flow as the tour-start mileage, writing TOURBEWEG_KM_TOURENDE instead. A null
            // or empty TourID returns without effect.
            if (string.IsNullOrEmpty(strTourID))
            {
                return;
            }
            int iTourBewegID = -1;
            // liefert TourBewegungsID falls vorhanden
            iTourBewegID = GetTourBewegungsDatenID(strTourID);
            // noch nicht erfasster Datensatz
            if (iTourBewegID == -1)
            {
                INSERT_LeerenTourDatensatz(strTourID);
                iTourBewegID = GetTourBewegungsDatenID(strTourID);
            }

            // The double is formatted the same way as in the other mileage setters, with commas
            // changed to points before it enters the SQL text.
            CDbCursorSql DbCursor = new CDbCursorSql();
            // Sql zum  Update der Tour in TourBewegungsDaten

            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourBewegungsDaten SET TOURBEWEG_KM_TOURENDE = {0} "), dKmTourEnde.ToString().Replace(',', '.'));
            string strSql1 = string.Format(CWKLNG.NOWKT(" WHERE TOURBEWEG_ID = {0}"), iTourBewegID);

            strSql += strSql1;
            DbCursor.SQLExecute(strSql);
            
        }

        //-------------------------------------------------------
        // Maut Tour-Ende Set
        public void SetMautBeiTourEnde(string strTourID, double dMautTourEnde)
        {
            // Stores the toll amount at tour end on the tour row, which is created blank first if
            // it is missing.
            if (string.IsNullOrEmpty(strTourID))
            {
                return;
            }
            int iTourBewegID = -1;
            // liefert TourBewegungsID falls vorhanden
            iTourBewegID = GetTourBewegungsDatenID(strTourID);
            // noch nicht erfasster Datensatz
            if (iTourBewegID == -1)
            {
                INSERT_LeerenTourDatensatz(strTourID);
                iTourBewegID = GetTourBewegungsDatenID(strTourID);
            }

            // The amount is written unquoted after the comma-to-point change. The blank row starts
            // with 0.0 in this column.
            CDbCursorSql DbCursor = new CDbCursorSql();
            // Sql zum  Update der Tour in TourBewegungsDaten

            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourBewegungsDaten SET TOURBEWEG_MAUT_TOURENDE = {0} "), dMautTourEnde.ToString().Replace(',', '.'));
            string strSql1 = string.Format(CWKLNG.NOWKT(" WHERE TOURBEWEG_ID = {0}"), iTourBewegID);

            strSql += strSql1;
            DbCursor.SQLExecute(strSql);
                        
        }

        //-------------------------------------------------------
        // TourRueckmeldeDatei Set
        public void SetTourRueckmeldeDatei(string strTourID, string strSetRueckmeldeDatei)
        {
            // There is no early check on the TourID. For an empty one the lookup returns -1, the
            // blank insert returns at once, and the update is sent with TOURBEWEG_ID = -1.
            int iTourBewegID = GetTourBewegungsDatenID(strTourID);

            CDbCursorSql DbCursor = new CDbCursorSql();

            if (iTourBewegID == -1)
            {
                INSERT_LeerenTourDatensatz(strTourID);
                iTourBewegID = GetTourBewegungsDatenID(strTourID);
            }
            // Sql zum  Update der Rueckmeldedatei in TourBewegungsDaten
            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourBewegungsDaten SET TOURBEWEG_TOURID = '{0}', TOURBEWEG_RUECKMELDE_DATEI = '{1}' WHERE TOURBEWEG_ID = {2}"),
                                                       SqlStr(strTourID), SqlStr(strSetRueckmeldeDatei), iTourBewegID);

            // Sets the TourID column again to the same value the row was found by, together with
            // the file name after SqlStr.
            DbCursor.SQLExecute(strSql);
                        
        }

        //-------------------------------------------------------
        // Datum/Uhrzeit Tour-Start Set
        public void SetDateTimeTourStart(string strTourID, COleDateTime odtDateTimeTourStart)
        {
            // Stores the tour start time on the tour row; a null or empty TourID leaves the table
            // unchanged.
            if (string.IsNullOrEmpty(strTourID))
            {
                return;
            }
            int iTourBewegID = -1;
            // liefert TourBewegungsID falls vorhanden
            iTourBewegID = GetTourBewegungsDatenID(strTourID);
            // noch nicht erfasster Datensatz
            if (iTourBewegID == -1)
            {
                INSERT_LeerenTourDatensatz(strTourID);
                iTourBewegID = GetTourBewegungsDatenID(strTourID);
            }

            // The date text comes from ToSqlDateTime and is placed between quotes without passing
            // through SqlStr.
            CDbCursorSql DbCursor = new CDbCursorSql();
            // Sql zum  Update der Tour in TourBewegungsDaten

            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourBewegungsDaten SET TOURBEWEG_TOURSTART_DATUM = '{0}'"), odtDateTimeTourStart.ToSqlDateTime());
            string strSql1 = string.Format(CWKLNG.NOWKT(" WHERE TOURBEWEG_ID = {0}"), iTourBewegID);

            strSql += strSql1;
            DbCursor.SQLExecute(strSql);
                        
        }

        //-------------------------------------------------------
        // Datum/Uhrzeit Tour-Ende Set
        public void SetDateTimeTourEnde(string strTourID, COleDateTime odtDateTimeTourEnde)
        {
            // Stores the tour end time following the same find-or-create path as the start time.
            if (string.IsNullOrEmpty(strTourID))
            {
                return;
            }
            int iTourBewegID = -1;
            // liefert TourBewegungsID falls vorhanden
            iTourBewegID = GetTourBewegungsDatenID(strTourID);
            // noch nicht erfasster Datensatz
            if (iTourBewegID == -1)
            {
                INSERT_LeerenTourDatensatz(strTourID);
                iTourBewegID = GetTourBewegungsDatenID(strTourID);
            }

            // The blank row already holds the insert-time date text in TOURBEWEG_TOURENDE_DATUM,
            // and this update overwrites it.
            CDbCursorSql DbCursor = new CDbCursorSql();
            // Sql zum  Update der Tour in TourBewegungsDaten

            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourBewegungsDaten SET TOURBEWEG_TOURENDE_DATUM = '{0}'"), odtDateTimeTourEnde.ToSqlDateTime());
            string strSql1 = string.Format(CWKLNG.NOWKT(" WHERE TOURBEWEG_ID = {0}"), iTourBewegID);

            strSql += strSql1;
            DbCursor.SQLExecute(strSql);            
                        
        }

        //-------------------------------------------------------
        // Datum/Uhrzeit Pruduktion Set
        public void SetProduktionsDatum(string strTourID, COleDateTime odtProduktionsDatum)
        {
            // Stores the production date on the tour row; the row is created blank first if it is
            // missing.
            if (string.IsNullOrEmpty(strTourID))
            {
                return;
            }
            int iTourBewegID = -1;
            // liefert TourBewegungsID falls vorhanden
            iTourBewegID = GetTourBewegungsDatenID(strTourID);
            // noch nicht erfasster Datensatz
            if (iTourBewegID == -1)
            {
                INSERT_LeerenTourDatensatz(strTourID);
                iTourBewegID = GetTourBewegungsDatenID(strTourID);
            }

            // The date is formatted by ToSqlDateTime and quoted; the update targets the single row
            // id found above.
            CDbCursorSql DbCursor = new CDbCursorSql();
            // Sql zum  Update der Tour in TourBewegungsDaten

            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourBewegungsDaten SET TOURBEWEG_PRODUKTIONS_DATUM = '{0}'"), odtProduktionsDatum.ToSqlDateTime());
            string strSql1 = string.Format(CWKLNG.NOWKT(" WHERE TOURBEWEG_ID = {0}"), iTourBewegID);

            strSql += strSql1;
            DbCursor.SQLExecute(strSql);            
                        
        }

        //-------------------------------------------------------
        // Datum/Uhrzeit Verladung Set
        public void SetVerladeDatum(string strTourID, COleDateTime odtVerladeDatum)
        {
            // Stores the loading date on the tour row, with the same early return for a null or
            // empty TourID.
            if (string.IsNullOrEmpty(strTourID))
            {
                return;
            }
            int iTourBewegID = -1;
            // liefert TourBewegungsID falls vorhanden
            iTourBewegID = GetTourBewegungsDatenID(strTourID);
            // noch nicht erfasster Datensatz
            if (iTourBewegID == -1)
            {
                INSERT_LeerenTourDatensatz(strTourID);
                iTourBewegID = GetTourBewegungsDatenID(strTourID);
            }

            // Overwrites the date the blank insert put into TOURBEWEG_VERLADE_DATUM.
            CDbCursorSql DbCursor = new CDbCursorSql();
            // Sql zum  Update der Tour in TourBewegungsDaten

            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourBewegungsDaten SET TOURBEWEG_VERLADE_DATUM = '{0}'"), odtVerladeDatum.ToSqlDateTime());
            string strSql1 = string.Format(CWKLNG.NOWKT(" WHERE TOURBEWEG_ID = {0}"), iTourBewegID);

            strSql += strSql1;
            DbCursor.SQLExecute(strSql);
                        
        }

        //-------------------------------------------------------
        // Holt TourDaten aus der Bewegungsdatei
        public TOUR_BEWEGUNGS_DATEN GET_TourDaten(string strTourID)
        {
            // A freshly constructed structure is the result both for an empty TourID and for a
            // tour with no row. Only the first matching row is copied.
            TOUR_BEWEGUNGS_DATEN TourDaten = new TOUR_BEWEGUNGS_DATEN();

            if (string.IsNullOrEmpty(strTourID))
            {
                return TourDaten;
            }
            using (var DbCursor = new CDbCursorSql())
            {

                // Sql zum Lesen in TourBewegungsDaten
                string strSql = string.Format(CWKLNG.NOWKT("SELECT * FROM TourBewegungsDaten WHERE TOURBEWEG_TOURID = '{0}'"),
                                           SqlStr(strTourID));

                DbCursor.Open(strSql);


                if ((DbCursor.MoveFirst()))
                {
                    // Copies fifteen columns; the TourID column itself is not read back into the
                    // structure.
                    TourDaten.strXENr = DbCursor.GetString(CWKLNG.NOWKT("TOURBEWEG_XE_NR"));
                    TourDaten.strZertifikatID1 = DbCursor.GetString(CWKLNG.NOWKT("TOURBEWEG_ZERTIFIKAT_ID_1"));
                    TourDaten.strZertifikatID2 = DbCursor.GetString(CWKLNG.NOWKT("TOURBEWEG_ZERTIFIKAT_ID_2"));
                    TourDaten.dKmTourStart = DbCursor.GetDouble(CWKLNG.NOWKT("TOURBEWEG_KM_TOURSTART"));
                    TourDaten.dKmTourEnde = DbCursor.GetDouble(CWKLNG.NOWKT("TOURBEWEG_KM_TOURENDE"));
                    TourDaten.dMautTourEnde = DbCursor.GetDouble(CWKLNG.NOWKT("TOURBEWEG_MAUT_TOURENDE"));
                    TourDaten.iTankFuellstandVorLetzerQuelle = DbCursor.GetInt(CWKLNG.NOWKT("TOURBEWEG_TANK_FUELLSTAND_VOR_LETZTER_QUELLE"));
                    TourDaten.iTankFuellstandTourStart = DbCursor.GetInt(CWKLNG.NOWKT("TOURBEWEG_TANK_FUELLSTAND_TOURSTART"));
                    TourDaten.iTankFuellstandTourEnde = DbCursor.GetInt(CWKLNG.NOWKT("TOURBEWEG_TANK_FUELLSTAND_TOURENDE"));
                    TourDaten.iAktTourPosUnterbrochen = DbCursor.GetInt(CWKLNG.NOWKT("TOURBEWEG_AKT_TOURPOS_UNTERBROCHEN"));
                    TourDaten.odtProduktionsDatum = DbCursor.GetDateTime(CWKLNG.NOWKT("TOURBEWEG_PRODUKTIONS_DATUM"));
                    TourDaten.odtVerladeDatum = DbCursor.GetDateTime(CWKLNG.NOWKT("TOURBEWEG_VERLADE_DATUM"));
                    TourDaten.odtDateTimeTourStart = DbCursor.GetDateTime(CWKLNG.NOWKT("TOURBEWEG_TOURSTART_DATUM"));
                    TourDaten.odtDateTimeTourEnde = DbCursor.GetDateTime(CWKLNG.NOWKT("TOURBEWEG_TOURENDE_DATUM"));
                    TourDaten.strRueckmeldeDatei = DbCursor.GetString(CWKLNG.NOWKT("TOURBEWEG_RUECKMELDE_DATEI"));
                }
            }
            return TourDaten;
        }

        //---------------------------------------------------------
        // Holt TourPOSDaten
        public TOURPOS_BEWEGUNGS_DATEN GET_TourPosDaten(string strTourID, string strTourPosID)
        {
            // A freshly constructed structure comes back when either key is empty or when no
            // position row exists.
            TOURPOS_BEWEGUNGS_DATEN TourPosDaten = new TOURPOS_BEWEGUNGS_DATEN();

            if (string.IsNullOrEmpty(strTourID) || string.IsNullOrEmpty(strTourPosID))
            {
                return TourPosDaten;
            }
            // Sql zum Lesen in TourPosBewegungsDaten
            CDbCursorSql DbCursor = new CDbCursorSql();
            string strSql = string.Format(CWKLNG.NOWKT("SELECT * FROM TourPosBewegungsDaten WHERE TOURPOSBEWEG_TOURID = '{0}' AND TOURPOSBEWEG_TOURPOSID = '{1}'"),
                                           SqlStr(strTourID), SqlStr(strTourPosID));
            DbCursor.Open(strSql);

            // When CAufgaben.m_IstBarzahler is set, the query text is logged before the read and
            // the filled structure after it.
            if (CAufgaben.m_IstBarzahler)
            {
                TourenUtils.WriteBarzahlerLog($"{GetType().Name}.GET_TourPosDaten {strSql}");
            }
            if ((DbCursor.MoveFirst()))
            {
                // Fourteen columns are copied from the first matching row.
                TourPosDaten.dLademengeQuelle = DbCursor.GetDouble(CWKLNG.NOWKT("TOURPOSBEWEG_LADEMENGE_QUELLE"));
                TourPosDaten.strTDN = DbCursor.GetString(CWKLNG.NOWKT("TOURPOSBEWEG_TDN"));
                TourPosDaten.strATNr = DbCursor.GetString(CWKLNG.NOWKT("TOURPOSBEWEG_ATNR"));
                TourPosDaten.odtKundeAnkunft = DbCursor.GetDateTime(CWKLNG.NOWKT("TOURPOSBEWEG_KUNDE_ANKUNFT"));
                TourPosDaten.odtKundeAbfahrt = DbCursor.GetDateTime(CWKLNG.NOWKT("TOURPOSBEWEG_KUNDE_ABFAHRT"));
                TourPosDaten.strXFNr = DbCursor.GetString(CWKLNG.NOWKT("TOURPOSBEWEG_XF_NR"));
                TourPosDaten.dKmAnkunftKunde = DbCursor.GetDouble(CWKLNG.NOWKT("TOURPOSBEWEG_KM_ANKUNFT_KUNDE"));
                TourPosDaten.dBargeld = DbCursor.GetDouble(CWKLNG.NOWKT("TOURPOSBEWEG_BARGELD"));
                TourPosDaten.dRetouren = DbCursor.GetDouble(CWKLNG.NOWKT("TOURPOSBEWEG_RETOUREN"));
                TourPosDaten.dPfand = DbCursor.GetDouble(CWKLNG.NOWKT("TOURPOSBEWEG_PFAND"));
                TourPosDaten.dRetourenPfand = DbCursor.GetDouble(CWKLNG.NOWKT("TOURPOSBEWEG_RETOUREN_PFAND"));
                TourPosDaten.dLeergut = DbCursor.GetDouble(CWKLNG.NOWKT("TOURPOSBEWEG_LEERGUT"));
                TourPosDaten.strSeqNrPOR = DbCursor.GetString(CWKLNG.NOWKT("TOURPOSBEWEG_SEQ_NR_POR"));
                TourPosDaten.strSeqNrESP = DbCursor.GetString(CWKLNG.NOWKT("TOURPOSBEWEG_SEQ_NR_ESP"));
                if (CAufgaben.m_IstBarzahler)
                {
                    TourenUtils.WriteBarzahlerLog($"{GetType().Name}: {TourPosDaten}");
                }
            }
            return TourPosDaten;

        }

        //-------------------------------------------------------
        // Kunde-Ankunft Set
        public void SetKundeAnkunft(string strTourID, string strTourPosID, COleDateTime odtKundeAnkunft)
        {
            // Both TourID and TourPosID must be non-empty; otherwise nothing is written.
            if (string.IsNullOrEmpty(strTourID) || string.IsNullOrEmpty(strTourPosID))
            {
                return;
            }
            int iTourPosBewegID = -1;
            // liefert TourPosBewegungsID falls vorhanden
            iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            // noch nicht erfasster Datensatz
            if (iTourPosBewegID == -1)
            {
                // The blank position row gets the same date text for arrival and departure, and
                // the update below then overwrites the arrival.
                INSERT_LeerenTourPosDatensatz(strTourID, strTourPosID);
                iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            }

            CDbCursorSql DbCursor = new CDbCursorSql();
            // Sql zum  Update der Tour in TourPosBewegungsDaten

            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourPosBewegungsDaten SET TOURPOSBEWEG_KUNDE_ANKUNFT = '{0}'"), odtKundeAnkunft.ToSqlDateTime());
            string strSql1 = string.Format(CWKLNG.NOWKT(" WHERE TOURPOSBEWEG_ID = {0}"), iTourPosBewegID);

            strSql += strSql1;
            DbCursor.SQLExecute(strSql);
                        
        }

        //-------------------------------------------------------
        // Kunde-Abfahrt Set
        public void SetKundeAbfahrt(string strTourID, string strTourPosID, COleDateTime odtKundeAbfahrt)
        {
            // Same find-or-create path as SetKundeAnkunft, writing the departure column instead.
            if (string.IsNullOrEmpty(strTourID) || string.IsNullOrEmpty(strTourPosID))
            {
                return;
            }
            int iTourPosBewegID = -1;
            // liefert TourPosBewegungsID falls vorhanden
            iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            // noch nicht erfasster Datensatz
            if (iTourPosBewegID == -1)
            {
                INSERT_LeerenTourPosDatensatz(strTourID, strTourPosID);
                iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            }

            // Only TOURPOSBEWEG_KUNDE_ABFAHRT changes; the arrival set earlier stays as it is.
            CDbCursorSql DbCursor = new CDbCursorSql();
            // Sql zum  Update der Tour in TourPosBewegungsDaten

            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourPosBewegungsDaten SET TOURPOSBEWEG_KUNDE_ABFAHRT = '{0}' "), odtKundeAbfahrt.ToSqlDateTime());
            string strSql1 = string.Format(CWKLNG.NOWKT(" WHERE TOURPOSBEWEG_ID = {0}"), iTourPosBewegID);

            strSql += strSql1;
            DbCursor.SQLExecute(strSql);
                        
        }

        //-------------------------------------------------------
        // Km-Ankuft-Kunde Set
        public void SetKilomterstandBeiAnkunftKunde(string strTourID, string strTourPosID, double dKmAnkunftKunde)
        {
            // Stores the mileage at arrival for one position; empty keys end the call early.
            if (string.IsNullOrEmpty(strTourID) || string.IsNullOrEmpty(strTourPosID))
            {
                return;
            }
            int iTourPosBewegID = -1;
            // liefert TourPosBewegungsID falls vorhanden
            iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            // noch nicht erfasster Datensatz
            if (iTourPosBewegID == -1)
            {
                INSERT_LeerenTourPosDatensatz(strTourID, strTourPosID);
                iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            }

            // The double is written unquoted after commas are turned into points, matching the 0.0
            // default of the blank row.
            CDbCursorSql DbCursor = new CDbCursorSql();
            // Sql zum  Update der Tour in TourPosBewegungsDaten

            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourPosBewegungsDaten SET TOURPOSBEWEG_KM_ANKUNFT_KUNDE = {0} "), dKmAnkunftKunde.ToString().Replace(',', '.'));
            string strSql1 = string.Format(CWKLNG.NOWKT(" WHERE TOURPOSBEWEG_ID = {0}"), iTourPosBewegID);

            strSql += strSql1;
            DbCursor.SQLExecute(strSql);
                        
        }

        //-------------------------------------------------------
        // Bargeld Set
        public void SetBargeld(string strTourID, string strTourPosID, double dBargeld)
        {
            // Stores the cash amount for one position, creating the position row first when it is
            // missing.
            if (string.IsNullOrEmpty(strTourID) || string.IsNullOrEmpty(strTourPosID))
            {
                return;
            }
            int iTourPosBewegID = -1;
            // liefert TourPosBewegungsID falls vorhanden
            iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            // noch nicht erfasster Datensatz
            if (iTourPosBewegID == -1)
            {
                INSERT_LeerenTourPosDatensatz(strTourID, strTourPosID);
                iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            }

            CDbCursorSql DbCursor = new CDbCursorSql();
            // Sql zum  Update der Tour in TourPosBewegungsDaten

            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourPosBewegungsDaten SET TOURPOSBEWEG_BARGELD = {0} "), dBargeld.ToString().Replace(',', '.'));
            string strSql1 = string.Format(CWKLNG.NOWKT(" WHERE TOURPOSBEWEG_ID = {0}"), iTourPosBewegID);

            strSql += strSql1;
            // With the m_IstBarzahler flag set, the full UPDATE text is logged before it runs, so
            // the log shows both the value and the row id.
            if (CAufgaben.m_IstBarzahler)
            {
                TourenUtils.WriteBarzahlerLog($"{GetType().Name}.SetBargeld: {strSql}");
            }
            DbCursor.SQLExecute(strSql);
                        
        }

        //---------------------------------------------------------
        // Retouren Set
        public void SetRetouren(string strTourID, string strTourPosID, double dRetouren)
        {
            // Stores the returns amount for one position, following the same path and logging as
            // SetBargeld.
            if (string.IsNullOrEmpty(strTourID) || string.IsNullOrEmpty(strTourPosID))
            {
                return;
            }
            int iTourPosBewegID = -1;
            // liefert TourPosBewegungsID falls vorhanden
            iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            // noch nicht erfasster Datensatz
            if (iTourPosBewegID == -1)
            {
                INSERT_LeerenTourPosDatensatz(strTourID, strTourPosID);
                iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            }

            // The value is formatted with the comma-to-point change and written to
            // TOURPOSBEWEG_RETOUREN of the row found by id.
            CDbCursorSql DbCursor = new CDbCursorSql();
            // Sql zum  Update der Tour in TourPosBewegungsDaten

            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourPosBewegungsDaten SET TOURPOSBEWEG_RETOUREN = {0} "), dRetouren.ToString().Replace(',', '.'));
            string strSql1 = string.Format(CWKLNG.NOWKT(" WHERE TOURPOSBEWEG_ID = {0}"), iTourPosBewegID);

            strSql += strSql1;
            if (CAufgaben.m_IstBarzahler)
            {
                TourenUtils.WriteBarzahlerLog($"{GetType().Name}.SetRetouren: {strSql}");
            }
            DbCursor.SQLExecute(strSql);
                        
        }

        //-------------------------------------------------------
        // Pfand Set
        public void SetPfand(string strTourID, string strTourPosID, double dPfand)
        {
            // Stores the deposit amount for one position; empty keys leave the table unchanged.
            if (string.IsNullOrEmpty(strTourID) || string.IsNullOrEmpty(strTourPosID))
            {
                return;
            }
            int iTourPosBewegID = -1;
            // liefert TourPosBewegungsID falls vorhanden
            iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            // noch nicht erfasster Datensatz
            if (iTourPosBewegID == -1)
            {
                INSERT_LeerenTourPosDatensatz(strTourID, strTourPosID);
                iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            }

            // The statement is logged under the m_IstBarzahler flag before it is executed, like
            // the other amount setters.
            CDbCursorSql DbCursor = new CDbCursorSql();
            // Sql zum  Update der Tour in TourPosBewegungsDaten

            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourPosBewegungsDaten SET TOURPOSBEWEG_PFAND = {0} "), dPfand.ToString().Replace(',', '.'));
            string strSql1 = string.Format(CWKLNG.NOWKT(" WHERE TOURPOSBEWEG_ID = {0}"), iTourPosBewegID);

            strSql += strSql1;
            if (CAufgaben.m_IstBarzahler)
            {
                TourenUtils.WriteBarzahlerLog($"{GetType().Name}.SetPfand: {strSql}");
            }
            DbCursor.SQLExecute(strSql);
                        
        }

        //---------------------------------------------------------
        // RetourenPfand Set
        public void SetRetourenPfand(string strTourID, string strTourPosID, double dRetourenPfand)
        {
            // Stores the returns-deposit amount for one position through the usual find-or-create
            // path.
            if (string.IsNullOrEmpty(strTourID) || string.IsNullOrEmpty(strTourPosID))
            {
                return;
            }
            int iTourPosBewegID = -1;
            // liefert TourPosBewegungsID falls vorhanden
            iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            // noch nicht erfasster Datensatz
            if (iTourPosBewegID == -1)
            {
                INSERT_LeerenTourPosDatensatz(strTourID, strTourPosID);
                iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            }

            // Writes TOURPOSBEWEG_RETOUREN_PFAND unquoted after the comma-to-point change.
            CDbCursorSql DbCursor = new CDbCursorSql();
            // Sql zum  Update der Tour in TourPosBewegungsDaten

            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourPosBewegungsDaten SET TOURPOSBEWEG_RETOUREN_PFAND = {0} "), dRetourenPfand.ToString().Replace(',', '.'));
            string strSql1 = string.Format(CWKLNG.NOWKT(" WHERE TOURPOSBEWEG_ID = {0}"), iTourPosBewegID);

            strSql += strSql1;
            if (CAufgaben.m_IstBarzahler)
            {
                TourenUtils.WriteBarzahlerLog($"{GetType().Name}.SetRetourenPfand: {strSql}");
            }
            DbCursor.SQLExecute(strSql);
            
        }

        //---------------------------------------------------------
        // Leergut Set
        public void SetLeergut(string strTourID, string strTourPosID, double dLeergut)
        {
            // Stores the empties amount for one position, with the same guard, creation and
            // logging as the other amount setters.
            if (string.IsNullOrEmpty(strTourID) || string.IsNullOrEmpty(strTourPosID))
            {
                return;
            }
            int iTourPosBewegID = -1;
            // liefert TourPosBewegungsID falls vorhanden
            iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            // noch nicht erfasster Datensatz
            if (iTourPosBewegID == -1)
            {
                INSERT_LeerenTourPosDatensatz(strTourID, strTourPosID);
                iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            }

            // Updates only TOURPOSBEWEG_LEERGUT on the row found or created above.
            CDbCursorSql DbCursor = new CDbCursorSql();
            // Sql zum  Update der Tour in TourPosBewegungsDaten

            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourPosBewegungsDaten SET TOURPOSBEWEG_LEERGUT = {0} "), dLeergut.ToString().Replace(',', '.'));
            string strSql1 = string.Format(CWKLNG.NOWKT(" WHERE TOURPOSBEWEG_ID = {0}"), iTourPosBewegID);

            strSql += strSql1;
            if (CAufgaben.m_IstBarzahler)
            {
                TourenUtils.WriteBarzahlerLog($"{GetType().Name}.SetLeergut: {strSql}");
            }
            DbCursor.SQLExecute(strSql);
                        
        }
        //---------------------------------------------------------
        //liefert die TourBewegungsDatenId

        private static int GetTourBewegungsDatenID(string strTourID)
        {
            // Static lookup of the tour row id. It returns -1 for an empty TourID or when no row
            // exists, and otherwise the id of the first row returned.
            int iTourBewegID = -1;
            if (string.IsNullOrEmpty(strTourID))
            {
                return iTourBewegID;
            }
            CDbCursorSql DbCursor = new CDbCursorSql();
            string strSql;
            strSql = string.Format(CWKLNG.NOWKT("SELECT TOURBEWEG_ID FROM TourBewegungsDaten WHERE TOURBEWEG_TOURID = '{0}'"),
                                                  SqlStr(strTourID));
            DbCursor.Open(strSql);

            if ((DbCursor.MoveFirst()))
            {
                iTourBewegID = DbCursor.GetInt(CWKLNG.NOWKT("TOURBEWEG_ID"));
            }
            return iTourBewegID;
        }

        //---------------------------------------------------------
        // Insert Tour-Bewegungs-Daten 
        public void INSERT_LeerenTourDatensatz(string strTourID)
        {
            // Returns without inserting for an empty TourID, which is why setters without their
            // own check can be left with id -1. Nothing here checks for an existing row; the
            // setters in this class call it only after their lookup returned -1.
            if (string.IsNullOrEmpty(strTourID))
            {
                return;
            }
            CDbCursorSql DbCursor = new CDbCursorSql();

            //hole aktuelle Datum/Time
            COleDateTime odtCurrDateTime = new COleDateTime();
            // One date text is computed once and reused for all four date columns of the blank
            // row.
            string strDateTime = odtCurrDateTime.ToSqlDateTime();

            string strSql;
            // Sixteen columns are listed and sixteen values follow. Adding a column means adding
            // its value at the same position.
            strSql = CWKLNG.NOWKT("INSERT INTO TourBewegungsDaten ");
            strSql += CWKLNG.NOWKT("( ");
            strSql += CWKLNG.NOWKT("TOURBEWEG_TOURID, ");
            strSql += CWKLNG.NOWKT("TOURBEWEG_KM_TOURSTART, TOURBEWEG_KM_TOURENDE, TOURBEWEG_MAUT_TOURENDE, ");
            strSql += CWKLNG.NOWKT("TOURBEWEG_TANK_FUELLSTAND_VOR_LETZTER_QUELLE, TOURBEWEG_TANK_FUELLSTAND_TOURSTART, TOURBEWEG_TANK_FUELLSTAND_TOURENDE, ");
            strSql += CWKLNG.NOWKT("TOURBEWEG_XE_NR, TOURBEWEG_ZERTIFIKAT_ID_1, TOURBEWEG_ZERTIFIKAT_ID_2, TOURBEWEG_AKT_TOURPOS_UNTERBROCHEN, ");
            strSql += CWKLNG.NOWKT("TOURBEWEG_PRODUKTIONS_DATUM, ");
            strSql += CWKLNG.NOWKT("TOURBEWEG_VERLADE_DATUM, ");
            strSql += CWKLNG.NOWKT("TOURBEWEG_TOURSTART_DATUM, ");
            strSql += CWKLNG.NOWKT("TOURBEWEG_TOURENDE_DATUM, ");
            strSql += CWKLNG.NOWKT("TOURBEWEG_RUECKMELDE_DATEI ");
            strSql += CWKLNG.NOWKT(") ");

            strSql += CWKLNG.NOWKT("VALUES ");
            strSql += CWKLNG.NOWKT("( ");

            string strBuffer = string.Format(CWKLNG.NOWKT(" '{0}', "), SqlStr(strTourID));
            strSql += strBuffer;

            // Mileages and toll start at 0.0, and the three tank levels start at 0.
            strSql += CWKLNG.NOWKT("0.0, 0.0, 0.0, ");
            strSql += CWKLNG.NOWKT("0, 0, 0, ");
            // Empty XE number and certificate ids, then -1 for the interrupted-position column,
            // which SetAktTourPosUnterbrochen later overwrites.
            strSql += CWKLNG.NOWKT("'', '', '', -1, ");

            strBuffer = string.Format(CWKLNG.NOWKT("'{0}', "), strDateTime);
            strSql += strBuffer;
            strBuffer = string.Format(CWKLNG.NOWKT("'{0}', "), strDateTime);
            strSql += strBuffer;
            strBuffer = string.Format(CWKLNG.NOWKT("'{0}', "), strDateTime);
            strSql += strBuffer;
            strBuffer = string.Format(CWKLNG.NOWKT("'{0}', "), strDateTime);
            strSql += strBuffer;

            // Empty text for the return file closes the value list.
            strSql += CWKLNG.NOWKT("'' ");

            strSql += CWKLNG.NOWKT(") ");

            DbCursor.SQLExecute(strSql);

                
        }

        //---------------------------------------------------------
        // Insert TourPos-Bewegungs-Daten 
        public void INSERT_LeerenTourPosDatensatz(string strTourID, string strTourPosID)
        {
            // Both keys must be non-empty; otherwise nothing is inserted, and callers without
            // their own check then keep id -1.
            if (string.IsNullOrEmpty(strTourID) || string.IsNullOrEmpty(strTourPosID))
            {
                return;
            }
            CDbCursorSql DbCursor = new CDbCursorSql();

            //hole aktuelle Datum/Time
            COleDateTime odtCurrDateTime = new COleDateTime();
            // The same date text is used for both arrival and departure.
            string strDateTime = odtCurrDateTime.ToSqlDateTime();

            string strSql;
            // Sixteen columns and sixteen values, in matching order.
            strSql = CWKLNG.NOWKT("INSERT INTO TourPosBewegungsDaten ");
            strSql += CWKLNG.NOWKT("( ");
            strSql += CWKLNG.NOWKT("TOURPOSBEWEG_TOURID, ");
            strSql += CWKLNG.NOWKT("TOURPOSBEWEG_TOURPOSID, ");
            strSql += CWKLNG.NOWKT("TOURPOSBEWEG_LADEMENGE_QUELLE, TOURPOSBEWEG_TDN, ");
            strSql += CWKLNG.NOWKT("TOURPOSBEWEG_KUNDE_ANKUNFT, TOURPOSBEWEG_KUNDE_ABFAHRT, ");
            strSql += CWKLNG.NOWKT("TOURPOSBEWEG_XF_NR, ");
            strSql += CWKLNG.NOWKT("TOURPOSBEWEG_KM_ANKUNFT_KUNDE, ");
            strSql += CWKLNG.NOWKT("TOURPOSBEWEG_BARGELD, ");
            strSql += CWKLNG.NOWKT("TOURPOSBEWEG_RETOUREN, ");
            strSql += CWKLNG.NOWKT("TOURPOSBEWEG_PFAND, ");
            strSql += CWKLNG.NOWKT("TOURPOSBEWEG_RETOUREN_PFAND, ");
            strSql += CWKLNG.NOWKT("TOURPOSBEWEG_LEERGUT, ");
            strSql += CWKLNG.NOWKT("TOURPOSBEWEG_SEQ_NR_POR, TOURPOSBEWEG_SEQ_NR_ESP, ");
            strSql += CWKLNG.NOWKT("TOURPOSBEWEG_ATNR ");
            strSql += CWKLNG.NOWKT(") ");

            strSql += CWKLNG.NOWKT("VALUES ");
            strSql += CWKLNG.NOWKT("( ");

            string strBuffer = string.Format(CWKLNG.NOWKT(" '{0}', "), SqlStr(strTourID));
            strSql += strBuffer;

            strBuffer = string.Format(CWKLNG.NOWKT(" '{0}', "), SqlStr(strTourPosID));
            strSql += strBuffer;
            // Load quantity starts at 0.0 and the TDN as an empty text.
            strSql += CWKLNG.NOWKT("0.0, '', ");

            // Arrival and departure both get the date text computed above.
            strBuffer = string.Format(CWKLNG.NOWKT("'{0}', '{1}', "), strDateTime, strDateTime);
            strSql += strBuffer;

            strSql += CWKLNG.NOWKT("'', ");
            // Six 0.0 values for TOURPOSBEWEG_KM_ANKUNFT_KUNDE through TOURPOSBEWEG_LEERGUT, in
            // column order.
            strSql += CWKLNG.NOWKT("0.0, ");
            strSql += CWKLNG.NOWKT("0.0, ");
            strSql += CWKLNG.NOWKT("0.0, ");
            strSql += CWKLNG.NOWKT("0.0, ");
            strSql += CWKLNG.NOWKT("0.0, ");
            strSql += CWKLNG.NOWKT("0.0, ");
            // Empty texts for both sequence numbers and the ATNr close the list.
            strSql += CWKLNG.NOWKT("'', '', ");
            strSql += CWKLNG.NOWKT("'' ");
            strSql += CWKLNG.NOWKT(") ");

            DbCursor.SQLExecute(strSql);


        }
        //---------------------------------------------------------
        //liefert die TourPosBewegungsDatenId
        private static int GetTourPosBewegungsDatenID(string strTourID, string strTourPosID)
        {
            // Static lookup of the position row id by tour and position. It returns -1 when either
            // key is empty or no row exists.
            int iTourPosBewegID = -1;
            if (string.IsNullOrEmpty(strTourID) || string.IsNullOrEmpty(strTourPosID))
            {
                return iTourPosBewegID;
            }
            CDbCursorSql DbCursor = new CDbCursorSql();
            string strSql;
            strSql = string.Format(CWKLNG.NOWKT("SELECT TOURPOSBEWEG_ID FROM TourPosBewegungsDaten WHERE TOURPOSBEWEG_TOURID = '{0}' AND TOURPOSBEWEG_TOURPOSID = '{1}'"),
                                                  SqlStr(strTourID), SqlStr(strTourPosID));
            DbCursor.Open(strSql);

            if ((DbCursor.MoveFirst()))
            {
                iTourPosBewegID = DbCursor.GetInt(CWKLNG.NOWKT("TOURPOSBEWEG_ID"));
            }
            return iTourPosBewegID;
        }

        // holt die LadeMenge Quelle der bisher abgearbeiteten TourPos-en
        public double GET_SumLademengeQuelleZurTour(string strTourID)
        {
            // The database sums the load quantity over every position row of the tour. When the
            // cursor yields no row the result stays 0.0.
            double dRetVal = 0.0;
            using (var DbCursor = new CDbCursorSql())
            {
                string strSql = string.Format(CWKLNG.NOWKT("SELECT SUM(TOURPOSBEWEG_LADEMENGE_QUELLE) AS SUM_LADEMENGE_QUELLE FROM TourPosBewegungsDaten WHERE TOURPOSBEWEG_TOURID = '{0}'"),
                                                     SqlStr(strTourID));

                DbCursor.Open(strSql);


                if ((DbCursor.MoveFirst()))
                {
                    dRetVal = DbCursor.GetDouble(CWKLNG.NOWKT("SUM_LADEMENGE_QUELLE"));
                }
            }
            return dRetVal;
        }

        // holt die LadeMenge Quelle der bisher abgearbeiteten TourPos-en bis (und mit) CurrPosID
        public double GET_SumLademengeQuelleBisToPos(string strTourID, string strCurrTourPosID)
        {
            // Sums only the positions whose number from TourenUtils.GetTourPosLfNr is at or below
            // the number of the current position.
            double dRetVal = 0.0;

            int iCurrPosLfNr = TourenUtils.GetTourPosLfNr(strTourID, strCurrTourPosID);

            CStringArray strArrAktTourPos = new CStringArray();
            TourenUtils.GetTourPositionenZurTour(strTourID, strArrAktTourPos);
            int iTourPosCount = strArrAktTourPos.GetCount();
            string strPosAkt = "";
            // Example: positions A, B and C with numbers 1, 2 and 3 and current position B give
            // the list 'A','B' once the trailing comma is removed.
            for (int i = 0; i < iTourPosCount; i++)
            {
                string strTourPosID = strArrAktTourPos.GetAt(i);
                if (TourenUtils.GetTourPosLfNr(strTourID, strTourPosID) <= iCurrPosLfNr)
                {
                    strTourPosID = string.Format(CWKLNG.NOWKT("'{0}',"), SqlStr(strTourPosID));
                    strPosAkt += strTourPosID;
                }
            }
            // With no qualifying position no query runs and 0.0 is returned.
            if (!string.IsNullOrEmpty(strPosAkt))
            {
                strPosAkt = strPosAkt.TrimEnd(',');

                using (var DbCursor1 = new CDbCursorSql())
                {
                    string strSqlSub = string.Format(CWKLNG.NOWKT("SELECT SUM(TOURPOSBEWEG_LADEMENGE_QUELLE) AS SUM_LADEMENGE_QUELLE FROM TourPosBewegungsDaten WHERE TOURPOSBEWEG_TOURID = '{0}' AND TOURPOSBEWEG_TOURPOSID IN ({1})"),
                                                              SqlStr(strTourID), strPosAkt);

                    DbCursor1.Open(strSqlSub);


                    if ((DbCursor1.MoveFirst()))
                    {
                        dRetVal = DbCursor1.GetDouble(CWKLNG.NOWKT("SUM_LADEMENGE_QUELLE"));
                    }
                }
            }
            return dRetVal;
        }


        //-------------------------------------------------------
        // Tank-Fuellstand vor letzter Quelle Set
        public void SetTankFuellstandVorLetzerQuelle(string strTourID, int iTankFuellstandVorLetzerQuelle)
        {
            // Stores the tank level before the last source on the tour row; a null or empty TourID
            // returns early.
            if (string.IsNullOrEmpty(strTourID))
            {
                return;
            }
            int iTourBewegID = -1;
            // liefert TourBewegungsID falls vorhanden
            iTourBewegID = GetTourBewegungsDatenID(strTourID);
            // noch nicht erfasster Datensatz
            if (iTourBewegID == -1)
            {
                INSERT_LeerenTourDatensatz(strTourID);
                iTourBewegID = GetTourBewegungsDatenID(strTourID);
            }

            // The integer goes into the SQL text as it is; the blank row starts with 0 in this
            // column.
            CDbCursorSql DbCursor = new CDbCursorSql();
            // Sql zum  Update der Tour in TourBewegungsDaten

            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourBewegungsDaten SET TOURBEWEG_TANK_FUELLSTAND_VOR_LETZTER_QUELLE = {0} "), iTankFuellstandVorLetzerQuelle);
            string strSql1 = string.Format(CWKLNG.NOWKT(" WHERE TOURBEWEG_ID = {0}"), iTourBewegID);

            strSql += strSql1;
            DbCursor.SQLExecute(strSql);
        }

        //-------------------------------------------------------
        // Tank-Fuellstand Tour-Start Set
        public void SetTankFuellstandTourStart(string strTourID, int iTankFuellstandTourStart)
        {
            // Stores the tank level at tour start through the usual find-or-create path.
            if (string.IsNullOrEmpty(strTourID))
            {
                return;
            }
            int iTourBewegID = -1;
            // liefert TourBewegungsID falls vorhanden
            iTourBewegID = GetTourBewegungsDatenID(strTourID);
            // noch nicht erfasster Datensatz
            if (iTourBewegID == -1)
            {
                INSERT_LeerenTourDatensatz(strTourID);
                iTourBewegID = GetTourBewegungsDatenID(strTourID);
            }

            // Only TOURBEWEG_TANK_FUELLSTAND_TOURSTART changes; the other tank columns keep their
            // values.
            CDbCursorSql DbCursor = new CDbCursorSql();
            // Sql zum  Update der Tour in TourBewegungsDaten

            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourBewegungsDaten SET TOURBEWEG_TANK_FUELLSTAND_TOURSTART = {0} "), iTankFuellstandTourStart);
            string strSql1 = string.Format(CWKLNG.NOWKT(" WHERE TOURBEWEG_ID = {0}"), iTourBewegID);

            strSql += strSql1;
            DbCursor.SQLExecute(strSql);
        }

        //-------------------------------------------------------
        // Tank-Fuellstand Tour-Ende Set
        public void SetTankFuellstandTourEnde(string strTourID, int iTankFuellstandTourEnde)
        {
            // Stores the tank level at tour end, with the same guard and row creation as the other
            // tank setters.
            if (string.IsNullOrEmpty(strTourID))
            {
                return;
            }
            int iTourBewegID = -1;
            // liefert TourBewegungsID falls vorhanden
            iTourBewegID = GetTourBewegungsDatenID(strTourID);
            // noch nicht erfasster Datensatz
            if (iTourBewegID == -1)
            {
                INSERT_LeerenTourDatensatz(strTourID);
                iTourBewegID = GetTourBewegungsDatenID(strTourID);
            }

            // Writes the integer unquoted to the row found or created above.
            CDbCursorSql DbCursor = new CDbCursorSql();
            // Sql zum  Update der Tour in TourBewegungsDaten

            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourBewegungsDaten SET TOURBEWEG_TANK_FUELLSTAND_TOURENDE = {0} "), iTankFuellstandTourEnde);
            string strSql1 = string.Format(CWKLNG.NOWKT(" WHERE TOURBEWEG_ID = {0}"), iTourBewegID);

            strSql += strSql1;
            DbCursor.SQLExecute(strSql);
        }

        //-------------------------------------------------------
        // XF-Nummer fuer gewaehlte Tour-Position Set
        public void SetXFNr(string strTourID, string strTourPosID, string strXFNr)
        {
            // There is no empty-key check. An empty TourID or TourPosID makes both lookups return
            // -1 and the blank insert return early, so the update is sent with TOURPOSBEWEG_ID =
            // -1.
            int TourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            CDbCursorSql DbCursor = new CDbCursorSql();

            if (TourPosBewegID == -1)
            {
                INSERT_LeerenTourPosDatensatz(strTourID, strTourPosID);
                TourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            }
            // Sql zum  Update der XF-Nummer in TouPosBewegungsDaten
            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourPosBewegungsDaten SET TOURPOSBEWEG_TOURID = '{0}', TOURPOSBEWEG_TOURPOSID = '{1}', TOURPOSBEWEG_XF_NR = '{2}' WHERE TOURPOSBEWEG_ID = {3}"),
                                                       SqlStr(strTourID), SqlStr(strTourPosID), SqlStr(strXFNr), TourPosBewegID);

            // Rewrites tour and position with the values the row was found by, together with the
            // XF number.
            DbCursor.SQLExecute(strSql);
                        
        }

        //-------------------------------------------------------
        // XE-Nummer fuer Tour Set
        public void SetXENr(string strTourID, string strXENr)
        {
            // Like SetTourRueckmeldeDatei, an empty TourID leaves the id at -1 and the update
            // targets TOURBEWEG_ID = -1.
            int iTourBewegID = GetTourBewegungsDatenID(strTourID); 

            CDbCursorSql DbCursor = new CDbCursorSql();

            if (iTourBewegID == -1)
            {
                INSERT_LeerenTourDatensatz(strTourID);
                iTourBewegID = GetTourBewegungsDatenID(strTourID);
            }
            // Sql zum  Update der XE-Nummer in TourBewegungsDaten
            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourBewegungsDaten SET TOURBEWEG_TOURID = '{0}', TOURBEWEG_XE_NR = '{1}' WHERE TOURBEWEG_ID = {2}"),
                                                       SqlStr(strTourID), SqlStr(strXENr), iTourBewegID);

            // Sets the XE number and repeats the TourID in the same statement.
            DbCursor.SQLExecute(strSql);
                        
        }

        //-------------------------------------------------------
        // SeqNrPOR fuer gewaehlte Tour-Position Set
        public void SetSeqNrPOR(string strTourID, string strTourPosID, string strSetSeqNrPOR)
        {
            // Stores the POR sequence number for one position, creating the position row when the
            // lookup returns -1.
            int TourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            CDbCursorSql DbCursor = new CDbCursorSql();

            if (TourPosBewegID == -1)
            {
                INSERT_LeerenTourPosDatensatz(strTourID, strTourPosID);
                TourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            }
            // Sql zum  Update der Tour in TourPosBewegungsDaten
            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourPosBewegungsDaten SET TOURPOSBEWEG_TOURID = '{0}', TOURPOSBEWEG_TOURPOSID = '{1}', TOURPOSBEWEG_SEQ_NR_POR = '{2}' WHERE TOURPOSBEWEG_ID = {3}"),
                                                       SqlStr(strTourID), SqlStr(strTourPosID), SqlStr(strSetSeqNrPOR), TourPosBewegID);

            // The sequence number is stored as quoted text after passing through SqlStr.
            DbCursor.SQLExecute(strSql);
                        
        }

        //-------------------------------------------------------
        // SeqNrESP fuer gewaehlte Tour-Position Set
        public void SetSeqNrESP(string strTourID, string strTourPosID, string strSetSeqNrESP)
        {
            // Same path as SetSeqNrPOR for the ESP sequence number.
            int TourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            CDbCursorSql DbCursor = new CDbCursorSql();

            if (TourPosBewegID == -1)
            {
                INSERT_LeerenTourPosDatensatz(strTourID, strTourPosID);
                TourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            }
            // Sql zum  Update der Tour in TourPosBewegungsDaten
            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourPosBewegungsDaten SET TOURPOSBEWEG_TOURID = '{0}', TOURPOSBEWEG_TOURPOSID = '{1}', TOURPOSBEWEG_SEQ_NR_ESP = '{2}' WHERE TOURPOSBEWEG_ID = {3}"),
                                                       SqlStr(strTourID), SqlStr(strTourPosID), SqlStr(strSetSeqNrESP), TourPosBewegID);

            // Only TOURPOSBEWEG_SEQ_NR_ESP takes a new value; tour and position are rewritten
            // unchanged.
            DbCursor.SQLExecute(strSql);
                        
        }

        //-------------------------------------------------------
        // Zertifikat-IDs Set
        public void SetZertifikatIDs(string strTourID, string strZertifikatID1, string strZertifikatID2)
        {
            // Sets both certificate ids in one update after the tour row has been found or
            // created.
            int iTourBewegID = GetTourBewegungsDatenID(strTourID);
            CDbCursorSql DbCursor = new CDbCursorSql();

            if (iTourBewegID == -1)
            {
                INSERT_LeerenTourDatensatz(strTourID);
                iTourBewegID = GetTourBewegungsDatenID(strTourID);
            }
            // Sql zum  Update der Tour in TourBewegungsDaten
            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourBewegungsDaten SET TOURBEWEG_TOURID = '{0}', TOURBEWEG_ZERTIFIKAT_ID_1 = '{1}', TOURBEWEG_ZERTIFIKAT_ID_2 = '{2}' WHERE TOURBEWEG_ID = {3}"),
                                                       SqlStr(strTourID), SqlStr(strZertifikatID1), SqlStr(strZertifikatID2), iTourBewegID);

            // Both ids go through SqlStr, so a null id is written as ''.
            DbCursor.SQLExecute(strSql);
                        
        }

        //-------------------------------------------------------
        // TDN fuer gewaehlte Tour-Position Set
        public void SetTDN(string strTourID, string strTourPosID, string strTDN)
        {
            // Stores the TDN for one position through the find-or-create path without an empty-key
            // guard.
            int iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            CDbCursorSql DbCursor = new CDbCursorSql();

            if (iTourPosBewegID == -1)
            {
                INSERT_LeerenTourPosDatensatz(strTourID, strTourPosID);
                iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            }
            // Sql zum  Update der Tour in TourPosBewegungsDaten
            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourPosBewegungsDaten SET TOURPOSBEWEG_TOURID = '{0}', TOURPOSBEWEG_TOURPOSID = '{1}', TOURPOSBEWEG_TDN = '{2}' WHERE TOURPOSBEWEG_ID = {3}"),
                                                       SqlStr(strTourID), SqlStr(strTourPosID), SqlStr(strTDN), iTourPosBewegID);

            // Replaces the empty TDN the blank position row starts with.
            DbCursor.SQLExecute(strSql);
                        
        }
        //-------------------------------------------------------
        // ATNr fuer gewaehlte Tour-Position Set
        public void SetATNr(string strTourID, string strTourPosID, string strATNr)
        {
            // Stores the ATNr for one position in the same way as SetTDN.
            int iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            CDbCursorSql DbCursor = new CDbCursorSql();

            if (iTourPosBewegID == -1)
            {
                INSERT_LeerenTourPosDatensatz(strTourID, strTourPosID);
                iTourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            }
            // Sql zum  Update der Tour in TourPosBewegungsDaten
            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourPosBewegungsDaten SET TOURPOSBEWEG_TOURID = '{0}', TOURPOSBEWEG_TOURPOSID = '{1}', TOURPOSBEWEG_ATNR = '{2}' WHERE TOURPOSBEWEG_ID = {3}"),
                                                       SqlStr(strTourID), SqlStr(strTourPosID), SqlStr(strATNr), iTourPosBewegID);

            // The ATNr is written quoted after SqlStr to the row id found above.
            DbCursor.SQLExecute(strSql);
            
        }

        //-------------------------------------------------------
        // LademengeQuelle fuer gewaehlte Tour-Position Set
        public void SetLademengeQuelle(string strTourID, string strTourPosID, double dLademengeQuelle)
        {
            // Stores the load quantity of one position; GET_SumLademengeQuelleZurTour and
            // GET_SumLademengeQuelleBisToPos add these values up.
            int TourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            CDbCursorSql DbCursor = new CDbCursorSql();

            if (TourPosBewegID == -1)
            {
                INSERT_LeerenTourPosDatensatz(strTourID, strTourPosID);
                TourPosBewegID = GetTourPosBewegungsDatenID(strTourID, strTourPosID);
            }
            // Sql zum  Update der LadeMenge in TourPosBewegungsDaten
            string strSql = string.Format(CWKLNG.NOWKT("UPDATE TourPosBewegungsDaten SET TOURPOSBEWEG_TOURID = '{0}', TOURPOSBEWEG_TOURPOSID = '{1}', TOURPOSBEWEG_LADEMENGE_QUELLE = {2} WHERE TOURPOSBEWEG_ID = {3}"),
                                                       SqlStr(strTourID), SqlStr(strTourPosID), dLademengeQuelle.ToString().Replace(',', '.'), TourPosBewegID);

            // The double is written unquoted after the comma-to-point change, alongside the
            // repeated key columns.
            DbCursor.SQLExecute(strSql);
                        
        }

        // holt die LadeMenge Quelle der bisher abgearbeiteten TourPos-en [jetzt veraltet]
        public double GET_SumLademengeQuelleZurTour_delme(string strTourID)
        {
            // Adds the load quantity row by row in C# instead of with SUM. It returns 0.0 for an
            // empty TourID or when no row matches.
            double dRetVal = 0.0;

            if (string.IsNullOrEmpty(strTourID))
            {
                return dRetVal;
            }

            CDbCursorSql DbCursor = new CDbCursorSql();
            string strSql = string.Format(CWKLNG.NOWKT("SELECT TOURPOSBEWEG_LADEMENGE_QUELLE FROM TourPosBewegungsDaten WHERE TOURPOSBEWEG_TOURID = '{0}'"), SqlStr(strTourID));

            DbCursor.Open(strSql);


            if ((DbCursor.MoveFirst()))
            {
                do
                {
                    dRetVal += DbCursor.GetDouble(CWKLNG.NOWKT("TOURPOSBEWEG_LADEMENGE_QUELLE"));
                }
                while (DbCursor.MoveNext());
            }
            return dRetVal;
        }

        //---------------------------------------------------------
        // verdoppelt Hochkommas fuer SQL-Zeichenketten
        private static string SqlStr(string strValue)
        {
            // Doubles each single quote so the value stays within one quoted SQL text. Example:
            // a'b becomes a''b. Null stays null, and string.Format writes it as nothing, which
            // gives ''.
            return strValue == null ? null : strValue.Replace("'", "''");
        }
        #endregion

    }
}
