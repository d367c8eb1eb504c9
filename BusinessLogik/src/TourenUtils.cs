/*
 * Static helpers for the tour workflow. They cancel every shipping unit at a tour stop through SQL
 * and the outgoing record types 130 and 120. They write, read and clean up per-leg waypoint files
 * under the app's writable home. They check whether the vehicle is inside a stop's geofence, and
 * they decide whether menu actions are shown based on INI settings. Tour position IDs are
 * classified by their text alone: a "-1" or "-2" suffix marks a depot, and a trailing number of
 * 500 or more after '/' marks a copy. The methods keep no state of their own here; they read the
 * shared singletons WkSessionData, CBcSetup, ThreadData and PrabordDB, and they build SQL text by
 * string formatting with SqlWert applied to text values.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using WkBase;
using JalreRio;

namespace BusinessLogik
{
    public partial class TourenUtils
    {
        #region member

        /// <summary>
        /// Multiplier that turns stored stop coordinates into degrees in FahrzeugInGeoZone. For
        /// example, 5012345 × 0.00001 = 50.12345.
        /// </summary>
        const double dDiv = 0.00001;
        public const string UNGEPLANT = "UNGEPLANT";
        public const string UNGEPLANT_ABHOLUNG = "UNGEPLANTE ABHOLUNG";

        static double m_dLastLaufendeKM;

        static TextOutputStreamWriter m_BarzahlerLog = null;
        #endregion

        #region interface

        /// <summary>
        /// Einfache Anfuehrungszeichen fuer SQL-Textwerte verdoppeln
        /// </summary>
        private static string SqlWert(string strWert)
        {
            // A null value passes through unchanged. Inside string.Format a null argument renders
            // as an empty string, so the query then compares against ''. Example: O'Brien becomes
            // O''Brien, so the quote stays inside the SQL literal.
            return strWert == null ? null : strWert.Replace("'", "''");
        }

        /// <summary>
        /// Hilfsmethode zum automatischen Storno der offenen auftraege auf einer Station
        /// Es wird ein Storno VOR der aktuellen Tourpos
        /// und fuer die Tourpos selbst gesendet!
        /// </summary>
        /// <param name="iStornoGrund"></param>
        /// <param name="strTourID"></param>
        /// <param name="strTourPosID"></param>
        /// <param name="strName"></param>
        /// <param name="strUnterschrift"></param>
        public static void SetzeAlleBetroffenenAuftraegeAufStorniert(int iStornoGrund, string strTourID, string strTourPosID, 
            string strName, string strUnterschrift)
        {
            // Keeps the caller's reason so that it can be restored before record 120 is written,
            // after the reduced value has been used for the shipping units.
            int iStornoGrundVORHER = iStornoGrund;

            // Only for this one Firma value, the reason used for the VE status and record 130 is
            // lowered by 100. For example, 305 becomes 205. With the default "VALRALIX" this
            // branch is not taken.
            if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "SOLVONOR")
            {
                iStornoGrund -= 100;
            }

            StringBuilder strSql;
            CDbCursorSql cursor = new CDbCursorSql();
            try
            {
                // VE Daten aufsammeln, um danach Storno fuer alle betroffenen auch rauszuschicken
                strSql = new StringBuilder("SELECT VE_ID, VE_ID_TOURPOS_LADEN, VE_ID_TOURPOS_ENTLADEN, VE_LSNR, VE_ARTIKEL_NR, VE_ORGAUNR, VE_BESTELL_NR FROM Versandeinheit ");
                // The same position ID fills both placeholders, so every VE that is either loaded
                // or unloaded at this stop is selected.
                string strWhere = string.Format("WHERE (VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}') ", SqlWert(strTourPosID), SqlWert(strTourPosID));
                strSql.Append(strWhere);
                cursor.Open(strSql.ToString());
                string strVEID;
                string strTourPosLaden;
                string strTourPosEntladen;
                // All rows are buffered first, so UpdateVEStatusStorno and record 130 run only
                // after the read loop over the cursor has finished.
                List<VE_DATA_STORNO> arrVE_DATA_STORNO = new List<VE_DATA_STORNO>();
                // With no matching VE the list stays empty and the loop does nothing, but the stop
                // is still set to status 4 and record 120 is still written.
                if (cursor.MoveFirst())
                {
                    do
                    {
                        strVEID = cursor.GetString("VE_ID");
                        strTourPosLaden = cursor.GetString("VE_ID_TOURPOS_LADEN");
                        strTourPosEntladen = cursor.GetString("VE_ID_TOURPOS_ENTLADEN");
                        VE_DATA_STORNO ve_data_storno = new VE_DATA_STORNO();
                        ve_data_storno.strVEID = strVEID;
                        ve_data_storno.strTourPosLaden = strTourPosLaden;
                        ve_data_storno.strTourPosEntladen = strTourPosEntladen;
                        ve_data_storno.strLsNr = cursor.GetString("VE_LSNR");
                        ve_data_storno.strArtikelNr = cursor.GetString("VE_ARTIKEL_NR");
                        ve_data_storno.strOrgAuNr = cursor.GetString("VE_ORGAUNR");
                        ve_data_storno.strBestellNr = cursor.GetString("VE_BESTELL_NR");

                        arrVE_DATA_STORNO.Add(ve_data_storno);
                    } while (cursor.MoveNext());
                }

                int iZuordnTypAuto = TOURVE_SCANBARCODE.ZUORD_AUTO;
                COleDateTime odt = COleDateTime.Current();
                VE_DATA_STORNO ve; // einzelner Storno eines Auftrags
                for (int i = 0; i < arrVE_DATA_STORNO.Count; i++)
                {
                    ve = arrVE_DATA_STORNO[i];
                    if (ve != null)
                    {
                        // A VE that is both loaded and unloaded at this stop matches both branches
                        // and is cancelled twice, once per side.
                        if (ve.strTourPosLaden == strTourPosID) // Storno beim AUFLADEN, also VOR der aktuellen Tourpos
                        {
                            int storno = iStornoGrund;
                            // The boolean is true in this loading branch and false in the
                            // unloading branch below. The loading branch passes the given position
                            // ID, and the unloading branch passes the VE's stored unloading ID.
                            UpdateVEStatusStorno(ve.strVEID, storno, true, strTourPosID);

                            // Record 130 is written only when position 2 of GasRueckerfassen is
                            // not "0". For loading, the reason goes into the second argument; the
                            // unloading call below puts it into the fifth argument instead and
                            // passes 0 in the second.
                            if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Gas-/Gefahr- u. Kühltransport", "GasRueckerfassen", 2, 0, "0") != "0")
                            {
                                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(ve.strVEID, storno, "", odt, 0, "", odt, 0d, 0d, 0d, ve.strLsNr, "", 0, 0, 0d, 0, 0,
                                    iZuordnTypAuto, ve.strArtikelNr, ve.strOrgAuNr, ve.strBestellNr, odt, odt, 0d, 0d, 0d, "", -1, "", "", "", "");
                            }
                        }

                        if (ve.strTourPosEntladen == strTourPosID) // Storno beim ABLADEN, also AUF der aktuellen Tourpos
                        {
                            int storno = iStornoGrund;
                            UpdateVEStatusStorno(ve.strVEID, storno, false, ve.strTourPosEntladen);

                            if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Gas-/Gefahr- u. Kühltransport", "GasRueckerfassen", 2, 0, "0") != "0")
                            {
                                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(ve.strVEID, 0, "", odt, storno, "", odt, 0d, 0d, 0d, ve.strLsNr, "", 0, 0, 0d, 0, 0,
                                    iZuordnTypAuto, ve.strArtikelNr, ve.strOrgAuNr, ve.strBestellNr, odt, odt, 0d, 0d, 0d, "", -1, "", "", "", "");
                            }
                        }
                    }
                }
            }
            finally
            {
                if (cursor != null)
                {
                    cursor.Dispose();
                }
            }

            // The log shows "?" as the previous state and 4 as the new one, which matches the
            // UPDATE that follows.
            WkEnvironment.Instance.Logger.log(string.Format("UpdateTourPosStat: SetzeAlleBetroffenenAuftraegeAufStorniert von ({0}) auf ({1}) (TourPos: {2})  (Rolle: {3})",
                          "?",
                          4,
                          strTourPosID,
                          CBcSetup.Instance.m_iRolle
                          )
                        );

            using (CDbCursorSql cursor1 = new CDbCursorSql())
            {
                // Status 4 is written for this stop whatever number of shipping units was found
                // above.
                strSql = new StringBuilder(String.Format("UPDATE Tourstation SET TOURPOS_STATUS = 4 WHERE TOURPOS_ID = '{0}' AND TOURPOS_TOURID = '{1}'",
                    SqlWert(strTourPosID), SqlWert(strTourID)));
                cursor1.SQLExecute(strSql.ToString()); // Status schreiben
            }
            if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "SOLVONOR")
            {
                // Restores the unreduced reason, so record 120 carries the caller's value. The
                // customer-arrival call that follows takes its IDs from CBcSetup's current tour,
                // not from the parameters.
                iStornoGrund = iStornoGrundVORHER;
            }
            // Kundenanwesenheit setzen
            CTourBewegungsDaten.Instance.SetKundeAnkunft(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, COleDateTime.Current());

            // 120 generieren
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(strTourID, strTourPosID, strName, strUnterschrift, false, iStornoGrund, 0d, -999, -999);
        }

        /// <summary>
        /// Slash and space become underscores; backslash, colon, asterisk, question mark, quote,
        /// angle brackets and pipe are removed. Example: "T 12/3:4" becomes "T_12_34". A null
        /// argument throws a NullReferenceException.
        /// </summary>
        public static string CleanForFile(string strClean)
        {
            return strClean.Replace("/", "_").Replace(@"\", "").Replace(@":", "").Replace(@"*", "").Replace(@"?", "").Replace("\"", "").Replace(@"<", "").Replace(@">", "").Replace(" ", "_").Replace(@"|", "");
        }
        /// <summary>
        /// Namenskonvention /Wegepunkte/tourid/tourposidvon____tourposidbis.txt
        /// </summary>
        public static string GenerateWegepunktFilename(string strTourID, string strTourPosIDVon, string strTourPosIDBis, bool bCreate)
        {
            // Example: tour "T 7", from "1/2", to "1/3" gives
            // <home>/Wegepunkte/T_7/1_2____1_3.txt. The IDs are cleaned separately, so different
            // raw IDs can map to the same name.
            string strTourID_ = CleanForFile(strTourID);
            string strTourPosIDVon_ = CleanForFile(strTourPosIDVon);
            string strTourPosIDBis_ = CleanForFile(strTourPosIDBis);
            string strPath = WkEnvironment.Instance.GetResidentWritableAppHome() + "/" + "Wegepunkte";
            // Directories are created only when bCreate is true. Read and delete callers pass
            // false so that they never create folders as a side effect.
            if (bCreate)
            {
                WkFileUtils.CreateDirectoryIfNotExist(strPath);
            }
            strPath = strPath + "/" + strTourID_;
            if (bCreate)
            {
                WkFileUtils.CreateDirectoryIfNotExist(strPath);
            }
            strPath = strPath + "/" + string.Format("{0}____{1}.txt", strTourPosIDVon_, strTourPosIDBis_);
            return strPath;
        }
        /// <summary>
        /// Namenskonvention /Wegepunkte/tourid/tourposidvon____tourposidbis.csv
        /// </summary>
        public static string GenerateWegepunktFilenameCSV(string strTourID, string strTourPosIDVon, string strTourPosIDBis, bool bCreate)
        {
            // Twin of GenerateWegepunktFilename that differs only in the .csv extension.
            // WriteWegepunktFile and DeleteWegepunktFile use both, so the two must build the same
            // directory path.
            string strTourID_ = CleanForFile(strTourID);
            string strTourPosIDVon_ = CleanForFile(strTourPosIDVon);
            string strTourPosIDBis_ = CleanForFile(strTourPosIDBis);
            string strPath = WkEnvironment.Instance.GetResidentWritableAppHome() + "/" + "Wegepunkte";
            if (bCreate)
            {
                WkFileUtils.CreateDirectoryIfNotExist(strPath);
            }
            strPath = strPath + "/" + strTourID_;
            if (bCreate)
            {
                WkFileUtils.CreateDirectoryIfNotExist(strPath);
            }
            strPath = strPath + "/" + string.Format("{0}____{1}.csv", strTourPosIDVon_, strTourPosIDBis_);
            return strPath;
        }
         
        public static bool WriteWegepunktFile(string strTourID, string strTourPosIDVon, string strTourPosIDBis, List<NAVI_WEGEPUNKTE> arrWegePunkte)
        {
            // With the Wegepunkte switch at 0 nothing is written, and the method reports success
            // so that callers carry on.
            if (WkSessionData.Instance.INI_System.GetInt("Navigation", "Wegepunkte", 0) == 0)
            {
                return true;
            }
            string strTourID_ = CleanForFile(strTourID);
            // The directories are created here, before the try block, so an exception while
            // creating them is not turned into a false return.
            string strFile = GenerateWegepunktFilename(strTourID, strTourPosIDVon, strTourPosIDBis, true);
            string strFileCSV = GenerateWegepunktFilenameCSV(strTourID, strTourPosIDVon, strTourPosIDBis, true);
            try
            {

                // Both files are opened with new StreamWriter(path), which overwrites any earlier
                // content for this leg.
                using (StreamWriter writer = new StreamWriter(strFile))
                using (StreamWriter writerCSV = new StreamWriter(strFileCSV))
                {
                    // Only the CSV file gets a header line; the TXT file holds bare coordinate
                    // rows.
                    writerCSV.Write("longitude;latitude\r\n");
                    for (int i = 0; i < arrWegePunkte.Count; i++)
                    {
                        NAVI_WEGEPUNKTE wegepunkt = arrWegePunkte[i];
                        // A point with an empty from-ID matches any from-position. The to-ID must
                        // always match exactly, and null entries are skipped.
                        if ((wegepunkt != null) && (string.IsNullOrEmpty(wegepunkt.strTourPosIDVon) || (wegepunkt.strTourPosIDVon == strTourPosIDVon)) && (wegepunkt.strTourPosIDBis == strTourPosIDBis))
                        {
                            
                            // double.ToString follows the current culture, so a decimal comma is
                            // turned into a dot. For example, 8,6821 is written as 8.6821. TXT
                            // rows list longitude first.
                            string strLine = string.Format("{0};{1}",
                            wegepunkt.dLongitude.ToString().Replace(',', '.'),
                            wegepunkt.dLatitude.ToString().Replace(',', '.')
                                );
                            writer.WriteLine(strLine);

                            // CSV mit Semikolons getrennt
                            strLine = string.Format("{0};{1}",
                            wegepunkt.dLatitude.ToString().Replace(',', '.'),
                            wegepunkt.dLongitude.ToString().Replace(',', '.')
                            );
                            // The CSV row lists latitude first and ends with an explicit \r\n,
                            // whatever the platform's line ending is.
                            writerCSV.Write(strLine + "\r\n");
                        }
                    }
                    writer.Close();
                    writerCSV.Close();
                }
                return true;
            }
            catch
            {
                // Any exception while writing, such as a locked file, is reported as false; a
                // partially written file may remain.
                return false;
            }
        }

        public static string[] ReadWegepunktFile(string strTourID, string strTourPosIDVon, string strTourPosIDBis)
        {
            // Only the TXT variant is read back, and the path is built without creating any
            // directories.
            return WkFileUtils.GetFileAsStringArrayFormatted(GenerateWegepunktFilename(strTourID, strTourPosIDVon, strTourPosIDBis, false), 10000, null);
        }

        /// <summary>
        /// Explizites Loeschen einer Datei
        /// </summary>
        /// <param name="strTourID"></param>
        /// <param name="strTourPosIDVon"></param>
        /// <param name="strTourPosIDBis"></param>
        public static void DeleteWegepunktFile(string strTourID, string strTourPosIDVon, string strTourPosIDBis)
        {
            // Both the TXT and CSV files of the leg are removed, with paths built without creating
            // directories.
            WkFileUtils.DeleteFile(GenerateWegepunktFilename(strTourID, strTourPosIDVon, strTourPosIDBis, false));
            WkFileUtils.DeleteFile(GenerateWegepunktFilenameCSV(strTourID, strTourPosIDVon, strTourPosIDBis, false));
        }

        /// <summary>
        /// Verzeichnis löschen
        /// </summary>
        /// <param name="strTourID"></param>
        public static void RemoveWegepunktDirectory(string strTourID)
        {
            string strTourID_ = CleanForFile(strTourID);
            // Removes the whole directory of one tour, using the same cleaned tour ID as the
            // writers.
            WkFileUtils.DeleteDir(WkEnvironment.Instance.GetResidentWritableAppHome() + "/" + "Wegepunkte" + "/" + strTourID_);
        }

        /// <summary>
        /// Löscht alle Dateien im Pfad 
        /// </summary>
        /// <param name="strTourID"></param>
        public static void RemoveWegepunkteAllFiles(string strTourID)
        {
            string strTourID_ = CleanForFile(strTourID);
            // Deletes the files inside the tour directory but leaves the directory itself in
            // place.
            WkFileUtils.DeleteAllFilesInDir(WkEnvironment.Instance.GetResidentWritableAppHome() + "/" + "Wegepunkte" + "/" + strTourID_);
        }

        /// <summary>
        /// Bereinigung der Wegepunkt-Verzeichnisse anderer Touren, deren Dateien älter als timespan sind
        /// </summary>
        public static void BereinigeWegepunkte(int timespan)
        {
            // The DirectoryInfo constructor does not touch the disk; a missing Wegepunkte folder
            // is caught by the Exists check.
            string strPath = WkEnvironment.Instance.GetResidentWritableAppHome() + "/" + "Wegepunkte";
            System.IO.DirectoryInfo dirWegepunkte = new System.IO.DirectoryInfo(strPath);
            if (dirWegepunkte == null || !dirWegepunkte.Exists)
            {
                return;
            }
            System.IO.DirectoryInfo[] arrTourDirs = dirWegepunkte.GetDirectories();
            if (arrTourDirs == null || arrTourDirs.Length == 0)
            {
                return;
            }

            string strTourID_ = null;
            // With no current tour, strTourID_ stays null, Equals(null) is false for every name,
            // and every tour directory is examined.
            if(!string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
            {
                strTourID_  = CleanForFile(CBcSetup.Instance.m_strTourID);
            }
            foreach (System.IO.DirectoryInfo tourdir in arrTourDirs)
            {
                // The directory of the active tour is skipped, so its waypoint files survive the
                // cleanup.
                if (!tourdir.Name.Equals(strTourID_))
                {
                    string strTourWegepunkte = System.IO.Path.Combine(strPath, tourdir.Name);
                    // If at least one file older than timespan was deleted, the whole tour
                    // directory is passed to DeleteDir, not only the old files.
                    if(WkFileUtils.DeleteOldFiles(strTourWegepunkte, "*.*", timespan) > 0)
                    {
					    WkFileUtils.DeleteDir(strTourWegepunkte);
                    }
                    else
                    {
                        // When nothing was old enough, the directory is removed only if it has no
                        // files left.
                        string[] strTourFiles = WkFileUtils.GetFileList(strTourWegepunkte);
                        if (strTourFiles == null || strTourFiles.Length == 0)
                        {
                            WkFileUtils.DeleteDir(strTourWegepunkte); // leeres Verzeichnis wegräumen
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Überprüft, ob sich das Fahrzeug in der Geozone der aktuellen Tourposition befindet
        /// </summary>
        /// <param name="strTourPosID"></param>
        /// <param name="iGeozone"></param>
        /// <param name="dLatitudeTourPos"></param>
        /// <param name="dLongitudeTourPos"></param>
        /// <param name="dLatitudeGPS"></param>
        /// <param name="dLongitudeGPS"></param>
        /// <param name="dStreckeMeter"></param>
        /// <returns>1 in Zone, -1 außerhalb, 0 nicht ermittelbar</returns>
        public static int FahrzeugInGeoZone(string strTourPosID,
            out int iGeozone,
            out double dLatitudeTourPos,
            out double dLongitudeTourPos,
            out double dLatitudeGPS,
            out double dLongitudeGPS,
            out double dStreckeMeter
            )
        {
            // Stays 0 ("not determinable") when there is no stop data or no usable position at
            // all.
            int iInGeoZone = 0;
            // All out values are reset first, so callers see zeros on the early exits.
            dLatitudeTourPos = dLongitudeTourPos = 0.0;
            dLatitudeGPS = dLongitudeGPS = 0.0;
            dStreckeMeter = 0.0;
            iGeozone = 0;
            // strTourPosID is only tested for emptiness; the stop data is looked up for CBcSetup's
            // current tour position.
            if (!string.IsNullOrEmpty(strTourPosID) && GetZielNavDaten(
                    CBcSetup.Instance.m_strTourPosID,
                    out string strStrasse,
                    out string strPlz,
                    out string strOrt,
                    out string strLand,
                    out string strMatchcode,
                    out dLatitudeTourPos,
                    out dLongitudeTourPos,
                    out string strInfo,
                    out iGeozone
                    )
                )
            {
                // A stop without its own radius gets 301 metres.
                if (iGeozone == 0)
                {
                    iGeozone = 301; // Default-Radius
                }
                // Stop coordinates are stored scaled up and are brought to degrees here with dDiv
                // before any distance is computed.
                dLatitudeTourPos = dLatitudeTourPos * TourenUtils.dDiv;
                dLongitudeTourPos = dLongitudeTourPos * TourenUtils.dDiv;
                dLatitudeGPS = ThreadData.Instance.m_dNewLatitude;
                dLongitudeGPS = ThreadData.Instance.m_dNewLongitude;
                // A position of exactly (0,0) counts as no fix, and the live GPS check is skipped.
                if (dLatitudeGPS != 0.0 || dLongitudeGPS != 0.0)
                {
                    // GetCoordDistance is scaled by 1000 to metres before the comparison. Example:
                    // 0.25 × 1000 = 250 m, which is within a 301 m zone, so the method returns 1.
                    dStreckeMeter = JalreRio.WkMath.GetCoordDistance(dLatitudeTourPos, dLongitudeTourPos, dLatitudeGPS, dLongitudeGPS) * 1000.0;
                    if (dStreckeMeter <= (double)iGeozone)
                    {
                        // The early return leaves the live GPS values in the out parameters.
                        return 1; // in Zone
                    }
                }
                // kein GPS-Signal oder außerhalb der Zone: Position aus der Session prüfen
                dLatitudeGPS = WkSessionData.Instance.m_Latitude;
                // Fallback to the session position, which overwrites the GPS outs. Callers
                // therefore see which position decided the result.
                dLongitudeGPS = WkSessionData.Instance.m_Longitude;
                // If the session position is also (0,0), the result stays 0.
                if (dLatitudeGPS != 0.0 || dLongitudeGPS != 0.0)
                {
                    dStreckeMeter = JalreRio.WkMath.GetCoordDistance(dLatitudeTourPos, dLongitudeTourPos, dLatitudeGPS, dLongitudeGPS) * 1000.0;
                    if (dStreckeMeter <= (double)iGeozone)
                    {
                        iInGeoZone = 1; // in Zone
                    }
                    else
                    {
                        // Only reached when a session position exists but lies farther away than
                        // the radius.
                        iInGeoZone = -1; // außerhalb Zone
                    }
                }
            }
            return iInGeoZone;
        }

        /// <summary>
        /// Geofencing-Kommentar für Historienzeile je nach INI generieren
        /// </summary>
        /// <param name="bAnkunft"></param>
        public static void AnkunftAbfahrtGeofencingKommentar(bool bAnkunft)
        {
            int iInGeoZone,
                iGeozone;
            double dLatitudeTourPos,
                dLongitudeTourPos,
                dLatitudeGPS,
                dLongitudeGPS,
                dStreckeMeter;

            // The check always uses the current tour position; the out values are filled but only
            // iInGeoZone is used here.
            iInGeoZone = TourenUtils.FahrzeugInGeoZone(CBcSetup.Instance.m_strTourPosID, // Achtung: Nur zur aktuellen Tourposition!
                                                        out iGeozone, // aktueller Geofencing-Radius
                                                        out dLatitudeTourPos,
                                                        out dLongitudeTourPos,
                                                        out dLatitudeGPS,
                                                        out dLongitudeGPS,
                                                        out dStreckeMeter // Länge der Strecke zwischen beiden Punkten in Meter
                                                        );
            // Only -1 (outside the zone) goes on; 0 and 1 return here.
            if (iInGeoZone > -1)
            {
                return; // nur außerhalb der Zone kommentieren
            }
            // Remarks are written only when GeofencingVerortung is "4".
            if (WkSessionData.Instance.INI_Ablauf.GetString("Geofencing", "GeofencingVerortung", "0") != "4")
            {
                return; // Kommentare nicht aktiviert
            }
            // Start and target depots never get a geofencing remark.
            if (TourenUtils.IstStartLager(CBcSetup.Instance.m_strTourPosID))
            {
                return; // Startlager ignorieren
            }
            if (TourenUtils.IstZielLager(CBcSetup.Instance.m_strTourPosID))
            {
                return; // Ziellager ignorieren
            }
            // nun mit L10N schreiben
            string strHtmlRow = CWKLNG.WKT_(97950);
            // The localized text for departure replaces the arrival text when bAnkunft is false.
            if (!bAnkunft)
            {
                strHtmlRow = CWKLNG.WKT_(97951);
            }

            if (iInGeoZone == 0)
            {
                strHtmlRow = strHtmlRow + CWKLNG.BL + CWKLNG.BRB + CWKLNG.WKT_(97952) + CWKLNG.BRE;
            }
            else
            {
                strHtmlRow = strHtmlRow + CWKLNG.BL + CWKLNG.BRB + CWKLNG.WKT_(97953) + CWKLNG.BRE;
            }
            // The remark is written as record 215 against ThreadData's current activity.
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart215(ThreadData.Instance.m_nCurActivity, strHtmlRow);
        }

        /// <summary>
        /// Sind gerade Telemetriedaten vorhanden?
        /// <para>Kontextautomatik ist abschaltbar, da sonst in falsche Menus getriggert wird.</para>
        /// </summary>
        /// <returns></returns>
        public static bool DatenAusTelemetrieVorhanden()
        {
            // True only when the FahrerID service is configured above 0 and the driver has not
            // switched the telemetry context to manual.
            return (WkSessionData.Instance.INI_Ablauf.GetInt("Services", "FahrerID", 0) > 0
                    && !ThreadData.Instance.KontextTelemetrieManuell);
        }

        #region Darstellung von Aktionen (Ansichtsbedingung in Helpers.TMcmdX)

        /// <summary>
        /// Prüfung, Anzeige des Icons/Menüpunkts nur wenn Pfand KEINE sonderbehandlung erfährt
        /// </summary>
        /// <returns></returns>
        public static bool PfandaufnahmeMoeglich(string strTourPosID)
        {
            // Operationen am Lager: keine gesonderte Pfandaufnahme
            return !(IstLager(strTourPosID));
        }

        /// <summary>
        /// Prüfung, Anzeige des Icons/Menüpunkts nur wenn Leergut KEINE Sonderbehandlung erfährt
        /// </summary>
        /// <param name="strTourPosID"></param>
        /// <returns></returns>
        public static bool LeergutaufnahmeMoeglich(string strTourPosID)
        {
            // For this one Firma value, no empties entry is offered at the last open position when
            // its customer kind is "L". The customer kind is read for the current tour.
            if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "CALRILIA")
            {
                string strTourposAbschluss = GetLastOpenTourposID(CBcSetup.Instance.m_strTourID);
                if ((strTourPosID == strTourposAbschluss) && (GetTourPosKdArt(strTourPosID, CBcSetup.Instance.m_strTourID) == "L"))
                {
                    return false; // bei Landing kein Leergut im Menü einblenden
                }
            }

            // Operationen am Lager: keine gesonderte Leergutaufnahme
            return !(IstLager(strTourPosID));
        }

        /// <summary>
        /// Anzeige des menüs zur LM-Lieferung an der Touren-Lager-Station
        /// </summary>
        /// <param name="strTourPosID"></param>
        /// <returns></returns>
        public static bool LademittelaufnahmeMoeglich(string strTourPosID)
        {
            // The BrennTreibstoffe setting takes precedence over every later rule and hides
            // load-carrier entry completely.
            if (WkSessionData.Instance.INI_Ablauf.GetInt("Gas-/Gefahr- u. Kühltransport", "BrennTreibstoffe", 0) != 0)
            {
                return false;
            }

            string strFirma = WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX");
            // These Firma values always show the entry, even in the middle of a tour.
            if (strFirma == "CALRILIA" || strFirma == "LANRIRIO" || strFirma == "DALMEDOR" || strFirma == "CALMEVIA")
            {
                return true; // hier immer auch mitten auf Tour
            }

            // Lademittel = 3 offers load-carrier delivery at every stop; otherwise it is hidden
            // only at the start depot.
            if (WkSessionData.Instance.INI_Ablauf.GetInt("LademittelLeergut", "Lademittel", 1) == 3) // in regulaerer Tour: LM Lieferung immer anbieten
            {
                return true;
            }

            // am Touren-Startlager keine LM-Lieferung
            return !TourenUtils.IstStartLager(strTourPosID); 
        }

        /// <summary>
        /// Anzeige des menüs zur Nacherfassung an der Touren-Lager-Station
        /// </summary>
        /// <returns></returns>
        public static bool LademittelNacherfassungMoeglich()
        {
            // Requires an active tour and the LademittelNacherfassung switch before any query
            // runs.
            if (string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
            {
                return false;
            }
            if (WkSessionData.Instance.INI_Ablauf.GetInt("LademittelLeergut", "LademittelNacherfassung", 0) == 0)
            {
                return false;
            }
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                string strSql = string.Format("SELECT TOURPOS_ID from Tourstation WHERE TOURPOS_TOURID = '{0}' AND TOURPOS_STATUS > 0", SqlWert(CBcSetup.Instance.m_strTourID)); // nur bearbeitete Tourpositionen
                cursor.Open(strSql);
                if (!cursor.MoveFirst())
                {
                    return false;
                }

                // More than one processed stop means the tour has moved past the start, so
                // follow-up entry is refused.
                if (cursor.Count() > 1)
                {
                    return false;
                }

                // nur am Startlager
                return IstStartLager(cursor.GetString("TOURPOS_ID"));
            }

        }

        #endregion


        /// <summary>
        /// IsStartLager
        /// true wenn die letzten 3 Zeichen der TourPosID "-1" sind
        /// </summary>
        /// <param name="strTourPosID"></param>
        /// <returns></returns>
        public static bool IstStartLager(string strTourPosID)
        {
            if (string.IsNullOrEmpty(strTourPosID))
            {
                return false;
            }
            // Short IDs are compared whole after trimming; for example, "-1" matches directly.
            if (strTourPosID.Length <= 3)
            {
                strTourPosID = strTourPosID.Trim();
            }
            else
            {
                // Only the last three characters are kept and trimmed. "4711 -1" gives " -1", then
                // "-1", which is true; "4711-1" gives "1-1", which is false.
                strTourPosID = StringUtils.Substring(strTourPosID, (strTourPosID.Length - 3)).Trim();
            }

            return (strTourPosID == "-1");
        }

        /// <summary>
        /// Ist Orderverwaltung zur Tour erstellt worden?
        /// <para>man kann auch zusaetzliche VE an Zusatzauftraegen generieren, deren barcode nichts mit der order verwaltung zu tun hat (-9):
        /// "999999999-9-154001914494" </para>
        /// </summary>
        public static bool IsGeneratedByWriteSA30(string strVEID)
        {
            // Null or empty IDs never count as generated.
            if (string.IsNullOrEmpty(strVEID))
            {
                return false;
            }
            // An ID containing the order-change separator is a real unit and is never treated as
            // generated.
            if (strVEID.Contains(AUFTRAG_MENGEN_AENDERUNG_ITEM.SEP)) // reales VE
            {
                return false;
            }
            // The markers are matched anywhere in the string, not only as a suffix, so "12-95"
            // also counts.
            return strVEID.Contains("-9") 
                || strVEID.Contains("-8") 
                || strVEID.Contains("-7") 
                || strVEID.Contains("-6");
        }

        /// <summary>
        /// Same suffix rule as IstStartLager, but matching "-2" for the target depot.
        /// </summary>
        public static bool IstZielLager(string strTourPosID)
        {
            if (string.IsNullOrEmpty(strTourPosID))
            {
                return false;
            }
            if (strTourPosID.Length <= 3)
            {
                strTourPosID = strTourPosID.Trim();
            }
            else
            {
                strTourPosID = StringUtils.Substring(strTourPosID, (strTourPosID.Length - 3)).Trim();
            }
            return strTourPosID == "-2";
        }

        /// <summary>
        /// IsLager
        /// true wenn die letzten 3 Zeichen der TourPosID "-1" oder "-2" sind
        /// </summary>
        /// <param name="strTourPosID"></param>
        /// <returns></returns>
        public static bool IstLager(string strTourPosID)
        {
            // Combines the start-depot and target-depot suffix rules; empty IDs are never depots.
            if (string.IsNullOrEmpty(strTourPosID))
            {
                return false;
            }
            if (strTourPosID.Length <= 3)
            {
                strTourPosID = strTourPosID.Trim();
            }
            else
            {
                strTourPosID = StringUtils.Substring(strTourPosID, (strTourPosID.Length - 3)).Trim();
            }
            return (strTourPosID == "-1" || strTourPosID == "-2");
        }
        /// <summary>
        /// Returnt true falls eine kopierte TP vorliegt (letztes Element nach '/' ist mindestens 500)
        /// </summary>
        /// <returns></returns>
        public static bool IstKopierteTp(string strTourPosID)
        {
            // Example: "0815/512" is a copy, "0815/12" is not.
            if (string.IsNullOrEmpty(strTourPosID))
            {
                return false;
            }
            strTourPosID = strTourPosID.Trim();
            int iLastIndexOfPeriod = strTourPosID.LastIndexOf('/');
            // No '/' or a '/' at index 0 means the ID is not treated as a copy.
            if (iLastIndexOfPeriod <= 0)
            {
                return false;
            }
            int iRes = WkUtil.ToInt(StringUtils.Substring(strTourPosID, iLastIndexOfPeriod + 1).Trim());
            if (iRes >= 500)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returnt true falls es die 1. Tourposition der Tour ist
        /// </summary>
        /// <param name="strTourPosID"></param>
        /// <returns></returns>
        public static bool IstErsteTourPosition(string strTourPosID)
        {
            if (string.IsNullOrEmpty(strTourPosID))
            {
                return false;
            }

            // The position list is loaded for CBcSetup's current tour, not for the tour of
            // strTourPosID.
            CStringArray arrTourPositionen = new CStringArray();
		    GetTourPositionenZurTour(CBcSetup.Instance.m_strTourID, arrTourPositionen);
            // An empty list, or a different first entry, returns false.
            if (arrTourPositionen.GetCount() > 0 && arrTourPositionen.GetAt(0) == strTourPosID)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// PfandBarcode kodierte Artikel stehen im Leerguteditor extra gelistet
        /// </summary>
        /// <returns></returns>
        public static bool PfandProcessingEnabled()
        {
            // True if barcode capture is switched on, for one specific Firma value, or when a
            // deposit-sack article number is configured.
            string strFirma = WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX");
            string strPfandsackArtikelNrRueckerfassung = WkSessionData.Instance.INI_Ablauf.GetString("LademittelLeergut", "PfandsackArtikelNr", "");
            return WkSessionData.Instance.INI_Ablauf.GetInt("LademittelLeergut", "BarcodeAufnehmen", 0) == 1
                || strFirma == "SOLVONOR" || !string.IsNullOrEmpty(strPfandsackArtikelNrRueckerfassung);
        }

        #region Stornogruende

        public static int LadestatusWareNichtVorhanden()
        {
            // 299 is the fallback reason when the setting is off or holds no comma.
            int iStorno = 299;
            string auswahl = WkSessionData.Instance.INI_Ablauf.GetString("Tour-/Tourpositionsmerkmale", "LagerMindermengeUnterschrift", "0");
            // Format "0" (aus) oder "1,<Stornogrund>"
            int iElem = WkUtil.toInt(auswahl);
            // A value that WkUtil.toInt reads as 0 returns 299 directly.
            if (iElem == 0)
            {
                return iStorno;
            }
            int iIndex = auswahl.IndexOf(",");
            if (iIndex >= 0)
            {
                // Everything after the first comma is the reason. For example, "1,310" gives 310.
                iStorno = WkUtil.ToInt(auswahl.Substring(iIndex + 1));
            }
            return iStorno;
        }

        /// <summary>
        /// Prüfung der Fahrt-Bedingung einer Gefahrgutaktion
        /// </summary>
        /// <returns></returns>
        public static bool GefahrgutTransport_AktionErlaubt()
        {
            // Dangerous-goods actions are blocked only while driving and with GefahrgutTransport
            // at "1", which is also the default.
            if (Fahren() && WkSessionData.Instance.INI_Ablauf.GetString("Gas-/Gefahr- u. Kühltransport", "GefahrgutTransport", "1") == "1")
            {
                return false;
            }
            return true;
        }

        public static bool IstEntsorgungsCode(string strBarcode)
        {
            bool bIstEntsorgungscode = false;
            // The setting is a comma list; the loop starts at index 1, so the first element is
            // never compared with the barcode.
            string[] arrAktionEntsorgung = WkSessionData.Instance.INI_Ablauf.GetString("Aktionen", "AKTION_ENTSORGUNG", "8").Split(',');
            for (int i = 1; i < arrAktionEntsorgung.Length; i++)
            {
                if (arrAktionEntsorgung[i] == strBarcode)
                {
                    bIstEntsorgungscode = true;
                    break;
                }
            }
            return bIstEntsorgungscode;
        }

        #endregion

        #region RessourcenManagement und Versandeinheiten

        /// <summary>
        /// Tour hatte Ressourcenwechsel Ist-Soll [ -> Anzeige/Meldung beim Abschluss]
        /// </summary>
        /// <param name="strTourID"></param>
        /// <returns></returns>
        public static bool EsExistierenRessourcenwechselZurTour(string strTourID)
        {
            // This overload alone is gated by the RessourcenWechsel switch; the other two query
            // regardless.
            if (string.IsNullOrEmpty(strTourID))
            {
                return false;
            }
            if (WkSessionData.Instance.INI_Ablauf.GetInt("RessourcenVerwaltung", "RessourcenWechsel", 0) == 0)
            {
                return false;
            }
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                string strSql = string.Format(CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM TourRessourcen WHERE TOUR_RESSOURCE_TOUR_ID='{0}'"), SqlWert(strTourID));
                cursor.Open(strSql);
                if (!cursor.MoveFirst())
                {
                    return false;
                }
                // True as soon as any resource row exists for the tour.
                return cursor.GetInt("ANZ") > 0;
            }
        }

        /// <summary>
        /// Es existiert ein RessourcenWechsel mit der entspr Nr
        /// </summary>
        /// <param name="strTourID"></param>
        /// <param name="ressourcenNR"></param>
        /// <returns></returns>
        public static bool EsExistierenRessourcenwechselZurTour(string strTourID, string ressourcenNR)
        {
            if (string.IsNullOrEmpty(strTourID) || string.IsNullOrEmpty(ressourcenNR))
            {
                return false;
            }
            // An empty tour ID or resource number returns false without querying.
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                string strSql = string.Format("SELECT COUNT(*) AS ANZ FROM TourRessourcen WHERE TOUR_RESSOURCE_TOUR_ID='{0}' AND TOUR_RESSOURCE_NR='{1}'", SqlWert(strTourID), SqlWert(ressourcenNR));
                cursor.Open(strSql);
                if (!cursor.MoveFirst())
                {
                    return false;
                }
                return cursor.GetInt("ANZ") > 0;
            }
        }

        /// <summary>
        /// Es existiert ein RessourcenWechsel mit dem entspr TYP
        /// </summary>
        /// <param name="strTourID"></param>
        /// <param name="ressourcenTyp"></param>
        /// <returns></returns>
        public static bool EsExistierenRessourcenwechselZurTour(string strTourID, int ressourcenTyp)
        {
            if (string.IsNullOrEmpty(strTourID))
            {
                return false;
            }
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                // The type is an int and goes into the SQL unquoted.
                string strSql = string.Format("SELECT COUNT(*) AS ANZ FROM TourRessourcen WHERE TOUR_RESSOURCE_TOUR_ID='{0}' AND TOUR_RESSOURCE_TYP={1}", SqlWert(strTourID), ressourcenTyp);
                cursor.Open(strSql);
                if (!cursor.MoveFirst())
                {
                    return false;
                }
                return cursor.GetInt("ANZ") > 0;
            }
        }

        public static string GetRueckerfassungEinheit(string strTourPosID)
        {
            string strRueckErfEinheit = "";
            // Returns "" when no unit belongs to the stop; otherwise the trimmed value of the
            // first row is used.
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                string strSql = string.Format("SELECT VE_RUECKERFASSUNG_EINHEIT FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}'", SqlWert(strTourPosID), SqlWert(strTourPosID));
                cursor.Open(strSql);
                if (!cursor.MoveFirst())
                {
                    return strRueckErfEinheit;
                }
                strRueckErfEinheit = cursor.GetString("VE_RUECKERFASSUNG_EINHEIT");
                strRueckErfEinheit = strRueckErfEinheit.Trim();
            }
            return strRueckErfEinheit;
        }

        public static string GetLSNR(string strTourPosID)
        {
            string strLSNR = "";
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                // Loading and unloading units both count; only the first row's delivery note
                // number is returned, "" if none.
                string strSql = string.Format("SELECT VE_LSNR FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' OR VE_ID_TOURPOS_LADEN = '{1}'", SqlWert(strTourPosID), SqlWert(strTourPosID));
                cursor.Open(strSql);
                if (!cursor.MoveFirst())
                {
                    return strLSNR;
                }
                strLSNR = cursor.GetString("VE_LSNR");
            }
            return strLSNR;
        }


        public static int GetKennzLiefermengeFix(string strTourPosID)
        {
            int iFix = -1;
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                // Only units unloaded at this stop are read; -1 is returned when there is none.
                string strSql = string.Format("SELECT VE_LIEFERMENGE_FIX FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' ", SqlWert(strTourPosID));
                cursor.Open(strSql);
                if (!cursor.MoveFirst())
                {
                    return iFix;
                }
                iFix = cursor.GetInt("VE_LIEFERMENGE_FIX");
            }
            return iFix;
        }

        #endregion

        #endregion
    }
}
