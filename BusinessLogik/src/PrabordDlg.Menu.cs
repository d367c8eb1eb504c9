/*
 * Menu and button handlers for the main tour page, plus helpers that refresh its target-address
 * and driver texts. Most handlers open a dialog with DoModalNotBlocking and use the callback's
 * result status to decide whether to call ReturnToParent with true or false. The tour status in
 * CBcSetup.Instance.m_iTourStatus is state shared by all the handlers. The target-address button
 * dispatches on it, and AktualisiereZielAdresseText chooses its text by it. Closing a tour always
 * runs in the same order: TourAbschliessenMitAbfrage, then TourAbschliessenBelege, then
 * TourAbschliessenFitForDuty, and last AnfangsMengenErfassen. Settings come from the INI objects
 * on WkSessionData.Instance, and km and activity data come from ThreadData.Instance.
 */
using System;
using System.IO;
using JalreRio;
using Interfaces;

namespace BusinessLogik
{
	public partial class PrabordDlg : PrabordBasePage, IHasFktForUIThread
	{
		// ZielAdresseEventHandler
		private void ZielAdresseEventHandler(object sender, EventArgs args)
		{
			// CountDown-Timer beenden
			if (m_Timer != null)
			{
				// Cancel and drop the countdown so it cannot fire after the user has already acted
				// on the target address.
				m_Timer.Cancel();
				m_Timer =	null;
			}

			// aktuellen KM-Stand in den Speicher übernehmen, wird später in die Action_Datenbank übertragen
			TourenUtils.SetLaufendeKmIntoFlashStorage(ThreadData.Instance.m_dLaufendeKM);

			// Log
			EventLog("ZielAdresse");
			// With no tour accepted there is nothing to act on, so the handler stops after logging
			// and saving the km.
			if(CBcSetup.Instance.m_iTourStatus == (int) TourenUtils.eTourStatus.Tourannahme)
				return;
			if (ExistsElement("IDC_NEUE_TOUR_MELDEN"))
			{
				GetElement("IDC_NEUE_TOUR_MELDEN").Visible(false);             // neue Tour melden ausblenden
			}
			StopSignalton();

			// A tour without a current stop: with several tours the user picks one, and with
			// exactly one the positions of that tour are offered.
			if(CBcSetup.Instance.m_iTourStatus == (int) TourenUtils.eTourStatus.TourOhneStop)
			{
				// ist mehr als eine Tour offen? --> dann Auswahldialog anbieten
				if (TourenUtils.ExistTour() > 1)
				{
					// The count returned by ExistTour decides the branch: above 1 the overview is
					// shown; otherwise the single open tour is used below.
					CDialogTourenUebersicht.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) 
																							{
																								if(r.Status == WkModalDlgResult.CANCEL)
																									s.ReturnToParent(false);
																							});
					return;
				}
				
				// --> Routedaten der Tour holen
				string strTourID = TourenUtils.GetTourOnlyOpenID();
				// The route data maps tour IDs to the position data of each tour; the indexer at
				// the dialog call selects the only open tour.
				WkDataItemDictionary<WkDataItemDictionary<String>> routeDaten = TourenUtils.GetTourDataItemDictionary();
				// Abfrage leere Routedaten auch hilfreich, wenn durch Logout und Login die aktuelle Tour gelöscht, aber noch in den
				// Routedaten steht.
				if (routeDaten.Count == 0)
				{
					ShowError(LNG.DE("Keine Tourpositionen vorhanden."), delegate(object s1, EventArgs r1) 
					{
						// Refreshing after the error redraws the page from the current status, so
						// a removed tour no longer shows up.
						RefreshDialog();	// falls letzte Tour vom Server abgelehnt bzw. durch FFD gelöscht wurde, muss vom Prabord Einstiegs-Bild angezeigt werden
					});
					return;
				}

