/*
 * Records arrival at a tour position and parking of the vehicle. It also decides whether arrival
 * may be confirmed, based on connection state, load locks, empties rules, warehouse order and
 * station scans. Arrival runs as a chain: OnAnkunftBestaetigenPruefeUpdate may wait in a dialog
 * for an expected position update, then OnAnkunftBestaetigenPruefeLadeSperre, then
 * OnAnkunftBestaetigenBEGIN, which may ask for a station barcode, then OnAnkunftBestaetigen.
 * Status changes are written to the database through TourenUtils and reported as Satzart messages.
 * Shared state lives in singletons (CBcSetup, ThreadData, WkSessionData) and page fields.
 * FahrzeugAbstellen sets m_iTourStatus to 3, and OnProcessScanning only acts while it is 2.
 */
using System;
using CommonUtilities;
using Interfaces;
using WkDbInterface;
using JalreRio;

namespace BusinessLogik
{
	public partial class CAktionenZiel : PrabordBasePage
	{
		#region bestehendeFunktionen

		/// <summary>
		/// Marks the position started or resumed, reports every shipping unit of the position as
		/// loaded/parked, then closes the position. The status is read with the page's
		/// m_strTourId/m_strTourPosId, but the updates and messages use the CBcSetup ids.
		/// </summary>
		protected void FahrzeugAbstellen(bool bFzMussEntladenWerden)
		{
			int iTourposStatus = TourenUtils.GetTourposStatus(m_strTourId, m_strTourPosId);
			// A position below Begonnen is raised to Begonnen, and each change is followed by a
			// Satzart120 message. A position in Abgebrochen becomes WiederAufgenommen instead.
			if (iTourposStatus < TourposStatus.Begonnen)
			{
				TourenUtils.UpdateTourPosStat(TourposStatus.Begonnen);
				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
			}

			if (iTourposStatus == TourposStatus.Abgebrochen)
			{
				TourenUtils.UpdateTourPosStat(TourposStatus.WiederAufgenommen);
				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
			}

			// Create returns null when the position has no unload records, and then the loop is
			// skipped. Otherwise the object stands on the first record, and Next() moves it
			// forward until it returns false.
			VE_ENTLADEN_DATA ve_entladeDaten = VE_ENTLADEN_DATA.Create(CBcSetup.Instance.m_strTourPosID);


			if (ve_entladeDaten != null)
			{
				int iZuordnungsArt = TOURVE_SCANBARCODE.ZUORD_AUTO;
				JalreRio.COleDateTime odtZeitStatus = JalreRio.COleDateTime.Current();

				string strKundenNr, strArtKunde;
				TourenUtils.GetKundenNummerUndArt(CBcSetup.Instance.m_strTourPosID, out strKundenNr, out strArtKunde);

				do
				{
					// The company setting is read three times and compared with three configured
					// values. Those companies get the detailed Satzart130 path, and every other
					// company gets the plain one in the else branch.
					if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO")
						|| WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR")
						|| WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA")
						)
					{

						if (!TourenUtils.IsGeneratedByWriteSA30(ve_entladeDaten.strVEID))
						{
							// In a do-while, continue jumps straight to the Next() condition. A
							// record not created by WriteSA30 therefore gets neither a Satzart130
							// nor the UpdateVEStatus call below.
							continue;
						}

						// The rack barcode is preferred. Only when it is empty and the unit id
						// starts with "PP" is the record's plain barcode used, so otherwise
						// strBarcode stays empty.
						string strBarcode = ve_entladeDaten.strBarcodeGestell;
						if (String.IsNullOrEmpty(strBarcode))
						{
							if (ve_entladeDaten.strVEID.StartsWith(CWKLNG.NOWKT("PP")))
							{
								strBarcode = ve_entladeDaten.strBarcode;
							}
						}

						// Counts as a container load when the container count is positive and
						// either no partial quantity exists or the container unit differs from the
						// packaging type. Example: iGebindeAnz 3, iAnbruch 1, strGebEinheit equal
						// to strPackArt gives false, so the packaging branch is used.
						bool bGebindeLadung = (ve_entladeDaten.iGebindeAnz > 0);
						bGebindeLadung = bGebindeLadung && ((ve_entladeDaten.iAnbruch == 0) || (ve_entladeDaten.strGebEinheit != ve_entladeDaten.strPackArt));

						// Records whose load status means "goods not present" get no message, but
						// still reach UpdateVEStatus below.
						if (ve_entladeDaten.iStatusLaden != TourenUtils.LadestatusWareNichtVorhanden())
						{
							if (bGebindeLadung)
							{
								// The container variant converts the container count with
								// ConvertKGM and sends strGebEinheit as the unit.
								PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(
									ve_entladeDaten.strVEID,
									ve_entladeDaten.iStatusLaden,
									ve_entladeDaten.strLadenBem,
									odtZeitStatus,
									TourStatus.eWAREGELADEN_FAHRZEUG_ABGESTELLT,
									ve_entladeDaten.strEntladenBem,
									ve_entladeDaten.odtZeitEntl,
									0,													//dInkassoErhalten,
									ve_entladeDaten.iTankfuellstandProzent,
									WkIsoMasseinheit.ConvertKGM(ve_entladeDaten.iGebindeAnz, ve_entladeDaten.strGebEinheit),
									ve_entladeDaten.strLSNr,
									strBarcode,
									ve_entladeDaten.iDruckVorBetankung,
									ve_entladeDaten.iDruckNachBetankung,
									ve_entladeDaten.dFuellstandProzentVorBetankung,
									ve_entladeDaten.iFeiertagBelieferung,
									ve_entladeDaten.iNotbelieferung,
									ve_entladeDaten.iZuordnungArt,
									ve_entladeDaten.strArtikelNummer,
									ve_entladeDaten.strOrgAuNr,
									ve_entladeDaten.strBestellNr,
									odtZeitStatus,
									ve_entladeDaten.odtZeitLaden,
									ve_entladeDaten.dLiefermengeKG,
									ve_entladeDaten.dLiefermengeCBM,
									ve_entladeDaten.dLiefermengeLTR,
									"",
									-1,
									"",
									ve_entladeDaten.strStatusKommentar,
									"",
									"",
									ve_entladeDaten.iSperrKz,
									ve_entladeDaten.strGebEinheit,
									strKundenNr,
									strArtKunde);
							} else
							{
								// The packaging variant converts iPackAnz from packaging type to
								// container unit and sends strPackArt as the unit.
								PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(
									ve_entladeDaten.strVEID,
									ve_entladeDaten.iStatusLaden,
									ve_entladeDaten.strLadenBem,
									odtZeitStatus,
									TourStatus.eWAREGELADEN_FAHRZEUG_ABGESTELLT,
									ve_entladeDaten.strEntladenBem,
									ve_entladeDaten.odtZeitEntl,
									0,													//dInkassoErhalten,
									ve_entladeDaten.iTankfuellstandProzent,
									WkIsoMasseinheit.ConvertKGMPackArt(ve_entladeDaten.iPackAnz, ve_entladeDaten.strPackArt, ve_entladeDaten.strGebEinheit),
									ve_entladeDaten.strLSNr,
									strBarcode,
									ve_entladeDaten.iDruckVorBetankung,
									ve_entladeDaten.iDruckNachBetankung,
									ve_entladeDaten.dFuellstandProzentVorBetankung,
									ve_entladeDaten.iFeiertagBelieferung,
									ve_entladeDaten.iNotbelieferung,
									ve_entladeDaten.iZuordnungArt,
									ve_entladeDaten.strArtikelNummer,
									ve_entladeDaten.strOrgAuNr,
									ve_entladeDaten.strBestellNr,
									odtZeitStatus,
									ve_entladeDaten.odtZeitLaden,
									ve_entladeDaten.dLiefermengeKG,
									ve_entladeDaten.dLiefermengeCBM,
									ve_entladeDaten.dLiefermengeLTR,
									"",
									-1,
									"",
									ve_entladeDaten.strStatusKommentar,
									"",
									"",
									ve_entladeDaten.iSperrKz,
									ve_entladeDaten.strPackArt,
									strKundenNr,
									strArtKunde);
							}
						}
					} else
					{
							// Other companies send load status 0, the record's own unload status
							// and collection amount, the raw pack count and the rack barcode, with
							// lock mark 0 and an empty unit.
							PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart130(
							ve_entladeDaten.strVEID,
							(0),
							ve_entladeDaten.strLadenBem,
							ve_entladeDaten.odtZeitLaden,
							ve_entladeDaten.iStatusEntladen,
							ve_entladeDaten.strEntladenBem,
							ve_entladeDaten.odtZeitEntl,
							ve_entladeDaten.dInkassoErhalten,
							ve_entladeDaten.iTankfuellstandProzent,
							ve_entladeDaten.iPackAnz,
							ve_entladeDaten.strLSNr,
							ve_entladeDaten.strBarcodeGestell,
							ve_entladeDaten.iDruckVorBetankung,
							ve_entladeDaten.iDruckNachBetankung,
							ve_entladeDaten.dFuellstandProzentVorBetankung,
							ve_entladeDaten.iFeiertagBelieferung,
							ve_entladeDaten.iNotbelieferung,
							ve_entladeDaten.iZuordnungArt,
							ve_entladeDaten.strArtikelNummer,
							ve_entladeDaten.strOrgAuNr,
							ve_entladeDaten.strBestellNr,
							odtZeitStatus,
							ve_entladeDaten.odtZeitLaden,
							ve_entladeDaten.dLiefermengeKG,
							ve_entladeDaten.dLiefermengeCBM,
							ve_entladeDaten.dLiefermengeLTR,
							"",
							-1,
							"",
							ve_entladeDaten.strStatusKommentar,
							"",
							"",
							0,
							"",
							strKundenNr,
							strArtKunde);
					}

					// Sets each processed unit to loaded/vehicle parked with automatic assignment.
					TourenUtils.UpdateVEStatus(ve_entladeDaten.strVEID, TourStatus.eWAREGELADEN_FAHRZEUG_ABGESTELLT, false, iZuordnungsArt, "", false);
				} 
				while (ve_entladeDaten.Next());
			}

