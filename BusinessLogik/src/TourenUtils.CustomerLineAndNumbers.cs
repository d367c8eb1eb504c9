using System;
using System.Linq;
using System.Text;
using JalreRio;
using WkBase;

namespace BusinessLogik
{
    /// <summary>
    /// Klasse mit statischen Methoden die Benötigt werden im Kontext der Touren / Touren- Daten.
    /// </summary>
    public partial class TourenUtils
    {

        /// <summary>
        /// Formatieren des aktuellen KdLayouts
        /// </summary>
        /// <param name="strZeile">Aktuelle Zeile</param>
        /// <returns>Text der aktuellen Zeile</returns>
        public static string FormatiereLayoutKdZeile(string strZeile, KUNDEN_DATEN aKdDaten, bool bLager, string strTourPosID)
        {
            // Each block below tests the current text of zeile, so a block that blanks the line
            // (KdNr, StopType, Kapazitaet, LSNR_ALLE) also stops every later placeholder on that
            // line from being filled. Keep the order of the blocks when adding new ones.
            string zeile = strZeile;

            //Lieferdatum
            COleDateTime dtTmp = COleDateTime.Current();
            if (zeile.IndexOf("#Lieferdatum#") != -1)
            {
                zeile = zeile.Replace("#Lieferdatum#", dtTmp.ToString("dd.MM.yy"));
            }

            //KdNr
            if (zeile.IndexOf("#KdNr#") != -1)
            {
                // For a warehouse stop the whole line is dropped, not just the customer number, so
                // any other placeholders on the same line vanish with it.
                if (bLager == false)
                {
                    zeile = zeile.Replace("#KdNr#", aKdDaten.strKdNr);
                }
                else
                {
                    zeile = "";
                }
            }

            //Name 1
            if (zeile.IndexOf("#Name1#") != -1)
            {
                zeile = zeile.Replace("#Name1#", aKdDaten.strName1);
            }

            //Name 2
            if (zeile.IndexOf("#Name2#") != -1)
            {
                zeile = zeile.Replace("#Name2#", aKdDaten.strName2);
            }

            //Straße
            if (zeile.IndexOf("#Strasse#") != -1)
            {
                zeile = zeile.Replace("#Strasse#", aKdDaten.strStrasse);
            }

            //Länderkennzeichen
            if (zeile.IndexOf("#Land#") != -1)
            {
                zeile = zeile.Replace("#Land#", aKdDaten.strLand);
            }

            //Plz
            if (zeile.IndexOf("#Plz#") != -1)
            {
                zeile = zeile.Replace("#Plz#", aKdDaten.strPLZ);
            }

            //Ort
            if (zeile.IndexOf("#Ort#") != -1)
            {
                zeile = zeile.Replace("#Ort#", aKdDaten.strOrt);
            }

            //Ortszusatz
            if (zeile.IndexOf("#OrtsZusatz#") != -1)
            {
                zeile = zeile.Replace("#OrtsZusatz#", aKdDaten.strOrtsZusatz);
            }

            //Gebiet
            if (zeile.IndexOf("#Gebiet#") != -1)
            {
                zeile = zeile.Replace("#Gebiet#", aKdDaten.strGebiet);
            }

            //Telefon
            string strTmp;
            if (zeile.IndexOf("#Telefon#") != -1)
            {
                // For OBTANO the phone number comes from the stop's notification data, not from
                // the customer record; every other company uses aKdDaten.strTelefon.
                if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "OBTANO")
                {
                    //Logik modulspezifisch
                    string strTelefonNr = GetTelefonNrAvisierung(strTourPosID);
                    zeile = zeile.Replace("#Telefon#", strTelefonNr);
                }
                else
                    zeile = zeile.Replace("#Telefon#", aKdDaten.strTelefon);
            }

            //Mobiltelefon
            if (zeile.IndexOf("#Mobiltelefon#") != -1)
            {
                zeile = zeile.Replace("#Mobiltelefon#", aKdDaten.strMobilTelefon);
            }

            //Ansprechpartner 1
            if (zeile.IndexOf("#Ansprechpartner1#") != -1)
            {
                zeile = zeile.Replace("#Ansprechpartner1#", aKdDaten.strAnsprech1);
            }

            //Ansprechpartner 2
            if (zeile.IndexOf("#Ansprechpartner2#") != -1)
            {
                zeile = zeile.Replace("#Ansprechpartner2#", aKdDaten.strAnsprech2);
            }

            //Bemerkung 1
            if (zeile.IndexOf("#Bemerkung1#") != -1)
            {
                zeile = zeile.Replace("#Bemerkung1#", aKdDaten.strBemerkung1);
            }

            //Bemerkung 2
            if (zeile.IndexOf("#Bemerkung2#") != -1)
            {
                zeile = zeile.Replace("#Bemerkung2#", aKdDaten.strBemerkung2);
            }

            //Ankunft
            if (zeile.IndexOf("#AnkunftPlan#") != -1)
            {
                zeile = zeile.Replace("#AnkunftPlan#", aKdDaten.strAnkunftPlan);
            }

