/*
 * Runs the tour-completion workflow as a chain of non-blocking modal dialogs. Each step is a
 * private method whose dialog callback calls the next step, so control only moves forward from
 * inside callbacks. A cancel usually ends the chain with ReturnToParent(true). The chain is
 * steered by shared state: m_bTourAbgeben selects the hand-over path (TourAbgeben, its checklist),
 * m_iGasRueckerfassung selects how the tank level is obtained, and CBcSetup.Instance.m_strTourID
 * names the tour whose km reading, toll, tank level and status are stored and reported. Every path
 * that gets through ends in TourAbschliessenBeenden, which shows the tour evaluation and then
 * calls TourAbschliessenDone.
 */
using System.Text;
using JalreRio;
using Interfaces;

namespace BusinessLogik
{
    public partial class PrabordDlg : PrabordBasePage, IHasFktForUIThread
    {
        #region (Methoden)

        /// <summary>
        /// Entry step of tour completion. When the INI key BrennTreibstoffe under "Gas-/Gefahr- u.
        /// Kühltransport" is 0, it goes straight to TourAbschliessen. Otherwise it first shows the
        /// BrennTreibstoffeLademenge dialog in mode 1 and continues only after OK.
        /// </summary>
        private void AnfangsMengenErfassen()
        {
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("BrennTreibstoffe"), 0) == 0)
            {
                TourAbschliessen();
                return;
            }
            else
            {
                // DoModalNotBlocking returns at once, so the rest of the flow lives in the
                // callback. The return below keeps this method from also calling TourAbschliessen
                // directly. A result that is neither CANCEL nor OK runs neither branch.
                BrennTreibstoffeLademenge.ShowDialog(m_GrafikAdapter, this, 1).DoModalNotBlocking(
                (sender, ergebnis) =>
                    {
                        if (ergebnis.Status == WkModalDlgResult.CANCEL)
                        {
                            // On cancel, completion is abandoned and TourAbschliessen is never
                            // reached from this dialog.
                            sender.ReturnToParent(true);
                        }
                        if (ergebnis.Status == WkModalDlgResult.OK)
                        {
                            TourAbschliessen();
                        }
                    });
                return;
            }
        }


        /// <summary>
        /// Tour abschliessen
        /// </summary>
        private void TourAbschliessen()
        {
            // When m_bTourAbgeben is set, the hand-over path runs instead of normal completion: a
            // km dialog, then a computed tank level, then TourAbgeben. None of the steps after
            // this block apply in that case, because of the return at its end.
            if (m_bTourAbgeben == true)
            {
                // The km dialog is preloaded with the last stored manual km reading from
                // TourenUtils.GetKmManuell.
                CKilometerBearb.ShowPage(m_GrafikAdapter, this, false, TourenUtils.GetKmManuell()).DoModalNotBlocking(
                (sender, ergebnis) =>
                {
                    CKilometerBearb bearb = (CKilometerBearb)sender;
                    bool bOk = ((CKilometerBearb)sender).bOk;
                    // Both a CANCEL status and bOk being false abort. So a dialog closed without
                    // confirming its value also stops the hand-over, and nothing is stored.
                    if (ergebnis.Status == WkModalDlgResult.CANCEL || bOk == false)
                    {
                        sender.ReturnToParent(true);
                        return;
                    }

                    TourenUtils.SetKmManuell(bearb.dKmStandManuell); //aktuellen KMStand sichern
                    // End tank level = start level + loaded source quantity − refuelled quantity
                    // in "KG" units. For example, 500 + 1200 − 900 = 800. The sum is built in a
                    // long but stored through an int cast.
                    int iTanfuellstandErsterLadevorgang = CTourBewegungsDaten.Instance.GET_TourDaten(CBcSetup.Instance.m_strTourID).iTankFuellstandTourStart;
                    int iSummeAbgetankt = TourenUtils.GetSumAbgetankteMengeInEinheit(CBcSetup.Instance.m_strTourID, CWKLNG.NOWKT("KG"));
                    int iSummeGeladen = (int)CTourBewegungsDaten.Instance.GET_SumLademengeQuelleZurTour(CBcSetup.Instance.m_strTourID);
                    long lTankfuellstand = iTanfuellstandErsterLadevorgang + iSummeGeladen - iSummeAbgetankt;
                    CTourBewegungsDaten.Instance.SetTankFuellstandTourEnde(CBcSetup.Instance.m_strTourID, (int)lTankfuellstand);
                    TourAbgeben(bearb.dKmStandManuell, lTankfuellstand);
                });
                return;
            }
            // When LadevorgangKurz is "3", the current position is a warehouse target and its
            // status is still below Beendet, the position is closed and a Satzart120 is written
            // with the fixed arguments shown. This happens before any km processing.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LadevorgangKurz"), CWKLNG.NOWKT("0"), 0) == CWKLNG.NOWKT("3")
                && TourenUtils.IstZielLager(CBcSetup.Instance.m_strTourPosID)
                && TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID) < TourposStatus.Beendet)
            {
                // status auf 'beendet'
                TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);
                // ggf nachricht nach zentrale schicken //Ladung hier immer 'fremd'
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0d, -999, -999);
            }

            // Every normal (non-hand-over) completion runs AktualisiereKmStand(false) before
            // deciding whether to ask for the km reading.
            TourenUtils.AktualisiereKmStand(false);

            // A FahrerID value above 0 in the Services section marks login with a vehicle. In that
            // case the stored vehicle plate in ThreadData is cleared here.
            bool bFahrerMitFazAnmeldung = (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Services"), CWKLNG.NOWKT("FahrerID"), 0) > 0);
            if (bFahrerMitFazAnmeldung)
            {
                ThreadData.Instance.m_strFazKennzeichen = string.Empty;
            }

            string strKmStandAendernBeiTour = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("KmStandAendernBeiTour"), CWKLNG.NOWKT("0"));
            // The km dialog is needed for that login mode or for KmStandAendernBeiTour values "2"
            // to "7". Any other value, including the default "0", skips it.
            if (bFahrerMitFazAnmeldung || strKmStandAendernBeiTour == CWKLNG.NOWKT("2") || strKmStandAendernBeiTour == CWKLNG.NOWKT("3")
                || strKmStandAendernBeiTour == CWKLNG.NOWKT("4") || strKmStandAendernBeiTour == CWKLNG.NOWKT("5")
                || strKmStandAendernBeiTour == CWKLNG.NOWKT("6") || strKmStandAendernBeiTour == CWKLNG.NOWKT("7"))
            {
                // Mode 10 never shows this dialog. It uses the stored manual km reading further
                // below instead.
                if (m_iGasRueckerfassung != 10)
                {
                    CKilometerBearb.ShowPage(m_GrafikAdapter, this, true, TourenUtils.GetKmManuell()).DoModalNotBlocking(
                    (sender, ergebnis) =>
                    {
                        // The soft keyboard is hidden whichever way the dialog was closed.
                        m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                        if (((CKilometerBearb)sender).bOk == false)
                        {
                            // On abort, the target address text is refreshed and the page returns
                            // to its parent. No km reading, toll or tour state is written.
                            AktualisiereZielAdresseText();
                            sender.ReturnToParent(true);
                            return;
                        }

                        double dKmStandManuell = ((CKilometerBearb)sender).dKmStandManuell;
                        double dMautManuell = ((CKilometerBearb)sender).dMautManuell;
                        // The km reading and toll are saved and reported first. Only then does the
                        // resource-change step continue the chain.
                        VerarbeiteKilometerstandTourende(strKmStandAendernBeiTour, dKmStandManuell, dMautManuell);
                        TourAbschliessenRessourcenWechsel(dKmStandManuell, dMautManuell);
                    });
                    return;
                }
            }

            // Reached when no km dialog was needed, or in mode 10. Mode 10 still records the
            // stored manual km reading with zero toll. The other modes pass zeros and skip
            // VerarbeiteKilometerstandTourende entirely.
            if (m_iGasRueckerfassung == 10)
            {
                double dKm = TourenUtils.GetKmManuell();
                VerarbeiteKilometerstandTourende(strKmStandAendernBeiTour, dKm, 0);
                TourAbschliessenRessourcenWechsel(dKm, 0);
            }
            else
            {
                TourAbschliessenRessourcenWechsel(0, 0);
            }
        }

        /// <summary>
        /// Tour abgeben und wieder bereitstellen
        /// Anwendungsfall: es wird das Transport Unternehmen ohne Tour beendet
        /// </summary>
        /// <param name="dKmStandManuell">der aktuelle Km stand</param>
        /// <param name="lTankfuellstand">der aktuelle Tankfüllstand</param>
        private void TourAbgeben(double dKmStandManuell, long lTankfuellstand)
        {
            // Loads the vehicle and trailer numbers linked to the tour, then looks up their master
            // data to decide whether to ask about detaching the trailer.
            DB_TOUR_FAZ_TRAILER_DATEN TourFahrzeugDaten = new DB_TOUR_FAZ_TRAILER_DATEN();
            TourenUtils.GetTourFazTrailerDaten(CBcSetup.Instance.m_strTourID, TourFahrzeugDaten);
            FAHRZEUG_DATEN FazDaten = new FAHRZEUG_DATEN();
            // GetFahrzeugDaten fills FazDaten. When the lookup fails or strGestellFahrzeug is not
            // "1", the else branch runs and repeats the same lookup below.
            if (TourenUtils.GetFahrzeugDaten(TourFahrzeugDaten.strFazNummer, FazDaten)
                && FazDaten.strGestellFahrzeug == CWKLNG.NOWKT("1"))
            {
                TourAbgeben_Checkliste(dKmStandManuell, lTankfuellstand);
                return;
            }
            else
            {
                // Both flags start false, so a trailer or vehicle without a record counts as not
                // permanent and the question is skipped.
                bool bTrailerPermanent = false;
                bool bFazPermanent = false;

                TRAILER_DATEN TrailerDaten = new TRAILER_DATEN();
                if (TourenUtils.GetTrailerDaten(TourFahrzeugDaten.strTrailerNummer, TrailerDaten)
                    && TrailerDaten.strGestellFahrzeug == (CWKLNG.NOWKT("0")))
                {
                    bTrailerPermanent = true;
                }
                if (TourenUtils.GetFahrzeugDaten(TourFahrzeugDaten.strFazNummer, FazDaten)
                    && FazDaten.strGestellFahrzeug == (CWKLNG.NOWKT("0")))
                {
                    bFazPermanent = true;
                }

                if (bTrailerPermanent && bFazPermanent)
                {
                    // The question is asked only when both the trailer and the vehicle have
                    // strGestellFahrzeug "0". Yes writes Satzart190 for the trailer with the km
                    // reading and clears the trailer. No leaves it as it is. Both answers continue
                    // to TourAbgeben_Checkliste.
                    ShowQuestion(JalreRio.LNG.DE(CWKLNG.WKT_(100111)), (s1, r1) =>
                    {
                        // Satzart190 must be written before m_strTrailer is emptied on the next
                        // line, because it takes the trailer id from that field.
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart190(CBcSetup.Instance.m_strTrailer, dKmStandManuell,
                            "", 0);
                        // The in-memory trailer and the SETUP_HAENGER setup entry are cleared
                        // together, so both hold an empty value afterwards.
                        CBcSetup.Instance.m_strTrailer = "";
                        CBcSetup.Instance.WriteSetup(PrabordDB.CWKLNG.NOWKT("SETUP_HAENGER = ''"));

                        TourAbgeben_Checkliste(dKmStandManuell, lTankfuellstand);
                    },
                    (s2, r2) =>
                    {
                        TourAbgeben_Checkliste(dKmStandManuell, lTankfuellstand);
                    });
                }
                else
                {
                    TourAbgeben_Checkliste(dKmStandManuell, lTankfuellstand);
                }
            }
        }

        /// <summary>
        /// Abgabe Tour: gibt es eine Checkliste bei Tätigkeitsbeginn
        /// </summary>
        /// <param name="dKmStandManuell">der aktuelle Km Stand</param>
        /// <param name="lTankfuellstand">der aktuelle Tankfüllstand</param>
        private void TourAbgeben_Checkliste(double dKmStandManuell, long lTankfuellstand)
        {
            // bei tour abgeben: es ist ggf eine checkliste erforderlich
            // "aktion begonnen" aus ini lesen und in int wandeln
            string strAktionBegonnen = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"), CWKLNG.NOWKT("Taetigkeit_7"), CWKLNG.NOWKT("0"));
            // Taetigkeit_7 under Checklisten holds an activity id as a string. WkUtil.ToInt
            // converts it, and GetAktionCheckListenID maps that activity to its checklist id.
            int iAktionBegonnenID = WkUtil.ToInt(strAktionBegonnen);
            int iAktionBegonnenChecklisteID = TourenUtils.GetAktionCheckListenID(iAktionBegonnenID);

            // gibt es ueberhaupt eine checkliste?
            if (CCheckListe.ShowCheckListe(iAktionBegonnenChecklisteID))
            {
                ThreadData.Instance.m_nCurActivity = iAktionBegonnenID; // muss gesetzt sein, weil im showcheckliste mit curactivity gearbeitet wird
                // The vehicle state is set to that activity and Satzart211 is written before the
                // checklist opens. So the activity change is reported even if the checklist is
                // later cancelled.
                WkSessionData.Instance.Set_VEHICLE_STATE(iAktionBegonnenID);
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);  // Meldung an Zentrale

                CCheckListe.ShowDialog(m_GrafikAdapter, this, iAktionBegonnenChecklisteID, strAktionBegonnen, true).DoModalNotBlocking(
                (sender, ergebnis) =>
                {
                    if (ergebnis.Status == WkModalDlgResult.CANCEL)
                    {
                        sender.ReturnToParent(true);
                        return;
                    }
                    if (ergebnis.Status == WkModalDlgResult.OK)
                    { 
                        // This is reached only from the hand-over path. While m_bTourAbgeben is
                        // still set, BestaetigungTourAbschluss skips its confirmation dialogs and
                        // continues with zero toll and an empty remark.
                        BestaetigungTourAbschluss(lTankfuellstand, dKmStandManuell, 0, "");
                    }
                });
                return;
            }
            // Without a checklist, the hand-over continues exactly as after a confirmed checklist.
            BestaetigungTourAbschluss(lTankfuellstand, dKmStandManuell, 0, "");
            return;
        }

        /// <summary>
        /// Verarbeitet den Kilometerstand am Tourende und versendet aktuell diverse Nachrichten
        /// </summary>
        /// <param name="strKmStandAendernBeiTour">Modus für die Kilometerstandserfassung am Tourende</param>
        /// <param name="dKmStandManuell">Neuer Kontrollzählerstand</param>
        private void VerarbeiteKilometerstandTourende(string strKmStandAendernBeiTour, double dKmStandManuell, double dMautManuell)
        {
            // The km reading is stored twice: as the manual km value and as the tour's end reading
            // in the movement data.
            TourenUtils.SetKmManuell(dKmStandManuell); //aktuellen KMStand sichern 
            CTourBewegungsDaten.Instance.SetKilomterstandBeiTourEnde(CBcSetup.Instance.m_strTourID, dKmStandManuell);
            // m_dLetzteLaufendeKM is reset to 0 before the display step, so the difference shown
            // equals dKmStandManuell itself. For example, 1234.6 shows " | 1235 km" in compact
            // mode, 7.34 shows " 07.3 km" otherwise, and 0 or less shows " | 0 km".
            ThreadData.Instance.m_dLetzteLaufendeKM = 0;
            if (ExistsElement(CWKLNG.NOWKT("IDC_LAUFENDE_KM")))
            {
                IWkGrafikElement elementKmStand = GetElement(CWKLNG.NOWKT("IDC_LAUFENDE_KM"));
                if (dKmStandManuell - ThreadData.Instance.m_dLetzteLaufendeKM <= 0)
                {
                    m_GrafikAdapter.UpdateText(elementKmStand, CWKLNG.NOWKT(" | 0 km"));
                }
                else if (m_Compact == true)
                {
                    m_GrafikAdapter.UpdateText(elementKmStand, string.Format(CWKLNG.NOWKT(" | {0:###0} km"),
                        dKmStandManuell - ThreadData.Instance.m_dLetzteLaufendeKM));
                }
                else
                {
                    m_GrafikAdapter.UpdateText(elementKmStand, string.Format(CWKLNG.NOWKT(" {0:00.0} km"),
                        dKmStandManuell - ThreadData.Instance.m_dLetzteLaufendeKM));
                }
            }
            // Toll is stored only for modes "3" and "4", and only while m_iTourStatus is 3. Other
            // modes ignore dMautManuell here.
            if (strKmStandAendernBeiTour == CWKLNG.NOWKT("3") || strKmStandAendernBeiTour == CWKLNG.NOWKT("4"))
            {
                // Maut
                if (CBcSetup.Instance.m_iTourStatus == 3)
                {
                    CTourBewegungsDaten.Instance.SetMautBeiTourEnde(CBcSetup.Instance.m_strTourID, dMautManuell);
                }
            }

            // Kilometerstand mit vorübergehendem Tourstatus melden
            int iTankfuellstandTourStart = 0;
            // GET_TourDaten may return null. The start tank level then stays 0 in the message
            // below.
            TOUR_BEWEGUNGS_DATEN tourDaten = CTourBewegungsDaten.Instance.GET_TourDaten(CBcSetup.Instance.m_strTourID);
            if (tourDaten != null)
            {
                iTankfuellstandTourStart = tourDaten.iTankFuellstandTourStart;
            }
            // The tour status is set to 11 just for the Satzart110 write and then restored to its
            // previous value. So the stored status is the same after the call as before it.
            int iTourStatAlt = TourenUtils.GetTourStat(CBcSetup.Instance.m_strTourID);
            TourenUtils.UpdateTourStat(11, CBcSetup.Instance.m_strTourID);
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart110(CBcSetup.Instance.m_strTourID, iTankfuellstandTourStart,
                dKmStandManuell, 0, "", 0, 0);
            TourenUtils.UpdateTourStat(iTourStatAlt, CBcSetup.Instance.m_strTourID);
        }

        /// <summary>
        /// Prüfen, ob ein Wechsel der Ressourcen durchzuführen ist
        /// </summary>
        /// <param name="dKmStandManuell">Neuer km Standd</param>
        /// <param name="dMautManuell">neue Maut</param>
        private void TourAbschliessenRessourcenWechsel(double dKmStandManuell, double dMautManuell)
        {
            // A RessourcenWechsel value of 0 skips resource handling and goes straight to the
            // checklist step.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("RessourcenVerwaltung"), CWKLNG.NOWKT("RessourcenWechsel"), 0) == 0)
            {
                TourAbschliessenCheckListe(dKmStandManuell, dMautManuell);
                return;
            }
            else
            {
                bool bRessourcenVorhanden = false;
                // Each non-empty setup field (vehicle, trailer, WAB vehicle, WAB trailer) queues
                // removal of its resource type in the handler. If all four are empty, no dialog is
                // shown.
                TourRessourcenHandler ressourcenHandler = new TourRessourcenHandler();
                if (string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrzeug) == false)
                {
                    ressourcenHandler.RemoveRessource((int)RessourcenTyp.eZugmittel);
                    bRessourcenVorhanden = true;
                }
                if (string.IsNullOrEmpty(CBcSetup.Instance.m_strTrailer) == false)
                {
                    ressourcenHandler.RemoveRessource((int)RessourcenTyp.eTrailer);
                    bRessourcenVorhanden = true;
                }
                if (string.IsNullOrEmpty(CBcSetup.Instance.m_strWABFahrzeug) == false)
                {
                    ressourcenHandler.RemoveRessource((int)RessourcenTyp.eWABZugmittel);
                    bRessourcenVorhanden = true;
                }
                if (string.IsNullOrEmpty(CBcSetup.Instance.m_strWABTrailer) == false)
                {
                    ressourcenHandler.RemoveRessource((int)RessourcenTyp.eWABTrailer);
                    bRessourcenVorhanden = true;
                }
                if (bRessourcenVorhanden == false)
                {
                    TourAbschliessenCheckListe(dKmStandManuell, dMautManuell);
                    return;
                }
                else
                {
                    // The callback ignores the dialog result. Closing the resource dialog in any
                    // way still continues to the checklist step.
                    CRessourcenAktion.ShowDialog(m_GrafikAdapter, this, false, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID,
                            ressourcenHandler).DoModalNotBlocking(
                        (sender, ergebnis) =>
                        {
                            TourAbschliessenCheckListe(dKmStandManuell, dMautManuell);
                        });
                }
            }
        }

        /// <summary>
        /// Prüfen, ob eine Checkliste existiert und diese auch anzeigen 
        /// </summary>
        /// <param name="dKmStandManuell">Neuer km Standd</param>
        /// <param name="dMautManuell">neue Maut</param>
        private void TourAbschliessenCheckListe(double dKmStandManuell, double dMautManuell)
        {
            // When InstanceIsInvalid is set, the chain stops here without any dialog or further
            // writes.
            if (InstanceIsInvalid == true)
            {
                return;
            }

            // Routing by mode. Mode 10 uses the combined km/checklist dialog. Mode 11 goes
            // straight to the tank-level dialog, and its tour-end checklist is offered later in
            // OnTourBerichtDrucken. All other modes show the tour-end checklist if one exists.
            if (m_iGasRueckerfassung == 10)
            {
                TourAbschliessenChecklisteTankfuellstand(dKmStandManuell, dMautManuell);
                return;
            }

            if (m_iGasRueckerfassung == 11)
            {
                TourAbschliessenTankfuellstand(dKmStandManuell, dMautManuell);
                return;
            }

            if (CCheckListe.ShowCheckListe(CCheckListe.CHECKLISTE_TOUR_ENDE))
            {
                CCheckListe.ShowDialog(m_GrafikAdapter, this, CCheckListe.CHECKLISTE_TOUR_ENDE, "", true).DoModalNotBlocking(
                    (sender, ergebnis) =>
                    {
                        // Any status other than OK returns to the parent, so the tank-level step
                        // is skipped.
                        if (ergebnis.Status == WkModalDlgResult.OK)
                        {
                            TourAbschliessenTankfuellstand(dKmStandManuell, dMautManuell);
                            return;
                        }
                        else
                        {
                            sender.ReturnToParent(true);
                            return;
                        }
                    }
                    );
                return;
            }

            // Keine Checkliste
            TourAbschliessenTankfuellstand(dKmStandManuell, dMautManuell);
        }

        /// <summary>
        /// Tankfüllstand am Tourende ermitteln und ggf erfassen
        /// </summary>
        /// <param name="dKmStandManuell">Neuer km Standd</param>
        /// <param name="dMautManuell">neue Maut</param>
        private void TourAbschliessenTankfuellstand(double dKmStandManuell, double dMautManuell)
        {
            // Mode 0 records no tank level and passes 0 on.
            if (m_iGasRueckerfassung == 0)
            {
                TourAbschliessenFortsetzen(0, dKmStandManuell, dMautManuell, "");
                return;
            }

            if (m_iGasRueckerfassung == 11)
            {
                // In mode 11 the user enters the level in CTankfuellstand (mode 2). The level is
                // stored as the tour-end value and report printing follows. A result that is
                // neither OK nor CANCEL ends without action.
                CTankfuellstand.ShowDialog(m_GrafikAdapter, this, 2).DoModalNotBlocking(
                (sender, ergebnis) =>
                 {
                     if (ergebnis.Status == WkModalDlgResult.CANCEL)
                     {
                         sender.ReturnToParent(true);
                         return;
                     }
                     CTankfuellstand tankfuellstand = (CTankfuellstand)sender;
                     if (ergebnis.Status == WkModalDlgResult.OK)
                     {
                         int iTanfuellstand = tankfuellstand.m_iTankfuellstand; // als int
                         CTourBewegungsDaten.Instance.SetTankFuellstandTourEnde(CBcSetup.Instance.m_strTourID, iTanfuellstand);
                         OnTourBerichtDrucken((long)iTanfuellstand, dKmStandManuell, dMautManuell);
                     }
                 });
                return;
            }

            // Vorbelegung
            long lTankfuellstandNeu = 0;
            int iTanfuellstandErsterLadevorgang = 0;
            TOUR_BEWEGUNGS_DATEN tourDaten = CTourBewegungsDaten.Instance.GET_TourDaten(CBcSetup.Instance.m_strTourID);
            if (tourDaten != null)
            {
                iTanfuellstandErsterLadevorgang = tourDaten.iTankFuellstandTourStart;
            }

            int iSummeAbgetankt = 0;
            iSummeAbgetankt = TourenUtils.GetSumAbgetankteMenge(CBcSetup.Instance.m_strTourID);

            int iSummeGeladen = 0;
            iSummeGeladen = (int)CTourBewegungsDaten.Instance.GET_SumLademengeQuelleZurTour(CBcSetup.Instance.m_strTourID);

            lTankfuellstandNeu = iTanfuellstandErsterLadevorgang + iSummeGeladen - iSummeAbgetankt;
            // This check reads the GasRueckerfassen INI key directly, not m_iGasRueckerfassung.
            // For value 8 the level is recalculated from the last source position instead of the
            // whole tour.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(
                    CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"),
                    CWKLNG.NOWKT("GasRueckerfassen"),
                    0)
                    == 8)
            {
                // hier den lTankfuellstandNeu neu berechnen
                // kommt die position schon vor abschluss der letzten quelle?
                string strTourPosID = TourenUtils.GetTourPosIDFromQuelle(CBcSetup.Instance.m_strTourID);
                // With no position found, level = start − refuelled, for example 1000 − 300 = 700.
                if (string.IsNullOrEmpty(strTourPosID))
                {
                    lTankfuellstandNeu = tourDaten.iTankFuellstandTourStart - iSummeAbgetankt;
                }
                else
                {
                    TOURPOS_BEWEGUNGS_DATEN tourPosDaten = CTourBewegungsDaten.Instance.GET_TourPosDaten
                        (CBcSetup.Instance.m_strTourID, strTourPosID);

                    // Level before the last source plus the quantity loaded there, minus what was
                    // refuelled since. For example, 200 + 800 − 150 = 850. The cast drops the
                    // fraction of dLademengeQuelle, so 799.9 counts as 799.
                    int iTanfuellstandVorLetzerQuelle = tourDaten.iTankFuellstandVorLetzerQuelle
                        + (int)tourPosDaten.dLademengeQuelle;

                    int iSummeAbgetanktLetzteQuelle = 0;
                    iSummeAbgetanktLetzteQuelle = TourenUtils.GetSumAbgetankteMengeSeitLetzterQuelle
                        (CBcSetup.Instance.m_strTourID, strTourPosID);

                    lTankfuellstandNeu = iTanfuellstandVorLetzerQuelle - iSummeAbgetanktLetzteQuelle;
                }
            }

            // The computed level is stored for every mode that reaches this point. Only modes 8
            // and 9 continue from here; for any other mode the method ends after storing.
            CTourBewegungsDaten.Instance.SetTankFuellstandTourEnde(CBcSetup.Instance.m_strTourID, (int)lTankfuellstandNeu);
            if (m_iGasRueckerfassung == 8)
            {
                TourAbschliessenFortsetzen(lTankfuellstandNeu, dKmStandManuell, dMautManuell, string.Empty);
            }
            else if (m_iGasRueckerfassung == 9)
            {
                // In mode 9, the WASSERSTOFF_Ablauf flow skips the report dialog. Otherwise the
                // report dialog comes first.
                if (TourenUtils.WASSERSTOFF_Ablauf())
                {
                    TourAbschliessenFortsetzen(lTankfuellstandNeu, dKmStandManuell, dMautManuell, string.Empty);
                }
                else
                {
                    OnTourBerichtDrucken(lTankfuellstandNeu, dKmStandManuell, dMautManuell);
                }
            }
        }


        /// <summary>
        /// Prüfen, ob eine Checkliste in Abhängigkeit vom letzten Tankfuellstand existiert und diese 
        ///  ggf anzeigen und danach die Tour abschliessen 
        /// </summary>
        private void TourAbschliessenChecklisteTankfuellstand(double dKmStandManuell, double dMautManuell)
        {
            // Mode 10 step. The dialog supplies both a tank level and a free-text remark. The
            // level is stored (cast to int) before the confirmation step.
            CAuswahlKmBearbChecklist.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
            (sender, ergebnis) =>
            {
                if (ergebnis.Status == WkModalDlgResult.CANCEL)
                {
                    sender.ReturnToParent(true);
                    return;
                }
                CAuswahlKmBearbChecklist tankfuellstand = (CAuswahlKmBearbChecklist)sender;
                if (ergebnis.Status == WkModalDlgResult.OK)
                {
                    string strBemerkung = tankfuellstand.m_strBemerkung;
                    long lTankfuellstand = tankfuellstand.m_lTankfuellstand;
                    CTourBewegungsDaten.Instance.SetTankFuellstandTourEnde(CBcSetup.Instance.m_strTourID, (int)lTankfuellstand);
                    BestaetigungTourAbschluss(lTankfuellstand, dKmStandManuell, dMautManuell, strBemerkung);
                }
            });
            return;
        }

        /// <summary>
        /// Abfrage, ob die Tour beendet werden soll, danach folgt ggfs der Tourbericht
        /// </summary>
        /// <param name="lTankfuellstand">der aktuelle Füllstand des Tankes</param>
        /// <param name="dKmStandManuell">der aktuelle Kilometerstand</param>
        /// <param name="strBemerkung">eine Freitextnotiz</param>
        private void BestaetigungTourAbschluss(long lTankfuellstand, double dKmStandManuell, double dMautManuell, string strBemerkung)
        {
            // The hand-over path skips both confirmation dialogs.
            if (m_bTourAbgeben == true)
            {
                TourAbschliessenFortsetzen(lTankfuellstand, dKmStandManuell, dMautManuell, strBemerkung);
                return;
            }

            // frage, ob tour ganz abgeschlossen werden soll
            CTourAbschliessen.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
                (sender, ergebnis) =>
                {
                    // Closing takes two confirmations: OK in CTourAbschliessen, then yes to the
                    // question text 73158. A no at either stage returns to the parent and nothing
                    // is finalised.
                    if (ergebnis.Status == WkModalDlgResult.OK)
                    {
                        string executedStr = CWKLNG.WKT_(73158);
                        ShowQuestion(executedStr, (s1, r1) =>
                        {
                            TourAbschliessenFortsetzen(lTankfuellstand, dKmStandManuell, dMautManuell, strBemerkung);
                        },
                            (s2, r2) =>
                            {
                                sender.ReturnToParent(true);
                            });
                    }
                    else
                    {
                        sender.ReturnToParent(true);
                        return;
                    }
                });
        }


        /// <summary>
        /// es wurde der Füllstand des Tankes gelesen, jetzt wird ggf der Tourbericht gedruckt
        /// </summary>
        /// <param name="lTankfuellstand">der Füllstand des Tankes</param>
        private void OnTourBerichtDrucken(long lTankfuellstand, double dKmStandManuell, double dMautManuell)
        {
            // Shows the report-print dialog. After OK, modes other than 11 finish directly. Mode
            // 11 skipped the tour-end checklist in TourAbschliessenCheckListe, so it is offered
            // here instead.
            CTourBerichtDrucken.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
            (sender, ergebnis) =>
            {
                if (ergebnis.Status == WkModalDlgResult.CANCEL)
                {
                    sender.ReturnToParent(true);
                    return;
                }
						// A status that is neither CANCEL nor OK leaves the chain without further
						// action.
						if (ergebnis.Status == WkModalDlgResult.OK)
                {
                    if (m_iGasRueckerfassung != 11)
                    {
                        TourAbschliessenFortsetzen(lTankfuellstand, dKmStandManuell, dMautManuell, "");
                        return;
                    }
                    // bei BTV Belegen nochmals auf eine Checkliste prüfen
                    if (CCheckListe.ShowCheckListe(CCheckListe.CHECKLISTE_TOUR_ENDE))
                    {
                        CCheckListe.ShowDialog(m_GrafikAdapter, this, CCheckListe.CHECKLISTE_TOUR_ENDE, "", true).DoModalNotBlocking(
                        (sender2, result2) =>
                        {
                            if (result2.Status == WkModalDlgResult.OK)
                            {
                                TourAbschliessenFortsetzen(lTankfuellstand, dKmStandManuell, dMautManuell, "");
                                return;
                            }
                            else
                            {
                                sender2.ReturnToParent(true);
                                return;
                            }
                        }
                        );
                        return;
                    }

                    TourAbschliessenFortsetzen(lTankfuellstand, dKmStandManuell, dMautManuell, "");
                }
            }
            );
        }


        /// <summary>
        /// Die Tour abschliessen fortsetzen
        /// </summary>
        /// <param name="lTankfuellstand">der Tankstand</param>
        /// <param name="strBemerkung">eine Notiz</param>
        private void TourAbschliessenFortsetzen(long lTankfuellstand, double dKmStandManuell, double dMautManuell, string strBemerkung)
        {
            // In mode 10, documents are sent to the central office before the tour status changes.
            if (m_iGasRueckerfassung == 10)
            {
                CBelegeUebersicht.SendeBelegeAnZentrale(CBcSetup.Instance.m_strTourID);
            }

            // Satzart 110 Tourmuell nachm abschliessen
            if (TourenUtils.ExistTour(CBcSetup.Instance.m_strTourID) == 1)
            {
                // Status and Satzart110 are written only when ExistTour returns exactly 1 and the
                // status is below eBEENDET or equals eFAHRZEUG_ABGESTELLT. A tour already finished
                // is not reported again.
                int iTourStat = TourenUtils.GetTourStat(CBcSetup.Instance.m_strTourID);
                if (iTourStat < TourStatus.eBEENDET
                    || iTourStat == TourStatus.eFAHRZEUG_ABGESTELLT)
                {
                    string strXENr = "";

                    // Modes 8 and 9 send the trailing part of the XE number. Its length is taken
                    // from the XE sequence start number, with 5 used when that is empty. For
                    // example, a 12-character XE number with a 4-character sequence yields its
                    // last 4 characters, starting at index 8.
                    if (m_iGasRueckerfassung == 8
                        || m_iGasRueckerfassung == 9)
                    {
                        int iLenght = 5;
                        string strSeqnr = TourenUtils.GetXEXFSeqNr_StartLfNr(CWKLNG.NOWKT("XE"));
                        if (string.IsNullOrEmpty(strSeqnr) == false)
                        {
                            iLenght = strSeqnr.Length;
                        }
                        strXENr = TourenUtils.GetXENr(CBcSetup.Instance.m_strTourID, false);
                        strXENr = JalreRio.StringUtils.Substring(strXENr, strXENr.Length - iLenght, iLenght);
                    }

                    // The hand-over sets eABGEGEBEN for the duration of the Satzart110 write and
                    // then switches to eBEENDET. This is the same temporary-status pattern as in
                    // VerarbeiteKilometerstandTourende.
                    iTourStat = TourStatus.eBEENDET;
                    if (m_bTourAbgeben == true)
                    {
                        iTourStat = TourStatus.eABGEGEBEN;
                    }

                    // TourStatus
                    TourenUtils.UpdateTourStat(iTourStat, CBcSetup.Instance.m_strTourID);

                    // Beleg Fahrzeug
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart110(CBcSetup.Instance.m_strTourID, lTankfuellstand,
                        dKmStandManuell, dMautManuell, strXENr, 0, 0, strBemerkung);
                    if (m_bTourAbgeben == true)
                    {
                        TourenUtils.UpdateTourStat(TourStatus.eBEENDET, CBcSetup.Instance.m_strTourID);
                    }
                }
            }

						// For one configured Firma value, two entries ("ENDE", then "LOGOUT") are
						// added to a return file. That file is sent via Satzart500 under the tour
						// object with the extension "txt".
						if (WkSessionData.Instance.INI_Ablauf.GetString(
								 CWKLNG.NOWKT("Allgemein"),
								 CWKLNG.NOWKT("Firma"),
								 CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("BERG"))
            {
                // Notification
                CUnterschriftBerg.EintragRueckmeldeDateiBerg(CWKLNG.NOWKT("ENDE"));
                // Logout
                CUnterschriftBerg.EintragRueckmeldeDateiBerg(CWKLNG.NOWKT("LOGOUT"));

                string strRueckmeldeDatei = CUnterschriftBerg.GetNameRueckmeldeDateiBerg();
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart500(CBcSetup.Instance.m_strTourID,
                    CFotoVerwaltung.FOTO_OBJECT_TOUR_ID, "", strRueckmeldeDatei, CWKLNG.NOWKT("txt"));
            }


            // bei Solvonor bzw. einstellbarem Feld mal abfragen, ob der Fahrer
            // bei info an die abmeldungsart angemeldet werden soll
				if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR") ||
                    WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FahrerAnAbmeldungInfomessage"), 0) == 2)
            {
                // soll der Fehrer abgemeldet werden?
                ShowQuestion(JalreRio.LNG.DE(CWKLNG.WKT_(72995)), (s, r) =>
                {
                    // Yes branch of the logoff question. It reports the logoff activity, waits,
                    // switches to the default still activity, reports and persists it, and then
                    // logs the driver off.
                    int iAktionFahrerAbmeldung;
                    // The info box with the logoff time (HH:mm) appears for any value of 1 or
                    // more. Only the value 2 or SOLVONOR leads to this branch.
                    if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FahrerAnAbmeldungInfomessage"), 0) >= 1)
                    {
                        // Melding an den Fahrer
                        string msg = CWKLNG.WKT_(85276) + CWKLNG.COLONBL; //Abmeldung
                        // The logoff time uses the 24-hour HH:mm pattern, for example "14:05".
                        msg += JalreRio.COleDateTime.Current().ToString(CWKLNG.NOWKT("HH:mm"));
                        msg += CWKLNG.BL;
                        msg += CWKLNG.WKT_(25385); //Tour wurde abgeschlossen

                        ShowMessageBoxHinweis(JalreRio.LNG.DE(CWKLNG.WKT_(73824)), msg, JalreRio.LNG.DE(CWKLNG.WKT_(37551)));
                    }
                    // Abmeldung mit Tourende
                    iAktionFahrerAbmeldung = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_FAHRER_ABMELDUNG"), 0);
                    // The logoff action id comes from the INI. It is set and reported before the
                    // default activity, so two Satzart211 messages go out in that order, separated
                    // by the pause below.
                    WkSessionData.Instance.Set_VEHICLE_STATE(iAktionFahrerAbmeldung);
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);  // Meldung an Zentrale

                    // laengere Pause, damit die Nachrichten verschickt werden, was nun auch im Hintergrund
                    // abgewickelt wird
                    WkUtil.Sleep(1100);

                    // als default-taetigkeit fortsetzen
                    ThreadData.Instance.m_nCurActivity = CBcSetup.Instance.m_nStillDefault;
                    WkSessionData.Instance.Set_VEHICLE_STATE(CBcSetup.Instance.m_nStillDefault);
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);  // Meldung an Zentrale
                    CBcSetup.Instance.WriteSetup(string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_AKTION = {0}"), ThreadData.Instance.m_nCurActivity));
                    IWkActivityChanged scheduledata = null;
                    // The scheduler is given the null-valued variable shown, after the activity
                    // has been written to setup.
                    WkScheduler<IWkActivityChanged>.Instance.ScheduleData(scheduledata);

                    TourenUtils.FahrerAbmeldenAutomatikTourAbschluss();
                    TourAbschliessenBeenden();
                },
                (s1, r2) =>
                {
                    // No branch. The driver stays logged in: the default start activity is set,
                    // reported and persisted, and FahrerAbmeldenAutomatikTourAbschluss is not
                    // called.
                    int iDefaultStarttaetigkeit = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_DEFAULT_STARTTAETIGKEIT"), 0);
                    WkSessionData.Instance.Set_VEHICLE_STATE(iDefaultStarttaetigkeit);
                    ThreadData.Instance.m_nCurActivity = iDefaultStarttaetigkeit;
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);  // Meldung an Zentrale
                    CBcSetup.Instance.WriteSetup(string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_AKTION = {0}"), ThreadData.Instance.m_nCurActivity));
                    IWkActivityChanged scheduledata = null;
                    WkScheduler<IWkActivityChanged>.Instance.ScheduleData(scheduledata);

                    TourAbschliessenBeenden();
                }
                );
                // This return keeps the automatic logoff below from running as well. Both question
                // branches call TourAbschliessenBeenden themselves.
                return;
            }

            // Otherwise the driver is logged off automatically. The exception is one specific
            // Firma value combined with ExistTour() (no tour id) returning more than 0.
            bool bTourAbmelden = true;
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX"))
				  == CWKLNG.NOWKT("COOP-RETAIL")
                && TourenUtils.ExistTour() > 0)
            {
                bTourAbmelden = false;
            }
            if (bTourAbmelden)
            {
                TourenUtils.FahrerAbmeldenAutomatikTourAbschluss();
            }
            TourAbschliessenBeenden();
        }

        private void TourAbschliessenBeenden()
        {
            // Anzeige der Tourauswertung
            int iMode = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("Tourauswertung"), 0);
            // Tourauswertung fills a plain report according to the INI mode. An empty report goes
            // straight to TourAbschliessenDone. A non-empty one is shown first, and
            // TourAbschliessenDone follows once the box is closed.
            IWkReport report = JalreRio.CWkReportPlain.Create();
            TourenUtils.Tourauswertung(CBcSetup.Instance.m_strTourID, iMode, report);

            if (report.IsEmpty)
            {
                TourAbschliessenDone();
            }
            else
            {
                // The report text is prefixed with a line break before it is shown.
                string strMsg = CWKLNG.CRLF + report.ToString();

                // The message box is sized at full width and 0.8 height, with text size 16, so
                // long reports fit.
                Interfaces.WkElementProperties boxProp = Interfaces.WkElementProperties.CreateSize(1, 0.8);
                boxProp.SetTextSize(16);

                CWkMessageBox.ShowDialog(m_GrafikAdapter, this, 180, "", strMsg, MessageBoxBtn.MB_OK, JalreRio.LNG.DE(CWKLNG.WKT_(37551)),
                    "", null, boxProp)
                .DoModalNotBlocking(
                (sender, ergebnis) =>
                {
                    TourAbschliessenDone();
                });
            }
        }

        #endregion
    }
}
