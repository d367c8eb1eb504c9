/*
 * Shows a modal page listing rows from the VEStatus table as choosers and reports which status the
 * user picked. InsertListStatusAuswahl builds the SQL during construction; the context number and
 * the configured Firma value decide which VESTAT_ID range is shown. The caller must register a
 * handler through DoModalNotBlocking. A click stores the status ID parsed from the chooser's name
 * and reports OK to that handler; cancelling reports Cancel. If no handler was registered, either
 * action shows an error and returns to the parent page.
 */
using System;
using DialogUtilities;
using JalreRio;
using Interfaces;
using PageBase;

namespace BusinessLogik
{
	public class CVEStatusAuswahlKontext : PrabordBasePage, IWkModalDlg
	{
		/// <summary>
		/// These context numbers pick which VESTAT_ID range InsertListStatusAuswahl appends to the
		/// query; the default context adds no range of its own.
		/// </summary>
		public static readonly int m_iKontextDefault = 0;
		public static readonly int m_iKontextQuelleStornieren = 1;
		public static readonly int m_iKontextTankStornieren = 2;
		public static readonly int m_iKontextQuelleAendern = 3;
		public static readonly int m_iKontextNullEntladung = 4;
		public static readonly int m_iKontextBTLieferungNichtMoeglich = 5;

        private int m_iKontext;

        /// <summary>
        /// Stays -1 until a list item is clicked, then holds the ID parsed from that chooser's
        /// name.
        /// </summary>
        public int m_iStatusID { get; private set; }

        /// <summary>
        /// Each chooser is named with this prefix plus its status ID, and GetStatus cuts off
        /// exactly status_tagLen characters, so the two must stay in step.
        /// </summary>
        static readonly string status_tag = CWKLNG.NOWKT("IDC_STATUS_");
        static int status_tagLen = status_tag.Length;

        private IWkModalDlgEventHandler m_ModalEvent;

        /// <summary>
        /// Only constructs the page; results arrive only after the caller also passes a handler to
        /// DoModalNotBlocking.
        /// </summary>
        public static CVEStatusAuswahlKontext ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iKontext)
        {
            return new CVEStatusAuswahlKontext(grafikAdapter, parent, iKontext);
        }
//BEGIN_KONTEXT
		public CVEStatusAuswahlKontext(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iKontext) 
			: base(346, grafikAdapter, parent, true)
		{
			m_iStatusID = -1;
			m_iKontext = iKontext;
			InitializePage();
        }

        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            // OnCancel and OnClickListItem both report to the handler stored here; returning this
            // lets the call be chained onto ShowDialog.
            m_ModalEvent = weiter;
            return this;
        }
