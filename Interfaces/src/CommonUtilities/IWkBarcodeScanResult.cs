/*
 * A scan result for barcodes that adds a decoded source text and an IsAIM flag.
 */
namespace CommonUtilities
{
  public interface IWkBarcodeScanResult : IWkScanResult
  {
    string DecodedSource
    {
      get;
    }

    bool IsAIM
    {
      get;
    }
  }
}
