/*
 * Shows the packages (VPE/LGT) of one tour stop as an HTML list with loaded and not-loaded icons,
 * and lets the user load or unload them by scanned or typed barcode and compact packages onto
 * carriers. The page works in two passes. An instance created without list XML shows a waiting
 * message and fetches the XML asynchronously. On success, RefreshDialog builds a fresh instance
 * that receives the XML and renders the list. Successful load, unload, packing and unpacking calls
 * clear the stored XML before refreshing, so the replacement instance fetches the list again,
 * while the load/unload mode lives in a static flag shared by all instances.
 */
using System;

using System.Data;
using System.Linq;
using System.Xml;
using Interfaces;
using PageBase;
using JalreRio;
using Valralix.RemotingUtils;
using CommonUtilities;

namespace BusinessLogik
{
	public class CVpeLgtVerladen : PrabordBasePage, Interfaces.IWkModalDlg
	{
		/// <summary>
		/// holt die zum anzuzeigenden Tour-Stop gehörenden Vpe/LGT
		/// </summary>
		public static bool LoadData(IWkGrafik gr, string tournummer, string tourdatum,
			EventHandler OnSuccess, EventHandler OnFail, EventHandler OnException,
			TourDataRec tourDataRec, TourPosPackagesList tp, string useExtBarcode, string datumBeginn, string datumEnde)
		{
			// Wraps the caller's three handlers so that a null handler is simply not invoked, and
			// returns the bool from GetVpeLgtrData unchanged.
			return LagfunkHandler.Instance.GetVpeLgtrData(tournummer, tourdatum, (s1, r1) =>
			{
				OnSuccess?.Invoke(s1, r1);
			}, (s2, r2) =>
			{
				OnFail?.Invoke(s2, r2);
			}, (s3, r3) =>
			{
				OnException?.Invoke(s3, r3);
			}, tourDataRec, tp, useExtBarcode, datumBeginn, datumEnde);
		}