            //Abfahrt
            if (zeile.IndexOf("#AbfahrtPlan#") != -1)
            {
                zeile = zeile.Replace("#AbfahrtPlan#", aKdDaten.strAbfahrtPlan);
            }

            //Ankunft Ist
            if (zeile.IndexOf("#AnkunftIst#") != -1)
            {
                string strIstAnkunft = "";
                //Suchen nach BewegungsDaten, für die gesuchte pos
                TOURPOS_BEWEGUNGS_DATEN aTourPosBewDatenAnkunft = CTourBewegungsDaten.Instance.GET_TourPosDaten(CBcSetup.Instance.m_strTourID, strTourPosID);
                // Without movement data for this stop, or with a time that fails the IsValid check
                // against WkUtil.DATETIME_2002, the placeholder becomes empty rather than showing
                // a default time.
                if (aTourPosBewDatenAnkunft != null && COleDateTime.IsValid(aTourPosBewDatenAnkunft.odtKundeAnkunft, WkUtil.DATETIME_2002))
                {
                    strIstAnkunft = aTourPosBewDatenAnkunft.odtKundeAnkunft.ToString("HH:mm");
                }
                zeile = zeile.Replace("#AnkunftIst#", strIstAnkunft);
            }

            //Abfahrt Ist
            if (zeile.IndexOf("#AbfahrtIst#") != -1)
            {
                string strIstAbfahrt = "";
                //Suchen nach BewegungsDaten, für die gesuchte pos
                TOURPOS_BEWEGUNGS_DATEN aTourPosBewDatenAbfahrt = CTourBewegungsDaten.Instance.GET_TourPosDaten(CBcSetup.Instance.m_strTourID, strTourPosID);
                // Same rule as the actual arrival: missing or invalid departure data leaves the
                // placeholder empty.
                if (aTourPosBewDatenAbfahrt != null && COleDateTime.IsValid(aTourPosBewDatenAbfahrt.odtKundeAbfahrt, WkUtil.DATETIME_2002))
                {
                    strIstAbfahrt = aTourPosBewDatenAbfahrt.odtKundeAbfahrt.ToString("HH:mm");
                }
                zeile = zeile.Replace("#AbfahrtIst#", strIstAbfahrt);
            }

            //Zeitfenster je nach Firma aus den Kundendaten übernehmen
            string strZeitfenster1 = "";
            string strZeitfenster2 = "";
            // For SOLVONOR both time windows stay empty, so their placeholders are removed instead
            // of being filled from the customer record.
            if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") != "SOLVONOR")
            {
                strZeitfenster1 = aKdDaten.strZeitfenster1;
                strZeitfenster2 = aKdDaten.strZeitfenster2;
            }

            //Zeitfenster
            if (zeile.IndexOf("#Zeitfenster1#") != -1)
            {
                zeile = zeile.Replace("#Zeitfenster1#", strZeitfenster1);
            }

            //Zeitfenster
            if (zeile.IndexOf("#Zeitfenster2#") != -1)
            {
                zeile = zeile.Replace("#Zeitfenster2#", strZeitfenster2);
            }

            //Ladebemerkung
            if (zeile.IndexOf("#Ladebemerkung#") != -1)
            {
                zeile = zeile.Replace("#Ladebemerkung#", aKdDaten.strLadebemerkung);
            }

            //Kundenklassifikationeinteilung = ABC
            if (zeile.IndexOf("#ABCKlasse#") != -1)
            {
                zeile = zeile.Replace("#ABCKlasse#", aKdDaten.strKdKlassifizierung);
            }

            //Produkt
            if (zeile.IndexOf("#ProduktNr#") != -1)
            {
                // With GasRueckerfassen set to 8, source addresses (strKdArt "Q") print no product
                // number. The product name block below applies the same rule.
                if (WkSessionData.Instance.INI_Ablauf.GetInt("Gas-/Gefahr- u. Kühltransport", "GasRueckerfassen", 0) == 8 && aKdDaten.strKdArt == "Q") //XFass bei Quelladressen rausnehmen
                    zeile = zeile.Replace("#ProduktNr#", "");
                else
                    zeile = zeile.Replace("#ProduktNr#", aKdDaten.strProduktNR);
            }

            //Produktbeschreibung
            if (zeile.IndexOf("#ProduktName#") != -1)
            {
                if (WkSessionData.Instance.INI_Ablauf.GetInt("Gas-/Gefahr- u. Kühltransport", "GasRueckerfassen", 0) == 8 && aKdDaten.strKdArt == "Q") //XFass bei Quelladressen rausnehmen
                    zeile = zeile.Replace("#ProduktName#", "");
                else
                    zeile = zeile.Replace("#ProduktName#", aKdDaten.strProdukt);
            }

