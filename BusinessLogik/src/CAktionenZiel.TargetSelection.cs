/*
 * Handles the target-selection actions of a tour position page: showing details, cancelling a
 * target, reactivating a position or making it the new target, confirming arrival at once,
 * handling depot positions automatically, parking the vehicle and handling extra locations. Most
 * handlers remove the scan listener and open a non-blocking modal dialog. The dialog's callback
 * then either re-adds the listener and returns, or changes the shared current target. Changing the
 * target means setting CBcSetup.Instance.m_strTourPosID, persisting it with WriteSetup, resetting
 * ThreadData's remaining values to -1, sending Satzart messages through PrabordDB and returning to
 * the parent page. Behaviour branches throughout on INI_Ablauf settings, above all the "Firma"
 * value, "LadevorgangKurz" and the page field m_iGasRueckerfassung.
 */
using System;
using JalreRio;
using CommonUtilities;
using Interfaces;

namespace BusinessLogik
{
    public partial class CAktionenZiel : PrabordBasePage
    {
        /// <summary>
        /// The read-only CTourPosInfo dialog is used in two cases: when "EntladevorgangKurz" is 1
        /// and the position is a target depot, or when the position is cancelled or finished and
        /// "Firma" matches one of five listed values. Every other case opens the CAufgaben dialog.
        /// </summary>
        private void OnClickDetails(object sender, EventArgs args)
        {
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("EntladevorgangKurz")) == 1
                && TourenUtils.IstZielLager(m_strTourPosId))
            {
                // The scan listener is off while the dialog is open, and the callback re-adds it
                // before returning to this page with false.
                RemoveScanListener();
                CTourPosInfo.ShowDialogDisplayOnly(m_GrafikAdapter, this, m_strTourPosId).DoModalNotBlocking((s, r) =>
                {
                    AddScanListener(OnProcessScanning);
                    s.ReturnToParent(false);
                });
            }
            else
            {
                int iTourPosStatus = TourenUtils.GetTourposStatus(m_strTourId, m_strTourPosId);
                if (iTourPosStatus == TourposStatus.Storniert || iTourPosStatus == TourposStatus.Beendet)
                {
                    // "Firma" is read again for each comparison, with "VALRALIX" as the default
                    // when the key is missing.
                    if ((WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO")) ||
                        (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR")) ||
                        (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR")) ||
                        (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA")) ||
                        (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("RENVIVO")))
                    {
                        RemoveScanListener();
                        CTourPosInfo.ShowDialogDisplayOnly(m_GrafikAdapter, this, m_strTourPosId).DoModalNotBlocking((s, r) =>
                        {
                            AddScanListener(OnProcessScanning);
                            s.ReturnToParent(false);
                        });
                    }
                    else
                    {
                        // Unlike the read-only branch, the CAufgaben callbacks are empty, so the
                        // scan listener is not re-added here.
                        RemoveScanListener();           // gelockte Aufträge wurden nicht freigegeben
                        // When this page has no tour position of its own, the globally current
                        // tour position from CBcSetup is passed instead.
                        if (string.IsNullOrEmpty(m_strTourPosId))
                        {
                            CAufgaben.ShowDialog_DoModalNotBlocking(m_GrafikAdapter, this, true, false, CBcSetup.Instance.m_strTourPosID, "", "", (s, r) => { });
                        }
                        else
                        {
                            CAufgaben.ShowDialog_DoModalNotBlocking(m_GrafikAdapter, this, true, false, m_strTourPosId, "", "", (s, r) => { });
                        }
                    }
                }
                else
                {
                    RemoveScanListener();           // gelockte Aufträge wurden nicht freigegeben
                    // Same fallback to the global tour position as in the branch above.
                    if (string.IsNullOrEmpty(m_strTourPosId))
                    {
                        CAufgaben.ShowDialog_DoModalNotBlocking(m_GrafikAdapter, this, true, false, CBcSetup.Instance.m_strTourPosID, "", "", (s, r) => { });
                    }
                    else
                    {
                        CAufgaben.ShowDialog_DoModalNotBlocking(m_GrafikAdapter, this, true, false, m_strTourPosId, "", "", (s, r) => { });
                    }
                }
            }
        }

        /// <summary>
        /// Opens the cancellation dialog for this page's tour and position. CANCEL restores
        /// scanning and returns the dialog with false. OK announces the cancellation and returns
        /// this page with true.
        /// </summary>
        protected void OnZielStornieren(object sender, EventArgs args)
        {
            RemoveScanListener();
            CZielStornieren.ShowDialog(m_GrafikAdapter, this, m_strTourId, m_strTourPosId).DoModalNotBlocking((s, r) =>
            {
                // The two status checks are separate, so a result that is neither CANCEL nor OK
                // does nothing.
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    AddScanListener(OnProcessScanning);
                    s.ReturnToParent(false);
                }

                if (r.Status == WkModalDlgResult.OK)
                {
                    // The remaining values are reset to -1, as the other handlers here do when the
                    // target changes.
                    ThreadData.Instance.m_RestMeter = -1;
                    ThreadData.Instance.m_RestSekunden = -1;

                    // Only for one "Firma" value, or when m_iGasRueckerfassung is 10, does a
                    // cancellation move straight on to the next target and refresh the target
                    // address text.
                    if ((WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("TORTARA"))
                        || (m_iGasRueckerfassung == 10))
                    {
                        ShowInformation(LNG.DE(CWKLNG.WKT_(72973)));
                        TourenUtils.SetNextTarget(true, true, null);
                        WkSessionData.Instance.m_PrabordDlg.AktualisiereZielAdresseText();
                    }
                    else
                    {
                        string strMsg = LNG.DE(CWKLNG.WKT_(72973));
                        // The second message line is added only when the cancelled position is the
                        // one currently set as target.
                        if (CBcSetup.Instance.m_strTourPosID == m_strTourPosId)
                        {
                            strMsg = strMsg + CWKLNG.CR + LNG.DE(CWKLNG.WKT_(72974));
                        }
                        ShowInformation(strMsg);
                    }

                    ReturnToParent(true);
                }
            });
        }

        protected void OnReaktivierenUndNeuesZiel(object sender, EventArgs args)
        {
            // Only a confirmed question does anything; the rejecting callback is empty.
            ShowQuestion(CWKLNG.WKT_(73683), (s1, r1) =>
            {
                ThreadData.Instance.m_RestMeter = -1;
                ThreadData.Instance.m_RestSekunden = -1;

                // The status 0 is written with direct SQL rather than through
                // TourenUtils.UpdateTourPosStat. The log shows "?" as the old status because it is
                // never read.
                int iNeuerTourPosStatus = 0;

                // Logged before the assignment below, so the message holds both the page's
                // position and the previous global one.
                WkEnvironment.Instance.Logger.log(string.Format(CWKLNG.NOWKT("UpdateTourPosStat: OnReaktivierenUndNeuesZiel von ({0}) auf ({1}) (TourPos neu: {2}  alt: {3})  (Rolle: {4})"), "?", iNeuerTourPosStatus, m_strTourPosId, CBcSetup.Instance.m_strTourPosID, CBcSetup.Instance.m_iRolle));
                CBcSetup.Instance.m_strTourPosID = m_strTourPosId;
                CBcSetup.Instance.WriteSetup(string.Format(CWKLNG.NOWKT("SETUP_TOUR_POS_ID = '{0}'"), CBcSetup.Instance.m_strTourPosID));

                // The ids come from CBcSetup after the assignment. Null becomes an empty string
                // and single quotes are doubled, so an id O'1 is written as 'O''1'.
                string strSql = string.Format(CWKLNG.NOWKT("UPDATE Tourstation SET TOURPOS_STATUS={0} WHERE TOURPOS_ID = '{1}' AND TOURPOS_TOURID = '{2}'"),
                    iNeuerTourPosStatus, (CBcSetup.Instance.m_strTourPosID ?? "").Replace("'", "''"), (CBcSetup.Instance.m_strTourID ?? "").Replace("'", "''"));
                using (var cursor = new CDbCursorSql())
                {
                    cursor.SQLExecute(strSql);
                }

                // A default date and offset 0 are passed. Only the automatic path in
                // TourpositionAlsNeuesZielFestlegen sends a computed offset.
                COleDateTime dtDummy = new COleDateTime();
                int offsetDummy = 0;
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart121(CBcSetup.Instance.m_strTourPosID, offsetDummy, dtDummy);

                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);

                // Runs only after the new current position has been stored and announced.
                TourenUtils.SetGeofencingFromTourPos();


                RemoveScanListener();
                ReturnToParent(true);
            }, (s2, r2) => { });
        }

        protected void OnNeuesZiel(object sender, EventArgs args)
        {
            // When m_nKzReihenfolgeAenderbar is 0, the target cannot be changed and the click is
            // ignored.
            if (CBcSetup.Instance.m_nKzReihenfolgeAenderbar == 0)
            {
                return;
            }

            // For one "Firma" value the change needs a confirmation first; declining does nothing.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR"))
            {
                ShowQuestion(LNG.DE(CWKLNG.WKT_(85195)),
                    (object s, EventArgs r) => {
                        // The outer sender and args are forwarded, not those of the question
                        // dialog.
                        TourpositionAlsNeuesZielFestlegen(sender, args);
                    },
                    (object s1, EventArgs r2) => {

                    });
                return;
            }

            TourpositionAlsNeuesZielFestlegen(sender, args);
        }

        /// <summary>
        /// Three paths by m_iGasRueckerfassung. With 0, the target switches at once. With 8 and a
        /// tank id, two checks run first. Every non-zero value then requires a text entry before
        /// the target switches.
        /// </summary>
        protected void TourpositionAlsNeuesZielFestlegen(object sender, EventArgs args)
        {
            if (m_iGasRueckerfassung == 0)
            {
                ThreadData.Instance.m_RestMeter = -1;
                ThreadData.Instance.m_RestSekunden = -1;

                CBcSetup.Instance.m_strTourPosID = m_strTourPosId;
                CBcSetup.Instance.WriteSetup(string.Format(CWKLNG.NOWKT("SETUP_TOUR_POS_ID = '{0}'"), CBcSetup.Instance.m_strTourPosID));

                // The load-carrier lists and the resource action table are emptied, because they
                // belonged to the previous target.
                CLademittel.Clear();
                CLademittel_2.Clear();
                CRessourcenAktionTAB.Clear();

                // Minutes from the last finished position to the new target. For example, 15 leads
                // to AnkunftAvisieren(15). A negative value such as -1 is sent in Satzart 121
                // unchanged, and the page returns itself.
                int offset = TourenUtils.GetMinutesToNextTarget(CBcSetup.Instance.m_strTourPosID, CBcSetup.Instance.m_strLastDoneTourPosID);
                if (offset >= 0)
                {
                    AnkunftAvisieren(offset);
                }
                else
                {
                    COleDateTime dtDummy = new COleDateTime();
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart121(CBcSetup.Instance.m_strTourPosID, offset, dtDummy);

                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);

                    ReturnToParent(true);
                }

                // Runs after either offset branch, so geofencing follows the new target in both
                // cases.
                TourenUtils.SetGeofencingFromTourPos();

                return;
            }

            // Prüfung beim Tanken 
            if (m_iGasRueckerfassung == 8)
            {
                // The checks apply only when the position has a tank id. The Optimierungsgruppe
                // check runs before the medical check, and a failure shows its error and stops
                // before the text dialog.
                string strTankID = TourenUtils.GetTourPosTankID(m_strTourPosId, m_strTourId);
                if (!string.IsNullOrEmpty(strTankID))
                {
                    if (!TourenUtils.CheckOptimierungsgruppe(strTankID, m_strTourId, m_strTourPosId))
                    {
                        ShowError(LNG.DE(CWKLNG.WKT_(78190)));
                        return;
                    }
                    if (!TourenUtils.CheckMedizinischeBeschraenkung(m_strTourId, m_strTourPosId))
                    {
                        ShowError(LNG.DE(CWKLNG.WKT_(79185)));
                        return;
                    }
                }
            }

            string strMsg = LNG.DE(CWKLNG.WKT_(77505)) + CWKLNG.NOWKT(":");
            CTextEingabe.ShowDialog(m_GrafikAdapter, this, strMsg, "", 10).DoModalNotBlocking((s, r) =>
            {
                // Cancelling returns the text dialog with true and writes nothing.
                if (r.Status == WkModalDlgResult.CANCEL)
                {
                    s.ReturnToParent(true);
                    return;
                }

                // The cast is needed because the OK branch sends the entered m_strText in Satzart
                // 215.
                CTextEingabe textEingabe = (CTextEingabe)s;

                if (r.Status == WkModalDlgResult.OK)
                {
                    ThreadData.Instance.m_RestMeter = -1;
                    ThreadData.Instance.m_RestSekunden = -1;

                    CBcSetup.Instance.m_strTourPosID = m_strTourPosId;
                    CBcSetup.Instance.WriteSetup(string.Format(CWKLNG.NOWKT("SETUP_TOUR_POS_ID = '{0}'"), CBcSetup.Instance.m_strTourPosID));

                    COleDateTime dtDummy = new COleDateTime();
                    int offsetDummy = 0;
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart121(CBcSetup.Instance.m_strTourPosID, offsetDummy, dtDummy);
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
                    // Satzart 215 pairs the current activity with the entered text. It is sent
                    // after messages 121 and 211 for the new target.
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart215(ThreadData.Instance.m_nCurActivity, textEingabe.m_strText);

                    CLademittel.Clear();
                    CLademittel_2.Clear();

                    ReturnToParent(true);
                }
            });
        }

