/*
 * Holds one tour's resource assignment as plain public fields: driver and co-driver IDs, a
 * vehicle, a trailer and two WAB slots, each of those four with a seal number, plus external
 * numbers for vehicle and trailer. Callers fill it from the CBcSetup singleton with
 * LoadIstFromSetUp or LoadSollFromSetUp, change it through SetRessource and RemoveRessource, which
 * also raise a per-slot bSetOrRemove flag, and can write the target slots back with
 * SaveSollToSetUp. Copy and Equals let two states be duplicated and compared. Integer codes link
 * the slots: RessourcenKennzeichen turns a label into 1 or 2, GetRessourcenTyp turns that into
 * slot type 0, 1, 2 or 5, and GetRessourcenNummer reads that slot. The static helpers look up
 * display text for an ID in the database and fall back to a caller-given default.
 */
using System;
using System.Text;

namespace BusinessLogik
{
    public class TourRessourcenHandler
    {
        /// <summary>Resource types as RemoveRessource and SetRessource number them.</summary>
        public enum enumRessourceType
        {
            RESSOURCE_KFZ = 0,
            RESSOURCE_HAENGER = 1,
            RESSOURCE_WAB_KFZ = 2,
            /// <summary>
            /// The value 5 follows 2 directly; 3 and 4 are read by GetRessourcenNummer as driver
            /// and co-driver, and have no member here.
            /// </summary>
            RESSOURCE_WAB_HAENGER = 5,
        }

        public string strFahrerID;
        public string strBeifahrerID;
        public string strFahrzeug;
        public string strTrailer;
        /// <summary>
        /// External numbers for vehicle and trailer; GetRessourcenNummer returns them instead of
        /// strFahrzeug or strTrailer whenever they are non-empty.
        /// </summary>
        public string strFahrzeugNrFremd;
        public string strTrailerNrFremd;
        public string strWABFahrzeug;
        public string strWABTrailer;
        /// <summary>
        /// Seal numbers, one per slot; the constructor leaves them null while SetRessource stores
        /// empty strings, and Equals compares with !=, so a new handler and one given an empty seal
        /// are not equal.
        /// </summary>
        public string strPlombennummer_Fahrzeug;
        public string strPlombennummer_Trailer;
        public string strPlombennummer_WABFahrzeug;
        public string strPlombennummer_WABTrailer;
        /// <summary>
        /// Set to true by SetRessource or RemoveRessource for the slot they touch; nothing in this
        /// class resets them, and Copy does not carry them over.
        /// </summary>
        public bool bSetOrRemoveFahrzeug;
        public bool bSetOrRemoveTrailer;
        public bool bSetOrRemoveWABFahrzeug;
        public bool bSetOrRemoveWABTrailer;

        /// <summary>
        /// Resource and name fields start as empty strings, seal numbers as null, and the flags
        /// keep their default false.
        /// </summary>
        public TourRessourcenHandler()
        {
            strFahrerID = "";
            strBeifahrerID = "";
            strFahrzeug = "";
            strTrailer = "";
            strFahrzeugNrFremd = "";
            strTrailerNrFremd = "";
            strWABFahrzeug = "";
            strWABTrailer = "";
            strPlombennummer_Fahrzeug = null;
            strPlombennummer_Trailer = null;
            strPlombennummer_WABFahrzeug = null;
            strPlombennummer_WABTrailer = null;
        }

