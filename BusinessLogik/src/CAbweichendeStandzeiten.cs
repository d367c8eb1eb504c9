/*
 * Decides whether a standstill-deviation dialog is shown and then runs it. ShowDialogAllowed
 * checks the configured mode and compares elapsed and planned standstill. ShowDialog builds the
 * page, and the caller must then pass a result callback to DoModalNotBlocking. The page holds a
 * list of additional activities that child CZusatztaetigkeiten dialogs edit or extend, and it is
 * rebuilt around that same list after an edit. On OK each activity, plus any positive remaining
 * break under the default break ID, is written as a Satzart216 record before the callback receives
 * Ok.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Timers;
using System.Text;
using System.Xml.Xsl;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using JalreRio;
using WkBase;
using Interfaces;

namespace BusinessLogik
{
	public class CAbweichendeStandzeiten: PrabordBasePage, Interfaces.IWkModalDlg
	{
		/// <summary>
		/// The out values stay 0 unless the elapsed-time branch is reached, so modes "0", "2" and
		/// "3" always hand back zeros.
		/// </summary>
		public static bool ShowDialogAllowed(COleDateTime odtStandzeitBeginn, out int iStandzeitSoll, out int iStandzeitIst)
		{
			iStandzeitSoll = 0;
			iStandzeitIst = 0;

			// A missing key falls back to "0", which disables the dialog entirely.
			string strStandzeitAbweichung = WkSessionData.Instance.INI_Ablauf.GetString(
				"Fahr-und Standzeiteneinstellungen",
				"StandzeitAbweichung", "0");

			// nicht aktiv
			if (strStandzeitAbweichung == "0")
				return false;

			// bei Ladevorgang "Immer" kein PopUp
			string strLadevorgangKurz = WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos ("Tour-/Tourpositionsmerkmale",
				"LadevorgangKurz", 2, 0, "0");

			// Einstellung: 	2: "Abweichungsdialog bei Start- und Zielpositionen mit Standzeiten"
			//					3: nicht auf Start oder Ziellager
			if ((strStandzeitAbweichung == "2") || (strStandzeitAbweichung == "3"))
			{
				// Start and destination warehouses are skipped only when the LadevorgangKurz
				// position value is anything but "0". Otherwise modes "2" and "3" show the dialog
				// on every position.
				if (strLadevorgangKurz != "0") // Ladevorgang ist immer
				{
					if (TourenUtils.IstStartLager (CBcSetup.Instance.m_strTourPosID))
					{
						return false; // auf Startlager kein PopUp
					}
					if (TourenUtils.IstZielLager(CBcSetup.Instance.m_strTourPosID))
					{
						return false; // auf Ziellager kein PopUp
					}
				}
			}

			// "Abweichungsdialog bei Start- und Zielpositionen mit Standzeiten"
			if ((strStandzeitAbweichung == "2") || (strStandzeitAbweichung == "3"))
				return true; // bei dieser Option früh zurück

			// m_dt counts days, so the difference is scaled by 24*60 to get minutes. For example,
			// 0.05 days becomes 72 minutes; the int cast truncates any fraction.
			double odtAktuell = COleDateTime.Current().m_dt;

			// Standzeit tatsächlich
			double daySpan = odtAktuell - odtStandzeitBeginn.m_dt;
			double fMinutes = daySpan * 24.0 * 60.0;

			iStandzeitIst = (int)fMinutes;

			// A planned value of 0 or less skips the threshold test below, so no dialog is shown.
			iStandzeitSoll = TourenUtils.GetSollStandzeit();

			// es wurde eine Standzeit angezeigt und die Standzeit wurde vom Soll abgewichen
			if ((iStandzeitSoll > 0) && ( iStandzeitIst > iStandzeitSoll))
			{
				string strStandzeitAbweichungProzent = WkSessionData.Instance.INI_Ablauf.GetString(
					"Fahr-und Standzeiteneinstellungen",
					"AbweichungStandzeitProzent", "10");

				string strStandzeitAbweichungMinuten = WkSessionData.Instance.INI_Ablauf.GetString(
					"Fahr-und Standzeiteneinstellungen",
					"AbweichungStandzeitMinuten", "15");

				int iStandzeitAbweichungProzent = WkUtil.ToInt(strStandzeitAbweichungProzent), 
					iStandzeitAbweichungMinuten = WkUtil.ToInt(strStandzeitAbweichungMinuten);

				// Example: planned 60 and actual 80 give 20 minutes and 33 percent. Planned 200
				// and actual 212 give 12 minutes and 6 percent, which passes neither default limit
				// of 15 minutes or 10 percent.
				int iAbweichungMinuten = iStandzeitIst - iStandzeitSoll, iAbweichungProzent = (int)((double)iStandzeitIst / (double)iStandzeitSoll * 100.0 - 100.0);

				// Exceeding either limit is enough; both must be strictly exceeded.
				if ((iAbweichungMinuten > iStandzeitAbweichungMinuten) ||
					(iAbweichungProzent > iStandzeitAbweichungProzent))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Result callback set by DoModalNotBlocking. OnCancel and DialogBeenden report through it
		/// and show an error when it is still null.
		/// </summary>
		private IWkModalDlgEventHandler m_ModalEvent;
		/// <summary>
		/// Activity entries shared by reference with whoever supplied the list, including the
		/// replacement page built by RefreshDialog.
		/// </summary>
		private List<AKTION_SZ_DATA> m_aAktionList = new List<AKTION_SZ_DATA> ();

		/// <summary>
		/// Returns the page itself so the caller can keep chaining after the callback is stored.
		/// </summary>
		public PageBase.WkBasicDialog DoModalNotBlocking (IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;

			return this;
		}
		public static CAbweichendeStandzeiten ShowDialog (Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, 
			int iStandzeitSoll, int iStandzeitIst)
		{
			// A fresh dialog always starts with an empty activity list.
			return new CAbweichendeStandzeiten (grafikAdapter, parent, iStandzeitSoll, iStandzeitIst,
				new List<AKTION_SZ_DATA> ());
		}
		public int m_iStandzeitSoll;
		public int m_iStandzeitIst;
		public int m_iMinutenRestPause;
		public bool m_bStandzeitKuerzer;
		public CAbweichendeStandzeiten(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, 
			int iStandzeitSoll, int iStandzeitIst, List<BusinessLogik.AKTION_SZ_DATA> aAktionList) : base (PageBase.WkDlgType.Modal326, grafikAdapter, parent, true)
		{
			m_iStandzeitSoll = iStandzeitSoll;
			m_iStandzeitIst = iStandzeitIst;
			m_iMinutenRestPause = 0;
			m_bStandzeitKuerzer = false;

			// The list is stored, not copied, so edits made here are visible to the page that
			// RefreshDialog creates.
			m_aAktionList = aAktionList;

			InitializePage();
		}
		/// <summary>
		/// Planned and actual standstill, the remaining break IDC_REST_PAUSE that OnOk sends, and one
		/// chooser per recorded activity.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetTitel("");
			AddMenueBarItem(PrabordIcons.IDI_CANCEL, PageBase.CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
			AddMenueBarSpace(0.2, 0.1);
			AddMenueBarItem(PrabordIcons.IDI_ADD, PageBase.CMDEPage.VISIBLE, string.Empty, new EventHandler(OnZusatzTaetigkeitEinfuegen));
			AddMenueBarSpace(0.2, 0.1);
			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
			SetHeader();

			AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_iStandzeitSoll.ToString() + CWKLNG.BL + CWKLNG.WKT_(17188), NullWkEventHandler);
			AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_iStandzeitIst.ToString() + CWKLNG.BL + CWKLNG.WKT_(17188), NullWkEventHandler);
			// The element name is looked up by UpdateMinutenRestPause, so this label must exist
			// before that call below.
			AddLabel("IDC_REST_PAUSE", BelowPreviousElement, Size_WrapContent, "", NullWkEventHandler);
			// Placed to the right of the rest value, holding the same text 17188 that follows the
			// other minute values.
			AddLabel(AutoID, LocateRightOfPreviousElement, Size_WrapContent, CWKLNG.BL + CWKLNG.WKT_(17188), NullWkEventHandler);
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

			InsertListZusatztaetigkeiten();
			// Runs after the choosers are added so the first displayed remainder already counts
			// every listed activity.
			UpdateMinutenRestPause();

			ResumePageLayout(RootElement);
		}

		public void UpdateMinutenRestPause()
		{	
			// When m_bStandzeitKuerzer is true, the remainder stays 0.
			m_iMinutenRestPause = 0;

			if (!m_bStandzeitKuerzer)
			{
				int iMinutenZusatz = 0;
				foreach (AKTION_SZ_DATA sData in m_aAktionList)
				{
					iMinutenZusatz = iMinutenZusatz + sData.iMinuten;
				}
				// Sums every entry, including ones hidden by InsertListZusatztaetigkeiten.
				// Example: actual 80, planned 60, activities of 5 and 10 minutes leave 5. Larger
				// activity totals make the value negative.
				m_iMinutenRestPause = m_iStandzeitIst - m_iStandzeitSoll - iMinutenZusatz;
			}
			Interfaces.IWkHasText stxtStandzeit = (Interfaces.IWkHasText)GetElement("IDC_REST_PAUSE");
			stxtStandzeit.Text = m_iMinutenRestPause.ToString();
		}

		public override void RefreshDialog()
		{
			// The page is rebuilt as a new instance with the same parent, times and list, taking
			// the graphic adapter from the parent.
			CAbweichendeStandzeiten dlg = new CAbweichendeStandzeiten (
					((PageBase.WkBasicDialog)this.m_Parent).m_GrafikAdapter, m_Parent, m_iStandzeitSoll, m_iStandzeitIst, m_aAktionList);

			// The callback is carried over so the new page can still report Ok or Cancel.
			dlg.m_ModalEvent = m_ModalEvent;
			Dispose ();
		}

		private int InsertListZusatztaetigkeiten()
		{
			// Counts all entries, although only those with positive minutes get a chooser.
			int iMinZusatzZeit = m_aAktionList.Count;

			if (iMinZusatzZeit > 0)
			{
				foreach (AKTION_SZ_DATA sData in m_aAktionList)
				{
					if (sData.iMinuten > 0)
					{                             
						AddZusatztaetigkeit(sData);
					}
				}
			}

			return iMinZusatzZeit;
		}

		private void AddZusatztaetigkeit(AKTION_SZ_DATA pData)
		{
			WkElementProperties epEditAktID = EditTextProps (1);

			epEditAktID.SetBgColor (this.m_GrafikAdapter.GetColor(this.m_GrafikAdapter.WkColor.LightPink));

			string strEditAktID = pData.strBezeichnung + CWKLNG.CR + pData.iMinuten.ToString() + CWKLNG.BL + CWKLNG.WKT_(17188);

			// The chooser is named with the activity ID so the edit handler can parse the ID back
			// from the sender's name.
			AddChooser (pData.iAktionID.ToString(), BelowPreviousElement, epEditAktID, strEditAktID, null, new WkEventHandler (OnZusatzTaetigkeitBearbeiten));

			AddLine (AutoID, BelowPreviousElement, NullWkEventHandler);
		}
		private void OnZusatzTaetigkeitBearbeiten(object sender, EventArgs args)
		{
			// Fehler bei Programmtest
			if (m_ModalEvent == null)
			{
				ShowError (LNG.DE (CWKLNG.WKT_(74182), this.GetType().Name));
				ReturnToParent (false);
				return;
			}

			Interfaces.IWkGrafikElement grafikElement = (Interfaces.IWkGrafikElement)sender;

			// Parses the ID written as the chooser name in AddZusatztaetigkeit.
			int iAktionID = WkUtil.ToInt (grafikElement.Name);
			string strAktionBez = "";
			int iMinuten = 0;

			// Daten lesen
			foreach (AKTION_SZ_DATA sData in m_aAktionList)
			{
				// Only the first entry with this ID is used.
				if (sData.iAktionID == iAktionID)
				{
					strAktionBez = sData.strBezeichnung;
					iMinuten = sData.iMinuten;
					break;
				}
			}

			// The current remainder goes to the child along with the entry's values.
			CZusatztaetigkeiten.ShowDialog(this.m_GrafikAdapter, this, 
				iAktionID, strAktionBez, iMinuten, m_iMinutenRestPause).DoModalNotBlocking (
					new IWkModalDlgEventHandler ((s, r) => 
				{
					if (r.Status == WkModalDlgResult.CANCEL)
					{
						s.ReturnToParent (true);
						return;
					}
					CZusatztaetigkeiten dlg1 = (CZusatztaetigkeiten)s;

					if (r.Status == WkModalDlgResult.OK)
					{
						// update dataset
						foreach (AKTION_SZ_DATA sData in m_aAktionList)
						{
							if (sData.iAktionID == iAktionID)
							{
								// Entries with 0 or fewer minutes are left unchanged; the first
								// positive match is updated.
								if (sData.iMinuten > 0)
								{
									sData.strBezeichnung = dlg1.m_strAKTION_BEZEICHNUNG;
									sData.iMinuten = dlg1.m_iMinuten;
									break;
								}
							}
						}

						// Rebuilds the page so the choosers and remaining break show the edited
						// values.
						RefreshDialog ();
					}
			}));
		}

		// von Add NEU
		private void OnZusatzTaetigkeitEinfuegen(object sender, EventArgs e)
		{
			// ID and minutes of -1 open the child for a new entry.
			CZusatztaetigkeiten.ShowDialog(this.m_GrafikAdapter, this, 
				-1/*Immer Neu*/, "", -1/*Immer Neu*/, m_iMinutenRestPause).DoModalNotBlocking (
					new IWkModalDlgEventHandler ((s, r) => 
				{
					if (r.Status == WkModalDlgResult.CANCEL)
					{
						s.ReturnToParent (true);
						return;
					}
					CZusatztaetigkeiten dlg1 = (CZusatztaetigkeiten)s;

					// Add new dataset
					if (r.Status == WkModalDlgResult.OK)
					{
						foreach (AKTION_SZ_DATA sData in m_aAktionList)
						{
							// Zeit ändern
							if (sData.iAktionID == dlg1.m_iAKTION_ID)
							{
								if (sData.iMinuten > 0)
								{
									ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(21904)), LNG.DE(CWKLNG.WKT_(81180)),
										LNG.DE(CWKLNG.WKT_(282)),null);  // Aktion mit gleicher AktionsID vorhanden
								}
								else
								{
									sData.iMinuten = dlg1.m_iMinuten;
								}
								s.ReturnToParent (true);
								return;
							}
						}
						// neue Zeile
						AKTION_SZ_DATA sNeu = null;
						sNeu = new AKTION_SZ_DATA();
						sNeu.iAktionID = dlg1.m_iAKTION_ID;
						sNeu.strBezeichnung = dlg1.m_strAKTION_BEZEICHNUNG;
						sNeu.iMinuten = dlg1.m_iMinuten;

						// INSERT
						m_aAktionList.Add(sNeu);
						s.ReturnToParent (true);
					}
				}));
		}


		// Sonderfall: kein Child erwünscht
		public override void OnCancel (object sender, EventArgs args)
		{
			if (m_ModalEvent == null)
			{
				ShowError (LNG.DE (CWKLNG.WKT_(74182), this.GetType().Name));
				ReturnToParent (false);
			}
			else
				m_ModalEvent(this, WkModalDlgResult.Cancel);
			// Disposed whether or not a callback was present.
			Dispose ();
		}
		private void OnOk(object sender, EventArgs args)
		{
			string strStandzeitAbweichung = WkSessionData.Instance.INI_Ablauf.GetString (
				"Fahr-und Standzeiteneinstellungen",
				"StandzeitAbweichung", "0");
			if (strStandzeitAbweichung == "3")
			{
				// Mode "3" discards the remainder, so the send below happens immediately without a
				// question.
				m_iMinutenRestPause = 0; // bei nicht Lade- und Entladepunkten immer direkt Senden ohne Pause
			}
			// A negative remainder means activities exceed the deviation. Nothing is sent and the
			// page stays open.
			if (m_iMinutenRestPause < 0)
			{
				return;
			}
			if (m_iMinutenRestPause == 0)
			{
				AbweichungenAnZentraleSenden (strStandzeitAbweichung);
				return;
			}

			string strAnzeige = LNG.DE(CWKLNG.WKT_(81179));

			// Sending happens only on the confirming answer; the other answer leaves the page
			// open.
			ShowQuestion(strAnzeige, (s1, r1) =>
			{
				AbweichungenAnZentraleSenden (strStandzeitAbweichung);
			}, (s2, r2) => { }
			);
		}
		public void AbweichungenAnZentraleSenden (string strStandzeitAbweichung)
		{
			foreach (AKTION_SZ_DATA sData in m_aAktionList)
			{
				// 0 : kann immer gesendet werden
				// 1 : senden wenn das Wissen gefordert wird. Somit aber auch Tätigkeiten mit 0 minute
				if ((strStandzeitAbweichung == "1") && (sData.iMinuten <= 0))
				{
					// in diesem Fall wurde das Wissen hier nicht gefordert
				}
				else
				{
					PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart216 (sData.iAktionID, sData.iMinuten);
				}
			}
			// A positive remainder is sent as one extra record under the default break ID.
			if (m_iMinutenRestPause > 0)
			{
				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart216 (
					CBcSetup.Instance.m_nPauseDefault, m_iMinutenRestPause);
			}
			// Runs after all records are written, so the callback sees Ok only after sending.
			DialogBeenden ();
		}
		public void DialogBeenden()
		{
			// Fehler bei Programmtest
			if (m_ModalEvent == null)
			{
				ShowError (LNG.DE (CWKLNG.WKT_(72958)));
				ReturnToParent (false);
				return;
			}
			m_ModalEvent(this, WkModalDlgResult.Ok);
		}

		/// <summary>
		/// Explicit interface implementation that forwards to the base page's ReturnToParent.
		/// </summary>
		bool  Interfaces.IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return base.ReturnToParent (refreshDialog);
		}
	}
}
