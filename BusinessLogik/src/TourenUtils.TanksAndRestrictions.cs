/*
 * Reads and checks tour-station data for a partial TourenUtils class. It covers combined-tank
 * detection with summed return quantities, admission checks on optimisation group, tank validity,
 * analysis remarks, cool-down and refrigerated goods, and lookups of orders, shipping units and
 * packaging. Most methods build SQL text, pass string values through EscapeSqlText, open a
 * CDbCursorSql, then read the first row or walk all rows. When no row is found they fall back to a
 * default such as false, -1, 0 or an empty string. Several queries match positions of a whole tour
 * with `LIKE 'tourid/%'`, so a position ID is the tour ID followed by '/' and a suffix. Two static
 * caches, m_SortimentBez and m_TranslateLademittel, are filled on first lookup and emptied by the
 * Clear methods.
 */
using System;
using JalreRio;
using static CWKLNG;

namespace BusinessLogik
{
    public partial class TourenUtils
    {
        /// <summary>
        /// Finds the partner of a combined tank for a tour position. It first looks for a later
        /// active partner position and returns its ID in strNextTourPosID. If none is found, it
        /// collects the status-5 partner positions just before this one and sums their
        /// Rueckerfassung quantities into the dSUMLiefermenge fields. Positions without the marker
        /// return a default object whose bConnected is left as constructed.
        /// </summary>
        public static DB_CONNECTED_TANKS_DATEN GetConnectedTankDaten(string strTourPosID, string strTourID)
        {
            DB_CONNECTED_TANKS_DATEN daten = new DB_CONNECTED_TANKS_DATEN();
            CDbCursorSql recSet = new CDbCursorSql();
            string strSql;
            string strFilter;
            string strLadeBemerkung;
            DB_KUNDEN_DATEN cKundenDaten;

            GetTourPosLadeBemerkung(strTourPosID, strTourID, out strLadeBemerkung, false);
            // The marker test is a case-sensitive substring search. It is applied both to this
            // position and to each candidate row.
            if (strLadeBemerkung.IndexOf(CWKLNG.NOWKT("combined tank")) != -1)
            {
                daten.bConnected = true;

                cKundenDaten = new DB_KUNDEN_DATEN();
                GetKundenDaten(strTourID, strTourPosID, cKundenDaten);

                int iTemp;
                string strCurKundenNr;
                // The customer number is cut at the first '#', so "1234#2" becomes "1234". A '#'
                // in first position gives iTemp 0, and then the whole string is kept.
                iTemp = cKundenDaten.strKdNr.IndexOf(CWKLNG.NOWKT("#"));
                if (iTemp > 0)
                {
                    strCurKundenNr = StringUtils.Substring(cKundenDaten.strKdNr, 0, iTemp);
                }
                else
                {
                    strCurKundenNr = cKundenDaten.strKdNr;
                }
                strCurKundenNr = strCurKundenNr.Trim();

                // This sequence number is the anchor for both searches below. The second search
                // moves it backwards.
                int iLFNR = GetTourPosLfNr(strTourID, strTourPosID);

                bool bFound = false;

                // Candidates come from the same tour and have the same customer kind. The current
                // position is excluded, statuses 4 and 5 are left out, and rows are sorted by
                // ascending sequence number.
                strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_ID, TOURPOS_LFNR, TOURPOS_KDNR, TOURPOS_LADEBEMERKUNG FROM Tourstation WHERE TOURPOS_TOURID = '{0}'"), EscapeSqlText(strTourID));
                strFilter = string.Format(PrabordDB.CWKLNG.NOWKT(" AND TOURPOS_ID <> '{0}'"), EscapeSqlText(strTourPosID));
                strSql += strFilter;
                strFilter = string.Format(PrabordDB.CWKLNG.NOWKT(" AND TOURPOS_KD_ART = '{0}'"), EscapeSqlText(cKundenDaten.strKdArt));
                strSql += strFilter;

                strSql += PrabordDB.CWKLNG.NOWKT(" AND TOURPOS_STATUS <> 4 AND TOURPOS_STATUS <> 5");

                strSql += PrabordDB.CWKLNG.NOWKT(" ORDER BY TOURPOS_LFNR ASC");
                recSet.Open(strSql);

                if (recSet.MoveFirst())
                {
                    do
                    {
                        // Only rows whose remark also carries the marker and whose trimmed base
                        // customer number matches count as partners.
                        if (recSet.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_LADEBEMERKUNG")).IndexOf(CWKLNG.NOWKT("combined tank")) != -1)
                        {
                            string strNextKundenNr;
                            strNextKundenNr = recSet.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_KDNR"));
                            iTemp = strNextKundenNr.IndexOf(CWKLNG.NOWKT("#"));
                            if (iTemp > 0)
                            {
                                strNextKundenNr = StringUtils.Substring(strNextKundenNr, 0, iTemp);
                            }
                            strNextKundenNr = strNextKundenNr.Trim();

                            if (strCurKundenNr == strNextKundenNr)
                            {
                                // The first matching partner decides the outcome. With current
                                // LFNR 3, a partner at 4 is accepted, while a partner at 6 ends
                                // the search with no result. A partner with a lower LFNR is also
                                // accepted, because only values above iLFNR+1 are rejected.
                                if (recSet.GetInt(PrabordDB.CWKLNG.NOWKT("TOURPOS_LFNR")) > (iLFNR + 1))
                                {
                                    break;
                                }
                                daten.strNextTourPosID = recSet.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_ID"));
                                bFound = true;
                                break;
                            }
                        }
                    } while (recSet.MoveNext());
                }

                recSet.Close();

                // Fallback search over status-5 positions of the same tour and customer kind.
                // Sorting by descending sequence number lets the loop walk backwards from the
                // current position.
                if (!bFound)
                {
                    string s = "";
                    strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_ID, TOURPOS_LFNR, TOURPOS_KDNR, TOURPOS_LADEBEMERKUNG FROM Tourstation WHERE TOURPOS_TOURID = '{0}'"), EscapeSqlText(strTourID));
                    strFilter = string.Format(PrabordDB.CWKLNG.NOWKT(" AND TOURPOS_KD_ART = '{0}'"), EscapeSqlText(cKundenDaten.strKdArt));
                    strSql += strFilter;
                    strSql += PrabordDB.CWKLNG.NOWKT(" AND TOURPOS_STATUS = 5");
                    strSql += PrabordDB.CWKLNG.NOWKT(" ORDER BY TOURPOS_LFNR DESC");
                    recSet.Open(strSql);

                    if (recSet.MoveFirst())
                    {
                        do
                        {
                            if (recSet.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_LADEBEMERKUNG")).IndexOf(CWKLNG.NOWKT("combined tank")) != -1)
                            {
                                string strNextKundenNr;
                                strNextKundenNr = recSet.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_KDNR"));
                                iTemp = strNextKundenNr.IndexOf(CWKLNG.NOWKT("#"));
                                if (iTemp > 0)
                                {
                                    strNextKundenNr = StringUtils.Substring(strNextKundenNr, 0, iTemp);
                                }
                                strNextKundenNr = strNextKundenNr.Trim();

                                if (strCurKundenNr == strNextKundenNr)
                                {
                                    int iTemp2 = recSet.GetInt(PrabordDB.CWKLNG.NOWKT("TOURPOS_LFNR"));
                                    // iLFNR moves down with each accepted row, so only an unbroken
                                    // run directly before the current position is collected. With
                                    // current 7 and partners at 6, 5 and 3: 6≥6 is taken and iLFNR
                                    // becomes 6, 5≥5 is taken, and 3≥4 fails.
                                    if (iTemp2 >= (iLFNR - 1))
                                    {
                                        iLFNR = iTemp2;
                                        string s1 = recSet.GetString(PrabordDB.CWKLNG.NOWKT("TOURPOS_ID"));
                                        // Each accepted ID is quoted, escaped and followed by a
                                        // comma to build the IN list.
                                        strFilter = string.Format(CWKLNG.NOWKT("'{0}',"), EscapeSqlText(s1));
                                        s += strFilter;
                                    }
                                }
                            }
                        } while (recSet.MoveNext());
                    }
                    // The trailing comma is removed. An empty list skips the summing query, so the
                    // sum fields keep their initial values.
                    s = s.TrimEnd(',');
                    if (!string.IsNullOrEmpty(s))
                    {
                        recSet.Close();

                        // Four sums are read in one row over all collected positions: the plain
                        // quantity, cubic metres, kilograms and litres.
                        strSql = PrabordDB.CWKLNG.NOWKT("SELECT SUM(RUECK_LIEFERMENGE) AS SUM_LIEFERMENGE, ");
                        strSql += PrabordDB.CWKLNG.NOWKT("SUM(RUECK_LIEFERMENGE_CBM) AS SUM_LIEFERMENGE_CBM , ");
                        strSql += PrabordDB.CWKLNG.NOWKT("SUM(RUECK_LIEFERMENGE_KG)  AS SUM_LIEFERMENGE_KG, ");
                        strSql += PrabordDB.CWKLNG.NOWKT("SUM(RUECK_LIEFERMENGE_LTR) AS SUM_LIEFERMENGE_LTR ");
                        strSql += PrabordDB.CWKLNG.NOWKT("FROM Rueckerfassung ");
                        strFilter = string.Format(PrabordDB.CWKLNG.NOWKT("WHERE RUECK_TOURPOS_ID IN ({0})"), s);
                        strSql += strFilter;
                        recSet.Open(strSql);

                        if (recSet.MoveFirst())
                        {
                            daten.dSUMLiefermenge = recSet.GetDouble(NOWKT("SUM_LIEFERMENGE"));
                            daten.dSUMLiefermenge_CBM = recSet.GetDouble(NOWKT("SUM_LIEFERMENGE_CBM"));
                            daten.dSUMLiefermenge_KG = recSet.GetDouble(NOWKT("SUM_LIEFERMENGE_KG"));
                            daten.dSUMLiefermenge_LTR = recSet.GetDouble(NOWKT("SUM_LIEFERMENGE_LTR"));
                        }
                    }

                }

            }
            recSet.Close();

            return daten;
        }

        /// <summary>
        /// Decides whether a tank may be used at a position, based on its optimisation group
        /// against the tour's minimum and maximum. Customer kind "Q", an empty tank ID, an unknown
        /// tank and an unset group range all pass.
        /// </summary>
        public static bool CheckOptimierungsgruppe(string strTankID, string strTourID, string strTourPosID)
        {
            // The mode is value position 2 of the GasRueckerfassen key, defaulting to "0". Only
            // the values 8 and 9 change the rules below.
            int i = JalreRio.WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(NOWKT("Gas-/Gefahr- u. Kühltransport"), NOWKT("GasRueckerfassen"), 2, 0, NOWKT("0")));
            if (GetTourPosKdArt(strTourPosID, strTourID).Trim().ToUpper() == NOWKT("Q"))
            {
                return true;
            }

            if (string.IsNullOrEmpty(strTankID))
            {
                return true;
            }

            DB_TANK_DATEN cTankDaten = null;
            cTankDaten = DB_TANK_DATEN.GetTankDaten(strTankID, strTourPosID);
            if (cTankDaten == null)
            {
                return true;
            }

            // In mode 8, positions whose number after the last '/' is 500 or more always pass, so
            // "T1/512" is accepted. With no '/', index is -1 and the whole ID is parsed.
            if (i == 8)
            {
                int index = strTourPosID.LastIndexOf('/');
                if (JalreRio.WkUtil.ToInt(strTourPosID.Substring(index + 1, strTourPosID.Length - index - 1)) >= 500)
                {
                    return true;
                }
            }

            int iMinOptGrp = -1, iMaxOptGrp = -1;
            GetTourMinMaxOptGrp(strTourID, out iMinOptGrp, out iMaxOptGrp);
            // The check is skipped only when both bounds are negative. If only one bound is set,
            // the comparisons below still run against the other, negative one.
            if (iMinOptGrp < 0 && iMaxOptGrp < 0)
            {
                return true;
            }
            if (i == 9)
            {
                // In mode 9, a tank passes when its group reaches the tour maximum. With a maximum
                // of 5, group 5 or 6 passes and group 3 fails.
                if (cTankDaten.iOptimierungsGruppe >= iMaxOptGrp)
                {
                    return true;
                }
            }
            else
            {
                // In the default mode, group 0 passes only if the tour minimum is also 0. Any
                // other group passes when it is at or below the minimum. With minimum 2, group 1
                // passes and group 3 fails.
                if (cTankDaten.iOptimierungsGruppe == 0)
                {
                    if (iMinOptGrp == 0)
                    {
                        return true;
                    }
                }
                else
                {
                    if (cTankDaten.iOptimierungsGruppe <= iMinOptGrp)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A tank whose valid-until value is 2 or less counts as having no expiry and is accepted.
        /// Otherwise the tank is valid while that date has not passed. No tank passes, as in
        /// CheckOptimierungsgruppe.
        /// </summary>
        public static bool CheckTankDatum(string strTankNr)
        {
            bool bOk = false;
            DB_TANK_DATEN cDaten = DB_TANK_DATEN.GetTankDaten(strTankNr, "");
            if (cDaten == null)
            {
                return true;
            }
            if (cDaten.odtGueltigBis.m_dt <= 2)
            {
                bOk = true;
            }
            else
            {
                // The full date and time are compared with the current moment, so the tank stays
                // valid up to the stored time of day.
                if (cDaten.odtGueltigBis.GetDateTime() >= COleDateTime.Current().GetDateTime())
                {
                    bOk = true;
                }
            }
            return bOk;
        }

        // Analyetief-Beschraenkung
        public static bool CheckMedizinischeBeschraenkung(string strTourID, string strTourPosID)
        {
            // SOLBETIX: specific rules, described in Ticket#2016112242000335
            if (WkSessionData.Instance.INI_Ablauf.GetString(NOWKT("Allgemein"), NOWKT("Firma"), NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLBETIX"))
            {
                // When the configured company matches this value, the analysis restriction is not
                // applied at all.
                return true;
            }
            if (GetTourPosKdArt(strTourPosID, strTourID).Trim().ToUpper() == NOWKT("Q"))
            {
                return true;
            }
            // A position that carries an analysis remark itself is always allowed. Any other
            // position is blocked only while its tour contains an analysis position that is still
            // open.
            if (ExistMedizinischeBeschraenkung_KUNDE(strTourID, strTourPosID))
            {
                return true;
            }
            else
            {
                if (ExistMedizinischeBeschraenkung_TOUR(strTourID))
                {
                    CStringArray TPOSARR = new CStringArray();
                    // The tour's positions are loaded again here, after
                    // ExistMedizinischeBeschraenkung_TOUR has already walked the same list.
                    GetTourPositionenZurTour(strTourID, TPOSARR);
                    int i, anzPOSi = TPOSARR.GetCount();
                    // The loop covers every position in the array. The same bound is used in the
                    // two Exist..._TOUR methods below.
                    for (i = 0; i < anzPOSi; i++)
                    {
                        // The parameter strTourPosID is reused as the loop variable. From here on
                        // it no longer holds the position passed in.
                        strTourPosID = TPOSARR.GetAt(i);
                        int iStatus = GetTourposStatus(strTourPosID);
                        if (iStatus == 2) // geladen
                            continue;
                        if (iStatus == 4) // erledigt
                            continue;
                        if (iStatus == 5) // erledigt
                            continue;
                        // The first open position with an analysis remark returns false. If every
                        // such position has status 2, 4 or 5, the method falls through to true.
                        if (ExistMedizinischeBeschraenkung_KUNDE(strTourID, strTourPosID))
                        {
                            //hide start tour if medical position is not completed
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True as soon as any position of the tour carries one of the analysis remarks. A tour
        /// with no positions gives false.
        /// </summary>
        public static bool ExistMedizinischeBeschraenkung_TOUR(string strTourID)
        {
            CStringArray TPOSARR = new CStringArray();
            GetTourPositionenZurTour(strTourID, TPOSARR);
            int i, anzPOSi = TPOSARR.GetCount();
            for (i = 0; i < anzPOSi; i++)
            {
                string strTourPosID = TPOSARR.GetAt(i);
                if (ExistMedizinischeBeschraenkung_KUNDE(strTourID, strTourPosID))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the loading remark of one position for the analysis keywords listed below.
        /// </summary>
        public static bool ExistMedizinischeBeschraenkung_KUNDE(string strTourID, string strTourPosID)
        {
            string strLadeBemerkung;
            GetTourPosLadeBemerkung(strTourPosID, strTourID, out strLadeBemerkung, false);
            strLadeBemerkung = strLadeBemerkung.ToLower();
            // Matching works on whole tokens. "Note; Certificate " yields the token "certificate"
            // and matches, but "certificates" or "certificate x" do not.
            string[] strArr = strLadeBemerkung.Split(';');
            foreach (string s in strArr)
            {
                string s1 = s;
                s1 = s1.Trim();
                s1 = s1.ToLower();
                if (s1 == NOWKT("certificate") || s1 == NOWKT("hansa analyse") || s1 == NOWKT("ringnes analyse")
                    || s1 == NOWKT("medisinsk analyse") || s1 == NOWKT("coc analyse") || s1 == NOWKT("coa analyse")
                    || s1 == NOWKT("analisi") || s1 == NOWKT("medisinsk coa analyse"))
                {
                    return true;
                }
            }
            return false;
        }

        //Abkuehlfahrt-Beschraenkung
        public static bool ExistAbkuehlfahrtBeschraenkung_TOUR(string strTourID)
        {
            // True if any position of the tour has a cool-down mark. It stops at the first hit.
            CStringArray TPOSARR = new CStringArray();
            GetTourPositionenZurTour(strTourID, TPOSARR);
            int i, anzPOSi = TPOSARR.GetCount();
            for (i = 0; i < anzPOSi; i++)
            {
                string strTourPosID = TPOSARR.GetAt(i);
                if (ExistAbkuehlfahrtBeschraenkung_KUNDE(strTourPosID))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the first Versandeinheit row unloaded at this position is examined. A
        /// VE_KENNZEICHEN1 value of 1 marks the cool-down restriction.
        /// </summary>
        public static bool ExistAbkuehlfahrtBeschraenkung_KUNDE(string strTourPosID)
        {
            using (CDbCursorSql recSet = new CDbCursorSql())
            {
                string strSql;
                strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_KENNZEICHEN1 FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}'"), EscapeSqlText(strTourPosID));
                recSet.Open(strSql);
                if (recSet.MoveFirst())
                {
                    if (recSet.GetInt(NOWKT("VE_KENNZEICHEN1")) == 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //Kuehlpflichtige Ware-Beschraenkung
        public static bool ExistBeschraenkung_KuehlpflichtigeWare(string strTourPosID, string strVEID)
        {
            using (CDbCursorSql recSet = new CDbCursorSql())
            {
                string strSql;
                // Unlike the cool-down check, this one matches the unit whether it is loaded or
                // unloaded at the position, and it limits the match to the given unit ID.
                strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_KENNZEICHEN1 FROM Versandeinheit WHERE (VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}') AND VE_ID = '{2}'"), EscapeSqlText(strTourPosID), EscapeSqlText(strTourPosID), EscapeSqlText(strVEID));
                recSet.Open(strSql);
                if (recSet.MoveFirst())
                {
                    if (recSet.GetInt(NOWKT("VE_KENNZEICHEN1")) == 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        // Absaugauftrag
        public static bool TankAufTour(string strTourID, string strTankNr)
        {
            bool bRetVal = false;
            string strSql;
            // Any station of the tour with this tank ID makes the result true. Station status is
            // not filtered.
            strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_TOURID from Tourstation WHERE TOURPOS_TOURID = '{0}' AND TOURPOS_TANK_ID = '{1}'"), EscapeSqlText(strTourID), EscapeSqlText(strTankNr));
            using (CDbCursorSql recSet = new CDbCursorSql())
            {
                recSet.Open(strSql);
                if (recSet.MoveFirst())
                {
                    bRetVal = true;
                }
            }
            return bRetVal;
        }

        public static bool AbsaugAuftragVorhanden(string strTourID, string strTourPosID)
        {
            // hat die Tour oder Position einen Absaugauftrag
            string strSql;
            // Without a position ID the whole tour is searched. `LIKE 'tourid/%'` matches every
            // position ID that starts with the tour ID and '/'.
            if (string.IsNullOrEmpty(strTourPosID)) // Absaugauftrag auf Tour suchen
            {
                // Only units loaded at a position with VE_KENNZEICHEN3 equal to 6 count here. The
                // column value itself is never read, because finding a row is enough.
                strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_KENNZEICHEN3 FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN LIKE '{0}/%' AND VE_KENNZEICHEN3 = 6"), EscapeSqlText(strTourID));
            }
            else // Absaugauftrag auf Position suchen
            {
                strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_KENNZEICHEN3 FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' AND VE_KENNZEICHEN3 = 6"), EscapeSqlText(strTourPosID));
            }

            using (CDbCursorSql recSet = new CDbCursorSql())
            {
                recSet.Open(strSql);
                if (!recSet.MoveFirst())
                {
                    return false;
                }
            }
            return true;
        }

        // CCD Typ 299 
        public static bool StopGelAuftragVorhanden(string strTourID, string strTourPosID)
        {
            // hat die Tour oder Position einen StopGelAuftrag
            // Artikel-Nr 980 = Stop-Gel einfüllen
            // Artikel-Nr 981 = Stop-Gel absaugen
            string strSql;
            if (string.IsNullOrEmpty(strTourPosID)) // StopGelAuftrag auf Tour suchen
            {
                // The same tour-or-position choice as in AbsaugAuftragVorhanden applies, but units
                // are matched whether loaded or unloaded. The article numbers 980 and 981 are what
                // qualify a unit.
                strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_KENNZEICHEN3 FROM Versandeinheit WHERE (VE_ID_TOURPOS_ENTLADEN LIKE '{0}/%' OR VE_ID_TOURPOS_LADEN LIKE '{0}/%' ) AND (VE_ARTIKEL_NR = 980 OR VE_ARTIKEL_NR = 981)"), EscapeSqlText(strTourID));
            }
            else // StopGelAuftrag auf Position suchen
            {
                strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_KENNZEICHEN3 FROM Versandeinheit WHERE (VE_ID_TOURPOS_ENTLADEN = '{0}' OR VE_ID_TOURPOS_LADEN = '{0}' ) AND (VE_ARTIKEL_NR = 980 OR VE_ARTIKEL_NR = 981)"), EscapeSqlText(strTourPosID));
            }

            using (CDbCursorSql recSet = new CDbCursorSql())
            {
                recSet.Open(strSql);
                if (!recSet.MoveFirst())
                {
                    return false;
                }
            }
            return true;
        }

        public static bool KundenZeitfensterVorhanden(string strTourID, string strTourPosID)
        {
            // Zeitfenster vorhanden
            string strSql;
            // Without a position ID every station of the tour is scanned. Otherwise only the one
            // station is checked.
            if (string.IsNullOrEmpty(strTourPosID))
            {
                strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_TERMIN_VON, TOURPOS_TERMIN_BIS, TOURPOS_TERMIN_VON2, TOURPOS_TERMIN_BIS2 FROM Tourstation WHERE TOURPOS_TOURID = '{0}'"), EscapeSqlText(strTourID));
            }
            else
            {
                strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_TERMIN_VON, TOURPOS_TERMIN_BIS, TOURPOS_TERMIN_VON2, TOURPOS_TERMIN_BIS2 FROM Tourstation WHERE TOURPOS_ID = '{0}'"), EscapeSqlText(strTourPosID));
            }

            using (CDbCursorSql recSet = new CDbCursorSql())
            {
                recSet.Open(strSql);
                if (!recSet.MoveFirst())
                {
                    return false;
                }
                else
                {
                    do
                    {
                        int iVonStunde, iVonMinute, iBisStunde, iBisMinute;
                        COleDateTime cOleVonTermin, cOleBisTermin;
                        cOleVonTermin = recSet.GetDateTime(PrabordDB.CWKLNG.NOWKT("TOURPOS_TERMIN_VON"));
                        cOleBisTermin = recSet.GetDateTime(PrabordDB.CWKLNG.NOWKT("TOURPOS_TERMIN_BIS"));
                        recSet.GetDateTime(PrabordDB.CWKLNG.NOWKT("TOURPOS_TERMIN_VON2"));
                        recSet.GetDateTime(PrabordDB.CWKLNG.NOWKT("TOURPOS_TERMIN_BIS2"));
                        iVonStunde = cOleVonTermin.GetHour();
                        iVonMinute = cOleVonTermin.GetMinute();
                        iBisStunde = cOleBisTermin.GetHour();
                        iBisMinute = cOleBisTermin.GetMinute();

                        // Only the hour and minute of the first window are tested. A window whose
                        // start and end both fall at 00:00 counts as no time window. The first
                        // station with any other time returns true.
                        if (iVonStunde != 0 || iVonMinute != 0 || iBisStunde != 0 || iBisMinute != 0)
                        {
                            return true;
                        }
                    } while (recSet.MoveNext());
                }
            }

            return false;
        }

        // Checks
        public static int GetCheckTyp(int iCheckID)
        {
            int iRetVal = -1;
            string strSql;
            // The ID is numeric and is placed unquoted. A missing check row yields -1.
            strSql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT CHECK_TYP FROM Checks WHERE CHECK_ID = {0}"), iCheckID);
            using (CDbCursorSql recSet = new CDbCursorSql())
            {
                recSet.Open(strSql);
                if (recSet.MoveFirst())
                {
                    iRetVal = recSet.GetInt(PrabordDB.CWKLNG.NOWKT("CHECK_TYP"));
                }
            }
            return iRetVal;
        }

        // Auftragsposition
        public static int GetSumAuPosPackAnz(bool bLaden, string strTourPosID, string strVEID)
        {
            int i = 0;
            // Both IDs are required. A missing ID returns 0 without touching the database.
            if (string.IsNullOrEmpty(strTourPosID) || string.IsNullOrEmpty(strVEID))
            {
                return 0;
            }

            string sql;
            if (bLaden)
            {
                // bLaden selects whether positions are matched on the loading or the unloading
                // foreign key.
                sql = string.Format(NOWKT("SELECT SUM(AUPOS_PACK_ANZ) AS SUM_AUPOS_PACK_ANZ FROM Auftragsposition WHERE AUPOS_ID_TOURPOS_LADEN = '{0}' "), EscapeSqlText(strTourPosID));
            }
            else
            {
                sql = string.Format(NOWKT("SELECT SUM(AUPOS_PACK_ANZ) AS SUM_AUPOS_PACK_ANZ FROM Auftragsposition WHERE AUPOS_ID_TOURPOS_ENTLADEN = '{0}' "), EscapeSqlText(strTourPosID));
            }
            // The unit ID is matched against the order ID column AUPOS_AUID.
            string f = string.Format(NOWKT("AND AUPOS_AUID = '{0}' "), EscapeSqlText(strVEID));
            sql = sql + f;

            using (CDbCursorSql rs = new CDbCursorSql())
            {
                rs.Open(sql);
                if (rs.MoveFirst())
                {
                    i = rs.GetInt(NOWKT("SUM_AUPOS_PACK_ANZ"));
                }
            }
            return i;
        }

        public static string GetSumAuPosPackBez(bool bLaden, string strTourPosID, string strVEID)
        {
            string strRV = "";
            if (string.IsNullOrEmpty(strTourPosID) || string.IsNullOrEmpty(strVEID))
            {
                return "";
            }
            string sql;
            if (bLaden)
            {
                // Grouping by packaging kind gives one summed count per kind, which becomes one
                // line of the result.
                sql = string.Format(NOWKT("SELECT SUM(AUPOS_PACK_ANZ) AS SUM_AUPOS_PACK_ANZ, AUPOS_PACK_ART FROM Auftragsposition WHERE AUPOS_ID_TOURPOS_LADEN = '{0}' "), EscapeSqlText(strTourPosID));
            }
            else
            {
                sql = string.Format(NOWKT("SELECT SUM(AUPOS_PACK_ANZ) AS SUM_AUPOS_PACK_ANZ, AUPOS_PACK_ART FROM Auftragsposition WHERE AUPOS_ID_TOURPOS_ENTLADEN = '{0}' "), EscapeSqlText(strTourPosID));
            }
            string f = string.Format(NOWKT("AND AUPOS_AUID = '{0}' GROUP BY AUPOS_PACK_ART"), EscapeSqlText(strVEID));
            sql = sql + f;

            using (CDbCursorSql rs = new CDbCursorSql())
            {
                rs.Open(sql);
                if (rs.MoveFirst())
                {
                    do
                    {
                        int SUM_AUPOS_PACK_ANZ;
                        SUM_AUPOS_PACK_ANZ = rs.GetInt(PrabordDB.CWKLNG.NOWKT("SUM_AUPOS_PACK_ANZ"));
                        // Kinds whose sum is 0 are left out of the text.
                        if (SUM_AUPOS_PACK_ANZ != 0)
                        {
                            string AUPOS_PACK_ART;
                            AUPOS_PACK_ART = rs.GetString(PrabordDB.CWKLNG.NOWKT("AUPOS_PACK_ART"));
                            // Only for this configured company is the packaging kind read as a
                            // numeric loading-equipment ID and replaced by its name.
                            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALRILIA"))
                            {
                                AUPOS_PACK_ART = TourenUtils.GetLademittelBezeichnung(JalreRio.WkUtil.ToInt(AUPOS_PACK_ART));
                            }

                            // Each line is the count, the separator BL, then the kind and CRLF.
                            // The closing Trim removes surrounding whitespace, including a final
                            // line break.
                            strRV += SUM_AUPOS_PACK_ANZ.ToString();
                            strRV += BL;
                            strRV += AUPOS_PACK_ART;
                            strRV += CRLF;
                        }
                    } while (rs.MoveNext());
                }
            }
            strRV = strRV.Trim();
            return strRV;
        }

        public static string GetSumAuPosGewicht(string strTourPosID, string strVEID)
        {
            string strRV = "";
            if (string.IsNullOrEmpty(strTourPosID) || string.IsNullOrEmpty(strVEID))
            {
                return "";
            }
            // Unlike the pack count, this matches the position on either loading or unloading, and
            // returns the summed weight as text.
            string sql = string.Format(NOWKT("SELECT SUM(AUPOS_GEWICHT) AS SUM_AUPOS_GEWICHT FROM Auftragsposition WHERE (AUPOS_ID_TOURPOS_LADEN = '{0}' OR AUPOS_ID_TOURPOS_ENTLADEN = '{1}')"), EscapeSqlText(strTourPosID), EscapeSqlText(strTourPosID));
            string strFilter = string.Format(NOWKT(" AND AUPOS_AUID = '{0}'"), EscapeSqlText(strVEID));
            sql = sql + strFilter;

            using (CDbCursorSql rs = new CDbCursorSql())
            {
                rs.Open(sql);
                if (rs.MoveFirst())
                {
                    strRV = rs.GetString(PrabordDB.CWKLNG.NOWKT("SUM_AUPOS_GEWICHT"));
                }
            }
            return strRV;
        }

        public static string GetFirstVEID(string strTourPosID)
        {
            string strRV = "";
            // No ORDER BY is given, so "first" is whichever matching row the database returns
            // first.
            string sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_ID FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}'"), EscapeSqlText(strTourPosID), EscapeSqlText(strTourPosID));

            using (CDbCursorSql rs = new CDbCursorSql())
            {
                rs.Open(sql);
                if (rs.MoveFirst())
                {
                    strRV = rs.GetString(PrabordDB.CWKLNG.NOWKT("VE_ID"));
                }
            }
            return strRV;
        }

        public static int GetAnzZuEntladen(string strTourPosID)
        {
            // This cursor is closed explicitly here, unlike the other lookups that use a using block.
            CDbCursorSql recSet = new CDbCursorSql();
            string strSql;

            strSql = PrabordDB.CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Versandeinheit ");
            string strFilter = string.Format(PrabordDB.CWKLNG.NOWKT("WHERE VE_ID_TOURPOS_ENTLADEN = '{0}'"), EscapeSqlText(strTourPosID));
            strSql += strFilter;

            recSet.Open(strSql);

            // A value of -1 signals that no row could be read. Otherwise the count of units
            // unloaded at the position is returned.
            int i = -1;
            if (recSet.MoveFirst())
            {
                i = recSet.GetInt(NOWKT("ANZ"));
            }
            recSet.Close();

            return i;
        }

        public static string GetBarcode(string strTourPosID, string strVEID)
        {
            string strRV = "";
            string sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_BARCODE FROM Versandeinheit WHERE (VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}') AND VE_ID = '{2}'"), EscapeSqlText(strTourPosID), EscapeSqlText(strTourPosID), EscapeSqlText(strVEID));

            using (CDbCursorSql rs = new CDbCursorSql())
            {
                rs.Open(sql);
                if (rs.MoveFirst())
                {
                    strRV = rs.GetString(PrabordDB.CWKLNG.NOWKT("VE_BARCODE"));
                }
            }
            return strRV;
        }

        public static string GetBestellNr(string strTourPosID)
        {
            string strRV = "";
            // Returns the order number of the first unit found for the position in either role. No
            // ordering is applied.
            string sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_BESTELL_NR FROM Versandeinheit WHERE (VE_ID_TOURPOS_LADEN = '{0}' OR VE_ID_TOURPOS_ENTLADEN = '{1}')"), EscapeSqlText(strTourPosID), EscapeSqlText(strTourPosID));

            using (CDbCursorSql rs = new CDbCursorSql())
            {
                rs.Open(sql);
                if (rs.MoveFirst())
                {
                    strRV = rs.GetString(PrabordDB.CWKLNG.NOWKT("VE_BESTELL_NR"));
                }
            }
            return strRV;

        }

        public static string GetSortimentBezVersandeinheit(string strVEID)
        {
            string strRV = "";
            // LIMIT 1 makes the subquery yield a single assortment ID even if several rows share
            // the unit ID.
            string sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT SORT_BEZEICHNUNG FROM Sortimente WHERE SORT_ID = (SELECT VE_SORTIMENT_ID FROM Versandeinheit WHERE VE_ID='{0}' LIMIT 1)"), EscapeSqlText(strVEID));

            using (CDbCursorSql rs = new CDbCursorSql())
            {
                rs.Open(sql);
                if (rs.MoveFirst())
                {
                    strRV = rs.GetString(PrabordDB.CWKLNG.NOWKT("SORT_BEZEICHNUNG"));
                }
            }
            return strRV;
        }

        public static void ClearSortimentBez()
        {
            // Empties the whole assortment-name cache under the same lock that GetSortimentBez
            // uses.
            lock (m_SortimentBez)
            {
                m_SortimentBez.Clear();
            }
        }
        public static void ClearSortimentBez(string strSortID)
        {
            // Drops a single assortment ID so that its name is read again on the next lookup.
            lock (m_SortimentBez)
            {
                m_SortimentBez.Remove(strSortID);
            }
        }
        /// <summary>
        /// Returns a cached, translated assortment name. It loads the name on a miss and returns an
        /// empty string for an empty ID.
        /// </summary>
        public static string GetSortimentBez(string strSortID)
        {
            if (string.IsNullOrEmpty(strSortID))
            {
                return string.Empty;
            }
            string result;
            lock (m_SortimentBez)
            {
                result = ((string)m_SortimentBez[strSortID]);
            }
            // A null result is treated as a cache miss.
            if (result != null)
            {
                return result;
            }
            // The database call runs outside the lock, so several threads may translate the same
            // ID at once.
            result = GetSortBezFromDbTranslate(strSortID);
            lock (m_SortimentBez)
            {
                // The existence check keeps a second thread from adding the same key again after
                // another thread has already stored it.
                if (!m_SortimentBez.ContainsKey(strSortID))
                { // might be already added by parallel operation
                    m_SortimentBez.Add(strSortID, result);
                }
            }
            return result;
        }

        public static string GetSortBezFromDb(string strSortID)
        {
            string strRV = "";
            // Returns the untranslated name. Both a missing row and a null value become an empty
            // string.
            string sql = string.Format(NOWKT("SELECT SORT_BEZEICHNUNG FROM Sortimente WHERE SORT_ID = '{0}'"), EscapeSqlText(strSortID));

            using (CDbCursorSql rs = new CDbCursorSql())
            {
                rs.Open(sql);
                if (rs.MoveFirst())
                {
                    strRV = rs.GetString(PrabordDB.CWKLNG.NOWKT("SORT_BEZEICHNUNG"));
                    if (strRV == null)
                    {
                        strRV = string.Empty;
                    }
                }
                else
                {
                    strRV = string.Empty;
                }
            }
            return strRV;
        }
        public static string GetSortBezFromDbTranslate(string strSortID)
        {
            string strRV = "";
            // The language comes from the layout settings and falls back to CWKLNG.STANDARD.
            string configuredLanguage = WkSessionData.Instance.INI_Layout.GetString(
                 NOWKT("Allgemein"), NOWKT("Language"), CWKLNG.STANDARD);
            // COALESCE first tries the translated text from Sprachen for table ID 40 and this
            // language, then the stored name, and finally the assortment ID itself.
            string sql = string.Format(
            NOWKT("SELECT ") +
            NOWKT(" COALESCE((SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=40 AND SPR_SPRACHE='") + EscapeSqlText(configuredLanguage) + NOWKT("' AND SPR_NUMMER=SORT_ID), SORT_BEZEICHNUNG, SORT_ID) ") +
            NOWKT(" AS SORT_BEZEICHNUNG FROM Sortimente WHERE SORT_ID = '{0}'")
                , EscapeSqlText(strSortID));

            using (CDbCursorSql rs = new CDbCursorSql())
            {
                rs.Open(sql);
                if (rs.MoveFirst())
                {
                    strRV = rs.GetString(PrabordDB.CWKLNG.NOWKT("SORT_BEZEICHNUNG"));
                    if (strRV == null)
                    {
                        strRV = string.Empty;
                    }
                }
                else
                {
                    strRV = string.Empty;
                }
            }
            return strRV;
        }

        public static string TranslateLademittel(string configuredLang, string LM_ID)
        {
            // Cache entries are keyed by language and loading-equipment ID joined with ':', for
            // example "EN:12".
            string lookup_text = configuredLang + NOWKT(":") + LM_ID;
            if (m_TranslateLademittel.ContainsKey(lookup_text))
            {
                return (string)m_TranslateLademittel[lookup_text];
            }

            // If the query throws or returns no row, the ID wrapped in "???" is returned and
            // cached.
            string ret = NOWKT("???") + LM_ID + NOWKT("???");
            try
            {
                CDbCursorSql recSet = new CDbCursorSql();
                // The translated text from Sprachen for table ID 50 is preferred, with
                // LM_BEZEICHNUNG from Lademittel as the fallback.
                string strSQLCommand = PrabordDB.CWKLNG.NOWKT(
                    "SELECT COALESCE(") +
                    PrabordDB.CWKLNG.NOWKT("(SELECT SPR_TEXT FROM Sprachen WHERE SPR_TABELLEN_ID=50 AND SPR_SPRACHE='") + EscapeSqlText(configuredLang) + PrabordDB.CWKLNG.NOWKT("' AND SPR_NUMMER='") + EscapeSqlText(LM_ID) + PrabordDB.CWKLNG.NOWKT("')") + PrabordDB.CWKLNG.NOWKT(",") +
              PrabordDB.CWKLNG.NOWKT(" (SELECT LM_BEZEICHNUNG FROM Lademittel WHERE LM_ID='") + EscapeSqlText(LM_ID) + PrabordDB.CWKLNG.NOWKT("') ") +
              PrabordDB.CWKLNG.NOWKT(" ) AS TEXT ");
                recSet.Open(strSQLCommand);
                if (recSet.MoveFirst())
                {
                    ret = recSet.GetString(NOWKT("TEXT"));
                }
                recSet.Close();
            }
            catch { }

            // The result is stored even when it is the "???" fallback, so a failed lookup is not
            // repeated until the cache is cleared.
            m_TranslateLademittel.Add(lookup_text, ret);
            return ret;
        }
        public static void ClearLademittel()
        {
            // Empties the whole loading-equipment translation cache.
            lock (m_TranslateLademittel)
            {
                m_TranslateLademittel.Clear();
            }
        }
        public static void ClearLademittel(string strLMID)
        {
            lock (m_TranslateLademittel)
            {
                // Removes the entry whose key equals the given string exactly.
                m_TranslateLademittel.Remove(strLMID);
            }
        }

        // Versandeinheit
        public static string GetGebindeEinheit(string strVEID)
        {
            string strRV = "";
            if (string.IsNullOrEmpty(strVEID))
            {
                return strRV;
            }
            // Any suffix starting at the separator is dropped to get the plain unit ID, so "VE1"
            // followed by SEP and "2" becomes "VE1". A separator in first position is not
            // stripped.
            if (strVEID.IndexOf(AUFTRAG_MENGEN_AENDERUNG_ITEM.SEP) > 0)
            {
                strVEID = strVEID.Substring(0, strVEID.IndexOf(AUFTRAG_MENGEN_AENDERUNG_ITEM.SEP));
            }

            string sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT VE_GEBINDE_EINHEIT FROM Versandeinheit WHERE VE_ID = '{0}'"), EscapeSqlText(strVEID));

            using (CDbCursorSql rs = new CDbCursorSql())
            {
                rs.Open(sql);
                if (rs.MoveFirst())
                {
                    strRV = rs.GetString(PrabordDB.CWKLNG.NOWKT("VE_GEBINDE_EINHEIT"));
                }
            }
            // The unit is trimmed before it is returned. A missing unit returns an empty string.
            strRV = strRV.Trim();
            return strRV;


        }

    }
}