		public static CVpeLgtVerladen ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent,
			string strTournummer, string strTourDatum, TourDataRec tourDataRec, string res)
		{
			// Passing already loaded list XML makes InitializeData skip the fetch, so the new
			// instance renders the list at once.
			return new CVpeLgtVerladen(grafikAdapter, parent, strTournummer, strTourDatum, tourDataRec, res);
		}
		public static CVpeLgtVerladen ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent,
			string strTournummer, string strTourDatum, TourDataRec tourDataRec)
		{
			// Passes null as list XML, so the new instance starts its own fetch.
			return new CVpeLgtVerladen(grafikAdapter, parent, strTournummer, strTourDatum, tourDataRec, null);
		}

		public CVpeLgtVerladen(IWkGrafik grafikAdapter, IWkBasicDialog parent,
			string strTournummer, string strTourDatum, TourDataRec tourDataRec, string res)
			: base(4430, grafikAdapter, parent, true)
		{
			// Fields must be set before InitializeData and InitializePage, because both read them;
			// the fetch starts before the page is built, so its callback can replace this page
			// later.
			m_TourDataRec = tourDataRec;
			m_strVpeLgtListXML = res;
			m_strTourNummer = strTournummer;
			m_strTourDatum = strTourDatum;
			InitializeData();
			InitializePage();
		}

		#region Dialog Control

		public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			// Stores the handler that OnCancel calls and that RefreshDialog hands over to each
			// replacement instance.
			m_ModalEvent = weiter;
			return this;
		}

		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
		{
			return base.ReturnToParent(refreshDialog);
		}

		#endregion

		/// <summary>
		/// Static, so every instance and every later opening shares it: true is load mode, false is
		/// unload mode; it picks the title, the toggle button text, the PutVpeLhmToTour flag and
		/// what OnOk does after success.
		/// </summary>
		static bool m_bLoad = true;
		TourDataRec m_TourDataRec;
		private string m_strTourNummer;
		private string m_strTourDatum;
		private string m_strTourBez;
		/// <summary>
		/// Null means the list is not yet fetched or has been invalidated; InitializePage then
		/// shows only the waiting message.
		/// </summary>
		private string m_strVpeLgtListXML;
		/// <summary>
		/// Filled by InitializePage from the XML and handed to the packing and unpacking dialogs.
		/// </summary>
		private DataTable packageTable;
		private IWkModalDlgEventHandler m_ModalEvent;
		private Boolean isScanned;
		/// <summary>
		/// Holt die zum anzuzeigenden Tour-Stop gehörenden Vpe/LGT.
		/// </summary>
		private void InitializeData()
		{
			// XML already present, so nothing is fetched.
			if (m_strVpeLgtListXML != null) return;
			TourPosPackagesList tp = new TourPosPackagesList();
			tp.thermoNo = "";

			string useExtBarcode = CWKLNG.NOWKT("0");
			string datumBeginn = "";
			string datumEnde = "";

			LoadData(m_GrafikAdapter, m_strTourNummer, m_strTourDatum,
			(s1, r1) => {
				// Stores the XML on this instance, then RefreshDialog on the UI thread builds a
				// new instance with it, which therefore does not fetch again.
				m_strVpeLgtListXML = (String)((WkRemoteEventArgs)r1).Value.Data;
				m_GrafikAdapter.RunOnUiThread(() =>
				{
					RefreshDialog();
				});
			},
			(s2, r2) => {
				// Failure and exception both show the message and return to the parent once it is
				// dismissed.
				String que = CWKLNG.NOWKT("FAIL: ") + ((WkRemoteEventArgs)r2).Value.Data?.ToString();
				ShowError(CWKLNG.NOWKT("VpeLgt: ") + que,
					(s, r) => ReturnToParent(false));
			},
			(s3, r3) => {
				String que = CWKLNG.NOWKT("Exception: ") + ((WkObjectEventArgs)r3).Value?.ToString();
				ShowError(CWKLNG.NOWKT("VpeLgt: ") + que,
					(s, r) => ReturnToParent(false));
			},
			m_TourDataRec,
			tp,
			useExtBarcode,
			datumBeginn,
			datumEnde);
		}


		public override void RefreshDialog()
		{
			// Aktuellen Rückkehrfunktion vormerken
			IWkModalDlgEventHandler oldModalEvent = m_ModalEvent;
			// Gleiche Instanz erstellen, Argumente übergeben und neue Instanz anzeigen
			var cVpeLgtVerladen = new CVpeLgtVerladen(((WkBasicDialog)m_Parent).m_GrafikAdapter,
				m_Parent, m_strTourNummer, m_strTourDatum, m_TourDataRec, m_strVpeLgtListXML);
			// The replacement reruns InitializeData and InitializePage: with null XML it fetches
			// the list again, otherwise it re-renders from the kept XML.
			cVpeLgtVerladen.DoModalNotBlocking(oldModalEvent);
		}

		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			// Title and toggle button text follow the static mode flag, so after OnToggleLaden the
			// refreshed instance shows the other mode.
			SetTitel(m_bLoad ? LNG.DE(CWKLNG.WKT_(76747)) : LNG.DE(CWKLNG.WKT_(101904)));
			AddTopButton(LNG.DE(CWKLNG.WKT_(76732)), new WkEventHandler(OnVerdichten), false);
			AddTopButton((m_bLoad ? LNG.DE(CWKLNG.WKT_(76718)) : LNG.DE(CWKLNG.WKT_(9765))),
				new WkEventHandler(OnToggleLaden), false);
			SetHeader();

			// Scanned barcodes arrive in OnProcessScanning, which feeds them through the same OnOk
			// path as typed input.
			AddScanListener(OnProcessScanning);

			m_GrafikAdapter.ExportImageIfNotExists(PrabordBasePage.PrabordIcons.IDI_OK);
			m_GrafikAdapter.ExportImageIfNotExists(PrabordBasePage.PrabordIcons.IDI_LISTEN_CHECK_KREUZ_WV);
			m_GrafikAdapter.ExportImageIfNotExists(PrabordBasePage.PrabordIcons.IDI_LISTEN_CHECK_LEER_WV);

			AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent, m_TourDataRec.CustomerName, NullWkEventHandler);
			AddLabel(AutoID, BelowPreviousElement, CMDEPage.Size_WrapContent,
				m_TourDataRec.CustomerPostCode + CWKLNG.BL + m_TourDataRec.CustomerPlace, NullWkEventHandler);

			// Confirming this box calls OnOk, which reads and clears its text.
			AddEditBox(CWKLNG.NOWKT("LT_BARCODE"),
				BelowPreviousElement,
				EditTextProps(1),
				"", new WkEventHandler(OnOk));
			AddLabel(CWKLNG.NOWKT("IDC_TXT_INFO"),
				BelowPreviousElement,
				CMDEPage.Size_WrapContent,
				"Vpe vel." + CWKLNG.COLONBL + m_strTourBez,
				NullWkEventHandler);

			AddFiller(AutoID, BelowPreviousElement, 1);

			// bisher keine LGT/VPE-Liste angefordert
			if (m_strVpeLgtListXML == null)
			{
				AddLabel(CWKLNG.NOWKT("IDC_MSG"),
					BelowPreviousElement,
					CMDEPage.Size_WrapContent,
					CWKLNG.WKT_(101900) + CWKLNG.NOWKT(" ..."),
					NullWkEventHandler);
				// The early return leaves only the waiting message; the list is added by the
				// instance created after the fetch succeeds.
				ResumePageLayout(RootElement);
				return;
			}

			// Status Icons
			m_GrafikAdapter.ExportImageIfNotExists(PrabordBasePage.PrabordIcons.IDI_LISTEN_CHECK_KREUZ_WV);
			m_GrafikAdapter.ExportImageIfNotExists(PrabordBasePage.PrabordIcons.IDI_OK);

			// XML-MDE-Daten-String in XML-Dokument wandeln
			var xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(m_strVpeLgtListXML);

			// Each Verpackung element under MDE_Output becomes one row; the loop below reads its
			// VERLADEN, IS_TRAEGER, BARCODE, TM_KURZBEZ and VP_PLATZ columns.
			packageTable = CRemoteFunctionsBase.GetDataTableFromXmlUsingXPath(xmlDoc, CWKLNG.NOWKT("//MDE_Output/Verpackung"), false);

			// Wenn keine LGT/VPE vorhanden ist
			if (packageTable.Rows.Count == 0)
			{
				AddLabel(CWKLNG.NOWKT("IDC_MSG"),
					BelowPreviousElement,
					CMDEPage.Size_WrapContent,
					CWKLNG.WKT_(73106),
					NullWkEventHandler);
				// Clears the XML and refreshes, so the replacement instance asks the server for
				// the list again.
				AddButton(AutoID, BelowPreviousElement, WkElementProperties.CreateSize(1), CWKLNG.WKT_(101928), new WkEventHandler((s, r) =>
				{
					m_strVpeLgtListXML = null;
					RefreshDialog();
				}));
				ResumePageLayout(RootElement);
				return;
			}

			// Bilder
			var Icon_Size = WkEnvironment.Instance.PreferredIconSizeWebView;
			var Icon_Size_String = WkEnvironment.Instance.PreferredTextSizeWebView.ToString();

			if (!WkEnvironment.Instance.IsXForm)
			{
				CWKLNG.NOWKT("style='height: 10%; text-decoration: none; font-size: " + Icon_Size_String + "pt; background-color: #BGCOLOR#;'");
			}
			else
			{
				CWKLNG.NOWKT("class='tr_data' style='font-size: " + Icon_Size_String + "pt;'");
			}

			if (!WkEnvironment.Instance.IsXForm)
			{
				CWKLNG.NOWKT("style='height: 10%; text-decoration : none; font-size: " + Icon_Size_String + "pt; background-color: C0C0C0;'");
			}
			else
			{
				CWKLNG.NOWKT("class='tr_header' style='font-size: " + Icon_Size_String + "pt;'");
			}

			string tableProps = CWKLNG.NOWKT("width='100%' border='0' cellpadding='4' cellspacing='4'");
			string szHeaderStart = CWKLNG.NOWKT("<html><head><meta charset=\"utf-8\"><meta http-equiv=\"expires\" content=\"0\" />\r\n");
			string szHeaderEnd = CWKLNG.NOWKT("</body></html>");
			var wkHtmlTableGenerator = new WkHtmlTableGenerator(szHeaderStart, szHeaderEnd, tableProps);

			var body = new WkHtmlElement("");
			
			// The icon tags point to files under Drawable in the writable app home, which the
			// ExportImageIfNotExists calls above put in place.
			string imgNichtErledigt = CWKLNG.NOWKT("<img src='file://") +
				WkEnvironment.Instance.GetResidentWritableAppHome() +
				CWKLNG.NOWKT("/Drawable/") +
				m_GrafikAdapter.WkResources.GetResource(PrabordBasePage.PrabordIcons.IDI_LISTEN_CHECK_LEER_WV) +
				CWKLNG.NOWKT("' width='") + Icon_Size + CWKLNG.NOWKT("' height='") + Icon_Size + CWKLNG.NOWKT("' />");

			string imgErledigt = CWKLNG.NOWKT("<img src='file://") +
				WkEnvironment.Instance.GetResidentWritableAppHome() +
				CWKLNG.NOWKT("/Drawable/") +
				m_GrafikAdapter.WkResources.GetResource(PrabordBasePage.PrabordIcons.IDI_LISTEN_CHECK_KREUZ_WV) +
				CWKLNG.NOWKT("' width='") + Icon_Size + CWKLNG.NOWKT("' height='") + Icon_Size + CWKLNG.NOWKT("' />");
			string linebreak = CWKLNG.NOWKT("<br/>");

			// Listeneinträge
			int items_verladen = 0;
			for (int i = 0; i < packageTable.Rows.Count; i++)
			{
				// Any VERLADEN text other than "0" counts as loaded and gets the checked icon.
				bool verladen = !(WkUtil.ToString(packageTable.Rows[i][CWKLNG.NOWKT("VERLADEN")]) == CWKLNG.NOWKT("0"));
				if (verladen) { items_verladen++; }
				body.Add(CWKLNG.NOWKT("<tr style='text-decoration : none; font-size: ") + Icon_Size_String +
					CWKLNG.NOWKT("pt; background-color: #BGCOLOR#' >"));

				string trInhalt = CWKLNG.NOWKT("<td style='border-top:none;border-left:none;border-bottom:solid 1px;border-right:none;' #INTERNALCLICK(TR)#><center>") +
					(verladen ? imgErledigt : imgNichtErledigt) +
					CWKLNG.NOWKT("</center></td>");

				trInhalt += CWKLNG.NOWKT("<td style='border-top:none;border-left:none;border-bottom:solid 1px;border-right:none;' #INTERNALCLICK(TR)#>") +
					// Traeger-VPE mit Prefix markieren
					(string.IsNullOrEmpty(packageTable.Rows[i]["IS_TRAEGER"].ToString()) ? "" :  (CWKLNG.WKT_(79386) + CWKLNG.NOWKT(": "))) +
					// Klartext BARCODE + linebreak + TM_KURZBEZ + linebreak + VP_PLATZ

					packageTable.Rows[i][CWKLNG.NOWKT("BARCODE")] +
					linebreak + packageTable.Rows[i][CWKLNG.NOWKT("TM_KURZBEZ")] +
					linebreak + packageTable.Rows[i][CWKLNG.NOWKT("VP_PLATZ")] +
					CWKLNG.NOWKT("</td>");



				// Swaps the generator's click placeholder for its internal click URL, then any
				// #INTERNALKEY# for the HTML-encoded row key, e.g. $POS2 for the third row.
				trInhalt = trInhalt.Replace(wkHtmlTableGenerator.ClickHashTag,
					wkHtmlTableGenerator.InternalClickUrl);
				trInhalt = trInhalt.Replace(CWKLNG.NOWKT("#INTERNALKEY#"),
					WkUtil.ToStringHtmlEncode(CWKLNG.NOWKT("$POS") + i));
				body.Add(trInhalt);

				body.Add(CWKLNG.NOWKT("</tr>"));
			}
						
			var htmlTable = wkHtmlTableGenerator.Generate(body, null);
			
			var size100P = WkElementProperties.CreateSize(1);
			AddWebView(AutoID, BelowPreviousElement, size100P, htmlTable, new WkEventHandler(OnClickListItemHTML));

			// Overwrites the info label with the count, e.g. 5 rows of which 2 have VERLADEN "0"
			// gives "VPE verl. 3 von 5".
			m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_TXT_INFO")),
					"VPE verl. " + items_verladen + " von " + packageTable.Rows.Count);

			ResumePageLayout(RootElement);
		}

		private void OnProcessScanning(IWkScanResult scanResult)
		{
			if (scanResult == null) { return; }
			// Scans are ignored when the result is null, the page is not in the foreground, or the
			// barcode is empty.
			if (!IamForeground()) { return; }

			String scanString = scanResult.Barcode;
			if (String.IsNullOrEmpty(scanString)) return;

			// The barcode is written into the edit box because OnOk takes its input from there.
			m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("LT_BARCODE")), scanString);

			isScanned = true;
			OnOk(this, EventArgs.Empty);
		}

		private void OnClickListItemHTML(object sender, EventArgs e)
		{
			return;
		}


		private void OnOk(Object sender, EventArgs args)
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();

			// Dialog als geändert markieren
			(m_Parent as IWkChanged)?.SetChanged();

			// Werte aus den Eingabefeldern holen
			var bIsVpe = true;
			var isScan = false;
			var orderNo = "";
			var orderSubNo = "";
			var laderaumID = "";
			var nbaCode = "";

			// VPE/LGT-Barcode wird verwendet
			var strVpeLhm = ((IWkHasText)m_GrafikAdapter.GetElement(CWKLNG.NOWKT("LT_BARCODE"))).Text;
			// The box is cleared right after reading, so the next entry starts empty; the read
			// value is kept in strVpeLhm for the server call.
			m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("LT_BARCODE")), string.Empty);


			// The server call runs inside the wait cursor's callback, away from the UI thread.
			MobileMain.GetOsAdapter().WaitCursor().Start(LNG.DE("Lade Vpe/LGT") + CWKLNG.NOWKT(" .."), 20000,
			(s1, r2) => // Async Call
			{
				try
				{
					CWkErr retValue = null;
					uint indexOfFirstNotLoadedPackage;

					// Vpe/Lgt an die Tour hängen
					retValue = LagfunkHandler.BaseInstance.PutVpeLhmToTour(
						m_bLoad,
						bIsVpe,
						strVpeLhm,
						m_TourDataRec.TourPos,
						isScan,
						orderNo,
						orderSubNo,
						laderaumID,
						nbaCode,
						out indexOfFirstNotLoadedPackage);

					// On success the XML is cleared: load mode refreshes directly, while unload
					// mode first opens TourStorageDlg for the barcode and refreshes when it
					// returns.
					if (retValue.Status == CWkErr.OK)
					{
						m_GrafikAdapter.RunOnUiThread(() =>
						{
							m_strVpeLgtListXML = null;
							if (m_bLoad)
							{
								RefreshDialog();
							}
							else
							{
								TourStorageDlg.ShowDialog(m_GrafikAdapter, this, strVpeLhm)
								.DoModalNotBlocking((s, r) =>
								{ RefreshDialog(); });
							}
						});
					}
					else
					{
						// A message containing "DB-9:" sends the barcode to AddNewPackage; any
						// other failure is shown as text.
						if (retValue.Message.Contains("DB-9:") == true)
						{
							AddNewPackage(strVpeLhm, isScanned);
						}
						else
						{
							ShowError(retValue.Message);
						}
					}
				}
				catch (Exception ex)
				{
					ShowError(ex.ToString());
				}
			});
		}

		private void AddNewPackage(String nveNumber, Boolean isScanned)
		{
			ValidationPackage validationPackage = new ValidationPackage();

			// When validation fails, the user is asked, with the barcode in the text, whether to
			// open TourAddOrderNveDlg. Answering yes refetches the list after that dialog returns;
			// answering no does nothing. A passing validation only shows an information message.
			if (!validationPackage.RunValidate(nveNumber))
			{
				ShowQuestion(string.Format(CWKLNG.WKT_(77255), nveNumber),
					(sja, rja) =>
					{
						TourAddOrderNveDlg.
						ShowDialog(m_GrafikAdapter, this, m_strTourNummer, m_strTourDatum).
						DoModalNotBlocking((s, r) =>
						{
							m_strVpeLgtListXML = null;
							RefreshDialog();
						});
					},
					(snein, rnein) =>
					{ return; });
				return;
			}
			ShowInformation(string.Format(CWKLNG.WKT_(78505), nveNumber));
		}

		/// <summary>
		/// Menüaktion : Entladen/Beenden
		/// </summary>
		public void OnToggleLaden(Object sender, EventArgs args)
		{
			// The flag is static, so the mode also holds for later instances; the XML is kept, so
			// the refresh re-renders without fetching.
			m_bLoad = !m_bLoad;
			RefreshDialog();
		}

		/// <summary>
		/// Menüaktion : Verdichten
		/// </summary>
		public void OnVerdichten(Object sender, EventArgs args)
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();

			// Dialog als geändert markieren
			(m_Parent as IWkChanged)?.SetChanged();

			TourPackingSourceDlg.ShowDialog(m_GrafikAdapter, this, m_strTourNummer, m_strTourDatum, packageTable).
			DoModalNotBlocking((s1, r1) =>
			{
				var vpeLgtPackingSourceDlg = (TourPackingSourceDlg)s1;
				// Cancel closes the source dialog and leaves this page as it is.
				if (r1.Status == WkModalDlgResult.CANCEL) { vpeLgtPackingSourceDlg.ReturnToParent(false); return; }

				var source = vpeLgtPackingSourceDlg.Barcode;
				var _IsPacked = vpeLgtPackingSourceDlg.IsPacked;

				// A package that is not packed goes straight to target selection; passing false
				// makes ShowTargetDlg skip the unpacking step.
				if (!_IsPacked)
				{
					ShowTargetDlg(source, _IsPacked);
					return;
				}

				var cursor = MobileMain.GetOsAdapter().WaitCursor();
				cursor.Start(LNG.DE("getTargetPackage") + CWKLNG.NOWKT(" .."), 20000,
					(c3, r3) =>
					{
						// Looks up the current carrier's barcode inside the wait cursor's
						// callback, then stops the cursor before asking the user.
						var target_nve = getTargetPackage(source);
						cursor.Cancel();

						var question = string.Format(CWKLNG.WKT_(76892),
							source, target_nve);
						question = question + CWKLNG.CRLF + "Wollen Sie auf anderes VPE verdichten?";
						question = question + CWKLNG.CRLF + "Bei NEIN wird die Verpackung vom Träger abgespalten.";

						// Yes picks a new target, and ShowTargetDlg unpacks the source first
						// because _IsPacked is true. No opens the unpacking dialog. Abbrechen only
						// refreshes, without clearing the XML.
						ShowQuestion3(question,
							(sja, rja) =>
							{
								ShowTargetDlg(source, _IsPacked);
							},
							(snein, rnein) =>
							{
								ShowUnpackingDialog(source);
							},
							"Abbrechen",
							(sab, rab) =>
							{
								RefreshDialog();
							});
						return;
					});
				return;
			});
		}

		private string getTargetPackage(String source)
		{
			string _bc = CWKLNG.NOWKT("vp_lgt_nve");
			// Finds the plvp row whose vp_lgt_nve equals source, joins its parent apnr and lfnr
			// back to plvp, and selects the parent's vp_lgt_nve; quotes in source are doubled and
			// null becomes an empty string.
			var cmd = string.Format(CWKLNG.NOWKT("SELECT {0} FROM ") +
					CWKLNG.NOWKT("(SELECT vp_parent_apnr, vp_parent_lfnr FROM plvp WHERE ({0} = '{1}')) AS SourceVp INNER JOIN ") +
					CWKLNG.NOWKT("plvp ON SourceVp.vp_parent_apnr = plvp.apnr AND SourceVp.vp_parent_lfnr = plvp.lfnr "),
					_bc, (source ?? "").Replace("'", "''"));
			var ans = LagfunkHandler.BaseInstance.GetSQLAsDataTable(cmd.ToString(), new string[0]);
			// Only the first row is used; a null or empty result yields "".
			if (ans != null && ans.Rows.Count > 0)
			{
				return ans.Rows[0][0].ToString();
			}
			return "";
		}

		private void ShowUnpackingDialog(String source)
		{
			TourUnpackingDlg.
			ShowDialog(m_GrafikAdapter, this, source,
						   m_TourDataRec.ShuttleOrderNo, m_TourDataRec.ShuttleOrderSubNo, packageTable).
			DoModalNotBlocking((s, r) =>
			{
				// Only an OK result invalidates the list; any other result just re-renders the
				// current one.
				if (r.Status == WkModalDlgResult.OK) { m_strVpeLgtListXML = null; }
				RefreshDialog();
			});
		}

		private void ShowTargetDlg(String source, Boolean _IsPacked)
		{
			m_GrafikAdapter.RunOnUiThread(() =>
			{
				TourPackingTargetDlg.
				ShowDialog(m_GrafikAdapter, this, m_TourDataRec.ShuttleOrderNo,
						   m_TourDataRec.ShuttleOrderSubNo, source, packageTable).
				DoModalNotBlocking(new IWkModalDlgEventHandler((s2, r2) =>
				{
					var vpeLgtPackingTargetDlg = (TourPackingTargetDlg)s2;
					// Cancel closes the target dialog and leaves the list untouched.
					if (r2.Status == WkModalDlgResult.CANCEL) { vpeLgtPackingTargetDlg.ReturnToParent(false); return; }

					var target = vpeLgtPackingTargetDlg.Barcode;

					MobileMain.GetOsAdapter().WaitCursor().Start(LNG.DE("PACKINGVPE") + CWKLNG.NOWKT(" .."), 20000,
						(c4, r4) => // Async Call
					{
						try
						{
							CWkErr retValue;
							// A packed source is first unpacked with an empty second argument; if
							// that fails, PackingVpe is not called.
							if (_IsPacked)
							{
								retValue = LagfunkHandler.BaseInstance.UnpackingVpe(source, "",
									m_TourDataRec.ShuttleOrderNo, m_TourDataRec.ShuttleOrderSubNo);
								if (retValue.Status != CWkErr.OK) { ShowError(retValue.Message); return; }
							}
							retValue = LagfunkHandler.BaseInstance.PackingVpe(source, target,
								m_TourDataRec.ShuttleOrderNo, m_TourDataRec.ShuttleOrderSubNo);
							// Success clears the XML so the refresh refetches; failure shows the
							// message and, once it is dismissed, refreshes without clearing, so
							// the old list is shown again.
							if (retValue.Status == CWkErr.OK)
							{
								m_strVpeLgtListXML = null;
								m_GrafikAdapter.RunOnUiThread(() =>
								{
									RefreshDialog();
								});
							}
							else
							{
								ShowError(retValue.Message, (s7, r7) =>
								{
									m_GrafikAdapter.RunOnUiThread(() =>
									{
										RefreshDialog();
									});
								});
							}
						}
						catch (Exception ex)
						{
							ShowError(ex.ToString());
						}
					});
				}));
			});
		}

		public override void OnCancel(object sender, EventArgs args)
		{
			// Without a handler, an error naming this type is shown and the page returns to its
			// parent; otherwise the handler gets Cancel. Dispose runs in both cases.
			if (m_ModalEvent == null)
			{
				ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, WkModalDlgResult.Cancel);
			}
			Dispose();
		}

	}
}