        /// <summary>
        /// Returns true only when at least one Versandeinheit row has the setup's current tour
        /// position as its loading position and at least one assigned slot still lacks a seal
        /// number. Example: a row exists, strTrailer is set and strPlombennummer_Trailer is empty,
        /// so the result is true; with every assigned slot sealed, or no slot assigned, it is
        /// false.
        /// </summary>
        public bool NeuerAuftragMoeglich()
        {
            // A null m_strTourPosID is queried as an empty ID; single quotes are doubled so the
            // value stays inside the SQL string literal.
            string strSql = String.Format(global::CWKLNG.NOWKT("SELECT VE_ID FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' LIMIT 1"), (CBcSetup.Instance.m_strTourPosID ?? "").Replace("'", "''"));
            using (CDbCursorSql pCursor = new CDbCursorSql())
            {
                pCursor.Open(strSql);
                // No matching row returns false at once and skips the seal checks.
                if (pCursor.MoveFirst() == false)
                    return false;
            }

            // A slot counts only when it is assigned; an unassigned slot never makes the result
            // true.
            if (!string.IsNullOrEmpty(strFahrzeug))
            {
                if (string.IsNullOrEmpty(strPlombennummer_Fahrzeug))
                    return true;
            }

            if (!string.IsNullOrEmpty(strTrailer))
            {
                if (string.IsNullOrEmpty(strPlombennummer_Trailer))
                    return true;
            }

            if (!string.IsNullOrEmpty(strWABFahrzeug))
            {
                if (string.IsNullOrEmpty(strPlombennummer_WABFahrzeug))
                    return true;
            }

            if (!string.IsNullOrEmpty(strWABTrailer))
            {
                if (string.IsNullOrEmpty(strPlombennummer_WABTrailer))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The label comes from a localized lookup of a fixed text number; RessourcenKennzeichen
        /// compares names against this same text.
        /// </summary>
        public static string GetMotorwagenBezeichung()
        {
            return JalreRio.LNG.DE(global::CWKLNG.WKT_(22304));
        }

        public static string GetHaengerBezeichung()
        {
            return JalreRio.LNG.DE(global::CWKLNG.WKT_(13689));
        }

        /// <summary>
        /// Maps code 1 to the vehicle label and 2 to the trailer label; every other code yields an
        /// empty string.
        /// </summary>
        public static string GetRessourcenBezeichung(int iRessoucenKennzeichen)
        {
            if (iRessoucenKennzeichen == 1)
            {
                return GetMotorwagenBezeichung();
            }
            else if (iRessoucenKennzeichen == 2)
            {
                return GetHaengerBezeichung();
            }
            return string.Empty;
        }

        /// <summary>
        /// Inverse of GetRessourcenBezeichung, compared case-insensitively through ToUpper: a name
        /// equal to the vehicle label gives 1, to the trailer label gives 2, and null, empty or any
        /// other name gives 0.
        /// </summary>
        public static int RessourcenKennzeichen(string strRessourcenName)
        {
            if (string.IsNullOrEmpty(strRessourcenName))
                return 0;
            if (strRessourcenName.ToUpper() == GetMotorwagenBezeichung().ToUpper())
                return 1;
            else if (strRessourcenName.ToUpper() == GetHaengerBezeichung().ToUpper())
                return 2;
            return 0;
        }

        /// <summary>
        /// Turns a code from RessourcenKennzeichen into a slot type for SetRessource,
        /// RemoveRessource and GetRessourcenNummer: code 1 gives 2 when a WAB vehicle is assigned
        /// and 0 otherwise, code 2 gives 5 when a WAB trailer is assigned and 1 otherwise. Any
        /// other code also returns 0, the same value as the vehicle slot.
        /// </summary>
        public int GetRessourcenTyp(int iRessoucenKennzeichen)
        {
            if (iRessoucenKennzeichen == 1)
            {
                if (string.IsNullOrEmpty(strWABFahrzeug))
                    return 0;
                return 2;
            }
            else if (iRessoucenKennzeichen == 2)
            {
                if (string.IsNullOrEmpty(strWABTrailer))
                    return 1;
                return 5;
            }
            return 0;
        }

        /// <summary>
        /// Returns the ID held in a slot; types 3 and 4 read driver and co-driver, and any unknown
        /// type returns an empty string.
        /// </summary>
        public string GetRessourcenNummer(int iRessourcenTyp)
        {
            if (iRessourcenTyp == 0)
            {
                // A non-empty external number wins: with strFahrzeugNrFremd set, strFahrzeug is
                // not returned.
                if (!string.IsNullOrEmpty(strFahrzeugNrFremd))
                    return strFahrzeugNrFremd;
                return strFahrzeug;
            }
            else if (iRessourcenTyp == 1)
            {
                if (!string.IsNullOrEmpty(strTrailerNrFremd))
                    return strTrailerNrFremd;
                return strTrailer;
            }
            else if (iRessourcenTyp == 2)
            {
                return strWABFahrzeug;
            }
            else if (iRessourcenTyp == 3)
            {
                return strFahrerID;
            }
            else if (iRessourcenTyp == 4)
            {
                return strBeifahrerID;
            }
            else if (iRessourcenTyp == 5)
            {
                return strWABTrailer;
            }
            return string.Empty;
        }

        /// <summary>
        /// True when either the trailer or the WAB trailer slot holds a non-empty ID.
        /// </summary>
        public bool AnhaengerVorhanden
        {
            get
            {
                if (!string.IsNullOrEmpty(strTrailer))
                    return true;
                if (!string.IsNullOrEmpty(strWABTrailer))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Reads the actual assignment from the setup, overwriting all twelve string fields,
        /// including external numbers and seal numbers.
        /// </summary>
        public void LoadIstFromSetUp()
        {
            strFahrerID = JalreRio.WkUtil.Coalesce(CBcSetup.Instance.m_strFahrer, "");
            strBeifahrerID = JalreRio.WkUtil.Coalesce(CBcSetup.Instance.m_strBeifahrer, "");
            strFahrzeug = JalreRio.WkUtil.Coalesce(CBcSetup.Instance.m_strFahrzeug, "");
            strTrailer = JalreRio.WkUtil.Coalesce(CBcSetup.Instance.m_strTrailer, "");
            strFahrzeugNrFremd = JalreRio.WkUtil.Coalesce(CBcSetup.Instance.m_strFahrzeugNrFremd, "");
            strTrailerNrFremd = JalreRio.WkUtil.Coalesce(CBcSetup.Instance.m_strTrailerNrFremd, "");
            strWABFahrzeug = JalreRio.WkUtil.Coalesce(CBcSetup.Instance.m_strWABFahrzeug, "");
            strWABTrailer = JalreRio.WkUtil.Coalesce(CBcSetup.Instance.m_strWABTrailer, "");
            strPlombennummer_Fahrzeug = JalreRio.WkUtil.Coalesce(CBcSetup.Instance.m_strPlombennummer_Fahrzeug, "");
            strPlombennummer_Trailer = JalreRio.WkUtil.Coalesce(CBcSetup.Instance.m_strPlombennummer_Trailer, "");
            strPlombennummer_WABFahrzeug = JalreRio.WkUtil.Coalesce(CBcSetup.Instance.m_strPlombennummer_WABFahrzeug, "");
            strPlombennummer_WABTrailer = JalreRio.WkUtil.Coalesce(CBcSetup.Instance.m_strPlombennummer_WABTrailer, "");
        }

        /// <summary>
        /// Reads the target assignment: driver and co-driver come from the same setup fields as in
        /// LoadIstFromSetUp, the four slots from the Soll fields. External numbers and seal numbers
        /// are not touched and keep their previous values.
        /// </summary>
        public void LoadSollFromSetUp()
        {
            strFahrerID = JalreRio.WkUtil.Coalesce(CBcSetup.Instance.m_strFahrer, "");
            strBeifahrerID = JalreRio.WkUtil.Coalesce(CBcSetup.Instance.m_strBeifahrer, "");
            strFahrzeug = JalreRio.WkUtil.Coalesce(CBcSetup.Instance.m_strFahrzeugSoll, "");
            strTrailer = JalreRio.WkUtil.Coalesce(CBcSetup.Instance.m_strTrailerSoll, "");
            strWABFahrzeug = JalreRio.WkUtil.Coalesce(CBcSetup.Instance.m_strWABFahrzeugSoll, "");
            strWABTrailer = JalreRio.WkUtil.Coalesce(CBcSetup.Instance.m_strWABTrailerSoll, "");
        }

        /// <summary>
        /// Writes only the four resource slots back; driver, co-driver, external numbers and seal
        /// numbers are not saved.
        /// </summary>
        public void SaveSollToSetUp()
        {
            CBcSetup.Instance.m_strFahrzeugSoll = strFahrzeug;
            CBcSetup.Instance.m_strTrailerSoll = strTrailer;
            CBcSetup.Instance.m_strWABFahrzeugSoll = strWABFahrzeug;
            CBcSetup.Instance.m_strWABTrailerSoll = strWABTrailer;
        }

        /// <summary>
        /// Clears one slot by type number 0, 1, 2 or 5 and raises its flag; the slot's seal number
        /// is kept, and types 0 and 1 also clear their external number. Any other type changes
        /// nothing and returns false.
        /// </summary>
        public bool RemoveRessource(int iTyp)
        {
            if (iTyp == 0)
            {
                strFahrzeug = "";
                strFahrzeugNrFremd = "";
                bSetOrRemoveFahrzeug = true;
                return true;
            }
            else if (iTyp == 1)
            {
                strTrailer = "";
                strTrailerNrFremd = "";
                bSetOrRemoveTrailer = true;
                return true;
            }
            else if (iTyp == 2)
            {
                strWABFahrzeug = "";
                bSetOrRemoveWABFahrzeug = true;
                return true;
            }
            else if (iTyp == 5)
            {
                strWABTrailer = "";
                bSetOrRemoveWABTrailer = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stores null arguments as empty strings, assigns ID and seal number to one slot and
        /// raises its flag. External numbers are left as they are, so after SetRessource(0, ...)
        /// GetRessourcenNummer(0) still returns an earlier non-empty strFahrzeugNrFremd. Types
        /// other than 0, 1, 2 and 5 change nothing and return false.
        /// </summary>
        public bool SetRessource(int iTyp, string strRessourcenNr, string strPlombenNr)
        {
            if (strRessourcenNr == null) strRessourcenNr = "";
            if (strPlombenNr == null) strPlombenNr = "";
            if (iTyp == 0)
            {
                strFahrzeug = strRessourcenNr;
                strPlombennummer_Fahrzeug = strPlombenNr;
                bSetOrRemoveFahrzeug = true;
                return true;
            }
            else if (iTyp == 1)
            {
                strTrailer = strRessourcenNr;
                strPlombennummer_Trailer = strPlombenNr;
                bSetOrRemoveTrailer = true;
                return true;
            }
            else if (iTyp == 2)
            {
                strWABFahrzeug = strRessourcenNr;
                strPlombennummer_WABFahrzeug = strPlombenNr;
                bSetOrRemoveWABFahrzeug = true;
                return true;
            }
            else if (iTyp == 5)
            {
                strWABTrailer = strRessourcenNr;
                strPlombennummer_WABTrailer = strPlombenNr;
                bSetOrRemoveWABTrailer = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares IDs and seal numbers by string value; external numbers and flags are not
        /// compared, so handlers differing only there count as equal. This is an overload, not an
        /// override of object.Equals.
        /// </summary>
        public bool Equals(TourRessourcenHandler toCompare)
        {
            if (toCompare == null) return false;
            if (toCompare.strFahrerID != this.strFahrerID) return false;
            if (toCompare.strBeifahrerID != this.strBeifahrerID) return false;
            if (toCompare.strFahrzeug != this.strFahrzeug) return false;
            if (toCompare.strTrailer != this.strTrailer) return false;
            if (toCompare.strWABFahrzeug != this.strWABFahrzeug) return false;
            if (toCompare.strWABTrailer != this.strWABTrailer) return false;
            if (toCompare.strPlombennummer_Fahrzeug != this.strPlombennummer_Fahrzeug) return false;
            if (toCompare.strPlombennummer_Trailer != this.strPlombennummer_Trailer) return false;
            if (toCompare.strPlombennummer_WABFahrzeug != this.strPlombennummer_WABFahrzeug) return false;
            if (toCompare.strPlombennummer_WABTrailer != this.strPlombennummer_WABTrailer) return false;
            return true;
        }

        /// <summary>
        /// Copies all twelve string fields into a new handler; its bSetOrRemove flags stay false.
        /// </summary>
        public TourRessourcenHandler Copy()
        {
            TourRessourcenHandler pCopy = new TourRessourcenHandler();
            pCopy.strFahrerID = strFahrerID;
            pCopy.strBeifahrerID = strBeifahrerID;
            pCopy.strFahrzeug = strFahrzeug;
            pCopy.strTrailer = strTrailer;
            pCopy.strFahrzeugNrFremd = strFahrzeugNrFremd;
            pCopy.strTrailerNrFremd = strTrailerNrFremd;
            pCopy.strWABFahrzeug = strWABFahrzeug;
            pCopy.strWABTrailer = strWABTrailer;
            pCopy.strPlombennummer_Fahrzeug = strPlombennummer_Fahrzeug;
            pCopy.strPlombennummer_Trailer = strPlombennummer_Trailer;
            pCopy.strPlombennummer_WABFahrzeug = strPlombennummer_WABFahrzeug;
            pCopy.strPlombennummer_WABTrailer = strPlombennummer_WABTrailer;
            return pCopy;
        }

        /// <summary>
        /// Falls back to def when the person lookup yields null or an empty string;
        /// GetBeifahrerNameVorname does the same for the co-driver.
        /// </summary>
        public string GetFahrerNameVorname(string def)
        {
            string strText = TourenUtils.GetPersonNameVorname(strFahrerID, false);
            if (string.IsNullOrEmpty(strText))
                return def;
            return strText;
        }

        public string GetBeifahrerNameVorname(string def)
        {
            string strText = TourenUtils.GetPersonNameVorname(strBeifahrerID, false);
            if (string.IsNullOrEmpty(strText))
                return def;
            return strText;
        }

        /// <summary>
        /// Instance overloads pass the handler's own slot ID to the static lookup of the same name.
        /// </summary>
        public string GetTrailerKennzeichen(string def)
        {
            return GetTrailerKennzeichen(strTrailer, def);
        }

        /// <summary>
        /// Returns def for an empty ID or when no Trailer row matches; a matching row returns its
        /// plate column as read, even if that is empty. Single quotes in the ID are doubled for the
        /// SQL literal.
        /// </summary>
        public static string GetTrailerKennzeichen(string strTrailer, string def)
        {
            if (string.IsNullOrEmpty(strTrailer))
                return def;

            using (CDbCursorSql pCruTrailer = new CDbCursorSql())
            {
                String strSQL = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT TRAILER_KENNZEICHEN FROM Trailer WHERE TRAILER_ID='{0}'"), strTrailer.Replace("'", "''"));
                pCruTrailer.Open(strSQL);
                if (pCruTrailer.MoveFirst() == false)
                    return def;
                return pCruTrailer.GetString(global::CWKLNG.NOWKT("TRAILER_KENNZEICHEN"));
            }
        }

        public string GetFahrzeugKennzeichen(string def)
        {
            return GetFahrzeugKennzeichen(strFahrzeug, def);
        }

        /// <summary>
        /// Same pattern as the trailer lookup, against the Fahrzeug table.
        /// </summary>
        public static string GetFahrzeugKennzeichen(string strFahrzeug, string def)
        {
            if (string.IsNullOrEmpty(strFahrzeug))
                return def;

            using (CDbCursorSql pCruFahrzeug = new CDbCursorSql())
            {
                String strSQL = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT FAHRZEUG_KENNZEICHEN FROM Fahrzeug WHERE FAHRZEUG_ID='{0}'"), strFahrzeug.Replace("'", "''"));
                pCruFahrzeug.Open(strSQL);
                if (pCruFahrzeug.MoveFirst() == false)
                    return def;
                return pCruFahrzeug.GetString(global::CWKLNG.NOWKT("FAHRZEUG_KENNZEICHEN"));
            }
        }

        public string GetWABFahrzeugBezeichnung(string def)
        {
            return GetWABFahrzeugBezeichnung(strWABFahrzeug, def);
        }

        /// <summary>
        /// Unlike the plate lookups, an empty WAB_BEZEICHNUNG also falls back to def.
        /// </summary>
        public static string GetWABFahrzeugBezeichnung(string strWABFahrzeug, string def)
        {
            if (string.IsNullOrEmpty(strWABFahrzeug))
                return def;

            using (CDbCursorSql pCruFahrzeug = new CDbCursorSql())
            {
                String strSQL = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT WAB_BEZEICHNUNG FROM Wechselbruecke WHERE WAB_ID='{0}'"), strWABFahrzeug.Replace("'", "''"));
                pCruFahrzeug.Open(strSQL);
                if (pCruFahrzeug.MoveFirst() == false)
                    return def;
                string strText = pCruFahrzeug.GetString(global::CWKLNG.NOWKT("WAB_BEZEICHNUNG"));
                if (string.IsNullOrEmpty(strText))
                    return def;
                return strText;
            }
        }

        public string GetWABTrailerBezeichnung(string def)
        {
            return GetWABTrailerBezeichnung(strWABTrailer, def);
        }

        /// <summary>
        /// Runs the same Wechselbruecke query as GetWABFahrzeugBezeichnung, applied to the WAB
        /// trailer ID.
        /// </summary>
        public static string GetWABTrailerBezeichnung(string strWABTrailer, string def)
        {
            if (string.IsNullOrEmpty(strWABTrailer))
                return def;

            using (CDbCursorSql pCruTrailer = new CDbCursorSql())
            {
                String strSQL = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT WAB_BEZEICHNUNG FROM Wechselbruecke WHERE WAB_ID='{0}'"), strWABTrailer.Replace("'", "''"));
                pCruTrailer.Open(strSQL);
                if (pCruTrailer.MoveFirst() == false)
                    return def;
                string strText = pCruTrailer.GetString(global::CWKLNG.NOWKT("WAB_BEZEICHNUNG"));
                if (string.IsNullOrEmpty(strText))
                    return def;
                return strText;
            }
        }
    }
}
