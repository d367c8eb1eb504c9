/*
 * Builds invoice data for one tour stop: a buyer address, a billing-customer address and a short
 * booking reason text. Both address methods read the tour's sender through GetTourSender and read
 * the stop's contact (TOURPOS_ANSPRECH1) and country from the Tourstation table. They normalise
 * these values and pick an address by matching the sender, contact and country together. Domestic
 * combinations get empty fields or the stop's stored customer data instead of a fixed address. The
 * GasRueckerfassen INI value decides which rule set runs, and GetCausale compares its
 * strKennzKunde argument with the same upper-cased contact names that GetBuyerAdresse returns
 * through its out parameter.
 */
using System;
using System.Text;
using WkBase;

namespace BusinessLogik
{
    public partial class TourenUtils
    {
        /// <summary>
        /// Returns a new DB_KUNDEN_DATEN holding a buyer address for the stop. strKennzKunde
        /// receives the stop's normalised contact name, or stays empty when no Tourstation row
        /// matches. Only strName1, strStrasse, strPLZ and strOrt are ever assigned, so when no rule
        /// matches the caller gets an object with the values a new DB_KUNDEN_DATEN starts with.
        /// </summary>
        public static DB_KUNDEN_DATEN GetBuyerAdresse(string strTourID, string strTourPosID, out string strKennzKunde)
        {
            // An out parameter must be assigned on every path, and this empty value is also the
            // result whenever the stop query returns no row.
            strKennzKunde = "";
            DB_KUNDEN_DATEN aCust = new DB_KUNDEN_DATEN();
            // Checks the value that GetIniValueFromPos returns for GasRueckerfassen with arguments
            // 2 and 0, which falls back to "0". Only "9" enables the full sender/contact/country
            // table; any other value takes the reduced rule set in the else branch.
            if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Gas-/Gefahr- u. Kühltransport", "GasRueckerfassen", 2, 0, "0") == "9")
            {
                string strTourSender = "";
                string strTourPosAnspech1 = "";
                string strTourLand = "";

                // The full sender string is compared below, while the else branch keeps only its
                // first character.
                strTourSender = GetTourSender(strTourID);

                using (CDbCursorSql dbC = new CDbCursorSql())
                {
                    // Single quotes are doubled so the ID stays inside the SQL literal, and a null
                    // ID becomes an empty string so the query still runs.
                    string strSQL = string.Format("SELECT TOURPOS_ANSPRECH1, TOURPOS_LAND FROM Tourstation WHERE TOURPOS_ID = '{0}'", (strTourPosID ?? "").Replace("'", "''"));
                    dbC.Open(strSQL);

                    if (dbC.MoveFirst())
                    {
                        strTourPosAnspech1 = dbC.GetString("TOURPOS_ANSPRECH1");
                        strTourLand = dbC.GetString("TOURPOS_LAND");
                        // TrimStart and ToUpper make the comparisons below ignore case and leading
                        // blanks, but trailing blanks remain, so a country stored as "HR " would
                        // not equal "HR".
                        strTourPosAnspech1 = strTourPosAnspech1.TrimStart().ToUpper();
                        strTourLand = strTourLand.TrimStart().ToUpper();

                        // The caller receives the normalised contact, not the raw column value.
                        strKennzKunde = strTourPosAnspech1;
                    }
                }

                // Adress data in depency on send country, buyer country, buyer name
                // Default SYLATRO Adresse
                if (strTourSender == "SOLBETIX" && strTourPosAnspech1 == "SYLATRO GAS" && strTourLand == "I")
                {
                    // Branches are else-if and most of them return, so the first matching triple
                    // decides. For example, sender "SOLBETIX", contact " sylatro gas" and country
                    // "i" normalise to "SYLATRO GAS" and "I" and land here.
                    aCust.strName1 = "SYLATRO GAS SRL";
                    aCust.strStrasse = "Via Esempio 1";
                    aCust.strPLZ = "20159";
                    aCust.strOrt = "MILANO";
                    return aCust;
                }
                else if (strTourSender == "SOLBETIX" && strTourPosAnspech1 == "SOLBETIX" && strTourLand == "I")
                {
                    // In this domestic case all four fields are explicitly set to empty strings
                    // instead of a fixed address.
                    aCust.strName1 = "";
                    aCust.strStrasse = "";
                    aCust.strPLZ = "";
                    aCust.strOrt = "";
                    return aCust;
                }
                else if (strTourSender == "SOLBETIX" && strTourPosAnspech1 == "A" && strTourLand == "A")
                {
                    // This combination yields the same Austrian address as the CZ/A/A branch
                    // further down.
                    aCust.strName1 = "SOLBETIX AUSTRIA GMBH";
                    aCust.strStrasse = "BEISPIELSTRASSE 1";
                    aCust.strPLZ = "00512";
                    aCust.strOrt = "ST.PANTALEON-AUSTRIA";
                    return aCust;
                }
                else if (strTourSender == "SOLBETIX" && strTourPosAnspech1 == "HR" && strTourLand == "HR")
                {
                    // The HR and SLO combinations share the buyer name but differ in street,
                    // postcode and city.
                    aCust.strName1 = "DRAVOLIA PLINI D.O.O.";
                    aCust.strStrasse = "Primjer ulica, 1";
                    aCust.strPLZ = "51222";
                    aCust.strOrt = "BAKAR RIJEKA";
                    return aCust;
                }
                else if (strTourSender == "SOLBETIX" && strTourPosAnspech1 == "SLO" && strTourLand == "SLO")
                {
                    aCust.strName1 = "DRAVOLIA PLINI D.O.O.";
                    aCust.strStrasse = "Primer cesta, 1";
                    aCust.strPLZ = "06000";
                    aCust.strOrt = "KOPER SLO";
                    return aCust;
                }
                else if (strTourSender == "CZ" && strTourPosAnspech1 == "CZ" && strTourLand == "CZ")
                {
                    // Domestic CZ stop of a CZ sender: the fields are cleared in the same way as
                    // the SOLBETIX/I case.
                    aCust.strName1 = "";
                    aCust.strStrasse = "";
                    aCust.strPLZ = "";
                    aCust.strOrt = "";
                    return aCust;
                }
                else if (strTourSender == "CZ" && strTourPosAnspech1 == "HU" && strTourLand == "H")
                {
                    // The same Hungarian address is produced for CZ and RO senders when the
                    // contact is "HU"/"H" and the country is "H".
                    aCust.strName1 = "SOLBETIX Hungary Kft.";
                    aCust.strStrasse = "Minta u. 1.";
                    aCust.strPLZ = "3527";
                    aCust.strOrt = "Miskolc";
                    return aCust;
                }
                else if (strTourSender == "CZ" && strTourPosAnspech1 == "PL" && strTourLand == "PL")
                {
                    aCust.strName1 = "SOLBETIX POLAND SP.ZO.O.";
                    aCust.strStrasse = "Przykladowa 1";
                    aCust.strPLZ = "41-700";
                    aCust.strOrt = "RUDA SLASKA";
                    return aCust;
                }
                else if (strTourSender == "CZ" && strTourPosAnspech1 == "SK" && strTourLand == "SK")
                {
                    aCust.strName1 = "SOLBETIX Slovakia spol. s r.o.";
                    aCust.strStrasse = "Priklad 1";
                    aCust.strPLZ = "831 04";
                    aCust.strOrt = "BRATISLAVA";
                    return aCust;
                }
                else if (strTourSender == "CZ" && strTourPosAnspech1 == "A" && strTourLand == "A")
                {
                    aCust.strName1 = "SOLBETIX AUSTRIA GMBH";
                    aCust.strStrasse = "BEISPIELSTRASSE 1";
                    aCust.strPLZ = "00512";
                    aCust.strOrt = "ST.PANTALEON-AUSTRIA";
                    return aCust;
                }
                else if (strTourSender == "CZ" && strTourPosAnspech1 == "SOLBETIX" && strTourLand == "A")
                {
                    // This branch does not return; control falls through to the final return, so
                    // the caller gets the same filled object.
                    aCust.strName1 = "SOLBETIX S.P.A";
                    aCust.strStrasse = "Via Esempio 2";
                    aCust.strPLZ = "24126";
                    aCust.strOrt = "Bergamo (BG)";
                }
                else if (strTourSender == "HU" && strTourPosAnspech1 == "CZ" && strTourLand == "CZ")
                {
                    aCust.strName1 = "SOLBETIX Czech spol. s r.o.";
                    aCust.strStrasse = "Priklad 2";
                    aCust.strPLZ = "155 00";
                    aCust.strOrt = "Praha 5 - Stodulky";
                    return aCust;
                }
                else if (strTourSender == "HU" && strTourPosAnspech1 == "HU" && strTourLand == "H")
                {
                    // Domestic Hungarian case; note the contact is "HU" while the country code is
                    // "H".
                    aCust.strName1 = "";
                    aCust.strStrasse = "";
                    aCust.strPLZ = "";
                    aCust.strOrt = "";
                    return aCust;
                }
                else if (strTourSender == "HU" && strTourPosAnspech1 == "PL" && strTourLand == "PL")
                {
                    aCust.strName1 = "SOLBETIX POLAND SP.ZO.O.";
                    aCust.strStrasse = "Przykladowa 1";
                    aCust.strPLZ = "41-700";
                    aCust.strOrt = "RUDA SLASKA";
                    return aCust;
                }
                else if (strTourSender == "HU" && strTourPosAnspech1 == "RO" && strTourLand == "RO")
                {
                    aCust.strName1 = "SOLBETIX ROMANIA SRL";
                    aCust.strStrasse = "Strada Exemplu 1, sector 1";
                    aCust.strPLZ = "062395";
                    aCust.strOrt = "Bucuresti";
                    return aCust;
                }
                else if (strTourSender == "RO" && strTourPosAnspech1 == "RO" && strTourLand == "RO")
                {
                    // Domestic Romanian case: the fields are cleared.
                    aCust.strName1 = "";
                    aCust.strStrasse = "";
                    aCust.strPLZ = "";
                    aCust.strOrt = "";
                    return aCust;
                }
                else if (strTourSender == "RO" && strTourPosAnspech1 == "BG" && strTourLand == "BG")
                {
                    aCust.strName1 = "SOLBETIX Bulgaria EOOD";
                    aCust.strStrasse = "1, Primer str.";
                    aCust.strPLZ = "1528";
                    aCust.strOrt = "SOFIA";
                    return aCust;
                }
                else if (strTourSender == "RO" && strTourPosAnspech1 == "HU" && strTourLand == "H")
                {
                    aCust.strName1 = "SOLBETIX Hungary Kft.";
                    aCust.strStrasse = "Minta u. 1.";
                    aCust.strPLZ = "3527";
                    aCust.strOrt = "Miskolc";
                    return aCust;
                }
            }
            else
            {
                // Reduced rule set used when the INI value is not "9"; only the sender's first
                // character and the contact name matter here.
                string strTourSender = "";

                strTourSender = GetTourSender(strTourID);
                if (string.IsNullOrEmpty(strTourSender) == false)
                {
                    // For example, a sender "NORD" becomes "N". A null or empty sender is left
                    // unchanged, so Substring is never called on it.
                    strTourSender = strTourSender.Substring(0, 1);
                }

                using (CDbCursorSql dbC = new CDbCursorSql())
                {
                // This is the same stop lookup as in the "9" branch.
                string strSQL = string.Format("SELECT TOURPOS_ANSPRECH1, TOURPOS_LAND FROM Tourstation WHERE TOURPOS_ID = '{0}'", (strTourPosID ?? "").Replace("'", "''"));
                dbC.Open(strSQL);

                if (dbC.MoveFirst())
                {
                    strKennzKunde = dbC.GetString("TOURPOS_ANSPRECH1");
                    // Normalised like the "9" branch, so the contact comparisons below ignore case
                    // and leading blanks.
                    strKennzKunde = strKennzKunde.TrimStart().ToUpper();
                    String strTourPosLand = dbC.GetString("TOURPOS_LAND").TrimStart().ToUpper();
                }
                }

                // Only senders starting with "N" get an address; for any other sender the object
                // comes back unfilled, but strKennzKunde is still set.
                if (strTourSender == "N")
                {
                    // Matches are exact, so "SYTEREN GASES IND SUD" reaches only its own branch
                    // and not the shorter "SYTEREN GASES IND" one.
                    if (strKennzKunde == "SYTEREN GASES IND")
                    {
                        aCust.strName1 = "SYTEREN GASES INDUSTRIAL S.R.L.";
                        aCust.strStrasse = "Via Esempio 1";
                        aCust.strPLZ = "20159";
                        aCust.strOrt = "Milano (MI)";
                    }
                    else if (strKennzKunde == "SYTEREN GASES PHARMA")
                    {
                        aCust.strName1 = "SYTEREN GASES PHARMA S.R.L.";
                        aCust.strStrasse = "Via Esempio 1";
                        aCust.strPLZ = "20159";
                        aCust.strOrt = "Milano (MI)";
                    }
                    else if (strKennzKunde == "SOLBETIX")
                    {
                        aCust.strName1 = "SOLBETIX S.P.A";
                        aCust.strStrasse = "Via Esempio 2";
                        aCust.strPLZ = "24126";
                        aCust.strOrt = "Bergamo (BG)";
                    }
                    else if (strKennzKunde == "SYTEREN GASES IND SUD")
                    {
                        aCust.strName1 = "SYTEREN GASES INDUSTRIAL SUD S.R.L.";
                        aCust.strStrasse = "Via Esempio 1";
                        aCust.strPLZ = "20159";
                        aCust.strOrt = "Milano (MI)";
                    }
                }
             }

            // Reached by non-matching triples, by the CZ/SOLBETIX/A case and by every path of the
            // reduced rule set.
            return aCust;
        }

