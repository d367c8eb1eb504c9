/*
 * Lists USB devices, picks one by type, enables the handler and filters by product and vendor ids.
 */
namespace Interfaces
{
    public interface IWkUSBhandler
    {
        string UsbList();
        IWkUSBDevice GetUsbDev(string type);
        void SetEnabled(bool bEnable);
        void SetFilter(int productId, int vendorId);
    }
}