//END_KONTEXT

		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetTitel(LNG.DE(CWKLNG.WKT_(73228)));
			AddMenueBarItem(PrabordIcons.IDI_CANCEL, CMDEPage.VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
			AddFiller(AutoID, CMDEPage.PlaceNotSpecified, 1);
			InsertListStatusAuswahl();
			ResumePageLayout(RootElement);
		}

		public override void OnDestroy()
		{
			EventLog(LNG.DE(CWKLNG.WKT_(72971), this.GetType().ToString()));
		}

		/// <summary>
		/// Reports Cancel to the handler if there is one, otherwise shows an error and goes back;
		/// in both cases the page is then disposed.
		/// </summary>
		public override void OnCancel(object sender, EventArgs args)
		{
            
            if (m_ModalEvent == null)
            {
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
			{
				
				m_ModalEvent(this, WkModalDlgResult.Cancel);
			}
			this.Dispose();
		}

        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return base.ReturnToParent(refreshDialog);
		}

		public static int GetStatus(IWkGrafikElement elem)
		{
			// For example, a chooser named with the prefix plus "153" yields 153.
			return WkUtil.ToInt(StringUtils.Substring(elem.Name, status_tagLen));
		}

		public void OnClickListItem(object sender, EventArgs e)
		{
			IWkGrafikElement cSender = (IWkGrafikElement)sender;

			// Set before the handler is called, so the handler can read m_iStatusID from the
			// dialog it receives.
			m_iStatusID = GetStatus(cSender);

			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182),GetType().Name));
				ReturnToParent(false);
			}
			else
			{
				WkModalDlgResult result = new WkModalDlgResult(WkModalDlgResult.OK);
				m_ModalEvent(this, result);
			}
			this.Dispose();
		}

		/// <summary>
		/// Status IDs 100 and 200 are always excluded. Any context that is not the default narrows
		/// the list to an ID range; an unmatched non-default context keeps 0 to 99999.
		/// </summary>
		void InsertListStatusAuswahl()
		{
			var widgetConverter = new CLaden.VE_STATUS_ToImageConverter(m_GrafikAdapter);

			int iCount = 0;
			CDbCursorSql statusCursor = new CDbCursorSql();
			var statusSql = CWKLNG.NOWKT("SELECT VESTAT_ID, VESTAT_BEZEICHNUNG FROM VEStatus");
			statusSql += CWKLNG.NOWKT(" WHERE (VESTAT_ID <> 100) AND (VESTAT_ID <> 200)");
			if (m_iKontext != m_iKontextDefault)
			{
				int iStartRange = 0;
				int iEndRange = 99999;

                if (m_iKontext == m_iKontextQuelleStornieren)
                {
                    iStartRange = 211;
                    iEndRange = 220;
                    var ca_TORTARA = WkSessionData.Instance.INI_Ablauf.GetString(
                        CWKLNG.NOWKT("Allgemein"),
                        CWKLNG.NOWKT("Firma"),
                        CWKLNG.NOWKT("VALRALIX"));

                    if (ca_TORTARA == CWKLNG.NOWKT("TORTARA"))
                    {
                        iStartRange = 201;
                        iEndRange = 299;
                    }
                }
				else if (m_iKontext == m_iKontextTankStornieren)
				{
					iStartRange = 131;
					iEndRange = 140;

					if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 0) == (int)E_GasRueckerfassen.Tausch)
					{
                        // The upper bound is 149 when GasRueckerfassen equals Tausch. The Firma
                        // check below can still replace the whole range with 101 to 199.
                        iEndRange = 149;
					}
                    var ca_TORTARA = WkSessionData.Instance.INI_Ablauf.GetString(
                        CWKLNG.NOWKT("Allgemein"),
                        CWKLNG.NOWKT("Firma"),
                        CWKLNG.NOWKT("VALRALIX"));

                    if (ca_TORTARA == CWKLNG.NOWKT("TORTARA"))
                    {
                        iStartRange = 101;
                        iEndRange = 199;
                    } 
                }
				else if (m_iKontext == m_iKontextNullEntladung)
				{
					iStartRange = 151;
					iEndRange = 169;
                }
                else if (m_iKontext == m_iKontextQuelleAendern)
				{
					iStartRange = 221;
					iEndRange = 230;
                }
                else if (m_iKontext == m_iKontextBTLieferungNichtMoeglich)
                {
                    iStartRange = 101;
                    iEndRange = 105;
                }

				// For example, the QuelleAendern context appends " AND (VESTAT_ID >= 221) AND
				// (VESTAT_ID <= 230)".
				var rangeCondition = string.Format(CWKLNG.NOWKT(" AND (VESTAT_ID >= {0}) AND (VESTAT_ID <= {1})"), iStartRange, iEndRange);
				statusSql += rangeCondition;
			}
			else if (WkSessionData.Instance.INI_Ablauf.GetString(
						CWKLNG.NOWKT("Allgemein"),
						CWKLNG.NOWKT("Firma"),
						CWKLNG.NOWKT("VALRALIX")) == CWKLNG.NOWKT("SOLVONOR"))
			{
                statusSql += CWKLNG.NOWKT(" AND (VESTAT_ID >= 150) AND (VESTAT_ID <= 199)");
            }
			
			
			statusSql += CWKLNG.NOWKT(" ORDER BY VESTAT_ID");
			statusCursor.Open(statusSql);
			// With no matching rows, a message label is added and an info box offers two actions.
			// The first writes a Satzart100 record with DatenDraussen, shows a toast and cancels.
			// The second only cancels.
			if(!statusCursor.MoveFirst())
			{
				AddLabel(
					CWKLNG.NOWKT("IDC_MESSAGE"),
					BelowPreviousElement, 
					CMDEPage.Size_WrapContent,
					LNG.DE(CWKLNG.WKT_(73234)),
					NullWkEventHandler);

				{
					IWkMessageBox messageBox;
					messageBox = m_GrafikAdapter.CreateMessageBox();

					messageBox.ShowMessageBox2(
						(int)eMessageBoxType.MSGBOXTYPE_BY2_INFO,
						LNG.DE(CWKLNG.WKT_(96075)),
						LNG.DE("Für diese Operation sind unzureichend Stammdaten vorhanden!"),
						LNG.DE(CWKLNG.WKT_(73077)),
						(s1, r1) => {
									PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart100((int)EStrV110_118.DatenDraussen, "", 0);
									m_GrafikAdapter.ShowToast(LNG.DE(CWKLNG.WKT_(96076)) + CWKLNG.NOWKT(" ..."), true);
									this.OnCancel(this, EventArgs.Empty);
									},
						LNG.DE(CWKLNG.WKT_(19109)),
						(s3, r3) => {
										this.OnCancel(this, EventArgs.Empty);
									},
						null,
						(s3, r3) => {
										//EMPTY eventhandler
									}
						);
				}
				
			}
			else
			{
				do
				{
					// The ID is read as text because it becomes part of the chooser's name and is
					// also passed to the image converter and the translation lookup.
					String statusID = statusCursor.GetString(CWKLNG.NOWKT("VESTAT_ID"));
					String statusBezeichnung = statusCursor.GetString(CWKLNG.NOWKT("VESTAT_BEZEICHNUNG"));
						
					AddChooser(
						status_tag + statusID,
						BelowPreviousElement,
						(IWkImage)widgetConverter.Convert(iCount++, typeof(IWkImage), statusID),
						PrabordBasePage.StammdatenUebersetzung((int)EWkFT.VEStatus, statusID, statusBezeichnung),
						null,
						new WkEventHandler(OnClickListItem));
				}
				while(statusCursor.MoveNext());
			}
        }
	}
}
