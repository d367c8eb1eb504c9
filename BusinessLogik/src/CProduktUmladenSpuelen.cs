/*
 * Dialog page for moving product between two tanks in the eUmladen or eSpuelen context. The user
 * picks a VON and an IN tank and product through choosers, and enters a manual quantity or lets
 * the lookup fill the measured one. While the lookup is active, a one-second timer updates a
 * countdown on the button and a five-second timer polls telemetry meter data for the current
 * vehicle, summing the mapped quantities recorded since the dialog opened. Every change rebuilds
 * the page through RefreshDialog, which passes all instance state to a new instance and disposes
 * the old one; static fields survive these rebuilds. OnOk validates, writes record 112, updates
 * the loaded sums and reports Ok to the handler given to DoModalNotBlocking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;

using JalreRio;

namespace BusinessLogik
{
	//--------------------------------------------------------------------------------------------------------------------------------------
	#region dlg ProduktUmladenSpuelen
	public class CProduktUmladenSpuelen : PrabordBasePage, Interfaces.IWkModalDlg
	{
		/// <summary>
		/// Static seconds counter, so it keeps counting across page rebuilds. It is shown as
		/// (mm:ss); for example, 75 gives (01:15). It starts at 1 and is reset to 0 only when the
		/// lookup stops or is switched off.
		/// </summary>
		static int m_iTimerCounter_SEK = 1;
		/// <summary>
		/// Static mapping, imported once on the first InitializeData with the lookup active and
		/// then reused by every later instance. OnTimerIXSANIA looks up keys of the form "VON
		/// article number-product code".
		/// </summary>
		static CMapStringToString m_aMapArtikelMIXSANIA = null;
		/// <summary>
		/// Static so an error from one lookup is still present after the page is rebuilt; while it
		/// is non-empty, OnIxsania shows it instead of toggling the lookup.
		/// </summary>
		static String m_strErrorText_IXSANIA = "";

		/// <summary>
		/// Decides the chooser contexts for tanks and products and the context passed to
		/// WriteSatzart112.
		/// </summary>
		private KontextUmladenSpuelen m_eKontext;

		private DB_TANK_DATEN m_aLKW_Lagertank_VON;
		private DB_TANK_DATEN m_aLKW_Lagertank_IN;
		private ARTIKEL_DATA m_aArtikel_VON;
		private ARTIKEL_DATA m_aArtikel_IN;
		/// <summary>
		/// Measured quantity: filled only by the lookup or carried over from a rebuild, because its
		/// edit box is disabled.
		/// </summary>
		private double m_dMenge_A;
		/// <summary>
		/// Manual quantity, read back from IDC_EDIT_MENGE_M by EingabenUebernehmen.
		/// </summary>
		private double m_dMenge_M;
		private Interfaces.IWkCountDownTimer m_Timer_SEK;
		/// <summary>
		/// Set to the current time in ShowDialog and passed unchanged to every rebuilt instance, so
		/// the telemetry window stays anchored to the first opening.
		/// </summary>
		private JalreRio.COleDateTime m_odtDlgOpen;

		/// <summary>
		/// When true, InitializeData reads the timeout and InitializePage starts both timers.
		/// OnIxsania and OnTimerIXSANIA change it, and RefreshDialog hands it to the new instance.
		/// </summary>
		private bool m_bIxsaniaDatenermittlungAktiv;
		private Interfaces.IWkCountDownTimer m_Timer_IXSANIA;
		/// <summary>
		/// Lookup limit in seconds, compared with the static seconds counter.
		/// </summary>
		private Int32 m_iTimeOut_IXSANIA;

		/// <summary>
		/// Stays null until DoModalNotBlocking is called. RefreshDialog copies it to the rebuilt
		/// page, and OnOk or OnCancel calls it.
		/// </summary>
		private Interfaces.IWkModalDlgEventHandler m_ModalEvent;

		public enum KontextUmladenSpuelen { eUmladen, eSpuelen };

		//--------------------------------------------------------------------------------------------------------------------------------------
		public static CProduktUmladenSpuelen ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, KontextUmladenSpuelen eKontext)
		{
			// Starts with empty tanks and products, zero quantities and the lookup off, so no
			// timers run on first open.
			return new CProduktUmladenSpuelen(grafikAdapter, parent, eKontext, new DB_TANK_DATEN(), new DB_TANK_DATEN(), new ARTIKEL_DATA(), new ARTIKEL_DATA(), 0.0, 0.0,COleDateTime.Current(), false);
		}

		//--------------------------------------------------------------------------------------------------------------------------------------
		public CProduktUmladenSpuelen(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, KontextUmladenSpuelen eKontext, 
			DB_TANK_DATEN aLKW_Lagertank_VON, DB_TANK_DATEN aLKW_Lagertank_IN, ARTIKEL_DATA aArtikel_VON, ARTIKEL_DATA aArtikel_IN, 
			double dMenge_A, double dMenge_M, JalreRio.COleDateTime odtDlgOpen, bool bIxsaniaDatenermittlungAktiv)
			: base(730, grafikAdapter, parent, true)
		{
			m_eKontext = eKontext;

			m_aLKW_Lagertank_VON = aLKW_Lagertank_VON;
			m_aLKW_Lagertank_IN = aLKW_Lagertank_IN;
			m_aArtikel_VON = aArtikel_VON;
			m_aArtikel_IN = aArtikel_IN;
			m_dMenge_A = dMenge_A;
			m_dMenge_M = dMenge_M;
			m_odtDlgOpen = odtDlgOpen;

			m_bIxsaniaDatenermittlungAktiv = bIxsaniaDatenermittlungAktiv;

			// The timeout and the mapping must be set before InitializePage starts the timers
			// whose callbacks use them.
			InitializeData();
			InitializePage();
		}
	
		//--------------------------------------------------------------------------------------------------------------------------------------
		public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
		{
			// Only stores the handler; the page was already built by the constructor.
			m_ModalEvent = weiter;
			return this;
		}
	
		//--------------------------------------------------------------------------------------------------------------------------------------
		private void InitializeData()
		{
			if (m_bIxsaniaDatenermittlungAktiv)
			{
				// Falls back to 90 seconds when the INI key is missing.
				m_iTimeOut_IXSANIA = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("TimeoutIxsania"), 90);

				// Because the map is static and not re-imported, an import that adds no entries
				// leaves an empty map, which OnTimerIXSANIA then reports with text 99136.
				if (m_aMapArtikelMIXSANIA == null)
				{
					m_aMapArtikelMIXSANIA = new CMapStringToString();
					ABTANK_DATEN.ImportArtikelMappingIXSANIA(m_aMapArtikelMIXSANIA);
				}
			}
		}

		//--------------------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Choosers for the tank and product to move from and to, the measured quantity
		/// IDC_EDIT_MENGE_A, the manual quantity IDC_EDIT_MENGE_M and the button IDC_BTN_MENGE_M
		/// that switches the measuring on or off; while measuring, the timers poll the meter.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();

			SetTitel(CWKLNG.WKT_(21904));

			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
			SetHeader();

			Interfaces.IWkImage imgFahrzeug = m_GrafikAdapter.GetImage(PrabordIcons.IDI_FAHRZEUG);
			Interfaces.IWkImage imgProdukt = m_GrafikAdapter.GetImage(PrabordIcons.IDI_LADEN);
			Interfaces.WkElementProperties props = EditTextProps(1);

			AddChooser(CWKLNG.NOWKT("IDC_FAHRZEUG_VON"), BelowPreviousElement, props, imgFahrzeug,
				m_aLKW_Lagertank_VON.strTankNr + CWKLNG.BL + m_aLKW_Lagertank_VON.strName, null, new WkEventHandler(OnAuswahlFahrzeug_VON));
			AddChooser(CWKLNG.NOWKT("IDC_PRODUKT_VON"), BelowPreviousElement, props, imgProdukt,
				m_aArtikel_VON.strArtikelNummer + CWKLNG.BL + m_aArtikel_VON.strArtikelName1, null, new WkEventHandler(OnAuswahlProdukt_VON));
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			AddChooser(CWKLNG.NOWKT("IDC_FAHRZEUG_IN"), BelowPreviousElement, props, imgFahrzeug,
				m_aLKW_Lagertank_IN.strTankNr + CWKLNG.BL + m_aLKW_Lagertank_IN.strName, null, new WkEventHandler(OnAuswahlFahrzeug_IN));
			AddChooser(CWKLNG.NOWKT("IDC_PRODUKT_IN"), BelowPreviousElement, props, imgProdukt,
				m_aArtikel_IN.strArtikelNummer + CWKLNG.BL + m_aArtikel_IN.strArtikelName1, null, new WkEventHandler(OnAuswahlProdukt_IN));
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

			Interfaces.WkElementProperties propsMenge = EditTextProps(0.5);
			propsMenge.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));
			// Disabled so only the lookup can fill the measured quantity; the manual box below it
			// is editable.
			propsMenge.SetEnabled(false);
			AddEditBox(CWKLNG.NOWKT("IDC_EDIT_MENGE_A"), BelowPreviousElement, propsMenge, m_dMenge_A.ToString(CWKLNG.NOWKT("F0")), NullWkEventHandler);
			propsMenge = propsMenge.Clone();
			propsMenge.SetEnabled(true);
			AddEditBox(CWKLNG.NOWKT("IDC_EDIT_MENGE_M"), BelowPreviousElement, propsMenge, m_dMenge_M.ToString(CWKLNG.NOWKT("F0")), NullWkEventHandler);
			// Label reflects the static counter at build time, e.g. (00:01) on first open.
			// Pressing the button calls OnIxsania, which toggles the lookup or shows a stored
			// error.
			AddButton(CWKLNG.NOWKT("IDC_BTN_MENGE_M"), LocateRightOfPreviousElement, Size_WrapContent,
				String.Format(CWKLNG.NOWKT("({0:D2}:{1:D2})"), m_iTimerCounter_SEK / 60, m_iTimerCounter_SEK % 60),
				new WkEventHandler(OnIxsania));

			ResumePageLayout(RootElement);

			if (m_bIxsaniaDatenermittlungAktiv)
			{
				// Timers are created only while the lookup is active; RefreshDialog and
				// OnTimerIXSANIA cancel them and null them.
				m_Timer_SEK = MobileMain.GetOsAdapter().CreateTimer(1000, new EventHandler(OnTimerSEK));
				m_Timer_SEK.StartTimer();
				m_Timer_IXSANIA = MobileMain.GetOsAdapter().CreateTimer(5000, new EventHandler(OnTimerIXSANIA));
				m_Timer_IXSANIA.StartTimer();
			}
		}

		/// <summary>
		/// Each tick refreshes the countdown label, increments the counter and restarts itself with
		/// Cancel and StartTimer.
		/// </summary>
		private void OnTimerSEK(Object sender, EventArgs args)
		{
			// A null timer or adapter means the page was torn down, so the callback stops without
			// restarting.
			if (m_Timer_SEK == null || m_GrafikAdapter == null)
			{
				m_Timer_SEK = null;
				return;
			}

			// Past the timeout the label freezes, but the counter keeps rising until
			// OnTimerIXSANIA stops both timers.
			if (m_iTimerCounter_SEK <= m_iTimeOut_IXSANIA)
			{
				String strText = String.Format(CWKLNG.NOWKT("({0:D2}:{1:D2})"), m_iTimerCounter_SEK / 60, m_iTimerCounter_SEK % 60);
				((Interfaces.IWkHasText)GetElement(CWKLNG.NOWKT("IDC_BTN_MENGE_M"))).Text = strText;
			}

			m_iTimerCounter_SEK++;
			m_Timer_SEK.Cancel();
			m_Timer_SEK.StartTimer();
		}

		//--------------------------------------------------------------------------------------------------------------------------------------
		private void OnTimerIXSANIA(Object sender, EventArgs args)
		{
			if (m_Timer_IXSANIA == null || m_GrafikAdapter == null)
			{
				m_Timer_IXSANIA = null;
				return;
			}

			bool bResult = false;

			// Timeout ends the lookup without an error text. With the default of 90, the first
			// poll at a counter of 90 or more stops it.
			if (m_iTimerCounter_SEK >= m_iTimeOut_IXSANIA)
			{
				bResult = true;
			}
			else
			{
				FAHRZEUG_DATEN aFahrzeugDaten = new FAHRZEUG_DATEN();
				// Each failed precondition stores a text in the static error field and ends the
				// lookup. The next button press shows that text instead of toggling.
				if (!TourenUtils.GetFahrzeugDaten(CBcSetup.Instance.m_strFahrzeug, aFahrzeugDaten))
				{
					m_strErrorText_IXSANIA = CWKLNG.WKT_(99134);
					bResult = true;
				}
				else if (String.IsNullOrEmpty(aFahrzeugDaten.strExtFzNum) && String.IsNullOrEmpty(aFahrzeugDaten.strExtFzNum2))
				{
					m_strErrorText_IXSANIA = CWKLNG.WKT_(99135);
					bResult = true;
				}
				else if (m_aMapArtikelMIXSANIA.GetCount() == 0)
				{
					m_strErrorText_IXSANIA = CWKLNG.WKT_(99136);
					bResult = true;
				}
				else
				{
					// Collects meter records for up to two external vehicle numbers into one list.
					List<ABTANK_DATEN> aListeZaehlerdatenFinal = new List<ABTANK_DATEN>();
					try
					{
						IWkWebClient pWebClient = MobileMain.GetOsAdapter().GetWkWebClient();
						if (pWebClient != null)
						{
							// Key store type comes from the INI, default "PKCS12", and is set
							// before any telemetry request.
							pWebClient.PKCStype = WkSessionData.Instance.INI_Kommunikation.GetString(CWKLNG.NOWKT("Auth"), CWKLNG.NOWKT("KeyStore"), CWKLNG.NOWKT("PKCS12"));
						}

						if (!String.IsNullOrEmpty(aFahrzeugDaten.strExtFzNum))
						{
							ABTANK_DATEN.GetTelemetrieZaehlerdaten(pWebClient, aFahrzeugDaten.strExtFzNum, m_odtDlgOpen, aListeZaehlerdatenFinal);
						}
						if (!String.IsNullOrEmpty(aFahrzeugDaten.strExtFzNum2))
						{
							ABTANK_DATEN.GetTelemetrieZaehlerdaten(pWebClient, aFahrzeugDaten.strExtFzNum2, m_odtDlgOpen, aListeZaehlerdatenFinal);
						}
					}
					catch (AbtankDatenException aException)
					{
						m_strErrorText_IXSANIA = aException.Message;
						bResult = true;
					}
					catch (WkException aException)
					{
						String strErrorMsg = aException.ToString();
						// For a timeout the short Message is kept; for other WkException cases the
						// full exception text is stored.
						if (strErrorMsg.IndexOf(CWKLNG.NOWKT("ETIMEDOUT")) > 0)
						{
							m_strErrorText_IXSANIA = aException.Message;
						}
						else
						{
							m_strErrorText_IXSANIA = strErrorMsg;
						}
						bResult = true;
					}
					catch (WebException aException)
					{
						m_strErrorText_IXSANIA = aException.Message;
						bResult = true;
					}
					catch (Exception aException)
					{
						m_strErrorText_IXSANIA = aException.Message;
						bResult = true;
					}

					if (!bResult)
					{
						// Only records that are valid for the opening time and whose end stamp
						// lies after it are counted.
						TimeSpan tsDiff = new TimeSpan(0);
						
						foreach(ABTANK_DATEN aABTANK_DATEN in aListeZaehlerdatenFinal)
						{
							if(aABTANK_DATEN.IsValid(m_odtDlgOpen))
							{
								tsDiff = aABTANK_DATEN.odtTimeZeitStempelEnde.GetDateTime().Subtract(m_odtDlgOpen.GetDateTime());
								if (tsDiff.TotalSeconds > 0)
								{
									// Example: VON article "4711" and product code "12" give key
									// "4711-12". Only records whose key exists in the mapping add
									// their dMenge to the measured quantity.
									String strKey = m_aArtikel_VON.strArtikelNummer + "-" + aABTANK_DATEN.strProduktCode;
									if (m_aMapArtikelMIXSANIA.Lookup(strKey, ref strKey) != 0)
									{
										if (m_dMenge_A == 0)
										{
											m_dMenge_A = aABTANK_DATEN.dMenge;
										}
										else
										{
											m_dMenge_A += aABTANK_DATEN.dMenge;
										}
									}
								}
							}
						}

						// A non-zero sum is shown and ends the lookup; a zero sum keeps polling
						// until the timeout.
						if (m_dMenge_A != 0)
						{
							((Interfaces.IWkHasText)GetElement(CWKLNG.NOWKT("IDC_EDIT_MENGE_A"))).Text = m_dMenge_A.ToString(CWKLNG.NOWKT("F0"));
							bResult = true;
						}
					}
				}
			}

			// Stops both timers, resets the counter and clears the flag. The rebuild then finds
			// null timers and creates a page without them.
			if (bResult)
			{
				m_Timer_SEK.Cancel();
				m_Timer_SEK = null;
				m_iTimerCounter_SEK = 0;

				m_Timer_IXSANIA.Cancel();
				m_Timer_IXSANIA = null;
				m_bIxsaniaDatenermittlungAktiv = false;

				RefreshDialog();
				return;
			}

			// Restarts the timer for the next five-second poll.
			m_Timer_IXSANIA.Cancel();
			m_Timer_IXSANIA.StartTimer();
		}

		//--------------------------------------------------------------------------------------------------------------------------------------
		private void OnIxsania(Object sender, EventArgs e)
		{
			// With no pending error the button toggles the lookup. Switching on clears the
			// measured quantity, switching off resets the counter, and the rebuild starts the
			// timers or leaves them out.
			if (String.IsNullOrEmpty(m_strErrorText_IXSANIA))
			{
				m_bIxsaniaDatenermittlungAktiv = !m_bIxsaniaDatenermittlungAktiv;

				if (m_bIxsaniaDatenermittlungAktiv)
				{
					m_dMenge_A = 0;
					((Interfaces.IWkHasText)GetElement(CWKLNG.NOWKT("IDC_EDIT_MENGE_A"))).Text = m_dMenge_A.ToString(CWKLNG.NOWKT("F0")); ;
				}
				else
				{
					m_iTimerCounter_SEK = 0;
				}

				RefreshDialog();
			}
			else
			{
				// A pending error opens a three-button box. The first button clears the error and
				// rebuilds with the lookup off. The second clears it and restarts the lookup. The
				// third leaves the error in place.
				String strMessage = CWKLNG.WKT_(99137) + CWKLNG.CRLF;
				strMessage += CWKLNG.WKT_(99138) + CWKLNG.CRLF + CWKLNG.CRLF;
				strMessage += m_strErrorText_IXSANIA + CWKLNG.CRLF;
				m_GrafikAdapter.CreateMessageBox().ShowMessageBox2(
					2, CWKLNG.WKT_(21904), strMessage,
					LNG.DE(CWKLNG.WKT_(18025)), 
					(s1, r1) => { m_strErrorText_IXSANIA = ""; RefreshDialog(); return; },
					LNG.DE(CWKLNG.WKT_(75490)), 
					(s2, r2) => { m_strErrorText_IXSANIA = ""; m_bIxsaniaDatenermittlungAktiv = true; RefreshDialog(); return; },
					LNG.DE(CWKLNG.WKT_(19109)), 
					(s3, r3) => { return; });
			}
		}

		//--------------------------------------------------------------------------------------------------------------------------------------
		private void OnAuswahlFahrzeug_VON(Object sender, EventArgs args)
		{
			AuswahlFahrzeug(0);
		}

		//--------------------------------------------------------------------------------------------------------------------------------------
		private void OnAuswahlFahrzeug_IN(Object sender, EventArgs args)
		{
			AuswahlFahrzeug(1);
		}

		//--------------------------------------------------------------------------------------------------------------------------------------
		private void AuswahlFahrzeug(int iVON_IN)
		{
			// Tank chooser context: eUmladen passes 5 for both sides, while eSpuelen passes 6 for
			// VON and 7 for IN.
			int iKontextAuswahlFahrzeug = 0;

			if (m_eKontext == KontextUmladenSpuelen.eUmladen)
			{
				iKontextAuswahlFahrzeug = 5;
			}
			else if (m_eKontext == KontextUmladenSpuelen.eSpuelen)
			{
				if (iVON_IN == 0)
				{
					iKontextAuswahlFahrzeug = 6;
				}
				else if (iVON_IN == 1)
				{
					iKontextAuswahlFahrzeug = 7;
				}
			}

			CAuswahlTank.ShowDialog(m_GrafikAdapter, this, iKontextAuswahlFahrzeug).DoModalNotBlocking(
				(s, r) =>
				{
					// Cancel returns to this page without a refresh. OK reloads the tank data for
					// the chosen number and rebuilds the page.
					if (r.Status == Interfaces.WkModalDlgResult.CANCEL)
					{
						s.ReturnToParent(false);
					}
					else if (r.Status == Interfaces.WkModalDlgResult.OK)
					{
						CAuswahlTank aTo = (CAuswahlTank)s;

						if (iVON_IN == 0)
						{
							m_aLKW_Lagertank_VON = DB_TANK_DATEN.GetTankDaten(aTo.m_strSelectedTankNr, "");
						}
						else if (iVON_IN == 1)
						{
							m_aLKW_Lagertank_IN = DB_TANK_DATEN.GetTankDaten(aTo.m_strSelectedTankNr, "");
						}

						RefreshDialog();
					}
				});
		}

		//--------------------------------------------------------------------------------------------------------------------------------------
		private void OnAuswahlProdukt_VON(Object sender, EventArgs args)
		{
			AuswahlProdukt(true);
		}

		//--------------------------------------------------------------------------------------------------------------------------------------
		private void OnAuswahlProdukt_IN(Object sender, EventArgs args)
		{
			AuswahlProdukt(false);
		}

		//--------------------------------------------------------------------------------------------------------------------------------------
		private void AuswahlProdukt(bool bVON)
		{
			String strDefaultArtikelnummer = "";

			// The IN product can only be chosen after the VON product, whose number becomes the
			// chooser's default.
			if (!bVON)
			{
				if (String.IsNullOrEmpty(m_aArtikel_VON.strArtikelNummer))
				{
					ShowError(LNG.DE(CWKLNG.WKT_(98048)));
					return;
				}

				strDefaultArtikelnummer = m_aArtikel_VON.strArtikelNummer;
			}

			CAuswahlArtikel.KontextArtikelAuswahl iKontextArtikelAuswahl = CAuswahlArtikel.KontextArtikelAuswahl.eBTArtikel;

			if (m_eKontext == KontextUmladenSpuelen.eUmladen)
			{
				iKontextArtikelAuswahl = CAuswahlArtikel.KontextArtikelAuswahl.eBTUmladen;
			}
			else if (m_eKontext == KontextUmladenSpuelen.eSpuelen)
			{
				iKontextArtikelAuswahl = CAuswahlArtikel.KontextArtikelAuswahl.eBTSpuelen;
			}

			CAuswahlArtikel.ShowDialog(m_GrafikAdapter, this, strDefaultArtikelnummer, iKontextArtikelAuswahl).DoModalNotBlocking(
				(s, r) =>
				{
					if (r.Status == Interfaces.WkModalDlgResult.CANCEL)
					{
						s.ReturnToParent(false);
					}
					else if (r.Status == Interfaces.WkModalDlgResult.OK)
					{
						CAuswahlArtikel aAuswahlArtikel = (CAuswahlArtikel)s;

						bool bOK = true;

						// In eSpuelen the two products must differ. A matching choice shows an
						// error and keeps the old product, but the page is still rebuilt.
						if (m_eKontext == KontextUmladenSpuelen.eSpuelen)
						{
							if ((bVON && aAuswahlArtikel.selected_ARTID == m_aArtikel_IN.strArtikelNummer)
										|| (!bVON && aAuswahlArtikel.selected_ARTID == m_aArtikel_VON.strArtikelNummer))
							{
								ShowError(LNG.DE(CWKLNG.WKT_(98047)));
								bOK = false;
							}
						}

						if (bOK)
						{
							if (bVON)
							{
								m_aArtikel_VON = ARTIKEL_DATA.GetArtikelDaten(aAuswahlArtikel.selected_ARTID);
							}
							else
							{
								m_aArtikel_IN = ARTIKEL_DATA.GetArtikelDaten(aAuswahlArtikel.selected_ARTID);
							}
						}

						RefreshDialog();
					}
				});
		}

		//--------------------------------------------------------------------------------------------------------------------------------------
		private void EingabenUebernehmen()
		{
			// Reads both edit boxes back into the fields, so typed values survive a rebuild and
			// are the ones CheckDaten tests.
			m_dMenge_A = WkUtil.ToDouble(((Interfaces.IWkHasText)GetElement(CWKLNG.NOWKT("IDC_EDIT_MENGE_A"))).Text);
			m_dMenge_M = WkUtil.ToDouble(((Interfaces.IWkHasText)GetElement(CWKLNG.NOWKT("IDC_EDIT_MENGE_M"))).Text);
		}

		//--------------------------------------------------------------------------------------------------------------------------------------
		public override void RefreshDialog()
		{
			// Cancels and nulls the timers first, so this instance's callbacks find null timers
			// and stop.
			if (m_Timer_SEK != null)
			{
				m_Timer_SEK.Cancel();
				m_Timer_SEK = null;
			}

			if (m_Timer_IXSANIA != null)
			{
				m_Timer_IXSANIA.Cancel();
				m_Timer_IXSANIA = null;
			}

			EingabenUebernehmen();

			// Rebuilds by constructing a new instance with all current state and the same handler,
			// then disposes this one. The counter, mapping and error text carry over because they
			// are static.
			CProduktUmladenSpuelen aCProduktUmladenSpuelen = new CProduktUmladenSpuelen(((PageBase.CMDEPage)m_Parent).m_GrafikAdapter, m_Parent, m_eKontext, m_aLKW_Lagertank_VON, m_aLKW_Lagertank_IN, m_aArtikel_VON, m_aArtikel_IN, m_dMenge_A, m_dMenge_M, m_odtDlgOpen, m_bIxsaniaDatenermittlungAktiv);
			aCProduktUmladenSpuelen.m_ModalEvent = m_ModalEvent;

			Dispose();
		}

		//---------------------------------------------------------------------------
		bool Interfaces.IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			// Explicit interface member that forwards to the base implementation.
			return base.ReturnToParent(refreshDialog);
		}

		//--------------------------------------------------------------------------------------------------------------------------------------
		private bool CheckDaten()
		{
			EingabenUebernehmen();

			// Requires a strKdArt on both tanks and an article number on both products before any
			// quantity is checked.
			if (String.IsNullOrEmpty(m_aLKW_Lagertank_VON.strKdArt) || String.IsNullOrEmpty(m_aLKW_Lagertank_IN.strKdArt))
			{
				ShowError(LNG.DE(CWKLNG.WKT_(98049)));
				return false;
			}

			if (String.IsNullOrEmpty(m_aArtikel_VON.strArtikelNummer) || String.IsNullOrEmpty(m_aArtikel_IN.strArtikelNummer))
			{
				ShowError(LNG.DE(CWKLNG.WKT_(98050)));
				return false;
			}
			
			// Fails only when both quantities are exactly zero, and moves focus to the manual box.
			if ((m_dMenge_A == 0.0) && (m_dMenge_M == 0.0))
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74981)));
				GetElement(CWKLNG.NOWKT("IDC_EDIT_MENGE_M")).DoFocus(0);
				return false;
			}

			return true;
		}

		//--------------------------------------------------------------------------------------------------------------------------------------
		private void OnOk(Object sender, EventArgs args)
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();

			if (!CheckDaten())
			{
				return;
			}

			// A positive measured quantity wins over the manual one. For example, A=0 and M=500
			// give 500, while A=480 and M=500 give 480.
			double dMenge = m_dMenge_M;
			if (m_dMenge_A > 0)
				dMenge = m_dMenge_A;

			// Context for record 112: 1 for eSpuelen, 2 for eUmladen.
			int iKontextSATZART112 = -1;

			if (m_eKontext == KontextUmladenSpuelen.eSpuelen)
			{
				iKontextSATZART112 = 1;
			}
			else if (m_eKontext == KontextUmladenSpuelen.eUmladen)
			{
				iKontextSATZART112 = 2;
			}

			int retVal = PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart112(
				m_aArtikel_VON.strArtikelNummer, dMenge, 0.0, "", "", COleDateTime.Current(), new COleDateTime(), iKontextSATZART112,
				m_aArtikel_IN.strArtikelNummer, m_aLKW_Lagertank_VON.strKdNr, m_aLKW_Lagertank_VON.strKdArt, m_aLKW_Lagertank_IN.strKdNr, m_aLKW_Lagertank_IN.strKdArt, "");

			//Ladeschein-Menge erhöhen:
			if (CBcSetup.Instance.m_strFahrzeug.StartsWith(m_aLKW_Lagertank_VON.strKdNr))
			{
				// Books the quantity against the VON product with the flag false when the vehicle
				// ID starts with the VON tank's customer number.
				BrennTreibstoffeLademenge.UpdateMengeGeladenEntladen_SUM(CBcSetup.Instance.m_strTourID, m_aArtikel_VON.strArtikelNummer, dMenge, false);
			}
			// Books the quantity against the IN product with the flag true. Both bookings apply
			// when both tanks match the vehicle.
			if (CBcSetup.Instance.m_strFahrzeug.StartsWith(m_aLKW_Lagertank_IN.strKdNr))
			{
				BrennTreibstoffeLademenge.UpdateMengeGeladenEntladen_SUM(CBcSetup.Instance.m_strTourID, m_aArtikel_IN.strArtikelNummer, dMenge, true);
			}
			
			// Without a handler, shows error text 74182 with the type name and returns to the
			// parent. In every case the page is disposed afterwards.
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, Interfaces.WkModalDlgResult.Ok);
			}

			Dispose();
		}

		//--------------------------------------------------------------------------------------------------------------------------------------
		public override void OnCancel(Object sender, EventArgs args)
		{
			// Same handler rule as OnOk, but reports Cancel and writes nothing.
			if (m_ModalEvent == null)
			{
				this.ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, Interfaces.WkModalDlgResult.Cancel);
			}

			Dispose();
		}
	}
	#endregion dlg ProduktUmladenSpuelen
}
