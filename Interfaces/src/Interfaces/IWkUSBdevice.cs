/*
 * A USB device that opens at a given baud rate and returns a string.
 */
using JalreRio;

namespace Interfaces
{   
    public interface IWkUSBDevice : IWkExternalDevice, IWkIsWritable
    {
        string Open(int baudRate);
    }
}
