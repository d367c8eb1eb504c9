/*
 * Text input page with an extra button that replaces the entered text with the current driver's
 * name from the setup. The button is shown only when such a name exists and the company setting
 * matches.
 */
using System;
using Interfaces;
using JalreRio;

namespace BusinessLogik
{
	/** ***************************************************************************************** **/
	/** ***************************************************************************************** **/
	/** ***************************************************************************************** **/
	public class CTextEingabeFahrerName : CTextEingabe
	{
		public static CTextEingabeFahrerName ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strInfoText, string strText, int iEditTextLines)
		{
			// Unlike CTextEingabe.ShowDialog, this passes iEditTextLines without the cap of two;
			// only the base constructor's minimum of one applies.
			return new CTextEingabeFahrerName(grafikAdapter, parent, strInfoText, strText, iEditTextLines, LNG.DE(CWKLNG.WKT_(73196)));
		}

		/** ************************************************* **/
		public CTextEingabeFahrerName(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strInfoText, string strText, int iEditTextLines, string strTitel)
			: base(grafikAdapter, parent, strInfoText, strText, iEditTextLines, strTitel)
		{
		}

		/** ************************************************* **/
		protected override void AdditionalElements()
		{
			// With no driver name there is no button, so OnSetzeFahrernamen is reachable only if a
			// name existed when the page was built.
			if (string.IsNullOrEmpty(TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strFahrer, false)))
				return;

			WkElementProperties props = EditTextProps(0.8);
			props.SetTextSize(WkEnvironment.Instance.PreferredTextSizeSmall);

			// The button to insert the driver name appears only for the company value compared
			// here; the default "VALRALIX" applies when the setting is missing.
			if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Firma"), CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("CALRILIA"))
			{
				AddChooser(CWKLNG.NOWKT("IDC_FAHRER_NAME"), BelowPreviousElement, props, m_GrafikAdapter.GetImage(PrabordBasePage.PrabordIcons.IDI_FAHRER), LNG.DE(CWKLNG.WKT_(75878)), null, new WkEventHandler(OnSetzeFahrernamen));
			}
		}

		/** ************************************************* **/
		private void OnSetzeFahrernamen(object sender, EventArgs args)
		{
			// The name is looked up again on each click and replaces the whole box text rather
			// than appending to it.
			string strFahrerName = TourenUtils.GetPersonNameVorname(CBcSetup.Instance.m_strFahrer, false);
			m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_TEXT")), strFahrerName);
		}

/*******************************/
	}
}
