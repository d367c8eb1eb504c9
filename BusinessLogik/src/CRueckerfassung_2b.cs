using Interfaces;

namespace BusinessLogik
{
    /// <summary>
    /// Return capture measured with the flowmeter (gas mode 10): the quantity in LTR and the tank levels.
    /// </summary>
    public class CRueckerfassung_2b : CRueckerfassung
    {
        public static new CRueckerfassung_2b ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CRueckerfassung_2b(grafikAdapter, parent);
        }

        public CRueckerfassung_2b(IWkGrafik grafikAdapter, IWkBasicDialog parent)
            : base(grafikAdapter, parent, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, null, true, Messart.eFlowmeter)
        {
        }
    }
}