			// Runs even when no unload records exist, so the position is always closed and
			// reported.
			TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);
			PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);

			if (bFzMussEntladenWerden)
				TourenUtils.UpdateTourStat(TourStatus.eFAHRZEUG_ABGESTELLT, CBcSetup.Instance.m_strTourID);

			// Value 3 stops OnProcessScanning from confirming arrival, because it requires 2.
			CBcSetup.Instance.m_iTourStatus = 3;

			// With a main dialog present, its HTML position is shifted down by 200 before
			// returning to it. Otherwise control returns to the parent page.
			if (WkSessionData.Instance.m_PrabordDlg != null) {
				WkSessionData.Instance.m_PrabordDlg.m_htmlPosY += 200;
				ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
			} else {
				ReturnToParent(true);
			}
		}

		/// <summary>
		/// Entry point of arrival confirmation. When the configuration enables it and the server
		/// has flagged an update as expected for this position, a waiting dialog runs first.
		/// </summary>
		protected void OnAnkunftBestaetigenPruefeUpdate(object sender, EventArgs args)
		{
			// Field 1 at position 3 of the TourPosEinfuegen entry. A value of 0 disables the wait.
			int iPingTourUpd = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Tour-/Tourpositionsmerkmale",
				"TourPosEinfuegen", 3, 1, "0"));

			if (iPingTourUpd == 0)
			{
				OnAnkunftBestaetigenPruefeLadeSperre(sender, args);
				return;
			}

			int iStat = TourenUtils.GetTourPosUpdateErwartet(m_strTourId, m_strTourPosId);

			if (iStat == 0)
			{
				OnAnkunftBestaetigenPruefeLadeSperre(sender, args);
				return;
			}

			// Field 2 of the same entry gives the activity state shown while waiting.
			int iRedStatus = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos("Tour-/Tourpositionsmerkmale",
				"TourPosEinfuegen", 3, 2, "0"));


			// The previous activity is captured before it is overwritten, so the dialog callback
			// can restore it.
			int iLastActivity = ThreadData.Instance.m_nCurActivity;
			ThreadData.Instance.m_nCurActivity = iRedStatus;
			WkSessionData.Instance.Set_VEHICLE_STATE(iRedStatus);
			PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
			// Shortens the ping interval while waiting. The callback resets it from configuration.
			PrabordService.Instance.SetNewPingTime(5);

			CTourPosAufUpdateWarten.
			ShowDialog(m_GrafikAdapter, this, m_strTourId, m_strTourPosId).
			DoModalNotBlocking((IWkModalDlg s, WkModalDlgResult r) =>
			{
				// Configured ping time, default 120 and raised to at least 60. Example: pingtime
				// 30 becomes 60.
				int iPingTime = WkSessionData.Instance.INI_Kommunikation.GetInt("Server", "pingtime", 120);
				if (iPingTime < 60)
				{
					iPingTime = 60;
				}
				PrabordService.Instance.SetNewPingTime(iPingTime);

				ThreadData.Instance.m_nCurActivity = iLastActivity;
				WkSessionData.Instance.Set_VEHICLE_STATE(iLastActivity);
				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);

				// Cancel leaves arrival unconfirmed. Any other result continues with the load-lock
				// step.
				if (r.Status == WkModalDlgResult.CANCEL)
				{
					s.ReturnToParent(false);
				} else
				{
					OnAnkunftBestaetigenPruefeLadeSperre(sender, args);
				}
			});

		}

		/// <summary>
		/// Stops when the system time check fails. Otherwise it continues to
		/// OnAnkunftBestaetigenBEGIN; a destination warehouse does so before the lock mark is read.
		/// </summary>
		protected void OnAnkunftBestaetigenPruefeLadeSperre(object sender, EventArgs args)
		{
			if (!MobileMain.CheckSysTime())
			{
				return;
			}
			
			if(TourenUtils.IstZielLager(m_strTourPosId))
			{
				OnAnkunftBestaetigenBEGIN(sender, EventArgs.Empty);
				return;
			}
			
			int iLadesperre = TourenUtils.GetTourposSperrKenzeichen(m_strTourId, m_strTourPosId);
			
			if (iLadesperre < 0)
			{
				OnAnkunftBestaetigenBEGIN(sender, EventArgs.Empty);
				return;
			}
			
			OnAnkunftBestaetigenBEGIN(sender, EventArgs.Empty);
		}

		/// <summary>
		/// Chooses between continuing (CallbackOk) and showing a message (OnInform) from the
		/// communication status and the lock mark iLadesperre, where 0 means no lock.
		/// ErmittleKommunikationsstatus returns only 0 to 3, so one case always applies.
		/// </summary>
		public static void VerarbeiteLadesperre(object sender, int iLadesperre, EventHandler CallbackOk, EventHandler OnInform)
		{
			EventArgs args = EventArgs.Empty;
			string strMsg;
			switch (ErmittleKommunikationsstatus())
			{
				// Status 0, no server answer yet: only the matching company setting blocks with a
				// message, and everyone else continues.
				case 0:
				{
					if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX"))
						== CWKLNG.NOWKT("CALRILIA"))
					{
						strMsg = JalreRio.LNG.DE(CWKLNG.WKT_(86907)) + CWKLNG.CRLF + JalreRio.LNG.DE(CWKLNG.WKT_(73094));
						OnInform(sender, new WkStringArrEventArgs(strMsg));
					} else
					{
						CallbackOk(sender, args);
					}
					return;
				}
				// Status 1, data current: continue only when no lock is set.
				case 1:
				{
					if (iLadesperre == 0)
					{
						CallbackOk(sender, args);
					} else
					{
						strMsg = JalreRio.LNG.DE(CWKLNG.WKT_(86908));
						OnInform(sender, new WkStringArrEventArgs(strMsg));
					}
					return;
				}
				// Status 2, communication still in progress: with no lock, a preloaded position
				// continues. A position that is not preloaded is blocked only for the matching
				// company setting.
				case 2:
				{
					if (iLadesperre == 0)
					{
						if (TourenUtils.TourPositionIstVorgeladen(CBcSetup.Instance.m_strTourPosID))
						{
							CallbackOk(sender, args);
						} else
						{
							if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX"))
								== CWKLNG.NOWKT("CALRILIA"))
							{
								strMsg = JalreRio.LNG.DE(CWKLNG.WKT_(96474)) + CWKLNG.CRLF + JalreRio.LNG.DE(CWKLNG.WKT_(73094));
								OnInform(sender, new WkStringArrEventArgs(strMsg));
							} else
							{
								CallbackOk(sender, args);
							}
						}
					} else
					{
						strMsg = JalreRio.LNG.DE(CWKLNG.WKT_(96474)) + CWKLNG.CRLF + JalreRio.LNG.DE(CWKLNG.WKT_(73094));
						OnInform(sender, new WkStringArrEventArgs(strMsg));
					}
					return;
				}
				// Status 3, connection problem: the base message is replaced when the device is
				// not activated at the server or its id is not registered.
				case 3:
				{
					strMsg = JalreRio.LNG.DE(CWKLNG.WKT_(86909));

					if ((!ThreadData.Instance.g_bDeviceActivatedAtServer)
						|| (ThreadData.Instance.g_bBCID_NichtRegistriert))
					{
						strMsg = JalreRio.LNG.DE(CWKLNG.WKT_(96475));
					}

					if (iLadesperre == 0)
					{
						if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX"))
							== CWKLNG.NOWKT("CALRILIA"))
						{
							// Without a sender only the message is shown. With a sender, the
							// sender must be a WkBasicDialog, because it is cast to show a yes/no
							// question whose "yes" continues and whose "no" does nothing.
							if (sender == null)
							{
								OnInform(sender, new WkStringArrEventArgs(strMsg));
							} else
							{
								strMsg = strMsg + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(96476));
								((PageBase.WkBasicDialog)sender).ShowQuestion(strMsg,
									(object s1, EventArgs r1) =>
									{
										CallbackOk(sender, args);
									},
									(object s2, EventArgs r2) =>
									{
										// ... nop
									});
							}
						} else
						{
							CallbackOk(sender, args);
						}
					} else
					{
						// With a lock set, status 3 always ends in a message with two extra text
						// parts.
						strMsg = strMsg + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(86910)) + CWKLNG.BL + JalreRio.LNG.DE(CWKLNG.WKT_(76577));
						OnInform(sender, new WkStringArrEventArgs(strMsg));
					}
					return;
				}
			}
		}


		/// <summary>
		/// Returns 0 with no server answer time, 3 for busy, disconnected or response-error
		/// connections, 2 while data exists and a send/receive is running or outgoing messages are
		/// queued, else 1. Status 3 and 2 override the 0 from the first check.
		/// </summary>
		public static int ErmittleKommunikationsstatus()
		{
			int iStatus = 1;

			if (ThreadData.Instance.g_odtLetzteServerantwort == null)
			{
				iStatus = 0;
			}

			// liegt gerade einer der 3 erlaubten Status vor?
			if ((WkVerbindungsStatus.GetCurrentStatus() == WkVerbindungsStatus.EInstanzState.NetworkBusy) ||
				(WkVerbindungsStatus.GetCurrentStatus() == WkVerbindungsStatus.EInstanzState.Disconnect) ||
				(WkVerbindungsStatus.GetCurrentStatus() == WkVerbindungsStatus.EInstanzState.ResponseError))
			{
				iStatus = 3;
			} else if (ThreadData.Instance.g_bDatenVorhanden_LetzteServerantwort)
			{
				if (ThreadData.Instance.g_bSendReceiveInProcess)
				{
					iStatus = 2;
				} else
					if (TourenUtils.AnzNachrichtenausgang() > 0)
				{
					// zur Zeit kommuniziert alles mögliche auf mal
					iStatus = 2;
				}
			}
			return iStatus;
		}

		/// <summary>
		/// Runs the arrival checks in order: empties handling, load-carrier status, warehouse
		/// completeness, gas rules and station scan. Any of these may stop the flow before
		/// OnAnkunftBestaetigen.
		/// </summary>
		protected void OnAnkunftBestaetigenBEGIN(object sender, EventArgs args)
		{
			if (!MobileMain.CheckSysTime())
			{
				return;
			}

			int iTstat = TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
			
			// Empties mode 2 applies only when the position is not BeendetLager and is the tour's
			// last open position.
			if (WkSessionData.Instance.INI_Ablauf.GetInt("LademittelLeergut","Leergut",0) == 2)
			{
				if (iTstat != TourposStatus.BeendetLager)
				{
					string strTourposId = TourenUtils.GetLastOpenTourposID(CBcSetup.Instance.m_strTourID);
					if (m_strTourPosId == strTourposId)
					{
						CBewegungsdatenContainer<CLeergutBewegungsdatenItem> leergutContainer = new CBewegungsdatenContainer<CLeergutBewegungsdatenItem>();
						CLeergutBewegungsdatenItem.Load(leergutContainer, strTourposId, true);
						
						foreach(CLeergutBewegungsdatenItem item in leergutContainer)
						{
							string	strAUnr = item.strAuKopfNr;
							string	strArtikelnummer = item.strArtikelNummer;
							string	strVerwalterNr = String.Empty;
							string	strVerwalterArt = String.Empty;
							// Looks up the article's manager number and type. Single quotes are
							// doubled before the article number is placed into the query. When no
							// row is found, both values stay empty.
							string	SQL = String.Format("SELECT ARTIKEL_VERWALTER_NR, ARTIKEL_VERWALTER_ART FROM Artikel WHERE ARTIKEL_ID='{0}'", (strArtikelnummer ?? String.Empty).Replace("'", "''"));
							using (CDbCursorSql dcTemp = new CDbCursorSql())
							{
								dcTemp.SQLQuery(SQL);
								if (dcTemp.MoveFirst())
								{
									strVerwalterNr = dcTemp.GetString("ARTIKEL_VERWALTER_NR");
									strVerwalterArt = dcTemp.GetString("ARTIKEL_VERWALTER_ART");
								}
							}

							bool bVerwalterAbladestelle = false;
							if (!String.IsNullOrEmpty(strVerwalterNr))
							{
								int					iCount = TourenUtils.GetCount_VerwalterLeergutabladestellen(CBcSetup.Instance.m_strTourID, strVerwalterNr, strVerwalterArt);
								// Only when the tour has no empties unload stop for this manager
								// does the unit get marked as unloaded here.
								if (iCount == 0) bVerwalterAbladestelle = true;
							}
							
							if (bVerwalterAbladestelle)
							{
								int iStatusEntladen = WkSessionData.Instance.INI_Ablauf.GetInt("Aktionen", "STATUS_ENTLADEN", 100);
								int iStatusLaden = WkSessionData.Instance.INI_Ablauf.GetInt("Aktionen", "STATUS_LADEN", 200);
								int iZuordnungsArt = TOURVE_SCANBARCODE.ZUORD_AUTO;
								
								// Sets the unload status from STATUS_ENTLADEN (default 100),
								// automatic assignment, an empty comment and the current database
								// time. It targets the internal unit whose id equals the item's
								// order-head number and whose unload position is this one. The
								// STATUS_LADEN value read above is not used in the statement.
								SQL = String.Format(PrabordDB.CWKLNG.NOWKT("UPDATE Versandeinheit SET VE_ENTLADEN_STATUS = {0}, VE_ZUORDNUNG_ART = {1}, VE_STATUS_KOMMENTAR = '{2}', VE_ENTLADEN_ZEIT = ") + WkDbInterface.CWkDbConnection.DATETIME_NOW,
								                    iStatusEntladen,
								                    iZuordnungsArt,
								                    "");
								SQL += String.Format(PrabordDB.CWKLNG.NOWKT(" WHERE VE_ID = '{0}' AND VE_KENNZ_INTERN = 1 AND VE_ID_TOURPOS_ENTLADEN = '{1}'"),
								                     (strAUnr ?? String.Empty).Replace("'", "''"),
								                     (strTourposId ?? String.Empty).Replace("'", "''"));
								
								using (CDbCursorSql dcTemp = new CDbCursorSql())
								{
									dcTemp.SQLExecute(SQL);
								}
							}
						}
					}
				}
			}
			
			// When the flag EsWurdenKeineLademittelNacherfasst is false and re-recording is
			// possible, sends state 8 under the key "<tour id>/ -1".
			if (!CAufgaben.EsWurdenKeineLademittelNacherfasst)
			{
				if(TourenUtils.LademittelNacherfassungMoeglich())
				{
					string strKey = CBcSetup.Instance.m_strTourID + "/ -1";
					int iState = 8;
					PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSA120Status(strKey, iState);
				}
			}

			WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("OnAnkunftBestaetigen: ") + m_strTourPosId);
			
			if(TourenUtils.IstZielLager(m_strTourPosId))
			{
				JalreRio.CStringArray arrTourPositions = new JalreRio.CStringArray();
				TourenUtils.GetTourPositionenZurTour(m_strTourId, arrTourPositions);
				int iTourpositionenCount = arrTourPositions.GetCount();
				bool bTourpositionenabgeschlossen = true;
				// Checks every position except the last entry in the list. With an empty list the
				// bound is -1, the loop does not run, and the tour counts as complete.
				for (int ix = 0; ix < iTourpositionenCount - 1; ix++)
				{
					string strTourposId = arrTourPositions.GetAt(ix);
					int iStatus = TourenUtils.GetTourposStatus(m_strTourId, strTourposId);
					if(iStatus != TourposStatus.Storniert 
					   && iStatus != TourposStatus.Beendet)
					{
						bTourpositionenabgeschlossen = false;
					}
				}
				// An open earlier position blocks arrival at the destination warehouse. After the
				// notice, the next target is set, the address text is refreshed and the main
				// dialog opens.
				if(!bTourpositionenabgeschlossen)
				{
					string strMsg = CWKLNG.WKT_(97368) + CWKLNG.CR + CWKLNG.WKT_(97369);
					ShowMessageBoxHinweis(JalreRio.LNG.DE(CWKLNG.WKT_(86469)), 
					                      strMsg, 
					                      JalreRio.LNG.DE(CWKLNG.WKT_(282)),
					                      (object s, EventArgs r) =>
					                      {
					                      	TourenUtils.SetNextTarget(true, true);
					                      	WkSessionData.Instance.m_PrabordDlg.AktualisiereZielAdresseText();
					                      	HauptDialogOeffnen();
					                      });
					return;
				}
			}

			// Gas mode 9 checks only positions with a tank id. A failed optimisation-group check
			// blocks arrival. The medical restriction is checked for every company setting except
			// one value.
			if(m_iGasRueckerfassung == 9)
			{
				string strTourPosTankId = TourenUtils.GetTourPosTankID(m_strTourPosId, m_strTourId);
				if(!String.IsNullOrEmpty(strTourPosTankId))
				{
					if(!TourenUtils.CheckOptimierungsgruppe(strTourPosTankId, m_strTourId, m_strTourPosId))
					{
						ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(78190)));
						return;
					}
					else
					{
						if(WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) != CWKLNG.NOWKT("SOLBETIX")
						   && !TourenUtils.CheckMedizinischeBeschraenkung(m_strTourId, m_strTourPosId))
						{
							ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(79185)));
							return;
						}
					}
				}
			}

			m_bAuftragVorhanden = TourenUtils.ExistVersandeinheiten(m_strTourPosId);
			
			// Station scanning applies when enabled, arrival was not auto-confirmed and the
			// position has shipping units. Start and destination warehouses skip the scan.
			if(WkSessionData.Instance.INI_Ablauf.GetString("Tour-/Tourpositionsmerkmale", "TourStationScannen", "0") == "1")
			{
				int iTourPosStatus = TourenUtils.GetTourposStatus(m_strTourId, m_strTourPosId);

				if(!m_bAutoAnkunftBestaetigen 
				   && (m_bAuftragVorhanden))
				{
					// Lager kann man ohne Bestätigung sofort melden
					if(TourenUtils.IstStartLager(m_strTourPosId) || TourenUtils.IstZielLager(m_strTourPosId))
					{
						OnAnkunftBestaetigen();
						return;
					}
					else
					{
						// The scan listener is removed while the input dialog is open, and
						// re-added on every path that returns without confirming.
						RemoveScanListener();

						string strTitel = CWKLNG.WKT_(21620) + CWKLNG.BL + CWKLNG.WKT_(72966);
						string strKommentar = JalreRio.LNG.DE(CWKLNG.WKT_(85329)) + CWKLNG.NOWKT(".");
						string vorbelegung = "";

						CMengeEingabe.
								ShowDialog(m_GrafikAdapter, this, strTitel, strKommentar, vorbelegung, 0.6,true, true, true).
								DoModalNotBlocking((IWkModalDlg s, WkModalDlgResult r) =>
								{
									if (r.Status == WkModalDlgResult.CANCEL)
									{
										AddScanListener(OnProcessScanning);
										s.ReturnToParent(true);
									} else
									{
										CMengeEingabe menge = (CMengeEingabe)s;
										m_bManuell = menge.Manuell;
										m_strVKSTKommentar = menge.m_strVKSTKommentar;
										// Only OK confirms, after the entered value passes
										// CheckVKST. Any other non-cancel result keeps the manual
										// flag and comment but does nothing else.
										if (r.Status == WkModalDlgResult.OK)
										{
											string strBarcodeGestell = menge.m_strMenge;
											if (!CheckVKST(strBarcodeGestell))
											{
												AddScanListener(OnProcessScanning);
												s.ReturnToParent(true);
												return;
											}
											OnAnkunftBestaetigen();
										}
									}
								});
						return;
					}
				}
			}

			OnAnkunftBestaetigen();

		}

		/// <summary>
		/// Compares the scanned or typed barcode with the customer's RFID value with an exact
		/// String.Equals. When the input is empty and OptionFuerTourStationScannen is 1, the
		/// customer value is substituted, so an empty entry passes. On mismatch the entered barcode
		/// is formatted into an error message and false is returned.
		/// </summary>
		private bool CheckVKST(string strBarcode)
		{

			DB_KUNDEN_DATEN kundenDaten = new DB_KUNDEN_DATEN();
			TourenUtils.GetKundenDaten(m_strTourId, m_strTourPosId, kundenDaten);
			string strKundenBarcode = kundenDaten.strRFID;


			if (String.IsNullOrEmpty(strBarcode) &&
			    WkSessionData.Instance.INI_Ablauf.GetInt("Tour-/Tourpositionsmerkmale", "OptionFuerTourStationScannen",0) == 1) {
				strBarcode = strKundenBarcode;
			}

			if (String.Equals(strKundenBarcode, strBarcode))
				return true;
			else {
				string strMsg = JalreRio.LNG.DE(CWKLNG.WKT_(11125)
				               + CWKLNG.BL + CWKLNG.WKT_(85943)
				               + CWKLNG.CR
				               + CWKLNG.CR
				               + CWKLNG.WKT_(43191)
				               + CWKLNG.BL
				               + CWKLNG.WKT_(5963) + CWKLNG.NOWKT("!"), strBarcode);
				ShowError(strMsg);
				return false;
			}
		}

		/// <summary>
		/// Ignores scans when there is no result, the page is not in the foreground, station
		/// scanning is off, or the tour status is not 2. A matching barcode sets confirmation type
		/// 1 and confirms arrival.
		/// </summary>
		private void OnProcessScanning(IWkScanResult scanResult)
		{
			if (scanResult == null || !IamForeground()) return;

			if (WkSessionData.Instance.INI_Ablauf.GetInt("Tour-/Tourpositionsmerkmale", "TourStationScannen", 0) == 0)
			{
				return;
			}

			if (CBcSetup.Instance.m_iTourStatus != 2)
			{
				return;
			}

			string strBarcode = scanResult.Barcode;
			if (CheckVKST( strBarcode)) {
				m_iBestaetigungsart = 1;
				OnAnkunftBestaetigen();
			}
		}

		/// <summary>
		/// Resets remaining distance and time to -1 and stores the running kilometres. A cancelled
		/// position needs a "yes" answer, which sets it back to Begonnen before
		/// OnAnkunftBestaetigen4a runs. "No" ends without confirming.
		/// </summary>
		protected void OnAnkunftBestaetigen()
		{
			ThreadData.Instance.m_RestMeter = -1;
			ThreadData.Instance.m_RestSekunden = -1;

			TourenUtils.SetLaufendeKmIntoFlashStorage(ThreadData.Instance.m_dLaufendeKM);

			if (TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID) ==
				TourposStatus.Storniert)
			{
				string strKommentar = JalreRio.LNG.DE(CWKLNG.WKT_(72976))
				               + CWKLNG.BL + CWKLNG.WKT_(73685);
				ShowQuestion(strKommentar,
					(object s1, EventArgs r1) =>
					{
						TourenUtils.UpdateTourPosStat(TourposStatus.Begonnen);
						OnAnkunftBestaetigen4a();
					},
					(object s2, EventArgs r2) =>
					{
						// ... nop
					});
				return;
			}

			OnAnkunftBestaetigen4a();
		}

		#endregion
	}
}
