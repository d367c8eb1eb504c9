/*
 * Shows two end-of-tour steps, the checklist and the vehicle weight entry, each marked done or not
 * done, and lets OK pass only when both are done. Each chooser opens a child dialog without
 * blocking. Its callback sets the matching flag and values, then RefreshDialog builds a fresh page
 * that carries the flags, the values and the caller's callback. After an OK result the caller can
 * read m_lTankfuellstand and m_strBemerkung from the page.
 */
using System;
using Interfaces;
using PageBase;
using WkDbInterface;
using JalreRio;

namespace BusinessLogik
{
	//##ModelId=46E7A26202DE
	public class CAuswahlKmBearbChecklist : PrabordBasePage, IWkModalDlg
	{
		/// <summary>
		/// Liefert eine neue Instanz von CAuswahlKmBearbChecklist.
		/// </summary>
		public static CAuswahlKmBearbChecklist ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
		{
			// Both steps start as not done with an empty remark; only RefreshDialog passes saved
			// state into the constructor.
			return new CAuswahlKmBearbChecklist(grafikAdapter, parent, false, false, 0, "");
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public CAuswahlKmBearbChecklist(IWkGrafik grafikAdapter, IWkBasicDialog parent,
			bool bCheckListeOK, bool bGewichtFahrzeugOK, long lTankfuellstand, string strBemerkung)
			: base(EnDialogName.CHECKLIST_DLG, grafikAdapter, parent, true)
		{
			m_bCheckListeOK = bCheckListeOK;
			m_bGewichtFahrzeugOK = bGewichtFahrzeugOK;
			m_lTankfuellstand = lTankfuellstand;
			m_strBemerkung = strBemerkung;

			// Falls die Checkliste nicht in geforderter Form existiert, weitermachen
			if (!CCheckListe.ShowCheckListe(CCheckListe.CHECKLISTE_TOUR_ENDE))
			{
				// With the flag set here, OnOk does not block on the checklist and its chooser
				// shows a checkmark.
				m_bCheckListeOK = true;
			}

			InitializePage();
		}

		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetTitel("");
			AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), OnCancel);
			AddMenueBarSpace(0.2, 0.1);
			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
			SetHeader();

			// Each step shows whether it is done; the texts are the ones OnOk reports for a missing step.
			AddChooser(CWKLNG.NOWKT("IDC_CHECKLISTE"), BelowPreviousElement,
				m_GrafikAdapter.GetImage(m_bCheckListeOK ? PrabordIcons.IDI_CHOOSER_SETTINGS_CHECKMARK : PrabordIcons.IDI_CHOOSER_SETTINGS_NOT_DONE),
				LNG.DE(CWKLNG.WKT_(90562)), null, new WkEventHandler(OnChecklisteBearbeiten));
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			AddChooser(CWKLNG.NOWKT("IDC_GEWICHT_FAHRZEUG"), BelowPreviousElement,
				m_GrafikAdapter.GetImage(m_bGewichtFahrzeugOK ? PrabordIcons.IDI_CHOOSER_SETTINGS_CHECKMARK : PrabordIcons.IDI_CHOOSER_SETTINGS_NOT_DONE),
				LNG.DE(CWKLNG.WKT_(90563)), null, new WkEventHandler(OnEingabeGewichtFahrzeug));
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

			ResumePageLayout(RootElement);
		}

		public void OnChecklisteBearbeiten(object sender, EventArgs args)
		{
			// Without a tour-end checklist the click does nothing, since the constructor already
			// marked the step as done.
			if (CCheckListe.ShowCheckListe(CCheckListe.CHECKLISTE_TOUR_ENDE))
			{
				// Checklistenpflicht
				CCheckListe.ShowDialog(
								m_GrafikAdapter,
								this,
								CCheckListe.CHECKLISTE_TOUR_ENDE,
								"",
								true).DoModalNotBlocking((s, r) =>
								{
									// Cancel closes the checklist and refreshes this page with the
									// flag unchanged; a status other than OK or Cancel changes
									// nothing.
									if (r.Status == WkModalDlgResult.CANCEL)
									{
										((IWkModalDlg)s).ReturnToParent(true);
										return;
									}
									// Flag ist erjetzt gesetzt
									else if (r.Status == WkModalDlgResult.OK)
									{
										m_bCheckListeOK = true;
										// RefreshDialog replaces this page so that the chooser
										// icon is redrawn as a checkmark.
										RefreshDialog();
									}
								});
			}
		}

		public void OnEingabeGewichtFahrzeug(object sender, EventArgs args)
		{
			//Fahrzeuggewichtsmeldung
			CKilometerBearb_2.ShowPage(m_GrafikAdapter,
					 this,
					 2, // Gewicht
					 0)
			.DoModalNotBlocking((s, r) =>
			{
				CKilometerBearb_2 page = (CKilometerBearb_2)s;

				bool ok = page.bOk;

				// An OK status is not enough on its own: the child's bOk must also be true,
				// otherwise the entry is treated like a cancel.
				if (r.Status == WkModalDlgResult.CANCEL || !ok)
				{
					((IWkModalDlg)s).ReturnToParent(true);
					return;
				}
				// The weight is truncated by the cast, e.g. 1234.9 becomes 1234, and is kept in
				// m_lTankfuellstand.
				m_lTankfuellstand = (long)((CKilometerBearb_2)(s)).m_dGewichtFahrzeug;
				m_strBemerkung = ((CKilometerBearb_2)(s)).m_strBemerkung;
				m_bGewichtFahrzeugOK = true;
				RefreshDialog();
			});
		}

		public override void RefreshDialog()
		{
			// The new page takes the same parent and the current state; the callback is copied
			// before this page is disposed.
			CAuswahlKmBearbChecklist page = new CAuswahlKmBearbChecklist(
				((CMDEPage)m_Parent).m_GrafikAdapter,
				m_Parent,
				m_bCheckListeOK,
				m_bGewichtFahrzeugOK,
				m_lTankfuellstand,
				m_strBemerkung);
			page.m_ModalEvent = m_ModalEvent;
			this.Dispose();
		}

		private void OnOk(object sender, EventArgs args)
		{
			// The checklist is checked before the weight, so with both steps missing only the
			// checklist message appears.
			if (!m_bCheckListeOK)
			{
				ShowError(CWKLNG.WKT_(90562));
				return;
			}
			if (!m_bGewichtFahrzeugOK)
			{
				ShowError(CWKLNG.WKT_(90563));
				return;
			}
			// Without a callback from DoModalNotBlocking the page shows an error naming its type
			// and returns to the parent; it is disposed in both branches.
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
				m_ModalEvent(this, WkModalDlgResult.Ok);
			this.Dispose();
		}

		public override void OnCancel(object sender, EventArgs args)
		{
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
				m_ModalEvent(this, WkModalDlgResult.Cancel);
			this.Dispose();
		}

		//##ModelId=47CDE31F0020
		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return ReturnToParent(refreshDialog);
		}

		#region inst vars

		private bool m_bCheckListeOK;
		private bool m_bGewichtFahrzeugOK;

		public long m_lTankfuellstand;

		public string m_strBemerkung;

		// the given Callback Function
		private IWkModalDlgEventHandler m_ModalEvent;

		#endregion inst vars
	}
}
