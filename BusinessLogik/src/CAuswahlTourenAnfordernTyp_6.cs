/*
 * Shows a modal page with two choosers, dispo tour and empty tour, and a cancel item in the menu
 * bar. A tap on either chooser stores the matching type in m_eTourTyp. OnOk then sends Ok to the
 * handler registered through DoModalNotBlocking and disposes the page. The handler has to be
 * registered before the user taps anything. Without one, both OnOk and OnCancel show an error and
 * return to the parent instead of sending a result.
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
	/// Asks which kind of tour to request. The caller reads m_eTourTyp after an Ok result.
	/// </summary>
	public class CAuswahlTourenAnfordernTyp_6 : PrabordBasePage, IWkModalDlg
	{
		/// <summary>
		/// Only builds the page, since the constructor calls InitializePage. The caller still
		/// chains DoModalNotBlocking to receive the result.
		/// </summary>
		public static CAuswahlTourenAnfordernTyp_6 ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
		{
			return new CAuswahlTourenAnfordernTyp_6(grafikAdapter, parent);
		}
		/// <summary>
		/// An enum field starts at 0, which is eDispoTour. After a Cancel result it therefore still
		/// reads eDispoTour unless a chooser set it earlier.
		/// </summary>
		public eTourTyp m_eTourTyp;

		// Dient zum Weiterleiten des Ergebnisses
		IWkModalDlgEventHandler m_ModalEvent;

		public CAuswahlTourenAnfordernTyp_6(IWkGrafik grafikAdapter, IWkBasicDialog parent)
			: base((Int32)CURRENT_TABLET_DIALOG.TABLET__DIALOG__AUSWAHL_TOUREN_ANFORDERN_TYP_6,
				grafikAdapter, parent, true)
		{
			InitializePage();
		}
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), OnCancel);
			AddMenueBarSpace(0.7, 0.2);

			// The chooser text is the enum member name from ToString, e.g. "eDispoTour".
			AddChooser(CWKLNG.NOWKT("IDC_DISPO_TOUR"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_TOUR),
				eTourTyp.eDispoTour.ToString(), null, new WkEventHandler(OnDispoTour));
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			AddChooser(CWKLNG.NOWKT("IDC_LEERE_TOUR"), BelowPreviousElement, m_GrafikAdapter.GetImage(PrabordIcons.IDI_NEUE_TOUR),
				eTourTyp.eLeereTour.ToString(), null, new WkEventHandler(OnLeereTour));
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

			ResumePageLayout(RootElement);
		}

		/// <summary>
		/// The numbers are fixed, since callers may store or compare them.
		/// </summary>
		public enum eTourTyp
		{
			eDispoTour =  0,
			eLeereTour =  1
		}

		#region Buttons

		/// <summary>
		/// Returns this so the call can be chained directly onto ShowDialog.
		/// </summary>
		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		public void OnDispoTour(Object sender, EventArgs args)
		{
			// The field is set before OnOk raises the result, so the handler sees the chosen type.
			m_eTourTyp = eTourTyp.eDispoTour;
			OnOk(sender, args);
		}

		public void OnLeereTour(Object sender, EventArgs args)
		{
			m_eTourTyp = eTourTyp.eLeereTour;
			OnOk(sender, args);
		}

		void OnOk(Object sender, EventArgs args)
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
			// Dispose runs in both branches, after the handler has returned.
			Dispose();
		}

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


		bool IWkModalDlg.ReturnToParent(Boolean refreshDialog)
		{
			return base.ReturnToParent(refreshDialog);
		}
	}
}