            //Produkte mit Mengen = alle produkte aus der Versandeinheit an der Pos
            if (zeile.IndexOf("#ProdukteMitMengen#") != -1)
            {
                string strArtikelVTA = "";
                // Lists every shipping unit unloaded at this stop. Rows without an article number
                // are skipped, and a stop without such units yields an empty text.
                string sSQLVE = "SELECT VE_ARTIKEL_NR, VE_ARTIKEL_NAME_1, VE_VOLUMEN FROM Versandeinheit WHERE ";
                sSQLVE = sSQLVE + String.Format(PrabordDB.CWKLNG.NOWKT(" VE_ID_TOURPOS_ENTLADEN = '{0}' "), EscapeSqlText(strTourPosID));
                using (CDbCursorSql cursorTourpos = new CDbCursorSql())
                {
                    cursorTourpos.Open(sSQLVE);
                    if (cursorTourpos.MoveFirst())
                    {
                        do
                        {
                            string strArtNr = cursorTourpos.GetString("VE_ARTIKEL_NR");
                            if (String.IsNullOrEmpty(strArtNr) == false)
                            {
                                string strArtikelName = cursorTourpos.GetString("VE_ARTIKEL_NAME_1");
                                string Menge = cursorTourpos.GetDouble(PrabordDB.CWKLNG.NOWKT("VE_VOLUMEN")).ToString();
                                // The unit is always "L", whatever unit the shipping unit uses,
                                // and the volume is printed with the default ToString format.
                                string Einheit = CWKLNG.NOWKT("L");
                                //StrukturStammdaten durchsuchen nach entsprechender Übersetzung
                                strArtikelName = PrabordBasePage.StammdatenUebersetzung(100, strArtNr, strArtikelName);
                                // Entries are chained as name (quantity L); with the separator
                                // after each one, for example "Gas (500 L);Oil (200 L);".
                                strArtikelVTA += strArtikelName + CWKLNG.NOWKT(" (") + Menge + " " + Einheit + CWKLNG.NOWKT(");");

                            }
                        } while (cursorTourpos.MoveNext());
                    }
                }
                zeile = zeile.Replace("#ProdukteMitMengen#", strArtikelVTA);
            }

            //TankNr
            if (zeile.IndexOf("#TankNr#") != -1)
            {
                zeile = zeile.Replace("#TankNr#", aKdDaten.strTankNr);
            }

            //StopType
            if (zeile.IndexOf("#StopType#") != -1)
            {
                //Wenn Quelladressen ausgeklammert sind dann Transporttyp für Quelladressen und Sammelladungen ausklammern (wegen der Zwischendreiecke
                if ((WkSessionData.Instance.INI_Ablauf.GetInt("Gas-/Gefahr- u. Kühltransport", "GasRueckerfassen", 0) == 10)
                     && (aKdDaten.strKdArt == "Q" || aKdDaten.strKdArt == "L"))
                {
                    zeile = String.Empty;
                }
                else
                {
                    string strType = "";
                    // Position 2 of the GasRueckerfassen value switches the return-entry mode.
                    // Only then is a stop type printed: one text for source addresses, another for
                    // customer stops that are not the warehouse.
                    if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Gas-/Gefahr- u. Kühltransport", "GasRueckerfassen", 2, 0, "0") != "0")
                    {
                        if (aKdDaten.strKdArt == "Q")
                            strType = CWKLNG.WKT_(0x392e);
                        else if (bLager == false)
                            strType = CWKLNG.WKT_(0x392c);
                    }
                    zeile = zeile.Replace("#StopType#", strType);
                    // The cooling-trip restriction is appended after the replacement, so it
                    // appears at the end of the line, as blue bold HTML.
                    if (ExistAbkuehlfahrtBeschraenkung_KUNDE(strTourPosID)) //ist das Produkt wirklich beschränkt
                    {
                        zeile = zeile + CWKLNG.NOWKT(" <font color='blue'><b>") + CWKLNG.WKT_(0x16ce3) + CWKLNG.NOWKT("</b></font>");
                    }
                }

            }

            //Kennzeichen Liefermenge fest
            if (zeile.IndexOf("#KennzLiefermengeFix#") != -1)
            {
                string strKennzeichen = "";
                // Source addresses and the warehouse get no fixed-quantity mark. A value of 0
                // gives the normal text and 1 the red bold text; any other value leaves it empty.
                if (aKdDaten.strKdArt != "Q" && bLager == false)
                {
                    int iKennzeichen = GetKennzLiefermengeFix(strTourPosID);
                    if (iKennzeichen == 0)
                        strKennzeichen = CWKLNG.WKT_(0x16704);
                    if (iKennzeichen == 1)
                        strKennzeichen = CWKLNG.NOWKT(" <font color='red'><b>") + CWKLNG.WKT_(0x16705) + CWKLNG.NOWKT("</b></font>");
                }
                zeile = zeile.Replace("#KennzLiefermengeFix#", strKennzeichen);
            }

            

            //Kapazität Rückerfassung
            if (zeile.IndexOf("#Kapazitaet#") != -1)
            {
                strTmp = String.Format(CWKLNG.NOWKT("{0}"), aKdDaten.iKapazitaet);
                // Beim Lager soll bei der Rückerfassung kein Tank gedruckt werden
                if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Gas-/Gefahr- u. Kühltransport", "GasRueckerfassen", 2, 0, "0") != "0")
                {
                    if (bLager == true)
                        zeile = "";
                    else
                        zeile = zeile.Replace("#Kapazitaet#", strTmp);
                }
                else
                    zeile = zeile.Replace("#Kapazitaet#", strTmp);
            }

