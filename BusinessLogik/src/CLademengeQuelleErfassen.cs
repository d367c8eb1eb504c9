using System;

using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Quantity loaded at a source (gas modes 8 and 11) with its transport document number: both
    /// are kept in the stop's movement data (TourPosBewegungsDaten), from where the tour's tank
    /// balance and the documents read them. CAktionenZiel completes the stop on OK. The variants
    /// _2 (with scale, quantity in KG), _2a (without scale) and _3 (preset from the preview's gas
    /// data, completes the stop itself) differ only in that.
    /// </summary>
    public class CLademengeQuelleErfassen : CRueckerfassung
    {
        public static new CLademengeQuelleErfassen ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CLademengeQuelleErfassen(grafikAdapter, parent, null, false, Messart.eLademenge);
        }

        public CLademengeQuelleErfassen(IWkGrafik grafikAdapter, IWkBasicDialog parent, DTO_GAS aGasDaten, bool bStopBeenden, Messart eMessart)
            : base(grafikAdapter, parent, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, aGasDaten, bStopBeenden, eMessart)
        {
        }

        /// <summary>
        /// Transport document number IDC_TDN, preset with the recorded or the preview's number.
        /// </summary>
        protected override void AddZusatzfelder()
        {
            string strTDN, strATNr;
            GetTDN_ATNr(m_strTourID, m_strTourPosID, out strTDN, out strATNr);
            if (string.IsNullOrEmpty(strTDN) && m_aGasDaten != null)
                strTDN = m_aGasDaten.strTDN;
            AddEditBox(CWKLNG.NOWKT("IDC_TDN"), BelowPreviousElement, EditTextProps(1), strTDN, NullWkEventHandler);
        }

        public override void OnOk(object sender, EventArgs e)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();

            double dMenge = Wert(CWKLNG.NOWKT("IDC_MENGE"));
            if (dMenge <= 0)
            {
                ShowError(LNG.DE(CWKLNG.WKT_(77019)));
                return;
            }
            CTourBewegungsDaten.Instance.SetLademengeQuelle(m_strTourID, m_strTourPosID, dMenge);
            CTourBewegungsDaten.Instance.SetTDN(m_strTourID, m_strTourPosID, ((IWkHasText)GetElement(CWKLNG.NOWKT("IDC_TDN"))).Text.Trim());

            StopBeenden(false);
            Beenden(WkModalDlgResult.Ok);
        }
    }
}