        /// <summary>
        /// Makes this page's position the target and moves straight into arrival confirmation with
        /// no extra dialog. The Optimierungsgruppe check runs only for m_iGasRueckerfassung 9, one
        /// "Firma" value and a position with a tank id.
        /// </summary>
        protected void TourpositionSofortNeuesZielFestlegenUndAnkunftbestaetigen(object sender, EventArgs args)
        {
            if (m_iGasRueckerfassung == 9)
            {
                if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLBETIX"))
                {
                    string strTankID = TourenUtils.GetTourPosTankID(m_strTourPosId, m_strTourId);
                    if (!string.IsNullOrEmpty(strTankID))
                    {
                        if (!TourenUtils.CheckOptimierungsgruppe(strTankID, m_strTourId, m_strTourPosId))
                        {
                            ShowError(LNG.DE(CWKLNG.WKT_(78190)));
                            return;
                        }
                    }
                }
            }

            // The customer kind is trimmed and upper-cased, so " q " also sets m_bQuelle to true.
            if (TourenUtils.GetTourPosKdArt(m_strTourPosId, m_strTourId).Trim().ToUpper() == CWKLNG.NOWKT("Q"))
            {
                m_bQuelle = true;
            }
            else
            {
                m_bQuelle = false;
            }

            ThreadData.Instance.m_RestMeter = -1;
            ThreadData.Instance.m_RestSekunden = -1;

            CBcSetup.Instance.m_strTourPosID = m_strTourPosId;
            CBcSetup.Instance.WriteSetup(string.Format(CWKLNG.NOWKT("SETUP_TOUR_POS_ID = '{0}'"), CBcSetup.Instance.m_strTourPosID));

            COleDateTime dtDummy = new COleDateTime();
            int offsetDummy = 0;
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart121(CBcSetup.Instance.m_strTourPosID, offsetDummy, dtDummy);

            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);

