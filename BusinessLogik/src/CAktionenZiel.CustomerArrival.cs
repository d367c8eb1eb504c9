/*
 * Drives arrival at the current tour position held in CBcSetup.Instance. It moves the position's
 * status forward and writes record 120, plus record 215 when station scanning is on, through
 * PrabordDB's message processing. It then branches by INI settings and m_iGasRueckerfassung into
 * temperature, fit-for-duty, hazard-card, checklist, loading or task dialogs. Every dialog runs
 * through DoModalNotBlocking, so a method only starts the next step and the continuation runs in
 * the callback; code after such a call does not wait for the user. The methods share the tour and
 * position IDs on CBcSetup.Instance, the activity lock on ThreadData.Instance and the page fields
 * m_bAuftragVorhanden, m_bManuell, m_iBestaetigungsart and m_strVKSTKommentar.
 */
using System;
using System.Text;
using System.Data;


using JalreRio;


namespace BusinessLogik
{
    public partial class CAktionenZiel : PrabordBasePage
    {
        /// <summary>
        /// First half of the arrival confirmation. It advances the position status and then either
        /// hands control to the temperature dialog, whose callback finishes the step, or writes the
        /// status-based record 120 itself before going on to OnAnkunftBestaetigen2a.
        /// </summary>
        private void OnAnkunftBestaetigen2()
        {
            // nStat is kept in step with every status update below, because the record-120 check
            // near the end reads this local value instead of reloading the status.
            int nStat = TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);

            if (nStat == TourposStatus.Offen || nStat == TourposStatus.Abgebrochen || nStat == TourposStatus.Unterbrochen)
            {
                // Worked cases: Offen becomes Begonnen, while Abgebrochen and Unterbrochen both
                // become WiederAufgenommen, so a position that was left once is recorded as
                // resumed rather than started.
                nStat = (nStat == TourposStatus.Offen) ? TourposStatus.Begonnen : TourposStatus.WiederAufgenommen;
                // Status der Tourenposition neu setzen
                TourenUtils.UpdateTourPosStat(nStat);
            }

            // No status set by the block above can be BeendetLager, so only a position that came
            // in as BeendetLager is reopened here, as Begonnen.
            if (nStat == TourposStatus.BeendetLager)
            {
                nStat = TourposStatus.Begonnen;
                TourenUtils.UpdateTourPosStat(nStat);
            }

            // Only the exact string "1" turns temperature entry on; the default "0" or any other
            // value skips the whole block.
            if (WkSessionData.Instance.INI_Ablauf.GetString("Gas-/Gefahr- u. Kühltransport", "TemperaturErfassung", "0") == "1")
            {
                bool bFD = true;
                bool bTK = true;
                bool bTemperaturEingabe = true;

                // For one configured Firma value the vehicle decides which readings are asked for;
                // when neither FD nor TK applies, no dialog is shown and the flow falls through to
                // the normal record-120 step below.
                if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "VELRONIX")
                {
                    // bei FuD-Fahrzeugen keine TK-Eingabe, und umgekehrt
                    TourenUtils.TemperaturEingabe_FD_TK(out bFD, out bTK);
                    if (!bFD && !bTK)
                        bTemperaturEingabe = false;
                }

