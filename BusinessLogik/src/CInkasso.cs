/*
 * Holds three dialog pages for collection amounts and a check for whether any collection is due.
 * The overview page lists one entry per shipment, and tapping an entry opens the single-amount
 * dialog, whose OK callback writes the received amount back into a shared list. The overview then
 * rebuilds itself from that list. The overview's OK requires every entry to be edited and the
 * received sum to cover the due sum. A surplus first passes through the change dialog, and then
 * the result is reported through the callback. Each page needs DoModalNotBlocking to register its
 * callback first; OK or Cancel without one shows an error and returns to the parent.
 */
using BusinessLogik;
using System;
using System.Collections.Generic;
using JalreRio;
using Interfaces;

namespace BusinessLogik
{
	public class	CInkasso : ObdemexBasePage, IWkModalDlg
	{
		string						m_strVEID = "";
		/// <summary>
		/// Public so the overview's callback can read the confirmed amount after OK.
		/// </summary>
		public	double					m_dBetragErhalten = 0.0;
		private	double					m_dInkassoBetrag;
		private	IWkModalDlgEventHandler m_ModalEvent;

		public static CInkasso	ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strVEID, double dInkassoBetrag,double dBetragErhalten)
		{
			return new CInkasso( grafikAdapter, parent, strVEID, dInkassoBetrag, dBetragErhalten );
		}