            CLademittel.Clear();
            CLademittel_2.Clear();

            // Arrival confirmation gets the original event arguments after the new target and its
            // messages are in place.
            OnAnkunftBestaetigenBEGIN(sender, args);
        }

        /// <summary>
        /// Returns false and changes nothing when "LadevorgangKurz" is 0 or there is no current
        /// position. It also returns false when the position is not preloaded (mode 4) or not a
        /// depot (other modes), or when it is a target depot and role selection allows role 0 or 2.
        /// Otherwise it sets the depot position's status, and for a target depot its activity, and
        /// returns true.
        /// </summary>
        private bool StartlagerZiellagerAutomatic()
        {
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LadevorgangKurz")) == 0)
            {
                return false;
            }
            string strActivity;
            bool bAsStartlager = false;
            int iStatus = -1;


            if (String.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID))
            {
                return false;
            }

            // Mode 4 tests for a preloaded position instead of a depot.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LadevorgangKurz")) == 4)
            {
                if (!TourenUtils.TourPositionIstVorgeladen(CBcSetup.Instance.m_strTourPosID))
                {
                    return false;
                }
            }
            else
            {
                if (!TourenUtils.IstLager(CBcSetup.Instance.m_strTourPosID))
                {
                    return false;
                }
            }

            // The role filter applies only when "Rollenauswahl" is set to something other than
            // "0"; "0" is also the default.
            if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("Rollenauswahl"), CWKLNG.NOWKT("0")) != CWKLNG.NOWKT("0"))
            {
                if (TourenUtils.IstZielLager(CBcSetup.Instance.m_strTourPosID))
                {
                    if ((CBcSetup.Instance.m_iRolle == 0) || (CBcSetup.Instance.m_iRolle == 2))
                    {
                        return false;
                    }
                }
            }

            // Kundenzieladresse wird als Lager gefahren
            if (TourenUtils.IstStartLager(CBcSetup.Instance.m_strTourPosID))
            {
                bAsStartlager = true;
            }

            // Tourpos ist ein Lager, Anfahrt und Entladevorgang
            if (bAsStartlager)
            {
                int tourPosStatus = TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
                // A start depot below Begonnen is first marked begun, with a Satzart 120, so that
                // it passes through Begonnen before it is finished.
                if (tourPosStatus < TourposStatus.Begonnen)
                {
                    TourenUtils.UpdateTourPosStat(TourposStatus.Begonnen);
                    PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0.0, -999, -999);
                }

                // Departure is not stamped again for a position already in BeendetLager.
                if (tourPosStatus != TourposStatus.BeendetLager)
                {
                    CTourBewegungsDaten.Instance.SetKundeAbfahrt(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, COleDateTime.Current());
                }

                if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LadevorgangKurz")) == 4)
                {
                    // In mode 4 an already finished start depot returns true at once. That skips
                    // the mode-3 handling and the final status update.
                    if (tourPosStatus == TourposStatus.BeendetLager)
                        return true;
                    // TourposAutomatic may advance CBcSetup.m_strTourPosID. IstLager is therefore
                    // checked again on the possibly new position, and the later status writes
                    // refer to that position.
                    TourposAutomatic();
                    if (!TourenUtils.IstLager(CBcSetup.Instance.m_strTourPosID))
                    {
                        return false;
                    }
                }

                if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LadevorgangKurz")) == 3)
                {
                    // Mode 3 completes open orders automatically, using the default load and
                    // unload statuses.
                    TourenUtils.OffeneAuftraegeAutoErledigen(CBcSetup.Instance.m_nVEStatLadenDefault, CBcSetup.Instance.m_nVEStatEntladenDefault);
                }

                iStatus = TourposStatus.Beendet;
            }
            else
            {
                if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LadevorgangKurz")) == 4)
                {
                    TourposAutomatic();
                    if (!TourenUtils.IstLager(CBcSetup.Instance.m_strTourPosID))
                    {
                        return false;
                    }
                }

                // A non-start depot counts as arrived: status Begonnen with an arrival timestamp,
                // instead of Beendet.
                iStatus = TourposStatus.Begonnen;
                CTourBewegungsDaten.Instance.SetKundeAnkunft(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, COleDateTime.Current());
            }

            if (!bAsStartlager)
            {
                // Falls back to m_nAnkunftDefault when "AKTION_ZIELLAGER" is not set. The activity
                // is then stored in ThreadData, persisted and announced through the scheduler.
                int iActivity = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_ZIELLAGER"), CBcSetup.Instance.m_nAnkunftDefault);

                ThreadData.Instance.m_nCurActivity = iActivity;
                strActivity = string.Format(CWKLNG.NOWKT("SETUP_AKTION = {0}"), iActivity);
                CBcSetup.Instance.WriteSetup(strActivity);

                IWkActivityChanged data = new IWkActivityChanged(false);
                WkScheduler<IWkActivityChanged>.Instance.ScheduleData(data);
            }

            // Beendet for a start depot, Begonnen otherwise.
            TourenUtils.UpdateTourPosStat(iStatus);
            return true;
        }

        /// <summary>
        /// Closes the automatic depot handling. It sends a Satzart 120 with the manual odometer
        /// reading and records the current position as the last one finished. A start depot moves
        /// on to the next target; any other position finishes the tour. The method ends with either
        /// arrival notice or departure.
        /// </summary>
        private void StartlagerZiellagerAutomaticBeenden(double dKmStandManuell)
        {
            string strActivity;
            bool bAsStartlager = false;

            // Kundenzieladresse wird als Lager gefahren
            if (TourenUtils.IstStartLager(CBcSetup.Instance.m_strTourPosID))
            {
                bAsStartlager = true;
            }

            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, dKmStandManuell, -999, -999);


            // Recorded before SetNextTarget changes the current id. GetMinutesToNextTarget below
            // therefore measures from this depot to the new target.
            CBcSetup.Instance.m_strLastDoneTourPosID = CBcSetup.Instance.m_strTourPosID;
            strActivity = string.Format(CWKLNG.NOWKT("SETUP_LAST_DONE_TOUR_POS_ID = '{0}'"), CBcSetup.Instance.m_strLastDoneTourPosID);
            CBcSetup.Instance.WriteSetup(strActivity);

            // Tourpos ist ein Lager, nächstes Ziel setzen
            bool bNewTargetSet = true;
            if (bAsStartlager)
            {
                if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LadevorgangKurz")) == 2)
                {
                    // In mode 2 a non-empty parking-space check result is shown as a hint, but it
                    // does not stop the change of target.
                    string strMsg = TourenUtils.PruefeStellplaetze();
                    if (!string.IsNullOrEmpty(strMsg))
                    {
                        ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(21904)), strMsg, LNG.DE(CWKLNG.WKT_(282)));
                    }
                }
                // Only this branch can turn bNewTargetSet false. The other branch leaves it true,
                // so the address text is always refreshed there.
                bNewTargetSet = TourenUtils.SetNextTarget(true, true, this);
                if (bNewTargetSet)
                {
                    m_bStartlagerAutomaticCheckAVIS = true;
                }
            }
            else
            {
                // Tour status 3 is set with the position finished, as also happens for a finished
                // tour in AktuelleTourposBereitsGeloescht.
                CBcSetup.Instance.m_iTourStatus = 3;
                TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0.0, -999, -999);
            }
            if (bNewTargetSet)
            {
                WkSessionData.Instance.m_PrabordDlg.AktualisiereZielAdresseText();
            }

            // The flag is a field and is cleared before use, so a value left true earlier also
            // triggers the arrival notice, but only once.
            if (m_bStartlagerAutomaticCheckAVIS)
            {
                m_bStartlagerAutomaticCheckAVIS = false;
                int offset = TourenUtils.GetMinutesToNextTarget(CBcSetup.Instance.m_strTourPosID, CBcSetup.Instance.m_strLastDoneTourPosID);
                if (offset >= 0)
                {
                    AnkunftAvisieren(offset);
                }
                else
                {
                    Abfahrt_VonKunde2();
                }
            }
            else
            {
                Abfahrt_VonKunde2();
            }
        }

        /// <summary>
        /// Acts only on a current position that has only loading orders (or is a start depot), has
        /// only loading and is preloaded. If the position is not begun, it continues only when this
        /// is the first tour position. It then finishes the position and walks forward through the
        /// positions that follow.
        /// </summary>
        public static void TourposAutomatic()
        {
            if (!(TourenUtils.TourPositionHatNurLadeauftraege(CBcSetup.Instance.m_strTourPosID)
              || TourenUtils.IstStartLager(CBcSetup.Instance.m_strTourPosID)))
            {
                return;
            }

            if (!(TourenUtils.TourPositionHatNurLaden(CBcSetup.Instance.m_strTourPosID)))
            {
                return;
            }

            if (!(TourenUtils.TourPositionIstVorgeladen(CBcSetup.Instance.m_strTourPosID)))
            {
                return;
            }

            // A position not yet begun is begun, announced and given a departure stamp before it
            // is finished, but only when it is the first position of the tour.
            if (TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID) != TourposStatus.Begonnen)
            {
                if (!(TourenUtils.IstErsteTourPosition(CBcSetup.Instance.m_strTourPosID)))
                {
                    return;
                }

                TourenUtils.UpdateTourPosStat(TourposStatus.Begonnen);
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0.0, -999, -999);
                CTourBewegungsDaten.Instance.SetKundeAbfahrt(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, COleDateTime.Current());
            }

            TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0.0, -999, -999);

            // Each pass makes the next position current and persists it before checking it. The
            // first position that fails the check therefore stays as the current target, while
            // passing ones are begun and finished in turn.
            while (true)
            {
                string strTourPos = TourenUtils.GetNextTourpos(CBcSetup.Instance.m_strTourPosID);
                CBcSetup.Instance.m_strTourPosID = strTourPos;
                CBcSetup.Instance.WriteSetup(string.Format(CWKLNG.NOWKT("SETUP_TOUR_POS_ID = '{0}'"), CBcSetup.Instance.m_strTourPosID));

                if (!(TourenUtils.TourPositionHatNurLadeauftraege(strTourPos) && TourenUtils.TourPositionHatNurLaden(strTourPos) && TourenUtils.TourPositionIstVorgeladen(strTourPos) && TourenUtils.TourPositionHatNurLadeauftraege(strTourPos)))
                {
                    break;
                }

                TourenUtils.UpdateTourPosStat(TourposStatus.Begonnen);
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0.0, -999, -999);

                TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0.0, -999, -999);
            }
        }

        private bool AktuelleTourposBereitsGeloescht()
        {
            bool result = false;
            // A status of -99 is the case handled here. A finished tour gets tour status 3;
            // otherwise the next target is chosen. Either way the address text is refreshed and
            // true is returned.
            int iStatus = TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
            if (iStatus == -99)
            {
                if (TourenUtils.GetTourErledigt(CBcSetup.Instance.m_strTourID))
                {
                    CBcSetup.Instance.m_iTourStatus = 3;
                }
                else
                {
                    TourenUtils.SetNextTarget(true, true, null);
                }

                WkSessionData.Instance.m_PrabordDlg.AktualisiereZielAdresseText();
                result = true;
            }
            return result;
        }

        private bool FahrenOhneFahrer()
        {
            bool result = false;
            // The check is active only when "FahrerAnmeldeDialog" is non-zero. It then reports
            // true, with a hint, when the vehicle is driving and no driver is stored.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FahrerAnmeldeDialog")) != 0)
            {
                if (TourenUtils.Fahren() && string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
                {
                    result = true;
                }
            }

            if (result)
            {
                string strMsg = LNG.DE(CWKLNG.WKT_(72977)) + CWKLNG.CR + LNG.DE(CWKLNG.WKT_(72978));
                ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(21904)), strMsg, LNG.DE(CWKLNG.WKT_(282)));
            }
            return result;
        }

        protected void ShowHinweisText(object sender, EventArgs args)
        {
            // No dialog opens when the remark is null or empty.
            if (string.IsNullOrEmpty(m_strTourPosBemerkung))
            {
                return;
            }

            ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(21904)), m_strTourPosBemerkung, LNG.DE(CWKLNG.WKT_(282)));
        }

        protected void ShowVKSTInfo(object sender, EventArgs args)
        {
            CVKSTInfo.ShowDialog(m_GrafikAdapter, this, m_strVKSTInfo1, m_strVKSTInfo2, m_strTourPosBemerkung, m_strTourId, m_strTourPosId, (s, r) =>
            {
                s.ReturnToParent(true);
            });
        }

        protected void OnFahrzeugAbstellen(object sender, EventArgs args)
        {
            // When a cash payer is on the tour and the current cash balance is not zero, the cash
            // dialog comes first. Only OK parks the vehicle; CANCEL returns the dialog with false.
            if (TourenUtils.BarzahlerIstAufTour(m_strTourId) && (!TOURPOS_BARGELD_DATEN.AktuellerBargeldBestandIstNull()))
            {
                CBargeld.ShowDialog(m_GrafikAdapter, this, 1)
                    .DoModalNotBlocking((s, r) =>
                    {
                        if (r.Status == WkModalDlgResult.CANCEL)
                        {
                            s.ReturnToParent(false);
                            return;
                        }

                        if (r.Status == WkModalDlgResult.OK)
                        {
                            FahrzeugAbstellen(false);
                        }
                    }
                );
                return;
            }

            FahrzeugAbstellen(false);
        }

        protected void OnFahrzeugAbstellenNochZuEntladen(object sender, EventArgs args)
        {
            // Same cash check as OnFahrzeugAbstellen, but parking passes true.
            if (TourenUtils.BarzahlerIstAufTour(m_strTourId) && (!TOURPOS_BARGELD_DATEN.AktuellerBargeldBestandIstNull()))
            {
                CBargeld.ShowDialog(m_GrafikAdapter, this, 1)
                    .DoModalNotBlocking((s, r) =>
                    {
                        if (r.Status == WkModalDlgResult.CANCEL)
                        {
                            s.ReturnToParent(false);
                            return;
                        }

                        if (r.Status == WkModalDlgResult.OK)
                        {
                            FahrzeugAbstellen(true);
                        }
                    }
                );
                return;
            }

            FahrzeugAbstellen(true);
        }

        protected void ZusatzortAnkunft(int iPositionstyp)
        {
            // A position below Begonnen is first marked begun and announced.
            if (TourenUtils.GetTourposStatus(m_strTourId, m_strTourPosId) < TourposStatus.Begonnen)
            {
                TourenUtils.UpdateTourPosStat(TourposStatus.Begonnen);
                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0.0, -999, -999);
            }

            // Types 6, 7 and 8 show a departure confirmation first. Its result is not checked, so
            // any close proceeds to departure. Other types depart at once.
            if (iPositionstyp == 6
                    || iPositionstyp == 7
                    || iPositionstyp == 8)
            {
                CAbfahrtBestaetigenZusatzort.ShowDialog(m_GrafikAdapter, this, iPositionstyp)
                    .DoModalNotBlocking((s, r) =>
                    {
                        ZusatzortAbfahrt(iPositionstyp);
                        HauptDialogOeffnen();
                    }
                );
            }
            else
            {
                ZusatzortAbfahrt(iPositionstyp);
                HauptDialogOeffnen();
            }
        }

        protected void HauptDialogOeffnen()
        {
            if (WkSessionData.Instance.m_PrabordDlg != null)
            {
                // Moves the main dialog's m_htmlPosY down by 200 before returning to it, for
                // example from 100 to 300. Without a main dialog the page simply returns to its
                // parent.
                WkSessionData.Instance.m_PrabordDlg.m_htmlPosY = WkSessionData.Instance.m_PrabordDlg.m_htmlPosY + 200;

                ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
            }
            else
            {
                ReturnToParent(true);
            }
        }

        /// <summary>
        /// Finishes the current position, announces it, picks the next target and refreshes the
        /// address text. Types 7 and 8 then log the driver out automatically.
        /// </summary>
        public static void ZusatzortAbfahrt(int iPositionstyp)
        {
            TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", false, 0, 0.0, -999, -999);

            TourenUtils.SetNextTarget(true, true, null);

            WkSessionData.Instance.m_PrabordDlg.AktualisiereZielAdresseText();

            if ((iPositionstyp == 7) || (iPositionstyp == 8))
            {
                TourenUtils.FahrerAbmeldenAutomatik(true);
            }
        }
    }
}
