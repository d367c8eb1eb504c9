/*
 * Supplies the tour page's load handlers, two value converters that turn tour-position status
 * codes or image names into HTML img tags, icon names or images, and the warehouse flow for the
 * pre-loader and unloader roles. The warehouse methods chain non-blocking dialogs through
 * callbacks. Entlader_Checkliste leads to Entlader_Lager, and Vorlader_Lager leads to
 * Vorlader_Lager_Aufgaben. Both paths end in VorladerEntlader_Abschliessen, which in turn ends in
 * VorladerEntlader_Beenden. They share state through CBcSetup.Instance (tour, tour position,
 * driver, role) and read switches from INI_Ablauf. Each step continues only inside a dialog
 * callback, so branches return right after opening a dialog to keep the following step from also
 * running directly.
 */
using BusinessLogik;
using Interfaces;
using System;
using JalreRio;

using static BusinessLogik.PrabordBasePage;

namespace BusinessLogik
{
	public partial class PrabordDlg : PrabordBasePage, Interfaces.IHasFktForUIThread
	{
		private static bool m_showGSMBars = false;
		private static int m_Ignition = -1;
		private static bool m_NO_CONN = true;
		private static bool m_bInitial = true;
		/// <summary>
		/// Starts true and is cleared only by loadingFinished.
		/// </summary>
		static bool initial = true;
		private void loadingFinished(object s, EventArgs r)
		{
			// The flag is cleared before the listener call, so that call already sees initial as
			// false.
			initial = false;
			AutomotiveGenSensorListener(null);
		}

		private void pageWasLoaded(object s, EventArgs r)
		{
			LoadLNGandRefreshPage();
		}


		// wird benutzt, falls das  HTML-Template gebraucht wird
		public class TO_STATUS_ToImageConverter : IWkTypeConverter
		{
			/// <summary>
			/// Used for resource paths in ConvertToString and for image lookup in Convert.
			/// </summary>
			IWkGrafik grafikAdapter;

			/// <summary>
			/// Row position of the tour position treated as current. It is overwritten by every row
			/// with status eNEXTTOURPOS, eEND_TP_ERLEDIGT or eEND_UNERLEDIGT, and set by
			/// eNACHERFASSEN only while still 0. If rows 3 and 4 are eNACHERFASSEN, it stays 3. A
			/// later eNEXTTOURPOS at row 5 makes it 5. The value is never reset, so it carries over
			/// between conversions on the same instance.
			/// </summary>
			public int posActTourPosition { get; private set; }

			public TO_STATUS_ToImageConverter(IWkGrafik ga)
			{
				grafikAdapter = ga;
			}

