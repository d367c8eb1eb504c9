/*
 * Shows one chooser per tour ID passed in. Picking a tour asks for confirmation, writes a Satzart
 * 100 message carrying that ID and sets the ping time to 10 while a notice is shown. When the
 * notice closes, the configured ping time is restored and the app returns to the main dialog. The
 * caller creates the page through ShowDialog and registers its result handler with
 * DoModalNotBlocking. Cancelling reports Cancel to that handler, or, when none was registered,
 * shows an error and returns to the parent.
 */
using Interfaces;
using PageBase;
using System;
namespace BusinessLogik
{
	public class CDialogTourenUebersichtAnfordern : PrabordBasePage, IWkModalDlg
	{
		public static CDialogTourenUebersichtAnfordern ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, JalreRio.CStringArray strArrTouren)
		{
			return new CDialogTourenUebersichtAnfordern(grafikAdapter, parent, strArrTouren);
		}
		private IWkModalDlgEventHandler m_ModalEvent;
		public new WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}
		private JalreRio.CStringArray m_strArrTouren = new JalreRio.CStringArray();
		public CDialogTourenUebersichtAnfordern(IWkGrafik grafikAdapter, IWkBasicDialog parent, JalreRio.CStringArray strArrTouren)
			: base(141, grafikAdapter, parent, true)
		{
			m_strArrTouren = strArrTouren;
			InitializePage();
		}
		/// <summary>
		/// One chooser per offered tour, named with its tour ID for OnTourAnfordern.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();

			SetTitel(JalreRio.LNG.DE(global::CWKLNG.WKT_(73095)));

			for (int i = 0; i < m_strArrTouren.GetSize(); i++)
			{
				string strTourID = m_strArrTouren.GetAt(i);
				AddChooser(strTourID, BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_TOUREN_NEU), strTourID, null, new JalreRio.WkEventHandler(OnTourAnfordern));
			}

			ResumePageLayout(RootElement);
		}

		public void OnTourAnfordern(object sender, EventArgs args)
		{
			// The sender's name is the tour ID, because InitializePage names each chooser after
			// its tour.
			string strTourID = ((IWkGrafikElement)sender).Name;
			string strMessage = global::CWKLNG.WKT_(73095) + global::CWKLNG.NOWKT("?") + global::CWKLNG.BL2 + global::CWKLNG.BRB + strTourID + global::CWKLNG.BRE;
			ShowQuestion(strMessage, delegate(object s1, EventArgs r1)
			{
				string strText = string.Format(global::CWKLNG.NOWKT("{0}"),
					strTourID);
				PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100(3, strText, 0);
				PrabordService.Instance.SetNewPingTime(10);
				string strMessageBox = string.Format(global::CWKLNG.WKT_(73723), strTourID);
				CHinweisDlg.ShowDialog(m_GrafikAdapter, this, strMessageBox, -1, 0, strTourID).DoModalNotBlocking(delegate(IWkModalDlg s3, WkModalDlgResult r3)
				{
					// This reads the configured ping time (default 120) and raises it to at least
					// 60, so a configured 30 becomes 60.
					int pingTime = WkSessionData.Instance.INI_Kommunikation.GetInt(global::CWKLNG.NOWKT("Server"), global::CWKLNG.NOWKT("pingtime"), 120);
					if(pingTime<60)
					{
						pingTime = 60;
					}
					PrabordService.Instance.SetNewPingTime(pingTime);
					((CMDEPage)s3).ReturnToThisPage(WkSessionData.Instance.m_PrabordDlg, true);
				});
			}, delegate(object s2, EventArgs r2)
			{
			});
		}
		public override void OnCancel(object sender, EventArgs args)
		{
			if (m_ModalEvent == null)
			{
				ShowError(JalreRio.LNG.DE(global::CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, WkModalDlgResult.Cancel);
			}
			// The page is disposed on both paths, after the handler or the parent has taken over.
			Dispose();
		}
		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return base.ReturnToParent(refreshDialog);
		}
	}
}
