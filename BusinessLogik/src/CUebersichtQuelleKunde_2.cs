/*
 * Shows a summary of a filling at a source or a delivery to a customer, and collects the closing
 * inputs before the caller continues. The constructor stores the quantity and the measured values.
 * InitializeData turns them into kilograms, cubic metres and vehicle fill levels and weights,
 * using the shipping unit's conversion factor from the database, and InitializePage prints them
 * together with the input fields. The context sets two switches: source or customer, and weighed
 * or not. OnOk keeps the fiscal number and remark in public fields for a source, or sets static
 * restriction flags for a customer, then reports Ok through the handler from DoModalNotBlocking
 * and disposes the page.
 */
using System;
using System.Data;

using Interfaces;
using JalreRio;


namespace BusinessLogik
{
    public class CUebersichtQuelleKunde_2 : ObdemexBasePage, IWkModalDlg
    {
        /// <summary>
        /// Values 1 and 2 make the page a source, and 1 and 3 mark a weighed context; 0 or any
        /// other value counts as a customer without a scale.
        /// </summary>
        static public readonly int m_iKontext_Undef = 0;
        static public readonly int m_iKontext_LoadScale = 1;                   // Quelle: gewogen
        static public readonly int m_iKontext_LoadManometer = 2;               // Quelle: manometrisch
        static public readonly int m_iKontext_UnloadScale = 3;                 // Kunde:  gewogen
        static public readonly int m_iKontext_UnloadManometer = 4;             // Kunde:  manometrisch

        static public bool m_bChecklisteTaetigkeit_5_Erledigt = false;
        static public bool m_bChecklisteTaetigkeit_6_Erledigt = false;

        /// <summary>
        /// These are static and shared by every instance. OnOk only sets them to true and nothing
        /// in this class sets them back to false, so a true value stays until code outside this
        /// class changes it.
        /// </summary>
        static public bool m_bLieferplanEinschraenkung = false;
        static public bool m_bFahrzeugRueckhaltung = false;
        static public bool m_bEinschraenkungVolumen = false;
        //---------------------------------------------------------------------------

        static public CUebersichtQuelleKunde_2 ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iKontext, double dTankdruckDavor, double dTankdruckDanach, double dTankfuellstandDavor, double dTankfuellstandDanach, int iFazGewichtDavorKG, int iFazGewichtDanachKG, double dMenge)
        {
            // Delegates with a cooling-down percentage of 0, which hides that label in
            // InitializePage.
            return new CUebersichtQuelleKunde_2(grafikAdapter, parent, iKontext, dTankdruckDavor, dTankdruckDanach, dTankfuellstandDavor, dTankfuellstandDanach, iFazGewichtDavorKG, iFazGewichtDanachKG, dMenge, 0);
        }
        //---------------------------------------------------------------------------

