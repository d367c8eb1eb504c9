/*
 * Cancels one tour stop through a chain of non-blocking dialogs, each continuing in the callback
 * of the one before. The page shows the stop's customer address. Confirming first checks the
 * stop's empty-container items for article managers that have unloading stops in the tour, and
 * then picks where those containers go. It then sets a cancellation reason, either from
 * configuration or from a selection dialog, and may ask for a comment. In certain gas modes it
 * takes a signature and prints a delivery note. Finally it marks the affected orders cancelled,
 * rebooks the empty containers onto the chosen stop and reports Ok. DoModalNotBlocking must
 * register the result handler before OK or Cancel is pressed. The reason field and the gas mode
 * read in the constructor are shared across these steps.
 */
using System;
using JalreRio;
using Interfaces;

namespace BusinessLogik
{
	public class CZielStornieren : PrabordBasePage, IWkModalDlg
	{
		/// <summary>
		/// Result callback set only by DoModalNotBlocking. If it is still null when the user
		/// confirms or cancels, an error is shown and the page returns to its parent instead.
		/// </summary>
		private IWkModalDlgEventHandler m_ModalEvent;

		/// <summary>
		/// Filled in the constructor. An empty argument falls back to the current stop in CBcSetup.
		/// </summary>
		private string m_strTourPosID = "";
		private string m_strTourID = "";
		/// <summary>
		/// Gas re-entry mode, read once from the INI in the constructor. It decides the
		/// reason-selection context, whether a comment is asked, and whether the signature and
		/// print path runs.
		/// </summary>
		private int m_iGasRueckerfassung = 0;

		/// <summary>
		/// Stays 0 unless the reason step sets it. It is passed to
		/// SetzeAlleBetroffenenAuftraegeAufStorniert in every completion path.
		/// </summary>
		private int m_iStornoGrund = 0;

		/// <summary>
		/// Only constructs the page. The caller must still call DoModalNotBlocking to register the
		/// result handler before the page is shown.
		/// </summary>
		public static CZielStornieren ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string tourID, string tourPosID)
		{
            return new CZielStornieren(grafikAdapter, parent, tourID, tourPosID);
        }

