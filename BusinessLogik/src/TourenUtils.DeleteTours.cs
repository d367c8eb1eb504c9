/*
 * Removes tours and their dependent rows from the database and the files that belong to them,
 * answers small lookups on tour, status and action tables, and resets the driver and vehicle
 * fields in the shared CBcSetup instance. The bulk cleanup in DeleteAlteTouren first collects
 * tour, tour-position and shipping-unit IDs as quoted, comma-separated lists. Only then does it
 * run the DELETE statements, because the lookups need rows that the deletes remove. Both
 * tour-delete methods and DeleteBewegungsDaten finish by clearing the movement data held in
 * CTourBewegungsDaten.Instance. The lookup methods each open a CDbCursorSql, read the first row or
 * loop over all rows, and return a fallback value when nothing matches.
 */
using System;
using System.Collections.Generic;
using WkBase;
using WkDbInterface;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Statische Klasse für alle wichtigen Funktionen mit Toren (Erstellung, Löschung, Laden etc...)
    /// </summary>
	public partial class TourenUtils
	{

        /// <summary>
        /// löscht Dateien im PRaBorD data-Verzeichnis
        /// - alte Logs (älter als 3 Tage)
        /// - alte Bilder (älter als 3 Tage)
        /// - Unterschriften zu den gelöschten Touren
        /// - Attachments, die nicht mehr in der DB referenziert sind
        /// </summary>
        /// <param name="bDeleteAll">
        /// true: ALLE Touren, alle Routen löschen
        /// false: Touren, Routen löschen, die alt genug sind
        /// </param>
        public static void DeleteAlteTouren(bool bDeleteAll)
        {
            // Löschen alte Logs
            string strLoggingFilter   = WkEnvironment.Instance.GetLogDirPattern();
            // 3 days × 24 h × 60 min × 60 s = 259200 seconds; the same limit applies to log files
            // and to the three image patterns below.
            const int nMaxAgeInSeconds = 3 * 24 * 60 * 60;  // Legt fest wie alt die Datei sein muss bis sie gelöscht wird
            string strDataDir         = WkEnvironment.Instance.GetLogDir();

            // Log files and images are all looked up in the log directory; the first call uses the
            // environment's log pattern and the next three use fixed image extensions.
            WkFileUtils.DeleteOldFiles(strDataDir, strLoggingFilter, nMaxAgeInSeconds);

            // Löschen alte Bilder
            WkFileUtils.DeleteOldFiles(strDataDir, CWKLNG.NOWKT("*.bmp"), nMaxAgeInSeconds);
            WkFileUtils.DeleteOldFiles(strDataDir, CWKLNG.NOWKT("*.png"), nMaxAgeInSeconds);
            WkFileUtils.DeleteOldFiles(strDataDir, CWKLNG.NOWKT("*.jpg"), nMaxAgeInSeconds);

            // Laden der zu löschenden Touren, im Falle eines gelöschten Tourkopfes 4, sonst 5
            string selectTourFilter;
            string veFilterPart;
            string deleteRouteFilter = "";
            string deleteTourIDInFilters = "";
            string deleteVE = "";

            // Fails with a WkException before any query runs if the connection's database type
            // differs from GetDbType(), so the date arithmetic in the age filter below is only
            // sent to the expected database type.
            if (CWkDbConnection.DBTYPE != GetDbType())
            {
                throw new WkException(LNG.DE(CWKLNG.WKT_(73437), CWkDbConnection.DBTYPE));
            }

            if ( bDeleteAll ) // Löschen aller Touren unabhängig davon ob sie alt genug sind
            {
                // With bDeleteAll every tour header is selected, regardless of status or age.
                selectTourFilter = PrabordDB.CWKLNG.NOWKT("SELECT TOUR_ID FROM Tourkopf ");
            }
            else // Nur die Touren löschen, die alt genug sind
            {
                selectTourFilter = PrabordDB.CWKLNG.NOWKT("SELECT TOUR_ID FROM Tourkopf WHERE ");
                // JULIANDAY differences are in days: a status-4 tour qualifies once its start is
                // more than 12 days back, e.g. a start 13 days ago gives 13 > 12.
                selectTourFilter += PrabordDB.CWKLNG.NOWKT("(TOUR_STATUS = 4 AND (JULIANDAY('now') - JULIANDAY(TOUR_TOURBEGIN,'gregorian')) > 12) OR ");
                // A status-5 tour qualifies once its end is more than one day back, e.g. an end 36
                // hours ago gives 1.5 > 1; tours with any other status are never selected here.
                selectTourFilter += PrabordDB.CWKLNG.NOWKT("(TOUR_STATUS = 5 AND (JULIANDAY('now') - JULIANDAY(TOUR_TOURENDE,'gregorian')) >  1)");
            }

            // This one cursor is reopened for every following select and reused for every DELETE
            // in this method.
            CDbCursorSql cursorTour = new CDbCursorSql();
            cursorTour.Open(selectTourFilter);

            if (cursorTour.MoveFirst())
            {
                do
                {
                    var TourId = cursorTour.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_ID"));
                    // The signature bitmaps are removed for every selected tour, before the
                    // open-tour check below decides whether the tour joins the delete list.
                    WkFileUtils.DeleteAllFilesInDir(WkEnvironment.Instance.GetLogDir() + CWKLNG.NOWKT("signature") + CleanForFile(TourId) + CWKLNG.NOWKT("*.bmp"));

                    // container in einem String zu den deleteFilter hinzufügen, da dann nur ein statement für tourstation, versandeinheit, ... nötig ist
                    // gelöscht werden soll hier nicht, wenn die aktuell geöffnete Tour aus der DB gelöscht ist, so dass die vom Benutzer unterschriebene Unterschrift noch
                    // in der XML zur Verfügung steht.
                    if ( bDeleteAll || ( TourId != CBcSetup.Instance.m_strTourID))
                    {
                        // The open tour (m_strTourID) is skipped only when bDeleteAll is false;
                        // every other ID is appended escaped, wrapped in CWKLNG.HYQ on both sides
                        // and followed by a comma, so two tours yield a list that ends in a
                        // trailing comma.
                        deleteRouteFilter += CWKLNG.HYQ;
                        deleteRouteFilter += EscapeSqlText(TourId);
                        deleteRouteFilter += CWKLNG.HYQ;
                        deleteRouteFilter += ",";
                    }
                }
                while (cursorTour.MoveNext());
            }

            // Removes the trailing comma so the list fits inside IN ( ... ); if no tour qualified
            // the string stays empty, and every later step checks for that before building SQL.
            deleteRouteFilter = deleteRouteFilter.TrimEnd(',');

            // Gleiches mit Tourstationen wie bei Touren
            if (!string.IsNullOrEmpty(deleteRouteFilter))
            {
                // Tour positions are read only if at least one tour was collected, so
                // deleteTourIDInFilters can be non-empty only when deleteRouteFilter is too.
                selectTourFilter = PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_TOURID IN (");
                selectTourFilter += deleteRouteFilter;
                selectTourFilter += ")";
                cursorTour.Open(selectTourFilter);

                if (cursorTour.MoveFirst())
                {
                    do
                    {
                        var TourPosId = cursorTour.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_ID"));
                        deleteTourIDInFilters += CWKLNG.HYQ;
                        deleteTourIDInFilters += EscapeSqlText(TourPosId);
                        deleteTourIDInFilters += CWKLNG.HYQ;
                        deleteTourIDInFilters += ",";
                    }
                    while (cursorTour.MoveNext());
                }

                // Same trimming as for the tour list; the positions are kept as IDs because the
                // movement tables below are keyed by position, not by tour.
                deleteTourIDInFilters = deleteTourIDInFilters.TrimEnd(',');
            }

            if (!string.IsNullOrEmpty(deleteTourIDInFilters))
            {
                // This subquery selects positions by tour ID, which still works at this point
                // because no Tourstation row has been deleted yet.
                string selectStatement = PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_TOURID IN (");
                selectStatement += deleteRouteFilter;
                selectStatement += ")";
                selectTourFilter = PrabordDB.CWKLNG.NOWKT("SELECT VE_ID FROM Versandeinheit WHERE ");
                // A shipping unit belongs to the deletion set if either its loading or its
                // unloading position lies on one of the collected tours.
                veFilterPart = string.Format(PrabordDB.CWKLNG.NOWKT("(VE_ID_TOURPOS_LADEN IN ({0})) "), selectStatement);
                selectTourFilter += veFilterPart;
                veFilterPart = string.Format(PrabordDB.CWKLNG.NOWKT("OR (VE_ID_TOURPOS_ENTLADEN IN ({0}))"), selectStatement);
                selectTourFilter += veFilterPart;
                cursorTour.Open(selectTourFilter);
                #region Versandeinheiten zu den Tourstationen ermitteln
                cursorTour.Open(selectTourFilter);

                if (cursorTour.MoveFirst())
                {
                    do
                    {
                        var aVersandeinheitId = cursorTour.GetString(PrabordDB.CWKLNG.NOWKT("VE_ID"));
                        deleteVE += CWKLNG.HYQ;
                        deleteVE += EscapeSqlText(aVersandeinheitId);
                        deleteVE += CWKLNG.HYQ;
                        deleteVE += ",";
                    }
                    while (cursorTour.MoveNext());
                }

                // Trailing comma removed as for the other two lists; the shipping-unit IDs are
                // collected now because the Tourstation rows that identify them are deleted
                // further down.
                deleteVE = deleteVE.TrimEnd(',');
                #endregion
            }

            if (!string.IsNullOrEmpty(deleteRouteFilter))
            {
                // From here on only the lists collected above are used, so the order of the DELETE
                // statements no longer depends on which rows still exist.
                selectTourFilter = PrabordDB.CWKLNG.NOWKT("DELETE FROM Tourkopf WHERE TOUR_ID IN (");
                selectTourFilter += deleteRouteFilter;
                selectTourFilter += ") ";
                // Removes the tour headers themselves.
                cursorTour.SQLExecute(selectTourFilter);
            }

            if (!string.IsNullOrEmpty(deleteTourIDInFilters))
            {
                selectTourFilter = PrabordDB.CWKLNG.NOWKT("DELETE FROM Tourstation WHERE TOURPOS_ID IN (");
                selectTourFilter += deleteTourIDInFilters;
                selectTourFilter += ") ";
                // Removes the collected tour positions.
                cursorTour.SQLExecute(selectTourFilter);
            }

            if(!string.IsNullOrEmpty(deleteVE))
            {
                #region Löschen der Versandeinheit
                selectTourFilter = PrabordDB.CWKLNG.NOWKT("DELETE FROM Versandeinheit WHERE VE_ID IN (");
                selectTourFilter += deleteVE;
                selectTourFilter += ") ";
                // Removes the collected shipping units.
                cursorTour.SQLExecute(selectTourFilter);
                // Löschen der Auftragsposition
                selectTourFilter = PrabordDB.CWKLNG.NOWKT("DELETE FROM Auftragsposition WHERE AUPOS_AUID IN (");
                // The Auftragsposition delete is matched on AUPOS_AUID against the same
                // shipping-unit ID list.
                selectTourFilter += deleteVE;
                selectTourFilter += ") ";
                cursorTour.SQLExecute(selectTourFilter);
                #endregion
            }

            if (!string.IsNullOrEmpty(deleteTourIDInFilters))
            {
                selectTourFilter = PrabordDB.CWKLNG.NOWKT("DELETE FROM Lademittelbewegungen WHERE LMB_TOURPOS_ID IN (");
                selectTourFilter += deleteTourIDInFilters;
                selectTourFilter += ") ";
                // Load-carrier movements are removed by tour position.
                cursorTour.SQLExecute(selectTourFilter);
            }

            if (!string.IsNullOrEmpty(deleteTourIDInFilters))
            {
                selectTourFilter = PrabordDB.CWKLNG.NOWKT("DELETE FROM Leergutbewegungen WHERE LGB_TOURPOS_LADEN IN (");
                selectTourFilter += deleteTourIDInFilters;
                selectTourFilter += ") ";
                // Empties movements are matched only through their loading position column.
                cursorTour.SQLExecute(selectTourFilter);
            }

            if (!string.IsNullOrEmpty(deleteTourIDInFilters))
            {
                selectTourFilter = PrabordDB.CWKLNG.NOWKT("DELETE FROM Dienstleistungbewegungen WHERE DLB_TOURPOS_LADEN IN (");
                selectTourFilter += deleteTourIDInFilters;
                selectTourFilter += ") ";
                // Service movements are likewise matched only through their loading position
                // column.
                cursorTour.SQLExecute(selectTourFilter);
            }

            if (!string.IsNullOrEmpty(deleteRouteFilter))
            {
                selectTourFilter = PrabordDB.CWKLNG.NOWKT("DELETE FROM Rueckerfassung WHERE RUECK_TOURID IN (");
                selectTourFilter += deleteRouteFilter;
                selectTourFilter += ") ";
                // Return-entry rows are removed by tour ID.
                cursorTour.SQLExecute(selectTourFilter);
            }

            if (!string.IsNullOrEmpty(deleteRouteFilter))
            {
                selectTourFilter = PrabordDB.CWKLNG.NOWKT("DELETE FROM Belege WHERE BELEG_TOUR_ID IN (");
                selectTourFilter += deleteRouteFilter;
                selectTourFilter += ") ";
                // Documents are removed by tour ID.
                cursorTour.SQLExecute(selectTourFilter);
            }

            if (!string.IsNullOrEmpty(deleteRouteFilter))
            {
                bool boLast = false;
                // Walks the quoted list one ID at a time: "'T1','T2'" first yields "'T1'", and the
                // rest becomes "'T2'"; the last piece has no comma left and ends the loop.
                string sids = deleteRouteFilter;
                do
                {
                    string sNr;
                    int i = sids.IndexOf(',');
                    if (i >= 0)
                    {
                        sNr = sids.Substring(0, i);
                        sids = sids.Substring(i + 1);
                    }
                    else
                    {
                        sNr = sids;
                        boLast = true;
                    }
                    // Strips the HYQ quoting and surrounding blanks so the in-memory store gets
                    // the bare ID, e.g. "'T1'" becomes "T1"; the value is still in the form
                    // EscapeSqlText returned.
                    sNr = sNr.Replace(CWKLNG.HYQ, "").Trim();
                    // Clears the tour-level, position-level and shipping-unit-level movement data
                    // for this tour; the empty strings are passed as the position and
                    // shipping-unit arguments.
                    CTourBewegungsDaten.Instance.DELETE_TourDaten(sNr);
                    CTourBewegungsDaten.Instance.DELETE_TourPosDaten(sNr, "");
                    CTourBewegungsDaten.Instance.DELETE_TourVEDaten(sNr, "", "");
                } while (!boLast);
            }

            // The cast throws InvalidCastException if WkEnvironment.Instance is not a
            // BusinessImplEnvironment.
            string strAttachmentFolder = ((BusinessImplEnvironment)WkEnvironment.Instance).GetAttachmentDir();
            // Collects every file name still referenced in Stdattachments; any file in the
            // attachment folder whose name is not in this set is deleted below.
            var usedAttachmentFiles = new HashSet<string>();
            //select all used attachments
            selectTourFilter = CWKLNG.NOWKT("SELECT DISTINCT STD_DATEI_NAME FROM Stdattachments");

            using (CDbCursorSql cursor = new CDbCursorSql())
            {           
                // This select runs after all tour deletes, so attachments referenced only by the
                // removed rows no longer count as used.
                cursor.Open(selectTourFilter);

                if (cursor.MoveFirst())
                {
                    do
                    {
                        usedAttachmentFiles.Add(cursor.GetString(CWKLNG.NOWKT("STD_DATEI_NAME")));
                    }
                    while (cursor.MoveNext());
                }
            }
            var filesInAttachmentsDir = WkFileUtils.GetFileList(strAttachmentFolder);

            // A null or empty file list skips the orphan scan entirely.
            if (filesInAttachmentsDir != null && filesInAttachmentsDir.Length > 0)
            {
                // Hier kann nun nach nicht mehr zugeordneten Attachments gesucht werden
                for (var i = 0; i < filesInAttachmentsDir.Length; i++)
                {
                    var strFilePath = filesInAttachmentsDir[i];

                    // Empty entries are skipped rather than treated as a file name.
                    if (string.IsNullOrEmpty(strFilePath))
                        continue;

                    // Takes whichever separator, '/' or '\\', comes last; with neither, the index
                    // stays -1 and the whole string is used as the name, e.g. "a/b\\c.pdf" gives
                    // "c.pdf".
                    var iLastindexOfTopSeparator = strFilePath.LastIndexOf('/');
                    if (iLastindexOfTopSeparator < strFilePath.LastIndexOf(CWKLNG.NOWKT("\\")))
                        iLastindexOfTopSeparator = strFilePath.LastIndexOf(CWKLNG.NOWKT("\\"));
                    var strfilefilename = strFilePath.Substring(iLastindexOfTopSeparator + 1, strFilePath.Length - iLastindexOfTopSeparator - 1);

                    // HashSet<string> uses the default case-sensitive comparison, so "A.pdf" on
                    // disk does not match "a.pdf" in the database.
                    if (!usedAttachmentFiles.Contains(strfilefilename))
                    {
                        // Deletion goes through the message-processing component by bare file
                        // name, not by full path.
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.DeleteAttachment(strfilefilename);
                    }
                }
            }
        }

        /// <summary>
        /// Löschen einer bestimmten Tour, alle Informationen aus Rueckerfassung, Auftragsposition,
        /// Versandeinheiten, Tourstation werden gelöscht
        /// </summary>
        /// <param name="strTourID">Tour ID der zu löschenden Tour</param>
        public static void DeleteTour(string strTourID)
        {
            // A null or empty ID returns without touching the database or the in-memory data.
            if(string.IsNullOrEmpty(strTourID))
            {
                return;
            }

            // The escaped ID is used only in SQL; the unescaped strTourID goes to
            // CTourBewegungsDaten at the end.
            string strTourIDSql = EscapeSqlText(strTourID);
            CDbCursorSql cursorTour = new CDbCursorSql();

            // Löschen des Tourkopfes
            string sqlSelect = string.Format(PrabordDB.CWKLNG.NOWKT("DELETE FROM Tourkopf WHERE TOUR_ID = '{0}'"), strTourIDSql);
            // The header is deleted first; the following statements do not need it because they
            // reach shipping units and order positions through Tourstation.
            cursorTour.SQLExecute(sqlSelect);

            // Löschen der Versandeinheit
            sqlSelect             = PrabordDB.CWKLNG.NOWKT("DELETE FROM Versandeinheit WHERE ");
            // Shipping units are matched through their loading or unloading position on this tour,
            // via subqueries on Tourstation.
            string sqlSelect2     = string.Format(PrabordDB.CWKLNG.NOWKT("(VE_ID_TOURPOS_LADEN IN (SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_TOURID = '{0}')) OR "), strTourIDSql);
            sqlSelect += sqlSelect2;
            sqlSelect2 = string.Format(PrabordDB.CWKLNG.NOWKT("(VE_ID_TOURPOS_ENTLADEN IN (SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_TOURID = '{0}'))"), strTourIDSql);
            sqlSelect += sqlSelect2;
            cursorTour.SQLExecute(sqlSelect);

            // Löschen der Auftragsposition
            sqlSelect             = PrabordDB.CWKLNG.NOWKT("DELETE FROM Auftragsposition WHERE ");
            // Order positions are matched through their own loading or unloading position columns,
            // again via Tourstation subqueries.
            sqlSelect2            = string.Format(PrabordDB.CWKLNG.NOWKT("(AUPOS_ID_TOURPOS_LADEN IN (SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_TOURID = '{0}')) OR "), strTourIDSql);
            sqlSelect += sqlSelect2;
            sqlSelect2 = string.Format(PrabordDB.CWKLNG.NOWKT("(AUPOS_ID_TOURPOS_ENTLADEN IN (SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_TOURID = '{0}'))"), strTourIDSql);
            sqlSelect += sqlSelect2;
            cursorTour.SQLExecute(sqlSelect);

            // Löschen der Lademittelbewegung
            sqlSelect             = PrabordDB.CWKLNG.NOWKT("DELETE FROM Lademittelbewegungen WHERE ");
            // Load-carrier movements are matched by position on this tour.
            sqlSelect2            = string.Format(PrabordDB.CWKLNG.NOWKT("LMB_TOURPOS_ID IN (SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_TOURID = '{0}')"), strTourIDSql);
            sqlSelect += sqlSelect2;
            cursorTour.SQLExecute(sqlSelect);

            // Löschen der Tourstationen
            sqlSelect = string.Format(PrabordDB.CWKLNG.NOWKT("DELETE FROM Tourstation WHERE TOURPOS_TOURID = '{0}'"), strTourIDSql);
            // Tourstation must be deleted only after the three statements above, whose subqueries
            // would otherwise find no positions and delete nothing.
            cursorTour.SQLExecute(sqlSelect);

            // Löschung der Rückerfassung
            sqlSelect = string.Format(PrabordDB.CWKLNG.NOWKT("DELETE FROM Rueckerfassung WHERE RUECK_TOURID = '{0}'"), strTourIDSql);
            // Return-entry rows are keyed directly by tour ID, so this step does not depend on
            // Tourstation.
            cursorTour.SQLExecute(sqlSelect);


            // Same clearing of in-memory movement data as at the end of DeleteAlteTouren, here
            // with the raw ID.
            CTourBewegungsDaten.Instance.DELETE_TourDaten(strTourID);
            CTourBewegungsDaten.Instance.DELETE_TourPosDaten(strTourID, "");
            CTourBewegungsDaten.Instance.DELETE_TourVEDaten(strTourID, "", "");
        }

       
        /// <summary>
        /// Löschung der Bewegungsdaten für eine Tour
        /// </summary>
        /// <param name="strTourID">Tour ID</param>
        public static void DeleteBewegungsDaten(string strTourID)
        {
            // A null or empty ID returns before anything is reset, so none of the static state
            // below is touched.
            if (string.IsNullOrEmpty(strTourID))
            {
                return;
            }

            // The log entry is written before any state is cleared.
            WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("Tourverarbeitung.DeleteBewegungsDaten: Erase DynData"));

            // Initialisieren Aufgabenberechnung
            CAufgaben.Reset();

            // These calls empty the static in-memory quantity, deposit, empties and load-carrier
            // data of the current session; the database is not touched.
            CEntladen.ClearMengenAenderung();           // Mengenänderungen Entladen löschen
            CLaden.ClearMengenAenderung();              // Mengenänderungen Laden löschen
            CLeergut.ClearLeergutBewegungsdaten();      // Leergutbewegung löschen
            CEntladen.ClearPfandBewegungsdaten();       // Pfandbewegung Entladen löschen
            CLaden.ClearPfandBewegungsdaten();          // Pfandbewegung Laden löschen
            CLademittel.Clear();                        // Lademitteldaten löschen

            // The fuel, hazardous-goods and checklist data are cleared only when the
            // BrennTreibstoffe setting in the Ablauf INI is non-zero; with 0 or a missing entry
            // they stay as they are.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("BrennTreibstoffe"), 0) != 0)
            {
                CBrennTreibstoffeKundenInfo.Clear();           // BrennTreibstoffeKundenInfo Daten löschen
                // The null checks guard collections that may never have been created; calling
                // Clear on a null list would throw.
                if (CBrennTreibstoffeKundenInfo.m_aKundenDaten != null)
                    CBrennTreibstoffeKundenInfo.KundenDatenClear();
                if (KUNDEN_BESCHRAENKUNGEN.m_aListKundenBeschraenkungen != null)
                    KUNDEN_BESCHRAENKUNGEN.m_aListKundenBeschraenkungen.Clear();
                CBrennTreibstoffeLiefern.Clear();             // BrennTreibstoffeLiefern Daten löschen
                if (CBrennTreibstoffeLiefern.m_aListLiefernAuftraege != null)
                    CBrennTreibstoffeLiefern.ListLiefernAuftraegeClear();
                CBrennTreibstoffeLiefern.IXSANIAZugewieseMengenClear(); // GF Elementar Daten mengenmäßig zugewiesen löschen
                CCheckListe.Clear(); // Checklistedaten löschen
                if (CCheckListe.m_aListCheckSatzarten != null)
                    CCheckListe.m_aListCheckSatzarten.Clear(); // Checklistedaten löschen
            }

            // Bewegungsdaten zu der gesamten Tour löschen
            CTourBewegungsDaten.Instance.DELETE_TourDaten(strTourID);
            // Position-level and shipping-unit-level data for the whole tour are dropped, with
            // empty strings passed as the position and shipping-unit arguments.
            CTourBewegungsDaten.Instance.DELETE_TourPosDaten(strTourID, "");
            CTourBewegungsDaten.Instance.DELETE_TourVEDaten(strTourID, "", "");
        }

        /// <summary>
        /// Statusbezeichnung zur STatusid laden und zurückgeben
        /// </summary>
        /// <param name="iStatusID">StatusID</param>
        /// <returns>Bezeichnung Status</returns>
		public static string GetStatusBez(int iStatusID)
		{
		    // iStatusID is an int, so putting it straight into the SQL text cannot introduce
		    // quotes.
		    string strBezeichnung;

		    string strSql =
		        $"SELECT VESTAT_BEZEICHNUNG FROM VEStatus WHERE VESTAT_ID = {iStatusID}";

		    using (var cursor = new CDbCursorSql())
		    {
                cursor.Open(strSql);

		        // An unknown status ID returns its number as text, e.g. 7 gives "7", and skips the
		        // translation.
		        if (!cursor.MoveFirst())
		            return iStatusID.ToString();

		        strBezeichnung =  cursor.GetString(PrabordDB.CWKLNG.NOWKT("VESTAT_BEZEICHNUNG"));
		    }

		    // The database label is passed through StammdatenUebersetzung together with the ID as
		    // a string and the fixed value 30; the result of that call is returned.
		    return PrabordBasePage.StammdatenUebersetzung(30, iStatusID.ToString(), strBezeichnung);
		}

        /// <summary>
        /// prüfen ob zu einem Status ein Kommentar zwingend benötigt wird
        /// </summary>
        /// <param name="iStatusID">StatusID</param>
        /// <returns>true: Kommentar notwendig, false: nix notwendig</returns>
		public static bool StatusKommentarPflichtig(int iStatusID)
		{
		    // Stays false when no row exists.
		    bool boKommentarNoetig = false;

		    string strSql =
		        $"SELECT VESTAT_KENNZ_KOMMENTAR FROM VEStatus WHERE VESTAT_ID = {iStatusID}";

		    using (var cursor = new CDbCursorSql())
		    {
                cursor.Open(strSql);

		        // Only the value 1 counts; any other value, such as 0 or 2, gives false.
		        if (cursor.MoveFirst() && cursor.GetInt(PrabordDB.CWKLNG.NOWKT("VESTAT_KENNZ_KOMMENTAR")) == 1)
		            boKommentarNoetig = true;
		    }

		    return boKommentarNoetig;
		}

        /// <summary>
        /// Bezeichnung einer Aktion holen
        /// </summary>
        /// <param name="iAktion">AktionsID</param>
        /// <returns>Bezeichung oder, wenn nicht gefunden in []</returns>
		public static string GetAktionBez(int iAktion)
		{
		    string strBezeichnung;

		    // The int ID goes directly into the SQL text.
		    string strSql =
		        $"SELECT AKTION_BEZ FROM Aktion WHERE AKTION_ID = {iAktion}";

		    using (var cursor = new CDbCursorSql())
		    {
                cursor.Open(strSql);

		        // An unknown action returns the CWKLNG.WKT_(11102) text wrapped in square
		        // brackets.
		        if (!cursor.MoveFirst())
		            return CWKLNG.NOWKT("[") + CWKLNG.WKT_(11102) + CWKLNG.NOWKT("]");

				strBezeichnung = cursor.GetString(PrabordDB.CWKLNG.NOWKT("AKTION_BEZ"));
			}

			// The layout INI entry Allgemein/Language picks the translation language, falling back
			// to CWKLNG.STANDARD.
			string language = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);

			string strAktion = PrabordDB.Instance.m_Nachrichtenverarbeitung.Translate(ManTabRef.LANGUAGE_AKTION, language, iAktion.ToString());

			// A non-empty translation wins; an empty one falls back to the database label.
			if (string.IsNullOrEmpty(strAktion))
				return strBezeichnung;

			return strAktion;
		}

        /// <summary>
        /// Zu einer Aktion die CheckListenID holen
        /// </summary>
        /// <param name="iAktion">AktionsID</param>
        /// <returns>CheckListenID, wenn nicht gefunden -1</returns>
		public static int GetAktionCheckListenID(int iAktion)
		{
		    // -1 is returned when no action row matches.
		    int iCheckID = -1;

		    string strSql =
		        $"SELECT AKTION_CHECK_ID FROM Aktion WHERE AKTION_ID = {iAktion}";

		    using (var cursor = new CDbCursorSql())
		    {
                cursor.Open(strSql);

		        if (cursor.MoveFirst())
		            iCheckID = cursor.GetInt(PrabordDB.CWKLNG.NOWKT("AKTION_CHECK_ID"));
		    }

		    return iCheckID;
		} 

		/// <summary>
		/// Fahrer abmelden (bzw. zurückstellen)
		/// </summary>
		/// <param name="bResetRolle">true: Rolle wird wieder zurückgesetzt. false sonst.</param>
		/// <returns></returns>
		public static bool FahrerAbmeldenAutomatikExit(bool bResetRolle)
		{
			// Exit variant: checks the dialog setting and sets bExit, so with a tour open the
			// driver stays logged in.
			return FahrerAbmeldenAutomatik(bResetRolle, true, false, true);
		}

		/// <summary>
		/// Fahrer abmelden (bzw. zurückstellen)
		/// </summary>
		/// <returns></returns>
		public static bool FahrerAbmeldenAutomatikTourAbschluss()
		{
			// Tour-completion variant: always resets the role, and because bIstTourabschluss is
			// true the open-tour check does not apply.
			return FahrerAbmeldenAutomatik(true, true, true, false);
		}

		/// <summary>
		/// Fahrer abmelden (bzw. zurückstellen)
		/// </summary>
		/// <param name="bResetRolle">true: Rolle wird wieder zurückgesetzt. false sonst.</param>
		/// <returns></returns>
		public static bool FahrerAbmeldenAutomatik(bool bResetRolle)
        {
			// Plain variant: checks the dialog setting but neither completion nor exit, so an open
			// tour does not prevent logout.
			return FahrerAbmeldenAutomatik(bResetRolle, true, false, false);
		}

		/// <summary>
		/// Every path returns true; the early returns just leave the driver logged in. Each path,
		/// however, first switches off manual telemetry context.
		/// </summary>
		public static bool FahrerAbmeldenAutomatik(bool bResetRolle, bool bCheckFahrerAnmeldDialog2, bool bIstTourabschluss, bool bExit )
        {
			ThreadData.Instance.SetKontextTelemetrieManuell(false);

			// With FahrerAnmeldeDialog = 2 in the Ablauf INI and the check requested, nothing is
			// reset.
			if (bCheckFahrerAnmeldDialog2 && WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FahrerAnmeldeDialog"), 0) == 2)
				return true;

			// Only when bExit is set, a tour ID is present and this is not a tour completion does
			// the logout get skipped.
			if ((!string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID) && !bIstTourabschluss) && bExit)
			{
				return true;
			}

			// Special case: with GasRueckerfassen = 10 and the current tour position recognised by
			// IstLager, the logout is skipped while the current activity equals the action read
			// from AKTION_POSITIONS_TYP_6 (default "1").
			if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10 && IstLager(CBcSetup.Instance.m_strTourPosID))
			{
				int iAktionNachfahren = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_POSITIONS_TYP_6"), 2, 0, CWKLNG.NOWKT("1")));

				if (ThreadData.Instance.m_nCurActivity == iAktionNachfahren)
				{
					return true;
				}
			}

			// From here the logout really happens: the driver and co-driver are cleared in memory
			// first, then written to the setup table.
			CBcSetup.Instance.m_strFahrer = "";
			CBcSetup.Instance.m_strBeifahrer = "";

			// The current role is saved before the optional reset so m_iLastDoneRolle keeps it; a
			// role below 0 leaves the previous last role unchanged.
			if (CBcSetup.Instance.m_iRolle >= 0)
				CBcSetup.Instance.m_iLastDoneRolle = CBcSetup.Instance.m_iRolle;

			if (bResetRolle)
				CBcSetup.Instance.m_iRolle = -1;

			// The fields have just been emptied, so this writes SETUP_FAHRER_NR = ''; the same
			// applies to the co-driver.
			string val = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_FAHRER_NR = '{0}'"), CBcSetup.Instance.m_strFahrer);
			CBcSetup.Instance.WriteSetup(val);

			val = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_BEIFAHRER_NR = '{0}'"), CBcSetup.Instance.m_strBeifahrer);
			CBcSetup.Instance.WriteSetup(val);

			// The role is written as a number without quotes, -1 if it was reset.
			val = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_ROLLE = {0}"), CBcSetup.Instance.m_iRolle);
			CBcSetup.Instance.WriteSetup(val);

			// Sends record type 211 with both arguments 0 after the setup has been updated.
			PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);

			return true;
		}

        /// <summary>
        /// Truck und Trailer entfernen
        /// </summary>
        public static void TruckTrailerEntfernen()
        {
            // Six in-memory fields are emptied here and the matching six setup columns are written
            // in one statement below; both sides must change together.
            CBcSetup.Instance.m_strFahrzeug = string.Empty;
            CBcSetup.Instance.m_strTrailer = string.Empty;
            CBcSetup.Instance.m_strFahrzeugNrFremd = string.Empty;
            CBcSetup.Instance.m_strTrailerNrFremd = string.Empty;
            CBcSetup.Instance.m_strWABFahrzeug = string.Empty;
            CBcSetup.Instance.m_strWABTrailer = string.Empty;

            CBcSetup.Instance.WriteSetup(CWKLNG.NOWKT("SETUP_FAHRZEUG='',SETUP_WAB_FAHRZEUG='',SETUP_HAENGER='',SETUP_WAB_HAENGER='',SETUP_FAHRZEUG_NRFREMD='',SETUP_HAENGER_NRFREMD=''"));
        }

        /// <summary>
        /// Ini-Einstellung für die Touranforderung holen
        /// </summary>
        /// <returns>Wert der Einstellung TourenAnfordern</returns>
        public static string GetIniValueTourenAnfordern()
        {
            // Reads a value by position from the TourenAnfordern entry, falling back to "1".
            return WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("TourenAnfordern"), 2, 0, CWKLNG.NOWKT("1"));
        }

        /// <summary>
        /// Alle TourstationenIDs von einer Tour holen
        /// </summary>
        /// <param name="strTourID">TourID</param>
        /// <param name="strTourPosIDs">Container in dem die Tourstaionen in der richtigen Reihenfolge zurückgeliefert werden</param>
		public static void GetTourPositionenZurTour(string strTourID, CStringArray strTourPosIDs)
		{
		    // The container is emptied first, so an unknown tour leaves it empty, not holding
		    // stale IDs.
		    strTourPosIDs.RemoveAll();

		    string strSqlSelect =
		        $"SELECT TOURPOS_ID FROM Tourstation WHERE TOURPOS_TOURID = '{EscapeSqlText(strTourID)}' ORDER BY TOURPOS_LFNR";

		    using (var cursorTour = new CDbCursorSql())
		    {
                cursorTour.Open(strSqlSelect);

		        if (!cursorTour.MoveFirst())
		            return;

		        do
		        {
		            string strTourPosId = cursorTour.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_ID"));
		            strTourPosIDs.Add(strTourPosId);
		        }
		        while (cursorTour.MoveNext());
		    }
		}

		/// <summary>
		/// Both ref parameters are left unchanged if the tour is not found, so callers must set
		/// defaults beforehand.
		/// </summary>
		public static void GetTourFuellstandEinheit(string strTourID, ref int iFazLetzterFuellstand, ref string strEinheit)
		{
			string strSqlSelect = string.Format(CWKLNG.NOWKT("SELECT TOUR_FAZ_LETZTER_FUELLSTAND, TOUR_TANKFUELLSTAND_EINHEIT FROM Tourkopf WHERE TOUR_ID = '{0}'"), EscapeSqlText(strTourID));

			using (var cursorTour = new CDbCursorSql())
			{
				cursorTour.Open(strSqlSelect);

				if (!cursorTour.MoveFirst())
					return;

				iFazLetzterFuellstand = cursorTour.GetInt(PrabordDB.CWKLNG.NOWKT("TOUR_FAZ_LETZTER_FUELLSTAND"));
				strEinheit = cursorTour.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_TANKFUELLSTAND_EINHEIT"));
			}
		}


		/// <summary>
		/// Getting the Soll Pausezeit from Database
		/// </summary>
		/// <param name="strTourID"></param>
		/// <param name="iSollPauseBeladung"></param>
		/// <param name="iSollPauseAnfahrt"></param>
		public static void GetTourSollPauseZeiten(string strTourID, out int iSollPauseBeladung, out int iSollPauseAnfahrt)
		{
			//Initialize Soll Pause Zeit
			iSollPauseBeladung = 0;
			// Both out values start at 0 and stay 0 if the tour does not exist.
			iSollPauseAnfahrt = 0;

			//Select Query For Getting SollPauseZeiten
			string strSqlSelect = string.Format(CWKLNG.NOWKT("SELECT TOUR_SOLL_PAUSE_BELADUNG, TOUR_SOLL_PAUSE_ANFAHRT FROM Tourkopf WHERE TOUR_ID = '{0}'"), EscapeSqlText(strTourID));

			using (var cursorTour = new CDbCursorSql())
			{
				cursorTour.Open(strSqlSelect);

				if (!cursorTour.MoveFirst())
					return;

				//Reading Value From DB(TOUR_SOLL_PAUSE_BELADUNG can't be NULL) (TOUR_SOLL_PAUSE_ANFAHRT can be  NULL )
				iSollPauseBeladung = cursorTour.GetInt(PrabordDB.CWKLNG.NOWKT("TOUR_SOLL_PAUSE_BELADUNG"));
				iSollPauseAnfahrt = cursorTour.GetInt(PrabordDB.CWKLNG.NOWKT("TOUR_SOLL_PAUSE_ANFAHRT"));
			}
		}

		/// <summary>
		/// Abgetankte Menge einer den Touren, ohne Leergangstour, auf ganze Liter genau zurückliefern
		/// </summary>
		/// <param name="strTourID">Tour ID</param>
		/// <returns>Summer der abgetankten Mengen aller Touren(ohne Leergangstour)  ausser Leergangstour</returns>
		public static int GetSumAbgetankteMenge(string strTourID)
		{
			int iAbgetankt = 0;

			string strSql = PrabordDB.CWKLNG.NOWKT("SELECT SUM(RUECK_LIEFERMENGE) AS SUM_MENGE_ABGETANKT FROM Rueckerfassung, Tourstation ");
			// Stations of kind 'Q' are excluded from the sum; the join on RUECK_TOURPOS_ID =
			// TOURPOS_ID ties each return entry to its station.
			string strWhere = string.Format(PrabordDB.CWKLNG.NOWKT("WHERE (RUECK_TOURID = '{0}') AND (RUECK_TOURPOS_ID = TOURPOS_ID) AND (TOURPOS_KD_ART <> 'Q')"), EscapeSqlText(strTourID));
			strSql += strWhere;

			using (var cursorTour = new CDbCursorSql())
			{
				cursorTour.Open(strSql);

				if (!cursorTour.MoveFirst())
					return iAbgetankt;

				// The aggregate query returns one row even when nothing matches; what GetDouble
				// yields for a NULL sum depends on the cursor.
				double dSum = cursorTour.GetDouble(PrabordDB.CWKLNG.NOWKT("SUM_MENGE_ABGETANKT"));

				// Only a positive sum is converted, truncating toward zero: 1234.9 gives 1234,
				// while 0 or a negative sum returns 0.
				if(dSum > 0)
				{
					iAbgetankt = (int)dSum;
				}
			}

			return iAbgetankt;
		} // GetSumAbgetankteMenge

		/// <summary>
		/// Abgetankte Menge auf ganze Einheiten genau zurückliefern
		/// </summary>
		/// <param name="strTourID">Tour ID</param>
		/// <param name="strEinheit">Einheit (KG, CBM/M3, LTR/ZLF)</param>
		/// <returns>abgetankte Menge in der Einheit</returns>
		public static int GetSumAbgetankteMengeInEinheit(string strTourID, string strEinheit)
		{
			double dAbgetankt = 0.0;
			// The unit is normalised first, so " m3" becomes "M3" and selects the CBM column; a
			// null strEinheit throws at Trim.
			strEinheit = strEinheit.Trim();
			strEinheit = strEinheit.ToUpper();

			// All three quantity columns are loaded; the unit check inside the loop picks which
			// one is added up, and the unit is re-checked on every row.
			string strSql = PrabordDB.CWKLNG.NOWKT("SELECT RUECK_LIEFERMENGE_KG, RUECK_LIEFERMENGE_CBM, RUECK_LIEFERMENGE_LTR FROM Rueckerfassung, Tourstation ");
			string strWhere = string.Format(PrabordDB.CWKLNG.NOWKT("WHERE (RUECK_TOURID = '{0}') AND (RUECK_TOURPOS_ID = TOURPOS_ID) AND (TOURPOS_KD_ART <> 'Q')"), EscapeSqlText(strTourID));
			strSql += strWhere;

			using (var cursorTour = new CDbCursorSql())
			{
				cursorTour.Open(strSql);

				if (cursorTour.MoveFirst())
				{
					do
					{
						// An unrecognised unit matches none of the branches, so the total stays
						// 0.0.
						if (strEinheit == CWKLNG.NOWKT("KG"))
						{
							dAbgetankt += cursorTour.GetDouble(PrabordDB.CWKLNG.NOWKT("RUECK_LIEFERMENGE_KG"));
						}
						else if (strEinheit == CWKLNG.NOWKT("CBM") || strEinheit == CWKLNG.NOWKT("M3"))
						{
							dAbgetankt += cursorTour.GetDouble(PrabordDB.CWKLNG.NOWKT("RUECK_LIEFERMENGE_CBM"));
						}
						else if (strEinheit == CWKLNG.NOWKT("LTR") || strEinheit == CWKLNG.NOWKT("ZLF"))
						{
							dAbgetankt += cursorTour.GetDouble(PrabordDB.CWKLNG.NOWKT("RUECK_LIEFERMENGE_LTR"));
						}
					}
					while (cursorTour.MoveNext());
				}
			}

			// Truncation happens once on the total, e.g. rows 2.6 and 2.6 give 5.2 and return 5,
			// not 4.
			return (int)dAbgetankt;
		} // GetSumAbgetankteMengeInEinheit

		public static string GetProduktFromAuftrag(string strTourPosID)
		{
			string strResult = "";

			CDbCursorSql cursor = new CDbCursorSql();
			// Matches shipping units whose loading or unloading position is this position; only
			// the first row read is used, and the result is "" when none match.
			string sqlSelect = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_PRODUKT FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}'"), EscapeSqlText(strTourPosID), EscapeSqlText(strTourPosID));

			cursor.Open(sqlSelect);

			if(cursor.MoveFirst())
			{
				strResult = cursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_PRODUKT"));
			}

			return strResult;
		}

		public static string GetArtikelNrFromAuftrag(string strTourPosID)
		{
			string strResult = "";

			CDbCursorSql cursor = new CDbCursorSql();
			// Same lookup as GetProduktFromAuftrag, returning the article number of the first
			// matching shipping unit.
			string sqlSelect = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ARTIKEL_NR FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}'"), EscapeSqlText(strTourPosID), EscapeSqlText(strTourPosID));

			cursor.Open(sqlSelect);

			if (cursor.MoveFirst())
			{
				strResult = cursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NR"));
			}

			return strResult;
		}

		public static string GetArtikelNameFromAuftrag(string strTourPosID)
		{
			string strResult = "";

			CDbCursorSql cursor = new CDbCursorSql();
			// Same lookup again, returning the first article name column.
			string sqlSelect = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ARTIKEL_NAME_1 FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}'"), EscapeSqlText(strTourPosID), EscapeSqlText(strTourPosID));

			cursor.Open(sqlSelect);

			if (cursor.MoveFirst())
			{
				strResult = cursor.GetString(PrabordDB.CWKLNG.NOWKT("VE_ARTIKEL_NAME_1"));
			}

			return strResult;
		}

		public static void GetTourMinMaxOptGrp(string strTourID, out int iMinOptGrp, out int iMaxOptGrp)
		{
			// Both outputs are -1 when the query yields no row or no qualifying tank.
			iMinOptGrp = -1;
			iMaxOptGrp = -1;
			string strSqlSelect = PrabordDB.CWKLNG.NOWKT("SELECT MIN (TK_OPTIMIERUNGS_GRUPPE) AS MinOptGrp, MAX (TK_OPTIMIERUNGS_GRUPPE) AS MaxOptGrp, COUNT (TK_OPTIMIERUNGS_GRUPPE) AS Anzahl ");
			strSqlSelect += PrabordDB.CWKLNG.NOWKT("FROM Tourstation, Tank ");
			// Positions are joined with their tanks, and only optimisation groups above 0 count.
			strSqlSelect += PrabordDB.CWKLNG.NOWKT("WHERE (TOURPOS_TANK_ID = TK_TANKNR) AND TK_OPTIMIERUNGS_GRUPPE > 0 AND ");
			// Stations of kind 'L' or 'Q' are excluded.
			string strWhere = string.Format(PrabordDB.CWKLNG.NOWKT("(TOURPOS_TOURID = '{0}') AND (TOURPOS_KD_ART <> 'L') AND (TOURPOS_KD_ART <> 'Q') AND "), EscapeSqlText(strTourID));
			strSqlSelect += strWhere;
			// Positions with status 4 or 5 are also excluded.
			strSqlSelect += PrabordDB.CWKLNG.NOWKT("(TOURPOS_STATUS <> 4) AND (TOURPOS_STATUS <> 5)");

			using (var cursorTour = new CDbCursorSql())
			{
				cursorTour.Open(strSqlSelect);

				if (!cursorTour.MoveFirst())
					return;

				// An aggregate query always returns one row, so COUNT = 0 is what signals no
				// match; MIN and MAX are not read in that case.
				if(cursorTour.GetInt(PrabordDB.CWKLNG.NOWKT("Anzahl")) == 0)
					return;

				// E.g. qualifying groups 2, 5 and 3 give a minimum of 2 and a maximum of 5.
				iMinOptGrp = cursorTour.GetInt(CWKLNG.NOWKT("MinOptGrp"));
				iMaxOptGrp = cursorTour.GetInt(CWKLNG.NOWKT("MaxOptGrp"));
			}
		}
	} // TourenUtils
}
