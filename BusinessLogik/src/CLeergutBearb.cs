/*
 * Lets the user set the pack count for one empty-container article and hands it back through the
 * handler given to DoModalNotBlocking. The constructor builds the page with a picker preset to the
 * current count. OK, the delete menu item and Cancel each end by calling that handler and
 * disposing the page. OK sends an int array holding the chosen count, and for three configured
 * company values it asks for confirmation first when the count is above 99. If no handler has been
 * set, finishing shows an error and only returns to the parent.
 */
using Interfaces;
using PageBase;
using JalreRio;
using System;
using CommonUtilities;

namespace BusinessLogik
{
	///<summary>
	/// Leergutartikel bearbeiten
	/// </summary>
	public class CLeergutBearb : PrabordBasePage, IWkModalDlg
	{
		/// <summary>
		/// Stores the handler that receives the result and returns this page, so a caller can chain
		/// the call onto ShowDialog.
		/// </summary>
		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		public static CLeergutBearb ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent,  string artID, int packAnz)
		{
			return new CLeergutBearb(grafikAdapter, parent, artID, packAnz);
		}

		public CLeergutBearb(IWkGrafik grafikAdapter, IWkBasicDialog parent, string artID, int packAnz) : base((int)Dialoge.DLG_BLEERGUT, grafikAdapter, parent, true)
		{
			m_ARTID = artID;
			m_PackAnz = packAnz;
			InitializePage();
		}

		/// <summary>
		/// The quantity picker IDC_ITEM_PICKER_GELADEN, preset to the current number of packs,
		/// that OnOk reads; the menu clears the quantity.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();

			SetTitel(m_ARTID);

			AddTopButton(LNG.DE(CWKLNG.WKT_(72936)), new WkEventHandler(OnCancel));
			AddTopButton(LNG.DE(CWKLNG.WKT_(401)), new WkEventHandler(OnOk), true);
			SetHeader();

			AddMenueBarItem(PrabordIcons.IDI_LOESCHEN, VISIBLE, CWKLNG.NOWKT("OnLoeschen"), new EventHandler(OnLoeschen));

			AddFiller(AutoID, BelowPreviousElement, 1);
			// The upper bound is the larger of 999 and m_PackAnz, so presetting the index to
			// m_PackAnz on the next line fits inside the picker; for example, 1200 packs gives a
			// bound of 1200.
			AddItemPicker(CWKLNG.NOWKT("IDC_ITEM_PICKER_GELADEN"), BelowPreviousElement, BelowPreviousElement, 0, Math.Max(999, m_PackAnz), null);
			((IWkStringItemContainer)GetElement(CWKLNG.NOWKT("IDC_ITEM_PICKER_GELADEN"))).CurrentItemIndex = m_PackAnz;

			ResumePageLayout(RootElement);
		}

		protected void OnLoeschen(object sender, EventArgs args)
		{
			// Only the yes answer clears the quantity; no leaves the picker as it is.
			ShowQuestion(LNG.DE(CWKLNG.WKT_(82445)), // Menge löschen?
				(s, r) => // ja
				{
					LoescheMengen();
				},
				(s1, r2) => // nein
				{
				}
			);
		}

		protected void LoescheMengen()
		{
			if (CAufgaben.m_IstBarzahler)
			{
				TourenUtils.WriteBarzahlerLog( this.GetType().Name + ".LoescheMengen " + m_ARTID + " Anz=" + m_PackAnz.ToString());
			}
			((IWkStringItemContainer)GetElement(CWKLNG.NOWKT("IDC_ITEM_PICKER_GELADEN"))).CurrentItemIndex = 0;
			// Clearing selects the first picker entry and then goes through OnOk, so the caller
			// sees an ordinary OK result rather than a separate delete result.
			OnOk(this, EventArgs.Empty);
		}

		public override void OnCancel(object sender, EventArgs args)
		{
			if (CAufgaben.m_IstBarzahler)
			{
				TourenUtils.WriteBarzahlerLog( this.GetType().Name + ".OnCancel " + m_ARTID + " Anz=" + m_PackAnz.ToString());
			}
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name)); // m_ModalEvent ist nicht gesetzt {0}.DoModal()?
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, WkModalDlgResult.Cancel);
			}
			Dispose();
		}
		private void OnOk(object sender, EventArgs args)
		{
			// Stops an OK that arrives after the page has become invalid.
			if (InstanceIsInvalid)
			{
				return;
			}
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name)); // m_ModalEvent ist nicht gesetzt {0}.DoModal()?
				ReturnToParent(false);
			}
			else
			{
				m_GrafikAdapter.ClearCurrentFocus();
				m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            	int iMenge;
				{
					IWkStringItemContainer mengenEdit = (IWkStringItemContainer)GetElement(CWKLNG.NOWKT("IDC_ITEM_PICKER_GELADEN"));
					// The count is the text of the selected entry converted to an int, not the
					// index itself.
					iMenge = mengenEdit.Items[mengenEdit.CurrentItemIndex].ToInt();
				}
				WkModalDlgResult res = new WkModalDlgResult(WkModalDlgResult.OK);
				// The caller finds the count as the only element of the int array in Value.
				res.Value = new int[]{iMenge};
				if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("LANRIRIO") ||
					WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("DALMEDOR") ||
					WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALMEVIA")) {
					// For example, 150 opens the question and 99 goes straight through. On OK the
					// callback logs, calls the handler and disposes. Abbruch passes no callback,
					// so the page stays open for another choice.
					if (iMenge > 99) {
						ShowMessageBoxFrage(LNG.DE(CWKLNG.WKT_(19711)), // Achtung
							LNG.DE(string.Format(CWKLNG.WKT_(84197), CWKLNG.NOWKT("99"))) + CWKLNG.BL + LNG.DE(CWKLNG.WKT_(84198)), // Die eingegebene Anzahl ist sehr hoch. Wollen Sie die oben angezeigte Zahl so übernehmen?
							LNG.DE(CWKLNG.WKT_(401)), // OK
							(s1, r1) =>
							{
								if (CAufgaben.m_IstBarzahler)
								{
									TourenUtils.WriteBarzahlerLog( this.GetType().Name + ".OnOk "  + m_ARTID + " Menge=" + iMenge.ToString());
								}
								m_ModalEvent(this, res);
								Dispose();
							},
							LNG.DE(CWKLNG.WKT_(72936)), // Abbruch
							null);
						// Returning here skips the Dispose below, which the confirmation callback
						// does instead.
						return;
					}
				}
				if (CAufgaben.m_IstBarzahler)
				{
					TourenUtils.WriteBarzahlerLog( this.GetType().Name + ".OnOk "  + m_ARTID + " Menge=" + iMenge.ToString());
				}
				m_ModalEvent(this, res);
			}
			Dispose();
		}

		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return ReturnToParent(refreshDialog);
		}

		#region Data members	----------------------------------------

		/// <summary>
		/// Set by DoModalNotBlocking. While it is null, OnOk and OnCancel show an error and return
		/// to the parent without a result.
		/// </summary>
		IWkModalDlgEventHandler m_ModalEvent;

		private string m_ARTID;
		private int    m_PackAnz;

		#endregion

	}
}
