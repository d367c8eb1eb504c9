using System.Data;

using Interfaces;

namespace BusinessLogik
{
    /// <summary>
    /// Second step of packing (CVpeLgtVerladen): the package or carrier to pack the source onto is
    /// scanned or typed; it must be another of the tour's packages. CVpeLgtVerladen then packs
    /// through the warehouse service for the shuttle order.
    /// </summary>
    public class TourPackingTargetDlg : TourPackingSourceDlg
    {
        string m_strSource;

        public static TourPackingTargetDlg ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, string shuttleOrderNo, string shuttleOrderSubNo, string source, DataTable packageTable)
        {
            return new TourPackingTargetDlg(grafikAdapter, parent, shuttleOrderNo, shuttleOrderSubNo, source, packageTable);
        }

        public TourPackingTargetDlg(IWkGrafik grafikAdapter, IWkBasicDialog parent, string shuttleOrderNo, string shuttleOrderSubNo, string source, DataTable packageTable)
            : base(grafikAdapter, parent, shuttleOrderNo, shuttleOrderSubNo, packageTable)
        {
            m_strSource = source;
        }

        protected override bool BarcodeGueltig(string strBarcode)
        {
            return strBarcode != m_strSource && base.BarcodeGueltig(strBarcode);
        }

        protected override bool IstVerpackt(string strBarcode)
        {
            return false;
        }
    }
}