			public string ConvertToString(int pos, Type type, string source)
			{ // WebView
				// Under XForm the paths come from the graphics adapter's WebView resources,
				// otherwise from the PrabordIcons names. Under XForm, resLADEMITTEL and
				// resTPBEARBEITET resolve to the same done image.
				string resToNextTP = JalreRio.WkEnvironment.Instance.IsXForm ? grafikAdapter.WkResources.TourNextImagePathWV : PrabordIcons.IDI_TOUREN_NEU;
				string resLADEMITTEL = JalreRio.WkEnvironment.Instance.IsXForm ? grafikAdapter.WkResources.TourDoneImagePathWV : PrabordIcons.IDI_LADEMITTEL;
				string resTPBEARBEITET = JalreRio.WkEnvironment.Instance.IsXForm ? grafikAdapter.WkResources.TourDoneImagePathWV : PrabordIcons.IDI_TOURPOS_BEARBEITET;
				string resToPending = JalreRio.WkEnvironment.Instance.IsXForm ? grafikAdapter.WkResources.TourUpcomingImagePathWV : PrabordIcons.IDI_TOURPOS_PAUSIERT;
				
				int size = WkEnvironment.Instance.PreferredIconSizeWebView;

				// Tourfortschritt als Int
				int tourstatus = WkUtil.ToInt(source);

				switch (tourstatus)
				{
					case (int)TourenElem.eNEXTTOURPOS:
						{
							posActTourPosition = pos;
							return $"<img src='file://{WkEnvironment.Instance.GetResidentWritableAppHome()}" +
										"/Drawable/" + resToNextTP + $"' width='{size}' height='{size}' />";
						}

					case (int)TourenElem.eNACHERFASSEN:
						{
							// A row marked for late entry becomes the current position only if no
							// earlier row already claimed it.
							if (posActTourPosition == 0)
								posActTourPosition = pos;
							// The skipped icon is looked up through the adapter's GetResource in
							// both modes, unlike the other cases.
							return $"<img src='file://{WkEnvironment.Instance.GetResidentWritableAppHome()}" +
								"/Drawable/" + grafikAdapter.WkResources.GetResource(PrabordIcons.IDI_KO_SKIPPED_WV) + $"' width='{size}' height='{size}' />";
						}
					case (int)TourenElem.eLADEMITTEL:
						// The load-carrier image appears only on row 0 and only when late entry of
						// load carriers is possible. Every other eLADEMITTEL row shows the done
						// image.
						if (pos == 0 && TourenUtils.LademittelNacherfassungMoeglich()) {
							return $"<img src='file://{WkEnvironment.Instance.GetResidentWritableAppHome()}" +
									"/Drawable/" + resLADEMITTEL + $"' width='{size}' height='{size}' />";
						} else {
							return $"<img src='file://{WkEnvironment.Instance.GetResidentWritableAppHome()}" +
									"/Drawable/" + resTPBEARBEITET + $"' width='{size}' height='{size}' />";
						}
					case (int)TourenElem.eEND_TP_ERLEDIGT:
						posActTourPosition = pos;
						return $"<img src='file://{WkEnvironment.Instance.GetResidentWritableAppHome()}" +
										"/Drawable/" + resToNextTP + $"' width='{size}' height='{size}' />";
					case (int)TourenElem.eTP_BEARBEITET_UNERLEDIGT:
						return $"<img src='file://{WkEnvironment.Instance.GetResidentWritableAppHome()}" +
										"/Drawable/" + resToPending + $"' width='{size}' height='{size}' />";

					case (int)TourenElem.eEND_UNERLEDIGT:
						{
							posActTourPosition = pos;
							return $"<img src='file://{WkEnvironment.Instance.GetResidentWritableAppHome()}" +
										"/Drawable/" + resToNextTP + $"' width='{size}' height='{size}' />";
						}

					default:
						// Unknown statuses give a non-breaking space, so the cell is not empty.
						return "&nbsp;";
				}
			}

			/// <summary>
			/// Same status mapping, but it returns bare PrabordIcons names instead of HTML.
			/// eNACHERFASSEN maps to IDI_TOURPOS_STORNIERT here, and unknown codes map to
			/// IDI_TOURPOS_OFFEN rather than a blank.
			/// </summary>
			public string ConvertToString_Icon(int pos, Type type, string source)
			{ // WebView
			  // Tourfortschritt als Int
				int tourstatus = WkUtil.ToInt(source);

				switch (tourstatus)
				{
					case (int)TourenElem.eNEXTTOURPOS:
						{
							posActTourPosition = pos;
							return PrabordIcons.IDI_TOUREN_NEU;
						}

					case (int)TourenElem.eNACHERFASSEN:
						if (posActTourPosition == 0)
							posActTourPosition = pos;
						return PrabordIcons.IDI_TOURPOS_STORNIERT;
					case (int)TourenElem.eLADEMITTEL:
						return PrabordIcons.IDI_TOURPOS_BEARBEITET;
					case (int)TourenElem.eEND_TP_ERLEDIGT:
						posActTourPosition = pos;
						return PrabordIcons.IDI_TOUREN_NEU;
					case (int)TourenElem.eTP_BEARBEITET_UNERLEDIGT:
						return PrabordIcons.IDI_TOURPOS_PAUSIERT;

					case (int)TourenElem.eEND_UNERLEDIGT:
						{
							posActTourPosition = pos;
							return PrabordIcons.IDI_TOUREN_NEU;
						}

					default:
						return PrabordIcons.IDI_TOURPOS_OFFEN;
				}
			} 

