/*
 * Confirms a valuables hand-over: shows the loaded and unloaded counts and waits for a staff card
 * number from the scanner, from manual entry in CTextEingabe or from a test button.
 * KartennummerVerarbeiten rejects the driver's own number and unknown persons. For an accepted
 * number it sets MitarbeiterName and MitarbeiterNummer, shows the name and writes the number into
 * VE_LADEN_BEMERKUNG of the matching shipping units. OK stays blocked until a name is set; OK and
 * cancel then report to the callback from DoModalNotBlocking and dispose the page.
 */
using System;
using System.Runtime.CompilerServices;

namespace BusinessLogik
{
	public class CWertsendungenBest : ObdemexBasePage, Interfaces.IWkModalDlg
	{
		/// <summary>
		/// Counts from the caller, only displayed, e.g. 5 and 3 show as "5 / 3".
		/// </summary>
		private int m_iAnzGeladen;
		private int m_iAnzEntladen;

		/// <summary>
		/// Set only in KartennummerVerarbeiten; OnOk refuses to close while it is null or empty.
		/// </summary>
		public string MitarbeiterName { get; private set; } = null;
		/// <summary>
		/// Set only once a card has passed every check, just before the database update.
		/// </summary>
		public string MitarbeiterNummer { get; private set; } = null; // Kartennummer

		Interfaces.IWkModalDlgEventHandler m_ModalEvent = null;

		public static CWertsendungenBest ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, int iAnzGeladen, int iAnzEntladen)
		{
			return new CWertsendungenBest(grafikAdapter, parent, iAnzGeladen, iAnzEntladen);
		}
		
		public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		public CWertsendungenBest(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, int iAnzGeladen, int iAnzEntladen)
			: base(0, grafikAdapter, parent, true)
		{
            m_iAnzGeladen = iAnzGeladen;
            m_iAnzEntladen = iAnzEntladen;
			InitializePage();
		}