        /// <summary>
        /// Stores the handler that later receives Ok or Cancel, and returns this page so the caller
        /// can display it.
        /// </summary>
        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this; // DialogEx: Zeige unsere WebView
        }

        public CZielStornieren(IWkGrafik grafikAdapter, IWkBasicDialog parent, string tourID, string tourPosID)
            : base(BasePageTyp.TYP_ZIELSTORNIEREN, grafikAdapter, parent, true) //	Xamarin-Portierung
		{
			m_strTourID = tourID;
			// A null or empty tour ID is replaced by the tour currently selected in CBcSetup.
			if (string.IsNullOrEmpty(m_strTourID)) m_strTourID = CBcSetup.Instance.m_strTourID;
			
			m_strTourPosID = tourPosID;
			if (string.IsNullOrEmpty(m_strTourPosID)) m_strTourPosID = CBcSetup.Instance.m_strTourPosID;

			// Takes position 2, index 0 of the INI entry with default "0", so a missing entry
			// yields mode 0.
			m_iGasRueckerfassung = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Gas-/Gefahr- u. Kühltransport"), CWKLNG.NOWKT("GasRueckerfassen"), 2, 0, CWKLNG.NOWKT("0")));

            // Runs last because the page content reads customer data through the tour and stop IDs
            // resolved above.
            InitializePage(); // Berechtigungen für DLG erteilen (erfolgt nur einmalig!)
		}

		/// <summary>
		/// The stop's address and the button that starts the cancellation (OnOK).
		/// </summary>
		public override void InitializePage()
		{
			EnableBackButtonWithoutMessage();
			SetTitel(string.Empty);
			AddMenueBarItem(PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
			// The top button reuses text 73263, the same text that opens the confirmation question
			// in OnOK.
			AddTopButton(LNG.DE(CWKLNG.WKT_(73263)), new WkEventHandler(OnOK), true);
			SetHeader();

			// The address label is added only when customer data exists for the stop. The format
			// yields Name1, Name2 and Street on separate lines, then "Land-PLZ  Ort".
			DB_KUNDEN_DATEN psKunde = TourenUtils.GetKundenDaten(m_strTourID, m_strTourPosID);
			if (psKunde != null)
			{
				string strKunde = string.Format(CWKLNG.NOWKT("{0}\n{1}\n{2}\n{3}-{4}  {5}"), psKunde.strName1, psKunde.strName2, psKunde.strStrasse, psKunde.strLand, psKunde.strPLZ, psKunde.strOrt);
				AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, strKunde, NullWkEventHandler);
			}
			// Applies the layout after all elements have been added.
			ResumePageLayout(RootElement);
		}

		public override void OnDestroy()
		{
			base.EventLog(LNG.DE(CWKLNG.NOWKT("Verlasse Dialog {0}"), GetType().ToString()));
		}


		/// <summary>
		/// Reports Cancel through the handler, or shows an error and returns to the parent when no
		/// handler is set. The page is disposed in both cases.
		/// </summary>
		public override void OnCancel(object sender, EventArgs args)
		{
            if (m_ModalEvent == null)
            {
                this.ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name)); // Modaler Event Handler '{0}' ist NULL (anstelle MessageBox.Show)
                this.ReturnToParent(false);
            }
            else
            {
                // DialogEx
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }

            Dispose();
		}

		/// <summary>
		/// Without a handler nothing can receive the result, so the page returns to its parent
		/// before any data is read.
		/// </summary>
		public void OnOK(object sender, EventArgs e)
		{	
            if (m_ModalEvent == null)
            {
                this.ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name)); // Modaler Event Handler '{0}' ist NULL (anstelle MessageBox.Show)
                this.ReturnToParent(false);
                return; // Exit
            }

            // bLeergutZuEntladen becomes true once any item's article has a manager number.
            // bEAM_REGIME_2 starts true and turns false only when such a manager has unloading
            // stops in this tour.
            bool bLeergutZuEntladen = false;
            bool bEAM_REGIME_2 = true;

            // These keep the last manager read. After an early break they identify the manager
            // whose unloading stops are offered in LeergutAbladeStellen.
            string VerwalterNummer = string.Empty;
            string VerwalterArt = string.Empty;
            CBewegungsdatenContainer<CLeergutBewegungsdatenItem> container = new CBewegungsdatenContainer<CLeergutBewegungsdatenItem>();

            // The empty-container check runs only when LademittelLeergut equals 2. Otherwise the
            // container stays empty, both flags keep their start values, and confirming goes
            // straight to the reason step.
            if (WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("LademittelLeergut"), CWKLNG.NOWKT("Leergut"), 0) == 2)
            {
                CLeergutBewegungsdatenItem.Load(container, m_strTourPosID, true);
                
                foreach (CLeergutBewegungsdatenItem item in container)
                {
                    string strArtikelNummer = item.strArtikelNummer;

                    // The article number is quote-escaped by SqlText before being placed in the
                    // query text.
                    string strSqlQuery = string.Format(CWKLNG.NOWKT("SELECT ARTIKEL_VERWALTER_NR, ARTIKEL_VERWALTER_ART FROM Artikel WHERE ARTIKEL_ID='{0}'"), SqlText(strArtikelNummer));

                    using (CDbCursorSql cursor = new CDbCursorSql())
                    {
                        cursor.SQLQuery(strSqlQuery);
                        if (cursor.MoveFirst())
                        {
                            VerwalterNummer = cursor.GetString(CWKLNG.NOWKT("ARTIKEL_VERWALTER_NR"));
                            VerwalterArt = cursor.GetString(CWKLNG.NOWKT("ARTIKEL_VERWALTER_ART"));

                            // Articles without a manager number leave both flags unchanged.
                            if (!String.IsNullOrEmpty(VerwalterNummer))
                            {
                                bLeergutZuEntladen = true;

                                // Prüfen, ob eine Leergutabladestelle im @TOURPOS_TOURID mit @TOURPOS_KD_NR / @TOURPOS_KD_ART existiert (wenn NeinJa dann FrageDialog)
                                Int32 anzLeergutabladestellen = TourenUtils.GetCount_VerwalterLeergutabladestellen(m_strTourID, VerwalterNummer, VerwalterArt);
                                
                                // Example: item A has no manager, B's manager has 0 unloading
                                // stops, C's has 2. After B the flag is still true; after C it is
                                // false and the loop stops, leaving C's manager in the variables.
                                bEAM_REGIME_2 = (anzLeergutabladestellen == 0);
                                if (!bEAM_REGIME_2) break;
                            }
                        }
                    }
                }
            }
            
            string question = LNG.DE(CWKLNG.WKT_(73263)); // StornierungBestaetigen

            // The hint about loaded empties is added to the question only when a manager with
            // unloading stops was found.
            if (bLeergutZuEntladen && !bEAM_REGIME_2)
            {
                question = question + CWKLNG.CRLF + CWKLNG.CRLF;
                question = question + CWKLNG.WKT_(99416) + CWKLNG.BL; // Es wurde Leergut im Ziel aufgeladen!
                question += CWKLNG.WKT_(99417); // Möchten Sie das Leergut am zuletzt besuchten Verwalter (letzter Abholer) entladen)?
            }

            // On yes the flags choose between the automatic target, the user-chosen target and no
            // rebooking. The no branch does nothing, so the page stays open.
            ShowQuestion(question, delegate (object s1, EventArgs r1) {
                if (bLeergutZuEntladen)
                {
                    if (bEAM_REGIME_2)
                    {
                        // The previous status is saved so it can be restored after the lookup
                        // below.
                        Int32 iOldTourposStatus = TourenUtils.GetTourposStatus(CBcSetup.Instance.m_strTourID, m_strTourPosID);
                        string sqlStr;

                        WkEnvironment.Instance.Logger.log(string.Format(CWKLNG.NOWKT("UpdateTourPosStat: bEAM_REGIME_2 {0} - {1} (TourPos: {2})  (Rolle: {3})"), iOldTourposStatus, TourposStatus.Storniert, m_strTourPosID, CBcSetup.Instance.m_iRolle));

                        // The stop is set to cancelled only around the GetLastOpenTourposID lookup
                        // and restored right after it. The lasting cancellation happens later in
                        // SetzeAlleBetroffenenAuftraegeAufStorniert. These statements use the tour
                        // from CBcSetup rather than m_strTourID.
                        sqlStr = string.Format(PrabordDB.CWKLNG
                            .NOWKT("UPDATE Tourstation SET TOURPOS_STATUS={0} WHERE TOURPOS_ID = '{1}' AND TOURPOS_TOURID = '{2}'"), TourposStatus.Storniert, SqlText(m_strTourPosID), SqlText(CBcSetup.Instance.m_strTourID));

                        using(CDbCursorSql cursor = new CDbCursorSql())
                        {
                            cursor.SQLExecute(sqlStr);
                        }
                        
                        string sLastTourposID;
                        sLastTourposID = TourenUtils.GetLastOpenTourposID(CBcSetup.Instance.m_strTourID);

                        sqlStr = string.Format(PrabordDB.CWKLNG
                        .NOWKT("UPDATE Tourstation SET TOURPOS_STATUS={0} WHERE TOURPOS_ID = '{1}' AND TOURPOS_TOURID = '{2}'"), iOldTourposStatus, SqlText(m_strTourPosID), SqlText(CBcSetup.Instance.m_strTourID));

                        using(CDbCursorSql cursor = new CDbCursorSql())
                        {
                            cursor.SQLExecute(sqlStr);
                        }

                        // With no last open stop, null is passed for both arguments, so the final
                        // step rebooks no empty containers.
                        if (!String.IsNullOrEmpty(sLastTourposID))
                        {
                            StornoGrundErmitteln(container, sLastTourposID);
                        }
                        else
                        {
                            StornoGrundErmitteln(null, null);
                        }
                    }
                    else
                    {
                        // A manager with unloading stops lets the user choose the target stop.
                        // Cancelling there returns to the parent; otherwise the chosen stop's
                        // TourPosID becomes the rebooking target.
                        LeergutAbladeStellen.ShowDialog(m_GrafikAdapter, this, VerwalterNummer, VerwalterArt, m_strTourPosID).DoModalNotBlocking(delegate (IWkModalDlg s2, WkModalDlgResult r2) {
                            if (r2.Status == WkModalDlgResult.CANCEL)
                            {
                                s2.ReturnToParent(false);
                                return; // Exit
                            }

                            LeergutAbladeStellen dlg = (LeergutAbladeStellen)s2;

                            string strLeergutTourPosIdNeu = dlg.TourPosID;

                            StornoGrundErmitteln(container, strLeergutTourPosIdNeu);
                        });
                    }
                }
                else
                {
                    StornoGrundErmitteln(null, null);
                }
            }, 
            delegate(object s2, EventArgs r2) {
                // Rueckkehreradresse ist Default
                return; // choice no
            });

		}

		/// <summary>
		/// Doubles single quotes so the value can sit inside a quoted SQL literal. Null is returned
		/// as null.
		/// </summary>
		private static string SqlText(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// If position 0 of the StornoGrund entry is not "1", the reason stays 0. Otherwise a
		/// non-empty, non-"0" value at position 1 is used directly; for example "7" gives reason 7
		/// with no dialog. Any other value opens the status selection dialog.
		/// </summary>
		private void StornoGrundErmitteln(CBewegungsdatenContainer<CLeergutBewegungsdatenItem> aLeergutContainer, string strLeergutTourPosID)
		{
			WkEnvironment.Instance.Logger.log(CWKLNG.NOWKT("StornoGrundErmitteln: ") + m_strTourPosID);

			if (WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("StornoGrund"), 2, 0, CWKLNG.NOWKT("0")) == CWKLNG.NOWKT("1"))
			{
				string stornogrund = WkSessionData.Instance.INI_Ablauf.GetIniValueFromPos(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("StornoGrund"), 2, 1, CWKLNG.NOWKT("0"));

				if (!String.IsNullOrEmpty(stornogrund) && stornogrund != CWKLNG.NOWKT("0"))
				{
					m_iStornoGrund = WkUtil.ToInt(stornogrund);
					KommentarEingeben(aLeergutContainer, strLeergutTourPosID);
				}
				else
				{
					int iKontext = CVEStatusAuswahlKontext.m_iKontextDefault;

					// Only these four gas modes switch the selection context. All other modes keep
					// the default context.
					if (m_iGasRueckerfassung == (int)DBO_TOUREN.EN_GAS_RUECKERFASSEN.CYLINDER_EINFACH ||
						m_iGasRueckerfassung == (int)DBO_TOUREN.EN_GAS_RUECKERFASSEN.FASS_EINFACH ||
						m_iGasRueckerfassung == (int)DBO_TOUREN.EN_GAS_RUECKERFASSEN.TANK_EINFACH ||
						m_iGasRueckerfassung == (int)DBO_TOUREN.EN_GAS_RUECKERFASSEN.TANK_ZWEIXUNTERSCHRIFT)
					{
						string tourPosKdArt = TourenUtils.GetTourPosKdArt(m_strTourPosID, m_strTourID);

						// Trim and ToUpper make customer kind " q" also choose the source context;
						// every other kind chooses the tank context.
						if (tourPosKdArt.Trim().ToUpper() == CWKLNG.NOWKT("Q"))
						{
							iKontext = CVEStatusAuswahlKontext.m_iKontextQuelleStornieren;
						}
						else
						{
							iKontext = CVEStatusAuswahlKontext.m_iKontextTankStornieren;
						}
					}

					// Cancelling the selection returns to the parent, and nothing is cancelled.
					// Otherwise the selected status ID becomes the reason.
					CVEStatusAuswahlKontext.ShowDialog(m_GrafikAdapter, this, iKontext).DoModalNotBlocking(delegate (IWkModalDlg s, WkModalDlgResult r) {
						if (r.Status == WkModalDlgResult.CANCEL)
						{
							s.ReturnToParent(false);
							return; // Exit
						}

						CVEStatusAuswahlKontext dlg = (CVEStatusAuswahlKontext)s;

						m_iStornoGrund = dlg.m_iStatusID;

						KommentarEingeben(aLeergutContainer, strLeergutTourPosID);
					});
				}
			}
			else
			{
				KommentarEingeben(aLeergutContainer, strLeergutTourPosID);
			}
		}
		/// <summary>
		/// A comment is asked only in the CYLINDER_EINFACH, FASS_EINFACH and TANK_EINFACH modes,
		/// and only when StornoBemerkung is not "0" (default "1"). TANK_ZWEIXUNTERSCHRIFT and every
		/// other mode skip straight to completion.
		/// </summary>
		private void KommentarEingeben(CBewegungsdatenContainer<CLeergutBewegungsdatenItem> aLeergutContainer, string strLeergutTourPosID)
		{
			if (m_iGasRueckerfassung != (int)DBO_TOUREN.EN_GAS_RUECKERFASSEN.CYLINDER_EINFACH &&
				m_iGasRueckerfassung != (int)DBO_TOUREN.EN_GAS_RUECKERFASSEN.FASS_EINFACH &&
				m_iGasRueckerfassung != (int)DBO_TOUREN.EN_GAS_RUECKERFASSEN.TANK_EINFACH)
			{
				AuftraegeSetzenUndDialogBeenden(aLeergutContainer, strLeergutTourPosID); // Alte Schnittstelle ohne Kommentarfelder
			}
			else if (WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Tour-/Tourpositionsmerkmale"), CWKLNG.NOWKT("StornoBemerkung"), CWKLNG.NOWKT("1")) == CWKLNG.NOWKT("0"))
			{
				AuftraegeSetzenUndDialogBeenden(aLeergutContainer, strLeergutTourPosID); // Alte Schnittstelle ohne Kommentarfelder
			}
			else
			{
				string prompt = LNG.DE(CWKLNG.WKT_(77505)) + CWKLNG.NOWKT(":"); // Kommentar

				// Cancelling the comment returns to the parent with refresh true. On OK the text
				// is written as record type 215 for the current activity before completion
				// continues. Any other status does nothing.
				CTextEingabe.ShowDialog(m_GrafikAdapter, this, prompt, "", 10).DoModalNotBlocking(delegate(IWkModalDlg s, WkModalDlgResult r) {
					if (r.Status == WkModalDlgResult.CANCEL)
					{
						s.ReturnToParent(true);
						return; // Exit
					}

					CTextEingabe dlg = (CTextEingabe)s;

					if (r.Status == WkModalDlgResult.OK)
					{
						PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart215(ThreadData.Instance.m_nCurActivity, dlg.m_strText);

						AuftraegeSetzenUndDialogBeenden(aLeergutContainer, strLeergutTourPosID); // Alte Schnittstelle ohne Kommentarfelder
					}
                });
            }
		}

		/// <summary>
		/// The signature path runs only in TANK_EINFACH or FASS_EINFACH mode, for a connected tank
		/// with no next stop. It ends with its own return, so the container rebooking further down
		/// does not run on that path. Every other case cancels the orders, rebooks the containers
		/// and reports Ok directly.
		/// </summary>
		private void AuftraegeSetzenUndDialogBeenden(CBewegungsdatenContainer<CLeergutBewegungsdatenItem> aLeergutContainer, string strLeergutTourPosIdNeu)
		{
			// Vorsichtshalber Default, wenn keine Unterschrift angegeben wird/werden kann
			//
			string strUnterschriftName = "";
			// Empty name and signature are passed to the cancellation whenever no signature is
			// collected.
			string strUnterschrift = "";

			if (m_iGasRueckerfassung == (int)DBO_TOUREN.EN_GAS_RUECKERFASSEN.TANK_EINFACH ||
				m_iGasRueckerfassung == (int)DBO_TOUREN.EN_GAS_RUECKERFASSEN.FASS_EINFACH)
			{
				DB_CONNECTED_TANKS_DATEN aConnectedTankDaten = new DB_CONNECTED_TANKS_DATEN();
				aConnectedTankDaten = TourenUtils.GetConnectedTankDaten(m_strTourPosID, m_strTourID);

				if (aConnectedTankDaten.bConnected && String.IsNullOrEmpty(aConnectedTankDaten.strNextTourPosID))
				{
					DTO_GAS aGasDaten = new DTO_GAS();

					// The summed delivery quantities of the connected tanks feed the delivery note
					// and the remaining-quantity calculation.
					aGasDaten.dMengeKG = aConnectedTankDaten.dSUMLiefermenge_KG;		// Durchschnittliche Liefermenge
					aGasDaten.dMengeCBM = aConnectedTankDaten.dSUMLiefermenge_CBM;	// Durchschnittliche Liefermenge
					aGasDaten.dMengeLTR = aConnectedTankDaten.dSUMLiefermenge_LTR;	// Durchschnittliche Liefermenge

					// Dialogtext bei Grund tanken oder Gasrückerfassung zusammen setzen
					string groundingText = "";

					// In tank mode the signature text is the customer name, a blank line, then the
					// question text.
					if (m_iGasRueckerfassung == (int)DBO_TOUREN.EN_GAS_RUECKERFASSEN.TANK_EINFACH)
					{
						string kundenname = TourenUtils.GetKundenName(m_strTourID, m_strTourPosID);
						string question = CWKLNG.WKT_(72973); // Prefill the amount?

						groundingText = string.Format(CWKLNG.NOWKT("{0}\r\n\r\n{1}"), kundenname, question);
					}
					else if (m_iGasRueckerfassung == (int)DBO_TOUREN.EN_GAS_RUECKERFASSEN.FASS_EINFACH)
					{
						// An empty re-entry unit falls back to "CBM". The lookup uses the stop
						// from CBcSetup.
						string rueckerfassungEinheit = TourenUtils.GetRueckerfassungEinheit(CBcSetup.Instance.m_strTourPosID);
						if (String.IsNullOrEmpty(rueckerfassungEinheit)) rueckerfassungEinheit = CWKLNG.NOWKT("CBM");

						string xfnr = TourenUtils.GetXFNr(m_strTourID, m_strTourPosID, false);

						string kundenNr, kundenArt;
						TourenUtils.GetKundenNummerUndArt(m_strTourPosID, out kundenNr, out kundenArt);

						DB_RUECKERFASSUNG_DATEN rueckerfassungsDaten = DB_RUECKERFASSUNG_DATEN.GetRueckerfassung(TourenUtils.GetTourPosIDFromQuelle(m_strTourID)) ;

						string kundenname = TourenUtils.GetKundenName(m_strTourID, m_strTourPosID);

						string fuellstand = string.Format(CWKLNG.NOWKT("{0} KG"), aGasDaten.dMengeKG);
						ARTIKEL_DATA artikelDaten = ARTIKEL_DATA.GetArtikelDaten(TourenUtils.GetArtikelNrFromAuftrag(m_strTourPosID));
						string artikeltext = PrabordBasePage.StammdatenUebersetzung(100, artikelDaten.strArtikelNummer, artikelDaten.strArtikelName1);
						string nsis = "";

						string tankid = TourenUtils.GetTourPosTankID(m_strTourPosID, m_strTourID);
						// nsis stays empty unless the gas data carries a tank ID and tank data is
						// found for it.
						if (!String.IsNullOrEmpty(aGasDaten.strTankID))
						{
							DB_TANK_DATEN tankdaten;
							tankdaten = null;
							tankdaten = DB_TANK_DATEN.GetTankDaten(aGasDaten.strTankID, CBcSetup.Instance.m_strTourPosID);
							if (tankdaten != null) nsis = tankdaten.strNSIS;
						}

						// Layout: name; XF number / customer number; article text; NSIS / delivery
						// note number from the source stop's re-entry data; fill level in KG.
						groundingText = string.Format(CWKLNG.NOWKT("{0}\r\n{1}  /  {2}\r\n{3}\r\n{4}  /  {5}\r\n{6}"), kundenname, xfnr, kundenNr, artikeltext, nsis, rueckerfassungsDaten.strLSNR, fuellstand);

						string innertext = LNG.DE(CWKLNG.WKT_(84881)); // Quantità disponibile dopo lo scarico
						// With layout language ITA the Italian text is used directly instead of
						// the translated text.
						if (WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"), CWKLNG.STANDARD) == CWKLNG.NOWKT("ITA"))
						{
							innertext = CWKLNG.NOWKT("Quantità disponibile dopo lo scarico");
						}

						Int32 iOldFuellstand = 0;
						TOUR_BEWEGUNGS_DATEN tourBewegungsDaten = CTourBewegungsDaten.Instance.GET_TourDaten(CBcSetup.Instance.m_strTourID);
						if (tourBewegungsDaten != null)
						{
							iOldFuellstand = tourBewegungsDaten.iTankFuellstandTourStart;
						}

						Int32 aktuFuellstand = TourenUtils.GetSumAbgetankteMenge(CBcSetup.Instance.m_strTourID);
						Int32 gesamtFuellstand = (Int32)CTourBewegungsDaten.Instance.GET_SumLademengeQuelleZurTour(CBcSetup.Instance.m_strTourID);
						// Remaining quantity = level at tour start + quantity loaded at the source
						// − quantity already delivered − this stop's KG. Example: 1000 + 500 − 300
						// − 200 = 1000.
						Int32 restMenge = iOldFuellstand + gesamtFuellstand - aktuFuellstand - (Int32)aGasDaten.dMengeKG;
						// A blank line separates the remaining-quantity line from the text above
						// it, if any.
						if (!String.IsNullOrEmpty(groundingText)) groundingText = groundingText + CWKLNG.CRLF + CWKLNG.CRLF;
						groundingText = groundingText + innertext + CWKLNG.COLONBL + restMenge.ToString() + CWKLNG.BL + rueckerfassungEinheit;
					}

					// Cancelling the signature returns to the parent. On OK the name and signature
					// go into the locals captured by all later callbacks.
					CUnterschrift.ShowDialog(m_GrafikAdapter, this, groundingText).DoModalNotBlocking(delegate (IWkModalDlg s, WkModalDlgResult r) {
						if (r.Status == WkModalDlgResult.CANCEL)
						{
							s.ReturnToParent(false);
							return; // Exit
						}

						CUnterschrift dlg = (CUnterschrift)s;

						if (r.Status == WkModalDlgResult.OK)
						{
							strUnterschriftName = dlg.m_MitarbeiterName;
							strUnterschrift = dlg.Unterschrift;

							string xfnr = TourenUtils.GetXFNr(m_strTourID, m_strTourPosID, true);
							// Clears the stored XF number for the tour and stop taken from
							// CBcSetup.
							CTourBewegungsDaten.Instance.SetXFNr(CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, "");

							// Yes prints a delivery note before completing. No cancels the orders
							// and reports Ok without printing.
							ShowQuestion(LNG.DE(CWKLNG.WKT_(84254)),  // War der Kunde mit dem Abfüllergebnis einverstanden?
								delegate (object s1, EventArgs r1)
								{
									// The printer comes from the system INI. PrintLieferschein
									// fills the 50000-byte buffer and the string list, and returns
									// the length to print.
									string strPrintDevID = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Drucker"), "");
									byte[] btBytes = new byte[50000];
									CStringArray lstPrintData = new CStringArray();

									// Liefer- / Leerschein drucken
									int theLen = PrabordPrinterUtils.PrintLieferschein(lstPrintData, btBytes, m_strTourID, m_strTourPosID, aGasDaten);
									string file = WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("LieferscheinAusdruck.txt");

									// Ausdruck
									PrabordPrinterHandler.PrintPage(
										this,
										strPrintDevID, // Eingabe Drk_ID
										lstPrintData, // Liste von strings mit zu druckenden Inhalt (Byte array ausdruck)
										theLen, // Länge des zu druckenden Ausdrucks
										file, // optional, wenn nicht leer, wird Datei ausgedruckt
										delegate (object s2, EventArgs r2) {
											// Runs after a successful print. The orders are
											// cancelled, Ok is reported and the page disposed.
											TourenUtils.SetzeAlleBetroffenenAuftraegeAufStorniert(m_iStornoGrund, m_strTourID, m_strTourPosID, strUnterschriftName, strUnterschrift);

											m_ModalEvent(this, WkModalDlgResult.Ok);
											Dispose();
										},
										delegate(object s3, EventArgs r3) {
											// The second print callback offers a copy. Yes
											// reprints through the printer handler under a
											// 30-second wait cursor; no completes the cancellation
											// just like the first callback.
											m_GrafikAdapter.ShowQuestion(LNG.DE(CWKLNG.WKT_(77637)), delegate(object s4, EventArgs r4) { // Wollen Sie noch eine Kopie drucken?
												IWkWaitCursor cur = MobileMain.GetOsAdapter().WaitCursor();
												cur.Start(LNG.DE(CWKLNG.WKT_(77638)) + CWKLNG.NOWKT(" ..."), 30, delegate(object s6, EventArgs r6) { // Drucken
													((CommonUtilities.PrinterHandler)s3).PrintAgain();
													cur.Cancel();
												});
											},
											delegate(object s5, EventArgs r5) {
												TourenUtils.SetzeAlleBetroffenenAuftraegeAufStorniert(m_iStornoGrund, m_strTourID, m_strTourPosID, strUnterschriftName, strUnterschrift);

												m_ModalEvent(this, WkModalDlgResult.Ok);
												Dispose();
											});
										});
								},
								delegate(object s6, EventArgs r6){
                                    TourenUtils.SetzeAlleBetroffenenAuftraegeAufStorniert(m_iStornoGrund, m_strTourID, m_strTourPosID, strUnterschriftName, strUnterschrift);

									m_ModalEvent(this, WkModalDlgResult.Ok);
									Dispose();
								});
						}
					});

					// Leaves before the generic completion below, because the callbacks above
					// complete this path themselves.
					return; // Exit
				}
			}


			// Auftrag und NVE setzen
			//
			TourenUtils.SetzeAlleBetroffenenAuftraegeAufStorniert(m_iStornoGrund, m_strTourID, m_strTourPosID, strUnterschriftName, strUnterschrift);

			// Schreibe LeergutArtikel als normale Ziele
			if (aLeergutContainer != null && aLeergutContainer.Count > 0)
			{
				// Ends as the units of the last item already at the target stop, or 0 when it has
				// none.
				double dbl_lastOverallEinheiten = 0.0;

				CBewegungsdatenContainer<CLeergutBewegungsdatenItem> container = new CBewegungsdatenContainer<CLeergutBewegungsdatenItem>();
				CLeergutBewegungsdatenItem.Load(container, strLeergutTourPosIdNeu, true);

				foreach (CLeergutBewegungsdatenItem item2 in container)
				{
					dbl_lastOverallEinheiten = item2.Einheiten;
				}

				double dblEinheitenToWrite	= 0.0;

				bool bFirst = true;

				int iStatusToWrite = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Aktionen"), CWKLNG.NOWKT("STATUS_LADEN"), 200); //	Laden
				// Written order numbers count down from 999: the first sorted item gets 999, the
				// next 998, and so on.
				int iReihenfolge = 999;
				System.Collections.IEnumerator enumSorted = aLeergutContainer.GetEnumeratorSorted();
				while (enumSorted.MoveNext())
				{
					CLeergutBewegungsdatenItem aItem = (CLeergutBewegungsdatenItem)enumSorted.Current;
					aItem.SetEntladestelle(strLeergutTourPosIdNeu);
					// Record type 132 is sent only for items that carry an order header number.
					if (!String.IsNullOrEmpty(aItem.strAuKopfNr))
					{
						// Neue Satzart 132 anhand der Belegungsdaten senden
						// Dabei wird die Leergutanzahl als Rücklieferung (Kommissionierung = 1) gebucht.
						// Also ist das Backend T516B für die richtige Interpretation des Wertes zuständig ...
						//
						aItem.WriteSA132("", aItem.strAuKopfNr, aItem.Einheiten, 1);
					}

					dblEinheitenToWrite = aItem.Einheiten;
					// Only the first sorted item gets bFirst true. The written quantity adds the
					// target's last units; for example 3 units onto a target whose last item held
					// 4 writes 7.
					aItem.WriteToDB(bFirst, iReihenfolge--, dblEinheitenToWrite + dbl_lastOverallEinheiten);
					bFirst = false;
				}
			}

			// The handler is checked again because this step can also be reached from nested
			// callbacks.
			if (m_ModalEvent == null)
			{
				this.ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name)); // Modaler Event Handler '{0}' ist NULL (anstelle MessageBox.Show)
				this.ReturnToParent(false);
			}
			else
			{
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }

            Dispose();
		}

		/// <summary>
		/// Explicit interface implementation, so callbacks holding only IWkModalDlg can return to
		/// the parent through the base page.
		/// </summary>
		bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            return base.ReturnToParent(refreshDialog);
        }

    }
}
