/*
 * Filters a raw scan code, returning a bool and the filtered code through an out parameter.
 */
namespace CommonUtilities
{
  public interface IWkScannerMask
  {
    bool Filter(string scanCode, out string filteredScanCode);
  }
}