            //Einheit Rückerfassung
            if (zeile.IndexOf("#Einheit#") != -1)
            {
                // Warehouse stops and addresses of type "A" print no unit.
                if (bLager == false && aKdDaten.strKdArt != "A")
                    zeile = zeile.Replace("#Einheit#", aKdDaten.strRueckerfassungEinheit);
                else
                    zeile = zeile.Replace("#Einheit#", "");
            }

            // Leere Zeile ausblenden
            if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "SELNONIA" &&
                zeile.IndexOf("#Gewicht#") != -1 && zeile.IndexOf("#Volumen#") != -1 &&
                aKdDaten.dGewicht == 0 && aKdDaten.dVolumen == 0)
                zeile = "";

            //Gewicht
            if (zeile.IndexOf("#Gewicht#") != -1)
            {
                // Two decimals, formatted with the current culture, for example 12.5 becomes
                // "12,50" under a German culture.
                strTmp = String.Format(CWKLNG.NOWKT("{0:F2}"), aKdDaten.dGewicht);
                zeile = zeile.Replace("#Gewicht#", strTmp);
            }

            //Volumen
            if (zeile.IndexOf("#Volumen#") != -1)
            {
                strTmp = String.Format(CWKLNG.NOWKT("{0:F2}"), aKdDaten.dVolumen);
                zeile = zeile.Replace("#Volumen#", strTmp);
            }

            //Lademeter
            if (zeile.IndexOf("#Lademeter#") != -1)
            {
                strTmp = String.Format(CWKLNG.NOWKT("{0:F2}"), aKdDaten.dLademeter);
                zeile = zeile.Replace("#Lademeter#", strTmp);
            }

            //Bestellmenge->dynamisch <- Steht in Beziehung zur Einheit#
            if (zeile.IndexOf("#Bestellmenge#") != -1)
            {
                strTmp = "";
                // An order quantity is printed only for customer stops. Warehouse, "A" and "Q"
                // stops get an empty value.
                if (bLager == false && aKdDaten.strKdArt != "A" && aKdDaten.strKdArt != "Q")
                {
                    string strFormat = CWKLNG.NOWKT("{0:F2}");
                    // With BrennTreibstoffe set, the volume is printed without fixed decimals.
                    // Otherwise the return-entry unit picks the value: CBM or M3 uses the volume,
                    // LTR, ZLF or L uses the loading-meter field, and any other unit uses the
                    // weight.
                    if (WkSessionData.Instance.INI_Ablauf.GetInt("Gas-/Gefahr- u. Kühltransport", "BrennTreibstoffe", 0) != 0)
                    {
                        strFormat = CWKLNG.NOWKT("{0}");
                        strTmp = String.Format(strFormat, aKdDaten.dVolumen);
                    }
                    else
                    {
                        strTmp = String.Format(strFormat, aKdDaten.dGewicht); //Default
                        if (aKdDaten.strRueckerfassungEinheit == CWKLNG.NOWKT("CBM") || aKdDaten.strRueckerfassungEinheit == CWKLNG.NOWKT("M3"))
                        {
                            strTmp = String.Format(strFormat, aKdDaten.dVolumen);
                        }
                        else if (aKdDaten.strRueckerfassungEinheit == CWKLNG.NOWKT("LTR") || aKdDaten.strRueckerfassungEinheit == CWKLNG.NOWKT("ZLF") || aKdDaten.strRueckerfassungEinheit == CWKLNG.NOWKT("L"))
                        {
                            strTmp = String.Format(strFormat, aKdDaten.dLademeter);
                        }
                    }
                }
                zeile = zeile.Replace("#Bestellmenge#", strTmp);
            }

            //Bestell_Nr
            if (zeile.IndexOf("#BESTELL_NR#") != -1)
            {
                string strBestellNr = "";
                if (!bLager)
                {
                    strBestellNr = GetBestellNr(strTourPosID);
                }
                zeile = zeile.Replace("#BESTELL_NR#", strBestellNr);
            }