			/// <summary>
			/// Image-object variant of the mapping, using the same posActTourPosition updates. Here
			/// eNACHERFASSEN resolves to IDI_KO.
			/// </summary>
			public object Convert(int pos, Type type, string source)
			{
				// Tourfortschritt als Int
				int tourstatus = WkUtil.ToInt(source);
				switch (tourstatus)
				{
					case (int)TourenElem.eNEXTTOURPOS:
						{
							posActTourPosition = pos;
							return grafikAdapter.GetImage(PrabordIcons.IDI_TOUREN_NEU);
						}

					case (int)TourenElem.eNACHERFASSEN:
						if (posActTourPosition == 0)
							posActTourPosition = pos;
						return grafikAdapter.GetImage(PrabordIcons.IDI_KO);
					case (int)TourenElem.eLADEMITTEL:
						return grafikAdapter.GetImage(PrabordIcons.IDI_TOURPOS_BEARBEITET);
					case (int)TourenElem.eEND_TP_ERLEDIGT:
						posActTourPosition = pos;
						return grafikAdapter.GetImage(PrabordIcons.IDI_TOUREN_NEU);
					case (int)TourenElem.eTP_BEARBEITET_UNERLEDIGT:
						return grafikAdapter.GetImage(PrabordIcons.IDI_TOURPOS_PAUSIERT);

					case (int)TourenElem.eEND_UNERLEDIGT:
						{
							posActTourPosition = pos;
							return grafikAdapter.GetImage(PrabordIcons.IDI_TOUREN_NEU);
						}

					default:
						return grafikAdapter.GetImage(PrabordIcons.IDI_TOURPOS_OFFEN);
				}
			}

		}

		public class DefaultImageConverter : IWkTypeConverter
		{
			IWkGrafik grafikAdapter;

			public DefaultImageConverter(IWkGrafik ga)
			{
				grafikAdapter = ga;
			}

			/// <summary>
			/// pos and type are ignored. The file name in imgName is placed unchanged into the
			/// Drawable path of the img tag.
			/// </summary>
			public string ConvertToString(int pos, Type type, string imgName)
			{ // WebView
				int size = WkEnvironment.Instance.PreferredIconSizeWebView;
				return $"<img src='file://{WkEnvironment.Instance.GetResidentWritableAppHome()}" +
					"/Drawable/" + imgName + $"' width='{size}' height='{size}' />";
			}

			public object Convert(int pos, Type type, string source)
			{ // WinForm
				// The source is passed through CWKLNG.NOWKT before the image lookup, unlike the
				// WebView variant.
				return grafikAdapter.GetImage(CWKLNG.NOWKT(source));
			}
		}

		/// <summary>
		/// Doubles every single quote, so the value can sit inside a quoted SQL literal: O'Neil
		/// becomes O''Neil. A null value returns null.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value?.Replace("'", "''");
		}

		#region new Entlader and Voradler

		public void Entlader_Checkliste(IWkGrafik GrafikAdapter, PageBase.CMDEPage parent)
		{
			// When the unloader checklist is not required, the flow goes straight to
			// Entlader_Lager.
			if (CCheckListe.ShowCheckListe(CCheckListe.CHECKLISTE_ENTLADER))
			{
				CCheckListe.ShowDialog(GrafikAdapter, parent,
					CCheckListe.CHECKLISTE_ENTLADER, "", true
					).DoModalNotBlocking((s, r) =>
					{
						// Results other than OK and CANCEL end the callback without any further
						// step.
						if (r.Status == WkModalDlgResult.OK)
						{
							Entlader_Lager(GrafikAdapter, parent);
						}
						// Abbruch Story 4272: A-AI-20-R Abbruch der Begrüssung
						if (r.Status == WkModalDlgResult.CANCEL)
						{
							CBcSetup.Instance.m_strFahrer = ""; // damit Tourreport nicht geladen wird
							// CANCEL clears the driver in memory and leaves to the parent page. It
							// does not run the warehouse step or close the tour.
							parent.ReturnToParent(true);
						}
					});
			}
			else
			{
				Entlader_Lager(GrafikAdapter, parent);
			}
		}

