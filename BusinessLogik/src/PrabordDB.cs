/*
 * Sets up the application's local SQLite database file as a single shared instance, imports tour
 * data from a tab-separated text file, and can drop, empty or compact its tables. CreateDB opens
 * the connection, builds the instance and runs table creation and update under a lock. Table
 * definitions pass through _T, which records the table name and column descriptors in static
 * fields. CreatePrabordTable then runs each create statement and adds any recorded columns the
 * existing table lacks. LogDBStatistik logs read and write counters and the time since the
 * previous timing mark, so successive calls measure the steps between them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WkDbInterface;
using JalreRio;

namespace BusinessLogik
{
    public partial class PrabordDB
    {
        /// <summary>
        /// Name of the table whose column lines _T is collecting; set when a statement starting
        /// with NOWKT_CREATE2 passes through _T and cleared by CreatePrabordTable once that table
        /// has been handled.
        /// </summary>
        private static String LastTableName = null;
        /// <summary>
        /// Column descriptors gathered by _T for LastTableName; CreatePrabordTable reads them to
        /// add missing columns and then resets this to null, so each create statement starts with
        /// an empty list.
        /// </summary>
        private static List<ColDescr> LastTableCols = null;

        /// <summary>
        /// The single instance, assigned only inside CreateDB because the constructor is private;
        /// it stays null until CreateDB has run.
        /// </summary>
        public static PrabordDB Instance { get; private set; }

        /// <summary>
        /// Message processor that receives each imported line in PrabordImportFile.
        /// </summary>
        public Nachrichtenverarbeitung m_Nachrichtenverarbeitung { get; private set; }

        private PrabordDB()
        {
            m_Nachrichtenverarbeitung = new Nachrichtenverarbeitung();
        }

        /// <summary>
        /// Reads the file line by line and hands every line containing a tab to the message
        /// processor. Returns an empty string on success, or the exception text if opening, reading
        /// or processing fails. In that case msg keeps its last progress text.
        /// </summary>
        public String PrabordImportFile(String importTxt, Interfaces.IWkHasText msg)
        {
            String strResult = "";
            // The name is appended directly to the application directory, so importTxt must supply
            // any needed separator itself.
            String strPath = JalreRio.WkEnvironment.Instance.GetApplicationDir() + importTxt;

            try
            {
                int nTourId;
                String strZeile;
                int index;
                int nZaehler = 0;
                const char SEPA = '\t';

                using (StreamReader file = new StreamReader(strPath))
                {
                    // A line without a tab is skipped and not counted. For "17\tA\tB" the tour id
                    // is 17 and "A\tB" goes to the processor with the tab as separator.
                    for (strZeile = file.ReadLine(); strZeile != null; strZeile = file.ReadLine())
                    {
                        nTourId = 0;
                        index = strZeile.IndexOf(SEPA);
                        if (index >= 0)
                        {
                            String strValue = strZeile.Substring(0, index);
                            strZeile = strZeile.Substring(index + 1);
                            nTourId = JalreRio.WkUtil.ToInt(strValue);
                            ++nZaehler;
                            m_Nachrichtenverarbeitung.NachrichtVerarbeiten(nTourId, strZeile, SEPA);
                            // Progress is shown only after every 20th counted line, e.g. at 20, 40
                            // and 60, not after every line.
                            if (nZaehler % 20 == 0 && msg != null)
                                msg.Text = JalreRio.LNG.DE("{0} Sätze importiert", nZaehler);
                        }
                    }
                    file.Close();
                }

                // Setup is reloaded after the whole file has been processed, whether or not any
                // lines were imported.
                CBcSetup.Instance.ReadSetup();

                // The count covers only lines that contained a tab, so a file holding only
                // tab-free lines is reported as empty.
                if (nZaehler > 0)
                {
                    if (msg != null)
                        msg.Text = JalreRio.LNG.DE("Die Demo-Tour wurde erfolgreich importiert");
                }
                else
                {
                    if (msg != null)
                        msg.Text = JalreRio.LNG.DE("Die Demo-Tour ist leer. Es wurde keine Daten importiert!");
                }
            }
            catch (Exception e)
            {
                strResult = e.ToString();
            }

            return strResult;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal: "O'Brien"
        /// becomes "O''Brien". Null or empty input, and strings without a quote, are returned
        /// unchanged without building a new string.
        /// </summary>
        public static String SqlEscape(String str)
        {
            if (String.IsNullOrEmpty(str))
                return str;
            if (str.IndexOf("'") < 0)
                return str;
            Char c;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < str.Length; ++i)
            {
                c = str[i];
                if (c == '\'')
                    sb.Append('\'');
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Creates a cursor only to read the global execute and query counters and their start
        /// time. It logs them with the milliseconds since m_TimeDB and then resets m_TimeDB, so the
        /// next call measures from here.
        /// </summary>
        public static void LogDBStatistik(String tag)
        {
            CDbCursorSql dbCursor = new CDbCursorSql();
            int nExec = dbCursor.GetCountExec();
            int nQuery = dbCursor.GetCountQuery();
            DateTime startDate = dbCursor.GetCountStart();
            if (tag == null)
                tag = "";
            long timeDB = JalreRio.WkUtil.CurrentTimeMillis() - m_TimeDB;
            JalreRio.WkEnvironment.Instance.Logger.log(JalreRio.LNG.DE(global::CWKLNG.NOWKT("DBLOG {0}ms {1} - Anzahl Zugriffe insgesamt: Schreiben {2}, Lesen {3} seit {4}"), timeDB.ToString(), tag, nExec, nQuery, startDate.ToString()));
            m_TimeDB = JalreRio.WkUtil.CurrentTimeMillis();
        }

        /// <summary>
        /// Only the first successful entry creates the database. Later calls return inside the lock
        /// before the elapsed time is logged. Instance is assigned before the tables are built, so
        /// if building throws, later calls still find it set and return early.
        /// </summary>
        public static void CreateDB(IWkDbConnectionFactory DbFactory)
        {
            long millis = JalreRio.WkUtil.CurrentTimeMillis();

            lock (semaphore)
            {
                if (Instance != null)
                    return;

                try
                {

                    CWkDbConnection.Create(DbFactory, "prabord.db3");
                    Instance = new PrabordDB();

                    CDbCursorSql PrabordDBSql = new CDbCursorSql();
                    // HasBeenCreated is read before the cursor is closed and decides the bInsert
                    // flag passed to both table steps.
                    bool bInsert = PrabordDBSql.HasBeenCreated;
                    PrabordDBSql.Close();
                    LogDBStatistik("CreateDB-0");
                    Instance.TabellenErstellen(bInsert);
                    LogDBStatistik("CreateDB-1");
                    Instance.TabellenAktualisieren(bInsert);
                    LogDBStatistik("CreateDB-2");
                }
                catch (Exception e)
                {
                    // Any failure is rethrown as a WkException whose text includes the full
                    // original exception.
                    throw new WkException(JalreRio.LNG.DE(global::CWKLNG.WKT_(73283)) + CWKLNG.CR + e.ToString());
                }
            }

            long dt = JalreRio.WkUtil.CurrentTimeMillis() - millis;
            JalreRio.WkEnvironment.Instance.Logger.log(JalreRio.LNG.DE(global::CWKLNG.WKT_(73284), dt));
        }

        /// <summary>
        /// Returns the statement text unchanged, or throws, and updates the static table state as a
        /// side effect. Text containing any of the listed CWKLNG format markers is rejected. Text
        /// starting with NOWKT_CREATE2 opens a new table. Other text, while a table is open, is
        /// parsed as a column and recorded. Text that starts with NOWKT_CREATE but not
        /// NOWKT_CREATE2 changes no state.
        /// </summary>
        private static String _T(String str)
        {
            if (String.IsNullOrEmpty(str))
                return str;

            if (str.IndexOf(global::CWKLNG.PRZs) >= 0 || str.IndexOf(global::CWKLNG.PRZd) >= 0 || str.IndexOf(global::CWKLNG.PRZld) >= 0 || str.IndexOf(global::CWKLNG.PRZf) >= 0 || str.IndexOf(global::CWKLNG.PRZc) >= 0)
                throw new WkException(JalreRio.LNG.DE(CWKLNG.NOWKT("Falscher Formatierungsbefehl in '{0}'"), str));

            if (!str.StartsWith(NOWKT_CREATE))
            {

                // With no open table, a column-like line is passed through without being parsed.
                if (String.IsNullOrEmpty(LastTableName))
                    return str;

                ColDescr descr = ColDescr.Parse(str);
                // Lines that ColDescr.Parse cannot read as a column yield null and are not
                // recorded.
                if (descr != null)
                {
                    List<ColDescr> listCols = LastTableCols;
                    if (listCols != null)
                    {
                        lock (listCols)
                        {
                            LastTableCols.Add(descr);
                        }
                    }
                }
                return str;
            }
            if (str.StartsWith(NOWKT_CREATE2))
            {
                // The table name is the rest of the text after the prefix. A trailing CWKLNG.BRB
                // and surrounding blanks are removed.
                LastTableName = StringUtils.Substring(str, NOWKT_CREATE2.Length).Trim();
                if (LastTableName.EndsWith(global::CWKLNG.BRB))
                    LastTableName = StringUtils.Substring(LastTableName, 0, LastTableName.Length - 1).Trim();
                List<ColDescr> listCols = LastTableCols;
                if (listCols != null)
                {
                    lock (listCols)
                    {
                    }
                }
                // Starting a new list drops any columns still recorded for a previous table that
                // was never passed to CreatePrabordTable.
                LastTableCols = new List<ColDescr>();
            }
            return str;
        }

        /// <summary>
        /// Must run after the statement's lines have gone through _T, because it relies on
        /// LastTableName and LastTableCols being filled.
        /// </summary>
        private static void CreatePrabordTable(CDbCursorSql aOleDbSql, String strCreate)
        {
            // Resetting the timing mark here makes the following statistics log show only the time
            // of this create.
            m_TimeDB = JalreRio.WkUtil.CurrentTimeMillis();
            aOleDbSql.CreateTable(strCreate);
            // The log label is the text before the first '(' or, without one, at most the first 50
            // characters. For an 80-character statement with no '(', 50 characters are logged.
            int nindex = strCreate.IndexOf('(');
            if (nindex < 0)
            {
                nindex = strCreate.Length;
                if (nindex > 50)
                    nindex = 50;
            }
            LogDBStatistik(JalreRio.StringUtils.Substring(strCreate, 0, nindex) + CWKLNG.NOWKT("\r\n\t\t\t\t\t\t"));
            // Only NOWKT_CREATE2 statements add columns. Otherwise the static state is left as it
            // is.
            if (!strCreate.StartsWith(NOWKT_CREATE2))
                return;

            if (String.IsNullOrEmpty(LastTableName))
                return;
            if (LastTableCols == null)
                return;
            if (LastTableCols.Count == 0)
                return;
            JalreRio.WkEnvironment.Instance.Logger.log(JalreRio.LNG.DE(CWKLNG.NOWKT("Aktualisierung Datenbank-Tabelle {0}. Anzahl der Felder: {1}"), LastTableName, LastTableCols.Count));
            int nCounter = 0;
            lock (LastTableCols)
            {
                // Each recorded column is added only if the table lacks it. A failure for one
                // column is logged and the loop continues with the next.
                foreach (ColDescr col in LastTableCols)
                {
                    ++nCounter;
                    if (col != null)
                    {
                        try
                        {
                            if (aOleDbSql.AddColIfNotExists(LastTableName, col.colname, col.coltype, col.defval) == CDbCursorSql.AddColEnum.OK_COLINSERTED)
                                JalreRio.WkEnvironment.Instance.Logger.log(JalreRio.LNG.DE(CWKLNG.NOWKT("Datenbankfeld {0} wurde zur Tabelle {1} hinzugefügt."), col.colname ?? "", LastTableName) + CWKLNG.NOWKT(" <") + col.coltype + CWKLNG.NOWKT(", ") + col.defval + CWKLNG.NOWKT(">"));
                        }
                        catch (Exception e)
                        {
                            JalreRio.WkEnvironment.Instance.Logger.error(JalreRio.LNG.DE(CWKLNG.NOWKT("Fehler beim Aktualisieren der Datenbank!")) + CWKLNG.NOWKT(" <") + LastTableName + CWKLNG.NOWKT(", ") + col.colname + CWKLNG.NOWKT(", ") + col.coltype + CWKLNG.NOWKT(", ") + col.defval + CWKLNG.NOWKT(">") + CWKLNG.CR + e.ToString());
                        }
                    }
                }
            }

            // Clearing both fields ends collection, so later lines passed to _T are not recorded
            // for this table.
            LastTableCols = null;
            LastTableName = null;
        }

        /// <summary>
        /// Reads fixed positions: characters 0–3 year, 4–5 month, 6–7 day, then hour, minute and
        /// second from 8, 10 and 12 when present. Input must not be null. With fewer than 8
        /// characters the default COleDateTime is returned. A 12-character input sets hour and
        /// minute and leaves second at 0. A 9-character input leaves hour at 0 because it needs
        /// more than 9 characters.
        /// </summary>
        public static COleDateTime DatumVonZentraleAufbereiten(String strDatum)
        {
            COleDateTime date = new COleDateTime();
            if (strDatum.Length > 7)
            {
                int year = WkUtil.toInt(StringUtils.Substring(strDatum, 0, 4));
                int month = WkUtil.toInt(StringUtils.Substring(strDatum, 4, 2));
                int day = WkUtil.toInt(StringUtils.Substring(strDatum, 6, 2));
                int hour = 0;
                int minute = 0;
                int second = 0;
                if (strDatum.Length > 9)
                    hour = WkUtil.toInt(StringUtils.Substring(strDatum, 8, 2));
                if (strDatum.Length > 11)
                    minute = WkUtil.toInt(StringUtils.Substring(strDatum, 10, 2));
                if (strDatum.Length > 13)
                    second = WkUtil.toInt(StringUtils.Substring(strDatum, 12, 2));
                date = new COleDateTime(year, month, day, hour, minute, second);
            }
            return date;
        }

        /// <summary>
        /// Rebuilds the schema from scratch: drops all tables, then runs creation and update with
        /// bInsert true, as for a newly created database file.
        /// </summary>
        public void TabellenAnlegen()
        {
            bool bInsert = true;
            TabellenLoeschen();
            TabellenErstellen(bInsert);
            TabellenAktualisieren(bInsert);
        }

        /// <summary>
        /// Each statement uses IF EXISTS, so tables that are already missing do not cause an error.
        /// Every table is dropped, including setup and master data, before the cursor is closed.
        /// </summary>
        public void TabellenLoeschen()
        {
            // delete all tables
            CDbCursorSql PrabordDBSql = new CDbCursorSql();

            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Telefonbuch"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Fahrer"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Berechtigungen"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Aktion"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Setup"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Tourkopf"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Tourstation"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS TourpositionAnhang"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Stdattachments"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Versandeinheit"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Sortimente"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Auftragsposition"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Verpackungsposition"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Lademittel"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS TransportmittelPool"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS TmPoolTmKonto"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Lademittelbewegungen"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Leergutbewegungen"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Dienstleistungbewegungen"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Nachrichtenausgang"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Nachrichtenscore"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Postausgang"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Posteingang"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS VEStatus"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Textbausteine"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Tank"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Fahrzeug"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Trailer"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Stellplatz"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Checks"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Artikel"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Wechselbruecke"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Temperatur"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Rueckerfassung"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS TourRessourcen"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS TourRessourcenHist"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS TourBewegungsDaten"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS TourPosBewegungsDaten"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS VEBewegungsDaten"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS VEBarcodesBewegungsDaten"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS MengenBewegungsdaten"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS MengenBewegungsItem"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS EinzelTank"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Belege"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Verwalter"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Leergutabladestellen"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS ABArtikel"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS CheckListeStatus"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS TourPositionBeschraenkung"));
            PrabordDBSql.DropTable(CWKLNG.NOWKT("DROP TABLE IF EXISTS Beschraenkungen"));

            PrabordDBSql.Close();
        }

        public void Vacuum()
        {
            // mache die Datenbank wieder klein
            CDbCursorSql PrabordDBSql = new CDbCursorSql();
            // VACUUM rebuilds the SQLite file to free unused pages, and ANALYZE then refreshes the
            // statistics the query planner uses.
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("VACUUM"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("ANALYZE"));
        }

        /// <summary>
        /// Empties the tour and movement tables while keeping master data such as Fahrer, Fahrzeug,
        /// Artikel, Setup and Textbausteine. It then calls Vacuum to reclaim the freed space.
        /// </summary>
        public void DynamischeDatenLoeschen()
        {
            // delete all data for table Tour and related tables thereafter
            CDbCursorSql PrabordDBSql = new CDbCursorSql();

            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM Tourkopf"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM Tourstation"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM TourpositionAnhang"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM Versandeinheit"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM Auftragsposition"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM Verpackungsposition"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM Lademittelbewegungen"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM Leergutbewegungen"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM Dienstleistungbewegungen"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM Nachrichtenausgang"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM Postausgang"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM Posteingang"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM Temperatur"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM Rueckerfassung"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM TourBewegungsDaten"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM TourPosBewegungsDaten"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM VEBewegungsDaten"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM VEBarcodesBewegungsDaten"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM Belege"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM MengenBewegungsdaten"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM MengenBewegungsItem"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM ABArtikel"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM CheckListeStatus"));
            PrabordDBSql.SQLExecute(CWKLNG.NOWKT("DELETE FROM TourPositionBeschraenkung"));

            Vacuum();
        }

        /// <summary>
        /// Called by CreateDB and TabellenAnlegen right after TabellenErstellen with the same
        /// bInsert flag. It currently performs no work.
        /// </summary>
        public void TabellenAktualisieren(bool bInsert)
        {
        }

    }
}