            // LSNr
            if (zeile.IndexOf("#LSNR_ALLE#") != -1)
            {
                // ausblenden bei Quelladressen (ausser bei einer bestimmten Firma) und beim Lager
                bool bArbeitszeitDrucken = true;
                // In return-entry mode the delivery-note line is hidden for the warehouse and for
                // source addresses. TORTARA is the exception and still shows it for source
                // addresses.
                if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Gas-/Gefahr- u. Kühltransport", "GasRueckerfassen", 2, 0, "0") != "0")
                {
                    if ((WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") != "TORTARA" && aKdDaten.strKdArt == "Q") ||
                        bLager == true)
                    {
                        zeile = "";
                        bArbeitszeitDrucken = false;
                    }
                }

                if (bArbeitszeitDrucken)
                {
                    CStringArray ArrLSNrAll = new CStringArray();
                    // With GasRueckerfassen set to 3, the XF number of the stop replaces the list
                    // of delivery notes.
                    if (WkSessionData.Instance.INI_Ablauf.GetInt("Gas-/Gefahr- u. Kühltransport", "GasRueckerfassen", 0) == 3)
                    {
                        string strTPid = strTourPosID;
                        string strXFTmp = GetXFNr(CBcSetup.Instance.m_strTourID, strTPid, false);

                        zeile = zeile.Replace("#LSNR_ALLE#", strXFTmp);
                    }
                    else
                    {
                        strTmp = "";
                        GetAllLSNrFromTourPos(strTourPosID, ArrLSNrAll);
                        string strValue = "";
                        for (int ii = 0; ii < ArrLSNrAll.Count; ii++)
                        {
                            strTmp = ArrLSNrAll.GetAt(ii);
                            strValue += strTmp;
                            strValue += ",";
                        }
                        // Joins the numbers with commas and drops the trailing comma, for example
                        // "A1,A2,". becomes "A1,A2". With no notes the result is empty.
                        strValue = strValue.TrimEnd(',');

                        zeile = zeile.Replace("#LSNR_ALLE#", strValue);
                    }
                }
            }

            //Anzahl LSNr
            if (zeile.IndexOf("#ANZ_LSNR#") != -1)
            {
                CStringArray ArrLSNrAll = new CStringArray();
                GetAllLSNrFromTourPos(strTourPosID, ArrLSNrAll);
                string strAnzLSNr = String.Format(CWKLNG.NOWKT("{0}"), ArrLSNrAll.Count);

                zeile = zeile.Replace("#ANZ_LSNR#", strAnzLSNr);
            }

            //EExchange  Inkassobetrag
            if (zeile.IndexOf("#Inkassobertrag#") != -1 || zeile.IndexOf("#Inkasso_erhalten#") != -1)
            {
                double dErhalten = 0d;
                double dBetrag = 0d;
                GetSumInkasso(strTourPosID, CBcSetup.Instance.m_strTourID, out dBetrag, out dErhalten);
                if (zeile.IndexOf("#Inkassobertrag#") != -1)
                {
                    zeile = zeile.Replace("#Inkassobertrag#", dBetrag.ToString());
                }
                //EExchange  Inkasso erhalten
                if (zeile.IndexOf("#Inkasso_erhalten#") != -1)
                {
                    zeile = zeile.Replace("#Inkasso_erhalten#", dErhalten.ToString());
                }
            }
            //Textblöcke (Anlieferung nur Motorwagen, Schlüssel Tourposition)
            if (zeile.IndexOf("#AnlieferungNurMotorwagen#") != -1 || zeile.IndexOf("#SchluesselTourposition#") != -1)
            {
                bool bErlaubtNachKapazitäten = false;
                // Only SOLVONOR reads the two text blocks from the stored data. Both columns are
                // joined before decoding, and the text is taken from field index 8 of the 9 fields
                // split on '|'.
                if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "SOLVONOR")
                {
                    //BLOB lesen und anzeigen
                    string TmpSpalte1, TmpSpalte2;
                    GetVKSTInfo(strTourPosID, out TmpSpalte1, out TmpSpalte2);
                    string vkstblob = WkUtil.DecodeString(TmpSpalte1 + TmpSpalte2);
                    CStringArray VKST = new CStringArray();
                    DatenAufbereiten(vkstblob, VKST, 9, '|');
                    if (VKST.Count != 0 && !String.IsNullOrEmpty(VKST.GetAt(8)))
                    {
                        string strBlobText = VKST.GetAt(8);
                        bErlaubtNachKapazitäten = true;
                        if (zeile.IndexOf("#AnlieferungNurMotorwagen#") != -1)
                        {
                            if (strBlobText.IndexOf("Anlieferung nur Motorwagen") > -1)
                                zeile = zeile.Replace("#AnlieferungNurMotorwagen#", CWKLNG.WKT_(0x5720));
                            else
                                zeile = zeile.Replace("#AnlieferungNurMotorwagen#", "");
                        }
                        if (zeile.IndexOf("#SchluesselTourposition#") != -1)
                        {
                            if (strBlobText.IndexOf("Schlüssel VKST") > -1)
                                zeile = zeile.Replace("#SchluesselTourposition#", CWKLNG.WKT_(0x2f46));
                            else
                                zeile = zeile.Replace("#SchluesselTourposition#", "");
                        }
                    }
                }
                // If no text came from the stored data, for another company or an empty field 8,
                // the placeholders are removed so they are not printed.
                if (bErlaubtNachKapazitäten == false) //Platzhalter entfernen, wenn kein Text aus dem BLOB gesetzt wurde
                {
                    if (zeile.IndexOf("#AnlieferungNurMotorwagen#") != -1)
                        zeile = zeile.Replace("#AnlieferungNurMotorwagen#", "");
                    if (zeile.IndexOf("#SchluesselTourposition#") != -1)
                        zeile = zeile.Replace("#SchluesselTourposition#", "");
                }
            }


