/*
 * Confirms arrival at the current tour stop through a chain of private steps:
 * OnAnkunftBestaetigen4a, then 4, 3, 3a, 0, 1 and 1a, which hands over to OnAnkunftBestaetigen2. A
 * step either calls the next one directly or opens a non-blocking dialog or question whose
 * callback calls it, so later steps run only after the user answers. Cancelling usually ends the
 * chain through ReturnToParent. The steps share state through ThreadData.Instance,
 * CBcSetup.Instance (current tour and stop ids), the INI_Ablauf and INI_System settings, and page
 * fields such as m_iGasRueckerfassung, dKmStandManuell and bDigitalisieren.
 */
using System;
using Interfaces;
using PageBase;
using JalreRio;

namespace BusinessLogik
{
	public partial class CAktionenZiel : PrabordBasePage
	{
		/// <summary>
		/// Entry step of the arrival chain. It stamps the arrival time, then picks one path: short
		/// unloading at a destination depot, automatic start/destination depot handling, leaving
		/// the page, mode-8 tank checks, or the normal path through OnAnkunftBestaetigen4.
		/// </summary>
		private void OnAnkunftBestaetigen4a()
		{
			// Writes the database's own current-time expression into TOURPOS_ANKUNFT, so the time
			// is set by the database and not the device. Both ids go through EscapeSqlText, so an
			// id such as ab'c is written as ab''c.
			string strSQL = CWKLNG.NOWKT("UPDATE Tourstation SET TOURPOS_ANKUNFT=") + WkDbInterface.CWkDbConnection.DATETIME_NOW + string.Format(CWKLNG.NOWKT(" WHERE TOURPOS_TOURID='{0}' AND TOURPOS_ID='{1}'"), EscapeSqlText(m_strTourId), EscapeSqlText(m_strTourPosId));
			using (CDbCursorSql cDbCursorSql = new CDbCursorSql())
			{
				cDbCursorSql.SQLExecute(strSQL);
			}
			// The status is read after the arrival update and is reused by both depot branches
			// below.
			int tourposStatus = TourenUtils.GetTourposStatus(m_strTourId, m_strTourPosId);
			// Short unloading applies only when the INI flag is exactly 1 and the stop in CBcSetup
			// (not m_strTourPosId) is a destination depot.
			if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("EntladevorgangKurz"), 0) == 1 && TourenUtils.IstZielLager(CBcSetup.Instance.m_strTourPosID))
			{
				// Page and thread activity are both set to the arrival default before the
				// activity-changed notification is scheduled. Driving is then cleared and the
				// activity is locked.
				nCurActivity = (ThreadData.Instance.m_nCurActivity = CBcSetup.Instance.m_nAnkunftDefault);
				WkScheduler<IWkActivityChanged>.Instance.ScheduleData(null);
				ThreadData.Instance.m_bFahrt = false;
				ThreadData.Instance.m_bActivityIsLocked = true;
				// A stop that has not yet reached Begonnen is marked begun, and a record of type
				// 120 is written before the info dialog opens.
				if (tourposStatus < TourposStatus.Begonnen)
				{
					TourenUtils.UpdateTourPosStat(TourposStatus.Begonnen);
					PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", bRueckerfassung: false, 0, 0.0, -999, -999, 0.0, m_iBestaetigungsart);
					// This compares the status read before the update. When it was BeendetLager,
					// the normal arrival path runs instead of the short unloading dialog.
					if (tourposStatus == TourposStatus.BeendetLager)
					{
						OnAnkunftBestaetigen4();
						return;
					}
				}
				// Cancelling the stop info dialog returns to the parent with false. Confirming
				// unloads every loaded unit of this stop in one step.
				CTourPosInfo.ShowDialog(m_GrafikAdapter, this, CBcSetup.Instance.m_strTourPosID).DoModalNotBlocking(delegate (IWkModalDlg s, WkModalDlgResult r)
				{
					if (r.Status == WkModalDlgResult.CANCEL)
					{
						s.ReturnToParent(false);
					}
					else
					{
						// Status codes come from INI with defaults of 100 for unloaded and 200 for
						// loaded.
						int iStatusEntladen = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_ENTLADEN"), 100);
						int iStatusLaden = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_LADEN"), 200);
						int iZuordnungArt = TOURVE_SCANBARCODE.ZUORD_MANUELL;
						string strSQL2 = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT * FROM Versandeinheit WHERE  VE_ID_TOURPOS_ENTLADEN = '{0}' AND  VE_LADEN_STATUS = {1}"), EscapeSqlText(CBcSetup.Instance.m_strTourPosID), iStatusLaden);
						using (CDbCursorSql cursorLaden = new CDbCursorSql())
						{
							cursorLaden.Open(strSQL2);
							if (cursorLaden.MoveFirst())
							{
								do
								{
									cursorLaden.GetInt(CWKLNG.NOWKT("VE_LADEN_STATUS"));
									cursorLaden.GetInt(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"));
									cursorLaden.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR"));
								}
								while (cursorLaden.MoveNext());
							}
						}
						strSQL2 = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT * FROM Versandeinheit WHERE  VE_ID_TOURPOS_ENTLADEN = '{0}'"), EscapeSqlText(CBcSetup.Instance.m_strTourPosID));
						using (CDbCursorSql cursorAlle = new CDbCursorSql())
						{
							cursorAlle.Open(strSQL2);
							if (cursorAlle.MoveFirst())
							{
								do
								{
									cursorAlle.GetInt(CWKLNG.NOWKT("VE_LADEN_STATUS"));
									cursorAlle.GetInt(CWKLNG.NOWKT("VE_ENTLADEN_STATUS"));
									cursorAlle.GetString(CWKLNG.NOWKT("VE_ARTIKEL_NR"));
								}
								while (cursorAlle.MoveNext());
							}
						}
						// Only units unloading at this stop whose load status equals iStatusLaden
						// are changed. With the defaults, rows with VE_LADEN_STATUS 200 get
						// VE_ENTLADEN_STATUS 100, manual assignment, an empty comment and the
						// database's current time.
						strSQL2 = string.Format(PrabordDB.CWKLNG.NOWKT("UPDATE Versandeinheit SET VE_ENTLADEN_STATUS = {0}, VE_ZUORDNUNG_ART = {1}, VE_STATUS_KOMMENTAR = '{2}', VE_ENTLADEN_ZEIT = ") + WkDbInterface.CWkDbConnection.DATETIME_NOW, iStatusEntladen, iZuordnungArt, "") + string.Format(PrabordDB.CWKLNG.NOWKT(" WHERE  VE_ID_TOURPOS_ENTLADEN = '{0}' AND  VE_LADEN_STATUS = {1}"), EscapeSqlText(CBcSetup.Instance.m_strTourPosID), iStatusLaden);
						using (CDbCursorSql cursorUpdate = new CDbCursorSql())
						{
							cursorUpdate.SQLExecute(strSQL2);
						}
						// Order: send load statuses, mark the stop Beendet, write the LMB records,
						// note the unload time, write record 120, then start departure from the
						// customer.
						TourenUtils.SendeAlleLadestati_Entladen(null);
						TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);
						TourenUtils.WriteSatzartenLMB();
						ThreadData.Instance.m_odtZeitAbLadenEntladen = COleDateTime.Current();
						PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", bRueckerfassung: false, 0, 0.0, -999, -999);
						Abfahrt_VonKunde2();
					}
				});
				// Returning here keeps the later checks from running, because the dialog callback
				// finishes this path.
				return;
			}
			else if (StartlagerZiellagerAutomatic())
			{
				// In mode 10 at a destination depot, the odometer is asked for first. Cancel, or a
				// dialog that is not ok, returns false. Otherwise the reading is stored, recorded
				// as arrival km and passed to the automatic depot finish.
				if (m_iGasRueckerfassung == 10 && TourenUtils.IstZielLager(m_strTourPosId))
				{
					CKilometerBearb_2.ShowPage(m_GrafikAdapter, this, 1, TourenUtils.GetKmManuell()).DoModalNotBlocking(delegate (IWkModalDlg s, WkModalDlgResult r)
					{
						dKmStandManuell = ((CKilometerBearb_2)s).m_dKmStandManuell;
						bool bOk = ((CKilometerBearb_2)s).bOk;
						if (r.Status == WkModalDlgResult.CANCEL || !bOk)
						{
							s.ReturnToParent(false);
						}
						else
						{
							TourenUtils.SetKmManuell(dKmStandManuell);
							CTourBewegungsDaten.Instance.SetKilomterstandBeiAnkunftKunde(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, dKmStandManuell);
							StartlagerZiellagerAutomaticBeenden(dKmStandManuell);
						}
					});
				}
				else if (tourposStatus == TourposStatus.BeendetLager)
				{
					OnAnkunftBestaetigen4();
				}
				else
				{
					// With no odometer reading, the automatic depot finish gets 0.0.
					StartlagerZiellagerAutomaticBeenden(0.0);
				}
				return;
			}
			else if (AktuelleTourposBereitsGeloescht())
			{
				// The stop no longer exists, so the page closes with true and no arrival data is
				// written beyond the timestamp above.
				ReturnToParent(true);
				return;
			}
			else if (FahrenOhneFahrer())
			{
				ReturnToParent(true);
				return;
			}
			else if (m_iGasRueckerfassung == 8)
			{
				// Mode 8 checks apply only when the stop has a tank id. A failed check shows an
				// error and ends the chain without leaving the page.
				string tourPosTankID = TourenUtils.GetTourPosTankID(m_strTourPosId, m_strTourId);
				if (!string.IsNullOrEmpty(tourPosTankID))
				{
					if (!TourenUtils.CheckOptimierungsgruppe(tourPosTankID, m_strTourId, m_strTourPosId))
					{
						ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(78190)));
						return;
					}
					if (!TourenUtils.CheckMedizinischeBeschraenkung(m_strTourId, m_strTourPosId))
					{
						ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(79185)));
						return;
					}
				}
			}
			// For this Firma value, the Beendet check below is skipped. If the key is missing, the
			// default VALRALIX never matches.
			if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("BERG"))
			{
				OnAnkunftBestaetigen4();
				return;
			}
			// A stop that is already Beendet only gets an information text. The text depends on
			// whether navigation is enabled (INI value above 0, default 1). The empty callback
			// ends the chain there.
			if (TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID) == TourposStatus.Beendet)
			{
				string text = "";
				text = ((WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Navigation"), CWKLNG.NOWKT("NavigationAktiviert"), 1) <= 0) ? JalreRio.LNG.DE(CWKLNG.WKT_(74822)) : JalreRio.LNG.DE(CWKLNG.WKT_(72975)));
				ShowInformation(text, delegate
				{
				});
			}
			else
			{
				OnAnkunftBestaetigen4();
			}
		}

		private void OnAnkunftBestaetigen4()
		{
			// Locks automatic geo zone handling before any branch, so it stays locked even on the
			// error path below.
			ThreadData.Instance.m_bAutoGeoZoneIsLocked = true;
			// While the vehicle is moving, arrival is refused with an error and the page closes,
			// except for one Firma value.
			if (TourenUtils.Fahren() && !(WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALRILIA")))
			{
				string text = JalreRio.LNG.DE(CWKLNG.WKT_(72979));
				ShowError(text);
				ReturnToParent(true);
				return;
			}
			// For three Firma values, a stop whose customer type is A (after Trim and ToUpper)
			// goes to kilometre entry for that stop type instead of the rest of the chain.
			if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("MESSER") || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("TORTARA") || WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("VALBEMEX"))
			{
				if (TourenUtils.GetTourPosKdArt(CBcSetup.Instance.m_strTourPosID, CBcSetup.Instance.m_strTourID).Trim().ToUpper() == CWKLNG.NOWKT("A"))
				{
					Anfahrtstelle_KilometerEingabe();
					return;
				}
			}
			// The customer arrival time is overwritten only when stop interruption is switched off
			// ("0") or the stop is not interrupted (-1). A resumed stop keeps its earlier arrival
			// time.
			if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("TourStationUnterbrechen"), CWKLNG.NOWKT("0")) == CWKLNG.NOWKT("0") || CBcSetup.Instance.m_iTourPosUnterbrochen == -1)
			{
				ThreadData.Instance.m_odtKundenAnkunft = COleDateTime.Current();
			}
			ThreadData.Instance.m_nSpeed = 0;
			COleDateTime now = COleDateTime.Current();
			// The pallet balance dialog opens only when the feature is 1 and the table has rows.
			// Its callback continues with step 3 whatever the dialog result.
			if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("LademittelLeergut"), CWKLNG.NOWKT("PalettenSaldo"), 0) == 1)
			{
				JalreRio.WkDataTable palettensaldoTable = CPalettenSaldo.GetPalettensaldoTable();
				if (palettensaldoTable != null && palettensaldoTable.Rows.Count > 0)
				{
					CPalettenSaldo.ShowDialog(m_GrafikAdapter, this).DoModalNotBlocking(delegate
					{
						OnAnkunftBestaetigen3();
					});
					return;
				}
			}
			OnAnkunftBestaetigen3();
		}

		private void OnAnkunftBestaetigen3()
		{
			string strMsg;
			string strInfoText;
			string strZieladresse;
			string strGeofencingVerortung;
			int tourposPositionType = TourenUtils.GetTourposPositionType(CBcSetup.Instance.m_strTourPosID);
			// Position types 6, 7 and 8 skip the geofencing check entirely. In mode 10 they are
			// routed to ZusatzortAnkunft later, in OnAnkunftBestaetigen0.
			if (tourposPositionType != 6 && tourposPositionType != 7 && tourposPositionType != 8)
			{
				// Start and destination depots are checked only when GeofencingLager is not "0".
				// Every other stop is always checked.
				if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Geofencing"), CWKLNG.NOWKT("GeofencingLager"), CWKLNG.NOWKT("0")) != CWKLNG.NOWKT("0") || (!TourenUtils.IstStartLager(CBcSetup.Instance.m_strTourPosID) && !TourenUtils.IstZielLager(CBcSetup.Instance.m_strTourPosID)))
				{
					strGeofencingVerortung = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Geofencing"), CWKLNG.NOWKT("GeofencingVerortung"), CWKLNG.NOWKT("0"));
					int iGeoZone;
					double dZoneX;
					double dZoneY;
					double dGeoX;
					double dGeoY;
					double dAbstand;
					// A result of -1 or lower means the vehicle is outside the stop's zone.
					// Because of the &&, the out values are filled only when GeofencingVerortung
					// is not "0", and they are used only inside this branch.
					if (strGeofencingVerortung != CWKLNG.NOWKT("0") && TourenUtils.FahrzeugInGeoZone(CBcSetup.Instance.m_strTourPosID, out iGeoZone, out dZoneX, out dZoneY, out dGeoX, out dGeoY, out dAbstand) <= -1)
					{
						// Mode 1 asks two questions. Yes to both sets bDigitalisieren, which is
						// later sent with record 120 in mode 10. Any no continues without it.
						if (strGeofencingVerortung == CWKLNG.NOWKT("1"))
						{
							strInfoText = JalreRio.LNG.DE(CWKLNG.WKT_(80617));
							strZieladresse = TourenUtils.GetTargetAdress(CBcSetup.Instance.m_strTourPosID, false);
							strMsg = string.Format(CWKLNG.NOWKT("{0}\n{1}"), strInfoText, strZieladresse);
							ShowQuestion(strMsg, delegate
							{
								strMsg = JalreRio.LNG.DE(CWKLNG.WKT_(80618));
								ShowQuestion(strMsg, delegate
								{
									bDigitalisieren = true;
									OnAnkunftBestaetigen3a();
								}, delegate
								{
									OnAnkunftBestaetigen3a();
								});
							}, delegate
							{
								OnAnkunftBestaetigen3a();
							});
							return;
						}
						// Mode 2 asks nothing. It writes the deviation as a free-text record of
						// type 300 with CRLF line breaks and continues.
						if (strGeofencingVerortung == CWKLNG.NOWKT("2"))
						{
							strInfoText = JalreRio.LNG.DE(CWKLNG.WKT_(80615));
							strZieladresse = TourenUtils.GetTargetAdress(CBcSetup.Instance.m_strTourPosID, false);
							strMsg = string.Format(CWKLNG.NOWKT("{0}\n{1}"), strInfoText, strZieladresse);
							strMsg = strMsg.Replace(CWKLNG.NOWKT("\n"), CWKLNG.NOWKT("\r\n"));
							PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart300(strMsg);
							OnAnkunftBestaetigen3a();
							return;
						}
						// Modes 3 and 4 show the customer address, the GPS position, the converted
						// position, the distance and the zone before asking.
						if (strGeofencingVerortung == CWKLNG.NOWKT("3") || strGeofencingVerortung == CWKLNG.NOWKT("4"))
						{
							strInfoText = CWKLNG.WKT_(92298) + CWKLNG.COLON;
							DB_KUNDEN_DATEN kundenDaten = new DB_KUNDEN_DATEN();
							TourenUtils.GetKundenDaten(m_strTourId, m_strTourPosId, kundenDaten);
							strZieladresse = string.Format(CWKLNG.NOWKT("{0}\n{1}\n{2}\n{3}  {4}\n{5}  {6}  {7}"), kundenDaten.strKdNr, kundenDaten.strName2, kundenDaten.strName1, kundenDaten.strStrasse, kundenDaten.strOrtsZusatz, kundenDaten.strLand, kundenDaten.strPLZ, kundenDaten.strOrt);
							int iKoordFaktorX = WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Navigation"), CWKLNG.NOWKT("KoordFaktorX"), 0);
							int iKoordFaktorY = WkSessionData.Instance.INI_System.GetInt(CWKLNG.NOWKT("Navigation"), CWKLNG.NOWKT("KoordFaktorY"), 0);
							string strNeueKoordinaten = CWKLNG.WKT_(92299);
							string strKoordinatenGeo = CWKLNG.NOWKT("GEO") + CWKLNG.COLONBL + CWKLNG.NOWKT("X=") + dGeoX.ToString(CWKLNG.NOWKT("F8")) + CWKLNG.NOWKT(", ") + CWKLNG.NOWKT("Y=") + dGeoY.ToString(CWKLNG.NOWKT("F8"));
							// The conversion uses the Navigation factors from INI_System, with 0
							// as the default for each.
							JalreRio.WkUtil.WkCPoint ptValralix = JalreRio.WkUtil.WGS84ToValralix(dGeoX, dGeoY, iKoordFaktorX, iKoordFaktorY);
							string strKoordinatenValralix = CWKLNG.NOWKT("VALRALIX") + CWKLNG.COLONBL + CWKLNG.NOWKT("X=") + ptValralix.y.ToString(CWKLNG.NOWKT("F0")) + CWKLNG.NOWKT(", ") + CWKLNG.NOWKT("Y=") + ptValralix.x.ToString(CWKLNG.NOWKT("F0"));
							// The distance is truncated to whole metres, so 152.9 is shown as
							// 152m.
							string strAbstand = CWKLNG.WKT_(16982) + CWKLNG.COLONBL + ((int)dAbstand).ToString() + CWKLNG.NOWKT("m, ") + CWKLNG.WKT_(55521) + CWKLNG.COLONBL + iGeoZone.ToString() + CWKLNG.CRLF + CWKLNG.NOWKT("TX=") + dZoneX.ToString(CWKLNG.NOWKT("F8")) + CWKLNG.NOWKT(", ") + CWKLNG.NOWKT("TY=") + dZoneY.ToString(CWKLNG.NOWKT("F8"));
							string strInfoText2 = CWKLNG.WKT_(92300);
							strMsg = string.Format(CWKLNG.NOWKT("{0}\n\n{1}\n\n{2}\n{3}\n{4}\n{5}\n\n{6}"), strInfoText, strZieladresse, strNeueKoordinaten, strKoordinatenGeo, strKoordinatenValralix, strAbstand, strInfoText2);
							// Yes writes record 300 with the new coordinates and continues. No
							// continues with a record only in mode 4, while mode 3 closes the page
							// with true.
							ShowQuestion(strMsg, delegate
							{
								strInfoText = CWKLNG.WKT_(92301) + CWKLNG.COLON;
								strInfoText2 = CWKLNG.WKT_(92302);
								strMsg = string.Format(CWKLNG.NOWKT("{0}\n\n{1}\n\n{2}\n{3}\n{4}\n\n{5}"), strInfoText, strZieladresse, strNeueKoordinaten, strKoordinatenGeo, strKoordinatenValralix, strInfoText2);
								strMsg = strMsg.Replace(CWKLNG.NOWKT("\n"), CWKLNG.NOWKT("\r\n"));
								PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart300(strMsg);
								OnAnkunftBestaetigen3a();
							}, delegate
							{
								if (strGeofencingVerortung == CWKLNG.NOWKT("4"))
								{
									strInfoText = "Abweichende Kundenkoordinaten";
									strInfoText2 = string.Empty;
									strMsg = string.Format(CWKLNG.NOWKT("{0}\n\n{1}\n\n{2}\n{3}\n{4}\n\n{5}"), strInfoText, strZieladresse, strNeueKoordinaten, strKoordinatenGeo, strKoordinatenValralix, strInfoText2);
									strMsg = strMsg.Replace(CWKLNG.NOWKT("\n"), CWKLNG.NOWKT("\r\n"));
									PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart300(strMsg);
									OnAnkunftBestaetigen3a();
								}
								else
								{
									ReturnToParent(true);
								}
							});
							return;
						}
					}
				}
			}
			// Reached when no geofencing question is pending, including stops inside their zone.
			OnAnkunftBestaetigen3a();
		}

		private void OnAnkunftBestaetigen3a()
		{
			// The status is read before this step changes anything. It decides both the arrival
			// timestamp here and the mode-10 status change below.
			int tourPosStat = TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID);
			if (tourPosStat == TourposStatus.Offen)
			{
				COleDateTime oleTime = COleDateTime.Current();
				CTourBewegungsDaten.Instance.SetKundeAnkunft(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, oleTime);
			}
			// Clears the interruption marker to -1, refreshes the destination address text and
			// persists the cleared value.
			if (CBcSetup.Instance.m_iTourPosUnterbrochen != -1)
			{
				CBcSetup.Instance.m_iTourPosUnterbrochen = -1;
				WkSessionData.Instance.m_PrabordDlg.AktualisiereZielAdresseText();
				CTourBewegungsDaten.Instance.SetAktTourPosUnterbrochen(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_iTourPosUnterbrochen);
			}
			// The fit-for-duty decision must run before the activity is overwritten below, because
			// it is based on the current activity. A pending arrival flag is used only once and
			// then reset.
			if (m_iGasRueckerfassung == 8)
			{
				if (ThreadData.Instance.m_bKundenankunftFFD)
				{
					ThreadData.Instance.m_bKundenankunftFFD = false;
					m_bForceOpenDialogActivityChanged = true;
				}
				else
				{
					m_bForceOpenDialogActivityChanged = CFitForDutyDlg.ForceOpenDialogActivityChanged(ThreadData.Instance.m_nCurActivity);
				}
			}
			// nCurActivity stays the arrival default even when the branch below switches the
			// thread activity. So SETUP_AKTION is written with the arrival default.
			nCurActivity = (ThreadData.Instance.m_nCurActivity = CBcSetup.Instance.m_nAnkunftDefault);
			if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR") && !m_bAuftragVorhanden)
			{
				string text = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID).strKdArt;
				if (!string.IsNullOrEmpty(text))
				{
					text = text.ToUpper();
				}
				// A customer type of P (compared in upper case) switches the thread activity to
				// the reload default and updates the action label on the main dialog.
				if (text == CWKLNG.NOWKT("P"))
				{
					ThreadData.Instance.m_nCurActivity = CBcSetup.Instance.m_nUmladenDefault;
					string aktionBez = TourenUtils.GetAktionBez(CBcSetup.Instance.m_nUmladenDefault);
					((CMDEPage)WkSessionData.Instance.m_PrabordDlg).m_GrafikAdapter.UpdateText(((CMDEPage)WkSessionData.Instance.m_PrabordDlg).GetElement(CWKLNG.NOWKT("IDC_AKTION")), aktionBez);
				}
			}
			WkScheduler<IWkActivityChanged>.Instance.ScheduleData(null);
			ThreadData.Instance.m_bFahrt = false;
			ThreadData.Instance.m_bActivityIsLocked = true;
			string posSQL = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_AKTION = {0}"), nCurActivity);
			CBcSetup.Instance.WriteSetup(posSQL);
			string strKmStandAendern = WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("KmStandAendernBeiTour"), CWKLNG.NOWKT("0"));
			bool bIstLager = TourenUtils.IstLager(CBcSetup.Instance.m_strTourPosID);
			// Kilometre entry is required for setting values 2, 3, 6 and 7, and for 4 only at a
			// depot.
			if (strKmStandAendern == CWKLNG.NOWKT("2") || strKmStandAendern == CWKLNG.NOWKT("3") || strKmStandAendern == CWKLNG.NOWKT("6") || strKmStandAendern == CWKLNG.NOWKT("7") || (bIstLager && strKmStandAendern == CWKLNG.NOWKT("4")))
			{
				int nKMStandModusIn = 0;
				// Because nKMStandModusIn is 0, the flag passed to the page is always false.
				CKilometerBearb.ShowPage(m_GrafikAdapter, this, nKMStandModusIn == 2, TourenUtils.GetKmManuell()).DoModalNotBlocking(delegate (IWkModalDlg s, WkModalDlgResult r)
				{
					// The soft keyboard is hidden before the entered km and toll values are read.
					// Cancel here returns true, unlike the false used by the short unloading path.
					base.m_GrafikAdapter.GetKbdManager().HideSoftKbd();
					dKmStandManuell = ((CKilometerBearb)s).dKmStandManuell;
					dMautManuell = ((CKilometerBearb)s).dMautManuell;
					bool bOk = ((CKilometerBearb)s).bOk;
					if (r.Status == WkModalDlgResult.CANCEL || !bOk)
					{
						s.ReturnToParent(true);
					}
					else
					{
						CTourBewegungsDaten.Instance.SetKilomterstandBeiAnkunftKunde(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, dKmStandManuell);
						OnAnkunftBestaetigen0();
					}
				});
			}
			else if (m_iGasRueckerfassung == 10)
			{
				// Mode 10 status change: Offen becomes Begonnen, Abgebrochen or Unterbrochen
				// becomes WiederAufgenommen, and any other status is left as it is.
				if (tourPosStat == TourposStatus.Offen || tourPosStat == TourposStatus.Abgebrochen || tourPosStat == TourposStatus.Unterbrochen)
				{
					if (tourPosStat == TourposStatus.Offen)
					{
						tourPosStat = TourposStatus.Begonnen;
					}
					else
					{
						tourPosStat = TourposStatus.WiederAufgenommen;
					}
					TourenUtils.UpdateTourPosStat(tourPosStat);
				}
				CKilometerBearb_2.ShowPage(m_GrafikAdapter, this, 1, TourenUtils.GetKmManuell()).DoModalNotBlocking(delegate (IWkModalDlg s, WkModalDlgResult r)
				{
					dKmStandManuell = ((CKilometerBearb_2)s).m_dKmStandManuell;
					bool bOk = ((CKilometerBearb_2)s).bOk;
					if (r.Status == WkModalDlgResult.CANCEL || !bOk)
					{
						s.ReturnToParent(true);
					}
					else
					{
						TourenUtils.SetKmManuell(dKmStandManuell);
						CTourBewegungsDaten.Instance.SetKilomterstandBeiAnkunftKunde(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, dKmStandManuell);
						// Record 120 carries the geofencing answer in bDigitalisieren and the
						// entered odometer value.
						PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "", "", bDigitalisieren, 0, dKmStandManuell, -999, -999);
						OnAnkunftBestaetigen0();
					}
				});
			}
			else
			{
				OnAnkunftBestaetigen0();
			}
		}

		private void OnAnkunftBestaetigen0()
		{
			// In mode 10, position types 6 to 8 end this chain in ZusatzortAnkunft instead of
			// continuing with the notes steps.
			if (m_iGasRueckerfassung == 10)
			{
				int tourposPositionType = TourenUtils.GetTourposPositionType(CBcSetup.Instance.m_strTourPosID);
				if (tourposPositionType == 6 || tourposPositionType == 7 || tourposPositionType == 8)
				{
					ZusatzortAnkunft(tourposPositionType);
				}
				else
				{
					OnAnkunftBestaetigen1();
				}
			}
			else
			{
				OnAnkunftBestaetigen1();
			}
		}

		private void OnAnkunftBestaetigen1()
		{
			// With LadevorgangKurz set to 2, any parking space finding is shown with a null
			// callback. The chain continues right away without waiting for the message.
			if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("LadevorgangKurz"), 0) == 2)
			{
				string text = TourenUtils.PruefeStellplaetze();
				if (!string.IsNullOrEmpty(text))
				{
					ShowMessageBoxHinweis(JalreRio.LNG.DE(CWKLNG.WKT_(21904)), text, JalreRio.LNG.DE(CWKLNG.WKT_(282)), null);
				}
			}
			OnAnkunftBestaetigen1a();
		}

		private void OnAnkunftBestaetigen1a()
		{
			bool bHinweiseVorhanden = false;
			// Notes count as present when either VKST info value is valid, or when the Firma value
			// matches and the stop remark is not empty.
			if (TourenUtils.VKSTInfoWertIsValid(m_strVKSTInfo1) || TourenUtils.VKSTInfoWertIsValid(m_strVKSTInfo2))
			{
				bHinweiseVorhanden = true;
			}
			if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("NORRALIX") && !string.IsNullOrEmpty(m_strTourPosBemerkung))
			{
				bHinweiseVorhanden = true;
			}
			if (bHinweiseVorhanden)
			{
				int iHinweisePruefen = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("TourStartHinweisePruefen"), 0);
				// The notes dialog opens only for settings 1 or 3, and its callback continues with
				// step 2. Otherwise step 2 runs directly.
				if (iHinweisePruefen == 1 || iHinweisePruefen == 3)
				{
					CVKSTInfo.ShowDialog(m_GrafikAdapter, this, m_strVKSTInfo1, m_strVKSTInfo2, m_strTourPosBemerkung, delegate
					{
						OnAnkunftBestaetigen2();
					});
					return;
				}
			}
			OnAnkunftBestaetigen2();
		}

		/// <summary>
		/// Doubles single quotes so a value stays inside a SQL string literal, so ab'c becomes
		/// ab''c. Null stays null, and string.Format then inserts it as an empty string.
		/// </summary>
		private static string EscapeSqlText(string strValue)
		{
			return strValue == null ? null : strValue.Replace("'", "''");
		}
	}
}
