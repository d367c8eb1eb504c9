/*
 * Text input page for a tracker number, titled "Tracker", that adds a button which fills the box
 * with a fixed dummy tracker value.
 */
using System;
using Interfaces;
using JalreRio;

namespace BusinessLogik
{
	/** ***************************************************************************************** **/
	/** ***************************************************************************************** **/
	/** ***************************************************************************************** **/
	public class CTextEingabeTrackerNummer : CTextEingabe
	{
		public static CTextEingabeTrackerNummer ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strInfoText, string strText, int iEditTextLines)
		{
			// As in CTextEingabeFahrerName, the line count is passed on without the cap of two
			// that CTextEingabe.ShowDialog applies.
			return new CTextEingabeTrackerNummer(grafikAdapter, parent, strInfoText, strText, iEditTextLines, LNG.DE("Tracker"));
		}

		/** ************************************************* **/
		public CTextEingabeTrackerNummer(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strInfoText, string strText, int iEditTextLines, string strTitel)
			: base(grafikAdapter, parent, strInfoText, strText, iEditTextLines, strTitel)
		{
		}

		/** ************************************************* **/
		protected override void AdditionalElements()
		{
			WkElementProperties props = EditTextProps(0.8);
			props.SetTextSize(WkEnvironment.Instance.PreferredTextSizeSmall);

			// A filler is placed between the text box and the button.
			AddFiller(AutoID, BelowPreviousElement, 2);
			AddChooser(CWKLNG.NOWKT("IDC_DUMMY_TRACKER"), BelowPreviousElement, props, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_FAHRER), LNG.DE("Dummy-Tracker"), null, new WkEventHandler(OnDummyTracker));
		}

		/** ************************************************* **/
		private void OnDummyTracker(object sender, EventArgs args)
		{
			// Replaces the whole box text, so anything typed before is lost.
			string strTracker = CWKLNG.NOWKT("GPS-Dummy");
			m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_TEXT")), strTracker);
		}

/*******************************/
	}
}
