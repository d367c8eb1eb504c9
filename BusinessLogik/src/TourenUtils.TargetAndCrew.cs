/*
 * Reads and updates tour-position rows (Tourstation), shipping units (Versandeinheit) and tour
 * headers (Tourkopf) through CDbCursorSql. Each SQL string comes from a NOWKT template filled by
 * String.Format, and values go through EscapeSqlWert. Many methods work on the current tour and
 * position held in CBcSetup.Instance, so they give different results once those IDs change. The
 * position notes are gathered for a loading position and its unloading positions. Customer arrival
 * and departure update setup, movement data and the 120 record, and the navigation target and
 * geofence come from the position row. The remaining methods read and write the driver, vehicle
 * and trailer fields of the tour header.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JalreRio;

namespace BusinessLogik
{
    public partial class TourenUtils
    {
        #region "Hinweise pro Position (aus VKST_INFO1 und VKST_INFO2)"

        /// <summary>
        /// Reads both note columns of the one Tourstation row with this position ID. If no row
        /// exists, both outputs are empty strings and the result is false. Otherwise the outputs
        /// hold the raw column values, even when the result is false. The result is true when
        /// either value passes VKSTInfoWertIsValid. GetHinweise uses only the outputs and ignores
        /// the result.
        /// </summary>
        private static bool GetVKSTInfo1(string strTourPosID, out string strVKSTInfo1, out string strVKSTInfo2)
        {
            string strSQL           = PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_VKST_INFO1, TOURPOS_VKST_INFO2 FROM Tourstation WHERE TOURPOS_ID = '{0}'");
                   strSQL           = String.Format(strSQL, EscapeSqlWert(strTourPosID));

            using (CDbCursorSql crsTS = new CDbCursorSql())
            {   crsTS.Open(strSQL);

                // Without a row the outputs still have to be assigned before returning, because
                // they are out parameters.
                if (!crsTS.MoveFirst())
                {
                    strVKSTInfo1 = "";
                    strVKSTInfo2 = "";

                    return false;
                }

                strVKSTInfo1 = crsTS.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_VKST_INFO1"));
                strVKSTInfo2 = crsTS.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_VKST_INFO2"));
            }

            // The check runs after the cursor is disposed, on values already copied into the
            // outputs.
            if (VKSTInfoWertIsValid(strVKSTInfo1))
                return true;
            else if (VKSTInfoWertIsValid(strVKSTInfo2))
                return true;

            return false;
        }

        /// <summary>
        /// Gets the two note strings through GetVKSTInfo, joins them, decodes them and splits the
        /// result into alternating label and value fields. The field after the label "Telefonnummer
        /// Avisierung:" is returned. Example: a decoded text of "Telefonnummer
        /// Avisierung:_!_0123_!_X_!_Y" gives [label, "0123", "X", "Y"]; index 0 matches, so the
        /// result is "0123". The result is "" when the label is missing.
        /// </summary>
        public static string GetTelefonNrAvisierung(string strTourPosID)
        {
            string      strTelefonNr            = "";
            string      strVKSTInfo1;
            string      strVKSTInfo2;

            GetVKSTInfo(strTourPosID, out strVKSTInfo1, out strVKSTInfo2);

            // StringSplitOptions.None keeps empty fields, so a label with an empty value still
            // takes up its slot and labels stay on even indexes.
            string[]    strFelder  = WkUtil.DecodeString(strVKSTInfo1 + strVKSTInfo2).Split(new string[] { CWKLNG.NOWKT("_!_") }, StringSplitOptions.None);
                   
            // The loop does not stop at a match, so if the label appears more than once, the value
            // after the last one wins.
            for (int iII = 0; iII < strFelder.Length; iII++)
            {   
                string  strFeld     = strFelder[iII];

                // A label only counts at an even index and only if another field follows it. A
                // label in the last field is ignored.
                if (string.IsNullOrEmpty(strFeld) == false)
                    if ((iII % 2) == 0 && strFeld == CWKLNG.NOWKT("Telefonnummer Avisierung:") && iII < strFelder.Length - 1)
                        strTelefonNr = strFelder[iII + 1];
            }

            return strTelefonNr;
        }

        /// <summary>
        /// Returns the given position ID as the first element, followed by each distinct unloading
        /// position of the shipping units loaded at it. An empty or null ID returns an empty array.
        /// The input is not removed from the query result, so it can appear twice if a unit is
        /// loaded and unloaded at the same position. GetVKSTInfo2 treats element 0 as the position
        /// itself.
        /// </summary>
        public static string[] GetEntLadestellen(string strTourPosID)
        {   
            if (string.IsNullOrEmpty(strTourPosID) == true)
                return new string[0];
            
            List<string>    astrTourposIDs      = new List<string>();

            astrTourposIDs.Add(strTourPosID);

            using (CDbCursorSql crsVE = new CDbCursorSql())
            {   
                string  strSQL      = PrabordDB.CWKLNG.NOWKT("SELECT DISTINCT VE_ID_TOURPOS_ENTLADEN FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}'");
                        strSQL      = String.Format(strSQL, EscapeSqlWert(strTourPosID));
               
                crsVE.Open(strSQL);

                // With no shipping units the array holds only the input ID.
                if (crsVE.MoveFirst() == true)
                {   do
                    {   astrTourposIDs.Add(crsVE.GetString(CWKLNG.NOWKT("VE_ID_TOURPOS_ENTLADEN")));
                    }
                    while (crsVE.MoveNext() == true);
                }
            }

            return astrTourposIDs.ToArray();
        }

        /// <summary>
        /// For each ID, joins both note columns, decodes the text and trims it. A null part counts
        /// as empty. Positions whose text is empty after trimming are left out, so the result can
        /// be shorter than the input and its indexes need not match the input's. Input order is
        /// kept. A null or empty input returns an empty array.
        /// </summary>
        public static CTourPosHinweise[] GetHinweise(string[] aTourPosIDs)
        {   
            string      strVKSTInfo1;
            string      strVKSTInfo2;
            
            if (aTourPosIDs == null || aTourPosIDs.Length == 0)
                return new CTourPosHinweise[0];

            List<CTourPosHinweise>  aTourPositionen = new List<CTourPosHinweise>();
            
            for (int iII = 0; iII < aTourPosIDs.Length; iII++)
            {   
                string  strHinweise;

                // The validity result of GetVKSTInfo1 is ignored. Only the decoded, trimmed text
                // decides whether the position is kept.
                GetVKSTInfo1(aTourPosIDs[iII], out strVKSTInfo1, out strVKSTInfo2);

                if (strVKSTInfo1 == null)
                    strHinweise = "";
                else
                    strHinweise = strVKSTInfo1;
                
                if (strVKSTInfo2 != null)
                    strHinweise += strVKSTInfo2;
              
                strHinweise = WkUtil.DecodeString(strHinweise).Trim();
               
                // Whitespace-only notes are dropped here.
                if (strHinweise.Length > 0)
                    aTourPositionen.Add(new CTourPosHinweise(aTourPosIDs[iII], strHinweise));
            }

            return aTourPositionen.ToArray();
        }

        /// <summary>
        /// Builds one note text for a loading position. Element 0 of
        /// GetHinweise(GetEntLadestellen(tp_id)) gets the position heading, and every later element
        /// gets a delivery-address heading. The second output is always empty. Returns false when
        /// no position has notes. If the position itself has no note text, GetHinweise drops it,
        /// and the first unloading position with notes ends up under the position heading.
        /// </summary>
        private static bool GetVKSTInfo2(string tp_id, out string m_strVKSTInfo1, out string m_strVKSTInfo2)
        {  
            m_strVKSTInfo1 = String.Empty;
            m_strVKSTInfo2 = String.Empty;
            
            CTourPosHinweise[]  aTourPositionen = GetHinweise(GetEntLadestellen(tp_id));
            if (aTourPositionen == null || aTourPositionen.Length == 0)
                return false;

            // Element 0 receives null as its second ToText argument, while later elements receive
            // the set of organisation numbers.
            m_strVKSTInfo1          = aTourPositionen[0].ToText("Hinweise zur Tourposition: \r\n", null);
            // Collects the distinct VE_ORGAUNR values of all shipping units loaded at tp_id. The
            // HashSet removes any duplicates left after the DISTINCT query.
            HashSet<string>     aOrgaEnt1      = new HashSet<string>();
            string              strSQL          = PrabordDB.CWKLNG.NOWKT("SELECT DISTINCT VE_ORGAUNR FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN='{0}'");
                   strSQL          = String.Format(strSQL, EscapeSqlWert(tp_id));
            
            using(CDbCursorSql crsVE = new CDbCursorSql())
            {   crsVE.Open(strSQL);
                if (crsVE.MoveFirst() == true)
                {   do 
                    {   aOrgaEnt1.Add(crsVE.GetString(CWKLNG.NOWKT("VE_ORGAUNR")));
                    }
                    while (crsVE.MoveNext());
                }
            }
            
            // The loop starts at 1 because element 0 was already written above. Each text starts
            // with its own blank-line separator.
            for (int iII=1; iII<aTourPositionen.Length; iII++)
            {   m_strVKSTInfo1 += aTourPositionen[iII].ToText("\r\n\r\nHinweise zur Lieferadresse: \r\n", aOrgaEnt1);
            }

            return true;
        }


        #endregion


        #region Kunden (Ankunft und Abfahrt, Satzart 120 und 530)


        /// <summary>
        /// FI, F0 und F1
        /// ->  Kundenankunft (nach FI - FA)
        /// </summary>
        public static void KundenAnkunft_FI_F0_F1()
        {   //Tourposition: "in Bearbeitung"
            // Runs in this order: set the position status to begun, store the arrival time, take
            // the default arrival activity into ThreadData, persist it to setup, write a 120
            // record, then notify activity listeners. Every step uses the tour and position IDs
            // currently held in CBcSetup.
            UpdateTourPosStat(TourposStatus.Begonnen);

            //Kundenankunft zeitlich erfassen
            JalreRio.COleDateTime    oleAnkunft = JalreRio.COleDateTime.Current();
            // A single timestamp is read and used for the arrival record.
            CTourBewegungsDaten.Instance.SetKundeAnkunft(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, oleAnkunft);

            //->  Aktion ermitteln (Laden oder Entladen)
            int             iActivity = ThreadData.Instance.m_nCurActivity = CBcSetup.Instance.m_nAnkunftDefault;

            // Marks the vehicle as no longer driving and locks the activity, so the default
            // activity set above stays in effect.
            ThreadData.Instance.m_bFahrt                = false;
            ThreadData.Instance.m_bActivityIsLocked     = true;

            // Builds an assignment fragment for WriteSetup. For example, a default activity of 2
            // gives "SETUP_AKTION = 2". The value is an int, so it is not quoted.
            string      strWhereSetup       = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_AKTION = {0}"), iActivity);

            CBcSetup.Instance.WriteSetup(strWhereSetup);

            //Aktion wurde geändert -> 120er schreiben
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0d, -999, -999);

            //Aktuelle Aktion setzen
            WkScheduler<IWkActivityChanged>.Instance.ScheduleData(null);
        }

        /// <summary>
        /// FI, F0 und F1
        /// ->  Kundenabfahrt (nach FA)
        /// </summary>
        public static void KundenAbfahrt_FI_F0_F1()
        {   
            // Ends the current position, stores the departure time and remembers the position as
            // the last one done, both in memory and in setup. It then writes a 120 record and
            // either marks the tour for handover or moves on to the next target. The target
            // address text is refreshed in both cases.
            UpdateTourPosStat(TourposStatus.Beendet);

            //Abfahrt erfassen
            JalreRio.COleDateTime    oleAbfahrt = JalreRio.COleDateTime.Current();
            CTourBewegungsDaten.Instance.SetKundeAbfahrt(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, oleAbfahrt);

            //new: last done position
            CBcSetup.Instance.m_strLastDoneTourPosID    = CBcSetup.Instance.m_strTourPosID;
            // The ID is quoted and escaped. For example, position P7 gives
            // "SETUP_LAST_DONE_TOUR_POS_ID = 'P7'". The in-memory field is set before WriteSetup
            // is called.
            string          strWhereSetup                 = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_LAST_DONE_TOUR_POS_ID = '{0}'"), EscapeSqlWert(CBcSetup.Instance.m_strLastDoneTourPosID));

            CBcSetup.Instance.WriteSetup(strWhereSetup);

            //Aktion wurde geändert -> 120er schreiben
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0d, -999, -999);

            // When every position of the tour is done, only the tour status changes and
            // SetNextTarget is not called.
            if (GetTourErledigt(CBcSetup.Instance.m_strTourID) == true)
                CBcSetup.Instance.m_iTourStatus = (int)eTourStatus.TourAbgeben;
            else
                SetNextTarget(true, true, null);

            //Next Navigation end, Update navigation destination
            WkSessionData.Instance.m_PrabordDlg.AktualisiereZielAdresseText();
        }

        /// <summary>
        /// R
        /// ->  Kundenankunft (nach UB - UA)
        /// </summary>
        public static void KundenAnkunft_R()
        {   
            // Always throws a WkException with a localized text. Nothing is recorded for this
            // arrival type.
            throw new WkException(CWKLNG.WKT_(73746));
        }

       
        #endregion


        /// <summary>
        /// Reads LSNrErfassen with a default of "0". If the value contains a comma after its first
        /// character, only the first character is kept: "2,5" gives "2", and "12,3" gives "1". A
        /// value with a leading comma, such as ",5", is returned unchanged.
        /// </summary>
        public static string GetIniValueLSNrErfassen()
        {   
            string      strValue    = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LSNrErfassen"), CWKLNG.NOWKT("0"));

            if (strValue.IndexOf(',') > 0)
                strValue = strValue.Substring(0, 1);
 
            return strValue;
        }

        #region Navigation
       

        /// <summary>
        /// Reads the target coordinates and geozone radius of the current position in the current
        /// tour. Both IDs must be set and the row must exist. Otherwise the result is false and all
        /// three outputs stay 0. The radius is returned as stored, and the caller treats 0 as
        /// unset.
        /// </summary>
        public static bool GetZielNavDaten(out double dLatitude, out double dLongitude, out double dRadius)
        {
            dLatitude       = 0;
            dLongitude      = 0;
            dRadius         = 0;

            if (String.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID) || String.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
                return false;

            using (CDbCursorSql crsTS = new CDbCursorSql())
            {   string  strSQL = PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_LATITUDE_SOLL,TOURPOS_LONGITUDE_SOLL,TOURPOS_GEOZONE FROM Tourstation WHERE TOURPOS_ID = '{0}' AND TOURPOS_TOURID = '{1}'");
                        strSQL = String.Format(strSQL, EscapeSqlWert(CBcSetup.Instance.m_strTourPosID), EscapeSqlWert(CBcSetup.Instance.m_strTourID));

                        crsTS.Open(strSQL);

                if (!crsTS.MoveFirst())
                    return false;

                dLatitude   = crsTS.GetDouble(PrabordDB.CWKLNG.NOWKT("TOURPOS_LATITUDE_SOLL"));
                dLongitude  = crsTS.GetDouble(PrabordDB.CWKLNG.NOWKT("TOURPOS_LONGITUDE_SOLL"));
                dRadius     = crsTS.GetDouble(PrabordDB.CWKLNG.NOWKT("TOURPOS_GEOZONE"));
            }

            return true;
        }


        /// <summary>
        /// Sets a geofence only when the INI key GeofencingAnkunft is exactly 1 and the current
        /// position has navigation data. Otherwise nothing is changed, and any geofence set earlier
        /// is left as it is.
        /// </summary>
        public static void SetGeofencingFromTourPos()
        {   double  dLatitude;
            double  dLongitude;
            double  dRadius;
         

            if (1 == WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Geofencing"), CWKLNG.NOWKT("GeofencingAnkunft"), 0))
            {
                // A stored radius of 0 is replaced by 300 before scaling.
                if (GetZielNavDaten(out dLatitude, out dLongitude, out dRadius) == true)
                {   if (dRadius == 0)
                        dRadius = 300;

                    // The coordinates are multiplied by dDiv and the radius by 0.001. For example,
                    // the default 300 becomes 0.3. Geofencing is enabled only after the new area
                    // has been set.
                    CWkFahren.Instance.SetGeofencing(dLatitude * dDiv, dLongitude * dDiv, (dRadius * 0.001));
                    CWkFahren.Instance.SetGeofencingEnabled();
                }
            }
        }
        
        /// <summary>
        /// Reads the full row of the given position, limited to the current tour in CBcSetup. The
        /// street is uppercased and then split by GetHausNummer. The street output gets the part
        /// before the number, and the house number output gets the number. Example: "Hauptstr. 12"
        /// gives "HAUPTSTR." and "12". The house number output stays null when no digit is found or
        /// the street is null. All outputs keep their defaults when the row is missing.
        /// </summary>
        public static bool GetZielNavDaten(string strTourPosID, out string strLand, out string strPLZ, out string strOrt, out string strStrasse, out string strHausNummer, out double dLatitude, out double dLongitude, out string strVerortQualitaet, out int iGeozone)
        {   strLand                 = null;
            strPLZ                  = null;
            strOrt                  = null;
            strStrasse              = null;
            strHausNummer           = null;
            dLatitude               = 0;
            dLongitude              = 0;
            strVerortQualitaet      = null;
            iGeozone                = 0;

            using (CDbCursorSql crsTS = new CDbCursorSql())
            {   string      strSQL      = PrabordDB.CWKLNG.NOWKT("SELECT * FROM Tourstation WHERE TOURPOS_ID = '{0}' AND TOURPOS_TOURID = '{1}'");
                            strSQL      = String.Format(strSQL, EscapeSqlWert(strTourPosID), EscapeSqlWert(CBcSetup.Instance.m_strTourID));

                crsTS.Open(strSQL);

                if (crsTS.MoveFirst() == false)
                    return false;

                strStrasse                = crsTS.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_STRASSE"));

                strLand                 = crsTS.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_LAND"));
                strPLZ                  = crsTS.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_PLZ"));
                strOrt                  = crsTS.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_ORT"));

                // The geozone is read as an int here, while the three-output overload reads it as
                // a double.
                iGeozone                    = crsTS.GetInt(PrabordDB.CWKLNG.NOWKT("TOURPOS_GEOZONE"));

                // Uppercasing happens before the split, so both the street and the house number
                // come back in uppercase.
                string      strAdrStr   = (strStrasse == null) ? null : strStrasse.ToUpper();
                                    
                string      strAdrHnr   = GetHausNummer(ref strAdrStr);

                if (!String.IsNullOrEmpty(strAdrHnr))
                    strHausNummer       = strAdrHnr;

                strStrasse              = strAdrStr;
              
                dLatitude               = crsTS.GetDouble(PrabordDB.CWKLNG.NOWKT("TOURPOS_LATITUDE_SOLL"));
                dLongitude              = crsTS.GetDouble(PrabordDB.CWKLNG.NOWKT("TOURPOS_LONGITUDE_SOLL"));

                strVerortQualitaet      = crsTS.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_VERORT_QUALITAET"));
            }

            // Trim runs after the cursor is closed. A null country column is passed on as null.
            if (strLand != null)
                strLand = strLand.Trim();

            return true;
        }

        /// <summary>
        /// Reads the name, address and coordinates of the current position in the current tour.
        /// Unlike the overload with a position parameter, the street is returned raw, without
        /// uppercasing, house-number splitting or trimming of the country.
        /// </summary>
        public static bool GetAktuelleAdressDaten(out string strName1, out string strLand, out string strPLZ, out string strOrt, out string strStrasse, out double dLatitude, out double dLongitude)
        {   strName1        = null;
            strLand         = null;
            strPLZ          = null;
            strOrt          = null;
            strStrasse      = null;
            dLatitude       = 0;
            dLongitude      = 0;

            string      strSQL      = PrabordDB.CWKLNG.NOWKT("SELECT * FROM Tourstation WHERE TOURPOS_ID = '{0}' AND TOURPOS_TOURID = '{1}'");
                        strSQL      = String.Format(strSQL, EscapeSqlWert(CBcSetup.Instance.m_strTourPosID), EscapeSqlWert(CBcSetup.Instance.m_strTourID));
 
            using (CDbCursorSql crsTS = new CDbCursorSql())
            {   crsTS.Open(strSQL);

                if (crsTS.MoveFirst() == false)
                    return false;

                strName1                = crsTS.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_NAME1"));
                strStrasse              = crsTS.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_STRASSE"));
                strLand                 = crsTS.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_LAND"));
                strPLZ                  = crsTS.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_PLZ"));
                strOrt                  = crsTS.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_ORT"));
                dLatitude               = crsTS.GetDouble(PrabordDB.CWKLNG.NOWKT("TOURPOS_LATITUDE_SOLL"));
                dLongitude              = crsTS.GetDouble(PrabordDB.CWKLNG.NOWKT("TOURPOS_LONGITUDE_SOLL"));
            }

            return true;
        }
        #endregion

        #region Tour

        public static void TourStatusSetzen()
        {   //Tourstatus setzen
            // Without a current tour, the status is TourOhneStop only when an open tour exists,
            // otherwise Tourannahme. With a tour it is TourMitStop, or TourAbgeben once every stop is done.
            if (String.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
            {   CBcSetup.Instance.m_iTourStatus = (int)eTourStatus.Tourannahme;

                // ExistOffeneTour returns a count, and any positive value counts as an open tour.
                if (ExistOffeneTour() > 0)
                    CBcSetup.Instance.m_iTourStatus = (int)eTourStatus.TourOhneStop;

                return ;
            }

            CBcSetup.Instance.m_iTourStatus = (int)eTourStatus.TourMitStop;


            // This is the same completion check that KundenAbfahrt_FI_F0_F1 uses to decide on
            // TourAbgeben.
            if (GetTourErledigt(CBcSetup.Instance.m_strTourID) == true)
                CBcSetup.Instance.m_iTourStatus = (int)eTourStatus.TourAbgeben;
        }

        #endregion

        /// <summary>
        /// Splits a house number off a street, returns the number and writes the trimmed rest back
        /// through the reference. The number is everything from the first digit to the last digit.
        /// Example: "STRASSE DES 17. JUNI 5" gives "17. JUNI 5", and the street becomes "STRASSE
        /// DES". Any letters after the last digit are lost: "HAUPTSTR. 12A" gives "12" and
        /// "HAUPTSTR.". A null street returns null and stays null. Text without digits returns ""
        /// and only trims the street.
        /// </summary>
        public static string GetHausNummer(ref string strStrasse)
        {   
            if (strStrasse == null)
                return null;
            
            strStrasse      = strStrasse.Trim();
            
            // Scans backwards for the last digit. If there is none, the index ends at -1.
            int     iIIa    = strStrasse.Length - 1;

            for (; iIIa >= 0; iIIa--)
            {   char    cchCur = strStrasse[iIIa];

                if (cchCur >= '0'  &&  cchCur <= '9')
                    break;
            }
            
            if (iIIa < 0)
                return "";

            int     iIIb    = iIIa;

            // The bound of Length - 1 is enough. A digit at iIIb is known to exist, and if it is
            // the final character, the loop ends right on it. Example: "HAUS 5" ends at index 5
            // and gives "5".
            for (iIIa = 0; iIIa < strStrasse.Length - 1; iIIa++) 
            {   char    cchCur = strStrasse[iIIa];

                if (cchCur >= '0'  &&  cchCur <= '9')
                    break;
            }

            string  strHausNr   = strStrasse.Substring(iIIa,   iIIb - iIIa + 1);
                    // The street keeps only the text before the first digit, so any text after the
                    // last digit is lost.
                    strStrasse  = strStrasse.Substring(0, iIIa).Trim();

            return strHausNr;
        }

        /// <summary>
        /// Returns true as soon as any position of the tour has a note column that passes
        /// VKSTInfoWertIsValid. A tour with no positions returns false.
        /// </summary>
        public static bool ExistVKSTInfoOnTour(string strTourID)
        {   
            bool bExist = false;

            CDbCursorSql    crsTS   = new CDbCursorSql();
                string      strSQL  = PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_VKST_INFO1, TOURPOS_VKST_INFO2 FROM Tourstation WHERE TOURPOS_TOURID = '{0}'");
                            strSQL  = string.Format(strSQL, EscapeSqlWert(strTourID));

            crsTS.Open(strSQL);

            if (!crsTS.MoveFirst())
                return false;
            
            do
            {   string  strVKSTInfo1    = crsTS.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_VKST_INFO1"));
                string  strVKSTInfo2    = crsTS.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_VKST_INFO2"));

                if (VKSTInfoWertIsValid(strVKSTInfo1))
                {   bExist = true;
                    break;
                }

                if (VKSTInfoWertIsValid(strVKSTInfo2))
                {   bExist = true;
                    break;
                }
            }
            while (crsTS.MoveNext());

            return bExist;
        }

        /// <summary>
        /// Compares the ID with the position that has the lowest TOURPOS_LFNR in the current tour
        /// from CBcSetup, not in the tour the ID belongs to. An empty ID, or a tour without
        /// positions, returns false.
        /// </summary>
        public static bool IstStartTourPos(string strTourPosID)
        {
            if (string.IsNullOrEmpty(strTourPosID) == true)
                return false;
            
            string  strSQL      = CWKLNG.NOWKT("SELECT TOURPOS_ID,TOURPOS_LFNR FROM Tourstation WHERE TOURPOS_TOURID = '{0}' ORDER BY TOURPOS_LFNR LIMIT 1");
                    strSQL      = string.Format(strSQL, EscapeSqlWert(CBcSetup.Instance.m_strTourID));

            using (CDbCursorSql crsTS  = new CDbCursorSql())
            {   crsTS.Open(strSQL);

                if (crsTS.MoveFirst() == false)
                    return false;
                
                return (crsTS.GetString(CWKLNG.NOWKT("TOURPOS_ID")) == strTourPosID);
            }
        }

        /// <summary>
        /// Walks the current tour's positions in TOURPOS_LFNR order. Example with A(1), B(2), C(3):
        /// "B" gives "C", "C" gives "", and null or empty gives "A". An ID that is not in the tour,
        /// or a tour with no positions, gives "".
        /// </summary>
        public static string GetNextTourpos(string strTourPosID)
        {
            string      strSQL      = CWKLNG.NOWKT("SELECT TOURPOS_ID,TOURPOS_LFNR FROM Tourstation WHERE TOURPOS_TOURID = '{0}' ORDER BY TOURPOS_LFNR");
                        strSQL      = string.Format(strSQL, EscapeSqlWert(CBcSetup.Instance.m_strTourID));

            using (CDbCursorSql crsTS  = new CDbCursorSql())
            {   crsTS.Open(strSQL);

                if (crsTS.MoveFirst() == false)
                    return string.Empty;

                if (string.IsNullOrEmpty(strTourPosID) == true)
                    return crsTS.GetString(CWKLNG.NOWKT("TOURPOS_ID"));

                do 
                {   if (strTourPosID.Equals(crsTS.GetString(CWKLNG.NOWKT("TOURPOS_ID"))) == true)
                    {   if (crsTS.MoveNext() == true)
                            return crsTS.GetString(CWKLNG.NOWKT("TOURPOS_ID"));

                        return string.Empty;
                    }
                }
                while (crsTS.MoveNext());
            }

            return string.Empty;
        }

        /// <summary>
        /// True only when no shipping unit is unloaded at the position and at least one is loaded
        /// there. The loading count is checked only after TourPositionHatNurLaden has passed.
        /// </summary>
        public static bool TourPositionHatNurLadeauftraege(string strTourPosID)
        {
            if (string.IsNullOrEmpty(strTourPosID) == true)
                return false;
            
            if (TourPositionHatNurLaden(strTourPosID) == false)
                return false;

            string      strSQL      = PrabordDB.CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}'");
                        strSQL      = String.Format(strSQL, EscapeSqlWert(strTourPosID));

            using (CDbCursorSql crsVE  = new CDbCursorSql())
            {   crsVE.Open(strSQL);

                if (crsVE.MoveFirst() == true)
                    return (crsVE.GetInt(CWKLNG.NOWKT("ANZ")) != 0);
            }
            return false;
        }

        /// <summary>
        /// True when no shipping unit names this position as its unloading position. Loading is not
        /// checked, so a position with no shipping units at all also returns true.
        /// </summary>
        public static bool TourPositionHatNurLaden(string strTourPosID)
        {
            if (string.IsNullOrEmpty(strTourPosID) == true)
                return false;

            string      strSQL      = PrabordDB.CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}'");
                        strSQL      = String.Format(strSQL, EscapeSqlWert(strTourPosID));

            using (CDbCursorSql crsVE  = new CDbCursorSql())
            {   crsVE.Open(strSQL);

                if (crsVE.MoveFirst() == true)
                    return (crsVE.GetInt(CWKLNG.NOWKT("ANZ")) == 0);
            }
            return false;
        }

        /// <summary>
        /// True when no shipping unit loaded at this position has VE_LADEN_STATUS = 0. This
        /// includes the case where no unit is loaded there at all.
        /// </summary>
        public static bool TourPositionIstVorgeladen(string strTourPosID)
        {   
            if (string.IsNullOrEmpty(strTourPosID) == true)
                return false;
            
            string      strSQL      = PrabordDB.CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' AND VE_LADEN_STATUS = 0");
                        strSQL      = String.Format(strSQL, EscapeSqlWert(strTourPosID));

            using (CDbCursorSql crsVE  = new CDbCursorSql())
            {   crsVE.Open(strSQL);

            if (crsVE.MoveFirst() == false)
                    return false;
                
                return (crsVE.GetInt(CWKLNG.NOWKT("ANZ")) == 0);
            }
        }

        /// <summary>
        /// Splits strDaten at cDelim into exactly iDatenAnz fields and appends them to strArrDaten.
        /// The text after the last delimiter becomes one field, and any further fields are empty.
        /// Example: "a;b" with 4 fields gives "a", "b", "", "". Input beyond the requested count is
        /// dropped, so "a;b;c" with 2 fields gives "a", "b". Each occurrence of CWKLNG.HYQ is
        /// replaced by two single quotes.
        /// </summary>
        public static void DatenAufbereiten(string strDaten, CStringArray strArrDaten, int iDatenAnz, char cDelim)
        {   
            string          strZiel;
            bool            bLastData   = false;

            // With 500 or more fields nothing is split and the check below throws.
            if (iDatenAnz < 500)
            {
                for (int iII=0; iII<iDatenAnz; iII++)
                {   int     iPos       = strDaten.IndexOf(cDelim);

                    if (iPos >= 0)
                    {
                        strZiel     = StringUtils.Substring(strDaten, 0, iPos);
                        strDaten    = StringUtils.Substring(strDaten, iPos + 1);
                    }
                    else if (!bLastData)
                    {
                        strZiel     = strDaten;
                        bLastData   = true;
                    }
                    else
                        strZiel     = "";

                    strArrDaten.Add(strZiel.Replace(CWKLNG.HYQ, CWKLNG.NOWKT("''")));
                }
            }

            // The check uses the total Count of strArrDaten, so the array has to be empty on
            // entry, or the method throws even after a correct split.
            if (strArrDaten.Count != iDatenAnz || iDatenAnz >= 500)
                throw new WkException(LNG.DE(CWKLNG.WKT_(73237), iDatenAnz, strArrDaten.Count));
        }
        /// <summary>
        /// Counts the tour's positions with TOURPOS_KD_ART 'Q'. Returns 0 when the query yields no
        /// row.
        /// </summary>
        public static int GetAnzTourQuellen(string strTourID, bool bNurErledigte)
        {
            int iAnzTourQuellen = 0;
            string strSQL = PrabordDB.CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Tourstation WHERE TOURPOS_TOURID = '{0}' AND TOURPOS_KD_ART = 'Q'");
            strSQL = String.Format(strSQL, EscapeSqlWert(strTourID));
            // The status filter is appended after String.Format, outside any placeholder.
            if (bNurErledigte)
                strSQL += PrabordDB.CWKLNG.NOWKT(" AND TOURPOS_STATUS = 5");

            using (CDbCursorSql crsTP = new CDbCursorSql())
            {
                crsTP.Open(strSQL);

                if (crsTP.MoveFirst())
                    iAnzTourQuellen = crsTP.GetInt(PrabordDB.CWKLNG.NOWKT("ANZ"));
            }

            return iAnzTourQuellen;
        }

        /// <summary>
        /// Returns "" when no position with this ID exists.
        /// </summary>
        public static string GetTourIdFromTourPosId(string strTourPosID)
        {
            string strTourID = "";
            string strSQL = PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_TOURID FROM Tourstation WHERE TOURPOS_ID = '{0}'");
                   strSQL = string.Format(strSQL, EscapeSqlWert(strTourPosID));

            using (CDbCursorSql crsTP = new CDbCursorSql())
            {
                crsTP.Open(strSQL);

                if (crsTP.MoveFirst())
                    strTourID = crsTP.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_TOURID"));
            }

            return strTourID;
        }

        /// <summary>
        /// Returns 0 when the tour header is missing, which looks the same as a stored type of 0.
        /// </summary>
        public static int GetTourTyp(string strTourID)
        {
            int     iTourTyp    = 0;
            string  strSQL      = PrabordDB.CWKLNG.NOWKT("SELECT TOUR_TYP FROM Tourkopf WHERE TOUR_ID  = '{0}'");
                    strSQL      = string.Format(strSQL, EscapeSqlWert(strTourID));

            using (CDbCursorSql crsTK = new CDbCursorSql())
            {   crsTK.Open(strSQL);

                if (crsTK.MoveFirst())
                    iTourTyp = crsTK.GetInt(PrabordDB.CWKLNG.NOWKT("TOUR_TYP"));
            }

            return iTourTyp;
        }

        /// <summary>
        /// Writes the type without checking the tour ID and without the TR.Begin/TR.End bracket
        /// that the other setters in this file use.
        /// </summary>
        public static void SetTourTyp(string strTourID, int iTourTyp)
        {   using (CDbCursorSql crsTK = new CDbCursorSql())
            {   string  strSQL      = PrabordDB.CWKLNG.NOWKT("UPDATE Tourkopf SET TOUR_TYP = {0} WHERE TOUR_ID = '{1}'");
                        strSQL      = string.Format(strSQL, iTourTyp, EscapeSqlWert(strTourID));
                crsTK.SQLExecute(strSQL);
            }
        }

        /// <summary>
        /// Both outputs stay "" when the tour header row is missing.
        /// </summary>
        public static void GetTourFahrerBeifahrer(string strTourID, out string strTourFahrer, out string strTourBeifahrer)
        {   strTourFahrer       = "";
            strTourBeifahrer    = "";

            using (CDbCursorSql crsTK = new CDbCursorSql())
            {
                string  strSQL      = PrabordDB.CWKLNG.NOWKT("SELECT TOUR_FAHRER_NR, TOUR_BEIFAHRER_NR FROM Tourkopf WHERE TOUR_ID  = '{0}'");
                        strSQL      = string.Format(strSQL, EscapeSqlWert(strTourID));

                crsTK.Open(strSQL);

                if (!crsTK.MoveFirst())
                    return;
                
                strTourFahrer       = crsTK.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_FAHRER_NR"));
                strTourBeifahrer    = crsTK.GetString(PrabordDB.CWKLNG.NOWKT("TOUR_BEIFAHRER_NR"));
            }
        }

        /// <summary>
        /// Setzt die eingegebenen Fahrer und Beifahrer in TOURKOPF
        /// </summary>
        public static void SetTourFahrerBeifahrer(string strTourID, string strTourFahrer, string strTourBeifahrer)
        {   
            // An empty tour ID writes nothing. The update runs between TR.Begin and TR.End.
            if (string.IsNullOrEmpty(strTourID) == true)
                return;

            string  strSQL      = PrabordDB.CWKLNG.NOWKT("UPDATE Tourkopf SET TOUR_FAHRER_NR = '{0}', TOUR_BEIFAHRER_NR = '{1}' WHERE TOUR_ID = '{2}'");
                    strSQL      = String.Format(strSQL, EscapeSqlWert(strTourFahrer), EscapeSqlWert(strTourBeifahrer), EscapeSqlWert(strTourID));

            using (CDbCursorSql crsTK = new CDbCursorSql())
            {   TR.Begin();
                crsTK.SQLExecute(strSQL);
                TR.End();
            }
        }

        

        /// <summary>
        /// Fills the caller's object from the tour header. If the row is missing, it logs an error
        /// and leaves the object's fields as they were. It then overlays master data for the
        /// vehicle and the trailer, taking only a non-empty plate and weights above 0. It can also
        /// swap the two plates. The _ORG number fields are never overlaid.
        /// </summary>
        public static void GetTourFazTrailerDaten(string strTourID, DB_TOUR_FAZ_TRAILER_DATEN aDBTourFazTrailerDaten)
        {   
            using (CDbCursorSql crsTK = new CDbCursorSql())
            {
                string  strSQL          = PrabordDB.CWKLNG.NOWKT("SELECT * FROM Tourkopf WHERE TOUR_ID  = '{0}'");
                        strSQL          = String.Format(strSQL, EscapeSqlWert(strTourID));

                crsTK.Open(strSQL);

                if (!crsTK.MoveFirst())
                    WkEnvironment.Instance.Logger.error(LNG.DE(CWKLNG.WKT_(73434)));
                else
                {
                    aDBTourFazTrailerDaten.strFazNummer             = crsTK.GetString(   PrabordDB.CWKLNG.NOWKT("TOUR_FAZ_NUMMER"));
                    aDBTourFazTrailerDaten.strFazKennzeichen        = crsTK.GetString(   PrabordDB.CWKLNG.NOWKT("TOUR_FAZ_KENNZEICHEN"));
                    aDBTourFazTrailerDaten.iFazLadegewicht          = crsTK.GetInt(      PrabordDB.CWKLNG.NOWKT("TOUR_FAZ_LADEGEWICHT"));
                    aDBTourFazTrailerDaten.iFazLeergewicht          = crsTK.GetInt(      PrabordDB.CWKLNG.NOWKT("TOUR_FAZ_LEERGEWICHT"));
                    aDBTourFazTrailerDaten.iFazGesamtgewicht        = crsTK.GetInt(      PrabordDB.CWKLNG.NOWKT("TOUR_FAZ_GESAMTGEWICHT"));

                    aDBTourFazTrailerDaten.strTrailerNummer         = crsTK.GetString(   PrabordDB.CWKLNG.NOWKT("TOUR_TRAILER_NUMMER"));
                    aDBTourFazTrailerDaten.strTrailerKennzeichen    = crsTK.GetString(   PrabordDB.CWKLNG.NOWKT("TOUR_TRAILER_KENNZEICHEN"));
                    aDBTourFazTrailerDaten.iTrailerLadegewicht      = crsTK.GetInt(      PrabordDB.CWKLNG.NOWKT("TOUR_TRAILER_LADEGEWICHT"));
                    aDBTourFazTrailerDaten.iTrailerLeergewicht      = crsTK.GetInt(      PrabordDB.CWKLNG.NOWKT("TOUR_TRAILER_LEERGEWICHT"));
                    aDBTourFazTrailerDaten.iTrailerGesamtgewicht    = crsTK.GetInt(      PrabordDB.CWKLNG.NOWKT("TOUR_TRAILER_GESAMTGEWICHT"));

                    aDBTourFazTrailerDaten.strFazNummerOrg          = crsTK.GetString(   PrabordDB.CWKLNG.NOWKT("TOUR_FAZ_NUMMER_ORG"));
                    aDBTourFazTrailerDaten.strTrailerNummerOrg      = crsTK.GetString(   PrabordDB.CWKLNG.NOWKT("TOUR_TRAILER_NUMMER_ORG"));
                }
            }

            // The numbers are taken from the object after the fill. If the header row is missing,
            // the numbers the caller set in advance decide which master data is loaded.
            string  strTourFazNummer    = aDBTourFazTrailerDaten.strFazNummer;
            string  strTourTrlNummer    = aDBTourFazTrailerDaten.strTrailerNummer;

            #region "FAZ-Daten: Aktualisierung anhand der FAZ-Stammdaten!"

            if (!string.IsNullOrEmpty(strTourFazNummer))
            {   FAHRZEUG_DATEN    aFazDaten       = new FAHRZEUG_DATEN();

                if (GetFahrzeugDaten(strTourFazNummer, aFazDaten))
                {   if (!string.IsNullOrEmpty(aFazDaten.strKennzeichen))
                        aDBTourFazTrailerDaten.strFazKennzeichen    = aFazDaten.strKennzeichen;

                    // A weight of 0 or less in the master data keeps the value from the tour
                    // header.
                    if (aFazDaten.iLadegewicht > 0)
                        aDBTourFazTrailerDaten.iFazLadegewicht      = aFazDaten.iLadegewicht;

                    if (aFazDaten.iLeergewicht > 0)
                        aDBTourFazTrailerDaten.iFazLeergewicht      = aFazDaten.iLeergewicht;

                    if (aFazDaten.iGesamtgewicht > 0)
                        aDBTourFazTrailerDaten.iFazGesamtgewicht    = aFazDaten.iGesamtgewicht;

                }
            }

            #endregion

            #region TRAILER-Daten: Aktualisierung anhand der TRL-Stammdaten!

            if (!string.IsNullOrEmpty(strTourTrlNummer))
            {   TRAILER_DATEN     aTrlDaten       = new TRAILER_DATEN();

                if (GetTrailerDaten(strTourTrlNummer, aTrlDaten))
                {   if (!string.IsNullOrEmpty(aTrlDaten.strKennzeichen))
                        aDBTourFazTrailerDaten.strTrailerKennzeichen    = aTrlDaten.strKennzeichen;

                    if (aTrlDaten.iLadegewicht > 0)
                        aDBTourFazTrailerDaten.iTrailerLadegewicht      = aTrlDaten.iLadegewicht;

                    if (aTrlDaten.iLeergewicht > 0)
                        aDBTourFazTrailerDaten.iTrailerLeergewicht      = aTrlDaten.iLeergewicht;

                    if (aTrlDaten.iGesamtgewicht > 0)
                        aDBTourFazTrailerDaten.iTrailerGesamtgewicht    = aTrlDaten.iGesamtgewicht;
                }
            }

            #endregion

            // Runs only when GasRueckerfassen is 10 and both numbers are set. It comes after the
            // overlay, so it swaps the final plates: vehicle X and trailer Y become vehicle Y and
            // trailer X. Weights are not swapped.
            if (   WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == 10
                && !string.IsNullOrEmpty(strTourFazNummer) && !string.IsNullOrEmpty(strTourTrlNummer))
            {   //Kennzeichen umtauschen (Gasrückläufer!)
                string  strKennzeichen  = aDBTourFazTrailerDaten.strFazKennzeichen;

                aDBTourFazTrailerDaten.strFazKennzeichen        = aDBTourFazTrailerDaten.strTrailerKennzeichen;
                aDBTourFazTrailerDaten.strTrailerKennzeichen    = strKennzeichen;
            }
        }

        /// <summary>
        /// Setzt die ausgewählten Fahrzeug- und Trailer-Werte in TOURKOPF! (TOUR_FAZ_NUMMER, TOUR_TRAILER_NUMMER)
        /// Ermittelt die jeweiligen Daten (Kennzeichen usw.) und schreibt diese in TOURKOPF
        /// </summary>
        public static void SetTourFazTrailer(string strTourID, string strTourFahrzeug, string strTourTrailer)
        {
            if (string.IsNullOrEmpty(strTourID) == true)
                return;

            // The numbers are written in their own TR block before the detail updates that follow.
            string  strSQL      = PrabordDB.CWKLNG.NOWKT("UPDATE Tourkopf SET TOUR_FAZ_NUMMER = '{0}', TOUR_TRAILER_NUMMER = '{1}' WHERE TOUR_ID = '{2}'");
                    strSQL      = String.Format(strSQL, EscapeSqlWert(strTourFahrzeug), EscapeSqlWert(strTourTrailer), EscapeSqlWert(strTourID));

            using (CDbCursorSql crsTK = new CDbCursorSql())
            {   TR.Begin();
                crsTK.SQLExecute(strSQL);
                TR.End();
            }

            // Vehicle details are written first, then trailer details, and each call runs its own
            // update.
            SetTourFazDaten     (strTourID, strTourFahrzeug);
            SetTourTrailerDaten (strTourID, strTourTrailer);
        }

        /// <summary>
        /// Abhängig von einem ausgewählten FAZ wird der jeweilige FAZ-Datensatz ermittelt
        /// und alle Datenfelder in TOURKOPF abgelegt.
        /// </summary>
        public static void SetTourFazDaten(string strTourID, string strTourFahrzeug)
        {   if (string.IsNullOrEmpty(strTourID) == true)
                return;

            string          strFazKennzeichen   = "";
            int             iFazLadegewicht     = 0;
            int             iFazLeergewicht     = 0;
            int             iFazGesamtgewicht   = 0;
            
            // If GetFahrzeugDaten finds nothing, an empty plate and zero weights are written,
            // overwriting the header's earlier values. GetTourFazTrailerDaten, by contrast, keeps
            // header values when the master data has no positive value.
            FAHRZEUG_DATEN    aFazDaten         = new FAHRZEUG_DATEN();

            if (GetFahrzeugDaten(strTourFahrzeug, aFazDaten))
            {   strFazKennzeichen       = aFazDaten.strKennzeichen;
                iFazLadegewicht         = aFazDaten.iLadegewicht;
                iFazLeergewicht         = aFazDaten.iLeergewicht;
                iFazGesamtgewicht       = aFazDaten.iGesamtgewicht;
            }

            string  strSQL      = PrabordDB.CWKLNG.NOWKT("UPDATE Tourkopf SET TOUR_FAZ_KENNZEICHEN = '{0}', TOUR_FAZ_LADEGEWICHT = {1}, TOUR_FAZ_LEERGEWICHT = {2}, TOUR_FAZ_GESAMTGEWICHT = {3} WHERE TOUR_ID = '{4}'");
                    // The weights are inserted unquoted as integers, while the plate and tour ID
                    // are quoted and escaped.
                    strSQL      = String.Format(strSQL, EscapeSqlWert(strFazKennzeichen), iFazLadegewicht, iFazLeergewicht, iFazGesamtgewicht, EscapeSqlWert(strTourID));

            using (CDbCursorSql crsTK = new CDbCursorSql())
            {   TR.Begin();
                crsTK.SQLExecute(strSQL);
                TR.End();
            }
        }

    }
}
