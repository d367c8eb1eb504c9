/*
 * Handles three actions of the main dialog. RefreshEntsorgungsstation waits inside a wait-cursor
 * callback until the message outbox is empty or about 20 seconds pass. It then checks how recent
 * the last server answer is and whether the device is registered, and either asks a question,
 * reports an error or refreshes the dialog. UebernahmeMuldenliste runs follow-up steps by position
 * type before refreshing. AktionAuswahl opens the activity chooser and records a changed activity
 * in setup, session and outgoing message records; for the disposal activity under one company and
 * deposit configuration, it shows the tour's load carriers and barcodes, may collect a signature
 * and writes unload records per barcode.
 */
using System;
using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    //-----------------------------------------------------------------------------------------------------------------------------
    public partial class PrabordDlg : PrabordBasePage, IHasFktForUIThread
    //-----------------------------------------------------------------------------------------------------------------------------
    {
        //-----------------------------------------------------------------------------------------------------------------------------
        void RefreshEntsorgungsstation()
        //-----------------------------------------------------------------------------------------------------------------------------
        {
            // The callback below captures the cursor so it can cancel it once the waiting ends.
            JalreRio.IWkWaitCursor cursor = MobileMain.GetOsAdapter().WaitCursor();

            cursor.Start(CWKLNG.WKT_(100487) + CWKLNG.CR + CWKLNG.WKT_(100486), 30, (s, r) =>
            {
                for (int i = 0; i < 20; i++) // max. 20 Sek warten, dann aber auf jeden Fall ohne Verzoegerung neue Position holen
                {
                    WkUtil.Sleep(1000);

                    // Leaves the loop early as soon as the outbox count reaches zero; if the
                    // outbox is empty after the third sleep, the wait lasts about 3 seconds.
                    if (TourenUtils.AnzNachrichtenausgang() == 0)
                        break;
                }
                // The cursor is stopped before any question or error is shown, so it does not
                // cover those dialogs.
                cursor.Cancel();

                // Serverantwort noch im Hammerzeitintervall?
                if (ThreadData.Instance.g_odtLetzteServerantwort == null || ThreadData.Instance.g_odtLetzteServerantwort.GetDateTime() + new System.TimeSpan(0,2,20) < System.DateTime.Now)
                {
                    // Reached when no server answer was ever recorded or the last one is more than
                    // 2 min 20 s old; an answer at 10:00:00 counts as stale from 10:02:21 on. The
                    // first handler refreshes the dialog and the second does nothing.
                    ShowQuestion(CWKLNG.WKT_(100489), CWKLNG.WKT_(19109), CWKLNG.WKT_(100488),
                        (s1, r1) =>
                        {
                            RefreshDialog();
                        },
                        (s2, r2) =>
                        {
                        });
                }
                else if (!ThreadData.Instance.g_bDeviceActivatedAtServer || ThreadData.Instance.g_bBCID_NichtRegistriert)
                {
                    // diesen BCID nochmal im Server pruefen
                    string strBCIDUngueltig = CBcSetup.Instance.m_strBCID;
                    // The old value is kept in strBCIDUngueltig only for the error text; from here
                    // on, the setup holds an empty BCID.
                    CBcSetup.Instance.m_strBCID = string.Empty;

                    string strFehler = LNG.DE(CWKLNG.WKT_(98931), strBCIDUngueltig) + CWKLNG.CRLF + LNG.DE(CWKLNG.WKT_(47161));
                    ShowError(strFehler,
                        (s3, r3) =>
                        {
                            // Cancels the wait cursor once more when the error is closed.
                            cursor.Cancel();
                        });
                }
                else
                {
                    // RefreshDialog is posted to the UI thread through the graphics adapter
                    // instead of being called directly from the callback.
                    m_GrafikAdapter.RunOnUiThread(() =>
                    {
                        RefreshDialog();
                    });
                }
            });
        }

        //-----------------------------------------------------------------------------------------------------------------------------
        void UebernahmeMuldenliste(int iPositionType)
        //-----------------------------------------------------------------------------------------------------------------------------
        {
            // Only type 6 runs ZusatzortAbfahrt, and only types 7 and 8 run the automatic driver
            // logout with false; every type, including all others, then refreshes the dialog.
            if (iPositionType == 6) CAktionenZiel.ZusatzortAbfahrt(iPositionType);
            if (iPositionType == 7 || iPositionType == 8) TourenUtils.FahrerAbmeldenAutomatik(false);
            RefreshDialog();
        }

        //-----------------------------------------------------------------------------------------------------------------------------
        void AktionAuswahl()
        //-----------------------------------------------------------------------------------------------------------------------------
        {
            // The lock flag is saved before the chooser opens and written back on each path
            // through the result handler, which undoes any change made to it up to that point.
            bool bActivityIsLocked = ThreadData.Instance.m_bActivityIsLocked;
            CAktionAuswahl dlg = CAktionAuswahl.ShowDialog(m_GrafikAdapter, this, false);
            dlg.DoModalNotBlocking(new IWkModalDlgEventHandler((s, r) =>
            {
                CAktionAuswahl p = (CAktionAuswahl)s;
                // Any result other than OK skips all steps; the handler then only restores the
                // lock flag and closes the chooser.
                if (r.Status == WkModalDlgResult.OK)
                {
                    int nActivityNr = p.selected_AKTION_ID;
                    string nActivityText = TourenUtils.GetAktionBez(nActivityNr);
                    int nLastActiviy = ThreadData.Instance.m_nCurActivity;

                    // Choosing the activity that is already current changes nothing: with current
                    // 5 and chosen 5, the handler goes straight to closing the chooser.
                    if (nLastActiviy != nActivityNr)
                    {
                        // Only when ZeitZaehlerPauseManuell in the Aktionen section is non-zero
                        // and the chosen activity equals the configured manual pause is the pause
                        // duration set to -1; with the setting at 0, this never happens.
                        if (WkSessionData.Instance.INI_Ablauf.GetInt("Aktionen", "ZeitZaehlerPauseManuell", 0) != 0 &&
                            nActivityNr == CBcSetup.Instance.m_nPauseManuellDefault)
                        {
                            m_iDauerManuellePause = -1; // Init trigger
                        }

                        // The new activity is written to setup first, then kept in ThreadData and
                        // the session vehicle state, and only then is record 211 written.
                        CBcSetup.Instance.WriteSetup(string.Format(CWKLNG.NOWKT("SETUP_AKTION = {0}"), nActivityNr));
                        ThreadData.Instance.m_nCurActivity = nActivityNr;

                        WkSessionData.Instance.Set_VEHICLE_STATE(nActivityNr);
                        PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(); // Akt. nicht senden! - Aktionenwechsel wird automatisch gesendet.
                        // Record 215 with the comment is written only when the chooser asked for a
                        // remark; a null comment is sent as an empty string.
                        if (p.m_bMitBemerkung)
                        {
                            string strBemerkung = p.m_strKommentar;
                            if (strBemerkung == null) strBemerkung = "";
                            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart215(nActivityNr, strBemerkung);
                        }
                        // Any failure while updating the IDC_AKTION text is ignored so the
                        // remaining steps still run.
                        try
                        {
                            m_GrafikAdapter.UpdateText(GetElement("IDC_AKTION"), nActivityText);
                        }
                        catch { }
                        // kein fahrt state?
                        if (!p.istFahrendeTaetigkeit)
                        {
                            // The driving state is only switched off here, never on, so a driving
                            // activity leaves it as it was.
                            CWkFahren.Instance.SetDrivingState(false);
                        }
                        // The handover check runs only when deposit processing is enabled and the
                        // Firma entry in the Allgemein section equals one fixed value; the default
                        // given here never matches it.
                        if (TourenUtils.PfandProcessingEnabled() && WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "SOLVONOR")
                        {
                            bool bUnterschrift = false;
                            int anzahl = 0;
                            // The disposal activity number falls back to 8 when the INI has no
                            // AKTION_ENTSORGUNG entry.
                            int entsorgungActivity = WkSessionData.Instance.INI_Ablauf.GetInt("Aktionen", "AKTION_ENTSORGUNG", 8);

                            // abfall & tour ?
                            if (entsorgungActivity == nActivityNr && !string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
                            {
                                // Counts the barcode movement rows of the current tour, with
                                // quotes in the tour ID doubled as in the other queries.
                                string strCntBarcodes = $"SELECT COUNT(*) AS anzahl FROM VEBarcodesBewegungsDaten WHERE VEBEWEG_BARCODES_TOURID = '{CBcSetup.Instance.m_strTourID.Replace("'", "''")}'";
                                CDbCursorSql c = new CDbCursorSql();
                                c.Open(strCntBarcodes);
                                if (c.MoveFirst())
                                {
                                    anzahl = c.GetInt("anzahl");
                                    // The load carrier list has one line per entry, with three
                                    // tabs between the two values, and is empty when the tour has
                                    // none.
                                    string strLadeMittelDerTour = TourenUtils.StringListeLademittelDerTour(CBcSetup.Instance.m_strTourID, "{0}\t\t\t{1}\n");
                                    // The box is shown when there are barcodes or load carriers. A
                                    // signature is needed only when at least one barcode exists,
                                    // so a count of 0 with carriers gives an information box
                                    // without a signature.
                                    if (anzahl > 0 || !string.IsNullOrEmpty(strLadeMittelDerTour))
                                    {
                                        bUnterschrift = false;
                                        if(anzahl>0)
                                            bUnterschrift = true;

                                        // Restored here because this path returns before the
                                        // restore at the end of the handler.
                                        ThreadData.Instance.m_bActivityIsLocked = bActivityIsLocked; // relock activity

                                        string strMessage = "";
                                        if (!string.IsNullOrEmpty(strLadeMittelDerTour))
                                            strMessage += CWKLNG.WKT_(74843) + CWKLNG.NOWKT(":\n\n") + strLadeMittelDerTour;
                                        // Exactly one barcode adds a text without a number; two or
                                        // more add a text formatted with the count, e.g. 3.
                                        if(anzahl==1) 
                                            strMessage += CWKLNG.NOWKT("\n")+LNG.DE(CWKLNG.WKT_(74845));
                                        if (anzahl > 1)
                                            strMessage += CWKLNG.NOWKT("\n") + LNG.DE(CWKLNG.WKT_(73717), anzahl);
                                        if(anzahl>0)
                                        {
                                            // Barcodes are listed per position and empty barcode
                                            // strings are skipped, so the listed lines need not
                                            // match the count from the query.
                                            TOURVE_BEWEGUNGS_DATEN[] b = CTourBewegungsDaten.Instance.GET_TourVEDaten(CBcSetup.Instance.m_strTourID, null, null);

                                            if(b!=null && b.Length > 0)
                                            {
                                                strMessage += CWKLNG.NOWKT("\n") + LNG.DE(CWKLNG.WKT_(74847)) + CWKLNG.NOWKT(":\n");
                                                for(int i=0; i < b.Length; i++)
                                                {
                                                    if(b[i].m_aTourVEBarcodes != null)
                                                    {
                                                        for (int j = 0; j < b[i].m_aTourVEBarcodes.Count;j++)
                                                        {
                                                            if (!string.IsNullOrEmpty(b[i].m_aTourVEBarcodes[j].strBarcode))
                                                            {
                                                                strMessage += CWKLNG.NOWKT("\n") + b[i].m_aTourVEBarcodes[j].strBarcode;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // An OK/Cancel box with the collected text; its handler
                                        // decides whether to go on to the signature.
                                        CWkMessageBox mb = CWkMessageBox.ShowDialog(m_GrafikAdapter, this, 0, "", strMessage, MessageBoxBtn.MB_OKCANCEL, LNG.DE(CWKLNG.WKT_(14980)), "");
                                        mb.DoModalNotBlocking(new IWkModalDlgEventHandler((s1, r1) =>
                                        {
                                            // Cancel, or OK when no barcode needs signing, closes
                                            // the message box and ends the chain here.
                                            if (r1.Status == WkModalDlgResult.CANCEL || !bUnterschrift)
                                            {
                                                s1.ReturnToParent(true);
                                                return;
                                            }

                                            string strHeader;
                                            // The header text carries the count only when there is
                                            // more than one barcode.
                                            if (anzahl > 1)
                                            {
                                                strHeader = CAufgaben.MkeUnterschriftText(string.Format(CWKLNG.WKT_(73718), anzahl));
                                            }
                                            else
                                            {
                                                strHeader = CAufgaben.MkeUnterschriftText(CWKLNG.WKT_(73719));
                                            }
                                            // The signature dialog is opened with the message box
                                            // as its parent.
                                            CUnterschrift cu = CUnterschrift.ShowDialog(m_GrafikAdapter, mb, strHeader);
                                            cu.DoModalNotBlocking(new IWkModalDlgEventHandler((s2, r2) =>
                                            {
                                                CUnterschrift u = (CUnterschrift)s2;
                                                // A cancelled signature closes only the signature
                                                // dialog, and nothing is written.
                                                if (r2.Status == WkModalDlgResult.CANCEL)
                                                {
                                                    s2.ReturnToParent(true);
                                                    return;
                                                }

                                                string name = u.m_MitarbeiterName;
                                                string unterschrift = u.Unterschrift;
                                                // Record 120 with the signer name and signature is
                                                // written for the current tour and tour position
                                                // before any unload record.
                                                PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, name, unterschrift, false, 0, 0, -999, -999);
                                                // The barcode list is fetched again, this time with
                                                // empty strings instead of null as filters. Each
                                                // barcode gets a record 130 with the unload status,
                                                // which defaults to 100, and its own assignment
                                                // type; all other arguments are fixed values or the
                                                // current time.
                                                TOURVE_BEWEGUNGS_DATEN[] barcodeList = CTourBewegungsDaten.Instance.GET_TourVEDaten(CBcSetup.Instance.m_strTourID, "", "");
                                                int entladeStatus = WkSessionData.Instance.INI_Ablauf.GetInt("Aktionen", "STATUS_ENTLADEN", 100);
                                                if (barcodeList != null)
                                                {
                                                    foreach (TOURVE_BEWEGUNGS_DATEN listEntry in barcodeList) // pos loop
                                                    {
                                                        // Positions without a barcode list are skipped.
                                                        if (listEntry.m_aTourVEBarcodes == null)
                                                            continue;

                                                        foreach (TOURVE_SCANBARCODE barcode in listEntry.m_aTourVEBarcodes) // barcodes loop
                                                        {
                                                            string strBarcode = barcode.strBarcode;
                                                            string strTourPosID = listEntry.strTourPosID;
                                                            int zuordArt = barcode.iZuordArt;
                                                            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(strBarcode,
                                                                0,
                                                                "",
                                                                COleDateTime.Current(),
                                                                entladeStatus,
                                                                "",
                                                                COleDateTime.Current(),
                                                                0,
                                                                0,
                                                                1,
                                                                "",
                                                                "", // strAbfallArt
                                                                0,
                                                                0,
                                                                0,
                                                                0,
                                                                0,
                                                                zuordArt,
                                                                "",
                                                                "",
                                                                "",
                                                                COleDateTime.Current(),
                                                                COleDateTime.Current(),
                                                                0, // len
                                                                0, // width
                                                                0, // height
                                                                "",
                                                                0,
                                                                "",
                                                                "",
                                                                "",
                                                                "");
                                                        }
                                                    }
                                                }
                                                // After the records are written, the activity
                                                // chooser s, not the signature dialog, is returned
                                                // to its parent.
                                                s.ReturnToParent(true);
                                            }));
                                            // Runs right after the signature dialog is opened, not
                                            // after it closes.
                                            ThreadData.Instance.m_bActivityIsLocked = bActivityIsLocked;
                                        }));
                                        // Leaves without closing the chooser; on the signature
                                        // path, the signature handler closes it.
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }

                // The common exit for every case that did not start the handover dialogs.
                ThreadData.Instance.m_bActivityIsLocked = bActivityIsLocked; // relock activity
                p.ReturnToParent(true);
            }));
        }
    }
}
