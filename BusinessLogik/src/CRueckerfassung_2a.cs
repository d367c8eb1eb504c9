using Interfaces;

namespace BusinessLogik
{
    /// <summary>
    /// Return capture measured with the scale (gas mode 10): the quantity in KG and the tank levels.
    /// </summary>
    public class CRueckerfassung_2a : CRueckerfassung
    {
        public static new CRueckerfassung_2a ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CRueckerfassung_2a(grafikAdapter, parent);
        }

        public CRueckerfassung_2a(IWkGrafik grafikAdapter, IWkBasicDialog parent)
            : base(grafikAdapter, parent, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, null, true, Messart.eWaage)
        {
        }
    }
}