            //#LIEFERMENGE#
            if (zeile.IndexOf("#LIEFERMENGE#") != -1)
            {
                strTmp = "";
                // Source addresses print the quantity loaded at the source, taken from the
                // movement data. Customer stops print the quantity actually dispensed, and the
                // warehouse and "A" stops print nothing.
                if (bLager == false && aKdDaten.strKdArt != "A")
                {
                    if (aKdDaten.strKdArt == "Q")
                    {
                        TOURPOS_BEWEGUNGS_DATEN TPBewDaten = CTourBewegungsDaten.Instance.GET_TourPosDaten(CBcSetup.Instance.m_strTourID, strTourPosID);
                        if (TPBewDaten != null)
                            strTmp = String.Format(CWKLNG.NOWKT("{0:0.00}"), TPBewDaten.dLademengeQuelle);
                    }
                    else
                    {
                        double dAbetank = GetToPosAbgetankteMenge(CBcSetup.Instance.m_strTourID, strTourPosID);
                        strTmp = String.Format(CWKLNG.NOWKT("{0:0.00}"), dAbetank);
                    }
                }
                zeile = zeile.Replace("#LIEFERMENGE#", strTmp);
            }

            //#ART_NAME1#
            if (zeile.IndexOf("#ART_NAME1#") != -1)
            {
                strTmp = "";
                if (bLager == false && aKdDaten.strKdArt != "Q")
                {
                    strTmp = GetArtikelNameFromAuftrag(strTourPosID);
                }
                zeile = zeile.Replace("#ART_NAME1#", strTmp);
            }

