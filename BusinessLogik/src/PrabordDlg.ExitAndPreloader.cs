/*
 * Handles the end of a tour, tour requests, the exit and power-down paths, launching a configured
 * external program, and the tour start for the preloader and unloader roles, all on the main
 * dialog. State is shared through the singletons CBcSetup.Instance (tour, position, driver, role),
 * ThreadData.Instance (activity, kilometres, registration flag) and the INI sections in
 * WkSessionData. Dialog steps are chained through DoModalNotBlocking callbacks, so each step runs
 * only after the user answers the one before it. Every exit path ends in the parameterless
 * ExitApplication, which logs off, persists state and finishes the app. Preloader and unloader
 * tours go through VorladerEntlader_TourAnfordern, then VorladerEntlader_CheckHinweise,
 * VorladerEntlader_START and the checklist.
 */
using Interfaces;
using PageBase;
using System;
using System.Threading;
using JalreRio;

namespace BusinessLogik
{
	public partial class PrabordDlg: PrabordBasePage, IHasFktForUIThread
	{
		#region RauteFunktion
		/// <summary>
		/// Runs when a tour has been closed. The tour is deleted only after its ID has been copied
		/// into the setup as the last finished tour, because DeleteTour and the setup write both
		/// read m_strTourID.
		/// </summary>
		void TourAbschliessenDone()
		
		{
			TourenUtils.TruckTrailerEntfernen();
			

			WkEnvironment.Instance.Logger.log( CWKLNG.NOWKT("PrabordMain: TourAbschliessenBeenden"));
			// Movement data is deleted only when the option is exactly 1. A missing key defaults
			// to 0, which keeps the data.
			if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Optionen"), CWKLNG.NOWKT("LoescheBewegungsdaten"), 0) == 1)
			{
				// lösche Informationen aus INI Eintrag Values
				TourenUtils.DeleteBewegungsDaten(CBcSetup.Instance.m_strTourID);
			}

			// Any Rollenauswahl value other than "0" counts as enabled. Apostrophes are doubled so
			// the setup fragment stays a valid SQL literal, e.g. A'B becomes A''B, and a null ID
			// is written as empty.
			if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("Rollenauswahl"), CWKLNG.NOWKT("0")) != CWKLNG.NOWKT("0"))
			{
				CBcSetup.Instance.m_strLastDoneTourID = CBcSetup.Instance.m_strTourID;
				CBcSetup.Instance.WriteSetup( string.Format(CWKLNG.NOWKT("SETUP_LAST_DONE_TOUR_ID = '{0}', SETUP_LAST_DONE_ROLLE = '{1}'"), (CBcSetup.Instance.m_strLastDoneTourID ?? "").Replace("'", "''"), CBcSetup.Instance.m_iLastDoneRolle));
				TourenUtils.DeleteTour(CBcSetup.Instance.m_strTourID);
			}
			

			TourenUtils.DeleteAlteTourenUndSchreibeSetup();