		public void Vorlader_Lager(IWkGrafik GrafikAdapter, PageBase.CMDEPage parent)
		{
			// With no current tour position, the next one is taken, so the first position becomes
			// current.
			if (string.IsNullOrEmpty(CBcSetup.Instance.m_strTourPosID))
			{
				// first TP is LM
				CBcSetup.Instance.m_strTourPosID = TourenUtils.GetNextTourpos(CBcSetup.Instance.m_strTourPosID);
			}

			// The warehouse-module detour happens only on Android, only when the current position
			// is not the target warehouse, and only when the Lagerfunktionen setting is above 0.
			if (MobileMain.GetOsAdapter().GetDeviceOS().PlatformName == IDeviceOS.Android && !TourenUtils.IstZielLager(CBcSetup.Instance.m_strTourPosID)
				&& WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"),CWKLNG.NOWKT("Lagerfunktionen"),0) > 0)
			{
				TourenUtils.GetKundenNummerUndArt(CBcSetup.Instance.m_strTourPosID, out string Knr, out string KArt);
				// Wrapping both sides in commas makes only whole list entries match. Knr 9000
				// finds ,9000, but 900 would look for ,900, and fail, and an empty Knr looks for
				// ,, and fails.
				if (",9000,6000,7100,0010,".Contains("," + Knr + ","))
				{
					WkEnvironment.Instance.Logger.log("GenerateChooser_ANKUNFT_BESTAETIGEN LL");
					string strNlsgID = CAktionenZiel.ConvertToNlsgID(Knr);

					{
						// Fallback tour name if the query does not replace it.
						string name = "-----";
						using (CDbCursorSql crsr = new CDbCursorSql())
						{
							string sql = string.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOUR_BEZEICHNUNG, TOUR_TOURBEGIN_PLAN, TOUR_TOURENDE_PLAN, TOUR_FAHRER_NR, TOUR_BEIFAHRER_NR, TOUR_STATUS, TOUR_KZ_REIHENFOLGE, TOUR_KZ_EINGABE_KM_STAND" +
									", TOUR_BEMERKUNG, TOUR_TOURBEGIN, TOUR_TOURENDE, TOUR_SOLL_KM" +
									CWKLNG.NOWKT(", TOUR_FAZ_NUMMER,TOUR_TRAILER_NUMMER") + CWKLNG.NOWKT(" FROM Tourkopf WHERE TOUR_ID='{0}'")),
									EscapeSql(CBcSetup.Instance.m_strTourID));
							crsr.Open(sql);
							name = crsr.GetString("TOUR_BEZEICHNUNG");
						}

						// The dialog is opened with m_GrafikAdapter and this page, while the
						// follow-up step receives the passed adapter and parent.
						CLagerModul.ShowDialog(m_GrafikAdapter, this, CBcSetup.Instance.m_strTourID,
							name, strNlsgID, false).DoModalNotBlocking((s1, r1) =>
							{
								Vorlader_Lager_Aufgaben(GrafikAdapter, parent);
							});
						// Returning here keeps Vorlader_Lager_Aufgaben from running now as well as
						// from the dialog callback.
						return;
					}

				}
			}