            // The cleanup can still blank the whole line, for example when it ends with a label
            // whose value was empty.
            return TextCleanUp_KdZeile(zeile);
        }

        /// <summary>
        /// Hintere nicht benötigte Dinge wie "/" entfernen
        /// </summary>
        /// <param name="str">String, der evtl. '/' enthält</param>
        /// <returns>Der bereinigte String</returns>
        public static string TextCleanUp_KdZeile(string str)
        {
            if (str == null)
                return "";

            str = str.Trim();
            if (str.Length == 0)
                return str; //nix zu bereinigen

            //Wenn mit '/' aufhört -> weg damit!
            if (str.EndsWith(CWKLNG.NOWKT("/")))
                str = str.Substring(0, str.Length - 1).Trim();

            //Wenn mit ':' aufhört -> evtl. nicht interpretierten Platzhalter, weg damit!
            if (str.EndsWith(CWKLNG.NOWKT(":")))
                return "";

            //Wenn mit '=' aufhört -> evtl. nicht interpretierten Platzhalter, weg damit!
            if (str.EndsWith(CWKLNG.NOWKT("=")))
                return "";

            return str;
        }

        /// <summary>
        /// Toertank von TourPos holen
        /// </summary>
        /// <param name="strTourPosID">TourPosID</param>
        /// <param name="strTourID">TourID</param>
        /// <returns>TankID</returns>
        public static string GetTourPosTankID(string strTourPosID, string strTourID)
        {
            string strReturn = "";
            // Returns null for missing input, but "" if the stop has no row, so callers see two
            // different "no tank" values.
            if (String.IsNullOrEmpty(strTourPosID) || String.IsNullOrEmpty(strTourID))
                return null;

            //TankID bestimmen
            string sqlTourPos = PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_TANK_ID FROM Tourstation ");
            string sqlWhere = String.Format(PrabordDB.CWKLNG.NOWKT("WHERE TOURPOS_ID = '{0}' AND TOURPOS_TOURID = '{1}'"), EscapeSqlText(strTourPosID), EscapeSqlText(strTourID));
            sqlTourPos += sqlWhere;

            using (CDbCursorSql cursorTour = new CDbCursorSql())
            {
                cursorTour.Open(sqlTourPos);
                if (cursorTour.MoveFirst())
                {
                    strReturn = cursorTour.GetString("TOURPOS_TANK_ID");
                }
            }
            return strReturn;
        }

        /// <summary>
        /// Test, gibt es den Tank auf der gerade gewählte Tour
        /// </summary>
        /// <param name="strTankID">TankID</param>
        /// <returns>Flag, ob Tank im System bekannt ist</returns>
        public static bool ExistTankOnTour(string strTankID)
        {
            if (String.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
                return false;

            bool bReturn = false;
            //TankID bestimmen
            string sqlTourPos = PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_TANK_ID FROM Tourstation ");
            string sqlWhere = String.Format(PrabordDB.CWKLNG.NOWKT("WHERE TOURPOS_TOURID = '{0}' AND TOURPOS_TANK_ID = '{1}'"),
                       EscapeSqlText(CBcSetup.Instance.m_strTourID), EscapeSqlText(strTankID));
            sqlTourPos += sqlWhere;

            using (CDbCursorSql cursorTour = new CDbCursorSql())
            {
                cursorTour.Open(sqlTourPos);
                if (cursorTour.MoveFirst())
                {
                    bReturn = true;
                }
            }
            return bReturn;
        }

        /// <summary>
        /// Gibt es diesen Tank grundsätzlich?
        /// </summary>
        /// <param name="strTankID">TankID </param>
        /// <returns>Flag</returns>
        public static bool ExistTankInSystem(string strTankID)
        {
            // The query does not use the tour, but without a selected tour the method still
            // returns false.
            if (String.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
                return false;

            bool bReturn = false;
            //TankID bestimmen
            string sqlTourPos = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT TK_TANKNR FROM Tank WHERE TK_TANKNR = '{0}'"),
                                                                                            EscapeSqlText(strTankID));

            using (CDbCursorSql cursorTour = new CDbCursorSql())
            {
                cursorTour.Open(sqlTourPos);
                if (cursorTour.MoveFirst())
                {
                    bReturn = true;
                }
            }
            return bReturn;
        }

        /// <summary>
        /// erste XExF Nr generieren (wird beim 1. Dispo senden gebildet)
        /// 4-Stelliges Nummernsystem vom Zentralen Server * 2 Stelliges Jahr * 005 fortlaufende Nummer
        /// Fortlaufende Nummer wird bei Zentralen Server vorgegeben!!
        /// </summary>
        /// <param name="strNrTyp">XE oder XF</param>
        /// <returns></returns>
        public static string GenerateFirstXEXFNr(string strNrTyp)
        {
            string strFirstXFXEXFNr;
            if (WASSERSTOFF_Ablauf() == true)
                strFirstXFXEXFNr = CWKLNG.NOWKT("XEXF"); //Wasserstoff
            else
            {
                //4-Stelliges Nummernsystem vom Zentralen Server
                string strNummer = CBcSetup.Instance.m_strFahrzeug; //Fahrzeugnr , vierstelliges Nummernsystem
                strNummer = strNummer.TrimEnd();
                if (strNummer.Length >= 4)
                    strFirstXFXEXFNr = strNummer.Substring(0, 4);
                else
                    strFirstXFXEXFNr = CWKLNG.NOWKT("0000"); //wenn zu kurz mit nullen auffüllen

                //Aktuelle Jahreszahl
                COleDateTime dtHeute = COleDateTime.Current();
                string strHeuteJahrZahl = String.Format(CWKLNG.NOWKT("{0}"), dtHeute.GetYear());
                strFirstXFXEXFNr = strFirstXFXEXFNr + strHeuteJahrZahl.Substring(strHeuteJahrZahl.Length - 2); //2 Stelliges Jahr an die FahrzegunNr hängen
            }

            //Nummer vom_Mobilen anhängen
            //001-999999 
            //Wasserstoff: 001-003
            string strFirstSeqNr = GetXEXFSeqNr_StartLfNr(strNrTyp);
            // If no start sequence was supplied, it starts at "00001", which keeps the number at 4
            // + 2 + 5 = 11 characters.
            if (String.IsNullOrEmpty(strFirstSeqNr))
                strFirstSeqNr = CWKLNG.NOWKT("00001"); //4 + 2 + 5 Stellen -> so bleibt es immer kleiner 15 Stellen

            strFirstXFXEXFNr = strFirstXFXEXFNr + strFirstSeqNr;
            return strFirstXFXEXFNr;
        }

        /// <summary>
        /// Erzeugen nächste XE-/XF-Nr (wenn keine erste XE/XF-Nr kommt)
        /// die 5/6-Stellige-Nummer wird erhöht
        /// </summary>
        /// <param name="strFullNr">XE-/XF-Nr von der Tour</param>
        /// <returns>neue XE-/XF-Nr</returns>
        public static string GenerateNextXEXFNr(string strFullNr, string strNrTyp)
        {
            // The sequence starts after the fixed prefix: after 4 characters in the hydrogen
            // process, after 4 + 2 otherwise. Its length is everything that remains.
            int iStelleSeqNr; //Stelle der fortlaufenden Nr am Ende der XE-/XF-Nr
            //WasserstoffAblauf: 001-003
            //Normal: 0001-9999999
            if (WASSERSTOFF_Ablauf() == true)
            {
                iStelleSeqNr = strFullNr.Length - 4;
            }
            else
            {
                iStelleSeqNr = strFullNr.Length - 4 - 2;
            }

            // Example: "12341900001" has length 11, the sequence length is 5, and the sequence is
            // "00001".
            string strOldSequenceNr = strFullNr.Substring(strFullNr.Length - iStelleSeqNr); //Fortlaufende nr am Ende
            string strNewSequenceNr = GetXEXFSeqNr_StartLfNr(strNrTyp);
            // A start number from dispatch that differs from the current one replaces the
            // sequence. Otherwise the sequence is incremented.
            if (String.IsNullOrEmpty(strNewSequenceNr) == false && strNewSequenceNr != strOldSequenceNr)
            {
                //Dispo hat eine neue definiert
                strFullNr = strFullNr.Substring(0, strFullNr.Length - iStelleSeqNr) + strNewSequenceNr;
            }
            else
            {
                int iNumber = JalreRio.WkUtil.ToInt(strOldSequenceNr);
                iNumber++;
                // Builds a format with as many zeros as the old sequence had digits, for example
                // "{0:00000}", which turns 1 into "00002" after the increment. The width is only a
                // minimum, so 99999 becomes "100000" and the number grows by one digit.
                string strPosition = CWKLNG.NOWKT("{0:");
                for (int i = 0; i < iStelleSeqNr; i++)
                {
                    strPosition = strPosition + CWKLNG.NOWKT("0");
                }
                strPosition = strPosition + CWKLNG.NOWKT("}");
                strNewSequenceNr = String.Format(strPosition, iNumber);

                strFullNr = strFullNr.Substring(0, strFullNr.Length - iStelleSeqNr) + strNewSequenceNr;
            }
            return strFullNr;
        }

        /// <summary>
        /// erzeugt eine XE-Nr
        /// Generierung geschieht IMMER am Mobilen, d.h. im gesamten konzern pro Ablauf immer eindeutig
        /// </summary>
        /// <param name="bSave">flag, ob XE Nr auch gelch in Setup gespeichert wird</param>
        /// <returns>XE NR</returns>
        public static string GenerateXENr(bool bSave)
        {
            string strXENr = null;

            //prüfen, ob XE-Nr bereits in Setup steht. Wenn NEIN, dann Erstgenerierung
            string strSqlXE = PrabordDB.CWKLNG.NOWKT("SELECT SETUP_XE_NR FROM Setup");
            using (CDbCursorSql cursorXE = new CDbCursorSql())
            {
                cursorXE.Open(strSqlXE);
                if (cursorXE.MoveFirst())
                {
                    strXENr = cursorXE.GetString("SETUP_XE_NR");
                    strXENr = strXENr.TrimEnd();
                }
            }

            //falls in Setup nun immer noch nix drinsteht
            if (String.IsNullOrEmpty(strXENr))
                strXENr = GenerateFirstXEXFNr(CWKLNG.NOWKT("XE"));
            else
                strXENr = GenerateNextXEXFNr(strXENr, CWKLNG.NOWKT("XE"));

            //Soll neue XE Nr auch schon im Setup gelch gespeichert werden
            if (bSave == true)
            {
                // WriteSetup receives only the assignment part of the update statement.
                string strSql = String.Format(PrabordDB.CWKLNG.NOWKT("SETUP_XE_NR = '{0}'"), EscapeSqlText(strXENr));
                CBcSetup.Instance.WriteSetup(strSql);
            }

            return strXENr;
        }

        /// <summary>
        /// erzeugt eine XF-Nr
        /// </summary>
        /// <param name="bSave">flag, ob XF Nr auch gelch in Setup gespeichert wird</param>
        /// <returns>XF NR</returns>        
        public static string GenerateXFNr(bool bSave)
        {
            string strXFNr = null;

            //prüfen, ob XF-Nr bereits in Setup steht. Wenn NEIN, dann Erstgenerierung
            string strSqlXF = PrabordDB.CWKLNG.NOWKT("SELECT SETUP_XF_NR FROM Setup");
            using (CDbCursorSql cursorXE = new CDbCursorSql())
            {
                cursorXE.Open(strSqlXF);
                if (cursorXE.MoveFirst())
                {
                    strXFNr = cursorXE.GetValue("SETUP_XF_NR");
                    strXFNr = strXFNr.TrimEnd();
                }
            }

            //falls in Setup nun immer noch nix drinsteht
            if (String.IsNullOrEmpty(strXFNr))
                strXFNr = GenerateFirstXEXFNr(CWKLNG.NOWKT("XF"));
            else
                strXFNr = GenerateNextXEXFNr(strXFNr, CWKLNG.NOWKT("XF"));

            //Soll neue XF Nr auch schon im Setup gelch gespeichert werden
            if (bSave == true)
            {
                string strSql = String.Format(PrabordDB.CWKLNG.NOWKT("SETUP_XF_NR = '{0}'"), EscapeSqlText(strXFNr));
                CBcSetup.Instance.WriteSetup(strSql);
            }

            return strXFNr;
        }

        /// <summary>
        /// Liefert eine XE-Nr
        /// Bei flag gibt er die auch in die Setup Tabelle.
        /// Prüft, ob in Tour.XENr bereits was ok ist. Wenn nicht, wird generiert
        /// </summary>
        /// <param name="strTourID">TourID</param>
        /// <param name="bSave">flag, ob XENr gelch gespeichert werden soll</param>
        /// <returns>XE-Nr</returns>
        public static string GetXENr(string strTourID, bool bSave)
        {
            string strXENr = null;

            // A tour that has not been dispatched yet gets "" and no number is generated.
            if (String.IsNullOrEmpty(strTourID)) //wennTourID immer noch leer ist (nicht disponiert), dann Ende
                return "";

            //Tour Daten lesen 
            TOUR_BEWEGUNGS_DATEN aTourDaten = CTourBewegungsDaten.Instance.GET_TourDaten(strTourID);
            if (aTourDaten != null)
            {
                strXENr = aTourDaten.strXENr.TrimEnd();
            }

            if (String.IsNullOrEmpty(strXENr))
            {
                strXENr = GenerateXENr(bSave);
                if (bSave)
                {
                    CTourBewegungsDaten.Instance.SetXENr(strTourID, strXENr);
                }
            }
            return strXENr;
        }

    }

   
}
