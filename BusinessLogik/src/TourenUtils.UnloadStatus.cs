/*
 * Sends the unload status of every loading unit (VE) at the current tour stop as Satzart 130
 * messages, and sends the scanned barcodes of one VE as Satzart 134 messages.
 * SendeAlleLadestati_Entladen walks the VE records of the stop taken from CBcSetup.Instance. It
 * skips records whose unload status is 0. When the caller's returns object holds entries for a VE,
 * it writes one extra message for each return item and then a message for the VE itself. The
 * configured Firma value picks how quantities and units are filled in. SendeTourVEDaten_SA134
 * writes one message per stored barcode and then deletes the stored VE data for the current tour
 * and stop.
 */
using System;
using System.Text;

using JalreRio;
using WkBase;


namespace BusinessLogik
{
    public partial class TourenUtils
    {

        #region static public void SendeAlleLadestati_Entladen(AUFTRAG_MENGEN_AENDERUNG retouren)

        /// <summary>
        /// The retouren argument may be null. It is only read from and deleted from when it belongs
        /// to the current stop and holds entries for the VE being processed. The customer number
        /// and customer-number type are worked out once, before the loop, and are passed unchanged
        /// in every Satzart 130 message this method writes.
        /// </summary>
        static public void SendeAlleLadestati_Entladen(AUFTRAG_MENGEN_AENDERUNG retouren)
        {
            string sKundenNummer;
            string sKdnummerArt;
            // GetKundenNummerUndArt gives the starting values for the customer number and its
            // type. The Tourstation query below replaces both only when it finds a row for the
            // current stop and tour.
            GetKundenNummerUndArt(CBcSetup.Instance.m_strTourPosID, out sKundenNummer, out sKdnummerArt);

            using (CDbCursorSql SqlCursor = new CDbCursorSql())
            {
                // Both IDs are put into the SQL text as literals. A null ID becomes an empty
                // string, and each single quote is doubled so that it stays inside the quoted
                // literal. For example, the stop ID O'1 is written as 'O''1'.
                SqlCursor.Open(String.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_KDNR,TOURPOS_KD_ART FROM Tourstation WHERE TOURPOS_ID = '{0}' AND TOURPOS_TOURID = '{1}'"), (CBcSetup.Instance.m_strTourPosID ?? "").Replace("'", "''"), (CBcSetup.Instance.m_strTourID ?? "").Replace("'", "''")));
                // If no Tourstation row matches, MoveFirst fails and the values from
                // GetKundenNummerUndArt are used as they are.
                if (SqlCursor.MoveFirst())
                { 
                    sKundenNummer = SqlCursor.GetString(CWKLNG.NOWKT("TOURPOS_KDNR"));
                    sKdnummerArt = SqlCursor.GetString(CWKLNG.NOWKT("TOURPOS_KD_ART"));
                }
            }

            // Create opens the VE records of the current stop. If it returns null, the method ends
            // before sending anything and there is nothing to close.
            VE_ENTLADEN_DATA oVE = VE_ENTLADEN_DATA.Create(CBcSetup.Instance.m_strTourPosID);

            if (oVE == null)
                return;

            // The stop ID is read once here. It is compared with retouren.TourPosID and is used to
            // build the return stop ID gen2.
            string strTourPosID = CBcSetup.Instance.m_strTourPosID;



            // This counter numbers the sub-units created from return items. It is declared outside
            // the loop, so the numbering runs across all VEs of the stop. For example, a VE with
            // two return items gets 999 and 998, and the next VE's first return item gets 997.
            int generated_VEID= 999;

            // This is a do-while loop, so the record Create left current is processed before the
            // first Next call. The loop ends when Next returns false.
            do
            {


                // Only VEs with a nonzero unload status produce messages. A VE with status 0 is
                // passed over and its return entries are not touched.
                if(oVE.iStatusEntladen != 0) {

                    
                    // The unload remark is decoded before it is sent. Every Satzart 130 message
                    // written for this VE, including those for its return sub-units, carries the
                    // decoded text.
                    oVE.strEntladenBem = JalreRio.WkUtil.DecodeString(oVE.strEntladenBem);

                    // An undefined assignment kind is sent as scanned, so no message for this VE
                    // has ZUORD_UNDEF.
                    if (oVE.iZuordnungArt == TOURVE_SCANBARCODE.ZUORD_UNDEF)
                        oVE.iZuordnungArt = TOURVE_SCANBARCODE.ZUORD_GESCANNT;

                    // strTHM goes only into messages written when the VE has no return entries.
                    // Every message written in the returns branch sends an empty string in that
                    // field.
                    string strTHM = oVE.GetStrTHM(CWKLNG.NOWKT(";"));

                    string strTDN = "";
                    // The TDN from the stop's movement data is only a starting value. The branches
                    // below may replace it.
                    TOURPOS_BEWEGUNGS_DATEN oTourPos = CTourBewegungsDaten.Instance.GET_TourPosDaten(CBcSetup.Instance.m_strTourID, strTourPosID);

                    if (oTourPos != null)
                        strTDN = oTourPos.strTDN;


                    // Both dates start as new COleDateTime instances and are only replaced when
                    // movement data for the tour exists. So a missing tour record still gives a
                    // date value in every message.
                    COleDateTime odatProd = new COleDateTime();
                    COleDateTime odatVE = new COleDateTime();
                    TOUR_BEWEGUNGS_DATEN oTour = CTourBewegungsDaten.Instance.GET_TourDaten(CBcSetup.Instance.m_strTourID);
                    if (oTour != null)
                        odatProd = oTour.odtProduktionsDatum;
                    if (oTour != null)
                        odatVE = oTour.odtVerladeDatum;

                    // The INI entry is read with the fixed position arguments 2 and 0 and the
                    // default "0". Any value other than "0" selects the re-capture path.
                    if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0")) != CWKLNG.NOWKT("0"))
                    {
                        // The re-capture record is looked up through GetTourPosIDFromQuelle for
                        // the current tour. When none is found, the TDN from the stop's movement
                        // data and the VE's own order number stay in place.
                        DB_RUECKERFASSUNG_DATEN rr = DB_RUECKERFASSUNG_DATEN.GetRueckerfassung(GetTourPosIDFromQuelle(CBcSetup.Instance.m_strTourID));

                        if (rr != null)
                        {
                            oVE.strOrgAuNr = rr.strOrgAuNr;
                            strTDN = rr.strLSNR;
                        }

                    }
                    else
                    {
                        // On this path the rack barcode always replaces the TDN from the movement
                        // data. The VE barcode is only used when the rack barcode is null or
                        // empty.
                        strTDN = oVE.strBarcodeGestell;

                        if (String.IsNullOrEmpty(strTDN))
                        {
                            // The Firma value comes from the Allgemein section and has a default.
                            // For the three Firma values checked here, a VE without a rack barcode
                            // gets its own barcode only when its ID starts with "PP". Otherwise
                            // the TDN stays empty. For all other Firma values the VE barcode is
                            // always taken.
                            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO") || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR")
                                || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA"))
                            {
                                // nur Prepack-VE senden
                                if (oVE.strVEID.StartsWith(CWKLNG.NOWKT("PP"))) strTDN = oVE.strBarcode;
                            }
                            else strTDN = oVE.strBarcode;
                        }

                    }

                   


                    // The VE is sent unchanged when no returns object was passed, when the object
                    // belongs to another stop, or when it has no entry for this VE ID. Only VEs
                    // that have return entries for this stop go to the else branch.
                    if (retouren == null || retouren.TourPosID != strTourPosID || !(retouren.Exists(oVE.strVEID)))
                    {



                        // The same three-value Firma check as above picks how the quantity and
                        // unit fields are filled.
                        if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO") || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR")
                            || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA"))
                        {

                            // For these Firma values, a VE at a stop that IstZielLager reports as
                            // a target warehouse is sent only if IsGeneratedByWriteSA30 recognises
                            // its ID. If that test fails, no message at all is written for the VE.
                            if (! IstZielLager(strTourPosID) || IsGeneratedByWriteSA30(oVE.strVEID))
                            {

                            // A positive container count selects the container-based quantity. The
                            // message then carries strGebEinheit as its unit. With a count of 0 or
                            // less, the pack count and pack type are used instead.
                            if (oVE.iGebindeAnz > 0)
                            {
                                // The quantity is iGebindeAnz converted by ConvertKGM with the
                                // VE's container unit. The lock flag iSperrKz and the container
                                // unit are sent in the fields that the other Firma values leave at
                                // 0 and empty.
                                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(oVE.strVEID,
                                                            0,
                                                            oVE.strLadenBem,
                                                            oVE.odtZeitLaden,
                                                            oVE.iStatusEntladen,
                                                            oVE.strEntladenBem,
                                                            oVE.odtZeitEntl,
                                                            oVE.dInkassoErhalten,
                                                            oVE.iTankfuellstandProzent,
                                                            WkIsoMasseinheit.ConvertKGM(oVE.iGebindeAnz, oVE.strGebEinheit),
                                                            oVE.strLSNr,
                                                            strTDN,
                                                            oVE.iDruckVorBetankung,
                                                            oVE.iDruckNachBetankung,
                                                            oVE.dFuellstandProzentVorBetankung,
                                                            oVE.iFeiertagBelieferung,
                                                            oVE.iNotbelieferung,
                                                            oVE.iZuordnungArt,
                                                            oVE.strArtikelNummer,
                                                            oVE.strOrgAuNr,
                                                            oVE.strBestellNr,
                                                            odatProd,
                                                            odatVE,
                                                            oVE.dLiefermengeKG,
                                                            oVE.dLiefermengeCBM,
                                                            oVE.dLiefermengeLTR,
                                                            strTHM,
                                                            oVE.RessourcenTyp,
                                                            oVE.RessourcenNummer,
                                                            oVE.strStatusKommentar,
                                                            "",
                                                            "",
                                                            oVE.iSperrKz,
                                                            oVE.strGebEinheit,
                                                            sKundenNummer,
                                                            sKdnummerArt
                                                            ,0,0,0
                                                            ,""
                                                           
                                                            );
                            }
                            else
                            {
                                // The quantity is iPackAnz converted by ConvertKGMPackArt with
                                // both the pack type and the container unit. strPackArt is sent in
                                // the unit field.
                                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(oVE.strVEID,
                                                            0,
                                                            oVE.strLadenBem,
                                                            oVE.odtZeitLaden,
                                                            oVE.iStatusEntladen,
                                                            oVE.strEntladenBem,
                                                            oVE.odtZeitEntl,
                                                            oVE.dInkassoErhalten,
                                                            oVE.iTankfuellstandProzent,
                                                            WkIsoMasseinheit.ConvertKGMPackArt(oVE.iPackAnz, oVE.strPackArt, oVE.strGebEinheit),
                                                            oVE.strLSNr,
                                                            strTDN,
                                                            oVE.iDruckVorBetankung,
                                                            oVE.iDruckNachBetankung,
                                                            oVE.dFuellstandProzentVorBetankung,
                                                            oVE.iFeiertagBelieferung,
                                                            oVE.iNotbelieferung,
                                                            oVE.iZuordnungArt,
                                                            oVE.strArtikelNummer,
                                                            oVE.strOrgAuNr,
                                                            oVE.strBestellNr,
                                                            odatProd,
                                                            odatVE,
                                                            oVE.dLiefermengeKG,
                                                            oVE.dLiefermengeCBM,
                                                            oVE.dLiefermengeLTR,
                                                            strTHM,
                                                            oVE.RessourcenTyp,
                                                            oVE.RessourcenNummer,
                                                            oVE.strStatusKommentar,
                                                            "",
                                                            "",
                                                            oVE.iSperrKz,
                                                            oVE.strPackArt,
                                                            sKundenNummer,
                                                            sKdnummerArt,0,0,0,""
                                                            );
                            }
                            }
                        }
                        else
                        {
                            // For every other Firma value, the raw pack count is sent with no unit
                            // conversion. The lock flag is sent as 0 and the unit field as an
                            // empty string.
                            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(oVE.strVEID,
                                                    0,
                                                    oVE.strLadenBem,
                                                    oVE.odtZeitLaden,
                                                    oVE.iStatusEntladen,
                                                    oVE.strEntladenBem,
                                                    oVE.odtZeitEntl,
                                                    oVE.dInkassoErhalten,
                                                    oVE.iTankfuellstandProzent,
                                                    oVE.iPackAnz,
                                                    oVE.strLSNr,
                                                    strTDN,
                                                    oVE.iDruckVorBetankung,
                                                    oVE.iDruckNachBetankung,
                                                    oVE.dFuellstandProzentVorBetankung,
                                                    oVE.iFeiertagBelieferung,
                                                    oVE.iNotbelieferung,
                                                    oVE.iZuordnungArt,
                                                    oVE.strArtikelNummer,
                                                    oVE.strOrgAuNr,
                                                    oVE.strBestellNr,
                                                    odatProd,
                                                    odatVE,
                                                    oVE.dLiefermengeKG,
                                                    oVE.dLiefermengeCBM,
                                                    oVE.dLiefermengeLTR,
                                                    strTHM,
                                                    oVE.RessourcenTyp,
                                                    oVE.RessourcenNummer,
                                                    oVE.strStatusKommentar,
                                                    "",
                                                    "",
                                                    0,
                                                    "",
                                                    sKundenNummer,
                                                    sKdnummerArt, 0, 0, 0, ""
                                                        );
                        }
                    }
                    else
                    {


                        // This sums the iMenge values of all return items for this VE. It only
                        // affects the final message for Firma values outside the group, where it
                        // is subtracted from the pack count.
                        int iPacksScanned = 0;

                        // FilterVEID narrows the returns object down to the entries of this VE. A
                        // null result means no sub-unit messages are written and iPacksScanned
                        // stays 0.
                        AUFTRAG_MENGEN_AENDERUNG retouren1 =  retouren.FilterVEID(oVE.strVEID);
                        // Sub-units created from returns are sent with this stop ID: the last
                        // three characters of the current stop ID are replaced by " -2". For
                        // example, "4711-01" becomes "4711 -2". Stop IDs shorter than three
                        // characters are passed to JalreRio.StringUtils.Substring with a negative
                        // length.
                        string gen2 = JalreRio.StringUtils.Substring(strTourPosID,0,strTourPosID.Length -3)+ CWKLNG.NOWKT(" -2");
                        if (retouren1 != null)
                        {
                            // Each return item produces one Satzart 130 message for a separate
                            // sub-unit. It takes the next counter value, whatever its status or
                            // quantity.
                            foreach (AUFTRAG_MENGEN_AENDERUNG_ITEM retoure in retouren1.Daten)
                            {

                                // The sub-unit ID is the VE ID, the separator SEP and the counter.
                                // For example, VE "V1" with counter 999 gives "V1", then SEP, then
                                // "999".
                                string prefix = retoure.strVEID + AUFTRAG_MENGEN_AENDERUNG_ITEM.SEP + generated_VEID.ToString();


                                iPacksScanned += retoure.iMenge;
                                double dMengenKG;
                                if (retoure.gebEinheit != WkIsoMasseinheit.KGM)
                                {
                                    dMengenKG = retoure.iMenge; 
                                }
                                else
                                {
                                    dMengenKG = WkIsoMasseinheit.ConvertKGM(retoure.iMenge, retoure.MengenEinheit);
                                }


                                // The sub-unit message uses the default load status from CBcSetup
                                // and the return item's own status as its unload status. It sends
                                // the item's quantity and MengenEinheit. Every other field is
                                // copied from the VE, except that strTHM and the lock flag are
                                // left empty and 0.
                                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(prefix,
                                                        CBcSetup.Instance.m_nVEStatLadenDefault,
                                                        oVE.strLadenBem,
                                                        oVE.odtZeitLaden,
                                                        retoure.iStatus,
                                                        oVE.strEntladenBem,
                                                        oVE.odtZeitEntl,
                                                        oVE.dInkassoErhalten,
                                                        oVE.iTankfuellstandProzent,
                                                        dMengenKG,
                                                        oVE.strLSNr,
                                                        strTDN,
                                                        oVE.iDruckVorBetankung,
                                                        oVE.iDruckNachBetankung,
                                                        oVE.dFuellstandProzentVorBetankung,
                                                        oVE.iFeiertagBelieferung,
                                                        oVE.iNotbelieferung,
                                                        oVE.iZuordnungArt,
                                                        oVE.strArtikelNummer,
                                                        oVE.strOrgAuNr,
                                                        oVE.strBestellNr,
                                                        odatProd,
                                                        odatVE,
                                                        oVE.dLiefermengeKG,
                                                        oVE.dLiefermengeCBM,
                                                        oVE.dLiefermengeLTR,
                                                        "",
                                                        oVE.RessourcenTyp,
                                                        oVE.RessourcenNummer,
                                                        oVE.strStatusKommentar,
                                                        "",
                                                        "",
                                                        0,
                                                        retoure.MengenEinheit,
                                                        sKundenNummer,
                                                        sKdnummerArt
                                                        ,0,0,0
                                                        ,""
                                                        );

                                // Only for the three grouped Firma values is the sub-unit also
                                // written through WriteSA30 under the return stop ID gen2. The
                                // SA30 record is given the same counter value as the Satzart 130
                                // sub-unit ID.
                                if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO") || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR")
                                   || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA")
                                    )
                                {

                                    // Here the quantity is converted with the item's container
                                    // unit, gebEinheit, and the item's pack type is passed along.
                                    // The rack barcode is passed in the last argument.
                                    oVE.WriteSA30(CBcSetup.Instance.m_strTourPosID, gen2,
                                                                                        JalreRio.WkIsoMasseinheit.ConvertKGM(retoure.iMenge, retoure.gebEinheit),
                                                                                          retoure.packArt,
                                                                                          CBcSetup.Instance.m_nVEStatLadenDefault,
                                                                                          retoure.iStatus, generated_VEID, retoure.gebEinheit, retoure.MengenEinheit,
                                                                                          oVE.strBarcodeGestell);

                                }
                                // The counter is decremented after each item, whether or not
                                // WriteSA30 was called. This keeps each sub-unit number of the
                                // stop unique within this call.
                                generated_VEID--;
                            }

                        }




                        // For the grouped Firma values, the VE itself is sent with the default
                        // unload status from CBcSetup instead of its own status. It is sent with
                        // its full quantity, not reduced by the returned amounts.
                        if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO") || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR")
                            || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA")
                            )
                        {
                            if (oVE.iGebindeAnz > 0)
                            {
                                // The container unit is looked up by VE ID through
                                // GetGebindeEinheit and not taken from the VE record. The same
                                // unit is used for the conversion and sent in the unit field.
                                String gebEinheit = GetGebindeEinheit(oVE.strVEID);
                                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(oVE.strVEID,
                                                                    0,
                                                                    oVE.strLadenBem,
                                                                    oVE.odtZeitLaden,
                                                                    CBcSetup.Instance.m_nVEStatEntladenDefault,
                                                                    oVE.strEntladenBem,
                                                                    oVE.odtZeitEntl,
                                                                    oVE.dInkassoErhalten,
                                                                    oVE.iTankfuellstandProzent,
                                                                    JalreRio.WkIsoMasseinheit.ConvertKGM(oVE.iGebindeAnz, gebEinheit),
                                                                    oVE.strLSNr,
                                                                    strTDN,
                                                                    oVE.iDruckVorBetankung,
                                                                    oVE.iDruckNachBetankung,
                                                                    oVE.dFuellstandProzentVorBetankung,
                                                                    oVE.iFeiertagBelieferung,
                                                                    oVE.iNotbelieferung,
                                                                    oVE.iZuordnungArt,
                                                                    oVE.strArtikelNummer,
                                                                    oVE.strOrgAuNr,
                                                                    oVE.strBestellNr,
                                                                    odatProd,
                                                                    odatVE,
                                                                    oVE.dLiefermengeKG,
                                                                    oVE.dLiefermengeCBM,
                                                                    oVE.dLiefermengeLTR,
                                                                    "",
                                                                    oVE.RessourcenTyp,
                                                                    oVE.RessourcenNummer,
                                                                    oVE.strStatusKommentar,
                                                                    "",
                                                                    "",
                                                                    0,
                                                                    gebEinheit,
                                                                     sKundenNummer, sKdnummerArt
                                                                     ,0,0,0  
                                                                     ,"" 
                                                                    );
                            }
                            else
                            {
                                // With no containers, the pack count is converted by ConvertKGM
                                // with the VE's container unit, and the pack type is sent in the
                                // unit field.
                                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(oVE.strVEID,
                                                                    0,
                                                                    oVE.strLadenBem,
                                                                    oVE.odtZeitLaden,
                                                                    CBcSetup.Instance.m_nVEStatEntladenDefault,
                                                                    oVE.strEntladenBem,
                                                                    oVE.odtZeitEntl,
                                                                    oVE.dInkassoErhalten,
                                                                    oVE.iTankfuellstandProzent,
                                                                    JalreRio.WkIsoMasseinheit.ConvertKGM(oVE.iPackAnz, oVE.strGebEinheit),
                                                                    oVE.strLSNr,
                                                                    strTDN,
                                                                    oVE.iDruckVorBetankung,
                                                                    oVE.iDruckNachBetankung,
                                                                    oVE.dFuellstandProzentVorBetankung,
                                                                    oVE.iFeiertagBelieferung,
                                                                    oVE.iNotbelieferung,
                                                                    oVE.iZuordnungArt,
                                                                    oVE.strArtikelNummer,
                                                                    oVE.strOrgAuNr,
                                                                    oVE.strBestellNr,
                                                                    odatProd,
                                                                    odatVE,
                                                                    oVE.dLiefermengeKG,
                                                                    oVE.dLiefermengeCBM,
                                                                    oVE.dLiefermengeLTR,
                                                                    "",
                                                                    oVE.RessourcenTyp,
                                                                    oVE.RessourcenNummer,
                                                                    oVE.strStatusKommentar,
                                                                    "",
                                                                    "",
                                                                    0,
                                                                    oVE.strPackArt,
                                                                     sKundenNummer, sKdnummerArt,0,0,0,""
                                                                    );
                            }
                 }
                        else
                        {


                    // For other Firma values, the VE is sent with its own unload status and the
                    // pack count minus the returned amount. For example, 10 packs with return
                    // items of 3 and 2 are sent as 5.
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(oVE.strVEID,
                                0,
                                oVE.strLadenBem,
                                oVE.odtZeitLaden,
                                oVE.iStatusEntladen,
                                oVE.strEntladenBem,
                                oVE.odtZeitEntl,
                                oVE.dInkassoErhalten,
                                oVE.iTankfuellstandProzent,
                                oVE.iPackAnz - iPacksScanned,
                                oVE.strLSNr,
                                strTDN,
                                oVE.iDruckVorBetankung,
                                oVE.iDruckNachBetankung,
                                oVE.dFuellstandProzentVorBetankung,
                                oVE.iFeiertagBelieferung,
                                oVE.iNotbelieferung,
                                oVE.iZuordnungArt,
                                oVE.strArtikelNummer,
                                oVE.strOrgAuNr,
                                oVE.strBestellNr,
                                odatProd,
                                odatVE,
                                oVE.dLiefermengeKG,
                                oVE.dLiefermengeCBM,
                                oVE.dLiefermengeLTR,
                                "",
                                oVE.RessourcenTyp,
                                oVE.RessourcenNummer,
                                oVE.strStatusKommentar,
                                "",
                                "",
                                0,
                                "",
                                 sKundenNummer, sKdnummerArt, 0, 0, 0, ""
                                   );

                        }
                        // This runs last in the returns branch, after the VE's own message has
                        // been written. It is given this VE's ID.
                        retouren.Delete(oVE.strVEID);
                    }

                }

            } while (oVE.Next());

            // The VE records are closed once the loop has passed the last record. This point is
            // only reached when Create returned a non-null object.
            oVE.Close();


        }




        #endregion


        #region static public void SendeTourVEDaten_SA134(string strVEID, string strMitarbeiterRFID)

        /// <summary>
        /// The barcodes are taken from the movement data for the current tour, the current stop and
        /// the given VE ID. When the lookup returns null, nothing is sent and nothing is deleted.
        /// </summary>
        static public void SendeTourVEDaten_SA134(string strVEID, string strMitarbeiterRFID)
        {
            TOURVE_BEWEGUNGS_DATEN[] VE = null;
            VE = CTourBewegungsDaten.Instance.GET_TourVEDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, strVEID);

            if (VE != null)
            {


                // The employee field is filled only for one specific Firma value, and then it
                // holds the decoded RFID argument. For every other Firma value an empty string is
                // sent.
                string strMitarbeiter = string.Empty;
                if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO"))
                    strMitarbeiter = WkUtil.DecodeString(strMitarbeiterRFID);

                // Each returned VE record is processed in order, and within it each barcode in
                // list order. So the messages follow the order of the stored data.
                for (int m = 0; m < VE.Length; m++)
                {
                    // A record without a barcode list is skipped, and so is a null entry inside a
                    // list. Neither stops the remaining barcodes from being sent.
                    if (VE[m].m_aTourVEBarcodes != null)
                    {
                        for (int i = 0; i < VE[m].m_aTourVEBarcodes.Count; i++)
                        {
                            TOURVE_SCANBARCODE oVEData = VE[m].m_aTourVEBarcodes[i];
                            if (oVEData != null)
                            {
                                // Each message carries the barcode, its delivery-note position ID
                                // and its assignment kind, plus the same employee value for all
                                // barcodes.
                                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart134(oVEData.strBarcode, oVEData.strLSPosID, oVEData.iZuordArt, strMitarbeiter);
                            }
                        } // end for 
                    }
                } // end for 

                // The stored VE data is deleted only after all barcodes have been written. This
                // happens even when no record had any barcodes.
                CTourBewegungsDaten.Instance.DELETE_TourVEDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, strVEID);
            }
        }
        #endregion

    }

}