			// For a foreign driver the method returns right after starting the foreign exit,
			// skipping the address update and the page return, because that path ends the
			// application.
			if (AppModus.IstFremdfahrer())
			{
				ExitFremdTourabschluss();
				return;
			}
			else if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("SOLVONOR"))
			{
				SetzeDefaultTaetigkeit();
			}

			AktualisiereZielAdresseText();
			ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg);
		}

		/// <summary>
		/// Puts the vehicle back into the standstill default activity: in memory, on screen, in the
		/// setup table, and as a 211 record.
		/// </summary>
		void SetzeDefaultTaetigkeit()
		{
			ThreadData.Instance.m_nCurActivity = CBcSetup.Instance.m_nStillDefault;
			ThreadData.Instance.m_bFahrt = false;

			// The empty catch keeps a failed display update from blocking the persistence and
			// record write that follow.
			try
			{
				IWkGrafikElement actElement = GetElement(CWKLNG.NOWKT("IDC_AKTION"));
				string actText = TourenUtils.GetAktionBez(CBcSetup.Instance.m_nStillDefault);
				m_GrafikAdapter.UpdateText(actElement, actText);
			}
			catch {}

			// With m_nStillDefault = 5 the fragment passed to WriteSetup is "SETUP_AKTION = 5".
			string strSQL = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_AKTION = {0}"), CBcSetup.Instance.m_nStillDefault);
			CBcSetup.Instance.WriteSetup(strSQL);

			PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
		}

		/// <summary>
		/// parent may be null, and each branch checks it before calling ReturnToParent. The method
		/// returns without any action when the system time check fails.
		/// </summary>
		void TourAnfordern(IWkModalDlg parent)
		{
			if (!MobileMain.CheckSysTime()) return;
			if (CBcSetup.Instance.m_iRolle == (int)RollenTyp.RT_VORLADER || CBcSetup.Instance.m_iRolle == (int)RollenTyp.RT_ENTLADER)
			{
				VorladerEntlader_TourAnfordern(m_GrafikAdapter, this);
				return;
			}
			
			bool bFremdFahrer = false;
			// Only the driver role is checked for being a foreign driver. Foreign drivers skip all
			// three early-return checks below.
			if (CBcSetup.Instance.m_iRolle == (int)RollenTyp.RT_FAHRER)
			{
				bFremdFahrer = TourenUtils.IstFremdFahrer(CBcSetup.Instance.m_strFahrer);
			}

			if (!bFremdFahrer)
			{
				// With LadevorgangKurz "3" and the current position at the start depot, the
				// departure is confirmed first. The target action view is then opened and the
				// parent is closed in the callback.
				if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LadevorgangKurz"), CWKLNG.NOWKT("0"), 0) == CWKLNG.NOWKT("3")
					&& TourenUtils.IstStartLager(CBcSetup.Instance.m_strTourPosID))
				{
					CAbfahrtBestaetigen.ShowDialog(m_GrafikAdapter, this).
							DoModalNotBlocking(
								(s, r) => 
								{
									new CAktionenZiel(m_GrafikAdapter, this, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, true, 3);
									if (parent != null) parent.ReturnToParent(true);
								});
					return;
				}
				else if (CBcSetup.Instance.m_iTourStatus != 0)
				{
					if (parent != null) parent.ReturnToParent(true);
					return;
				}
				else if (TourenUtils.ExistTour() > 0)
				{
					if (parent != null) parent.ReturnToParent(true);
					return;
				}
			}
			// Only request methods 8, 6 and 2 fetch tours through CTourUebernehmen. Any other
			// value just closes the parent.
			String strAnfMeth = TourenUtils.GetIniValueTourenAnfordern();
			if (strAnfMeth == CWKLNG.NOWKT("8") || strAnfMeth == CWKLNG.NOWKT("6") || strAnfMeth == CWKLNG.NOWKT("2"))
			{
				CTourUebernehmen.TourenAnfordern(m_GrafikAdapter, this, strAnfMeth);
				return;
			}
			if (parent != null) parent.ReturnToParent(true);
		}

		/// <summary>
		/// The outgoing-message count is read before the question is shown, so ExitApplication
		/// receives the count from the click, not from the moment of confirmation.
		/// </summary>
		public void ExitOnClick(Object sender, EventArgs e)
		{
			PrabordDB.LogDBStatistik("ExitOnClick");
			string txt = null;
			// txt is always null at this point, so the question always uses text 73159.
			if (string.IsNullOrEmpty(txt)) txt = JalreRio.LNG.DE(73159);
			int iAnz = 0;
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				string strSQL = PrabordDB.CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Nachrichtenausgang");
				cursor.Open(strSQL);
				iAnz = cursor.GetInt(PrabordDB.CWKLNG.NOWKT("ANZ"));
			}

			ShowQuestion(txt, (a, b) => 
			{
				EventLog("Exit");
				ExitApplication(iAnz);
			},
			(a, b) => {});
		}

		/// <summary>
		/// Writes the 911 off-status record and waits one second. A count of 0 or 1 exits directly,
		/// while 2 or more (e.g. 3) opens the unsent-messages choice.
		/// </summary>
		void ExitApplication(int iAnz)
		{
			PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart911(Nachrichtenverarbeitung.PRABORD_STATUS_PRABORD_AUS);
			WkEnvironment.Instance.Logger.log(JalreRio.LNG.DE(CWKLNG.NOWKT("SA 911 AUS geschrieben")));
			
			WkUtil.Sleep(1000);

			if (iAnz <= 1)
			{
				ExitApplication();
			}
			else
			{
				ExitUnsentMessages(iAnz);
			}
		}

		/// <summary>
		/// Exit bei Zugriff des Fremdfahrers
		/// </summary>
		public void ExitFremdTourabschluss()
		{
			// The sound is stopped before the wait cursor starts. The callback of the wait cursor
			// polls the outgoing table until it is empty or the wait runs out.
			MobileMain.GetOsAdapter().GetSoundGenerator().StopSound();

			string strAlert = JalreRio.LNG.DE(80073) + CWKLNG.NOWKT("\r\n") + JalreRio.LNG.DE(73094) + CWKLNG.NOWKT("\r\n");	// Programm wird beendet 
			bool bSendAllMsg = false;
			JalreRio.IWkWaitCursor cur = MobileMain.GetOsAdapter().WaitCursor();
			cur.Start(
				JalreRio.LNG.DE(strAlert),
				300,
				(s,r) =>
			{ 
				int anzAlt;
				int anz = -1;

				string strSQL = PrabordDB.CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Nachrichtenausgang");

				// Polls up to 90 times, 2 s apart, so about 180 s. anz starts at -1, so the first
				// round cannot count as progress.
				for (int iZaehl = 0; iZaehl < 90; iZaehl++)
				{
					anzAlt = anz;
					WkUtil.Sleep(2000);
					using(CDbCursorSql cursor = new CDbCursorSql())
					{
						cursor.Open(strSQL);
						anz = cursor.GetInt(PrabordDB.CWKLNG.NOWKT("ANZ"));
					}

					if (anz <= 0)
					{
						bSendAllMsg = true;
						break;
					}
					// When the BC-ID is not registered, one remaining message counts as everything
					// sent. Any other count is logged and the wait ends without deleting the ID.
					if (ThreadData.Instance.g_bBCID_NichtRegistriert)
					{
						if (anz == 1)
						{
							bSendAllMsg = true;
							break;
						}
						else
						{
							WkEnvironment.Instance.Logger.warn(CWKLNG.NOWKT("ExitFremdTourabschluss NA anz=" + anz));
							break;
						}
					}
					// A falling count, e.g. 5 to 3, resets iZaehl to 0 and restarts the 180 s
					// window. After the fourth round without progress the remaining time is shown:
					// at iZaehl 10 that is (90 - 10) * 2 = 160 s, and the service is resumed every
					// tenth round.
					if (anzAlt > anz)
					{
						iZaehl = 0;
						cur.SetText(strAlert + JalreRio.LNG.CRLF + CWKLNG.NOWKT("93075") + JalreRio.LNG.COLONBL + anz);//Warte noch auf Nachrichten: xxx")	
					}
					else if (iZaehl > 3)
					{
						cur.SetText(strAlert + JalreRio.LNG.CRLF + CWKLNG.NOWKT("93075") + JalreRio.LNG.COLONBL + anz + JalreRio.LNG.CRLF + CWKLNG.NOWKT("93076") + JalreRio.LNG.COLONBL + ((90 - iZaehl) * 2) + ("s"));	//Warte noch auf Nachrichten: xxx" warte noch" ss 
						if (iZaehl % 10 == 0) PrabordService.Instance.Resume();
					}
				}

				// Only after all messages are gone: a 101 record with "L" and the customer
				// matchcode is written, then a 4 s wait. BC_ID is set to "#AUTO-TIME#" and saved,
				// and INI_PraUsr.txt is deleted.
				if (bSendAllMsg)
				{
					cur.SetText(JalreRio.LNG.DE("Bordcomputer-ID wird gelöscht") + CWKLNG.NOWKT(" ..."));
					PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart101(CWKLNG.NOWKT("L"), WkSessionData.Instance.INI_Kommunikation.GetString(CWKLNG.NOWKT("Customer"), CWKLNG.NOWKT("Matchcode"), CWKLNG.NOWKT("")), 1);
					WkUtil.Sleep(4000);
					WkSessionData.Instance.INI_Prausr.Set(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("BC_ID"), CWKLNG.NOWKT("#AUTO-TIME#"));
					WkSessionData.Instance.INI_Prausr.SaveThis();
					WkFileUtils.DeleteFile(WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("INI_PraUsr.txt"));
				}

				// The application exits whether or not the messages were sent.
				cur.Cancel();
				ExitApplication();
			});
		}

		/// <summary>
		/// Offers three choices: force exit writes 911 again and exits, cancel does nothing, and
		/// the third button waits for the outgoing messages in the background.
		/// </summary>
		void ExitUnsentMessages(int iAnz)
		{
			string strAlert = JalreRio.LNG.DE(80073) + CWKLNG.NOWKT("\r\n") + JalreRio.LNG.DE(80074) + CWKLNG.NOWKT("\r\n");	// Programm wird geschlossen
			Interfaces.IWkGrafik gr = MobileMain.GetGrafikAdapter();
			var msg = gr.CreateMessageBox();
			msg.ShowMessageBox(2, JalreRio.LNG.DE(19711), strAlert, JalreRio.LNG.DE(401), 	// OK Beenden trotzdem
					(a,b) => 
					{
						EventLog("Force Exit");

						PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart911(Nachrichtenverarbeitung.PRABORD_STATUS_PRABORD_AUS);
						WkUtil.Sleep(100);
						ExitApplication();
					},
					JalreRio.LNG.DE(72936),	//Abbrechen
					(a,b) => {},
					JalreRio.LNG.DE(80082),	// Bordcomputer-ID löschen
					(a,b) =>				// BCID_NICHT_REGISTRIERT
					{
						// When this page is not the main dialog, the main dialog is shown
						// synchronously on the UI thread before the wait starts.
						if (this != WkSessionData.Instance.m_PrabordDlg)
						{
							m_GrafikAdapter.RunOnUiThreadSync(() => 
								{
									ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg);
								});
						}

						MobileMain.GetOsAdapter().GetSoundGenerator().StopSound();

						// SA911 versenden
						PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart911(Nachrichtenverarbeitung.PRABORD_STATUS_PRABORD_AUS);

						// Starts a background thread and returns at once. The follow-up box below
						// therefore appears while the wait is still running, and either the wait
						// ending or the user's button calls ExitApplication.
						AutoWarteAufNachrichtenausgang(iAnz);

						MobileMain.GetOsAdapter().RunOnUiThread(() => 
						{
							WkSessionData.Instance.m_PrabordDlg.m_GrafikAdapter.CreateMessageBox().
								ShowMessageBox(2,	// 2 = MB_YESNO. 
								JalreRio.LNG.DE(6725),		// CAPTION_INFO    "Hinweis"
								JalreRio.LNG.DE(83351) + CWKLNG.NOWKT(" ..."),	// "Prüfe Verbindung zur Datenfunkzentrale"
								JalreRio.LNG.DE(83352), 		// ok               "Abbruch"
								(aa,bb) => 
								{
									EventLog("Force Exit");
									ExitApplication();
								},
								null,
								null,
								null,
								null);	// bei NO nichts tun
							// The first message box is closed only after the follow-up box has
							// been requested.
							msg.Close();
						});
					}
				);
		}

		/// <summary>
		/// Runs on a new thread with up to 60 polls, 2 s apart (about 120 s), and then always exits
		/// after one more second.
		/// </summary>
		void AutoWarteAufNachrichtenausgang(int iAnz)
		{
			Thread thrd = new Thread(() =>
			{
				EventLog("Wait Exit");

				int iAnzAlt;
				// anz starts from the caller's count, so the first poll is compared with it. For
				// example, iAnz 4 and a poll of 2 resets the counter to 0.
				int anz = iAnz;
				string strSQL = PrabordDB.CWKLNG.NOWKT("SELECT COUNT(*) AS ANZ FROM Nachrichtenausgang");

				for (int iZaehl = 0; iZaehl < 60; iZaehl++)
				{
					iAnzAlt = anz;
					WkUtil.Sleep(2000);
					// The not-registered flag stops the wait before the table is queried.
					if (ThreadData.Instance.g_bBCID_NichtRegistriert)
					{
						break;
					}

					using (CDbCursorSql cursor = new CDbCursorSql())
					{
						cursor.Open(strSQL);
						anz = cursor.GetInt(PrabordDB.CWKLNG.NOWKT("ANZ"));
						cursor.Close();
					}

					if (anz <= 0)
					{
						break;
					}

					if (anz < iAnzAlt) 
					{
						iZaehl = 0;
					}
				}

				WkUtil.Sleep(1000);
				ExitApplication();
			});
			thrd.Start();
		}

		/// <summary>
		/// Final teardown, reached from every exit path. For SOLVONOR with a driver set, the
		/// vehicle state goes to the configured logout activity and a 211 record is written. After
		/// 1.1 s the state returns to the standstill default and the driver is logged off. For
		/// SOLVONOR without a driver no logoff happens, while every other company always logs off.
		/// </summary>
		private void ExitApplication()
		{
			MobileMain.GetOsAdapter().GetSoundGenerator().StopSound();

			if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR"))
			{
				if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
				{
					// Fahreranmelde-Status löschen
					int iStatus = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_FAHRER_ABMELDUNG"), 0);
					WkSessionData.Instance.Set_VEHICLE_STATE(iStatus);
					PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
				
					WkUtil.Sleep(1100);

					ThreadData.Instance.m_nCurActivity = CBcSetup.Instance.m_nStillDefault;
					WkSessionData.Instance.Set_VEHICLE_STATE(CBcSetup.Instance.m_nStillDefault);
					string strSQL = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_AKTION = {0}"), ThreadData.Instance.m_nCurActivity);
					CBcSetup.Instance.WriteSetup(strSQL);


					TourenUtils.FahrerAbmeldenAutomatikExit(true);
				}
			}
			else
			{
				TourenUtils.FahrerAbmeldenAutomatikExit(true);
			}

			// When the FahrerID service is enabled, the stored vehicle is cleared.
			if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Services"), CWKLNG.NOWKT("FahrerID"), 0) > 0)
			{
				CBcSetup.Instance.WriteSetup( CWKLNG.NOWKT("SETUP_FAHRZEUG = ''"));
			}

			TourenUtils.SetLaufendeKmIntoFlashStorage(ThreadData.Instance.m_dLaufendeKM);

			if (!WkEnvironment.Instance.IsXForm) WkEnvironment.Instance.NightMode = false;

			var grafik = MobileMain.GetGrafikAdapter();
			// Without a graphics adapter, the same shutdown sequence runs on the calling thread
			// without returning to the main dialog. Otherwise it is posted to the UI thread with
			// the main dialog shown first.
			if (grafik == null)
			{
				WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("ExitApplication: grafikAdapter==null"));
				MobileMain.GetOsAdapter().GetPowerConnection().UnRegisterListener();
				MobileMain.SaveStatus();
				Dispose();
				WkInstanceInfo.PrintFile(WkBasicDialog.m_InstanceCount);
				MobileMain.GetOsAdapter().FinishApp(0, 90);
				return;
			}

			grafik.RunOnUiThread(() =>
			{
				ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg);
				MobileMain.GetOsAdapter().GetPowerConnection().UnRegisterListener();
				MobileMain.SaveStatus();
				Dispose();
				WkInstanceInfo.PrintFile(WkBasicDialog.m_InstanceCount);
				MobileMain.GetOsAdapter().FinishApp(0, 90);
			});
		}

		public void StartExternApp1(object sender, EventArgs args)
		{
			StartExternApp(1, sender, args);
		}

		/// <summary>
		/// Reads AppExtern/MainMenueContext_&lt;id&gt;. The value needs a comma after position 0,
		/// and the trimmed text after the first comma is started, e.g. "Label, target" starts
		/// "target". A missing comma, a leading comma, empty text or a failed start all show the
		/// error, which includes the full value when the comma check failed.
		/// </summary>
		public void StartExternApp(int id, object sender, EventArgs args)
		{
			bool bRetVal = false;
			string strExternApp = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("AppExtern"), CWKLNG.NOWKT("MainMenueContext_") + id, "");
			if (!string.IsNullOrEmpty(strExternApp))
			{
				int nPos = strExternApp.IndexOf(',');
				if (nPos > 0)
				{
					strExternApp = JalreRio.StringUtils.Substring(strExternApp, nPos + 1).Trim();
					if (!string.IsNullOrEmpty(strExternApp))
					{
						bRetVal = MobileMain.GetOsAdapter().StartApplication(strExternApp);
					}
				}
			}
			if (!bRetVal)
			{
				ShowError(JalreRio.LNG.DE(79975, strExternApp));		// das externe Programm "" konnte nicht gestartet werden.
			}
		}

		/// <summary>
		/// Logs off the driver, saves the kilometres and writes 911 before the device is powered
		/// down. A negative result is shown with its code, and any exception is shown as an error.
		/// </summary>
		public void DoPowerDown(Object sender, EventArgs args)
		{
			try
			{
				EventLog("PowerDown");

				TourenUtils.FahrerAbmeldenAutomatik(true);
				TourenUtils.SetLaufendeKmIntoFlashStorage(ThreadData.Instance.m_dLaufendeKM);

				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart911(Nachrichtenverarbeitung.PRABORD_STATUS_PRABORD_AUS);
				WkEnvironment.Instance.Logger.log(JalreRio.LNG.DE(CWKLNG.NOWKT("SA 911 AUS geschrieben")));

				int ibBeenden = DeviceHardware.PowerDown();

				if (ibBeenden < 0)
				{
					ShowError(
						JalreRio.LNG.DE(76321, CWKLNG.NOWKT("PowerDown")) 
						+ JalreRio.LNG.CRLF
						+ JalreRio.LNG.DE(76322, ibBeenden));
				}
			}
			catch (Exception e)
			{
				ShowError(e);
			}
		}

		/* Hier wird pro Rolle eine Tour angefordert */
		public void VorladerEntlader_TourAnfordern(IWkGrafik GrafikAdapter,  CMDEPage parent)
		{
			// The existing-tour view is used when ExistTour returns 0, or otherwise when a tour
			// head has status 6 or 8. It needs a non-empty tour dictionary, and if that is empty
			// the code falls through to a new request.
			bool bTourAnzeigen = TourenUtils.ExistTour() == 0;

			if (!bTourAnzeigen)
			{
				using (CDbCursorSql cursor = new CDbCursorSql())
				{
					cursor.SQLQuery(CWKLNG.NOWKT("SELECT TOUR_ID,TOUR_STATUS,TOUR_FAHRER_NR FROM Tourkopf WHERE TOUR_STATUS IN (6,8)"));
					if (cursor.MoveFirst())
					{
						bTourAnzeigen = true;
					}
				}
			}

			if (bTourAnzeigen)
			{
				string strTourID = TourenUtils.GetTourOnlyOpenID();
				var mTourData = TourenUtils.GetTourDataItemDictionary();
				if (mTourData.Count > 0)
				{
					CDialogTourenUebersichtActions.ShowDialog(GrafikAdapter, parent, mTourData[strTourID]).
						DoModalNotBlocking(
							(s2, r2) =>
							{
								if (r2.Status == WkModalDlgResult.CANCEL)
								{
									ReturnToThisPage(parent);
								}
								else if (r2.Status == WkModalDlgResult.OK)
								{
									VorladerEntlader_CheckHinweise(GrafikAdapter, parent, strTourID);
								}
							});
					return;
				}
			}

			// After the request, more than one tour leads to the overview so the user can pick
			// one. Otherwise the single open tour goes straight to the action dialog.
			CTourUebernehmen.TourAnfordernVorEntlader(
				GrafikAdapter, 
				parent,
				(s,r) =>
				{
					if (TourenUtils.ExistTour() > 1)
					{
						CDialogTourenUebersicht.ShowDialog(GrafikAdapter, parent).
							DoModalNotBlocking(
								(s1, r1) =>
								{
									// Cancel in either nested dialog closes the parent, whereas
									// the single-tour paths return to this page instead.
									if (r1.Status == WkModalDlgResult.CANCEL)
									{
										parent.ReturnToParent(true);
									}
									else if (r1.Status == WkModalDlgResult.OK)
									{
										CDialogTourenUebersicht dlg = (CDialogTourenUebersicht)s1;
										CDialogTourenUebersichtActions.ShowDialog(GrafikAdapter, dlg, dlg.m_mapTourData[dlg.m_SelectedTourID]).
											DoModalNotBlocking(
												(s2, r2) =>
												{
													if (r2.Status == WkModalDlgResult.CANCEL)
													{
														parent.ReturnToParent(true);
													}
													else if (r2.Status == WkModalDlgResult.OK)
													{
														VorladerEntlader_CheckHinweise(GrafikAdapter, parent, dlg.m_SelectedTourID);
													}
												});
									}
								});
					}
					else
					{
						string strTourID = TourenUtils.GetTourOnlyOpenID();
						if (string.IsNullOrEmpty(strTourID))
						{
							// An empty open-tour ID shows a notice, and its callback restarts the
							// whole request.
							ShowInformation("Die Tour kann nicht bearbeitet werden.", (s3, r3) => 
							{
								VorladerEntlader_TourAnfordern(GrafikAdapter, parent);
							});
							return;
						}
						WkDataItemDictionary<WkDataItemDictionary<string>> mDaten = TourenUtils.GetTourDataItemDictionary();
						if (mDaten.Count == 0)	
						{
							WkEnvironment.Instance.Logger.error(CWKLNG.NOWKT("Tourkopfdaten zur Tour konnten nicht geladen werden: ") + strTourID);
							ShowError(JalreRio.LNG.DE(19185), (s3, r3) => {RefreshDialog();});	// Keine Tourdaten vorhanden.
							return;
						}

						CDialogTourenUebersichtActions.ShowDialog(GrafikAdapter, parent, mDaten[strTourID]).
							DoModalNotBlocking(
								(s2, r2) =>
								{
									if (r2.Status == WkModalDlgResult.CANCEL)
									{
										ReturnToThisPage(parent);
									}
									else if (r2.Status == WkModalDlgResult.OK)
									{
										VorladerEntlader_CheckHinweise(GrafikAdapter, parent, strTourID);
									}
								});
					}
				});
		}

		public void VorladerEntlader_CheckHinweise(IWkGrafik GrafikAdapter,  CMDEPage parent, String strTourID)
		{
			// Only settings 1 and 2 check the tour for VKST info. Any other value starts the tour
			// at once.
			int iCheckHinweise = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("TourStartHinweisePruefen"), 0);

			if (iCheckHinweise == 1 || iCheckHinweise == 2)
			{
				if (TourenUtils.ExistVKSTInfoOnTour(strTourID))
				{
					string txt = JalreRio.LNG.DE(73210);	// Auf der Tour können Sicherheitshinweise vorhanden sein!
					// Unless m_iGasRueckerfassung is 10, the text also asks the user to confirm by
					// swiping up.
					if (m_iGasRueckerfassung != 10)
					{
						// muss bestätigt werden
						txt += CWKLNG.NOWKT("\n\n(") + JalreRio.LNG.DE(80558) + JalreRio.LNG.BRE;	//Wischen nach oben.)
					}

					// The hint box uses size factors 1.0 and 0.8, large text and a light yellow
					// background. The tour starts only from its confirm callback.
					WkElementProperties	EPpText = WkElementProperties.CreateSize(1.0, 0.8);
					EPpText.SetTextSize(WkEnvironment.Instance.PreferredTextSizeLarge);
					EPpText.SetBgColor(GrafikAdapter.GetColor(GrafikAdapter.WkColor.LightYellow));
					parent.ShowMessageBoxHinweis(
						JalreRio.LNG.DE(21904), 
						txt, 
						JalreRio.LNG.DE(22799), 
						(s, r) => {VorladerEntlader_START (GrafikAdapter, parent, strTourID);});
				}
				else
				{
					VorladerEntlader_START(GrafikAdapter, parent, strTourID);
				}
			}
			else
			{
				VorladerEntlader_START(GrafikAdapter, parent, strTourID);
			}

		}

		/* Hier wird pro Rolle eine Tour gestartet */
		public void VorladerEntlader_START (IWkGrafik GrafikAdapter, CMDEPage parent, String strTourID)
		{
			// Both loading-equipment lists are cleared first. A tour without positions shows a
			// notice, clears the driver and returns without changing the current tour ID.
			CLademittel.Clear();
			CLademittel_2.Clear();

			JalreRio.CStringArray tpos = new JalreRio.CStringArray();
			TourenUtils.GetTourPositionenZurTour (strTourID, tpos);
			int anzT = tpos.GetCount();

         if (anzT == 0)
			{
				ShowInformation(JalreRio.LNG.DE(86916, CBcSetup.Instance.m_strTourID)
					,(s,r) => {	CBcSetup.Instance.m_strFahrer = "";
								ReturnToThisPage(parent); });
				return;
			}


			CBcSetup.Instance.m_strTourID = strTourID;

			// The preloader starts at the first position. Unless LadevorgangKurz is 4, that
			// position must be the loading position of at least one shipping unit, or the start is
			// refused before any setup or status is written.
			if (CBcSetup.Instance.m_iRolle == (int)RollenTyp.RT_VORLADER)
			{
				if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LadevorgangKurz"), 0) != 4)
				{
					CBcSetup.Instance.m_strTourPosID = tpos.GetAt(0);

					/* check, ob touren-pos-id vorhanden ist */
					using (CDbCursorSql cursor = new CDbCursorSql())
					{
						cursor.Open(string.Format(CWKLNG.NOWKT("SELECT VE_ID FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}' "), (CBcSetup.Instance.m_strTourPosID ?? "").Replace("'", "''")));
		                
						if (!cursor.MoveFirst())
						{
							ShowInformation(JalreRio.LNG.DE(86915, CBcSetup.Instance.m_strTourID)
								,	(s,r) => {	CBcSetup.Instance.m_strFahrer = "";
												ReturnToThisPage(parent); });
							return;
						}
					}
				}


				// Only the preloader persists the tour ID to the setup. It then sets the tour
				// status, writes a 110 record and goes to the checklist.
				string strSQL = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_TOUR_ID = '{0}'"), (CBcSetup.Instance.m_strTourID ?? "").Replace("'", "''"));
				CBcSetup.Instance.WriteSetup(strSQL);
				TourenUtils.UpdateTourStat(TourStatus.eVORLADER_START, CBcSetup.Instance.m_strTourID);
				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart110(CBcSetup.Instance.m_strTourID, 0, 0.0, 0.0, "", 0, 0);
				Vorlader_Checkliste(GrafikAdapter, parent);
			}
			else if (CBcSetup.Instance.m_iRolle == (int)RollenTyp.RT_ENTLADER)
			{
				TourenUtils.UpdateTourStat(TourStatus.eENTLADER_START, CBcSetup.Instance.m_strTourID);
				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart110(CBcSetup.Instance.m_strTourID, 0, 0.0, 0.0, "", 0, 0);
				// The unloader starts at the last position, e.g. index 2 when anzT is 3.
				CBcSetup.Instance.m_strTourPosID = tpos.GetAt(anzT-1);

				Entlader_Checkliste(GrafikAdapter, parent);
			}
		}

		/* Vorlader nach dem Fahrer -> Erst zur Checkliste gehen */
		public void Vorlader_Checkliste(IWkGrafik GrafikAdapter,  CMDEPage parent)
		{
			// When the preloader checklist is enabled, OK continues to Vorlader_Lager and CANCEL
			// clears the driver and returns. Any other result does nothing, and a disabled
			// checklist goes straight to Vorlader_Lager.
			if (CCheckListe.ShowCheckListe(CCheckListe.CHECKLISTE_VORLADER))
			{
			 	CCheckListe.ShowDialog(GrafikAdapter, parent, CCheckListe.CHECKLISTE_VORLADER, "", true).
					DoModalNotBlocking(
						(s, r) => 
					{
						if (r.Status == WkModalDlgResult.OK)
						{
							Vorlader_Lager(GrafikAdapter, parent);
						}
						if (r.Status == WkModalDlgResult.CANCEL)
						{
							CBcSetup.Instance.m_strFahrer = "";
							ReturnToThisPage(parent);
						}
					});
			}
			else
			{
				Vorlader_Lager(GrafikAdapter, parent);
				return;
			}
		}

		#endregion
	}
}