        static public CUebersichtQuelleKunde_2 ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iKontext, double dTankdruckDavor, double dTankdruckDanach, double dTankfuellstandDavor, double dTankfuellstandDanach, int iFazGewichtDavorKG, int iFazGewichtDanachKG, double dMenge, double dCoolingDown_ProzentWert)
        {
            return new CUebersichtQuelleKunde_2(grafikAdapter, parent, iKontext, dTankdruckDavor, dTankdruckDanach, dTankfuellstandDavor, dTankfuellstandDanach, iFazGewichtDavorKG, iFazGewichtDanachKG, dMenge, dCoolingDown_ProzentWert);
        }
        //---------------------------------------------------------------------------

        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            // Stores the handler and returns the page to be shown; without a handler, OK and
            // Cancel only show an error and return to the parent.
            m_ModalEvent = weiter;
            return this;
        }
        //---------------------------------------------------------------------------

        private int m_iKontext;
        private bool m_bQuelle;
        private bool m_bWaage;
        private string m_strRueckerfassungEinheit;		// eigentlich CBM/KG - da sie in der DBMS aber so gespeichert ist verändert
        /// <summary>
        /// Kilograms-to-cubic-metres factor. It stays 1.0 when no Versandeinheit row is found or
        /// the stored factor is 0 or negative, so the division in InitializeData never divides by
        /// zero.
        /// </summary>
        private double m_dFktKG2CBM = 1.0;
        private double m_dKundenTankDruckDavor;
        private double m_dKundenTankDruckDanach;
        private double m_dKundenTankFuellstandDavor;
        private double m_dKundenTankFuellstandDanach;
        private double m_dMenge;
        private double m_dMengeKG;
        private double m_dMengeCBM;
        private int m_iFazGewichtDavorKG;
        private int m_iFazGewichtDanachKG;
        /// <summary>
        /// Vehicle fill levels before and after, in whole kilograms and whole cubic metres; the CBM
        /// values are truncated, not rounded.
        /// </summary>
        private int m_iFazFuellstandDavorKG;
        private int m_iFazFuellstandDanachKG;
        private int m_iFazFuellstandDavorCBM;
        private int m_iFazFuellstandDanachCBM;
        private double m_dCoolingDown_ProzentWert;
        private IWkModalDlgEventHandler m_ModalEvent;
        public string m_strFiskalNummer = "";
        public string m_strBemerkung = "";

        //---------------------------------------------------------------------------

        // Konstruktor
        public CUebersichtQuelleKunde_2(IWkGrafik grafikAdapter, IWkBasicDialog parent, int iKontext, double dTankdruckDavor, double dTankdruckDanach, double dTankfuellstandDavor, double dTankfuellstandDanach, int iFazGewichtDavorKG, int iFazGewichtDanachKG, double dMenge, double dCoolingDown_ProzentWert)
            : base(526, grafikAdapter, parent, true)
        {
            m_iKontext = iKontext;
            m_dKundenTankDruckDavor = dTankdruckDavor;
            m_dKundenTankDruckDanach = dTankdruckDanach;
            m_dKundenTankFuellstandDavor = dTankfuellstandDavor;
            m_dKundenTankFuellstandDanach = dTankfuellstandDanach;
            m_iFazGewichtDavorKG = iFazGewichtDavorKG;
            m_iFazGewichtDanachKG = iFazGewichtDanachKG;
            m_dCoolingDown_ProzentWert = dCoolingDown_ProzentWert;
            // A quantity of 0 or below leaves m_dMenge at 0, so the quantity labels show 0 and the
            // before and after levels are equal.
            if (dMenge > 0)
            {
                m_dMenge = dMenge;
            }
            // InitializeData must run before InitializePage, which prints the values and picks the
            // fields from m_bQuelle.
            InitializeData();
            InitializePage();
        }
        //---------------------------------------------------------------------------

        private void InitializeData()
        {
            string strKdArt = TourenUtils.GetTourPosKdArt(CBcSetup.Instance.m_strTourPosID, CBcSetup.Instance.m_strTourID).Trim().ToUpper();
            if ((m_iKontext == m_iKontext_LoadManometer) || (m_iKontext == m_iKontext_LoadScale))
            {
                m_bQuelle = true;
            }
            if ((m_iKontext == m_iKontext_LoadScale) || (m_iKontext == m_iKontext_UnloadScale))
            {
                m_bWaage = true;
            }

            CDbCursorSql cSql = new CDbCursorSql();
            string strSQL;
            // Single quotes in the tour position ID are doubled, and null becomes empty, before
            // the ID goes into the SQL text.
            string strTourPosID = (CBcSetup.Instance.m_strTourPosID ?? "").Replace("'", "''");

            // A source looks up the unit loaded at this tour position, a customer the unit
            // unloaded there.
            if (m_bQuelle)
            {
                strSQL = string.Format(CWKLNG.NOWKT("SELECT VE_FKT_KG_2_CBM, VE_FKT_KG_2_LTR, VE_TANK_FUELLSTAND_EINHEIT, VE_RUECKERFASSUNG_EINHEIT FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = '{0}'"), strTourPosID);
            }
            else
            {
                strSQL = string.Format(CWKLNG.NOWKT("SELECT VE_FKT_KG_2_CBM, VE_FKT_KG_2_LTR, VE_TANK_FUELLSTAND_EINHEIT, VE_RUECKERFASSUNG_EINHEIT FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = '{0}'"), strTourPosID);
            }
            cSql.Open(strSQL);
            // Only the first row is read. With no row the factor stays 1.0 and the unit stays
            // null, which then matches neither CBM nor M3 below; a blank unit from the row falls
            // back to CBM.
            if (cSql.MoveFirst())
            {
                m_dFktKG2CBM = cSql.GetDouble("VE_FKT_KG_2_CBM");
                if (m_dFktKG2CBM <= 0)
                {
                    m_dFktKG2CBM = 1.0;
                }
                m_strRueckerfassungEinheit = cSql.GetString("VE_RUECKERFASSUNG_EINHEIT");
                m_strRueckerfassungEinheit = m_strRueckerfassungEinheit.Trim();
                if (string.IsNullOrEmpty(m_strRueckerfassungEinheit))
                {
                    m_strRueckerfassungEinheit = CWKLNG.NOWKT("CBM");
                }
            }
            // By default the quantity is taken as kilograms. Example: 1000 with factor 0.002 gives
            // 2.000 CBM.
            m_dMengeKG = m_dMenge;
            m_dMengeCBM = m_dMengeKG * m_dFktKG2CBM;
            if (!m_bWaage)
            {
                // Without a scale and with unit CBM or M3, the quantity counts as cubic metres
                // instead. Example: 2.5 with factor 0.002 gives 2.5 CBM and (int)(1250 + 0.5) =
                // 1250 KG, rounded to the nearest kilogram.
                if ((m_strRueckerfassungEinheit == CWKLNG.NOWKT("CBM")) || (m_strRueckerfassungEinheit == CWKLNG.NOWKT("M3")))
                {
                    m_dMengeCBM = m_dMenge;
                    m_dMengeKG = (int)(m_dMengeCBM / m_dFktKG2CBM + 0.5);
                }
            }

            DB_TOUR_FAZ_TRAILER_DATEN sTourFazTrailerDaten = new DB_TOUR_FAZ_TRAILER_DATEN();
            TourenUtils.GetTourFazTrailerDaten(CBcSetup.Instance.m_strTourID, sTourFazTrailerDaten);
            // The empty weight of vehicle plus trailer is used both to derive a fill level from a
            // scale reading and to derive a weight from a fill level.
            int iFazGesamtleergewicht = sTourFazTrailerDaten.iFazLeergewicht + sTourFazTrailerDaten.iTrailerLeergewicht;
            if (!m_bWaage)
            {
                // Without a scale, the level before is the tour's start level plus everything
                // loaded at sources minus everything already delivered in KG. Example: 5000 + 2000
                // - 1500 = 5500 KG.
                int iTourFaz_Tankfuellstand_TourStart_KG = CTourBewegungsDaten.Instance.GET_TourDaten(CBcSetup.Instance.m_strTourID).iTankFuellstandTourStart;      // Tour Start mit Gefaessfuellstand (KG)   
                int iSumAbgetankteMengeInKG = TourenUtils.GetSumAbgetankteMengeInEinheit(CBcSetup.Instance.m_strTourID, CWKLNG.NOWKT("KG"));         // Bereits abgetankt (KG)  
                int iSumLademengeQuelle = (int)CTourBewegungsDaten.Instance.GET_SumLademengeQuelleZurTour(CBcSetup.Instance.m_strTourID);          // aktuelle Ladung   
                m_iFazFuellstandDavorKG = iTourFaz_Tankfuellstand_TourStart_KG + iSumLademengeQuelle - iSumAbgetankteMengeInKG;
            }
            else	 // Berechnung der Tankfuellstaende wenn auf der Waage
            {
                // Example: 20000 KG on the scale with 8000 + 6000 empty weight gives a fill level
                // of 6000 KG. The after-weight passed in is not used here; the after level comes
                // from the quantity below.
                m_iFazFuellstandDavorKG = m_iFazGewichtDavorKG - iFazGesamtleergewicht;
            }
            // A source adds the quantity and a customer subtracts it; the cast drops any fraction
            // of a kilogram.
            if (m_bQuelle)
            {
                m_iFazFuellstandDanachKG = m_iFazFuellstandDavorKG + (int)m_dMengeKG;
            }
            else
            {
                m_iFazFuellstandDanachKG = m_iFazFuellstandDavorKG - (int)m_dMengeKG;
            }
            // Example: 5500 KG with factor 0.002 gives 11 CBM, while 5499 KG gives 10.998, which
            // is stored as 10.
            m_iFazFuellstandDavorCBM = (int)(m_iFazFuellstandDavorKG * m_dFktKG2CBM);
            m_iFazFuellstandDanachCBM = (int)(m_iFazFuellstandDanachKG * m_dFktKG2CBM);

            // Without a scale, the weights shown are empty weight plus fill level and replace the
            // values passed to the constructor; with a scale, the passed weights are shown
            // unchanged.
            if (!m_bWaage)
            {
                m_iFazGewichtDavorKG = iFazGesamtleergewicht + m_iFazFuellstandDavorKG;
                m_iFazGewichtDanachKG = iFazGesamtleergewicht + m_iFazFuellstandDanachKG;
            }
        }
        //---------------------------------------------------------------------------

        /// <summary>
        /// The quantity and the vehicle and customer tank values before/after; a source asks for
        /// the fiscal number IDC_FISKAL_NR and a remark IDC_BEMERKUNG, a customer for the three
        /// restriction check boxes. The menu offers the checklist of activity 5 (source) or 6
        /// (customer).
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();
            SetTitel(string.Empty);
            AddMenueBarItem(PrabordBasePage.PrabordIcons.IDI_CANCEL, VISIBLE, LNG.DE(CWKLNG.WKT_(37769)), new EventHandler(OnCancel));
            AddMenueBarSpace(0.7, 0.5);
            // The activity number comes from INI section Checklisten, key Taetigkeit_5 for a
            // source or Taetigkeit_6 for a customer, with default 0. The menu item is added only
            // when ShowCheckListe approves that activity's checklist ID.
            int iTaetigkeit = WkUtil.ToInt(WkSessionData.Instance.INI_Ablauf.GetString(CWKLNG.NOWKT("Checklisten"),
                m_bQuelle ? CWKLNG.NOWKT("Taetigkeit_5") : CWKLNG.NOWKT("Taetigkeit_6"), CWKLNG.NOWKT("0")));
            if (CCheckListe.ShowCheckListe(TourenUtils.GetAktionCheckListenID(iTaetigkeit)))
            {
                // The item is named by the activity number, which OnChecklisteZurTaetigkeit reads
                // back from the element name.
                AddMenueBarItem(iTaetigkeit.ToString(), VISIBLE, TourenUtils.GetAktionBez(iTaetigkeit), new EventHandler(OnChecklisteZurTaetigkeit));
            }
            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true);
            SetHeader();

            // KG is printed without decimals and CBM with three; the unit text is the one read
            // from the database, or CBM as the fallback.
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, string.Format(CWKLNG.NOWKT("{0:0} KG / {1:0.000} {2}"), m_dMengeKG, m_dMengeCBM, m_strRueckerfassungEinheit), NullWkEventHandler);
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, string.Format(CWKLNG.NOWKT("{0} -> {1} KG"), m_iFazGewichtDavorKG, m_iFazGewichtDanachKG), NullWkEventHandler);
            AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, string.Format(CWKLNG.NOWKT("{0} -> {1} KG / {2} -> {3} CBM"), m_iFazFuellstandDavorKG, m_iFazFuellstandDanachKG, m_iFazFuellstandDavorCBM, m_iFazFuellstandDanachCBM), NullWkEventHandler);
            if (!m_bQuelle)
            {
                // The customer tank pressure and level are printed as passed in, without
                // conversion.
                AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, string.Format(CWKLNG.NOWKT("{0} -> {1}"), m_dKundenTankDruckDavor, m_dKundenTankDruckDanach), NullWkEventHandler);
                AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, string.Format(CWKLNG.NOWKT("{0} -> {1}"), m_dKundenTankFuellstandDavor, m_dKundenTankFuellstandDanach), NullWkEventHandler);
                // The cooling-down percentage appears only when it is above 0, so the overload
                // without that parameter never shows this label.
                if (m_dCoolingDown_ProzentWert > 0)
                {
                    AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, string.Format(CWKLNG.NOWKT("{0:0.0} %"), m_dCoolingDown_ProzentWert), NullWkEventHandler);
                }
            }
            AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);

            if (m_bQuelle)
            {
                // IDC_FISKAL_NR, IDC_BEMERKUNG and the three check box names are the keys OnOk
                // looks up, so they must stay in step with it.
                AddEditBox(CWKLNG.NOWKT("IDC_FISKAL_NR"), BelowPreviousElement, EditTextProps(1), m_strFiskalNummer, NullWkEventHandler).DoFocus();
                AddEditBox(CWKLNG.NOWKT("IDC_BEMERKUNG"), BelowPreviousElement, EditTextProps(1), m_strBemerkung, NullWkEventHandler);
            }
            else
            {
                AddCheckBox(CWKLNG.NOWKT("CB_LIEFERPLAN_EINSCHRAENKUNG"), BelowPreviousElement, Size_WrapContent, NullWkEventHandler);
                AddCheckBox(CWKLNG.NOWKT("CB_FAHRZEUG_RUECKHALTUNG"), BelowPreviousElement, Size_WrapContent, NullWkEventHandler);
                AddCheckBox(CWKLNG.NOWKT("CB_EINSCHRAENKUNG_VOLUMEN"), BelowPreviousElement, Size_WrapContent, NullWkEventHandler);
            }
            ResumePageLayout(RootElement);
        }

        public void OnChecklisteZurTaetigkeit(Object sender, EventArgs args)
        {
            // The sender's element name, with any "menue_" text removed, is taken as the activity
            // ID and passed to ChecklisteZurTaetigkeit.
            string strTaetigkeitsID = ((IWkGrafikElement)sender).Name;
            strTaetigkeitsID = strTaetigkeitsID.Replace(CWKLNG.NOWKT("menue_"), "");

            CCheckListe.ChecklisteZurTaetigkeit(m_GrafikAdapter, this, strTaetigkeitsID, true); // Handheld
        }
        //------------------------------------------------------------------------------------

        public void OnOk(Object sender, EventArgs e)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            if (m_bQuelle)
            {
                // A source cannot continue without a fiscal number; a value of only blanks still
                // passes, because the text is not trimmed. The remark is optional and stored even
                // when empty.
                m_strFiskalNummer = ((IWkHasText)GetElement("IDC_FISKAL_NR")).Text;
                if (string.IsNullOrEmpty(m_strFiskalNummer))
                {
                    ShowError(LNG.DE(CWKLNG.WKT_(77019)));                                  // Fiskalnummer --> Werterfassung erforderlich
                    GetElement("IDC_FISKAL_NR").DoFocus();
                    return;
                }
                m_strBemerkung = ((IWkHasText)GetElement("IDC_BEMERKUNG")).Text;
            }
            else                                                                             // nur bei Kunde
            {
                // Each checked box sets its static flag, and an unchecked box leaves the flag as
                // it was.
                if (((IWkHasChecked)GetElement("CB_LIEFERPLAN_EINSCHRAENKUNG")).Checked)
                {
                    m_bLieferplanEinschraenkung = true;
                }
                
                if (((IWkHasChecked)GetElement("CB_FAHRZEUG_RUECKHALTUNG")).Checked)
                {
                    m_bFahrzeugRueckhaltung = true;
                }
                
                if (((IWkHasChecked)GetElement("CB_EINSCHRAENKUNG_VOLUMEN")).Checked)
                {
                    m_bEinschraenkungVolumen = true;
                }
            }

            // Without a handler, the page reports an error naming its class and returns to the
            // parent; in both cases it is disposed afterwards.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name)); 
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Ok);
            }
            Dispose();
        }
        //---------------------------------------------------------------------------

        public override void OnCancel(object sender, EventArgs args)
        {
            // Cancel stores nothing, so the fiscal number, the remark and the flags keep their
            // previous values.
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name)); 
                ReturnToParent(false);
            }
            else
            {
                m_ModalEvent(this, WkModalDlgResult.Cancel);
            }
            Dispose();
        }
        //---------------------------------------------------------------------------

        bool IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
            // Routes the IWkModalDlg call to the base page's ReturnToParent.
            return base.ReturnToParent(refreshDialog);
        }
   }
}
