/*
 * Offers three measurement choosers for unloading and, when the current activity has a checklist,
 * a menu item that opens it. Each chooser first opens tank identification. An Ok there opens the
 * matching entry dialog, and only an Ok from that second dialog reaches OnOk. OnOk hides the
 * keyboard, sends Ok to the handler set by DoModalNotBlocking and disposes this page. A Cancel at
 * either child step only sends that child back with a refresh; this page reports nothing and stays
 * open. The Cancel menu item closes the page and reports Cancel.
 */
using System;
using BusinessLogik;
using Interfaces;
using WkDbInterface;
using JalreRio;

using PageBase;

namespace BusinessLogik
{
	/// <summary>
	/// Picks how unloading is measured: scale, manometer or flowmeter. Like the loading dialog,
	/// tank identification comes first, and Ok follows only once the second step returns Ok.
	/// </summary>
	public class CAuswahlTypRueckerfassung_2 : PrabordBasePage, IWkModalDlg
	{
		/// <summary>
		/// Only constructs the page, since the constructor already calls InitializePage. The caller
		/// must still chain DoModalNotBlocking to get a result.
		/// </summary>
		public static CAuswahlTypRueckerfassung_2 ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
		{
			return new CAuswahlTypRueckerfassung_2(grafikAdapter, parent);
		}

		// Dient zum Weiterleiten des Ergebnisses
		IWkModalDlgEventHandler m_ModalEvent;

		public CAuswahlTypRueckerfassung_2(IWkGrafik grafikAdapter, IWkBasicDialog parent)
			: base((Int32)CURRENT_TABLET_DIALOG.TABLET__DIALOG__AUSWAHL_TYP_RUECKERFASSUNG_2,
				grafikAdapter, parent, true)
		{
			InitializePage();
		}

		#region Buttons

		/// <summary>
		/// Returns this for chaining. If it is never called, OnOk and OnCancel show an error and
		/// return to the parent instead.
		/// </summary>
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
			// The menu item is keyed by the current activity, whose checklist OnChecklisteZurTaetigkeit opens.
			int iTaetigkeit = ThreadData.Instance.m_nCurActivity;
			// The checklist item is added only when CCheckListe.ShowCheckListe accepts the
			// checklist id of this activity. Otherwise the menu bar holds only the cancel item.
			if (CCheckListe.ShowCheckListe(TourenUtils.GetAktionCheckListenID(iTaetigkeit)))
			{
				AddMenueBarItem(iTaetigkeit.ToString(), CMDEPage.VISIBLE, TourenUtils.GetAktionBez(iTaetigkeit), new EventHandler(OnChecklisteZurTaetigkeit));
			}

			// Each chooser's text is its handler's name via nameof, e.g. "OnEntladenWaage".
			AddChooser(CWKLNG.NOWKT("IDC_ENTLADEN_WAAGE"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_TANK_KUNDE),
				nameof(OnEntladenWaage), null, new WkEventHandler(OnEntladenWaage));
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			AddChooser(CWKLNG.NOWKT("IDC_ENTLADEN_MANOMETER"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_TANK_KUNDE),
				nameof(OnEntladenManometer), null, new WkEventHandler(OnEntladenManometer));
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			AddChooser(CWKLNG.NOWKT("IDC_ENTLADEN_FLOWMETER"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_TANK_KUNDE),
				nameof(OnEntladenFlowmeter), null, new WkEventHandler(OnEntladenFlowmeter));
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

			ResumePageLayout(RootElement);
		}

