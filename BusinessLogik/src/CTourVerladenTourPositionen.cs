/*
 * Shows one tour's positions as a loading checklist and lets the user finish loading the tour,
 * split it, or open a single position. The constructor splits the tour ID into number and date and
 * starts a remote login and tour fetch through LagfunkHandler if no XML was passed in. When the
 * data arrives, RefreshDialog builds a fresh instance from the XML and disposes the current one.
 * InitializePage then turns the XML into an HTML table, one row per position, marking whether each
 * position is fully loaded. OK, split and cancel all end through DialogBeenden or OnCancel, which
 * report to the handler given to DoModalNotBlocking and dispose the page.
 */
using System;
using System.Collections.Generic;

using JalreRio;
using Interfaces;
using Valralix.RemotingUtils;

namespace BusinessLogik
{
	public class CTourVerladenTourPositionen : ObdemexBasePage, IWkChanged, IWkModalDlg
	{
		/// <summary>
		/// Full tour ID as passed in; the constructor derives m_strTourNummer and m_strTourDatum
		/// from it.
		/// </summary>
		private string				      m_strTourID;
		private string 					  m_strTourNummer;
		private string 				  	  m_strTourDatum;
		private string				      m_strTourBez;
		private string					  m_selectedBranch;
		/// <summary>
		/// Raw tour data XML; null means it has not been loaded yet, and setting it back to null
		/// makes the next rebuild fetch it again.
		/// </summary>
		private string					  m_strTourListXML;
		/// <summary>
		/// Completion callback stored by DoModalNotBlocking; DialogBeenden and OnCancel fall back
		/// to an error message when it is null.
		/// </summary>
		private IWkModalDlgEventHandler	  m_ModalEvent = null;
		/// <summary>
		/// True only if every position had all its units loaded when InitializePage last built the
		/// list.
		/// </summary>
		private bool						m_Completed;

		public  bool Error				      { get; private set; } = false;
		/// <summary>
		/// Set by the OK path and the finish callbacks to show whether the tour counted as
		/// completely loaded.
		/// </summary>
		public  bool Fertig				      { get; private set; } = false;
		/// <summary>
		/// Raised through SetChanged by child dialogs and copied into the replacement instance by
		/// RefreshDialog.
		/// </summary>
		public  bool Changed					{ get; private set; } = false;


		#region IWkChanged Members
		public void SetChanged()
		{
			Changed = true;
		}
		#endregion

		/// <summary>
		/// Parsed positions in display order; the "$POS" index in each HTML row is an index into
		/// this list.
		/// </summary>
		private List<TourDataRec> lstTourData;


		/// <summary>
		/// Initializes the remote handler and points it at the server named in the communication
		/// INI file, as "servername:port" with port 12000 by default. User and password are passed
		/// empty. Either failure shows its own error text and returns false.
		/// </summary>
		public static bool Init(IWkGrafik gr)
		{
			bool bOk = LagfunkHandler.Instance.Init();

			if (!bOk)
			{
				gr.ShowError(CWKLNG.WKT_(5886), null);
			}
			else
			{
				string user = "";
				string passwd = "";
				int port = WkSessionData.Instance.INI_Kommunikation.GetInt("LagfunkServer", "serverport", 12000);
				string URL = WkSessionData.Instance.INI_Kommunikation.GetString("LagfunkServer", "servername", "http://203.0.113.10");
				URL += ":" + port.ToString();

				bOk = LagfunkHandler.Instance.Configure(URL, passwd, user);
				if (!bOk)
				{
					gr.ShowError(CWKLNG.WKT_(101898), null);
				}
			}
			return bOk;

		}
		

