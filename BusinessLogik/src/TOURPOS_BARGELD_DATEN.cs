/*
 * Computes the cash amounts for one tour position: orders, deposit, empties, returns and return
 * deposit, each as a net total, while every line also goes into a shared VAT table.
 * GetTourPos_Betraege creates an instance and runs the five private calculators in a fixed order.
 * Each calculator gets the same net accumulator and the instance's VAT table, so their
 * contributions collect in one place. The deposit, empties and both returns calculators also store
 * their totals in CTourBewegungsDaten for the current tour. The instance then offers the sum, a
 * gross total and formatted strings. Static helpers convert between net and gross, compute a
 * standalone gross amount from shipping units, read the cash on hand across the tour and write an
 * optional semicolon-separated debug trace.
 */
using System;
using System.Collections;
using System.Data;

using WkBase;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Instances are normally built by GetTourPos_Betraege. The amount fields are public and can be
    /// overwritten, and Summe reads all six, so each must hold a value before Summe or a Formatted
    /// property uses it.
    /// </summary>
    public class TOURPOS_BARGELD_DATEN
    {
        /// <summary>
        /// These six amounts are the parts Summe adds, and GetTourPos_Betraege fills the first five
        /// from its calculators. Orders come out positive. Returns, return deposit and empties are
        /// built from negated prices, so they lower the total.
        /// </summary>
        public WkCurrency dBetrag_Auftraege;
        public WkCurrency dBetrag_Pfand;
        public WkCurrency dBetrag_Retoure;
        public WkCurrency dBetrag_RetourePfand;
        public WkCurrency dBetrag_Leergut;
        /// <summary>
        /// GetTourPos_Betraege sets this to -0.0, and nothing here adds to it.
        /// </summary>
        public WkCurrency dBetrag_Gutschrift;

        /// <summary>
        /// VAT amounts per key, filled through WkCurrencyTable.Calculate while the calculators run
        /// and read back through MwstKeys and Get.
        /// </summary>
        private WkCurrencyTable mAaMwstBetraege;

        /// <summary>
        /// A static multiplier used by both FormatCurrency overloads and therefore by every
        /// Formatted property. It is shared by all instances and defaults to 1, so 12.5 formats as
        /// 12.50, with the decimal separator taken from the current culture.
        /// </summary>
        public static double dFactor = 1;

        // zum Debuggen, Report nach Datei schreiben
        private static readonly bool DoLog = false;
        /// <summary>
        /// Column separator for the rows written by the detailed Log overload.
        /// </summary>
        private static readonly string Delim = "" + ';';
        private static readonly string Format = "{0:0.0000}";
        /// <summary>
        /// Stays null until the first enabled Log call builds the path. It is never reset, so one
        /// trace file serves the rest of the process.
        /// </summary>
        private static string aStrLogPath = null;
        /// <summary>
        /// Kept open for the process lifetime. Log flushes it after each write instead of closing
        /// it.
        /// </summary>
        private static System.IO.StreamWriter aSw;

        /// <summary>
        /// Running total of dBrutto minus dNetto across the detailed rows of the current section.
        /// Callers pass the return value of WkCurrencyTable.Calculate as dBrutto.
        /// </summary>
        private static double dSectionSum = 0;

        /// <summary>
        /// Formats with four decimals in the current culture and then turns a comma into a point,
        /// so the trace uses a point either way. Under a decimal-comma culture, 1.5 becomes 1,5000
        /// and then 1.5000. The pattern has no grouping, so the only comma is the decimal one.
        /// </summary>
        private static string DoFormat(double d)
        {
            return string.Format(Format, d).Replace(',', '.');
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside the quoted literals of the SQL
        /// strings built below, so a'b becomes a''b. Null stays null, and string.Format writes it
        /// as empty.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Writes one trace row as article;rate;brutto;netto;sum;difference;running
        /// difference;comment, with each number at four decimals. It does nothing while DoLog is
        /// false. A null article becomes empty so the row keeps all its columns, and passing false
        /// below keeps the section's running difference accumulating.
        /// </summary>
        public static void Log(string strArtikel, double dSteuersatz, double dNetto, double dBrutto, double dSumme, string strComment)
        {
            if (false == DoLog) return;
            if (strArtikel == null) strArtikel = string.Empty;
            // Updated before the row is written, so the row's running difference already includes
            // itself.
            dSectionSum += dBrutto - dNetto;
            Log(strArtikel + Delim + DoFormat(dSteuersatz) + Delim + DoFormat(dBrutto) + Delim + DoFormat(dNetto) + Delim + DoFormat(dSumme) + Delim + DoFormat(dBrutto - dNetto) + Delim + DoFormat(dSectionSum) + Delim + strComment, false);
        }

        /// <summary>
        /// Starts a new section: it resets the running difference and writes the text between blank
        /// lines. The calculators use it as their header.
        /// </summary>
        public static void Log(string contens) { Log(contens, true); }

        /// <summary>
        /// Does nothing while DoLog is false. On the first enabled call it builds the file name
        /// from the log directory and the current time, opens the file for appending and writes a
        /// timestamp line. Later calls reuse that writer.
        /// </summary>
        public static void Log(string contens, bool newSection)
        {
            if (false == DoLog) return;

            if (newSection) dSectionSum = 0;

            if (aStrLogPath == null)
            {
                aStrLogPath = JalreRio.WkEnvironment.Instance.GetLogDir()+"BG_" + System.DateTime.Now.ToString("yyyyMMddHHmmss")+".txt";
                aSw = System.IO.File.AppendText(aStrLogPath);
                aSw.WriteLine("" + System.DateTime.Now + "\r\n");
            }
            if (newSection)
                aSw.WriteLine("\r\n" + contens + "\r\n");
            else
                aSw.WriteLine("" + contens + "\r\n");
            // Flushing after every line keeps the file up to date even though the writer is never
            // closed.
            aSw.Flush();
        }


        /// <summary>
        /// GetBruttoSumme and GetMwstSumme walk these keys and fetch each amount through Get.
        /// </summary>
        public System.Collections.ICollection MwstKeys
        {
            get { return mAaMwstBetraege.Keys; }
        }

        public WkCurrency GetBruttoSumme()
        {
            Log("GetBruttoSumme");

            var dBruttoBetrag = Summe.ToDoubleRoundCent();
            Log("dBruttoBetrag=" + dBruttoBetrag, false);
            if (false == WkCurrencyTable.BruttoKontext)
            {
                double dMwstBetrag;
                foreach (string key in MwstKeys)
                {
                    dMwstBetrag = Get(key).ToDoubleRoundCent();
                    dBruttoBetrag += dMwstBetrag;
                    Log(key + "=" + dMwstBetrag, false);
                }
            }
            Log("Summe=" + dBruttoBetrag, false);

            // For cash-paying customers the result also goes to the cash-payer log with two
            // decimals.
            if (CAufgaben.m_IstBarzahler)
            {
                TourenUtils.WriteBarzahlerLog("<<<<<<<>>>>>> " + this.GetType().Name + ".GetBruttoSumme: " + dBruttoBetrag.ToString("#0.00"));
            }

            return WkCurrency.Create(dBruttoBetrag);
        }

        public WkCurrency GetMwstSumme()
        {
            double dMwstBetrag = 0;

            foreach (string key in MwstKeys)
            {
                dMwstBetrag += Get(key).ToDoubleRoundCent();
            }
            return WkCurrency.Create(dMwstBetrag);
        }



        /// <summary>
        /// Looks up one VAT entry, normally with a key taken from MwstKeys. What happens for an
        /// unknown key is up to WkCurrencyTable.Get.
        /// </summary>
        public WkCurrency Get(string key)
        {
            return mAaMwstBetraege.Get(key);
        }




        /// <summary>
        /// Rounds each of the six amounts with WkCurrency.Round before adding, so every part counts
        /// at its rounded value. Round is called on each field, so none of them may be null.
        /// </summary>
        public WkCurrency Summe
        {
            get { return dBetrag_Auftraege.Round() + dBetrag_Retoure.Round() + dBetrag_Leergut.Round() + dBetrag_Gutschrift.Round() + dBetrag_Pfand.Round() + dBetrag_RetourePfand.Round(); }
        }

        /// <summary>
        /// This property and the ones below format through FormatCurrency, so dFactor and the
        /// current culture apply to each.
        /// </summary>
        public string SummeFormatted
        {
            get { return FormatCurrency(Summe); }
        }

        public string AuftraegeFormatted
        {
            get { return FormatCurrency(dBetrag_Auftraege); }
        }

        public string RetoureFormatted
        {
            get { return FormatCurrency(dBetrag_Retoure); }
        }

        public string LeergutFormatted
        {
            get { return FormatCurrency(dBetrag_Leergut); }
        }

        public string PfandFormatted
        {
            get { return FormatCurrency(dBetrag_Pfand); }
        }

        public string RetourePfandFormatted
        {
            get { return FormatCurrency(dBetrag_RetourePfand); }
        }

        public string GutschriftFormatted
        {
            get { return FormatCurrency(dBetrag_Gutschrift); }
        }

        /// <summary>
        /// Formats one VAT entry with two decimals, but returns an empty string when the rounded
        /// value is exactly zero, so a rate with nothing due shows as a blank field. Unlike
        /// FormatCurrency, it does not apply dFactor.
        /// </summary>
        public string GetFormattedRoundCent(string key)
        {
            double value = this.Get(key).ToDoubleRoundCent();
            if (0 == value)
            {
                return "";
            }
            else
            {
                return string.Format(@"{0:0.00}", value);
            }
        }

        /// <summary>
        /// Starts orders, returns, return deposit, empties and credit at zero and creates an empty
        /// VAT table for the calculators to fill.
        /// </summary>
        public TOURPOS_BARGELD_DATEN()
        {
            dBetrag_Auftraege = WkCurrency.Create(0);
            dBetrag_Retoure = WkCurrency.Create(0);
            dBetrag_RetourePfand = WkCurrency.Create(0);
            dBetrag_Leergut = WkCurrency.Create(0);
            dBetrag_Gutschrift = WkCurrency.Create(0);
            mAaMwstBetraege = new WkCurrencyTable(false);
        }

        /// <summary>
        /// A null or empty ID returns the freshly constructed instance without running any query.
        /// Otherwise the five calculators run in this order, all sharing aNettoBetrag and the
        /// result's VAT table, so Calculate collects every line into the same entries. aNettoBetrag
        /// also carries the Einzelrundung flag, which each calculator checks to decide whether to
        /// round per line. The two returns calculators use aRetouren only when its TourPosID
        /// matches strTourPosID.
        /// </summary>
        public static TOURPOS_BARGELD_DATEN GetTourPos_Betraege(string strTourPosID, AUFTRAG_MENGEN_AENDERUNG aRetouren)
        {
            TOURPOS_BARGELD_DATEN aResult = new TOURPOS_BARGELD_DATEN();
            // A single local accumulator shared by all five calculators. The instance keeps only
            // the VAT table and the returned totals.
            WkCurrency aNettoBetrag = WkCurrency.Create(0);
            if (string.IsNullOrEmpty(strTourPosID)) return aResult;

            aResult.dBetrag_Auftraege = WkCurrency.Create(GetTourPos_BetragAuftraege(strTourPosID, aNettoBetrag, aResult.mAaMwstBetraege));
            aResult.dBetrag_Pfand = WkCurrency.Create(GetTourPos_BetragPfand(strTourPosID, aNettoBetrag, aResult.mAaMwstBetraege));
            aResult.dBetrag_Leergut = WkCurrency.Create(GetTourPos_BetragLeergut(strTourPosID, aNettoBetrag, aResult.mAaMwstBetraege));
            aResult.dBetrag_Retoure = WkCurrency.Create(GetTourPos_BetragRetouren(aRetouren, strTourPosID, aNettoBetrag, aResult.mAaMwstBetraege));
            aResult.dBetrag_RetourePfand = WkCurrency.Create(GetTourPos_BetragRetourenPfand(aRetouren, strTourPosID, aNettoBetrag, aResult.mAaMwstBetraege));
            aResult.dBetrag_Gutschrift = WkCurrency.Create(-0.0);
            return aResult;
        }

        // Hilfsfunktion für die Formatierung eines Betrages (Runden)
        public static string FormatCurrency(double betrag)
        {
            return string.Format("{0:0.00}", betrag * dFactor);
        }

        /// <summary>
        /// Same as the double overload, except that the multiplication happens on WkCurrency before
        /// converting to double.
        /// </summary>
        public static string FormatCurrency(WkCurrency betrag)
        {
            return string.Format("{0:0.00}", (betrag * dFactor).ToDouble());
        }

        // Hilfsfunktion für die Umrechnung eines Netto-Betrages in Brutto-Betrag (incl. USt)
        public static double BruttoVonNetto(double dNettoBetrag, double dSteuersatz)
        {
            return dNettoBetrag * (dSteuersatz / 100 + 1);
        }

        // Hilfsfunktion für die Umrechnung eines Brutto-Betrages in Netto-Betrag (ohne USt)
        public static double NettoVonBrutto(double dBruttoBetrag, double dSteuersatz)
        {
            return dBruttoBetrag / (dSteuersatz / 100 + 1);
        }

        // Berechnung des Brutto-Betrages auf Basis der Mengen der Versandeinheiten
        public static double GetTourPos_BruttoBetrag(string strTourPosID)
        {
            Log("GetTourPos_BruttoBetrag");
            double dNettoBetrag = 0;
            double dSteuersatz;
            double dItemSum = 0;
            // Only the trace uses this running gross amount. The return value is built from dNetto
            // and the VAT table instead.
            double dBruttoBetrag = 0;
            double dMwstBetrag = 0;
            WkCurrency dNetto = WkCurrency.Create(0);
            WkCurrencyTable aMwstBetraege = new WkCurrencyTable(false);

            // Laden
            DataTable aTable = TourenUtils.GetPreisUst(strTourPosID, CBcSetup.Instance.m_strTourID);

            int i;
            foreach (DataRow aRow in aTable.Rows)
            {
                i = WkUtil.toInt(aRow["MENGE"]);
                // Rows with a zero or negative quantity add nothing, neither goods nor deposit.
                if (i > 0)
                {
                    // ConvertKGM turns the quantity into the unit the price refers to, based on
                    // the pack unit, and multiplying by VE_PREIS gives the line's net amount.
                    dNettoBetrag = WkUtil.ToDouble(aRow["VE_PREIS"]) * WkIsoMasseinheit.ConvertKGM(i, WkUtil.ToString(aRow["VE_GEBINDE_EINHEIT"]));
                    dSteuersatz = WkUtil.ToDouble(aRow["VE_UST"]);
                    // Records the line in the local VAT table. dNetto is passed on every call and
                    // read only at the end, so the net part of the result comes from what
                    // Calculate collects in it.
                    dMwstBetrag = aMwstBetraege.Calculate(dNetto, dNettoBetrag, dSteuersatz);
                    dBruttoBetrag += WkCurrency.Round(dMwstBetrag);
                    string strLeergutArtNr = WkUtil.ToString(aRow["VE_LEERGUT_VERKAUF"]);
                    // A non-empty VE_LEERGUT_VERKAUF means the row sells a deposit article along
                    // with the goods.
                    if (false == string.IsNullOrEmpty(strLeergutArtNr))
                    {
                        string leergutBasis = WkUtil.ToString(aRow["VE_LEERGUT_BASIS"]);
                        Log(WkUtil.ToString(aRow["VE_WAREN_BEZEICHNUNG"]), dSteuersatz, dNettoBetrag, dMwstBetrag, dBruttoBetrag, "("+ strLeergutArtNr+ "," + leergutBasis + ")");

                        int iGebAnz = WkUtil.toInt(aRow["VE_GEBINDE_ANZ"]);
                        int iPackAnz = WkUtil.toInt(aRow["VE_PACK_ANZ"]);
                        // If VE_GEBINDE_ANZ is positive, VE_LEERGUT_VERKAUF is priced by that
                        // count. If not, and VE_PACK_ANZ is positive and VE_LEERGUT_BASIS is set,
                        // the base article is priced by VE_PACK_ANZ. With neither, no deposit is
                        // added. For example, an article at 1.50 with VE_GEBINDE_ANZ 2 adds 3.00
                        // net.
                        if (iGebAnz > 0)
                        {
                            string cmd = string.Format("SELECT ARTIKEL_PREIS, ARTIKEL_UST, ARTIKEL_NAME_1 FROM Artikel WHERE ARTIKEL_ID = '{0}'", SqlText(strLeergutArtNr));
                            using (var c = new CDbCursorSql())
                            {
                                c.Open(cmd);
                                // An article missing from Artikel adds nothing, and for cash
                                // payers the log records it as 0 EUR.
                                if (c.MoveFirst())
                                {
                                    dNettoBetrag = c.GetDouble("ARTIKEL_PREIS") * iGebAnz;
                                    dSteuersatz = c.GetDouble("ARTIKEL_UST");
                                    dMwstBetrag = aMwstBetraege.Calculate(dNetto, dNettoBetrag, dSteuersatz);
                                    dBruttoBetrag += WkCurrency.Round(dMwstBetrag);
                                    Log(c.GetString("ARTIKEL_NAME_1"), dSteuersatz, dNettoBetrag, dMwstBetrag, dBruttoBetrag, (iGebAnz) + "*" + strLeergutArtNr);

                                    if (CAufgaben.m_IstBarzahler)
                                    {
                                        TourenUtils.WriteBarzahlerLog("Artikel: " + strLeergutArtNr + " gefunden " + dNettoBetrag);
                                    }
                                }
                                else
                                {
                                    if (CAufgaben.m_IstBarzahler)
                                    {
                                        TourenUtils.WriteBarzahlerLog("Artikel: " + strLeergutArtNr + " nicht gefunden -> 0 EUR");
                                    }
                                }
                            }
                        }
                        else if (iPackAnz > 0 && false == string.IsNullOrEmpty(leergutBasis))
                        {
                            string cmd = string.Format("SELECT ARTIKEL_PREIS, ARTIKEL_UST, ARTIKEL_NAME_1 FROM Artikel WHERE ARTIKEL_ID = '{0}'", SqlText(leergutBasis));
                            using (var c = new CDbCursorSql())
                            {
                                c.Open(cmd);
                                if (c.MoveFirst())
                                {
                                    dNettoBetrag = c.GetDouble("ARTIKEL_PREIS") * iPackAnz;
                                    // Price and tax rate come from the base article looked up
                                    // just above.
                                    dSteuersatz = c.GetDouble("ARTIKEL_UST");
                                    dMwstBetrag = aMwstBetraege.Calculate(dNetto, dNettoBetrag, dSteuersatz);
                                    dBruttoBetrag += WkCurrency.Round(dMwstBetrag);
                                    Log(c.GetString("ARTIKEL_NAME_1"), dSteuersatz, dNettoBetrag, dMwstBetrag, dBruttoBetrag, (iPackAnz) + "*" + leergutBasis);

                                    if (CAufgaben.m_IstBarzahler)
                                    {
                                        TourenUtils.WriteBarzahlerLog("ArtikelGebinde: " + leergutBasis + " gefunden " + dNettoBetrag);
                                    }
                                }
                                else
                                {
                                    if (CAufgaben.m_IstBarzahler)
                                    {
                                        TourenUtils.WriteBarzahlerLog("ArtikelGebinde: " + leergutBasis + " nicht gefunden -> 0 EUR");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Each VAT entry is rounded before summing, and the return rounds the sum once more.
            foreach (string strKey in aMwstBetraege.Keys)
            {
                dItemSum += aMwstBetraege.Get(strKey).ToDoubleRoundCent();
            }

            if (CAufgaben.m_IstBarzahler)
            {
                double temp = dNetto.ToDoubleRoundCent() + WkCurrency.Round(dItemSum);

                TourenUtils.WriteBarzahlerLog("<><><><><><><><> GetTourPos_BruttoBetrag.GetBruttoSumme: "
                    + dNetto.ToDoubleRoundCent().ToString() + "+" + WkCurrency.Round(dItemSum) + "=" + temp.ToString("#0.00"));
            }
            // The same expression as logged above. Net 20.00 with entries 1.40 and 3.80 returns
            // 25.20.
            return dNetto.ToDoubleRoundCent() + WkCurrency.Round(dItemSum);
        }

        //Berechnung des Pfandes auf Basis der Mengen der Versandeinheiten
        private static double GetTourPos_BetragPfand(string strTourPosID, WkCurrency aNettoBetrag, WkCurrencyTable aMwstBetraege)
        {
            double dPfandBetrag = 0;
            Log("GetTourPos_BetragPfand");

            double dNettoBetrag = 0;
            double dSummeUst = 0;
            double dSteuersatz;
            CBewegungsdatenContainer<CLeergutBewegungsdatenItem> aLeergutBewegungsdaten;

            if (strTourPosID == CBcSetup.Instance.m_strTourPosID)
            {
                aLeergutBewegungsdaten = CEntladen.GetPfandBewegungsdaten();
            }
            else
            {
                aLeergutBewegungsdaten = new CBewegungsdatenContainer<CLeergutBewegungsdatenItem>();
                CLeergutBewegungsdatenItem.Load(aLeergutBewegungsdaten, strTourPosID, true);
            }
            // Pfand Betrag ermitteln
            foreach (CLeergutBewegungsdatenItem aLeergutBewegungsdatenItem in aLeergutBewegungsdaten)
            {
                int iMenge = aLeergutBewegungsdatenItem.iPackAnz;
                if (iMenge!=0)
                {
                    dNettoBetrag = aLeergutBewegungsdatenItem.dPreis * iMenge;

                    // A zero price skips the line as well, so neither the total nor the VAT table
                    // sees it.
                    if (dNettoBetrag != 0)
                    {
                        dSteuersatz = aLeergutBewegungsdatenItem.dUSt;
                        dSummeUst = aMwstBetraege.Calculate(aNettoBetrag, dNettoBetrag, dSteuersatz);
                        // With Einzelrundung, each line is rounded with WkCurrency.Round before
                        // adding. Otherwise the raw products are summed and rounding happens only
                        // when Summe rounds the field.
                        if (aNettoBetrag.Einzelrundung)
                            dPfandBetrag += WkCurrency.Round(dNettoBetrag);
                        else
                            dPfandBetrag += dNettoBetrag;

                        Log(aLeergutBewegungsdatenItem.strArtikelName, dSteuersatz, dNettoBetrag, dSummeUst, dPfandBetrag, "");

                    }
                }
            }

            // Stored under the tour held in CBcSetup, whichever position was computed.
            CTourBewegungsDaten.Instance.SetPfand(CBcSetup.Instance.m_strTourID, strTourPosID, dPfandBetrag);
            return dPfandBetrag;
        }

        //Berechnung des Auftragsbetrages auf Basis der Mengen der Versandeinheiten
        private static double GetTourPos_BetragAuftraege(string strTourPosID, WkCurrency aNettoBetrag, WkCurrencyTable aMwstBetraege)
        {
            Log("GetTourPos_BetragAuftraege");
            double dArtikelBetrag = 0;

            double dNettoBetrag = 0;
            double dSummeUst = 0;
            double dSteuersatz;
            WkDataTable aTablePreisUst = TourenUtils.GetPreisUst(strTourPosID, CBcSetup.Instance.m_strTourID);
            int iStatus = WkSessionData.Instance.INI_Ablauf.GetInt("Aktionen", "STATUS_ENTLADEN", 100);

            int i;
            foreach (DataRow aRowPreisUst in aTablePreisUst.Rows)
            {
                if (WkUtil.toInt(aRowPreisUst["VE_ENTLADEN_STATUS"]) != iStatus)
                    continue;

                i = WkUtil.toInt(aRowPreisUst["MENGE"]);
                if (i > 0)
                {
                    // The same net line formula as in GetTourPos_BruttoBetrag: a price of 2.00
                    // with a converted quantity of 3 gives 6.00.
                    dNettoBetrag = WkUtil.ToDouble(aRowPreisUst["VE_PREIS"]) * WkIsoMasseinheit.ConvertKGM(i, WkUtil.ToString(aRowPreisUst["VE_GEBINDE_EINHEIT"]));

                    dSteuersatz = WkUtil.ToDouble(aRowPreisUst["VE_UST"]);
                    // The VAT for the line goes into the shared table, while only the net amount
                    // is added to the total here.
                    dSummeUst = aMwstBetraege.Calculate(aNettoBetrag, dNettoBetrag, dSteuersatz);
                    if (aNettoBetrag.Einzelrundung)
                        dArtikelBetrag += WkCurrency.Round(dNettoBetrag);
                    else
                        dArtikelBetrag += dNettoBetrag;

                    Log(WkUtil.ToString(aRowPreisUst["VE_WAREN_BEZEICHNUNG"]), dSteuersatz, dNettoBetrag, dSummeUst, dArtikelBetrag, "");
                }
            } // foreach

            return dArtikelBetrag;
        }

        // Berechnung des Leergutbetrages
        private static double GetTourPos_BetragLeergut(string strTourPosID, WkCurrency aNettoBetrag, WkCurrencyTable aMwstBetraege)
        {
            Log("GetTourPos_BetragLeergut");
            double dBetrag = 0;

            CBewegungsdatenContainer<CLeergutBewegungsdatenItem> aLeergutContainer = CLeergut.GetLeergutBewegungsdaten(strTourPosID);

            if (aLeergutContainer != null && aLeergutContainer.Count > 0)
            {
                double dPreis;
                double dSteuersatz;
                double dSummeUst;
                foreach (CLeergutBewegungsdatenItem aLeergutBewegungsdatenItem in aLeergutContainer)
                {
                    if (aLeergutBewegungsdatenItem.strPosIDLaden != strTourPosID)
                        continue;

                    if (aLeergutBewegungsdatenItem.iPackAnz > 0)
                    {
                        // Negated so empties lower the total: a price of 0.15 with 20 packs gives
                        // -3.00.
                        dPreis = (-(aLeergutBewegungsdatenItem.dPreis) * aLeergutBewegungsdatenItem.iPackAnz);
                        dSteuersatz = aLeergutBewegungsdatenItem.dUSt;
                        dSummeUst = aMwstBetraege.Calculate(aNettoBetrag, dPreis, dSteuersatz);
                        if (aNettoBetrag.Einzelrundung)
                            dBetrag += WkCurrency.Round(dPreis);
                        else
                            dBetrag += dPreis;

                        Log(aLeergutBewegungsdatenItem.strArtikelName, dSteuersatz, dPreis, dSummeUst, dBetrag, "");
                    }
                } // foreach
            }

            CTourBewegungsDaten.Instance.SetLeergut(CBcSetup.Instance.m_strTourID, strTourPosID, dBetrag);
            return dBetrag;
        }

        // Berechnung des Retouren
        private static double GetTourPos_BetragRetouren(AUFTRAG_MENGEN_AENDERUNG aRetouren, string strTourPosID, WkCurrency aNettoBetrag, WkCurrencyTable aMwstBetraege)
        {
            Log("GetTourPos_BetragRetouren");
            double dResult = 0;

            if (aRetouren == null || aRetouren.TourPosID != strTourPosID)
            {
                CTourBewegungsDaten.Instance.SetRetouren(CBcSetup.Instance.m_strTourID, strTourPosID, dResult);
                return dResult;
            }

            int i;

            string cmd;
            string strGeb;
            double dBetrag;
            double dUst;

            int iStatus = WkSessionData.Instance.INI_Ablauf.GetInt("Aktionen", "STATUS_ENTLADEN", 100);

            var aArtikelVal = new Hashtable();
            var aArtikelUst = new Hashtable();
            foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM aItem in aRetouren.Daten)
            {
                if (aItem.iMenge <= 0) continue;

                // Matches the unit by its ID and by the tour position it is unloaded at. Items
                // with no matching row are skipped.
                cmd = string.Format("SELECT VE_ENTLADEN_STATUS, VE_PREIS, VE_UST, VE_PACK_ANZ, VE_GEBINDE_WERT, VE_GEBINDE_ANZ, VE_GEBINDE_EINHEIT, VE_WAREN_BEZEICHNUNG FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}' AND VE_ID = '{1}'", SqlText(strTourPosID), SqlText(aItem.strVEID));
                using (var c = new CDbCursorSql())
                {
                    c.Open(cmd);
                    if (!c.MoveFirst())
                        continue;

                    int status = c.GetInt("VE_ENTLADEN_STATUS");
                    // Status 0 is accepted alongside the configured status, unlike in
                    // GetTourPos_BetragAuftraege.
                    if (status != iStatus && status != 0)
                        continue;

                    strGeb = c.GetString("VE_GEBINDE_EINHEIT");
                    int iPackAnz = c.GetInt("VE_PACK_ANZ");
                    i = c.GetInt("VE_GEBINDE_WERT");

                    double dPreis = c.GetDouble("VE_PREIS");
                    // For a broken-pack return in a unit other than the pack unit, the pack price
                    // is split by VE_GEBINDE_WERT: price 12.00, value 6 and 2 items give -(12.00 /
                    // 6) × 2 = -4.00. In the pack unit the quantity goes through ConvertKGM with
                    // strGeb. Whole returns convert with the item's own gebEinheit.
                    if (aItem.iAnbruch > 0)
                    {
                        if (aItem.MengenEinheit != strGeb)
                            dBetrag = -(dPreis / i) * aItem.iMenge;
                        else
                            dBetrag = -dPreis * WkIsoMasseinheit.ConvertKGM(aItem.iMenge, strGeb);
                    }
                    else
                    {
                        dBetrag = -c.GetDouble("VE_PREIS") * WkIsoMasseinheit.ConvertKGM(aItem.iMenge, aItem.gebEinheit);
                    }

                    double dSteuersatz = c.GetDouble("VE_UST");

                    // Only the first rate seen for an article is kept, and later amounts for that
                    // article are added under it.
                    if (!aArtikelUst.ContainsKey(aItem.strArtNr))
                        aArtikelUst.Add(aItem.strArtNr, dSteuersatz);

                    // Amounts with the same article number are added up, so Calculate later sees
                    // one net amount per article.
                    if (!aArtikelVal.ContainsKey(aItem.strArtNr))
                        aArtikelVal.Add(aItem.strArtNr, dBetrag);
                    else
                        aArtikelVal[aItem.strArtNr] = dBetrag + (double)aArtikelVal[aItem.strArtNr];
                }
            }

            // Hashtable order is unspecified, so the order of Calculate calls and trace rows may
            // vary between runs.
            foreach (string item in aArtikelVal.Keys)
            {
                dBetrag = (double)aArtikelVal[item];
                dUst = (double)aArtikelUst[item];
                double dMwstBetrag = aMwstBetraege.Calculate(aNettoBetrag, dBetrag, dUst);
                if (aNettoBetrag.Einzelrundung)
                    dResult += WkCurrency.Round(dBetrag);
                else
                    dResult += dBetrag;

                // The trace gets 0 as its gross column, so each row lowers the section's running
                // difference by the net amount.
                Log(item, dUst, dBetrag, 0, dResult, "");
            }
            CTourBewegungsDaten.Instance.SetRetouren(CBcSetup.Instance.m_strTourID, strTourPosID, dResult);
            return dResult;
        }

        // Berechnung der Retouren-Pfand
        private static double GetTourPos_BetragRetourenPfand(AUFTRAG_MENGEN_AENDERUNG aRetouren, string strTourPosID, WkCurrency aNettoBetrag, WkCurrencyTable aMwstBetraege)
        {
            Log("GetTourPos_BetragRetourenPfand");
            double dBetrag = 0;

            if (aRetouren == null || aRetouren.TourPosID != strTourPosID)
            {
                CTourBewegungsDaten.Instance.SetRetourenPfand(CBcSetup.Instance.m_strTourID, strTourPosID, dBetrag);
                return dBetrag;
            }

            string cmd;
            string strGebLeergut = String.Empty;
            double dPreisLeergut;
            double dUstLeergut;
            double dMwstBetrag;
            foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM aItem in aRetouren.Daten)
            {
                if (aItem.iMenge <= 0) continue;

                if (aItem.iAnbruch > 0) // Anbruchretoure
                {
                    if (aItem.MengenEinheit != aItem.gebEinheit) // Mengeneinheit ne Gebindeeinheit
                    {
                        strGebLeergut = aItem.strLeergutArtNrEinheitimGebinde;
                    }
                    else
                    {
                        strGebLeergut = aItem.strLeergutArtNrGebindeeinheit;
                    }
                    cmd = string.Format("SELECT ARTIKEL_PREIS,ARTIKEL_UST,ARTIKEL_NAME_1 FROM Artikel WHERE ARTIKEL_ID = '{0}'", SqlText(strGebLeergut));
                    using (var c = new CDbCursorSql())
                    {
                        c.Open(cmd);
                        if (!c.MoveFirst()) continue;
                        // From here on strGebLeergut holds the article name, which only the trace
                        // uses.
                        strGebLeergut = c.GetString("ARTIKEL_NAME_1");
                        // Negated and multiplied by the raw quantity with no unit conversion: a
                        // deposit of 3.10 and a quantity of 2 give -6.20.
                        dPreisLeergut = (-c.GetDouble("ARTIKEL_PREIS")) * aItem.iMenge;
                        dUstLeergut = c.GetDouble("ARTIKEL_UST");
                    }
                }
                else
                {
                    strGebLeergut = aItem.strLeergutArtNrGebindeeinheit;
                    cmd = string.Format("SELECT ARTIKEL_PREIS,ARTIKEL_UST, ARTIKEL_NAME_1 FROM Artikel WHERE ARTIKEL_ID = '{0}'", SqlText(strGebLeergut));
                    using (var c = new CDbCursorSql())
                    {
                        c.Open(cmd);
                        if (!c.MoveFirst()) continue;
                        strGebLeergut = c.GetString("ARTIKEL_NAME_1");
                        dPreisLeergut = (-c.GetDouble("ARTIKEL_PREIS")) * aItem.iMenge;
                        dUstLeergut = c.GetDouble("ARTIKEL_UST");
                    }
                }

                // Unlike the returns calculator, this one sends each item to Calculate separately
                // instead of grouping by article.
                dMwstBetrag = aMwstBetraege.Calculate(aNettoBetrag, dPreisLeergut, dUstLeergut);
                if (aNettoBetrag.Einzelrundung)
                    dBetrag += WkCurrency.Round(dPreisLeergut);
                else
                    dBetrag += dPreisLeergut;

                Log(strGebLeergut, dUstLeergut, dPreisLeergut, 0, dBetrag, "");
            } // foreach

            CTourBewegungsDaten.Instance.SetRetourenPfand(CBcSetup.Instance.m_strTourID, strTourPosID, dBetrag);
            return dBetrag;
        }

        // Prüfung, ob der aktuelle Bargeld-Bestand gleich Null ist
        public static bool AktuellerBargeldBestandIstNull()
        {
            return (GetBargeldBestand() <= double.Epsilon);
        }

        // aktuelle Bargeld-Betrag in der Kasse
        public static double GetBargeldBestand()
        {
            double dResult = 0;

            CStringArray aStrTourPosIDs = new CStringArray();
            PrabordDB.Instance.m_Nachrichtenverarbeitung.GetTourPosIDs(CBcSetup.Instance.m_strTourID, aStrTourPosIDs, true, true, true);

            string strTourPosID;
            TOURPOS_BEWEGUNGS_DATEN aTourPosDaten = null;
            for (int i = 0; i < aStrTourPosIDs.Count; i++)
            {
                strTourPosID = aStrTourPosIDs.GetAt(i);

                // holt die Daten aus der "lokalen Tabelle"
                aTourPosDaten = CTourBewegungsDaten.Instance.GET_TourPosDaten(CBcSetup.Instance.m_strTourID, strTourPosID);
                if (aTourPosDaten != null)
                    dResult += aTourPosDaten.dBargeld;
            }

            // A positive result goes to the cash-payer log without checking m_IstBarzahler.
            if (dResult > 0)
            {
                TourenUtils.WriteBarzahlerLog("<<<<<<<>>>>>> GetBargeldBestand " + dResult + " :: " + CBcSetup.Instance.m_strTourID + " | " + CBcSetup.Instance.m_strTourPosID);
            }
            return dResult;
        }
    }

}