        /// <summary>
        /// Writes the billing-customer address into the caller's aDBKundenDaten instead of
        /// returning one. Only the four address fields are touched. If the INI value is not "9" or
        /// no triple matches, the object stays exactly as the caller passed it.
        /// </summary>
        public static void GetRechKdAdresse(string strTourID, string strTourPosID, DB_KUNDEN_DATEN aDBKundenDaten)
        {
            if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Gas-/Gefahr- u. Kühltransport", "GasRueckerfassen", 2, 0, "0") == "9")
            {
                string strTourSender = "";

                string strTourPosAnspech1 = "";
                string strTourLand = "";

                // This is the full sender name, compared without any trimming or case change.
                strTourSender = GetTourSender(strTourID);

                using (CDbCursorSql dbC = new CDbCursorSql())
                {
                    // The same escaped stop lookup as in GetBuyerAdresse; when no row is found,
                    // contact and country stay empty and no fixed combination can match.
                    string strSQL = string.Format("SELECT TOURPOS_ANSPRECH1, TOURPOS_LAND FROM Tourstation WHERE TOURPOS_ID = '{0}'", (strTourPosID ?? "").Replace("'", "''"));
                    dbC.Open(strSQL);

                    if (dbC.MoveFirst())
                    {
                        strTourPosAnspech1 = dbC.GetString("TOURPOS_ANSPRECH1");
                        strTourLand = dbC.GetString("TOURPOS_LAND");
                        // Leading blanks are removed and the text is upper-cased before the
                        // comparisons, mirroring GetBuyerAdresse.
                        strTourPosAnspech1 = strTourPosAnspech1.TrimStart().ToUpper();
                        strTourLand = strTourLand.TrimStart().ToUpper();
                    }
                }
                // Adress data in depency on send country, buyer country, buyer name
                // Default SYLATRO Adresse

                DB_KUNDEN_DATEN aCust = DB_KUNDEN_DATEN.GetKundenDaten(strTourID, strTourPosID);

                // An empty fallback object lets the domestic copies below run without a null
                // check; they then copy its initial field values.
                if (aCust == null)
                {
                    aCust = new DB_KUNDEN_DATEN();
                }

                // These checks are separate ifs rather than else-if, but no two share the same
                // sender/contact/country triple, so at most one of them writes to aDBKundenDaten.
                if (strTourSender == "SOLBETIX" && strTourPosAnspech1 == "SYLATRO GAS" && strTourLand == "I")
                {
                    aDBKundenDaten.strName1 = "SYLATRO GAS SRL";
                    aDBKundenDaten.strStrasse = "Via Esempio 1";
                    aDBKundenDaten.strPLZ = "20159";
                    aDBKundenDaten.strOrt = "MILANO";
                }


                // For the domestic combinations (SOLBETIX/I, CZ/CZ, HU/H, RO/RO), the stored
                // customer address for this stop is used instead of a fixed one.
                if (strTourSender == "SOLBETIX" && strTourPosAnspech1 == "SOLBETIX" && strTourLand == "I")
                {
                    aDBKundenDaten.strName1 = aCust.strName1;
                    aDBKundenDaten.strStrasse = aCust.strStrasse;
                    aDBKundenDaten.strPLZ = aCust.strPLZ;
                    aDBKundenDaten.strOrt = aCust.strOrt;
                }


                // The Austrian address is identical to the one used for the CZ sender with contact
                // and country "A".
                if (strTourSender == "SOLBETIX" && strTourPosAnspech1 == "A" && strTourLand == "A")
                {
                    aDBKundenDaten.strName1 = "SOLBETIX AUSTRIA GMBH";
                    aDBKundenDaten.strStrasse = "BEISPIELSTRASSE 1";
                    aDBKundenDaten.strPLZ = "00512";
                    aDBKundenDaten.strOrt = "ST.PANTALEON-AUSTRIA";
                }

                // Croatian stop of a SOLBETIX sender; contact and country must both be "HR".
                if (strTourSender == "SOLBETIX" && strTourPosAnspech1 == "HR" && strTourLand == "HR")
                {
                    aDBKundenDaten.strName1 = "DRAVOLIA PLINI D.O.O.";
                    aDBKundenDaten.strStrasse = "Primjer ulica, 1";
                    aDBKundenDaten.strPLZ = "51222";
                    aDBKundenDaten.strOrt = "BAKAR RIJEKA";
                }

                if (strTourSender == "SOLBETIX" && strTourPosAnspech1 == "SLO" && strTourLand == "SLO")
                {
                    aDBKundenDaten.strName1 = "DRAVOLIA PLINI D.O.O.";
                    aDBKundenDaten.strStrasse = "Primer cesta, 1";
                    aDBKundenDaten.strPLZ = "06000";
                    aDBKundenDaten.strOrt = "KOPER SLO";
                }

                // Domestic CZ case: the stored customer data of this stop is copied field by
                // field.
                if (strTourSender == "CZ" && strTourPosAnspech1 == "CZ" && strTourLand == "CZ")
                {
                    aDBKundenDaten.strName1 = aCust.strName1;
                    aDBKundenDaten.strStrasse = aCust.strStrasse;
                    aDBKundenDaten.strPLZ = aCust.strPLZ;
                    aDBKundenDaten.strOrt = aCust.strOrt;
                }

                // The contact code is "HU" but the country must be the one-letter "H".
                if (strTourSender == "CZ" && strTourPosAnspech1 == "HU" && strTourLand == "H")
                {
                    aDBKundenDaten.strName1 = "SOLBETIX Hungary Kft.";
                    aDBKundenDaten.strStrasse = "Minta u. 1.";
                    aDBKundenDaten.strPLZ = "3527";
                    aDBKundenDaten.strOrt = "Miskolc";
                }

                if (strTourSender == "CZ" && strTourPosAnspech1 == "PL" && strTourLand == "PL")
                {
                    aDBKundenDaten.strName1 = "SOLBETIX POLAND SP.ZO.O.";
                    aDBKundenDaten.strStrasse = "Przykladowa 1";
                    aDBKundenDaten.strPLZ = "41-700";
                    aDBKundenDaten.strOrt = "RUDA SLASKA";
                }

                if (strTourSender == "CZ" && strTourPosAnspech1 == "SK" && strTourLand == "SK")
                {
                    aDBKundenDaten.strName1 = "SOLBETIX Slovakia spol. s r.o.";
                    aDBKundenDaten.strStrasse = "Priklad 1";
                    aDBKundenDaten.strPLZ = "831 04";
                    aDBKundenDaten.strOrt = "BRATISLAVA";
                }

                if (strTourSender == "CZ" && strTourPosAnspech1 == "A" && strTourLand == "A")
                {
                    aDBKundenDaten.strName1 = "SOLBETIX AUSTRIA GMBH";
                    aDBKundenDaten.strStrasse = "BEISPIELSTRASSE 1";
                    aDBKundenDaten.strPLZ = "00512";
                    aDBKundenDaten.strOrt = "ST.PANTALEON-AUSTRIA";
                }

                // A HU sender delivering to a CZ stop gets the fixed Czech address.
                if (strTourSender == "HU" && strTourPosAnspech1 == "CZ" && strTourLand == "CZ")
                {
                    aDBKundenDaten.strName1 = "SOLBETIX Czech spol. s r.o.";
                    aDBKundenDaten.strStrasse = "Priklad 2";
                    aDBKundenDaten.strPLZ = "155 00";
                    aDBKundenDaten.strOrt = "Praha 5 - Stodulky";
                }

                // Domestic Hungarian case, copied from the stored customer data.
                if (strTourSender == "HU" && strTourPosAnspech1 == "HU" && strTourLand == "H")
                {
                    aDBKundenDaten.strName1 = aCust.strName1;
                    aDBKundenDaten.strStrasse = aCust.strStrasse;
                    aDBKundenDaten.strPLZ = aCust.strPLZ;
                    aDBKundenDaten.strOrt = aCust.strOrt;
                }

                // The Polish address is the same one the CZ sender uses for "PL".
                if (strTourSender == "HU" && strTourPosAnspech1 == "PL" && strTourLand == "PL")
                {
                    aDBKundenDaten.strName1 = "SOLBETIX POLAND SP.ZO.O.";
                    aDBKundenDaten.strStrasse = "Przykladowa 1";
                    aDBKundenDaten.strPLZ = "41-700";
                    aDBKundenDaten.strOrt = "RUDA SLASKA";
                }

                if (strTourSender == "HU" && strTourPosAnspech1 == "RO" && strTourLand == "RO")
                {
                    aDBKundenDaten.strName1 = "SOLBETIX ROMANIA SRL";
                    aDBKundenDaten.strStrasse = "Strada Exemplu 1, sector 1";
                    aDBKundenDaten.strPLZ = "062395";
                    aDBKundenDaten.strOrt = "Bucuresti";
                }

                // Domestic Romanian case, copied from the stored customer data.
                if (strTourSender == "RO" && strTourPosAnspech1 == "RO" && strTourLand == "RO")
                {
                    aDBKundenDaten.strName1 = aCust.strName1;
                    aDBKundenDaten.strStrasse = aCust.strStrasse;
                    aDBKundenDaten.strPLZ = aCust.strPLZ;
                    aDBKundenDaten.strOrt = aCust.strOrt;
                }

                // A Bulgarian stop of an RO sender; contact and country must both be "BG".
                if (strTourSender == "RO" && strTourPosAnspech1 == "BG" && strTourLand == "BG")
                {
                    aDBKundenDaten.strName1 = "SOLBETIX Bulgaria EOOD";
                    aDBKundenDaten.strStrasse = "1, Primer str.";
                    aDBKundenDaten.strPLZ = "1528";
                    aDBKundenDaten.strOrt = "SOFIA";
                }


                if (strTourSender == "RO" && strTourPosAnspech1 == "HU" && strTourLand == "H")	//V16.48 neu int.
                {
                    aDBKundenDaten.strName1 = "SOLBETIX Hungary Kft.";
                    aDBKundenDaten.strStrasse = "Minta u. 1.";
                    aDBKundenDaten.strPLZ = "3527";
                    aDBKundenDaten.strOrt = "Miskolc";
                }
            }
        }