		/// <summary>
		/// Only stores the callback and returns the page; the OK and Cancel paths invoke the
		/// callback later.
		/// </summary>
		public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}


		public CInkasso( Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, string strVEID, double dInkassoBetrag, double dBetragErhalten ) : base (384, grafikAdapter, parent, true)
		{
			m_strVEID = strVEID;
			m_dInkassoBetrag = dInkassoBetrag;
			m_dBetragErhalten = dBetragErhalten;

			InitializePage();
		}

		/// <summary>
		/// The amount to collect and the field IDC_BETRAG_ERHALTEN for the amount received.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();

			SetTitel(LNG.DE(CWKLNG.WKT_(19711)) + CWKLNG.BL + m_strVEID);

			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
			SetHeader();

			string strCurrency = TourenUtils.GetCurrencySymbol(false);
			AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(62707)) + CWKLNG.COLONBL + strCurrency + CWKLNG.BL + m_dInkassoBetrag.ToString("F2"), NullWkEventHandler);
			AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(32044)) + CWKLNG.COLONBL + strCurrency, NullWkEventHandler);

			WkElementProperties props = EditTextProps(0.5);
			props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber | m_GrafikAdapter.KbdInputType.NumberFlagDecimal));
			AddEditBox(CWKLNG.NOWKT("IDC_BETRAG_ERHALTEN"), BelowPreviousElement, props, m_dBetragErhalten.ToString("F2"), new WkEventHandler(OnOk)).DoFocus();

			ResumePageLayout(RootElement);
		}

		/// <summary>
		/// An empty field counts as 0.0, and any difference from the due amount needs confirmation.
		/// For example, 40.00 entered against 42.30 due opens the yes/no box before the dialog
		/// finishes.
		/// </summary>
		public void OnOk(object sender, EventArgs e)
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			string strText = ((IWkHasText)GetElement( CWKLNG.NOWKT("IDC_BETRAG_ERHALTEN") )).Text;
			m_dBetragErhalten = 0.0;
			if (!string.IsNullOrEmpty(strText))
				m_dBetragErhalten = WkUtil.ToDouble(strText);

			// An exact double comparison, so the value must match the due amount as parsed.
			if (m_dBetragErhalten != m_dInkassoBetrag)
			{
				WkElementProperties prop = WkElementProperties.CreateSize(1.0, 0.8);
				
				prop.SetTextSize(WkEnvironment.Instance.PreferredTextSizeLarge);
				prop.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightYellow));
				
				string strCurrency = TourenUtils.GetCurrencySymbol(false);
				string strMessage = LNG.DE(CWKLNG.WKT_(79969) + CWKLNG.BL + CWKLNG.WKT_(79970));
				strMessage += CWKLNG.CR + CWKLNG.CR;
				strMessage += LNG.DE(CWKLNG.WKT_(32044)) + CWKLNG.NOWKT(":") + CWKLNG.BL + strCurrency + CWKLNG.BL + m_dBetragErhalten.ToString("F2") + CWKLNG.CR;
				strMessage += LNG.DE(CWKLNG.WKT_(62707)) + CWKLNG.NOWKT(":") + CWKLNG.BL + strCurrency + CWKLNG.BL + m_dInkassoBetrag.ToString("F2");
				var msgbox = CWkMessageBox.ShowDialog(m_GrafikAdapter,
												this,
												0,
												LNG.DE(CWKLNG.WKT_(19711)),
												strMessage,
												MessageBoxBtn.MB_YESNO,
												null,
												prop);

				// On OK the dialog finishes with the entered amount; on CANCEL the box closes and
				// focus returns to the field for correction. Other statuses change nothing.
				msgbox.DoModalNotBlocking((IWkModalDlg senderdlg, WkModalDlgResult result) =>
				{
					if (result.Status == Interfaces.WkModalDlgResult.OK)
					{
						DialogBeendenOK();
					}
					else
						if (result.Status == Interfaces.WkModalDlgResult.CANCEL)
					{
						IWkGrafikElement ele = GetElement( CWKLNG.NOWKT("IDC_BETRAG_ERHALTEN") );
						ele.DoFocus( 1 );
						senderdlg.ReturnToParent( false );
					}
				});
			}
			else
				DialogBeendenOK();
		}


		/// <summary>
		/// The callback, or the error path, runs before Dispose, so a callback may still read
		/// m_dBetragErhalten.
		/// </summary>
		private void DialogBeendenOK()
		{
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
				m_ModalEvent(this, WkModalDlgResult.Ok);
			Dispose();
		}

		/// <summary>
		/// Same sequence as DialogBeendenOK but reports Cancel.
		/// </summary>
		public override void OnCancel(object sender, EventArgs args)
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
				m_ModalEvent(this, WkModalDlgResult.Cancel);
			Dispose();
		}
	}

	/// <summary>
	/// Shows due and received sums with an editable received amount and the resulting change.
	/// </summary>
	public class CInkassoRueckgeld : ObdemexBasePage, IWkModalDlg
	{
		private	double					m_dInkassoBetragSoll;
		private	double					m_dInkassoBetragIst;
		private	IWkModalDlgEventHandler m_ModalEvent;

		public static CInkassoRueckgeld ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, double dInkassoBetragSoll, double dInkassoBetragIst)
		{
			return new CInkassoRueckgeld(grafikAdapter, parent, dInkassoBetragSoll, dInkassoBetragIst);
		}


		public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}
		public CInkassoRueckgeld(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, double dInkassoBetragSoll, double dInkassoBetragIst) : base (388, grafikAdapter, parent, true)
		{
			m_dInkassoBetragSoll = dInkassoBetragSoll;
			m_dInkassoBetragIst = dInkassoBetragIst;

			InitializePage();
		}


		public override void SetActionBar(string dlgtitel)
		{
			CreateOkActionBar(dlgtitel, ObdemexIcons.IDI_OK, OnOk).SetActionBar();
		}

		/// <summary>
		/// Amount to collect and received, the field IDC_INKASSO_BETRAG_ERHALTEN for the money
		/// handed over and the change IDC_RUECKGELD_BETRAG that OnUpdateRueckgeld works out.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();

			SetTitel(LNG.DE(CWKLNG.WKT_(19711)));
			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
			SetHeader();

			string strCurrency = TourenUtils.GetCurrencySymbol(false);
			AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(62707)) + CWKLNG.COLONBL + strCurrency + CWKLNG.BL + m_dInkassoBetragSoll.ToString("F2"), NullWkEventHandler);
			AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(32044)) + CWKLNG.COLONBL + strCurrency + CWKLNG.BL + m_dInkassoBetragIst.ToString("F2"), NullWkEventHandler);

			WkElementProperties props = EditTextProps(0.5);
			props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber | m_GrafikAdapter.KbdInputType.NumberFlagDecimal));
			AddEditBox(CWKLNG.NOWKT("IDC_INKASSO_BETRAG_ERHALTEN"), BelowPreviousElement, props, m_dInkassoBetragIst.ToString("F2"), new WkEventHandler(OnUpdateRueckgeld)).DoFocus();
			// Initial change uses the same formula as OnUpdateRueckgeld and is negative when less
			// was received than due.
			AddLabel(CWKLNG.NOWKT("IDC_RUECKGELD_BETRAG"), BelowPreviousElement, Size_WrapContent, (m_dInkassoBetragIst - m_dInkassoBetragSoll).ToString("F2"), NullWkEventHandler);

			ResumePageLayout(RootElement);
		}

		/// <summary>
		/// Handler of the edit box; only updates the displayed change and does not alter
		/// m_dInkassoBetragIst.
		/// </summary>
		public void OnUpdateRueckgeld(object sender, EventArgs e)
		{
			string strIst = ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_INKASSO_BETRAG_ERHALTEN"))).Text;
			// Change = amount entered minus the amount to collect; e.g. 50.00 entered against
			// 42.30 gives 7.70.
			double dRueckgeld = WkUtil.ToDouble(strIst) - m_dInkassoBetragSoll;

			string strRueckgeld = dRueckgeld.ToString("F2");
			m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("IDC_RUECKGELD_BETRAG")), strRueckgeld);
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
		}


		/// <summary>
		/// Reports Ok without reading the edit box; the overview's callback then sets its received
		/// sum to the due sum.
		/// </summary>
		public void OnOk(object sender, EventArgs e)
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
				m_ModalEvent(this, WkModalDlgResult.Ok);
			Dispose();
		}

		public override void OnCancel(object sender, EventArgs args)
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
				m_ModalEvent(this, WkModalDlgResult.Cancel);
			Dispose();
		}
	}


	/// <summary>
	/// One shipment's ID, due amount, received amount, and whether that amount has been entered or
	/// was already nonzero.
	/// </summary>
	public class	INKASSO_DATA
	{
			public	string strVEID;
			public	double dInkassoBetrag;
			public	double dInkassoErhalten;
			public	bool bBearbeitet;
			public	INKASSO_DATA()
			{
			}
	}


	public class	CInkassoUebersicht : ObdemexBasePage, IWkModalDlg
	{
		/// <summary>
		/// Prefix that tells the amount label's ID apart from the chooser's, which is the bare
		/// shipment ID; OnClickChooser strips it to get the ID back.
		/// </summary>
		private static readonly string aVEIDPrefixLabel = CWKLNG.NOWKT("VEID_LABEL_");

		private	WkDataTable					m_dtAuftraege;
		/// <summary>
		/// Shared across RefreshDialog rebuilds; edits made in the entry dialog persist here.
		/// </summary>
		public	List<INKASSO_DATA>			m_aInkassoDaten;
		private	double						m_dSumSoll;
		private double						m_dSumIst;

		private IWkModalDlgEventHandler		m_ModalEvent;


		/// <summary>
		/// Reads option "Inkasso" from section "Optionen", default 0, and returns false for 0. For
		/// both text modes it returns true if any shipment unloaded at the current tour position
		/// has an amount above zero, closing the cursor before returning. In the remark mode it
		/// also returns true if a ';'-separated entry of the load remark, trimmed and lower-cased,
		/// equals "inkasso", e.g. "x; Inkasso ". Any other value returns false.
		/// </summary>
		public static bool InkassoVorhanden()
		{
			int iInkasso = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Optionen"), CWKLNG.NOWKT("Inkasso"), 0);

			if (iInkasso == 0)
				return (false);

			if ((iInkasso == (int)ProgrammInkasso.TEXT_IN_TOUR) || (iInkasso == (int)ProgrammInkasso.TEXT_IN_BEMERKUNG))
			{
				CDbCursorSql dbCursor = new CDbCursorSql();
				// Single quotes in the position ID are doubled so the value stays inside the SQL
				// string literal; a null ID becomes empty.
				string strSQL = string.Format(CWKLNG.NOWKT("SELECT VE_INKASSO FROM Versandeinheit WHERE VE_INKASSO > 0.0 AND VE_ID_TOURPOS_ENTLADEN = '{0}'"), (CBcSetup.Instance.m_strTourPosID ?? "").Replace("'", "''"));
				dbCursor.Open(strSQL);
				if (dbCursor.MoveFirst())
				{
					do
					{
						if (dbCursor.GetDouble(PrabordDB.CWKLNG.NOWKT("VE_INKASSO")) > 0)
						{
							dbCursor.Close();
							return true;
						}
					}
					while (dbCursor.MoveNext());
				}
				dbCursor.Close();
			}

			if (iInkasso == (int)ProgrammInkasso.TEXT_IN_BEMERKUNG)
			{
				string strBemerkung;
				TourenUtils.GetTourPosLadeBemerkung(CBcSetup.Instance.m_strTourPosID, CBcSetup.Instance.m_strTourID, out strBemerkung, false); 
				string[] strBemerkungen = strBemerkung.Split(';');
				foreach (string str in strBemerkungen)
				{
					if (str.Trim().ToLower() == CWKLNG.NOWKT("inkasso"))
						return true;
				}
			}


			return (false);
		}


		/// <summary>
		/// An empty list makes InsertListInkasso load the entries from the table.
		/// </summary>
		public	static CInkassoUebersicht ShowDialog(IWkGrafik	grafikAdapter,
													IWkBasicDialog		parent,
													WkDataTable			dtAuftraege )
		{
			return new CInkassoUebersicht( grafikAdapter, parent, dtAuftraege, new List<INKASSO_DATA>());
		}

		public	PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}
		public	CInkassoUebersicht(	Interfaces.IWkGrafik			grafikAdapter,
									Interfaces.IWkBasicDialog		parent,
									WkDataTable						dtAuftraege,
									List<INKASSO_DATA>				aInkassoDaten) : base (386, grafikAdapter, parent, true)
		{
			m_dtAuftraege = dtAuftraege;
			m_aInkassoDaten = aInkassoDaten;

			InitializePage();

		}

		public override void SetActionBar(string dlgtitel)
		{
			CreateOkActionBar(dlgtitel, ObdemexIcons.IDI_OK, OnOk).SetActionBar();
		}

		/// <summary>
		/// One entry per shipment (InsertListInkasso / AddInkassoItem) and the two sums below.
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();

			SetTitel(LNG.DE(CWKLNG.WKT_(19711)));
			AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
			SetHeader();

			// Must run before the sum labels, since it computes m_dSumSoll and m_dSumIst.
			InsertListInkasso();

			string strCurrency = TourenUtils.GetCurrencySymbol(false);
			AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(62707)) + CWKLNG.COLONBL + strCurrency + CWKLNG.BL + m_dSumSoll.ToString("F2"), NullWkEventHandler);
			AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(32044)) + CWKLNG.COLONBL + strCurrency + CWKLNG.BL + m_dSumIst.ToString("F2"), NullWkEventHandler);

			ResumePageLayout(RootElement);
		}

		/// <summary>
		/// A green background marks an edited entry and yellow an open one. Both the label and the
		/// chooser call OnClickChooser, and the sender's name identifies the shipment.
		/// </summary>
		private void AddInkassoItem(INKASSO_DATA pData)
		{
			WkElementProperties prop = EditTextProps(1);

			if (pData.bBearbeitet == true)
			{
				prop.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightGreen));
			}
			else
				prop.SetBgColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.LightYellow));

			string strErhalten = pData.dInkassoErhalten.ToString("F2");
			string strInkasso = pData.dInkassoBetrag.ToString("F2");
			prop.SetTextColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.DarkRed));
			prop.SetTextSize(WkEnvironment.Instance.PreferredTextSizeLarge);
			string strCurrency = TourenUtils.GetCurrencySymbol(false);

			string strNeueID = aVEIDPrefixLabel + pData.strVEID;
			AddLabel(strNeueID, BelowPreviousElement, prop, strCurrency + CWKLNG.BL + strInkasso, new WkEventHandler(OnClickChooser));
			
			prop.SetTextColor(m_GrafikAdapter.GetColor(m_GrafikAdapter.WkColor.Black));
			AddChooser(pData.strVEID, BelowPreviousElement, prop, pData.strVEID + CWKLNG.CR + strCurrency + CWKLNG.BL + strErhalten, null, new WkEventHandler(OnClickChooser));
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

		}

		/// <summary>
		/// Sums are reset first and stay 0 for a null table. An empty list is filled from the table
		/// rows, where a stored received amount above 0 marks the entry edited. A list that is not
		/// empty is reused as is. Example: due amounts 10 and 20 with received 0 and 20 give sums
		/// 30 and 20.
		/// </summary>
		private void InsertListInkasso()
		{
			m_dSumSoll = m_dSumIst = 0.0;
			if (m_dtAuftraege == null)
				return;
			if (m_aInkassoDaten.Count == 0)
			{
					INKASSO_DATA data = null;
					foreach (System.Data.DataRow dr in m_dtAuftraege.Rows)
					{
						data = new INKASSO_DATA();
						data.strVEID = WkUtil.ToString(dr[CWKLNG.NOWKT("VE_ID")]);
						double dInkassoBetrag = 0.0;
						double dInkassoErhalten = 0.0;
						TourenUtils.GetInkassoBetrag(data.strVEID, out dInkassoBetrag, out dInkassoErhalten);
						data.dInkassoBetrag = dInkassoBetrag;
						data.dInkassoErhalten = dInkassoErhalten;
						data.bBearbeitet = false;
						if (data.dInkassoErhalten > 0)
							data.bBearbeitet = true;
						m_aInkassoDaten.Add(data);
						m_dSumSoll += dInkassoBetrag;
						m_dSumIst += dInkassoErhalten;
						AddInkassoItem(data);

					}
			}
			else
			{ // Infos werden übernommen
				foreach (INKASSO_DATA data in m_aInkassoDaten)
				{
					m_dSumSoll += data.dInkassoBetrag;
					m_dSumIst += data.dInkassoErhalten;
					AddInkassoItem(data);
				}

			}
		}

		/// <summary>
		/// Builds a new page over the same parent with the same table and list, carries the
		/// callback over, then disposes this page. The new constructor redraws the entries and sums
		/// from the updated list.
		/// </summary>
		public override void RefreshDialog()
		{
			CInkassoUebersicht dlg = new CInkassoUebersicht(((PageBase.CMDEPage)m_Parent).m_GrafikAdapter,
															m_Parent,
															m_dtAuftraege,
															m_aInkassoDaten);
			dlg.m_ModalEvent = m_ModalEvent;
			Dispose();
		}

		/// <summary>
		/// Tapping requires a registered callback. A received amount of 0 is preset to the due
		/// amount, while an ID not in the list opens the dialog with 0 and 0.
		/// </summary>
		private void OnClickChooser(object sender, EventArgs args)
		{
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
				return;
			}
			IWkGrafikElement ele = (IWkGrafikElement)sender;
			string strVEID = ele.Name;
			strVEID = strVEID.Replace(aVEIDPrefixLabel, "");
			double	dInkassoSoll = 0.0;
			double	dInkassoIst = 0.0;
			foreach (INKASSO_DATA data in m_aInkassoDaten)
			{
				if (strVEID == data.strVEID)
				{
					dInkassoSoll = data.dInkassoBetrag;
					dInkassoIst = data.dInkassoErhalten;
					if (dInkassoIst == 0.0)
						dInkassoIst = dInkassoSoll;
				}
			}

			var dlg = CInkasso.ShowDialog(m_GrafikAdapter, this, strVEID, dInkassoSoll, dInkassoIst);
			dlg.DoModalNotBlocking((IWkModalDlg s, WkModalDlgResult r) =>
			{
				// Cancel closes only the entry dialog; the overview stays unchanged.
				if (r.Status == WkModalDlgResult.CANCEL)
				{
					s.ReturnToParent(true);
				}
				else
				{
					CInkasso inkasso = (CInkasso)s;
					if (r.Status == WkModalDlgResult.OK)
					{
						// Betrag in Liste ändern, die nach der Auswahl wieder übergeben wird
						foreach (INKASSO_DATA data in m_aInkassoDaten)
						{
							if (strVEID == data.strVEID)
							{
								data.dInkassoErhalten = inkasso.m_dBetragErhalten;
								data.bBearbeitet = true;
							}
						}
						// Neueinstieg in Page ohne die Liste der VEIDs neu zusammenzustellen
						// da bereits alle nötigen Infos enthalten sind
						RefreshDialog();

					}
				}
			});
		}



		/// <summary>
		/// Every entry must be edited, and the received sum must not fall below the due sum. A
		/// surplus first opens the change dialog, e.g. 100 received against 80 due shows 20.00
		/// change.
		/// </summary>
		public	void	OnOk( object sender, EventArgs e )
		{
			m_GrafikAdapter.GetKbdManager().HideSoftKbd();
			foreach (INKASSO_DATA data in m_aInkassoDaten)
			{
				if (data.bBearbeitet == false)
				{
					string strText = LNG.DE(CWKLNG.WKT_(11125)) + CWKLNG.BL;
					strText += LNG.DE(CWKLNG.WKT_(79720));
					ShowError(strText);
					return;
				}
			}
			string strCurrency = TourenUtils.GetCurrencySymbol(false);
			if (m_dSumIst < m_dSumSoll)
			{
				string strText = LNG.DE(CWKLNG.WKT_(11125)) + CWKLNG.BL;
				strText += LNG.DE(CWKLNG.WKT_(79721));
				strText  = strText + CWKLNG.CR + CWKLNG.CR;
				strText += LNG.DE(CWKLNG.WKT_(32044)) + CWKLNG.NOWKT(":") + CWKLNG.BL + strCurrency + CWKLNG.BL + m_dSumIst.ToString("F2")+CWKLNG.CR;
				strText += LNG.DE(CWKLNG.WKT_(62707)) + CWKLNG.NOWKT(":") + CWKLNG.BL + strCurrency+CWKLNG.BL + m_dSumSoll.ToString("F2");
				ShowError(strText);
				return;
			}
			else
			if (m_dSumIst > m_dSumSoll)
			{
				// If the change dialog ends without OK, it closes and the overview stays open;
				// otherwise the received sum is reduced to the due sum.
				CInkassoRueckgeld.ShowDialog(m_GrafikAdapter, this, m_dSumSoll, m_dSumIst).DoModalNotBlocking((IWkModalDlg s, WkModalDlgResult r) =>
				{
					if (r.Status != WkModalDlgResult.OK)
					{
						s.ReturnToParent(false);
						return;
					}
					m_dSumIst = m_dSumSoll;
						
					PruefeBetragNull(m_dSumIst);

				});
			}
			else
				PruefeBetragNull(m_dSumIst);
		}


		/// <summary>
		/// A zero amount needs a yes answer to finish, and no keeps the page open. With a single
		/// entry, its received amount is overwritten with dErhalten, e.g. 42.30 after the change
		/// step instead of 50.00 entered.
		/// </summary>
		private void	PruefeBetragNull(double dErhalten)
		{
			if (dErhalten == 0.0)
			{
				EventHandler ok
				   = new EventHandler((object s1, EventArgs a1) =>
				   {
					   DialogBeendenOK();
				   });
				EventHandler cancel
					   = new EventHandler((object s2, EventArgs e2) =>
					   {
					   });

				ShowQuestion(LNG.DE(CWKLNG.WKT_(79722)), ok, cancel);
				return;
			}
			if (m_aInkassoDaten.Count == 1)
			{
				m_aInkassoDaten[0].dInkassoErhalten = dErhalten;
			}
			DialogBeendenOK();
		}

		/// <summary>
		/// Reports Ok through the callback, or shows an error without one, and disposes the page in
		/// either case.
		/// </summary>
		private void	DialogBeendenOK()
		{
			if (m_ModalEvent == null)
			{
				ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
				ReturnToParent(false);
			}
			else
				m_ModalEvent(this, WkModalDlgResult.Ok);
			Dispose();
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
			Dispose();
		}

	}


}
