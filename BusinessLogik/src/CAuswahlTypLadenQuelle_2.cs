/*
 * Lets the user choose between loading from a source with a scale and loading without one. Both
 * paths first run CTankIdentifikation, then a quantity dialog: CLademengeQuelleErfassen_2 with the
 * scale, CLademengeQuelleErfassen_2a without it. Cancelling either child returns from that child
 * with refresh, leaving the user on this choice. Ok from the quantity dialog ends this page with
 * Ok through the handler stored by DoModalNotBlocking.
 */
using System;
using BusinessLogik;
using Interfaces;
using WkDbInterface;
using JalreRio;

using PageBase;

namespace BusinessLogik
{
	public class CAuswahlTypLadenQuelle_2 : PrabordBasePage, IWkModalDlg
	{
		public static CAuswahlTypLadenQuelle_2 ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
		{
			return new CAuswahlTypLadenQuelle_2(grafikAdapter, parent);
		}

		// Dient zum Weiterleiten des Ergebnisses
		IWkModalDlgEventHandler m_ModalEvent;

		public CAuswahlTypLadenQuelle_2(IWkGrafik grafikAdapter, IWkBasicDialog parent)
			: base((Int32)CURRENT_TABLET_DIALOG.TABLET__DIALOG__AUSWAHL_TYP_LADEN_QUELLE_2,
				grafikAdapter, parent, true)
		{
			InitializePage();
		}

		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetTitel("");
			AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), OnCancel);
			AddMenueBarSpace(0.2, 0.1);

			// The chooser content is the handler method's name as a string; a tap runs that
			// method.
			AddChooser(CWKLNG.NOWKT("IDC_LADEN_MIT_WAAGE"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_TANK_QUELLE),
				nameof(OnLadenMitWaage), null, new WkEventHandler(OnLadenMitWaage));
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			AddChooser(CWKLNG.NOWKT("IDC_LADEN_OHNE_WAAGE"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_TANK_QUELLE),
				nameof(OnLadenOhneWaage), null, new WkEventHandler(OnLadenOhneWaage));
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

			ResumePageLayout(RootElement);
		}

		#region Buttons

		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		/// <summary>
		/// Laden mit Waage identifiziert den Tank
		/// und geht dann an die Lademengen-Erfassung weiter
		/// </summary>
		public void OnLadenMitWaage(Object sender, EventArgs args)
		{
			CTankIdentifikation.ShowDialog(m_GrafikAdapter, this)
			.DoModalNotBlocking((s, r) =>
			{
				// Cancelling the identification closes that child with refresh, back onto this
				// choice.
				if (r.Status == WkModalDlgResult.CANCEL)
				{
					s.ReturnToParent(true);
					return;
				}


				// Open LademengeQuelleErfassen
				if (r.Status == WkModalDlgResult.OK)
				{
					CLademengeQuelleErfassen_2.ShowDialog(m_GrafikAdapter, this)
					.DoModalNotBlocking((s2, r2) =>
					{
						if (r2.Status == WkModalDlgResult.CANCEL)
						{
							s2.ReturnToParent(refreshDialog: true);
							return;
						}

						if (r2.Status == WkModalDlgResult.OK)
						{
							// Only a confirmed quantity ends this page; OnOk reports Ok and
							// disposes it.
							OnOk(this, EventArgs.Empty);
						}
					});
				}
			});
		}

		/// <summary>
		/// Laden ohne Waage
		/// identifiziert den Tank
		/// und geht dann an die Lademengen-Erfassung weiter
		/// </summary>
		public void OnLadenOhneWaage(Object sender, EventArgs args)
		{
			CTankIdentifikation.ShowDialog(m_GrafikAdapter, this)
			.DoModalNotBlocking((s, r) =>
			{
				if (r.Status == WkModalDlgResult.CANCEL)
				{
					s.ReturnToParent(true);
					return;
				}


				// Open LademengeQuelleErfassen
				if (r.Status == WkModalDlgResult.OK)
				{
					// Same sequence as loading with a scale, except this quantity dialog is used.
					CLademengeQuelleErfassen_2a.ShowDialog(m_GrafikAdapter, this)
					.DoModalNotBlocking((s2, r2) =>
						{
							if (r2.Status == WkModalDlgResult.CANCEL)
							{
								s2.ReturnToParent(refreshDialog: true);
								return;
							}

							if (r2.Status == WkModalDlgResult.OK)
							{
								// Ends this page with Ok exactly as the scale path does.
								OnOk(this, EventArgs.Empty);
							}
						});
				}
			});
		}

		/// <summary>
		/// Without a handler, shows an error and returns to the parent; in both cases the page is
		/// disposed afterwards.
		/// </summary>
		private void OnOk(Object sender, EventArgs args)
		{
			if (null == m_ModalEvent)
			{
				ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), new Object[] { GetType().Name }));
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent.Invoke(this, WkModalDlgResult.Ok);
			}
			Dispose();
		}

		/// <summary>
		/// Reached from the menu bar; reports Cancel to the handler, or an error without one, then
		/// disposes the page.
		/// </summary>
		public override void OnCancel(Object sender, EventArgs args)
		{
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
		/// Explicit interface implementation that forwards to the base page's ReturnToParent.
		/// </summary>
		bool IWkModalDlg.ReturnToParent(Boolean refreshDialog)
		{
			return base.ReturnToParent(refreshDialog);
		}
	}
}