		/// <summary>
		/// Chains two remote calls: login for the branch and, only after the login succeeds, the
		/// tour data request for number and date. A failure or exception from either step goes to
		/// the same OnFail or OnException handler, so callers cannot tell which step failed. The
		/// return value is the one from the Login call.
		/// </summary>
		public static bool LoadData(IWkGrafik gr, string tournummer, string tourdatum, string selectedBranch, EventHandler OnSuccess, EventHandler OnFail, EventHandler OnException)
		{
			bool bOk;
			bOk = LagfunkHandler.Instance.Login(selectedBranch,
				//success
				(s1, r1) =>
				{
					bOk = LagfunkHandler.Instance.GetTourData(tournummer, tourdatum,
						//success
						(l1, e1) =>
						{
							OnSuccess?.Invoke(l1, e1);
						},
						//fail
						(l2, e2) =>
						{
							OnFail?.Invoke(l2, e2);
						},
						//error
						(l3, e3) =>
						{
							OnException?.Invoke(l3, e3);
						});
				},
				//fail
				(s2, r2) =>
				{
					OnFail?.Invoke(s2, r2);
				},
				//error
				(s3, r3) =>
				{
						OnException?.Invoke(s3, r3);
				});

			return bOk;
		}


		public static CTourVerladenTourPositionen ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strTourId, string strTourBez, string selectedBranch)
		{
			return new CTourVerladenTourPositionen(grafikAdapter, parent, strTourId, strTourBez, selectedBranch, null);
		}
		
