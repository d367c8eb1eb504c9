/*
 * Describes the outcome of one scan as read-only values; SetResult fills the barcode, decoded data
 * and label type together in one call.
 */
namespace CommonUtilities
{
  public interface IWkScanResult
  {
    int RequestCode
    {
      get;
    }

    int ScannerType
    {
      get;
    }

    string DecodedData
    {
      get;
    }

    string DecodedLabelType
    {
      get;
    }

    string Barcode
    {
      get;
    }

    void SetResult(string strBarcode, string strDecodedData, string strDecodedLabelType);
  }
}