		public void OnEntladenWaage(Object sender, EventArgs args)
		{
			CTankIdentifikation.ShowDialog(m_GrafikAdapter, this)
			.DoModalNotBlocking((s, r) =>
			{
				// Cancelling tank identification calls ReturnToParent(true) on the identification
				// dialog and sends no result to this page's handler.
				if (r.Status == WkModalDlgResult.CANCEL)
				{
					s.ReturnToParent(true);
					return;
				}


				// Open RueckerfassungWaage
				if (r.Status == WkModalDlgResult.OK)
				{
					// Scale maps to CRueckerfassung_2a, manometer to CRueckerfassung_2, flowmeter
					// to CRueckerfassung_2b. Keep these names in line with the buttons.
					CRueckerfassung_2a.ShowDialog(m_GrafikAdapter, this)
					.DoModalNotBlocking((s2, r2) =>
					{
						if (r2.Status == WkModalDlgResult.CANCEL)
						{
							// Cancelling the measurement step returns to this choice, so another
							// method can be picked.
							s2.ReturnToParent(refreshDialog: true);
							return;
						}

						// A status that is neither OK nor CANCEL does nothing here, so every
						// dialog stays open.
						if (r2.Status == WkModalDlgResult.OK)
						{
							OnOk(this, EventArgs.Empty);
						}
					});
				}
			});
		}

		public void OnEntladenManometer(Object sender, EventArgs args)
		{
			CTankIdentifikation.ShowDialog(m_GrafikAdapter, this)
			.DoModalNotBlocking((s, r) =>
			{
				if (r.Status == WkModalDlgResult.CANCEL)
				{
					s.ReturnToParent(true);
					return;
				}


				// Open RueckerfassungManometer
				if (r.Status == WkModalDlgResult.OK)
				{
					CRueckerfassung_2.ShowDialog(m_GrafikAdapter, this)
					.DoModalNotBlocking((s2, r2) =>
					{
						if (r2.Status == WkModalDlgResult.CANCEL)
						{
							s2.ReturnToParent(refreshDialog: true);
							return;
						}

						if (r2.Status == WkModalDlgResult.OK)
						{
							OnOk(this, EventArgs.Empty);
						}
					});
				}
			});
		}

		public void OnEntladenFlowmeter(Object sender, EventArgs args)
		{
			CTankIdentifikation.ShowDialog(m_GrafikAdapter, this)
			.DoModalNotBlocking((s, r) =>
			{
				if (r.Status == WkModalDlgResult.CANCEL)
				{
					s.ReturnToParent(true);
					return;
				}


				// Open RueckerfassungFlowmeter
				if (r.Status == WkModalDlgResult.OK)
				{
					CRueckerfassung_2b.ShowDialog(m_GrafikAdapter, this)
					.DoModalNotBlocking((s2, r2) =>
					{
						if (r2.Status == WkModalDlgResult.CANCEL)
						{
							s2.ReturnToParent(refreshDialog: true);
							return;
						}

						if (r2.Status == WkModalDlgResult.OK)
						{
							OnOk(this, EventArgs.Empty);
						}
					});
				}
			});
		}

		public void OnChecklisteZurTaetigkeit(Object sender, EventArgs args)
		{
			// The activity key is the menu element's name with every "menue_" removed, e.g.
			// "menue_Entladen" gives "Entladen".
			string menuName = ((IWkGrafikElement) sender).Name;
			menuName = menuName.Replace(CWKLNG.NOWKT("menue_"), "");
			// The current page is passed as the checklist's parent, and the stripped menu name is
			// passed as the activity.
			CCheckListe.ChecklisteZurTaetigkeit(m_GrafikAdapter, this, menuName, true);
		}

		void OnOk(Object sender, EventArgs args)
		{
			// The keyboard is hidden before anything else, whether or not a handler is set.
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			if (null == m_ModalEvent)
			{
				ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), new Object[] { GetType().Name }));
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent.Invoke(this, WkModalDlgResult.Ok);
			}
			// The page is disposed in both branches, including after the error message.
			Dispose();
		}

		public override void OnCancel(Object sender, EventArgs args)
		{
			// This cancel path closes the page and reports Cancel, unlike a cancel inside a child
			// step.
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			if (null == m_ModalEvent)
			{
				ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), new Object[] { GetType().Name }));
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent.Invoke(this, WkModalDlgResult.Cancel);
			}
			Dispose();
		}

		#endregion


		/// <summary>
		/// Passes the interface call, with the same refresh flag, to the base page's
		/// ReturnToParent.
		/// </summary>
		bool IWkModalDlg.ReturnToParent(Boolean refreshDialog)
		{
			return base.ReturnToParent(refreshDialog);
		}
	}
}
