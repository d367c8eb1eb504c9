/*
 * Captures a handwritten signature together with the name of the signing employee, and reports OK
 * or Cancel through the handler set by DoModalNotBlocking. The name comes from a chooser that
 * opens a CTextEingabe page. The strokes come from the UNTERSCHRIFT element, which GetKoordinaten
 * encodes as a hex string and OnClear empties. On OK the page requires a name and a long enough
 * signature, optionally saves a screenshot under the given file name in the photo temp directory,
 * and then calls the handler. RefreshDialog rebuilds the page with the same texts, name and
 * handler.
 */
using System;
using System.IO;
using Interfaces;
using JalreRio;

namespace BusinessLogik
{
	/** ***************************************************************************************** **/
	/** ***************************************************************************************** **/
	/** ***************************************************************************************** **/
	public class CUnterschriftBestaetigung : PrabordBasePage, IWkModalDlg
	{
		/// <summary>
		/// Must be set through DoModalNotBlocking before OK or Cancel; RefreshDialog copies it into
		/// the replacement page.
		/// </summary>
		private IWkModalDlgEventHandler m_ModalEvent = null;

		/// <summary>
		/// Set by OnOk to the GetKoordinaten string before the handler is called.
		/// </summary>
		public string Unterschrift { get; private set; }
		public string MitarbeiterName { get; private set; }

		private string m_strTextUnten;
		private string m_strTextOben;
		private string m_strButtonLabel;
		private string m_imageFileNameToSave;
		
		public static CUnterschriftBestaetigung ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strButtonLabel, string strTextUnten, string imageFileNameToSave)
		{
			// ShowDialog passes an empty upper text, so no label appears above the name chooser,
			// and it passes an empty starting name.
			return new CUnterschriftBestaetigung(grafikAdapter, parent, strButtonLabel, "", strTextUnten, imageFileNameToSave, "");
		}

		/** ************************************************* **/
		public CUnterschriftBestaetigung(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strButtonLabel, string strTextOben, string strTextUnten, string imageFileNameToSave, string MitarbeiterName)
			: base(470,  grafikAdapter, parent, false)
		{
			// Null texts become empty strings; the file name and the employee name are stored
			// unchanged.
			if (strTextOben == null)
				m_strTextOben = "";
			else
				m_strTextOben = strTextOben;

			if (strTextUnten == null)
				m_strTextUnten = "";
			else
				m_strTextUnten = strTextUnten;

			if (strButtonLabel == null)
				m_strButtonLabel = "";
			else
				m_strButtonLabel = strButtonLabel;

			m_imageFileNameToSave = imageFileNameToSave;

			this.MitarbeiterName = MitarbeiterName;

			InitializePage();
		}
		