        // CausaleText für INT Debitore oder Kreditore
        public static string GetCausale(string strTourID, string strLand, string strKdNr, string strKennzKunde)
        {
            // The result stays empty only when the customer number is missing, because every later
            // branch assigns a text.
            string strCausale = "";

            if (string.IsNullOrEmpty(strKdNr))
            {
                return strCausale;
            }

            // The country is trimmed at the end and upper-cased, so " ro" keeps its leading blank
            // and matches no code, while "ro " becomes "RO".
            strLand = strLand.TrimEnd().ToUpper();

            // Abteilung 1. und 2. Stelle
            string strPos01 = 0 < strKdNr.IndexOf('#') ? strKdNr.Substring(0, strKdNr.IndexOf('#')) : strKdNr;
            // The department part is whatever comes before the first '#'. For example, "FI12 #7"
            // gives "FI12 " and then "FI12". A '#' in position 0 is not treated as a separator,
            // because the test is 0 < IndexOf.
            strPos01 = strPos01.TrimEnd();
            // Gives "DT" when the part starts with "FI" in any case or is exactly four characters
            // long, and "CT" otherwise. For example, "fi99999" gives DT, "AB12" gives DT by
            // length, and "AB123" gives CT. Substring(0, 2) needs at least two characters.
            string strAbt = string.Equals(strPos01.Substring(0, 2).ToUpper(), "FI") || strPos01.Length == 4 ? "DT" : "CT";

            // These countries get a reason text in their own language, and both "RO"/"ROU" and
            // "HU"/"H" spellings are accepted. strAbt is not consulted on this path.
            if (strLand == "RO" || strLand == "ROU" || strLand == "CZ" || strLand == "HU" || strLand == "H" || strLand == "PL" || strLand == "SK" || strLand == "A" || strLand == "BG")
            {
                string strTourSender = GetTourSender(strTourID);
                // The sender is normalised the same way as the country so the two can be compared
                // directly.
                strTourSender = strTourSender.TrimEnd().ToUpper();

                // Requires an "RC" prefix and an exact equality of sender and country code. Sender
                // "CZ" with country "cz " and KdNr "rc01#x" gives "Transfer". Sender "HU" with
                // country "H" is not equal and gets "Eladás".
                if (strPos01.Substring(0, 2).ToUpper() == "RC" && strTourSender == strLand)
                {
                    strCausale = "Transfer";
                }
                else if (strLand == "RO")
                {
                    // Without the transfer condition, each country gets its own sale word, and
                    // "ROU" maps to the same text as "RO".
                    strCausale = "Vanzare";
                }
                else if (strLand == "ROU")
                {
                    strCausale = "Vanzare";
                }
                else if (strLand == "CZ")
                {
                    strCausale = "Prodej";
                }
			    else if (strLand == "HU")
                {
                    strCausale = "Eladás";
                }
                else if (strLand == "H")
                {
                    strCausale = "Eladás";
                }
                else if (strLand == "PL")
                {
                    strCausale = "Sprzedarz";
                }
                else if (strLand == "SK")
                {
                    strCausale = "Predaj";
                }
                else if (strLand == "A")
                {
                    strCausale = "Verkauf";
                }
                else if (strLand == "BG")
                {
                    // Bulgaria receives the same text as Romania.
                    strCausale = "Vanzare";
                }
            }
            else
            {
                // All other countries, for example "I", "SLO" or "HR", get a transfer text only
                // for DT departments whose contact is neither SYLATRO name. The comparison is
                // exact, so strKennzKunde must already be upper-cased, as GetBuyerAdresse returns
                // it.
                if (String.Equals(strAbt, "DT") && strKennzKunde != "SYLATRO GAS" && strKennzKunde != "SYLATRO PHARMA")	//V16.34 SYLATRO dberücksichtigen
                {
                    if (strLand == "SLO")
                    {
                        // Slovenian transfer text.
                        strCausale = "PRENOS";
                    }
                    else if (strLand == "HR")
                    {
                        // Croatian transfer text.
                        strCausale = "PRIJENOS";
                    }
                    else
                    {
                        // Every other country on the transfer path, including an empty country,
                        // gets the Italian text.
                        strCausale = "TRASFERIMENTO";
                    }
                }
                else
                {
                    // CT departments and the two SYLATRO contacts end up here and get a sale text:
                    // SLO and HR share one word, and every other country gets the Italian one.
                    if (strLand == "SLO" || strLand == "HR")
                    {
                        strCausale = "PRODAJA";
                    }
                    else
                    {
                        strCausale = "VENDITA";
                    }
                }
            }

            // Holds one of the texts above, or the empty string when strKdNr was missing.
            return strCausale;
        }
    }
}
