/*
 * Asks a stop's measured values, checks them, stores them, then optionally completes the stop and
 * reports back to the caller. The constructor settles the quantity and level units from the tank,
 * the measuring device and the gas data, then builds the page. Zeigt decides per Messart which
 * fields exist; AddWert and Wert both consult it, so a hidden field is never added and always
 * reads as 0. OnOk reads and validates the values, Speichern writes the row with KG, CBM and LTR
 * conversions, StopBeenden completes the stop, and Beenden passes the result to the handler set by
 * DoModalNotBlocking.
 */
using System;
using System.Globalization;

using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Return capture at a customer's tank (gas modes 8 and 11): tank level before, delivered
    /// quantity and tank level after are entered, kept as the stop's Rueckerfassung row, and the
    /// stop is completed (status done, Satzart 120 marked as return capture). The variants _2
    /// (manometer, adds the tank pressures), _2a (scale, quantity in KG), _2b (flowmeter, quantity
    /// in LTR) and _3 (preset from the gas data of the preview) differ only in what they ask.
    /// </summary>
    public class CRueckerfassung : PrabordBasePage, IWkModalDlg
    {
        /// <summary>
        /// Selects the fields asked and can fix the quantity unit. eFuellstand asks only the level
        /// before. eMenge, eLademenge and eLademengeWaage ask only the quantity. eManometer asks
        /// everything including pressures. The other modes ask everything except the pressures.
        /// </summary>
        public enum Messart { eStandard, eManometer, eWaage, eFlowmeter, eFuellstand, eMenge, eLademenge, eLademengeWaage }

        protected string m_strTourID;
        protected string m_strTourPosID;
        protected Messart m_eMessart;
        /// <summary>
        /// When false, OnOk saves the row but leaves the stop open; CNullEntladungFuellstand passes
        /// false.
        /// </summary>
        protected bool m_bStopBeenden;
        protected DTO_GAS m_aGasDaten;
        /// <summary>
        /// Unit of the delivered quantity; m_strFuellstandEinheit is the unit of the tank levels.
        /// </summary>
        protected string m_strEinheit;
        protected string m_strFuellstandEinheit;

        protected IWkModalDlgEventHandler m_ModalEvent;

        public static CRueckerfassung ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            // Standard variant for the current stop, with no gas data, and it completes the stop.
            return new CRueckerfassung(grafikAdapter, parent, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, null, true, Messart.eStandard);
        }

        public PageBase.WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter)
        {
            m_ModalEvent = weiter;
            return this;
        }

        public CRueckerfassung(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourID, string strTourPosID, DTO_GAS aGasDaten, bool bStopBeenden, Messart eMessart)
            : base(612, grafikAdapter, parent, true)
        {
            m_strTourID = strTourID;
            m_strTourPosID = strTourPosID;
            m_aGasDaten = aGasDaten;
            m_bStopBeenden = bStopBeenden;
            m_eMessart = eMessart;

            // The tank's own units (a stop without a tank has none), unless the measuring device fixes the quantity's unit.
            DB_TANK_DATEN tank = DB_TANK_DATEN.GetTankDaten(TourenUtils.GetTourPosTankID(strTourPosID, strTourID), strTourPosID);
            // The level unit is taken before the device override, so it follows the tank. Example:
            // a tank with no units and a flowmeter gives quantity in LTR and levels in KG.
            m_strEinheit = string.IsNullOrEmpty(tank?.strRueckerfassungEinheit) ? CWKLNG.NOWKT("KG") : tank.strRueckerfassungEinheit;
            m_strFuellstandEinheit = string.IsNullOrEmpty(tank?.strFuellstandEinheit) ? m_strEinheit : tank.strFuellstandEinheit;
            // Precedence for the quantity unit: scale gives KG, flowmeter gives LTR and eMenge
            // gives CBM. Otherwise a non-empty gas data unit applies, and last the tank's unit.
            if (eMessart == Messart.eWaage || eMessart == Messart.eLademengeWaage)
                m_strEinheit = CWKLNG.NOWKT("KG");
            else if (eMessart == Messart.eFlowmeter)
                m_strEinheit = CWKLNG.NOWKT("LTR");
            else if (eMessart == Messart.eMenge)
                m_strEinheit = CWKLNG.NOWKT("CBM");
            else if (aGasDaten != null && !string.IsNullOrEmpty(aGasDaten.strEinheit))
                m_strEinheit = aGasDaten.strEinheit;

            // Called last because the page layout reads m_eMessart and both units set above.
            InitializePage();
        }

        /// <summary>
        /// Single visibility rule shared by page building and reading, so Wert never looks up an
        /// element that was not added.
        /// </summary>
        bool Zeigt(string strID)
        {
            switch (m_eMessart)
            {
                case Messart.eFuellstand: return strID == CWKLNG.NOWKT("IDC_FUELLSTAND_DAVOR");
                case Messart.eMenge:
                case Messart.eLademenge:
                case Messart.eLademengeWaage: return strID == CWKLNG.NOWKT("IDC_MENGE");
                case Messart.eManometer: return true;
                default: return strID != CWKLNG.NOWKT("IDC_DRUCK_DAVOR") && strID != CWKLNG.NOWKT("IDC_DRUCK_DANACH");
            }
        }

        void AddWert(string strID, string strWert, string strEinheit)
        {
            if (!Zeigt(strID))
                return;
            // Half-width numeric field with its unit label placed to its right.
            WkElementProperties props = EditTextProps(0.5);
            props.SetInputType(m_GrafikAdapter.GetKbdInputType(m_GrafikAdapter.KbdInputType.ClassNumber));
            AddEditBox(strID, BelowPreviousElement, props, strWert, NullWkEventHandler);
            AddLabel(AutoID, LocateRightOfPreviousElement, Size_WrapContent, CWKLNG.BL2 + strEinheit, NullWkEventHandler);
        }

        /// <summary>
        /// The fields the measuring device asks for (see Zeigt): tank pressure and level before,
        /// quantity, tank pressure and level after; the _3 variant presets them from the gas data.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(TourenUtils.GetKundenName(m_strTourID, m_strTourPosID));

            AddTopButton(LNG.DE(CWKLNG.WKT_(282)), new WkEventHandler(OnOk), true); // Ok
            SetHeader();

            // Fields start empty unless gas data was handed in (the _3 preset).
            string strMengeVorschlag = "";
            string strDavorVorschlag = "";
            string strDanachVorschlag = "";
            if (m_aGasDaten != null)
            {
                // Picks the gas figure matching the final unit: CBM uses dMengeCBM, LTR uses
                // dMengeLTR, any other unit uses dMengeKG. Invariant culture writes a '.' decimal
                // point, which Wert parses back.
                double dMenge = m_strEinheit == CWKLNG.NOWKT("CBM") ? m_aGasDaten.dMengeCBM : m_strEinheit == CWKLNG.NOWKT("LTR") ? m_aGasDaten.dMengeLTR : m_aGasDaten.dMengeKG;
                strMengeVorschlag = dMenge.ToString(CultureInfo.InvariantCulture);
                strDavorVorschlag = m_aGasDaten.iTankfuellstandDavor.ToString();
                strDanachVorschlag = m_aGasDaten.iTankfuellstandDanach.ToString();
            }

            AddWert(CWKLNG.NOWKT("IDC_DRUCK_DAVOR"), "", CWKLNG.NOWKT("bar"));
            AddWert(CWKLNG.NOWKT("IDC_FUELLSTAND_DAVOR"), strDavorVorschlag, m_strFuellstandEinheit);
            // The caption above the quantity appears only when the quantity is shown, with a
            // different text for the loading-quantity modes.
            if (Zeigt(CWKLNG.NOWKT("IDC_MENGE")))
                AddLabel(AutoID, BelowPreviousElement, Size_WrapContent, LNG.DE(CWKLNG.WKT_(m_eMessart == Messart.eLademenge || m_eMessart == Messart.eLademengeWaage ? 79320 : 79321)), NullWkEventHandler);
            AddWert(CWKLNG.NOWKT("IDC_MENGE"), strMengeVorschlag, m_strEinheit);
            AddWert(CWKLNG.NOWKT("IDC_DRUCK_DANACH"), "", CWKLNG.NOWKT("bar"));
            AddWert(CWKLNG.NOWKT("IDC_FUELLSTAND_DANACH"), strDanachVorschlag, m_strFuellstandEinheit);
            // Hook for variants to append fields after the measured values.
            AddZusatzfelder();

            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Further fields of a variant, below the measured values.
        /// </summary>
        protected virtual void AddZusatzfelder()
        {
        }

        /// <summary>
        /// Value of a field the page shows (-1 when it holds no number); 0 for a field it does not show.
        /// </summary>
        protected double Wert(string strID)
        {
            if (!Zeigt(strID))
                return 0;
            // A comma becomes a point, so "12,5" reads as 12.5. Blank or non-numeric text yields
            // -1, which OnOk rejects.
            string strText = ((IWkHasText)GetElement(strID)).Text.Trim().Replace(',', '.');
            double dWert;
            return double.TryParse(strText, NumberStyles.Float, CultureInfo.InvariantCulture, out dWert) ? dWert : -1;
        }

        public virtual void OnOk(object sender, EventArgs e)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            // Fields of the row not set on this page (holiday and emergency flags, order, delivery
            // note and AT numbers, percent level) pass unchanged into Speichern.
            DB_RUECKERFASSUNG_DATEN daten = DB_RUECKERFASSUNG_DATEN.GetRueckerfassung(m_strTourPosID);
            daten.dTankDruckDavor = Wert(CWKLNG.NOWKT("IDC_DRUCK_DAVOR"));
            daten.dTankFuellstandDavor = Wert(CWKLNG.NOWKT("IDC_FUELLSTAND_DAVOR"));
            daten.dLiefermenge = Wert(CWKLNG.NOWKT("IDC_MENGE"));
            daten.dTankDruckDanach = Wert(CWKLNG.NOWKT("IDC_DRUCK_DANACH"));
            daten.dTankFuellstandDanach = Wert(CWKLNG.NOWKT("IDC_FUELLSTAND_DANACH"));
            // Any negative value means bad input. A zero quantity is refused only where the
            // quantity is shown; hidden fields read 0 and pass. Example: eFuellstand with level
            // "0" is accepted.
            if (daten.dTankDruckDavor < 0 || daten.dTankFuellstandDavor < 0 || daten.dLiefermenge < 0 || daten.dTankDruckDanach < 0 || daten.dTankFuellstandDanach < 0
                || (Zeigt(CWKLNG.NOWKT("IDC_MENGE")) && daten.dLiefermenge == 0))
            {
                ShowError(LNG.DE(CWKLNG.WKT_(77019)));
                return;
            }
            // Units are taken from this page, overriding whatever the loaded row held.
            daten.strEinheit = m_strEinheit;
            daten.strFuellstandEinheit = m_strFuellstandEinheit;
            Speichern(m_strTourID, m_strTourPosID, daten);

            // Save first, then complete the stop, then Beenden, which disposes the page, so all
            // field reads must come before it.
            StopBeenden(true);
            Beenden(WkModalDlgResult.Ok);
        }

        /// <summary>
        /// Completes the stop (status done, Satzart 120) when this dialog is the last step of it.
        /// </summary>
        protected void StopBeenden(bool bRueckerfassung)
        {
            // Dialogs that are only one step of a stop return here without touching its status.
            if (!m_bStopBeenden)
                return;
            TourenUtils.UpdateTourPosStat(TourposStatus.Beendet);
            // bRueckerfassung marks the Satzart 120 record as coming from a return capture.
            PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart120(m_strTourID, m_strTourPosID, "", "", bRueckerfassung, 0, 0.0, -999, -999);
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            Beenden(WkModalDlgResult.Cancel);
        }

        protected void Beenden(WkModalDlgResult result)
        {
            // Without a handler the page shows an error naming its class and returns to its parent
            // itself. In both branches the page is disposed afterwards.
            if (m_ModalEvent == null)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(74182), GetType().Name));
                ReturnToParent(false);
            }
            else
                m_ModalEvent(this, result);
            Dispose();
        }

        /// <summary>
        /// Writes the stop's Rueckerfassung row (one per stop); the quantity is also kept in KG,
        /// CBM and LTR with the conversion factors of the stop's shipping unit.
        /// </summary>
        public static void Speichern(string strTourID, string strTourPosID, DB_RUECKERFASSUNG_DATEN daten)
        {
            string strPos = strTourPosID;
            // Factors default to 1, and non-positive database values are also replaced by 1, so
            // the divisions below never divide by zero or flip the sign.
            double dFktKG2CBM = 1, dFktKG2LTR = 1;
            using (CDbCursorSql cursor = new CDbCursorSql())
            {
                // The shipping unit may reference this stop as its unloading or its loading stop;
                // only the first matching row is used.
                cursor.SQLQuery(CWKLNG.NOWKT("SELECT VE_FKT_KG_2_CBM, VE_FKT_KG_2_LTR FROM Versandeinheit WHERE VE_ID_TOURPOS_ENTLADEN = ? OR VE_ID_TOURPOS_LADEN = ?"), strPos, strPos);
                if (cursor.MoveFirst())
                {
                    dFktKG2CBM = cursor.GetDouble(CWKLNG.NOWKT("VE_FKT_KG_2_CBM"));
                    dFktKG2LTR = cursor.GetDouble(CWKLNG.NOWKT("VE_FKT_KG_2_LTR"));
                    if (dFktKG2CBM <= 0) dFktKG2CBM = 1;
                    if (dFktKG2LTR <= 0) dFktKG2LTR = 1;
                }

                // Trimmed and upper-cased, so " ltr" matches LTR; any unit other than CBM or LTR
                // counts as KG.
                string strEinheit = (daten.strEinheit ?? "").Trim().ToUpper();
                // Quantity goes to KG first, then on to the other units. Example: 100 LTR with a
                // KG-to-LTR factor of 2 gives 50 KG, 100 LTR and 50 times the CBM factor. The
                // entered unit keeps its exact typed value.
                double dKG = strEinheit == CWKLNG.NOWKT("CBM") ? daten.dLiefermenge / dFktKG2CBM : strEinheit == CWKLNG.NOWKT("LTR") ? daten.dLiefermenge / dFktKG2LTR : daten.dLiefermenge;
                daten.dLiefermenge_KG = dKG;
                daten.dLiefermenge_CBM = strEinheit == CWKLNG.NOWKT("CBM") ? daten.dLiefermenge : dKG * dFktKG2CBM;
                daten.dLiefermenge_LTR = strEinheit == CWKLNG.NOWKT("LTR") ? daten.dLiefermenge : dKG * dFktKG2LTR;

                // INSERT OR REPLACE overwrites a row that clashes on the table's unique key
                // instead of failing. The stop's running number is looked up here rather than
                // taken from daten.
                cursor.SQLExecute(
                    CWKLNG.NOWKT("INSERT OR REPLACE INTO Rueckerfassung (RUECK_TOURPOS_ID, RUECK_TOURID, RUECK_TANK_DRUCK_DAVOR, RUECK_TANK_FUELLSTAND_DAVOR, RUECK_LIEFERMENGE, RUECK_KENNZ_HOLIDAY, RUECK_KENNZ_EMERGANCY, RUECK_TANK_DRUCK_DANACH, RUECK_TANK_FUELLSTAND_DANACH, RUECK_TANK_FUELLSTAND_PROZENT_DANACH, RUECK_EINHEIT_FUELLSTAND, RUECK_EINHEIT_MENGE, RUECK_ORGAUNR, RUECK_LSNR, RUECK_TOURPOS_LFNR, RUECK_LIEFERMENGE_KG, RUECK_LIEFERMENGE_CBM, RUECK_LIEFERMENGE_LTR, RUECK_ATNR) "
                    + "VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)"),
                    strPos, strTourID, daten.dTankDruckDavor, daten.dTankFuellstandDavor, daten.dLiefermenge,
                    daten.strKennzHoliday, daten.strKennzEmergancy, daten.dTankDruckDanach, daten.dTankFuellstandDanach, daten.dTankFuellstandProzentDanach,
                    daten.strFuellstandEinheit, daten.strEinheit, daten.strOrgAuNr, daten.strLSNR,
                    TourenUtils.GetTourPosLfNr(strTourID, strTourPosID), daten.dLiefermenge_KG, daten.dLiefermenge_CBM, daten.dLiefermenge_LTR, daten.strATNr);
            }
        }

        /// <summary>
        /// Transport document number and AT number recorded for a stop (TourPosBewegungsDaten).
        /// </summary>
        public static void GetTDN_ATNr(string strTourID, string strTourPosID, out string strTDN, out string strATNr)
        {
            // Missing numbers come back as empty strings, so callers never see null for either out
            // value.
            TOURPOS_BEWEGUNGS_DATEN daten = CTourBewegungsDaten.Instance.GET_TourPosDaten(strTourID, strTourPosID);
            strTDN = daten.strTDN ?? "";
            strATNr = daten.strATNr ?? "";
        }
    }
}
