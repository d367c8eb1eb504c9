using Interfaces;

namespace BusinessLogik
{
    /// <summary>
    /// Return capture for the delivery found in the preview (gas mode 9): the fields start with the
    /// preview's gas data (quantity, tank levels, unit).
    /// </summary>
    public class CRueckerfassung_3 : CRueckerfassung
    {
        public static CRueckerfassung_3 ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourID, string strTourPosID, DTO_GAS aGasDaten, bool bStopBeenden)
        {
            return new CRueckerfassung_3(grafikAdapter, parent, strTourID, strTourPosID, aGasDaten, bStopBeenden);
        }

        public CRueckerfassung_3(IWkGrafik grafikAdapter, IWkBasicDialog parent, string strTourID, string strTourPosID, DTO_GAS aGasDaten, bool bStopBeenden)
            : base(grafikAdapter, parent, strTourID, strTourPosID, aGasDaten, bStopBeenden, Messart.eStandard)
        {
        }
    }
}
