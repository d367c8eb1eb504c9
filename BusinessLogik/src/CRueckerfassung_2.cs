using Interfaces;

namespace BusinessLogik
{
    /// <summary>
    /// Return capture measured with the manometer (gas mode 10): tank pressures and levels before and after, and the quantity.
    /// </summary>
    public class CRueckerfassung_2 : CRueckerfassung
    {
        public static new CRueckerfassung_2 ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CRueckerfassung_2(grafikAdapter, parent);
        }

        public CRueckerfassung_2(IWkGrafik grafikAdapter, IWkBasicDialog parent)
            : base(grafikAdapter, parent, CBcSetup.Instance.m_strTourID, CBcSetup.Instance.m_strTourPosID, null, true, Messart.eManometer)
        {
        }
    }
}
