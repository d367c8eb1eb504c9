/*
 * Builds a pickup note for printing by filling a line template with data for one tour and tour
 * position. The filled lines are added to the caller's line array, then encoded into the caller's
 * byte buffer. The returned byte count tells the caller how much of the buffer to send to the
 * printer. A short overload of the tour report print is also defined here.
 */
using System;

namespace BusinessLogik
{
    public partial class PrabordPrinterUtils
    {
        /// <summary>
        /// Placeholders on each template line are replaced in a fixed order, and then every line in
        /// arDruckZeilen is encoded into buffer. Returns the number of bytes written, or the
        /// template loader's result if that result is zero or negative.
        /// </summary>
        private static int DRUCK_Abholschein(JalreRio.CStringArray arDruckZeilen, string templateFile, byte[] buffer, string strTourID, string strTourPosID, JalreRio.CStringArray strArrAbholungenBarcodes, bool dontReplaceIfValEmpty, bool valToUpper)
        {
            var size = 0;
            var liefervertrag = new JalreRio.CStringArray();
            // liefervertrag receives the template lines; size here is only the loader's status or
            // count.
            size = ErmittleDateiZeilen(templateFile, liefervertrag);
            if (size <= 0)
                return size;

            // From here on, size is the running write offset into buffer, so it must start at
            // zero.
            size = 0;

            // An empty template yields zero bytes, and no data is looked up.
            if (liefervertrag.GetSize() == 0)
                return 0;
            // Date and time are read once, so every line of one note carries the same timestamp.
            JalreRio.COleDateTime timeNow = JalreRio.COleDateTime.Current();

            var strAktDatum = timeNow.ToString(global::CWKLNG.NOWKT("dd.MM.yyyy"));
            var strAktZeit = timeNow.ToString(global::CWKLNG.NOWKT("HH:mm"));

            // Kundendaten raussuchen
            var kundenDaten = TourenUtils.GetKundenDaten(strTourID, strTourPosID);

            // Tourdaten raussuchen
            string strTourNr, strTourDatum;
            TourenUtils.GetTourNrDatum(strTourID, out strTourNr, out strTourDatum);

            // LS Nr. raussuchen
            var strLSNR = TourenUtils.GetLSNR(strTourPosID);

            // Fahrer & Beifahrer raussuchen
            string strTourFahrer, strTourBeifahrer;
            TourenUtils.GetTourFahrerBeifahrer(strTourID, out strTourFahrer, out strTourBeifahrer);
            // Trailing padding is removed before the driver and co-driver values are turned into
            // display names.
            strTourFahrer = strTourFahrer.TrimEnd();
            strTourBeifahrer = strTourBeifahrer.TrimEnd();
            strTourFahrer = TourenUtils.GetPersonNameVorname(strTourFahrer, false);
            strTourBeifahrer = TourenUtils.GetPersonNameVorname(strTourBeifahrer, false);

            // Fahrzeug & Trailer-Nr holen
            string strTourFazNummer, strTourTrailerNummer;
            var tourFazTrailerDaten = new DB_TOUR_FAZ_TRAILER_DATEN();
            TourenUtils.GetTourFazTrailerDaten(strTourID, tourFazTrailerDaten);
            strTourFazNummer = tourFazTrailerDaten.strFazNummer;
            strTourTrailerNummer = tourFazTrailerDaten.strTrailerNummer;
            strTourFazNummer = strTourFazNummer.TrimEnd();
            strTourTrailerNummer = strTourTrailerNummer.TrimEnd();

            // A vehicle or trailer set in the local setup takes precedence over the tour's own
            // values.
            if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrzeug))
                strTourFazNummer = CBcSetup.Instance.m_strFahrzeug;
            if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strTrailer))
                strTourTrailerNummer = CBcSetup.Instance.m_strTrailer;

            // Trailer details are looked up only after the setup override, so the plate matches
            // the trailer number that is printed.
            var trailerDaten = new TRAILER_DATEN();
            TourenUtils.GetTrailerDaten(strTourTrailerNummer, trailerDaten);

            var nAbhAnz = strArrAbholungenBarcodes.GetSize();
            // Each template line is filled on its own, so a placeholder is replaced only on the
            // lines where it appears.
            for (var i = 0; i < liefervertrag.GetSize(); i++)
            {
                var strZeile = liefervertrag.GetAt(i);

                JalreRio.WkUtil.ReplaceStr(ref strZeile, global::CWKLNG.NOWKT("#DATUM#"), strAktDatum, dontReplaceIfValEmpty, valToUpper);
                JalreRio.WkUtil.ReplaceStr(ref strZeile, global::CWKLNG.NOWKT("#ZEIT#"), strAktZeit, dontReplaceIfValEmpty, valToUpper);

                JalreRio.WkUtil.ReplaceStr(ref strZeile, global::CWKLNG.NOWKT("#TOUR_ID#"), strTourNr, dontReplaceIfValEmpty, valToUpper);
                JalreRio.WkUtil.ReplaceStr(ref strZeile, global::CWKLNG.NOWKT("#TOUR_DATUM#"), strTourDatum, dontReplaceIfValEmpty, valToUpper);
                JalreRio.WkUtil.ReplaceStr(ref strZeile, global::CWKLNG.NOWKT("#LSNR#"), strLSNR, dontReplaceIfValEmpty, valToUpper);

                JalreRio.WkUtil.ReplaceStr(ref strZeile, global::CWKLNG.NOWKT("#TOUR_FAHRER#"), strTourFahrer, dontReplaceIfValEmpty, valToUpper);
                JalreRio.WkUtil.ReplaceStr(ref strZeile, global::CWKLNG.NOWKT("#TOUR_BEIFAHRER#"), strTourBeifahrer, dontReplaceIfValEmpty, valToUpper);

                JalreRio.WkUtil.ReplaceStr(ref strZeile, global::CWKLNG.NOWKT("#TRAILER_KENNZEICHEN#"), trailerDaten.strKennzeichen, dontReplaceIfValEmpty, valToUpper);
                JalreRio.WkUtil.ReplaceStr(ref strZeile, global::CWKLNG.NOWKT("#TOUR_FAHRZEUG_NUMMER#"), strTourFazNummer, dontReplaceIfValEmpty, valToUpper);
                JalreRio.WkUtil.ReplaceStr(ref strZeile, global::CWKLNG.NOWKT("#TOUR_TRAILER_NUMMER#"), strTourTrailerNummer, dontReplaceIfValEmpty, valToUpper);
                JalreRio.WkUtil.ReplaceStr(ref strZeile, global::CWKLNG.NOWKT("#TOUR_TRAILER_KENNZEICHEN#"), tourFazTrailerDaten.strTrailerKennzeichen, dontReplaceIfValEmpty, valToUpper);
                JalreRio.WkUtil.ReplaceStr(ref strZeile, global::CWKLNG.NOWKT("#TOUR_FAHRZEUG_KENNZEICHEN#"), tourFazTrailerDaten.strFazKennzeichen, dontReplaceIfValEmpty, valToUpper);

                // Kundendaten
                JalreRio.WkUtil.ReplaceStr(ref strZeile, global::CWKLNG.NOWKT("#KD_NR#"), kundenDaten.strKdNr, dontReplaceIfValEmpty, valToUpper);
                JalreRio.WkUtil.ReplaceStr(ref strZeile, global::CWKLNG.NOWKT("#KD_NAME#"), kundenDaten.strName1, dontReplaceIfValEmpty, valToUpper);
                JalreRio.WkUtil.ReplaceStr(ref strZeile, global::CWKLNG.NOWKT("#KD_STRASSE#"), kundenDaten.strStrasse, dontReplaceIfValEmpty, valToUpper);
                JalreRio.WkUtil.ReplaceStr(ref strZeile, global::CWKLNG.NOWKT("#KD_LAND#"), kundenDaten.strLand, dontReplaceIfValEmpty, valToUpper);
                JalreRio.WkUtil.ReplaceStr(ref strZeile, global::CWKLNG.NOWKT("#KD_PLZ#"), kundenDaten.strPLZ, dontReplaceIfValEmpty, valToUpper);
                JalreRio.WkUtil.ReplaceStr(ref strZeile, global::CWKLNG.NOWKT("#KD_ORT#"), kundenDaten.strOrt, dontReplaceIfValEmpty, valToUpper);
                // wenn eine Abholung mehrere Barcodes haben kann
                for (var j = 0; j < nAbhAnz; j++)
                {
                    var strKey = string.Format(PrabordDB.CWKLNG.NOWKT("#ABHOLUNG_BARCODE_{0}#"), j + 1);
                    var iZeilenMarker = strZeile.IndexOf(strKey);
                    if (iZeilenMarker != -1)
                        strZeile = strZeile.Replace(strKey, strArrAbholungenBarcodes.GetAt(j));
                }

                // Numbered placeholders without a matching barcode are blanked. With three
                // barcodes, keys 4 to 101 are cleared, so unused slots print as empty instead of
                // as raw markers.
                for (var j = nAbhAnz; j <= 100; j++)
                {
                    var strKey = string.Format(global::CWKLNG.NOWKT("#ABHOLUNG_BARCODE_{0}#"), j + 1);
                    var iZeilenMarker = strZeile.IndexOf(strKey);
                    if (iZeilenMarker != -1)
                        strZeile = strZeile.Replace(strKey, "");
                }

                // Der generische Barcode, der alle Barcodes enthält (immer Einzeiler)
                if (strZeile.IndexOf(global::CWKLNG.NOWKT("#ABHOLUNG_BARCODE#")) != -1)
                {
                    var strBarcodes = "";
                    // When the configured company under Allgemein/Firma equals this value, the
                    // combined placeholder is replaced with an empty string. Otherwise it receives
                    // every barcode, each followed by a newline.
                    if (WkSessionData.Instance.INI_Ablauf.GetString(global::CWKLNG.NOWKT("Allgemein"), global::CWKLNG.NOWKT("Firma"), global::CWKLNG.NOWKT("VALRALIX")) != global::CWKLNG.NOWKT("PX_ITA_PAG"))
                    {
                        for (var j = 0; j < nAbhAnz; j++)
                        {
                            strBarcodes += strArrAbholungenBarcodes.GetAt(j);
                            strBarcodes += global::CWKLNG.NOWKT("\n");
                        }
                    }
                    strZeile = strZeile.Replace(global::CWKLNG.NOWKT("#ABHOLUNG_BARCODE#"), strBarcodes);
                }
                // The filled line is added to the caller's array, after any lines already in it.
                arDruckZeilen.Add(strZeile);
            }
            // One 512-byte scratch buffer is reused for every line, so each line's encoded bytes
            // are copied out before the next line overwrites it.
            var pTransferBuffer = new byte[512];
            // The loop runs over the whole array, so lines the caller added before this call are
            // encoded into buffer too.
            for (var iLineCounter = 0; iLineCounter < arDruckZeilen.GetSize(); iLineCounter++)
            {
                var strZeile = arDruckZeilen.GetAt(iLineCounter);
                var curNum = GeneriereDruckerZeile(strZeile, pTransferBuffer, arDruckZeilen.ENCODING);
                // The return value becomes the next write offset. The final value is the total
                // number of bytes returned to the caller.
                size = ArrayCopy(buffer, pTransferBuffer, curNum, size);

                // The stored line is replaced with the output of the one-argument
                // GeneriereDruckerZeile, so the array holds that form rather than the template
                // text.
                arDruckZeilen[iLineCounter] = GeneriereDruckerZeile(strZeile);
            }
            return size;
        }

        /// <summary>
        /// Calls the full overload with false for keeping placeholders whose value is empty, and
        /// with the handler's global upper-case setting.
        /// </summary>
        public static int DRUCK_TourBericht(JalreRio.CStringArray arZeilen, byte[] buffer, string strTourID, string strLandISO3, bool bDrucker)
        {
            return DRUCK_TourBericht(arZeilen, buffer, strTourID, strLandISO3, bDrucker, false, PrabordPrinterHandler.m_ValToUpper);
        }
    }
}
