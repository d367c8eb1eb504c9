/*
 * Shows a page on which the user draws a signature and delivers it as a hex string to a handler. A
 * caller gets the page from ShowDialog and registers the handler with DoModalNotBlocking. On OK,
 * GetKoordinaten reads the points from the "UNTERSCHRIFT" element and encodes them. A result that
 * is too short is rejected, and the user is offered to clear the drawing. Otherwise a screenshot
 * may be saved and the handler gets Ok with the code in Unterschrift.
 */
using System;
using Interfaces;
using JalreRio;

namespace BusinessLogik
{
	/** ***************************************************************************************** **/
	/** ***************************************************************************************** **/
	/** ***************************************************************************************** **/
	public class CUnterschriftBasic : PrabordBasePage, IWkModalDlg
	{
		private IWkModalDlgEventHandler m_ModalEvent = null;
		private IWkGrafikElement m_backGround;
		private string m_strHinweis;
		/// <summary>
		/// Folder and file name for the screenshot in OnOk; nothing is written unless both are
		/// non-empty.
		/// </summary>
		public string m_strDateiVerz;
		public string m_strDateiName;

		/// <summary>
		/// Set by OnOk before the length check, so after a rejected attempt it holds the short
		/// code.
		/// </summary>
		public string Unterschrift { get; private set; }

		/// <summary>
		/// Returns the built page without a handler; chain DoModalNotBlocking so OK and Cancel can
		/// report a result.
		/// </summary>
		public static CUnterschriftBasic ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strDateiVerz, string strDateiName, string strHinweis)
		{
			return new CUnterschriftBasic(grafikAdapter, parent, strDateiVerz, strDateiName, strHinweis);
		}

		private string m_imageFileNameToSave = "";

		/** ************************************************* **/
		public CUnterschriftBasic(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strDateiVerz, string strDateiName, string strHinweis)
			: base(462,  grafikAdapter, parent, false)
		{
			m_strDateiVerz = strDateiVerz;
			m_strDateiName = strDateiName;
			m_strHinweis = strHinweis;

			// Runs inside the constructor, so the fields above must be assigned first;
			// m_ModalEvent stays null until DoModalNotBlocking.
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
			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
			SetHeader();
			AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
			AddMenueBarSpace(0.7, 0.5);
			AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_LOESCHEN, VISIBLE, LNG.DE(CWKLNG.WKT_(22799)), new EventHandler(OnClear));
			AddLabel(AutoID, PlaceNotSpecified, Size_WrapContent, m_strHinweis, NullWkEventHandler);
			// GetKoordinaten, OnOk and OnClear look up this id and cast it to IWkLineCashe.
			AddUnterschrift(CWKLNG.NOWKT("UNTERSCHRIFT"), BelowPreviousElement, WkElementProperties.CreateSize(1), null, NullWkEventHandler);
			ResumePageLayout(RootElement);
		}

		/** ************************************************* **/
		public override void SetActionBar(string dlgtitel)
		{
			// Lets the action bar trigger OnOk as well as the top button.
			CreateOkActionBar(dlgtitel, PrabordBasePage.PrabordIcons.IDI_OK, OnOk).SetActionBar();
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
			// lineIdx is the count of stored points; with 0 or 1 the loop does not run and the
			// result is just "X".
			int size = linecache.lineIdx;
			int nXpos, nYpos, nCopy;

			// Skip the first ''empty'' points
			bool bUntSchriftGestartet = false;

			for (nCopy = 0; nCopy < size-1; nCopy++)
			{
				nXpos = arrayDaten[nCopy].x;
				nYpos = arrayDaten[nCopy].y;

				if (!bUntSchriftGestartet)
				{
					// Leading points with (-1,-1) or (255,255) are dropped until the first real
					// point.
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

				// The (255,255) marker is written unscaled as "FFFF".
				if ((nXpos == 255) && (nYpos == 255))
				{
					strX = string.Format(CWKLNG.NOWKT("{0:X2}"), nXpos);
					strY = string.Format(CWKLNG.NOWKT("{0:X2}"), nYpos);
				}
				else
				{
					// Points are divided by scale and truncated; (100,50) at scale 2.0 gives
					// (50,25) and so "3219".
					strX = string.Format(CWKLNG.NOWKT("{0:X2}"), (int)(nXpos / scale));
					strY = string.Format(CWKLNG.NOWKT("{0:X2}"), (int)(nYpos / scale));
				}

				// Each point takes exactly four characters: a value outside 0..255 gives other
				// than two digits and becomes "FFFF".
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

			// The trailing "X" ends the code, so n points give 4n+1 characters.
			return stringBuilDaten.ToString() + CWKLNG.NOWKT("X");
		}

		/** ************************************************* **/
		private void OnOk(object sender, EventArgs args)
		{
			Unterschrift = GetKoordinaten();

			// 4n+1 < 150 means n ≤ 37, so at least 38 encoded points are needed.
			if (Unterschrift.Length < 150)
			{
				ShowMessageBoxHinweis(LNG.DE(CWKLNG.WKT_(21904)),
				                         LNG.DE(CWKLNG.WKT_(73226)) + CWKLNG.CR +
				                         LNG.DE(CWKLNG.WKT_(73227)),
				                         LNG.DE(CWKLNG.WKT_(22799)),
				                         delegate(object s, EventArgs r)
				{
					// The hint's button clears the drawing so the user can sign again.
					OnClear(sender, args);
				});
				return;
			}

			// The background is saved as an image together with the signature lines only when it
			// can render itself and a file name is set.
			if (m_backGround != null && m_backGround is IWkContentToImg && !string.IsNullOrEmpty(m_imageFileNameToSave))
			{
				int nScrollX = 0;
				int nScrollY = 0;

				if (m_backGround is IWkScroll)
				{
					nScrollX = ((IWkScroll)m_backGround).ScrollX;
					nScrollY = ((IWkScroll)m_backGround).ScrollY;
					// A negative vertical scroll is treated as 0 so the saved image starts at the
					// top of the content.
					if (nScrollY < 0)
						nScrollY = 0;
				}

				IWkLineCashe linecache = (IWkLineCashe)GetElement(CWKLNG.NOWKT("UNTERSCHRIFT"));
				((IWkContentToImg)m_backGround).SaveContentAsImage(m_imageFileNameToSave, linecache, nScrollX, nScrollY);
			}

			// A screenshot is written only when both folder and file name are given.
			if (!string.IsNullOrEmpty(m_strDateiVerz) && !string.IsNullOrEmpty(m_strDateiName))
			{
				MobileMain.GetOsAdapter().TakeAndSaveScreenshot(m_strDateiVerz, m_strDateiName, 10, false);
			}

			// Without a handler the page goes back to its parent with an error and no result.
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
				base.ReturnToParent(false);
				return;
			}

			// Unlike the confirmation dialog, this one is not disposed here; closing it is left to
			// the handler.
			m_ModalEvent(this, WkModalDlgResult.Ok);
		}

		/** ************************************************* **/
		public override void OnCancel(object sender, EventArgs args)
		{
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
				base.ReturnToParent(false);
				return;
			}

			// Unlike OnOk, no checks run first; the drawing is left as it is.
			m_ModalEvent(this, WkModalDlgResult.Cancel);
		}

		/** ************************************************* **/
		private void OnClear(object sender, EventArgs args)
		{
			IWkLineCashe linecache = (IWkLineCashe)GetElement(CWKLNG.NOWKT("UNTERSCHRIFT"));
			// Removes all drawn points; Unterschrift keeps its last value until OnOk runs again.
			linecache.Clear();
		}

/*******************************/
	}
}