		public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		/** ************************************************* **/
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();
			SetTitel(string.Empty);
			AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
			AddMenueBarSpace(0.7, 0.5);
			AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_LOESCHEN, VISIBLE, LNG.DE(CWKLNG.WKT_(22799)), new EventHandler(OnClear));
			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
			SetHeader();

			if (!string.IsNullOrEmpty(m_strTextOben))
			{
				AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strTextOben, NullWkEventHandler);
			}
			AddChooser(CWKLNG.NOWKT("IDC_MITARB_NAME"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_FAHRER), MitarbeiterName, m_strButtonLabel, new WkEventHandler(OnEingabeName));
			AddUnterschrift(CWKLNG.NOWKT("UNTERSCHRIFT"), BelowPreviousElement, WkElementProperties.CreateSize(1.0, 0.5), null, NullWkEventHandler);
			AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, m_strTextUnten, NullWkEventHandler);
			ResumePageLayout(RootElement);
		}

		/** ************************************************* **/
		public override void OnDestroy()
		{
			EventLog(LNG.DE(CWKLNG.WKT_(72971), this.GetType().ToString()));
		}

		/** ************************************************* **/
		public string GetKoordinaten()
		{
			IWkLineCashe linecache = (IWkLineCashe)GetElement(CWKLNG.NOWKT("UNTERSCHRIFT"));
			IntPointXY[]  arrayDaten = linecache.LineCashe;
			double scale = linecache.scale;
			System.Text.StringBuilder stringBuilDaten = new System.Text.StringBuilder();
			int size = linecache.lineIdx;
			int nXpos, nYpos, nCopy;
			
			// Skip the first ''empty'' points
			bool bUntSchriftGestartet = false;

			// The loop stops before index size - 1, so the last recorded point is not encoded.
			for (nCopy = 0; nCopy < size-1; nCopy++)
			{
				nXpos = arrayDaten[nCopy].x;
				nYpos = arrayDaten[nCopy].y;

				if (!bUntSchriftGestartet)
				{
					// Leading points of (-1,-1) or (255,255) are dropped; once a real point has
					// been seen, every later point is encoded.
					if (((nXpos == -1)     && (nYpos == -1)) ||
					    ((nXpos == 255)    && (nYpos == 255)))
					{
						continue;
					}
					else
					{
						bUntSchriftGestartet = true;
					}
				}

				string strX;
				string strY;
				
				// A (255,255) point inside the signature is written unscaled and so always becomes
				// "FFFF".
				if ((nXpos == 255) && (nYpos == 255))
				{
					strX = string.Format(CWKLNG.NOWKT("{0:X2}"), nXpos);
					strY = string.Format(CWKLNG.NOWKT("{0:X2}"), nYpos);
				}
				else
				{
					// Other points are divided by scale and truncated, then written as two hex
					// digits each; with scale 0.5, the point (100, 50) becomes 200 and 100, giving
					// "C864".
					strX = string.Format(CWKLNG.NOWKT("{0:X2}"), (int)(nXpos / scale));
					strY = string.Format(CWKLNG.NOWKT("{0:X2}"), (int)(nYpos / scale));
				}
				
				// A scaled value above 255 has three hex digits and a negative one has eight, so
				// such a point is written as "FFFF" instead.
				if ((strX.Length == 2) && (strY.Length == 2))
				{
					stringBuilDaten.Append(strX);
					stringBuilDaten.Append(strY);
				}
				else
				{
					stringBuilDaten.Append(CWKLNG.NOWKT("FFFF"));
				}
			}
			
			// Each point adds four characters and a final "X" closes the string, so n points give
			// 4n + 1 characters.
			return stringBuilDaten.ToString() + CWKLNG.NOWKT("X");
		}

		/** ************************************************* **/
		private void OnEingabeName(object sender, EventArgs args)
		{
			string strTitel = m_strButtonLabel;
			
			// The info text is the button label followed by a line break, and the one-line box is
			// preset with the current name.
			CTextEingabe.ShowDialog(m_GrafikAdapter, this, strTitel + CWKLNG.CRLF, MitarbeiterName, 1).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r)
           	{
           		if (r.Status == WkModalDlgResult.CANCEL)
           		{
           			s.ReturnToParent(false);
           			return;
           		}
           		
				CTextEingabe dlg = (CTextEingabe)s;

           		if (r.Status == WkModalDlgResult.OK)
           		{
					// The name comes from the input page's m_strText, which its OnOk filled from
					// the box, and it is shown on the chooser before the input page closes.
					MitarbeiterName = dlg.m_strText;
					m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_MITARB_NAME")), MitarbeiterName);
					
 					s.ReturnToParent(false);
	           	}
           	});
		}		

		/**********************************/
		public override void RefreshDialog()
		{
			//aufruf des gleichen dialogs mit redrawdata in konstruktor
			new CUnterschriftBestaetigung(base.m_Parent.m_GrafikAdapter, base.m_Parent, m_strButtonLabel, m_strTextOben, m_strTextUnten, m_imageFileNameToSave, MitarbeiterName).m_ModalEvent = m_ModalEvent;

			Dispose();
		}
		
		/** ************************************************* **/
		private void OnOk(object sender, EventArgs args)
		{
			if (string.IsNullOrEmpty(((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_MITARB_NAME"))).Text))
			{
				ShowError(LNG.DE(CWKLNG.WKT_(46379)));
				return;
			}

			Unterschrift = GetKoordinaten();
			
			// At 4n + 1 characters, a string shorter than 150 holds at most 37 encoded points; the
			// message's button clears the signature and the page stays open.
			if (Unterschrift.Length < 150)
			{ 
				ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(21904)), 
				                         LNG.DE(CWKLNG.WKT_(73226)) + CWKLNG.CR +
				                         LNG.DE(CWKLNG.WKT_(73227)),
				                         LNG.DE(CWKLNG.WKT_(22799)),
				                         delegate(object s, EventArgs r)
				{
					OnClear(sender, args);
				});
				return;
			}
			
			if (!string.IsNullOrEmpty(m_imageFileNameToSave))
			{
				string strFotoTempPath = CFotoVerwaltung.GetFotoTempDir();
				// Any existing file of the same name is deleted before the screenshot is saved,
				// and both happen before the handler call and Dispose.
				WkFileUtils.DeleteFile(strFotoTempPath + Path.DirectorySeparatorChar.ToString() + m_imageFileNameToSave);
				
				MobileMain.GetOsAdapter().TakeAndSaveScreenshot(strFotoTempPath, m_imageFileNameToSave, 10, true);
			}
	
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
				base.ReturnToParent(false);
				// Without a handler the page returns to its parent here without calling Dispose,
				// unlike OnCancel.
				return;
			}

			m_ModalEvent(this, WkModalDlgResult.Ok);

			Dispose();
		}

		/** ************************************************* **/
		public override void OnCancel(object sender, EventArgs args)
		{
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
				base.ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, WkModalDlgResult.Cancel);
			}

			Dispose();
		}

		/** ************************************************* **/
		private void OnClear(object sender, EventArgs args)
		{
			IWkLineCashe linecache = (IWkLineCashe)GetElement(CWKLNG.NOWKT("UNTERSCHRIFT"));
			linecache.Clear();
		}

/*******************************/
	}
}
