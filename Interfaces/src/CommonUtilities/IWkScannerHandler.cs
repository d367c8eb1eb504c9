/*
 * Contract for controlling a device scanner: enabling it for given types, choosing profiles, a
 * photo-scanner mode and reinitialisation.
 */
namespace CommonUtilities
{
  public interface IWkScannerHandler
  {
    bool EnableScanner(WkScannerTypes scannertypes);

    void SwitchToProfile();

    string GetActiveProfile();

    void DisableScanner();

    bool IsFotoScanner
    {
      get;
    }

    bool StartFotoScanner();

    void SetProfile(string strProfil);

    System.Version DataWedgeVersion
    {
      get;
    }

    void reInitScanner();
  }
}