			Vorlader_Lager_Aufgaben(GrafikAdapter, parent);
		}

		/// <summary>
		/// Shows the task dialog for the current tour position and decides, on close, whether
		/// loading moves on to the next position or the session is closed.
		/// </summary>
		public void Vorlader_Lager_Aufgaben(IWkGrafik GrafikAdapter, PageBase.CMDEPage parent)
		{
			CAufgaben.ShowDialog_DoModalNotBlocking(GrafikAdapter, parent,
				false, false, CBcSetup.Instance.m_strTourPosID,
				"", "", (s, r) =>
				{ // Landet eine neue Tour waehrend der Beladung im Prabord2 (evtl im Entladefall ein), 
				  // wird zwar die Tour fachlich annulliert, aber noch nicht alle zugehoerigen Tourpositionen von der Oberflaeche geloescht
				  // deshalb muss hier die Rolle noch geprueft werden
					if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("Reihenvorladung"),0) == 1)
					{
						// With Reihenvorladung set to 1, the next position is offered only if it
						// carries nothing but loading orders.
						string nexttp = TourenUtils.GetNextTourpos(CBcSetup.Instance.m_strTourPosID);
						if (TourenUtils.TourPositionHatNurLadeauftraege(nexttp))
						{
							DB_KUNDEN_DATEN KD = TourenUtils.GetKundenDaten(CBcSetup.Instance.m_strTourID, nexttp);

							// The address block is Name1, Street, Country-PostalCode City, each on
							// its own line, followed by a blank line before the question.
							string kundentext = $"{KD.strName1}\n{KD.strStrasse}\n{KD.strLand}-{KD.strPLZ} {KD.strOrt}\n\n";
							ShowQuestion(LNG.DE("Es gibt noch weitere Tourpositionen zur Beladung") + CWKLNG.COLONBL + CWKLNG.CR + kundentext + LNG.DE("Wollen Sie die Beladung fortsetzen?"),

								(s1, r1) =>
								{
									// Choosing to continue makes the next position current and
									// clears both load-carrier buffers. It then re-enters
									// Vorlader_Lager, so loading repeats position by position
									// until the user stops or no loading-only position follows.
									CBcSetup.Instance.m_strTourPosID = nexttp;
									CLademittel.Clear();
									CLademittel_2.Clear();
									Vorlader_Lager(GrafikAdapter, parent);
								},
								// Abbruch
								(s2, r2) =>
								{
									VorladerEntlader_Abschliessen();
									if (parent != null)
									{
										ReturnToThisPage(parent, true);
									}
									else
									{
										ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
									}
								});
							// Returning keeps the close-and-return code below from running while
							// the question is still open.
							return;
						}
						else
						{
							VorladerEntlader_Abschliessen();
						}
					}
					else
					{
						VorladerEntlader_Abschliessen();
					}
					// With no parent, control returns to the session's main Prabord page.
					if (parent != null)
					{
						ReturnToThisPage(parent, true);
					}
					else
					{
						ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
					}
				});
		}


		/// <summary>
		/// For three configured firms, unloading goes through the tour position info dialog and a
		/// booking step. Every other firm gets the plain task dialog.
		/// </summary>
		public void Entlader_Lager(IWkGrafik GrafikAdapter, PageBase.CMDEPage parent)
		{
			// INI_Ablauf is read once per comparison, with VALRALIX as the default when Firma is
			// missing.
			if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "LANRIRIO" ||
				WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "DALMEDOR" ||
				WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "CALMEVIA")
			// im Entladelager vollständige Übergabe not prabordable
			{
				CTourPosInfo.ShowDialog(m_GrafikAdapter, this, CBcSetup.Instance.m_strTourPosID).DoModalNotBlocking((s, r) =>
					{
						// aktualisiere VE_ENTLADEN_STATUS damit Prabord2 zu jeden Zeitpunkt den Stand kennt.
						string sql = PrabordDB.CWKLNG.NOWKT("UPDATE Versandeinheit SET VE_ENTLADEN_STATUS=100 WHERE VE_ID_TOURPOS_ENTLADEN = '") + EscapeSql(CBcSetup.Instance.m_strTourPosID) + "'";
						using (CDbCursorSql crsr = new CDbCursorSql())
						{
							crsr.SQLExecute(sql);
						}
						// Shipping units unloaded at this position are first marked with status
						// 100, and then all load states are sent.
						TourenUtils.SendeAlleLadestati_Entladen(null);

						// This stays 0 and is passed unchanged to every WriteSatzart125 call.
						int iLmBuchungen = 0;
						// Each distinct load-carrier id in the movement table is checked against
						// this tour position.
						sql = CWKLNG.NOWKT("SELECT DISTINCT LMB_LM_ID FROM Lademittelbewegungen");

						CDbCursorSql cursor = new CDbCursorSql();
						try
						{
							cursor.Open(sql);
							// Without any load-carrier movements the loop is skipped; the tour is
							// still closed and the page left below.
							if (cursor.MoveFirst()) // mit Lademittel-Bewegungen
							do
							{
								int iLmId = cursor.GetInt("LMB_LM_ID");

								sql = PrabordDB.CWKLNG.NOWKT("SELECT LM_ORGNR, LMB_ANZ_ENTLADEN AS ANZAHL, LM_BEZEICHNUNG ");
								sql += string.Format(PrabordDB.CWKLNG.NOWKT(" FROM Lademittelbewegungen, Lademittel WHERE LMB_LM_ID = LM_ID AND LMB_TOURPOS_ID = '{0}' AND LMB_LM_ID={1}"),
									EscapeSql(CBcSetup.Instance.m_strTourPosID), iLmId);
								using (CDbCursorSql tmpCsr = new CDbCursorSql())
								{
									tmpCsr.Open(sql);

									if (tmpCsr.MoveFirst())
									{
										tmpCsr.GetInt(PrabordDB.CWKLNG.NOWKT("LM_ORGNR"));
										int anzahl = tmpCsr.GetInt(PrabordDB.CWKLNG.NOWKT("ANZAHL"));
										tmpCsr.GetString(PrabordDB.CWKLNG.NOWKT("LM_BEZEICHNUNG"));
										// A Satzart125 record is written only for carriers with a
										// positive unloaded count at this position. Zero or
										// negative counts write nothing.
										if (anzahl > 0)
										{
											PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart125(CBcSetup.Instance.m_strTourPosID, iLmId, 0, anzahl, iLmBuchungen);
										}
									}
								}
							}
							while (cursor.MoveNext());
						}
						finally
						{
							// The finally block disposes the cursor even when a query throws,
							// because this cursor is not in a using block.
							if (cursor != null)
							{
								cursor.Dispose();
							}
						}

						VorladerEntlader_Abschliessen();
						ReturnToThisPage(parent, true);
					}
				);
			}
			else
			{
				CAufgaben.ShowDialog_DoModalNotBlocking(GrafikAdapter, parent,
					false, false, CBcSetup.Instance.m_strTourPosID, "", "", (s, r) =>
					{
						// With a null parent, closing the task dialog neither closes the tour nor
						// leaves the page.
						if (parent != null)
						{
							VorladerEntlader_Abschliessen();
							ReturnToThisPage(parent, true);
						}
					});
			}
		}

		/// <summary>
		/// Closes the tour for the current role and optionally signs the driver off before
		/// resetting all session data.
		/// </summary>
		public void VorladerEntlader_Abschliessen()
		{
			if (!string.IsNullOrEmpty(CBcSetup.Instance.m_strTourID))
			{
				// Only the pre-loader and unloader roles set an end status. Any other role still
				// writes Satzart110 for the tour.
				if (CBcSetup.Instance.m_iRolle == (int)RollenTyp.RT_VORLADER)
					TourenUtils.UpdateTourStat(TourStatus.eVORLADER_ENDE, CBcSetup.Instance.m_strTourID);
				else if (CBcSetup.Instance.m_iRolle == (int)RollenTyp.RT_ENTLADER)
					TourenUtils.UpdateTourStat(TourStatus.eENTLADER_ENDE, CBcSetup.Instance.m_strTourID);

				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart110(CBcSetup.Instance.m_strTourID, 0, 0, 0, "", 0, 0);
			}
			// The sign-off question appears for firm SOLVONOR or when FahrerAnAbmeldungInfomessage
			// is exactly 2. Otherwise automatic sign-off and cleanup run with no question.
			if (WkSessionData.Instance.INI_Ablauf.GetString("Allgemein", "Firma", "VALRALIX") == "SOLVONOR" ||
				WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FahrerAnAbmeldungInfomessage"), 0) == 2)
			{
				ShowQuestion(LNG.DE(CWKLNG.WKT_(72995)),
					(s, r) =>
					{
						// A setting of 1 or more shows the sign-off time to the driver; the
						// question itself needs firm SOLVONOR or a setting of exactly 2.
						if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Fahreranmeldung"), CWKLNG.NOWKT("FahrerAnAbmeldungInfomessage"), 0) >= 1)
						{
							string sMsg = CWKLNG.WKT_(85276) + CWKLNG.COLONBL + JalreRio.COleDateTime.Current().ToString(CWKLNG.NOWKT("HH:mm")) + CWKLNG.BL + CWKLNG.WKT_(25385);    // ist am   abgemeldet worden.
							ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(73824)), sMsg, LNG.DE(CWKLNG.WKT_(37551)), null);
						}

						int nActivity = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("AKTION_FAHRER_ABMELDUNG"), 0);
						// The vehicle is first set to the configured sign-off activity and
						// reported with Satzart211. After a 1.1-second pause, it is set back to
						// the default activity and reported again.
						WkSessionData.Instance.Set_VEHICLE_STATE(nActivity);
						PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);
						JalreRio.WkUtil.Sleep(1100);
						ThreadData.Instance.m_nCurActivity = CBcSetup.Instance.m_nStillDefault;
						// und nach der Abmeldung auf default setzen 
						WkSessionData.Instance.Set_VEHICLE_STATE(CBcSetup.Instance.m_nStillDefault);
						PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart211(0, 0);

						TourenUtils.FahrerAbmeldenAutomatikTourAbschluss();
						VorladerEntlader_Beenden();
					},
					(s1, r2) =>
					{
						// Declining skips the sign-off messages and the automatic tour close, and
						// only resets the session data.
						VorladerEntlader_Beenden();
					});
			}
			else
			{
				TourenUtils.FahrerAbmeldenAutomatikTourAbschluss();
				VorladerEntlader_Beenden();
			}
		}


		/// <summary>
		/// Clears the tour and driver so both can be used for a new tour and login. Deletions run
		/// first, while m_strTourID still holds the tour.
		/// </summary>
		public void VorladerEntlader_Beenden()
		{
			WkEnvironment.Instance.Logger.log("PrabordMain: VorladerEntlader_Beenden");
			// reset data in tour and driver table to release tour and driver for new tour and login
			TourenUtils.TruckTrailerEntfernen();
			TourenUtils.DeleteBewegungsDaten(CBcSetup.Instance.m_strTourID);
			TourenUtils.DeleteTour(CBcSetup.Instance.m_strTourID);
			TourenUtils.DeleteAlteTourenUndSchreibeSetup();
			CBcSetup.Instance.m_strFahrer = "";
			CBcSetup.Instance.m_iRolle = -1;
			// With the driver cleared, this writes SETUP_FAHRER_NR = '' to the setup, and the next
			// write stores SETUP_ROLLE = -1.
			string sql = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_FAHRER_NR = '{0}'"), CBcSetup.Instance.m_strFahrer);
			CBcSetup.Instance.WriteSetup(sql);
			sql = string.Format(PrabordDB.CWKLNG.NOWKT("SETUP_ROLLE = {0}"), CBcSetup.Instance.m_iRolle);
			CBcSetup.Instance.WriteSetup(sql);
			CBcSetup.Instance.m_iTourStatus = 0;
			// bei App im Vorgang bleiben ohne Update
			PrabordDB.Instance.m_Nachrichtenverarbeitung.AktualisiereZieladresseNurText();
		}

		#endregion new Entlader and Voradler
	}
}