                if (bTemperaturEingabe)
                {
                    // The flags bFD and bTK tell the dialog which readings to ask for; outside the
                    // Firma check above both stay true.
                    CTemperaturErfassung.ShowDialog(m_GrafikAdapter, this, bFD, bTK).DoModalNotBlocking(
                        (Interfaces.IWkModalDlg s, Interfaces.WkModalDlgResult r1) =>
                        {
                            // Both readings start at -999 and are replaced only when the dialog
                            // ends with OK, so a cancelled entry still writes record 120, with
                            // -999 in both temperature fields.
                            int nFD = -999;
                            int nTK = -999;
                            if (r1.Status == Interfaces.WkModalDlgResult.OK)
                            {
                                // Temperatur speichern
                                nTK = (s as CTemperaturErfassung).m_iTKGrad;
                                nFD = (s as CTemperaturErfassung).m_iFDGrad;
                            }
                            // This record is written whatever nStat is. It passes false where the
                            // status-based call below passes bDigitalisieren, and it leaves out
                            // the confirmation type that call sends.
                            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, dKmStandManuell, nTK, nFD); // 150113
                            OnAnkunftBestaetigen2a();
                        }
                    );
                    // The return is needed because the rest of the work runs in the callback
                    // above; without it the position would get a second record 120 and
                    // OnAnkunftBestaetigen2a would run twice.
                    return;
                }
            }

            // Only a position that is now started or resumed gets the record 120 below; any other
            // status, for example Beendet, goes straight on to OnAnkunftBestaetigen2a.
            if (nStat == TourposStatus.Begonnen || nStat == TourposStatus.WiederAufgenommen)
            {
                // wenn manuelle Ankunftsbestaetigung,
                // und es ist die Option "Tourstationen scannen" aus der INI-Datei gesetzt, und
                // es ist ein Auftrag vorhanden, und
                // die Ankunft soll manuell bestaetigt werden
                if ((!TourenUtils.IstLager(CBcSetup.Instance.m_strTourPosID)) &&
                    (!(WkSessionData.Instance.INI_Ablauf.GetString("Tour-/Tourpositionsmerkmale", "TourStationScannen", "0") != "1")) &&
                    (m_bAutoAnkunftBestaetigen == false) && (m_bAuftragVorhanden != false))
                {
                    // The double negation above reduces to TourStationScannen == "1". When all
                    // four conditions hold, a manual confirmation without a branch comment sets
                    // type 2 and a scan-based one sets type 1. A manual confirmation with a
                    // comment, or any position that fails a condition, keeps whatever
                    // m_iBestaetigungsart the page already holds.
                    if (m_bManuell == true)
                    {
                        if (string.IsNullOrEmpty(m_strVKSTKommentar))
                        {
                            // Ankunftsbestaetigung durch Disponent wg. Scannerproblem definiert
                            m_iBestaetigungsart = 2;
                        }
                    }
                    else // wenn Ankunftsbestaetigung durch Scannen erfolgt ist
                    {
                        // Ankunftsbestaetigung durch Scannen vorhanden
                        m_iBestaetigungsart = 1;
                    }
                }
                // CWKProg 1.78 Satzart 120 hinzugefügt (20.07.2018)
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", bDigitalisieren, 0, dKmStandManuell, -999, -999, 0.0, m_iBestaetigungsart);
            }

            // Reached only when no temperature dialog took over; on that path the dialog's
            // callback calls this method instead.
            OnAnkunftBestaetigen2a();
        }

        /// <summary>
        /// Second half of the arrival confirmation, run after any temperature entry. It writes the
        /// geofencing comment, optionally a scan-result comment as record 215, and then dispatches
        /// on m_iGasRueckerfassung and the INI settings to the dialog chain for this kind of stop.
        /// </summary>
        private void OnAnkunftBestaetigen2a()
        {
            TourenUtils.AnkunftAbfahrtGeofencingKommentar(true);

            // This check reads the same key with GetInt and accepts any non-zero value, while
            // OnAnkunftBestaetigen2 compares its string with "1". A value of "2" therefore enables
            // the comment here but not the confirmation-type assignment there. Depot positions
            // (IstLager) never get this comment.
            if (WkSessionData.Instance.INI_Ablauf.GetInt("Tour-/Tourpositionsmerkmale", "TourStationScannen", 0) != 0 && !TourenUtils.IstLager(CBcSetup.Instance.m_strTourPosID))
            {
                // NORRALIX writes the comment record only when a branch comment exists or the
                // confirmation type is 3. All other companies write it for every non-depot stop.
                if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") != "NORRALIX" || !string.IsNullOrEmpty(m_strVKSTKommentar) || m_iBestaetigungsart == 3)
                {
                    // The text is built from translated fragments joined with ':' and CWKLNG.BL,
                    // and it depends on both the kind of confirmation and the Firma setting.
                    string strKommentar = "";

                    // Automatic and scan-based confirmations count as a successful scan; only a
                    // manual confirmation with auto-confirmation off takes the else branch.
                    if (m_bAutoAnkunftBestaetigen || !m_bManuell)
                    {
                        if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "NORRALIX")
                        {
                            strKommentar = LNG.DE("Manuelle Ankunft.") + ":" + CWKLNG.BL + "Scan OK";
                        }
                        else
                        {
                            strKommentar = LNG.DE("Manuelle Ankunft.") + ":" + CWKLNG.BL + LNG.DE("Automatische Ankunftsbestätigung.");
                        }
                    }
                    else
                    {
                        if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "NORRALIX")
                        {
                            // The branch comment becomes the reason. When it is null or empty, the
                            // text from CWKLNG.WKT_(17007) is used instead, so the NOK comment
                            // never ends with an empty reason.
                            string strBegruendung = m_strVKSTKommentar;
                            if (string.IsNullOrEmpty(strBegruendung))
                                strBegruendung = CWKLNG.WKT_(17007);

                            strKommentar = LNG.DE("Manuelle Ankunft.") + ":" + CWKLNG.BL + "Scan NOK" + " - " + strBegruendung;
                        }
                        else
                        {
                            strKommentar = LNG.DE("Manuelle Ankunft.") + ":" + CWKLNG.BL + LNG.DE("Keine Scanbestätigung möglich.");
                        }
                    }
                    // The record is keyed by the current activity number from ThreadData rather
                    // than by the tour position ID.
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart215(ThreadData.Instance.m_nCurActivity, strKommentar);
                }
            }


            // Von LKW, von Lager & von Lieferant
            if (m_iGasRueckerfassung == 8 || m_iGasRueckerfassung == 9 || m_iGasRueckerfassung == 10 || m_iGasRueckerfassung == 11)
            {
                // Values 8 to 11 of m_iGasRueckerfassung take this branch. Without an order at the
                // position there is nothing to process, so the position is closed, record 120 is
                // written with zero km and -999 readings, and departure starts at once.
                if (!m_bAuftragVorhanden)
                {
                    TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);
                    // CWKProg 1.78 Satzart 120 hinzugefügt (20.07.2018)
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0, -999, -999);
                    Abfahrt_VonKunde();
                }
                else
                {
                    // bRet only records whether the fit-for-duty dialog must come first. That
                    // happens when CFitForDutyDlg allows it for this tour and driver and
                    // m_bForceOpenDialogActivityChanged is set.
                    bool bRet = false;

                    if (CFitForDutyDlg.ShowDialogAllowed(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strFahrer) &&
                        m_bForceOpenDialogActivityChanged)
                        bRet = true;

                    // The order of the checks matters. Values 8 and 10, and any value while the
                    // hydrogen flow (WASSERSTOFF_Ablauf) is active, go to OnXEXFBearb, so 9 or 11
                    // reaches the checklist only when that flow is off.
                    if (!bRet)
                    {
                        // Gefahrenkarten bearbeiten
                        if (m_iGasRueckerfassung == 8 ||m_iGasRueckerfassung == 10 || TourenUtils.WASSERSTOFF_Ablauf())
                        {
                            // hier ggf. noch Anhänger nach Liefern erfassen
                            // Gefahrenkarten bearbeiten
                            OnXEXFBearb();
                            return;
                        }
                        // Checkliste bearbeiten
                        else if (m_iGasRueckerfassung == 9 || m_iGasRueckerfassung == 11)
                        {
                            OnChecklisteBearbKundenAnkunft();
                        }
                    }
                    else
                    {
                        // After the fit-for-duty dialog the same dispatch runs, but only on OK;
                        // any other result ends the flow here without a ReturnToParent.
                        CFitForDutyDlg.ShowDialog(m_GrafikAdapter, this, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strFahrer).DoModalNotBlocking(
                            (Interfaces.IWkModalDlg s, Interfaces.WkModalDlgResult r) =>
                            {
                                if (r.Status == Interfaces.WkModalDlgResult.OK)
                                {
                                    // Gefahrenkarten bearbeiten
                                    if (m_iGasRueckerfassung == 8 || m_iGasRueckerfassung == 10 || TourenUtils.WASSERSTOFF_Ablauf())
                                    {
                                        // hier ggf. noch Anhänger nach Liefern erfassen
                                        // Gefahrenkarten bearbeiten
                                        OnXEXFBearb();
                                    }
                                    // Checkliste bearbeiten
                                    else if (m_iGasRueckerfassung == 9 || m_iGasRueckerfassung == 11)
                                    {
                                        OnChecklisteBearbKundenAnkunft();
                                    }
                                }
                            }
                        );
                    }
                }
            }
            else
            {
                // Values of m_iGasRueckerfassung outside 8 to 11 land here. A non-zero
                // BrennTreibstoffe setting sends every such position through
                // LadenLiefern_BrennTreibstoffe, optionally after the start-of-position checklist.
                if (WkSessionData.Instance.INI_Ablauf.GetInt("Gas-/Gefahr- u. Kühltransport", "BrennTreibstoffe", 0) != 0)
                {
                    // When that checklist is configured, the driver is asked first: the first
                    // handler (yes) opens it and the second (no) goes on without it. Cancelling
                    // the checklist returns to the parent, OK continues, and any other result does
                    // nothing.
                    if (CCheckListe.ShowCheckListe(CCheckListe.CHECKLISTE_TOURPOS_BEGINN))
                    {
                        ShowQuestion(LNG.DE("Checkliste 'Tourstation' durchführen?"),
                            new EventHandler((s, r) =>
                            {
                                // 2   15.05.2014 Checkliste  'Tourstation ' wird noch eingeblendet
                                CCheckListe.ShowDialog(m_GrafikAdapter, this, CCheckListe.CHECKLISTE_TOURPOS_BEGINN, "", false).DoModalNotBlocking(
                                    (s1, r1) =>
                                    {
                                        if (r1.Status == Interfaces.WkModalDlgResult.CANCEL)
                                        {
                                            // Am Ende ReturnToThis
                                            s1.ReturnToParent(true);
                                            return;
                                        }
                                        if (r1.Status == Interfaces.WkModalDlgResult.OK)
                                        {
                                            LadenLiefern_BrennTreibstoffe();
                                        }
                                    }
                                );
                            }),
                            new EventHandler((s, r) =>
                            {
                                LadenLiefern_BrennTreibstoffe();
                            })
                        );
                    }
                    else
                    {
                        LadenLiefern_BrennTreibstoffe();
                    }
                }
                else
                {
                    // For one configured Firma value, an action selection dialog replaces the
                    // checklist and task-list path.
                    if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "BERG")
                    {
                        CAktionAuswahlBerg.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
                            (s, r) =>
                            {
                                // Cancel returns to the parent. Only OK closes the position, and
                                // any other result leaves it open with nothing further done.
                                if (r.Status == Interfaces.WkModalDlgResult.CANCEL)
                                {
                                    s.ReturnToParent(true);
                                    return;
                                }
                                CAktionAuswahlBerg dlg = s as CAktionAuswahlBerg;
                                if (r.Status == Interfaces.WkModalDlgResult.OK)
                                {
                                    // The first argument picks loading (true) or unloading (false)
                                    // units, per the trailing comments. If either count is above
                                    // zero, for example 0 and 2, the open orders are
                                    // auto-completed with statuses 205 and 105 before the position
                                    // is closed.
                                    int nVSOffen = TourenUtils.GetAnzahlOffeneVersandeinheiten(true, CBcSetup.Instance.m_strTourPosID, null);   // LADEN_VS
                                    int nVEOffen = TourenUtils.GetAnzahlOffeneVersandeinheiten(false, CBcSetup.Instance.m_strTourPosID, null); // ENTLADEN_VE
                                    if (nVSOffen > 0 || nVEOffen > 0)
                                    {
                                        int nStatOK = 205;
                                        int nStatNOK = 105;

                                        TourenUtils.OffeneAuftraegeAutoErledigen(nStatOK, nStatNOK);
                                    }

                                    TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);
                                    // CWKProg 1.78 Satzart 120 hinzugefügt (20.07.2018)
                                    if (!string.IsNullOrEmpty(dlg.m_strLetzteUnterschrift))
                                    {
                                        // When the dialog captured a signature, record 120 carries
                                        // the last employee name and that signature; otherwise
                                        // both fields are empty strings.
                                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, dlg.m_strLetzterMitarbeiterName, dlg.m_strLetzteUnterschrift, false, 0, 0, -999, -999);
                                    }
                                    else
                                    {
                                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0, -999, -999);
                                    }
                                    Abfahrt_VonKunde();
                                }
                            }
                        );
                    }
                    else
                    {
                        // For all other Firma values, the same optional checklist question leads
                        // to Standard_Ankunft_Kunde instead of the fuel step.
                        if (CCheckListe.ShowCheckListe(CCheckListe.CHECKLISTE_TOURPOS_BEGINN))
                        {
                            ShowQuestion(LNG.DE("Checkliste 'Tourstation' durchführen?"),
                                new EventHandler((s, r) =>
                                {
                                    // 2   15.05.2014 Checkliste  'Tourstation ' wird noch eingeblendet
                                    CCheckListe.ShowDialog(m_GrafikAdapter, this, CCheckListe.CHECKLISTE_TOURPOS_BEGINN, "", false).DoModalNotBlocking(
                                        (s1, r1) =>
                                        {
                                            if (r1.Status == Interfaces.WkModalDlgResult.CANCEL)
                                            {
                                                // Am Ende ReturnToThis
                                                s1.ReturnToParent(true);
                                                return;
                                            }
                                            if (r1.Status == Interfaces.WkModalDlgResult.OK)
                                            {
                                                Standard_Ankunft_Kunde();
                                            }
                                        }
                                    );
                                }),
                                new EventHandler((s, r) =>
                                {
                                    Standard_Ankunft_Kunde();
                                })
                            );
                        }
                        else
                        {
                            Standard_Ankunft_Kunde();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loading or unloading step for fuel transports. It can be reached from several callbacks,
        /// so it first re-reads the status, and a position already Storniert or Beendet is left
        /// untouched, with no further record 120 or departure.
        /// </summary>
        private void LadenLiefern_BrennTreibstoffe()
        {                
            int nStat = TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
            if (nStat == TourposStatus.Storniert || nStat == TourposStatus.Beendet)
            {
                return;
            }

            if (!m_bAuftragVorhanden)
            {
                // Without an order, open shipping units are auto-completed with the default load
                // and unload statuses from CBcSetup, and then the position is closed and departure
                // starts.
                int nStatOK = CBcSetup.Instance.m_nVEStatLadenDefault;
                int nStatNOK = CBcSetup.Instance.m_nVEStatEntladenDefault;

                TourenUtils.OffeneAuftraegeAutoErledigen(nStatOK, nStatNOK);

                TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);
                // CWKProg 1.78 Satzart 120 hinzugefügt (20.07.2018)
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0, -999, -999);
                Abfahrt_VonKunde();
            }
            else
            {
                // 11.08.2016, Aktionen -> ( auf der Quelle )
                if (TourenUtils.ExistLadeVersandeinheiten(CBcSetup.Instance.m_strTourPosID))
                {
                    // With loading units present, the fuel loading dialog runs. Cancel returns to
                    // the parent with false, and any other result closes the position. When
                    // neither loading nor unloading units exist, this method does nothing more.
                    CBrennTreibstoffeLaden.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
                        (s, r) =>
                        {
                            if (r.Status == Interfaces.WkModalDlgResult.CANCEL)
                            {
                                s.ReturnToParent(false);
                                return;
                            }
                            TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);
                            // CWKProg 1.78 Satzart 120 hinzugefügt (20.07.2018)
                            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0, -999, -999);
                            Abfahrt_VonKunde();
                        }
                    );
                }
                    // 11.08.2016, Aktionen -> ( auf der Senke )
                    else if (TourenUtils.ExistEntladeVersandeinheiten(CBcSetup.Instance.m_strTourPosID))
                {
                    // With only unloading units, the task list opens; its callback makes the same
                    // decision as the one in Standard_Ankunft_Kunde.
                    CAufgaben.ShowDialog_DoModalNotBlocking(m_GrafikAdapter, this, false, false, CBcSetup.Instance.m_strTourPosID, "", "",
                        (s, r) =>
                        {
                            bool bIsTourWaiting = false; // 20191022
                            // r.Value, when set, carries a Boolean saying whether the tour is
                            // waiting; when it is null the tour counts as not waiting.
                            if (r.Value != null)
                            {
                                bIsTourWaiting = (Boolean) r.Value;
                            }
                            int nRet = r.Status;
                            // A waiting, finished tour gets tour status 3 locally and through
                            // WkScheduler, and activities are unlocked. A non-OK result means
                            // tasks remain, so only the lock is released and the page stays. OK
                            // means all tasks are done and departure begins.
                            if (bIsTourWaiting && TourenUtils.GetTourErledigt(CBcSetup.Instance.m_strTourID))
                            {
                                CBcSetup.Instance.m_iTourStatus = 3; // Tour wartet
                                WkScheduler<ProgrammTourStatus>.Instance.ScheduleData(new ProgrammTourStatus(3));
                                ThreadData.Instance.m_bActivityIsLocked = false;
                            }
                            else if (nRet != Interfaces.WkModalDlgResult.OK) // OK = Aktion/en durchgeführt, Abbruch = noch Aktion/en anzuzeigen
                            {
                                ThreadData.Instance.m_bActivityIsLocked = false; // weitere Aktivitäten ermöglichen                    
                            }
                            else
                            {
                                Abfahrt_VonKunde();
                            }
                        }
                    );
                }
            }
        }

        /// <summary>
        /// Default arrival for ordinary stops. It applies one Firma-specific shortcut, resets the
        /// load-carrier lists unless the position is resumed, stops scan listening and opens the
        /// task list, whose result decides between waiting, staying and departure.
        /// </summary>
        private void Standard_Ankunft_Kunde()
        {
            if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "SOLVONOR")
            {
                string strKundeName = DB_KUNDEN_DATEN.GetKundenDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID).strName1.Trim();
                // For SOLVONOR, a stop whose customer name is empty or exactly "Umladen" after
                // trimming closes with status 5 and goes straight to departure.
                if (string.IsNullOrEmpty(strKundeName) || CWKLNG.NOWKT("Umladen").Equals(strKundeName))
                {
                    TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);
                    // CWKProg 1.78 Satzart 120 hinzugefügt (20.07.2018)
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0, -999, -999);
                    Abfahrt_VonKunde();
                    return;
                }
            }

            // A resumed position (WiederAufgenommen) keeps the contents of CLademittel and
            // CLademittel_2, so load-carrier entries made before the interruption survive; every
            // other status starts with both lists cleared.
            if (TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID) != TourposStatus.WiederAufgenommen) // bei Brechung der Tour mit Wiederaufnahme, ist der Status = 3
            {
            CLademittel.Clear();
            CLademittel_2.Clear();
            }

            // The scan listener is removed before the task dialog opens; nothing in this method
            // adds it back.
            RemoveScanListener();

            CAufgaben.ShowDialog_DoModalNotBlocking(m_GrafikAdapter, this, false, false, CBcSetup.Instance.m_strTourPosID, "", "",
                (s, r) =>
                {
                    bool bIsTourWaiting = false; // 20191022
                    if (r.Value != null)
                    {
                        bIsTourWaiting = (Boolean) r.Value;
                    }
                    int nRet = r.Status;
                    // Worked cases: r.Value true with the tour finished gives tour status 3.
                    // r.Value null, or true with the tour unfinished, leaves the result status
                    // alone to choose between unlocking on non-OK and departure on OK.
                    if (bIsTourWaiting && TourenUtils.GetTourErledigt(CBcSetup.Instance.m_strTourID))
                    {
                        CBcSetup.Instance.m_iTourStatus = 3; // Tour wartet
                        WkScheduler<ProgrammTourStatus>.Instance.ScheduleData(new ProgrammTourStatus(3));
                        ThreadData.Instance.m_bActivityIsLocked = false;
                    }
                    else if (nRet != Interfaces.WkModalDlgResult.OK) // OK = Aktion/en durchgeführt, Abbruch = noch Aktion/en anzuzeigen
                    {
                        ThreadData.Instance.m_bActivityIsLocked = false; // weitere Aktivitäten ermöglichen                    
                    }
                    else
                    {
                        Abfahrt_VonKunde();
                    }
                }
            );
        }

        // STANDARD -> ANKUNFT_KUNDE
        private void Anfahrtstelle_KilometerEingabe()
        {
            // Only an open position goes through km entry and arrival recording. A position
            // already past Offen skips both and goes straight to the confirmation step below.
            if (TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID) == TourposStatus.Offen)
            {
                // Kilometerstand-Änderung bei Ankunft möglich?
                if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "MESSER" || WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "TORTARA" ||
                        WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "VALBEMEX")
                {
                    string strKmStdAend = WkSessionData.Instance.INI_Ablauf.GetString("Tour-/Tourpositionsmerkmale", "KmStandAendernBeiTour", "0");
                    // For three Firma values, KmStandAendernBeiTour set to 4, 5, 6 or 7 skips the
                    // km dialog and records arrival with 0.0 km; any other value, such as the
                    // default "0", shows the dialog.
                    if (strKmStdAend == "4" || strKmStdAend == "5" || strKmStdAend == "6" || strKmStdAend == "7")
                    {
                        Anfahrtstelle_KundenAnkunft_A(0.0);
                        return;
                    }
                }

                // This local hides the page member of the same name used in OnAnkunftBestaetigen2,
                // so the entered km reaches the arrival record only as the argument to
                // Anfahrtstelle_KundenAnkunft_A.
                double dKmStandManuell = 0;
                double dMautManuell = 0;
                CKilometerBearb.ShowPage(m_GrafikAdapter, this, false, 0.0).DoModalNotBlocking(
                    (s, r) =>
                    {
                        // 08.06.2016: Softkeyboard ausblenden falls noch eingeblendet  
                        m_GrafikAdapter.GetKbdManager().HideSoftKbd();

                        dKmStandManuell = (s as CKilometerBearb).dKmStandManuell;
                        dMautManuell = (s as CKilometerBearb).dMautManuell;
                        bool bOk = (s as CKilometerBearb).bOk;
                        // A dialog that ends with OK but reports bOk false is treated like a
                        // cancel and returns to the parent.
                        if (r.Status == Interfaces.WkModalDlgResult.CANCEL || !bOk)
                        {
                            s.ReturnToParent(true);
                            return;
                        }

                        // speichert den Kilometer-Stand
                        TourenUtils.SetKmManuell(dKmStandManuell);

                        // The entered km is stored twice, once through TourenUtils.SetKmManuell
                        // and once as the arrival km in this position's movement data, before
                        // arrival is recorded with the same value.
                        CTourBewegungsDaten.Instance.SetKilomterstandBeiAnkunftKunde(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, dKmStandManuell);
                        Anfahrtstelle_KundenAnkunft_A(dKmStandManuell);
                    }
                );
            }
            else
            {
                // For a position that is not open, the same three Firma values confirm by driver
                // number and all others by signature, with no km entry and no new arrival
                // timestamp.
                if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "MESSER" ||
                    WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "TORTARA" ||
                    WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "VALBEMEX")
                {  // FAHRERNUMMER
                    Anfahrtstelle_Bestaetigung_FahrerNummer();
                }
                else
                {
                    // UNTERSCHRIFT
                    Anfahrtstelle_Bestaetigung_Unterschrift();
                }
            }
        }
        /// <summary>
        /// Records the arrival and then asks for confirmation. It sets Begonnen, stamps the arrival
        /// time, switches to the default arrival activity and locks it, persists that activity,
        /// writes record 120 with the km, and signals the activity change.
        /// </summary>
        private void Anfahrtstelle_KundenAnkunft_A(double dKmStandManuell)
        {
            TourenUtils.UpdateTourPosStat(TourposStatus.Begonnen);

            JalreRio.COleDateTime tmpTime = JalreRio.COleDateTime.Current();
            CTourBewegungsDaten.Instance.SetKundeAnkunft(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, tmpTime);

            // The chained assignment sets ThreadData's current activity and keeps the same number
            // in nChngAct for the setup write below.
            int nChngAct = ThreadData.Instance.m_nCurActivity = CBcSetup.Instance.m_nAnkunftDefault;
            ThreadData.Instance.m_bFahrt = false;
            // Other callbacks in this file release m_bActivityIsLocked; this approach-stop path
            // does not clear it itself.
            ThreadData.Instance.m_bActivityIsLocked = true;

            // 02.12.2013 - Datenbankfehler im Setup Tabelle falls Wert 123 ungültig
            string strSaveAktion = string.Format(CWKLNG.NOWKT("SETUP_AKTION = {0}"), nChngAct);
            // The setup row is updated with the activity number so that the stored setup matches
            // the arrival activity just set.
            CBcSetup.Instance.WriteSetup(strSaveAktion);

            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, dKmStandManuell, -999, -999);

            // Die Events von Abfahrt auswerten
            WkScheduler<IWkActivityChanged>.Instance.ScheduleData(null);

            // Same three-Firma split as in Anfahrtstelle_KilometerEingabe: driver number for those
            // values, signature for all others.
            if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "MESSER" ||
                WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "TORTARA" ||
                WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "VALBEMEX")
            {
                // FAHRERNUMMER
                Anfahrtstelle_Bestaetigung_FahrerNummer();
                return;
            }
            Anfahrtstelle_Bestaetigung_Unterschrift();
        }
        /// <summary>
        /// Confirms the stop by having the driver type their driver number. The input must equal
        /// CBcSetup.Instance.m_strFahrer as an exact string, so extra spaces or leading zeros make
        /// it fail. A mismatch shows an error and returns to the parent, and so does any result
        /// other than OK.
        /// </summary>
        private void Anfahrtstelle_Bestaetigung_FahrerNummer()
        {
            string strTitle = LNG.DE("Kunde");
            
            string strFahrerName = TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strFahrer, false);
            string strMsg = string.Format(LNG.DE("Bitte die Fahrernummer eingeben.\r\n(Fahrer: {0})"), strFahrerName);

            CMengeEingabe.ShowDialog(m_GrafikAdapter, this, strTitle, strMsg, "", 0.60, true, true, true).DoModalNotBlocking( 
                (s, r) =>
                {
                    CMengeEingabe dlg = s as CMengeEingabe;
                    if (r.Status == Interfaces.WkModalDlgResult.OK)
                    {
                        if (dlg.m_strMenge != CBcSetup.Instance.m_strFahrer)
                        {
                            ShowError(LNG.DE("Die eingegebene Fahrernummer ist nicht gültig."));
                            s.ReturnToParent(false);
                            return;
                        }
                        Anfahrtstelle_Ankunft_Kunde_Abschliessen();
                    }
                    else s.ReturnToParent(false);
                }
            );
        }
        /// <summary>
        /// Confirms the stop with a captured signature. Any result except CANCEL writes record 120
        /// with the employee name and signature before closing, so this path produces one record
        /// 120 with the signature and, in the closing step, another with empty fields.
        /// </summary>
        private void Anfahrtstelle_Bestaetigung_Unterschrift()
        {
            string strMsg = CWKLNG.WKT_(96478);
            CUnterschrift.ShowDialog(m_GrafikAdapter, this, strMsg).DoModalNotBlocking(
                (s, r) =>
                {
                    CUnterschrift dlg = s as CUnterschrift;
                    if (r.Status == Interfaces.WkModalDlgResult.CANCEL)
                    {
                        s.ReturnToParent(false);
                        return;
                    }
                    string strMitarbeiterName = dlg.m_MitarbeiterName;
                    string strUnterschrift = dlg.Unterschrift;
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, strMitarbeiterName, strUnterschrift, false, 0, 0, -999, -999);
                    Anfahrtstelle_Ankunft_Kunde_Abschliessen();
                }
            );
        }
        /// <summary>
        /// Closes an approach stop and moves the tour on. It sets Beendet, stamps the departure
        /// time, stores this position as the last one done and persists it, and auto-completes open
        /// orders with the default statuses. It then writes the LMB records and a final record 120,
        /// advances to the next target and returns to the main page.
        /// </summary>
        private void Anfahrtstelle_Ankunft_Kunde_Abschliessen()
        {
            TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);

            CTourBewegungsDaten.Instance.SetKundeAbfahrt(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, JalreRio.COleDateTime.Current());

            // 13.08.2013 -> für die Eintragung des Datum in den Kundenunterschrift zur SATZART120 benötigt
            CBcSetup.Instance.m_strLastDoneTourPosID = CBcSetup.Instance.m_strTourPosID; // 18.11.2014 - sicher ist sicher
            string strSave = string.Format(CWKLNG.NOWKT("SETUP_LAST_DONE_TOUR_POS_ID = '{0}'"), CBcSetup.Instance.m_strLastDoneTourPosID);
            CBcSetup.Instance.WriteSetup(strSave);

            // Open orders are auto-completed with the default load and unload statuses before the
            // LMB records are written.
            int nStatOK = CBcSetup.Instance.m_nVEStatLadenDefault;
            int nStatNOK = CBcSetup.Instance.m_nVEStatEntladenDefault;
            TourenUtils.OffeneAuftraegeAutoErledigen(nStatOK, nStatNOK);

            TourenUtils.WriteSatzartenLMB();

            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0, -999, -999);

            // SetNextTarget runs only after every record for this position is written; the target
            // address text is refreshed only when the main dialog exists.
            TourenUtils.SetNextTarget(true, true, null);
            WkSessionData.Instance.m_PrabordDlg?.AktualisiereZielAdresseText();

            if (WkSessionData.Instance.m_PrabordDlg != null)
            {
                // The main dialog's HTML position is moved down by 200 before returning to it;
                // without a main dialog the page returns to its parent instead.
                WkSessionData.Instance.m_PrabordDlg.m_htmlPosY += 200;
                base.ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
            }
            else
            {
                base.ReturnToParent(true);
            }
        }

        /// <summary>
        /// Hazard-card step for gas stops. It decides from m_iGasRueckerfassung, the TDNNummer
        /// setting, the hydrogen flow and the customer's country whether a processing dialog comes
        /// first. Every path that is not cancelled continues with OnLadeQuelleLiefernKunde.
        /// </summary>
        private void OnXEXFBearb()
        {
            if (m_iGasRueckerfassung == 10) // lädt zwar, Gefahrenkarten sollen aber vom Lieferanten nicht mitgenommen werden
            {
                OnLadeQuelleLiefernKunde();
                return;
            }

            // Reads the TDNNummer entry through GetIniValueFromPos with arguments 2 and 0 and
            // default "0"; only "2" and "3" can lead to a dialog.
            string strGasGefahren = WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Gas-/Gefahr- u. Kühltransport", "TDNNummer", 2, 0, "0");
            if (strGasGefahren == "2") // Bearbeitung außer Gefahrenkarten
            {
                if (TourenUtils.WASSERSTOFF_Ablauf())
                {
                    // ermittle letzte TP des Wasserstoff-Ablaufes
                    GAS_WASSERSTOFF_DATEN dataWasserstoff = TourenUtils.GetWasserstoffDaten(CBcSetup.Instance.m_strTourID);
                    // In the hydrogen flow only the last tour position of that flow,
                    // strEndPointTourPosID, skips the processing dialog; every earlier position
                    // still shows it.
                    if (CBcSetup.Instance.m_strTourPosID == dataWasserstoff.strEndPointTourPosID)
                    {
                        OnLadeQuelleLiefernKunde();
                        return;
                    }
                }
                // Bearbeitung außer Gefahrenkarten
                CXEXFBearb.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
                    (s, r) =>
                    {
                        // Cancel returns to the parent, OK continues, and any other result stops
                        // here.
                        if (r.Status == Interfaces.WkModalDlgResult.CANCEL)
                        {
                            s.ReturnToParent(true);
                            return;
                        }
                        if (r.Status == Interfaces.WkModalDlgResult.OK)
                        {
                            OnLadeQuelleLiefernKunde();
                        }
                    }
                );
            }
            else if (strGasGefahren == "3") // Bearbeitung der Seriennummern und App.Typen
            {
                // The serial-number dialog appears only for value 8 at a stop that is not a source
                // (m_bQuelle false) and whose trimmed, upper-cased country code is E or P. For
                // example, value 8, not a source, country " p " becomes "P" and shows the dialog,
                // while a source stop or any other value skips it.
                bool bBearb = true;
                if (m_iGasRueckerfassung != 8)
                {
                    bBearb = false;
                }
                else if (m_bQuelle)
                {
                    bBearb = false;
                }
                else
                {
                    // Check, ob im Ausland
                    string strLand = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID).strLand.Trim().ToUpper();
                    if (strLand != "E" && strLand != "P")
                    {
                        bBearb = false;
                    }
                }
                if (!bBearb)
                {
                    OnLadeQuelleLiefernKunde();
                    return;
                }

                // As in the km dialog, the soft keyboard is hidden before the result is handled,
                // so it is gone whichever way the dialog ended.
                CSeqNrBearb.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(
                    (s, r) =>
                    {
                        // 08.06.2016: Softkeyboard ausblenden falls noch eingeblendet
                        m_GrafikAdapter.GetKbdManager().HideSoftKbd();
                        if (r.Status == Interfaces.WkModalDlgResult.CANCEL)
                        {
                            s.ReturnToParent(true);
                            return;
                        }
                        if (r.Status == Interfaces.WkModalDlgResult.OK)
                        {
                            OnLadeQuelleLiefernKunde();
                        }
                    }
                );
            }
            else // kein Gefahrenkarten mehr anzuzeigen
            {
                // Any other TDNNummer value, including the default "0", continues directly without
                // a dialog.
                OnLadeQuelleLiefernKunde();
            }

        }
    }
}