				// Only the positions of the one open tour, looked up by strTourID, are handed to
				// the actions dialog.
				CDialogTourenUebersichtActions.ShowDialog(m_GrafikAdapter, this, routeDaten[strTourID]).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) 
																															{
																																if(r.Status == WkModalDlgResult.CANCEL)
																																	s.ReturnToParent(false);
																															});
				return;
			}
			if(CBcSetup.Instance.m_iTourStatus == (int) TourenUtils.eTourStatus.TourMitStop)
			{
				// With a current stop the target actions dialog opens directly for the current
				// tour position.
				DoAktionenZiel(sender, args);
				return;
			}
			if(CBcSetup.Instance.m_iTourStatus == (int) TourenUtils.eTourStatus.TourAbgeben)
			{
				// --> Ressourcenwechsel am Zieloert vorhanden? -> Dialog RessourcenAktion starten, um Container aufzunehmen oder abzugeben.
				if(!TourenUtils.EsExistierenRessourcenwechselZurTour(CBcSetup.Instance.m_strTourID))
				{
					TourAbschliessenMitAbfrage();
					return;
				}
				TourRessourcenHandler tourRes = new TourRessourcenHandler();
				CRessourcenAktion.ShowDialog(m_GrafikAdapter, this, false, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, tourRes).DoModalNotBlocking
					(
					delegate(IWkModalDlg s, WkModalDlgResult r)
						{
							// When the status is not OK the callback returns to the parent with
							// true, but TourAbschliessenMitAbfrage still runs afterwards for every
							// result.
							if(r.Status != WkModalDlgResult.OK)
								s.ReturnToParent(true);
							TourAbschliessenMitAbfrage();
						}
					);
				return;
			}
		}
		// Anmeldung
		private void OnAnmeldung(object sender, EventArgs e)
		{
			// Drivers in the Fremdfahrer mode get no login dialog from this menu entry.
			if(AppModus.IstFremdfahrer())
				return;

			// Fahrer ist bereits im FE angemeldet
			// --> Fahrer beim Boardcomputer einmalig melden
			if (TourenUtils.DatenAusTelemetrieVorhanden())
			{
				CAktionFahrer.ShowDialog(m_GrafikAdapter, this, null).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) 
					{
						s.ReturnToParent(true);
					});
			}
			else // -> normal anmelden
				CAnmeldung.ShowDialog(m_GrafikAdapter, (IWkBasicDialog) this).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) 
					{
						s.ReturnToParent(true);
					});
		}
		// OnTourUebersicht
		private void OnTourUebersicht(object sender, EventArgs e)
		{
			// Only CANCEL returns to the parent here; other results leave the overview's own flow
			// in charge.
			CDialogTourenUebersicht.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) 
			{
				if(r.Status == WkModalDlgResult.CANCEL)
					s.ReturnToParent(true);
			});
		}
		// Tour abschließen, da sonst keine neue Tour erfasst werden kann
		private void OnTourAbgeben(object sender, EventArgs e)
		{
			ShowQuestion(global::CWKLNG.WKT__("Soll die Tour abgeschlossen werden?"), delegate(object s1, EventArgs r1) 
			{
				// Setting the flag and the TourAbgeben status before TourAbschliessenBelege lets
				// later steps and AktualisiereZielAdresseText see the tour as being handed in; the
				// No callback is empty, so declining changes nothing.
				m_bTourAbgeben = true;
				CBcSetup.Instance.m_iTourStatus = (int) TourenUtils.eTourStatus.TourAbgeben;
				TourAbschliessenBelege();
			}, delegate(object s2, EventArgs r2) 
			{
			});
		}
		// FahrzeugWechselEventHandler
        private void OnFahrzeugWechsel(object sender, EventArgs e)
		{
			// The km dialog opens prefilled with the stored manual km value; nothing changes
			// unless the dialog ends with OK and bOk is set.
			CKilometerBearb.ShowPage(m_GrafikAdapter,this,false,TourenUtils.GetKmManuell()).DoModalNotBlocking
				(
					delegate(IWkModalDlg s, WkModalDlgResult r)
					{
						CKilometerBearb dlg = (CKilometerBearb)s;
						bool bOk = ((CKilometerBearb)s).bOk;
						if(r.Status == WkModalDlgResult.CANCEL || bOk == false)
						{
							s.ReturnToParent(true);
							return;
						}
						// The new km value is stored first, so record type 190 and later readers
						// see the same value.
						TourenUtils.SetKmManuell(dlg.dKmStandManuell);

                        //Nachricht an den HOST
						PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart190(CBcSetup.Instance.m_strTrailer,dlg.dKmStandManuell,"",0);
						CBcSetup.Instance.m_strTrailer = "";
						// The trailer is cleared both in memory and in the stored setup, so it
						// stays cleared after the setup is read again.
						CBcSetup.Instance.WriteSetup(PrabordDB.CWKLNG.NOWKT("SETUP_HAENGER = ''"));

                        // Tour und TourFahrzeug mit Trailer vorhanden, dann Trailer löschen
                        TourenUtils.DeleteTourFazTrailer(CBcSetup.Instance.m_strTourID, 1);  //Trailer entfernen
                        // Automatikanmeldung aufheben
						TourenUtils.FahrerAbmeldenAutomatik(false);
					    // A redraw at the end shows the changed vehicle and login state.
					    RefreshDialog();
					}
				);
		}
		// OnTourAnfordern
		private void OnTourAnfordern(object sender, EventArgs e)
		{
			// Tours are only requested when no tour exists at all.
			if (TourenUtils.ExistTour() == 0)
			{
				string strAnforderung = TourenUtils.GetIniValueTourenAnfordern();
				// Mode "7" needs a logged-in driver; when m_strFahrer is null or empty, a notice
				// is shown and nothing is requested.
				if(strAnforderung == PrabordDB.CWKLNG.NOWKT("7") &&				// Anmeldung --> Anforderung nur wenn Benutzer angemeldet
					String.IsNullOrEmpty(CBcSetup.Instance.m_strFahrer))
				{
					ShowMessageBoxHinweis(LNG.DE("Tour anfordern"), LNG.DE("Abfrage nicht möglich, da kein Fahrer angemeldet ist!"), LNG.DE(global::CWKLNG.WKT_(37551)));
					return;
				}
				// Only modes "5" and "7" send a request; any other INI value makes this menu entry
				// do nothing.
				if (strAnforderung == PrabordDB.CWKLNG.NOWKT("5") ||		// interaktiv --> immer Anforderung
					strAnforderung == PrabordDB.CWKLNG.NOWKT("7"))		// Anmeldung --> Anforderung nur wenn Benutzer angemeldet
					CTourUebernehmen.TourenAnfordern(m_GrafikAdapter, WkSessionData.Instance.m_PrabordDlg,strAnforderung);
			}
		}
		// OnBargeldBestand
		private void OnBargeldBestand(object sender, EventArgs args)
		{
			// The cash dialog opens in counting mode and returns with false whatever the result.
			CBargeld.ShowDialog(m_GrafikAdapter, this, (int)CBargeld.Kontextmodus.eZaehlen).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r){s.ReturnToParent(false);});
		}
		// Handlung bei Aufruf des Menüpunkts "OnTourstopErfassen"
		protected void OnTourstopErfassen(object sender, EventArgs args)
		{
			// The value of m_iGasRueckerfassung picks the dialog: 8 or 10 opens tank entry for the
			// current tour position, 9 opens source selection, and any other value does nothing.
			if (m_iGasRueckerfassung == 8 || m_iGasRueckerfassung == 10)
			{
				CTourstopTankErfassen.ShowDialog(m_GrafikAdapter, this, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, false).DoModalNotBlocking
				(
					delegate(IWkModalDlg s, WkModalDlgResult r)
					{
						// CANCEL returns with false and OK with true; other statuses do not return
						// to the parent.
						if(r.Status == WkModalDlgResult.CANCEL)
							s.ReturnToParent(false);
						if(r.Status == WkModalDlgResult.OK)
							s.ReturnToParent(true);
					}
				);
			}
			else if (m_iGasRueckerfassung == 9)
			{
				CAuswahlQuelleKunde.ShowDialog(m_GrafikAdapter, this, (int) QuelleMobGetStatus.Gl_QUELLEN_OFFEN_MONTAGE).DoModalNotBlocking
				(
					delegate(IWkModalDlg s, WkModalDlgResult r)
					{
						if(r.Status == WkModalDlgResult.CANCEL)
							s.ReturnToParent(false);
						if(r.Status == WkModalDlgResult.OK)
							s.ReturnToParent(true);
					}
				);
			}
		}

		// OnBelegeVerwalten
		protected void OnBelegeVerwalten(object sender, EventArgs args)
		{
			// CANCEL and OK both return with true; any other status leaves the overview open.
			CBelegeUebersicht.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking
			(
				delegate(IWkModalDlg s, WkModalDlgResult r)
				{
					if(r.Status == WkModalDlgResult.CANCEL)
					{
						s.ReturnToParent(true);
						return;
					}
					else if(r.Status == WkModalDlgResult.OK)
					{
						s.ReturnToParent(true);
						return;
					}
				}
			);
		}

		/// <summary>
		/// Treibstoffe umladen
		/// </summary>
		public void OnBrennTreibstoffe_Umladung(object sender, EventArgs args)
		{
			// Reloading and flushing share one dialog and differ only in the context value they
			// pass.
			BrennTreibstoffe_UmladenSpuelen(CProduktUmladenSpuelen.KontextUmladenSpuelen.eUmladen);
		}

		/// <summary>
		/// Tank spülen
		/// </summary>
		public void OnBrennTreibstoffe_Spuelung(object sender, EventArgs args)
		{
			BrennTreibstoffe_UmladenSpuelen(CProduktUmladenSpuelen.KontextUmladenSpuelen.eSpuelen);
		}

		/// <summary>
		/// Treibstoffe umladen
		/// </summary>
		public void BrennTreibstoffe_UmladenSpuelen(CProduktUmladenSpuelen.KontextUmladenSpuelen eKontext)
		{
			// CANCEL returns with false and OK with true; any other status returns nothing to the
			// parent.
			CProduktUmladenSpuelen.ShowDialog(m_GrafikAdapter, this, eKontext).DoModalNotBlocking
			(
				delegate(IWkModalDlg s, WkModalDlgResult r)
				{
					if(r.Status == WkModalDlgResult.CANCEL)
					{
						s.ReturnToParent(false);
						return;
					}
					CProduktUmladenSpuelen dlg = (CProduktUmladenSpuelen)s;

					if(r.Status == WkModalDlgResult.OK)
					{
						s.ReturnToParent(true);
						return;
					}
				}
			);
		}

		/// <summary>
		/// Importiert per Kommandofile oder ASCII-File Nachrichten um die Datenbank zu füllen
		/// </summary>
		public void OnImportStammdaten(object sender, EventArgs args)
		{
			String strImportFile,strMessage;

			// The import file is looked up by a fixed name in the application directory, and its
			// absence is reported as information rather than as an error.
			strImportFile = PrabordDB.CWKLNG.NOWKT("masterdata.txt");
			strImportFile = WkEnvironment.Instance.GetApplicationDir() + strImportFile;

			if (!WkFileUtils.Exists(strImportFile))
			{
				string str = string.Format(LNG.DE("Stammdaten sollen aus der Datei \"{0}\" gelesen werden.\n\nDie Datei \"{0}\" existiert nicht!"), strImportFile);
				ShowInformation(str);
				return;
			}

			// The question shows the full file path, so the user can see which file will be
			// imported.
			strMessage = global::CWKLNG.WKT__("Stammdaten importieren")+
						 PrabordDB.CWKLNG.NOWKT("?")+
						 PrabordDB.CWKLNG.CRLF+
						 PrabordDB.CWKLNG.BRB+
						 strImportFile+
						 PrabordDB.CWKLNG.BRE;

			ShowQuestion(strMessage, delegate(object s1, EventArgs e1) 
			{
				// The scroll position of the main page is reset before the import so the refreshed
				// page starts at the top.
				if(WkSessionData.Instance.m_PrabordDlg != null)
					WkSessionData.Instance.m_PrabordDlg.m_htmlPosY = 0;							// aktuelle Scrollposition auf Anfang stellen
				PrabordDB.LogDBStatistik("StammdatenImportieren-1");

				int iCount		= 0;
				char cDelim		= '\t';
				IWkWaitCursor cur = MobileMain.GetOsAdapter().WaitCursor();
				// The import runs inside the wait cursor's callback; cur is also used there for
				// progress text and is cancelled on both success and failure.
				cur.Start(global::CWKLNG.WKT__("Stammdaten importieren") + PrabordDB.CWKLNG.NOWKT(" ..."), 60, delegate(object s, EventArgs r)
                                                            {
                                                                try
                                                                {
                                                                    // Each line must hold a record type, a tab, and the
                                                                    // rest of the record. Lines without a tab are
                                                                    // skipped and not counted. Example: "42\tA\tB" gives
                                                                    // iSatzArt 42 and passes "A\tB" on with the same tab
                                                                    // delimiter.
                                                                    using (StreamReader sr = new StreamReader(strImportFile))
                                                                    {
                                                                        string strDaten = sr.ReadLine();
                                                                        while (strDaten != null)
                                                                        {
                                                                            int iSatzArt = 0;
                                                                            int pos = strDaten.IndexOf(cDelim);
                                                                            if (pos >= 0)
                                                                            {
                                                                                String strTemp = strDaten.Substring(0, pos);
                                                                                strDaten = strDaten.Substring(pos + 1);
                                                                                iSatzArt = WkUtil.ToInt(strTemp);

                                                                                iCount++;

                                                                                PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten(iSatzArt, strDaten, cDelim);

                                                                                // The progress text is updated every 10 counted
                                                                                // lines, for example at 10, 20 and 30, so the UI is
                                                                                // not updated for each line.
                                                                                if (iCount % 10 == 0)
                                                                                    cur.SetText(LNG.DE("... {0}\nZeilen verarbeitet", iCount));
                                                                            }
                                                                            strDaten = sr.ReadLine();
                                                                        }
                                                                        sr.Close();
                                                                    }
                                                                    // The setup is read again after the import so values
                                                                    // written by the imported records take effect in
                                                                    // CBcSetup.
                                                                    CBcSetup.Instance.ReadSetup();
                                                                    cur.Cancel();
                                                                    // The result message is posted to the UI thread;
                                                                    // iCount decides between the success text and the
                                                                    // message that the file held no master data.
                                                                    MobileMain.GetOsAdapter().RunOnUiThread(
                                                                    () =>
                                                                    {
                                                                        if (iCount > 0)
                                                                            ShowMessageBoxHinweis(LNG.DE("Meldung"), global::CWKLNG.WKT__("Der Import der Stammdaten\nwurde erfolgreich durchgeführt."), LNG.DE("OK"));
                                                                        else
                                                                            ShowMessageBoxHinweis(LNG.DE("Meldung"), global::CWKLNG.WKT__("Die Datei mit den Importdaten enhält keine\nStammdaten zur Übertragung"), LNG.DE("OK"));
                                                                    });
                                                                    PrabordDB.LogDBStatistik("StammdatenImportieren-2");
                                                                }
                                                                catch (Exception exp)
                                                                {
                                                                    // Any exception in reading or processing stops the
                                                                    // import at that line; records handled before it
                                                                    // stay processed.
                                                                    cur.Cancel();
                                                                    ShowMessageBoxFehler(LNG.DE("Fehler beim Import der Stammdaten"), exp.ToString(), LNG.DE("OK"));
                                                                }
                                                            }
                );
			}, 
			delegate(object s2, EventArgs e2){}
			);
			return;
		}

		protected void OnRessourcenwechselUngeplant(object sender, EventArgs args)
		{
			// Hinweis: Der Ungeplante Ressourcenwechsel enthält weder eine TourID noch eine TourpositionsID, 
			//		    da die Ressourcenwechsel nicht auf Tour-/Tourpositionsebene geführt werden müssen
			CRessourcenAktion.ShowDialog(
					m_GrafikAdapter,
					this,
					false,
					CBcSetup.Instance.m_strTourID,
					CBcSetup.Instance.m_strTourPosID,
					null).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) 
					{
						s.ReturnToParent(true);
					}
			);
		}


		// DoAktionenZiel
		private void DoAktionenZiel(object sender, EventArgs e)
		{
			// This opens the target actions dialog for the current tour position without attaching
			// a result callback.
			CAktionenZiel.ShowDialog(m_GrafikAdapter, this, CBcSetup.Instance.m_strTourPosID, false, 3);
		}
		// NAVISystemAktivieren
		private void NAVISystemAktivieren(object sender, EventArgs args)
		{
			try
			{
				// The navigation settings are read fresh on each call, so INI changes apply the
				// next time navigation starts.
				int iUse = WkSessionData.Instance.INI_System.GetInt("Navigation", "NavigationAktiviert", 1);
				string strNavApp = WkSessionData.Instance.INI_System.GetString("Navigation", "Navapp", "");
				int alternativeroute = WkSessionData.Instance.INI_System.GetInt("Navigation", "NavigationMitAlternativrouten", 1);
				// Both values come from positions 0 and 1 of the same NavigationDelay entry, which
				// defaults to "4,2".
				int alternativenDelay = WkUtil.ToInt(WkSessionData.Instance.INI_System.GetIniValueFromPos("Navigation", "NavigationDelay", 2, 0, "4,2"));
				int maxAlternativen = WkUtil.ToInt(WkSessionData.Instance.INI_System.GetIniValueFromPos("Navigation", "NavigationDelay", 2, 1, "4,2"));

				// Only mode 2 with a configured app passes the current position as the start
				// address, built from longitude then latitude; otherwise the start is null.
				if (iUse == 2 && !String.IsNullOrEmpty(strNavApp))
				{
					WkAddress startAddress = new WkAddress(WkSessionData.Instance.m_Longitude, WkSessionData.Instance.m_Latitude);
					MobileMain.GetOsAdapter().StartNavi(startAddress, iUse, strNavApp, alternativeroute, alternativenDelay, maxAlternativen);
				}
				else
					MobileMain.GetOsAdapter().StartNavi(null, iUse, strNavApp, alternativeroute, alternativenDelay, maxAlternativen);
			}
			catch(Exception exp) 
			{
				// Any failure to start navigation is shown to the user with the exception text and
				// is not rethrown.
				ShowError(LNG.DE("Die gewählte NAVI-Applikation konnte nicht gestartet werden") + PrabordDB.CWKLNG.CRLF + PrabordDB.CWKLNG.CRLF + exp.ToString());
			}
		}
		// Kunden-Info und Adresse des Ziels
		public  void  AktualisiereZielAdresseText()
		{
			// The guard stops updates on a page instance that is no longer valid, for example when
			// an async call arrives after logout.
			if (InstanceIsInvalid) // wichtig: reagiert der Code nach dem Ausloggen aufgrund schon abgeschickter InvokeAsync?
				return;

			IstPlanAnkZeitUeberschritten();

			// Tourannahme is promoted to TourOhneStop as soon as any tour exists, so the branches
			// below never show "no tours" while a tour is present.
			if (CBcSetup.Instance.m_iTourStatus == (int) TourenUtils.eTourStatus.Tourannahme && TourenUtils.ExistTour() > 0)
				CBcSetup.Instance.m_iTourStatus = (int) TourenUtils.eTourStatus.TourOhneStop;
			string strText;
			//// Keine Tour offen
			if(CBcSetup.Instance.m_iTourStatus == (int) TourenUtils.eTourStatus.Tourannahme)
			{
				string strDefault;
				// With the FahrerPrüfungTourannahme setting at 1 and an open tour found, a hint is
				// added that tours may appear after the driver check.
				if(WkSessionData.Instance.INI_Ablauf.GetInt("Fahreranmeldung", "FahrerPrüfungTourannahme", 0) == 1)
				{
					if(TourenUtils.ExistOffeneTour() == 0)
						strDefault = LNG.DE("Zur Zeit sind keine Touren vorhanden.");
					else
						strDefault = LNG.DE("Zur Zeit sind keine Touren vorhanden.")+
						PrabordDB.CWKLNG.NOWKT("\n\n")+
						LNG.DE("Nach Überprüfung des Fahrers können aber evtl. offene Touren vorhanden sein.");
				}
				else
					strDefault = LNG.DE("Zur Zeit sind keine Touren vorhanden.");
				m_GrafikAdapter.UpdateText(GetElement("IDC_ZIELADRESSE"), strDefault);
				return;
			}
			else if(CBcSetup.Instance.m_iTourStatus == (int) TourenUtils.eTourStatus.TourOhneStop)
			{
				m_GrafikAdapter.UpdateText(GetElement("IDC_ZIELADRESSE"), LNG.DE("Neue Tour starten or Auswählen"));
				return;
			}
			else if(CBcSetup.Instance.m_iTourStatus == (int) TourenUtils.eTourStatus.TourMitStop)
			{
				string strText1;
				// A value of -1 means the stop is not interrupted and the target address is shown.
				// Any other value is formatted as seconds in hh:mm:ss; for example, 3725 gives
				// 3725/3600 = 1, (3725%3600)/60 = 2 and 3725%60 = 5, which prints 01:02:05.
				if (CBcSetup.Instance.m_iTourPosUnterbrochen == -1)
				{
					strText1 = TourenUtils.GetTargetAdress(CBcSetup.Instance.m_strTourPosID, false);
				}
				else
				{
					// Dauer der Unterbrechung
					string dtZeitDiff = string.Format("{0:D2}:{1:D2}:{2:D2}", 
						CBcSetup.Instance.m_iTourPosUnterbrochen/3600, 
						(CBcSetup.Instance.m_iTourPosUnterbrochen % 3600) / 60,
						CBcSetup.Instance.m_iTourPosUnterbrochen % 60);
					strText1 = string.Format(LNG.DE("Abladevorgang für\n{0}\nist unterbrochen!\n\nDauer:  {1}\n\nFortsetzen"),"",dtZeitDiff);
				}
				// Kundeninformation
				PruefeKundenInfo();
				m_GrafikAdapter.UpdateText(GetElement("IDC_ZIELADRESSE"), strText1);
				return;
			}
			else if(CBcSetup.Instance.m_iTourStatus == (int) TourenUtils.eTourStatus.TourAbgeben)
			{
				// The extra line-break arguments only take effect if the translated text contains
				// placeholders {0} to {2}.
				strText = string.Format(LNG.DE("Tour abgeben"), "\n   ", "\n         ", "\n           ");
				m_GrafikAdapter.UpdateText(GetElement("IDC_ZIELADRESSE"), strText);
				return;
			}
		}
		// PruefeKundenInfo
		private void PruefeKundenInfo()
		{
			int iTourStatus = CBcSetup.Instance.m_iTourStatus;
			if(iTourStatus == (int) TourenUtils.eTourStatus.Tourannahme)
			{
				return;
			}
		}
		// IstPlanAnkZeitUeberschritten
		private bool IstPlanAnkZeitUeberschritten()
		{
			bool blnIstUeberschritten = false;
			// The check needs the TourMitStop status and non-empty tour and tour position IDs;
			// otherwise the result stays false.
			if (CBcSetup.Instance.m_iTourStatus == (int) TourenUtils.eTourStatus.TourMitStop &&
				CBcSetup.Instance.m_strTourPosID != null && CBcSetup.Instance.m_strTourPosID != string.Empty &&
				CBcSetup.Instance.m_strTourID != null && CBcSetup.Instance.m_strTourID != String.Empty)
			{
				bool bAnkPlanFound = false;
				// The planned arrival is only loaded if one of the layout lines KD_DETAIL_ZEILE1
				// to KD_DETAIL_ZEILE8 contains the #AnkunftPlan# placeholder.
				for (int i = 1; i <= 8; i++)
				{
					string strPos = String.Format(PrabordDB.CWKLNG.NOWKT("KD_DETAIL_ZEILE{0}"),i);
					if (WkSessionData.Instance.INI_Layout.GetString("Kundenschaltflaeche", strPos, "").IndexOf(PrabordDB.CWKLNG.NOWKT("#AnkunftPlan#")) != -1)
					{
						bAnkPlanFound = true;
						break;
					}
				}
				if (bAnkPlanFound)
				{
					JalreRio.COleDateTime dtAnkunftPlan = new JalreRio.COleDateTime();
					TourenUtils.GetTourPosAnkunftPlan(CBcSetup.Instance.m_strTourPosID, CBcSetup.Instance.m_strTourID, ref dtAnkunftPlan);
					// An arrival time that fails the validity check against DATETIME_2002 counts
					// as not exceeded.
					if (JalreRio.COleDateTime.IsValid(dtAnkunftPlan,JalreRio.WkUtil.DATETIME_2002))
					{
						if (JalreRio.COleDateTime.Current().GetDateTime() > dtAnkunftPlan.GetDateTime())
							blnIstUeberschritten = true;
					}
				}
			}
			return blnIstUeberschritten;
		}
		// AktualisiereFahrename
		private void AktualisiereFahrename()
		{
			// The dashboard button and the plain text element are handled separately; when both
			// exist, only the dashboard button is updated.
			if (ExistsElement("IDC_FAHRER_DASH"))
			{
				IWkHasText txtElement = (IWkHasText)GetElement("IDC_FAHRER_DASH");
				string strText = (TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strFahrer,true));
				if(String.IsNullOrEmpty(strText))
					strText = "";
				String strBf = (TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strBeifahrer,true));
				if(String.IsNullOrEmpty(strBf))
				{
					m_GrafikAdapter.UpdateText(GetElement("IDC_FAHRER_DASH"), strText);
				}
				else
				{
					// In landscape the driver and co-driver are joined with " / " on one line;
					// otherwise they are joined with a line break.
					string strNewline = this.ThisIsALandscapeDialog ? PrabordDB.CWKLNG.NOWKT(" / ") : PrabordDB.CWKLNG.CRLF;
					m_GrafikAdapter.UpdateText(GetElement("IDC_FAHRER_DASH"), strText + strNewline + strBf);
				}
				IWkDashButton dash = (IWkDashButton)GetElement("IDC_FAHRER_DASH");
				// The no-driver icon is shown only when both the driver name and the co-driver
				// name are empty.
				if((String.IsNullOrEmpty(strBf) && String.IsNullOrEmpty(strText)))
					dash.Image.LoadImageFromFile(PrabordBasePage.PrabordIcons.IDI_NO_DRIVER);
				else
					dash.Image.LoadImageFromFile(PrabordBasePage.PrabordIcons.IDI_DRIVER);
			}
			else if (ExistsElement("IDC_FAHRER"))
			{
				IWkHasText txtElement = (IWkHasText)GetElement("IDC_FAHRER");
				string strText = (TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strFahrer,false));
				if(String.IsNullOrEmpty(strText))
					strText = global::CWKLNG.WKT__("Nicht angemeldet");
				String strBf = (TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strBeifahrer,false));
				if(String.IsNullOrEmpty(strBf))
				{
					m_GrafikAdapter.UpdateText(GetElement("IDC_FAHRER"), strText);
				}
				else
				{
					string strNewline = this.ThisIsALandscapeDialog ? PrabordDB.CWKLNG.NOWKT(" / ") : PrabordDB.CWKLNG.CRLF;
					m_GrafikAdapter.UpdateText(GetElement("IDC_FAHRER"), strText + strNewline + strBf);
				}
				// Green text marks that telemetry data is present; the color is not reset here
				// when the data is absent.
				if(TourenUtils.DatenAusTelemetrieVorhanden())
				{
					txtElement.SetTextcolor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkGreen));
				}
			}
		}
		/// <summary>
		/// Handlung bei Aufruf des Menüpunkts "Aktuellle Kilometerstand"
		/// </summary>
		private void OnSetLaufendeKm(object sender, EventArgs args)
		{
            // KmStandAendernBeiTour controls access: 0, 2, 3, 4, 6 and 7 block the dialog, 1
            // allows it only without a current tour position, and any other value always allows
            // it.
            int iAenderung = WkSessionData.Instance.INI_Ablauf.GetInt("Tour-/Tourpositionsmerkmale", "KmStandAendernBeiTour",0);
			if(iAenderung == 0)
				return;
			if(iAenderung == 1 && !String.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID))
				return;
			if(iAenderung == 2 || iAenderung == 3 || iAenderung == 4 || iAenderung == 6 || iAenderung == 7)
				return;

			CKilometerBearb.ShowPage(m_GrafikAdapter,this,false,0).DoModalNotBlocking
				(
					delegate(IWkModalDlg s, WkModalDlgResult r)
					{
						CKilometerBearb dlg = (CKilometerBearb)s;
						bool bOk = ((CKilometerBearb)s).bOk;
						if(r.Status == WkModalDlgResult.CANCEL || bOk == false)
						{
							s.ReturnToParent(true);
							return;
						}
						else
						{
							double dKmStand = dlg.dKmStandManuell;
							TourenUtils.SetLaufendeKm(dKmStand);
							// Because the last km value is set to 0 first, the display shows the
							// entered value itself: 5 km gives " | 5 km" in compact mode and "
							// 05.0 km" otherwise.
							ThreadData.Instance.m_dLetzteLaufendeKM = 0;
                            if (ExistsElement("IDC_LAUFENDE_KM"))
						    {
							    IWkGrafikElement preis = GetElement("IDC_LAUFENDE_KM");
							    if(dKmStand == 0)
								    m_GrafikAdapter.UpdateText(preis, PrabordDB.CWKLNG.NOWKT(" | 0 km"));
							    else 
								    if (m_Compact)
									    m_GrafikAdapter.UpdateText(preis, String.Format(PrabordDB.CWKLNG.NOWKT(" | {0:###0} km"), (dKmStand - ThreadData.Instance.m_dLetzteLaufendeKM)));
								    else
									    m_GrafikAdapter.UpdateText(preis, String.Format(PrabordDB.CWKLNG.NOWKT(" {0:00.0} km"), (dKmStand - ThreadData.Instance.m_dLetzteLaufendeKM)));
						    }
							s.ReturnToParent(true);
						}
					}
				);
		}
		// TourAbschliessenMitAbfrage
		private void TourAbschliessenMitAbfrage()
		{
			// The close question appears only when the second part of TourAbschlussPruefung is
			// "1"; otherwise the documents step runs at once.
			if(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Tour-/Tourpositionsmerkmale", "TourAbschlussPruefung", 2, 1, "0") == PrabordDB.CWKLNG.NOWKT("1"))
			{
				string strMessage;
				if (AppModus.m_AutoBCId)		// Automatikanmeldung mit Button-Anzeige --> allgemeines Programmende-Text
					strMessage = LNG.DE("Bitte bestätigen Sie die Kundenübergabe mit OK. Anschliessend auf das E-Messgerät drücken.");
				else
					strMessage = LNG.DE("Wollen Sie wirklich die Tour abschließen?");
				if (m_iGasRueckerfassung == 9 && !TourenUtils.WASSERSTOFF_Ablauf())
				{
					// The end fill level is the tour start level plus the amount loaded on the
					// trip minus the amount unloaded. For example, 100 + 50 - 30 gives 120 kg; it
					// stays 0 when no tour data is found.
					int iLadeFaseFremd = (int)CTourBewegungsDaten.Instance.GET_SumLademengeQuelleZurTour(CBcSetup.Instance.m_strTourID);		// Wasserstoff aus der Fahrt
					int iEntladeFase = TourenUtils.GetSumAbgetankteMenge(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);		// Wasserstoff während den Entladungen
					int iEndFuellstand = 0;
					TOUR_BEWEGUNGS_DATEN objTour = CTourBewegungsDaten.Instance.GET_TourDaten(CBcSetup.Instance.m_strTourID);
					if (objTour != null)
						iEndFuellstand = objTour.iTankFuellstandTourStart + iLadeFaseFremd - iEntladeFase;

					string strTankstand = String.Format(global::CWKLNG.WKT__("Tankstand am Tourende: {0} kg"), iEndFuellstand);
					strMessage += PrabordDB.CWKLNG.CR + PrabordDB.CWKLNG.CR + strTankstand;
				}

				ShowQuestion(strMessage, delegate(object s1, EventArgs r1) 
				{
					TourAbschliessenBelege();
					return;
				},
				delegate(object s2, EventArgs r2)
				{
					return;
				});
				return;
			}
			
			TourAbschliessenBelege();
		}

		protected void TourAbschliessenBelege()
		{
			// Only with m_iGasRueckerfassung 10 is the documents overview shown first, and the
			// next step then runs whatever the dialog result was.
			if (m_iGasRueckerfassung != 10)
				TourAbschliessenFitForDuty();
			else
				CBelegeUebersicht.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking
				(
					delegate(IWkModalDlg s, WkModalDlgResult r)
					{
						TourAbschliessenFitForDuty();
					}
				);
		}
		
		/// <summary>
		/// prüft, während Tour abschliessen und dem Erfassen der Menge des letzten von der Box des FE gekommenen Telefonstops,
		/// ob das FfD-Antwortprotokoll (ggf. auch nachträglich) zu etwaig bestehenden SOLL-Fahrzeugdaten fehlt und nachgeladen werden soll
		/// </summary>
		private void TourAbschliessenFitForDuty()
		{
			// The fit-for-duty step applies only for values 8 and 9, and only when
			// ShowDialogAllowed permits it for the current tour and driver.
			if (m_iGasRueckerfassung == 8 || m_iGasRueckerfassung == 9)
			{
				if (CFitForDutyDlg.ShowDialogAllowed(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strFahrer))
				{
					bool bIstMussTelemetrie = false;
					// The customer-arrival flag forces the dialog once and is reset here, so it is
					// used up; without it, a change of the current activity decides.
					if (ThreadData.Instance.m_bKundenankunftFFD)
					{
						ThreadData.Instance.m_bKundenankunftFFD = false;
						bIstMussTelemetrie = true;
					}
					else
						bIstMussTelemetrie
							= CFitForDutyDlg.ForceOpenDialogActivityChanged(ThreadData.Instance.m_nCurActivity);

					if (bIstMussTelemetrie)
					{
								// When the dialog is shown, the start amounts are recorded only
								// after an OK result; any other result ends the close-tour chain
								// here.
								CFitForDutyDlg.ShowDialog(m_GrafikAdapter, this, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strFahrer).DoModalNotBlocking(
								delegate(IWkModalDlg s, WkModalDlgResult r)
								{
									if (r.Status == WkModalDlgResult.OK)
										AnfangsMengenErfassen();
								});
						return;
					}
				}
			}

			// When no fit-for-duty dialog is needed, the chain continues directly with recording
			// the start amounts.
			AnfangsMengenErfassen();
		}
	}
}