		/// <summary>
		/// Test hook that feeds a fixed card number through the scan path, so it gets the scanner's
		/// error texts rather than the manual ones.
		/// </summary>
		/// <summary>
		/// The counts loaded and unloaded, and the staff member IDC_NAME whose card is scanned or
		/// typed in to confirm them.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetTitel(string.Empty);
			AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_CANCEL, VISIBLE, JalreRio.LNG.DE(global::CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
			AddMenueBarSpace(0.7, 0.5);
			AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_KEYBOARD, VISIBLE, global::CWKLNG.WKT_(96449), new EventHandler(OnManuelleEingabe));
			AddMenueBarSpace(0.7, 0.5);
			// Button without label that runs OnProcessScanningTest.
			AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_BARCODE, VISIBLE, "", new EventHandler(OnProcessScanningTest));
			AddTopButton(JalreRio.LNG.DE(global::CWKLNG.WKT_(282)), new JalreRio.WkEventHandler(OnOk), true);
			SetHeader();

			AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_iAnzGeladen + global::CWKLNG.NOWKT(" / ") + m_iAnzEntladen, NullWkEventHandler);
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			// IDC_NAME is the element KartennummerVerarbeiten updates with the accepted name.
			AddLabel(global::CWKLNG.NOWKT("IDC_NAME"), BelowPreviousElement, Size_WrapContent, MitarbeiterName ?? string.Empty, NullWkEventHandler);
			ResumePageLayout(RootElement);

			// From here scan results arrive at OnProcessScanning.
			AddScanListener(OnProcessScanning);
		}

		/// <summary>
		/// Calls KartennummerVerarbeiten directly, without the scan mask filter that
		/// OnProcessScanning applies.
		/// </summary>
		private void OnProcessScanningTest(System.Object sender, System.EventArgs args)
		{
			KartennummerVerarbeiten("?", false);
		}

		/// <summary>
		/// Cancel in the input dialog only returns. OK with text processes it as a manual entry,
		/// then returns to this page; OK with empty text returns without processing.
		/// </summary>
		private void OnManuelleEingabe(System.Object sender, System.EventArgs args)
		{
			CTextEingabe.ShowDialog(
				m_GrafikAdapter,            //# IWkGrafik, 
				this,                       //# Interfaces.IWkBasicDialog parent,
				global::CWKLNG.WKT_(96449),	//"Manuelle Kartennummer",
				string.Empty,               //# const string strText,
				1).DoModalNotBlocking((Interfaces.IWkModalDlg s, Interfaces.WkModalDlgResult r) =>
				{
					if (r.Status==Interfaces.WkModalDlgResult.CANCEL)
					{
						s.ReturnToParent(false);
						return;
					}

					CTextEingabe dialog = (CTextEingabe)s;
					if (r.Status == Interfaces.WkModalDlgResult.OK)
					{ 
						string strText = dialog.m_strText;
						if (!string.IsNullOrEmpty(strText))
						{
							KartennummerVerarbeiten(strText, true);
						}
						s.ReturnToParent(false);
					}
				});
		}

		/// <summary>
		/// Drops null results and scans arriving while this page is not in front. If the mask
		/// filter rejects the code, the fail sound plays and an error shows; with filter output,
		/// that output is appended after CWKLNG.COLONBL. RefreshDialog runs when that error is
		/// closed. An accepted but empty result is ignored.
		/// </summary>
		private void OnProcessScanning(CommonUtilities.IWkScanResult scanResult)
		{
			if(scanResult == null || !IamForeground())
			{
				return;
			}

			string result;
            if (!WkScannerMaskFactory.Create().Filter(scanResult.Barcode, out result))
            { 
				// "Falscher Barcode, nur Kartennummer wird verarbeitet",
				ObdemexBasePage.GetSoundGenerator_SoundFail(100);
				string strText;
				if(string.IsNullOrEmpty(result))
				{
					strText = JalreRio.LNG.DE(73040);
                }
                else
                {
					// "Falscher Barcode: "
					strText = JalreRio.LNG.DE(73041) + global::CWKLNG.COLONBL + result;
                }
				base.ShowError(strText, (System.Object s, EventArgs r) => { RefreshDialog(); });
                return;
            }

			if(string.IsNullOrEmpty(result))
			{
				return;
			}
			KartennummerVerarbeiten(result, false);
		}

        /// <summary>
        /// Checks run in order. A number equal to CBcSetup's m_strFahrer shows the manual or scan
        /// error, clears both properties and plays the fail sound. A missing name only plays the
        /// fail sound. A name equal to the number counts as not found and shows an error. Only then
        /// is the number kept, the name shown and the update run.
        /// </summary>
        private void KartennummerVerarbeiten(string strKartennummer, bool bManuell)
        {
            if (CBcSetup.Instance.m_strFahrer == strKartennummer)
            {
                if (bManuell)
                {
					base.ShowError(JalreRio.LNG.DE(97662, new object[]{ strKartennummer }));
                    // "Kartennummer <Nummer> belegt bereits den Beifahrerplatz.",
                }
                else
                {
                    base.ShowError(JalreRio.LNG.DE(97663, new object[]{ strKartennummer }));
                    // "Barcode-Kartennummer <Nummer> belegt bereits den Beifahrerplatz.",
				}
				MitarbeiterName = null;
				MitarbeiterNummer = null;
				MobileMain.GetOsAdapter().GetSoundGenerator().SoundFail(100);
				return;
            }

			// Assigned before the checks, so a failed lookup also clears a name accepted earlier,
			// while MitarbeiterNummer keeps its old value.
			MitarbeiterName = TourenUtils.GetPersonNameVorname(strKartennummer, false);
			if (string.IsNullOrEmpty(MitarbeiterName))
			{
				MobileMain.GetOsAdapter().GetSoundGenerator().SoundFail(100);
				return;
			}
			if (MitarbeiterName == strKartennummer)
			{
				// "Mitarbeiter nicht gefunden: {0}",
                base.ShowError(JalreRio.LNG.DE(97664, new object[]{strKartennummer}));
				MitarbeiterName = null;
				MobileMain.GetOsAdapter().GetSoundGenerator().SoundFail(100);
				return;
			}

			MitarbeiterNummer = strKartennummer;

			m_GrafikAdapter.UpdateText(GetElement("IDC_NAME"), MitarbeiterName);
			MobileMain.GetOsAdapter().GetSoundGenerator().SoundOk(100);

			// Versandeinheit Kennzeichen 3 ist die Abladen-Kennzeichnung
			// Versandeinheit Bemerkung ist das Feld VE_LADEN_BEMERKUNG : "Fahrer/Beifahrer"
			// Identifikation erfolgt ueber VE_ID_TOURPOS_LADEN
            string strUpdateSQL = String.Format("UPDATE Versandeinheit SET VE_LADEN_BEMERKUNG = '{0}' WHERE VE_ID_TOURPOS_LADEN = '{1}' AND VE_KENNZEICHEN3 = 1",
				(MitarbeiterNummer ?? "").Replace("'", "''"), (CBcSetup.Instance.m_strTourPosID ?? "").Replace("'", "''"));

			// The update values are built with single quotes doubled and nulls turned into empty
			// strings, using the tour position from CBcSetup; the using block disposes the cursor
			// right after the one statement.
			using (CDbCursorSql dbCursor = new CDbCursorSql())
			{
				dbCursor.SQLExecute(strUpdateSQL);
			}
		}

		/// <summary>
		/// With no staff name set it shows an error and the page stays open. Otherwise it reports
		/// OK, or without a callback shows an error and returns to the parent, and then disposes
		/// the page.
		/// </summary>
		public void OnOk(System.Object sender, System.EventArgs e)
		{
			// Logisch abgeschlossen beenden
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if (string.IsNullOrEmpty(MitarbeiterName))
            {
                base.ShowError(JalreRio.LNG.DE(97665));
                return;
            }

            if (m_ModalEvent == null)
			{
				// Fehlerbehandlung
				ShowError(JalreRio.LNG.DE(74182, new[] { GetType().Name }))/* "Keine Rückmeldung im {0}"*/;
				ReturnToParent(false);
			}
			else
			{
                m_ModalEvent(this, Interfaces.WkModalDlgResult.Ok);
			}
			Dispose();
		}

		/// <summary>
		/// Cancel needs no name; it reports cancel the same way and disposes the page.
		/// </summary>
		public override void OnCancel(System.Object sender, System.EventArgs args)
		{
			// nichts ausgesucht abgeschlossen beenden
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();

			if (m_ModalEvent == null)
			{
				// Fehlerbehandlung
				ShowError(JalreRio.LNG.DE(74182, new[] { GetType().Name }))/* "Keine Rückmeldung im {0}"*/;
				ReturnToParent(false);
			}
			else
			{
                m_ModalEvent(this, Interfaces.WkModalDlgResult.Cancel);
			}
			Dispose();
		}

        /// <summary>
        /// Forwards the interface call to the base ReturnToParent.
        /// </summary>
        bool Interfaces.IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
			return base.ReturnToParent(refreshDialog);
        }
    }
}