		public static CTourVerladenTourPositionen ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strTourId, string strTourBez, string selectedBranch, string res)
		{
			return new CTourVerladenTourPositionen(grafikAdapter, parent, strTourId, strTourBez, selectedBranch, res);
		}
		

		/// <summary>
		/// The base is created with the page layout before the fields are set, and InitializePage
		/// runs last so that it can already see any XML passed in.
		/// </summary>
		public CTourVerladenTourPositionen(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strTourId, string strTourBez, string selectedBranch, string res)
			: base(Resource.Layout.CTourVerladenTourPositionen, grafikAdapter, parent, true)
		{
			this.m_strTourBez = strTourBez;
			this.m_strTourID = strTourId;
			this.m_strTourListXML = res;

			this.m_selectedBranch = selectedBranch;

			// Everything before the first slash is the tour number and the rest is the date part,
			// so "17/0815" gives "17" and "0815". Without a slash the whole ID is the number and
			// the date is empty.
			int iTourOffset = strTourId.IndexOf("/");
			if (iTourOffset >= 0)
			{
				this.m_strTourNummer = StringUtils.Substring(strTourId, 0, iTourOffset);
				this.m_strTourDatum = StringUtils.Substring(strTourId, iTourOffset + 1);
			
			}
			else
			{
				this.m_strTourNummer = strTourId;
				this.m_strTourDatum = string.Empty;
			}

			InitializeData();
			InitializePage();
		}

		/// <summary>
		/// Hides the base version; it only stores the handler and returns at once, and the handler
		/// is called later when the page closes.
		/// </summary>
		public new PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			this.m_ModalEvent = weiter;
			return this;
		}

		/// <summary>
		/// Starts a remote load only when no XML was handed in, so instances built by RefreshDialog
		/// reuse the data they were given.
		/// </summary>
		private void InitializeData()
		{
			if (m_strTourListXML == null)
			{
				LoadData(this.m_GrafikAdapter, this.m_strTourNummer, this.m_strTourDatum, this.m_selectedBranch,
					//success
					(s1, r1) =>
					{
						WkRemoteEventArgs args = (WkRemoteEventArgs)r1;
						this.m_strTourListXML = (string)args.Value.Data;

						// Löst bei xamarin.android RunOnUiThread bei Initializing of page wieder den Run ... aus
						m_GrafikAdapter.RunOnUiThread(() => RefreshDialog());
					},
					//fail
					(s2, r2) =>
					{
						// On failure the payload is a CWkErr; its message is logged and shown, and
						// Error is set.
						WkRemoteEventArgs wkre = (WkRemoteEventArgs)r2;
						string msg = ((CWkErr)wkre.Value.Data).Message;
						WkEnvironment.Instance.Logger.error(msg);
						this.Error = true;
						ShowError(msg, (s1, r1) => {}); 
					},
					//error
					(s3, r3) =>
					{
						// On an exception the payload is a plain object; if it is null, a fixed
						// fallback text is logged instead.
						WkObjectEventArgs wek = (WkObjectEventArgs)r3;
						string msg = wek.Value?.ToString() ?? "Exception  CTourVerladenTourPositionen.LoadData";
						WkEnvironment.Instance.Logger.error(msg);
						this.Error = true;
						ShowError(msg, (s1, r1) => { }); 
					});

			}
		}

		/// <summary>
		/// Rebuilds the page by constructing a replacement instance from the current XML and
		/// disposing this one. The modal handler and Changed flag are carried over so the caller's
		/// callback and the change state survive the swap.
		/// </summary>
		public override void RefreshDialog()
		{
			CTourVerladenTourPositionen tv = new CTourVerladenTourPositionen(this.m_GrafikAdapter,
				this.m_Parent, this.m_strTourID, m_strTourBez, m_selectedBranch, m_strTourListXML);

			tv.m_ModalEvent = m_ModalEvent;
			tv.Changed = this.Changed;

			Dispose();
		}


		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetTitel(LNG.DE(CWKLNG.WKT_(10399)));
			AddTopButton(LNG.DE(CWKLNG.WKT_(101899)), new WkEventHandler(OnSplit), false);
			AddTopButton(LNG.DE(CWKLNG.WKT_(9766)), new WkEventHandler(OnOk), true);

			SetHeader();

			this.m_GrafikAdapter.ExportImageIfNotExists(ObdemexIcons.IDI_OK);
			this.m_GrafikAdapter.ExportImageIfNotExists(ObdemexIcons.IDI_ROTES_KREUZ);

			AddFiller(AutoID, BelowPreviousElement, 1);
			AddLabel(CWKLNG.NOWKT("IDC_TXT_INFO"), BelowPreviousElement, Size_WrapContent, CWKLNG.WKT_(8953) + CWKLNG.COLONBL + m_strTourBez, NullWkEventHandler);
			AddFiller(AutoID, BelowPreviousElement, 1);

			// While the XML is still missing, only a loading message is shown; the success
			// callback of InitializeData later triggers the rebuild.
			if (m_strTourListXML == null)
			{
				AddLabel(CWKLNG.NOWKT("IDC_MSG"), BelowPreviousElement, Size_WrapContent, CWKLNG.WKT_(101900) + CWKLNG.NOWKT(" ..."), NullWkEventHandler);
				ResumePageLayout(RootElement); 
				return;
			}
			

			AddLabel(CWKLNG.NOWKT("IDC_MSG"), BelowPreviousElement, Size_WrapContent, "", NullWkEventHandler);
			TourPosHeadData th = default(TourPosHeadData);

			List<string> lstTourIDs  = new List<string>();

			// The list is created before parsing, so it is not null past this point even if
			// parsing fails; OnOkSplitten relies on null meaning data never arrived.
			lstTourData = new List<TourDataRec>();
			CWkErr status = CRemoteFunctionsBase.ReadTourData(ref m_strTourListXML, ref th, lstTourIDs, lstTourData);

			// A parse error and an empty tour each end the page with a message and no table.
			if (status.Status != CWkErr.OK)
			{
				AddLabel(CWKLNG.NOWKT("IDC_MSG"), BelowPreviousElement, Size_WrapContent, CWKLNG.WKT_(63794) + CWKLNG.CRLF + status.Message, NullWkEventHandler);
				ResumePageLayout(RootElement);
				return;
			}

			if (lstTourData.Count == 0)
			{
				AddLabel(CWKLNG.NOWKT("IDC_MSG"), BelowPreviousElement, Size_WrapContent, CWKLNG.WKT_(101901), NullWkEventHandler);
				ResumePageLayout(RootElement);
				return;
			}


			// Create list with desktop style

			int IconSize = WkEnvironment.Instance.PreferredIconSizeWebView;
			string FontSize = WkEnvironment.Instance.PreferredTextSizeWebView.ToString();
			string strTableStyle = "width='100%' border='0' cellpadding='4' cellspacing='4'";

			WkHtmlTableGenerator htmlGen = new WkHtmlTableGenerator("<html><head><meta charset=\"utf-8\"><meta http-equiv=\"expires\" content=\"0\" />\r\n",
																	CWKLNG.NOWKT("</body></html>"),
																	strTableStyle);

			WkHtmlElement htmlAllRaws = new WkHtmlElement(string.Empty);


			
			string	strNotLoadedIconUrl =	CWKLNG.NOWKT("<img src='file://") + WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/Drawable/") + m_GrafikAdapter.WkResources.GetResource(ObdemexIcons.IDI_LISTEN_CHECK_LEER_WV) + CWKLNG.NOWKT("' width='") + IconSize + CWKLNG.NOWKT("' height='") + IconSize + CWKLNG.NOWKT("' />");
			string	strLoadedIconUrl =		CWKLNG.NOWKT("<img src='file://") + WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/Drawable/") + m_GrafikAdapter.WkResources.GetResource(ObdemexIcons.IDI_LISTEN_CHECK_KREUZ_WV) + CWKLNG.NOWKT("' width='") + IconSize + CWKLNG.NOWKT("' height='") + IconSize + CWKLNG.NOWKT("' />");
			string	strCompletedPositionUrl;

			// Starts as true and is cleared by the first row that is not fully loaded.
			m_Completed = true;

			// create list
			for (int pos = 0; pos < lstTourData.Count; pos++)
			{
				// A position counts as loaded when its loaded units equal its total; for 3 of 5
				// loaded the row shows the empty check icon and the text "3 von 5".
				bool bCompleted = lstTourData[pos].SumVp == lstTourData[pos].SumVpLoaded;
				if (!bCompleted)
					m_Completed = false;

				strCompletedPositionUrl = bCompleted? strLoadedIconUrl: strNotLoadedIconUrl;
				htmlAllRaws.Add(CWKLNG.NOWKT("<tr style='text-decoration : none; font-size: ") + FontSize + CWKLNG.NOWKT("pt; background-color: #BGCOLOR#' >"));

				string strElement =		CWKLNG.NOWKT("<td style='border-top:none;border-left:none;border-bottom:solid 1px;border-right:none;' #INTERNALCLICK(TR)#><center>") +
														strCompletedPositionUrl + CWKLNG.NOWKT("</center></td>") +
										CWKLNG.NOWKT("<td style='border-top:none;border-left:none;border-bottom:solid 1px;border-right:none;' #INTERNALCLICK(TR)#>")+
														lstTourData[pos].CustomerName + CWKLNG.COLONBL + lstTourData[pos].CustomerNumber+
											CWKLNG.NOWKT("<br/>")+
														CWKLNG.WKT_(76766) + CWKLNG.COLONBL + lstTourData[pos].SumVpLoaded.ToString() + " von " +  lstTourData[pos].SumVp.ToString() +
										CWKLNG.NOWKT("</td>");


				// The click tag becomes the generator's internal click URL, and the key
				// placeholder becomes "$POS" plus the row index, HTML-encoded, which
				// OnClickListItemHTML parses back.
				strElement = strElement.Replace(htmlGen.ClickHashTag, htmlGen.InternalClickUrl);
				strElement = strElement.Replace(CWKLNG.NOWKT("#INTERNALKEY#"), WkUtil.ToStringHtmlEncode(CWKLNG.NOWKT("$POS") + pos.ToString()));

				htmlAllRaws.Add(strElement);
				htmlAllRaws.Add(CWKLNG.NOWKT("</tr>"));
			}

			WkHtmlElement html = htmlGen.Generate(htmlAllRaws);
			WkElementProperties prop = WkElementProperties.CreateSize(1);
			AddWebView(AutoID, BelowPreviousElement, prop, html, new WkEventHandler(OnClickListItemHTML));

			ResumePageLayout(RootElement);
		}


		/// <summary>
		/// Ignores clicks without a "$POS" key and strips its four-character prefix, so "$POS3"
		/// opens position 3 in the loading dialog. When that dialog returns, the XML is cleared
		/// only if Changed was set, so an unchanged tour is not fetched again.
		/// </summary>
		private void OnClickListItemHTML(object sender, EventArgs e)
		{
			WkStringArrEventArgs args = (WkStringArrEventArgs)e;
			if (args.StrArray == null)
				return;

			if (args.StrArray.Length == 0)
				return;

			if (!args.StrArray[0].StartsWith(CWKLNG.NOWKT("$POS")))
				return;

			int pos = WkUtil.ToInt(args.StrArray[0].Substring(4));

			TourDataRec td = lstTourData[pos];

			CVpeLgtVerladen.ShowDialog(this.m_GrafikAdapter, this,
					m_strTourNummer, m_strTourDatum, td)
				.DoModalNotBlocking(
					(s, r) =>
					{
						if (this.Changed)
						{
							this.m_strTourListXML = null;
						}
						s.ReturnToParent(true);
					});
		}

		private WkDataTable InsertList()
		{
			WkDataTable ctable = null;
			// Single quotes in the tour ID are doubled so the value stays inside the SQL string
			// literal.
			string strSql = string.Format(CWKLNG.NOWKT("SELECT TOURPOS_ID, TOURPOS_NAME1 FROM Tourstation WHERE TOURPOS_TOURID = '{0}'  ORDER BY TOURPOS_LFNR"),
										  m_strTourID.Replace("'", "''"));
			using (CDbCursorSql stationCursor = new CDbCursorSql())
			{
				stationCursor.Open(strSql);
				ctable = stationCursor.ToDataTable();
			}

			return ctable;
		}


		/// <summary>
		/// True-> Alle Artikel der Tour wurden verladen
		/// </summary>
		private bool Completed()
		{
			// With no positions, a null or empty list, the tour counts as complete.
			if ((this.lstTourData?.Count ?? 0) == 0)
				return true;

			return m_Completed;

		}

		private void OnOk(object sender, EventArgs args)
		{
			OnOkSplitten(sender, args);
		}

		/// <summary>
		/// With no data loaded, the page closes and Changed is reset. A complete tour goes to the
		/// remote finish call. Otherwise a three-way question offers to split, to stay on the page
		/// (the No branch does nothing), or to close without finishing.
		/// </summary>
		private void OnOkSplitten(object sender, EventArgs args)
		{
			string				strMsg;

			m_GrafikAdapter.GetKbdManager().HideSoftKbd();

			if (this.lstTourData == null)
			{
				this.Fertig = true;
				this.Changed = false;
				DialogBeenden();
				return;
			}

			if (Completed())
			{
				this.Fertig = true;
				callRfLoadTourFinish();
				return;
			}

			strMsg = CWKLNG.WKT_(101902) +CWKLNG.CRLF +
									CWKLNG.WKT_(101903) +CWKLNG.NOWKT(" / ") + "Splitten";

			this.ShowQuestion3(strMsg,
				//OnYes
				(s1, r1) =>
				{
					OnSplit(this, EventArgs.Empty);
				},
				//OnNo
				(s2, r2) => 
				{
					return;
				},
				CWKLNG.WKT_(25335) + CWKLNG.CRLF + "unterbrechen",
				//OnNeither
				(s3, r3) =>
				{
					DialogBeenden();
				});
		}

	    /// <summary>
	    /// Asks the server to finish loading the tour. On success, the loaded and total unit counts
	    /// are read and compared: fewer loaded than expected clears Fertig, otherwise it is set,
	    /// and both cases go to callTourFinish with no position, which closes the page. A null
	    /// result leaves the page open. Failure logs and shows the message, and an exception only
	    /// clears Fertig.
	    /// </summary>
	    bool callRfLoadTourFinish()
	    {
		    string commitTime = "";
		    string changeTime = "";

		    return LagfunkHandler.Instance.FinishTourLoad(m_strTourNummer, m_strTourDatum,
			    //success
			    (s1, r1) =>
			    {
				    this.Error = false;
				    WkRemoteEventArgs wkre = (WkRemoteEventArgs)r1;
				    string res = (string) wkre.Value.Data;
				    CWkErr status = new CWkErr();

				    if (res != null)
				    {
					    uint vpeLoadedNed, vpNed;
					    CRemoteFunctionsBase.ReadFinishTourLoad(status, out vpeLoadedNed, out vpNed);
					    if (vpeLoadedNed < vpNed)
					    {
						    this.Fertig = false;
						    callTourFinish(Fertig, "");
					    }
					    else
					    {
						    this.Fertig = true;
						    callTourFinish(Fertig, "");
					    }
				    }
			    },
			    //fail
			    (s2, r2) =>
			    {
				    this.Fertig = false;
				    WkRemoteEventArgs wkre = (WkRemoteEventArgs) r2;
				    string msg = ((CWkErr) wkre.Value.Data).Message;
				    WkEnvironment.Instance.Logger.error(msg);
				    this.Error = true;
				    ShowError(msg, (s1, r1) =>
				    {
						this.Error = true;
					});
			    },
			    //error
			    (s3, r3) =>
			    {
				    this.Fertig = false;
			    },
			    commitTime, changeTime);
	    }

	    /// <summary>
	    /// Shows the completion notice when everything is loaded. With a blank position it closes
	    /// the page at once; otherwise it sends the position status to the server and closes only
	    /// when that succeeds. It returns 1 for a fully loaded tour and 0 otherwise, without
	    /// waiting for the remote call.
	    /// </summary>
	    int callTourFinish(bool completeLoaded, string _TourPosition)
	    {
		    if (completeLoaded)
			    ShowInformation(CWKLNG.WKT_(76762),
				    (s, r) => {});

		    if (_TourPosition.Trim() != "")
		    {
			    LagfunkHandler.Instance.SetTourPosStatBelScan(m_strTourNummer, m_strTourDatum,
				    //success
				    (s1, r1) =>
				    {
					    this.Error = false;
					    WkRemoteEventArgs wkre = (WkRemoteEventArgs)r1;
					    DialogBeenden();
				    },
				    //fail
				    (s2, r2) =>
				    {
					    WkRemoteEventArgs wkre = (WkRemoteEventArgs)r2;
					    string msg = ((CWkErr)wkre.Value.Data).Message;
					    WkEnvironment.Instance.Logger.error(msg);
					    this.Error = true;
					    ShowError(msg, (s1, r1) =>
					    {
							this.Error = true;
						});
					},
				    //error
				    (s3, r3) =>
				    {
					    WkRemoteEventArgs wkre = (WkRemoteEventArgs)r3;
					    string msg = ((CWkErr)wkre.Value.Data).Message;
					    WkEnvironment.Instance.Logger.error(msg);
					    ShowError(msg, (s1, r1) => { });
				    },
				    _TourPosition);
		    }
		    else
		    {
			    DialogBeenden();
		    }

		    if (!completeLoaded)
				return 0;

	        return 1;

		}


		/// <summary>
		/// Without a modal handler it shows an error naming the class and returns to the parent
		/// without refresh; with one, it reports Ok. The page is disposed in both cases.
		/// </summary>
		private void DialogBeenden()
		{
			if (this.m_ModalEvent == null)
			{
				string strCls = this.GetType().Name;

				ShowError(LNG.DE(CWKLNG.WKT_(74182), strCls));
				this.ReturnToParent(false);
			}
			else
				this.m_ModalEvent(this, WkModalDlgResult.Ok);

			Dispose();
		}


		


		/// <summary>
		/// Marks the parent as changed before the split dialog opens. When that dialog returns, the
		/// XML is cleared without condition so that the rebuilt page fetches the tour again.
		/// </summary>
		public void OnSplit(Object sender, EventArgs args)
		{
			string customerNo, customerType;
			TourenUtils.GetKundenNummerUndArt(CBcSetup.Instance.m_strTourPosID, out customerNo, out customerType);
			string commitTime = ""; 
			(this.m_Parent as IWkChanged)?.SetChanged();
			TourSplitOrderDialog.ShowDialog(this.m_GrafikAdapter, this, 
							m_strTourNummer, m_strTourDatum, customerNo, customerType, commitTime)
				.DoModalNotBlocking((s, r) =>
				                    {
										this.m_strTourListXML = null;
										s.ReturnToParent(true);
				});
		}

		/// <summary>
		/// Same closing path as DialogBeenden, but it reports Cancel to the handler.
		/// </summary>
		public override void OnCancel(Object sender, EventArgs args)
		{
			if (this.m_ModalEvent == null)
			{
				string strCls = this.GetType().Name;

				ShowError(LNG.DE(CWKLNG.WKT_(74182), strCls));
				this.ReturnToParent(false);
			}
			else
				this.m_ModalEvent(this, WkModalDlgResult.Cancel);

			Dispose();
		}

		#region IWkModalDlg Members

		/// <summary>
		/// Explicit interface implementation that forwards to the base page's ReturnToParent.
		/// </summary>
		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return base.ReturnToParent(refreshDialog);
		}


		#endregion
	}
}
