using JalreRio;
using System.Text;
using CommonUtilities;

namespace BusinessLogik
{
    /// <summary>
    /// USB-Printer
    /// </summary>
    public class CWkPrinterHandler_USB_OKIMICROLINE280 : PrabordPrinterHandler
    {
        /// <summary>
        /// Newline-Chars for this printer
        /// </summary>
        /// <returns></returns>
        public new static string NEWLINE()
        {
            return CWKLNG.CR;
        }

        /// <summary>
        /// Connection-Parameter
        /// </summary>
        public override int PRINTERCONNECTION
        {
            get { return CommonUtilities.PrinterHandler.CONNECTION_USB; }
        }
        /// <summary>
        /// name of printer as (hard)coded. NOT connected to dev-id
        /// </summary>
        public override string PRINTERNAME
        {
            get { return CWKLNG.NOWKT("USB_OKIMICROLINE280"); }
        }

        /// <summary>
        /// time to wait in transmit after data to printer
        /// </summary>
        public override int PRINTDELAY
        {
            get { return 50; }
        }

        /// <summary>
        /// Sonderzeichen
        /// </summary>
        public override string PRINTCOMMANDSCHARS
        {
            get { return CWKLNG.NOWKT("!"); }
        }

        /// <summary>
        /// This printer cannot render objects either, so a NOTIMPL marker line with the type name
        /// is written instead.
        /// </summary>
        public override void PrintObject(object obj, StringBuilder buffer, double scale, params string[] parms)
        {
            if (obj == null)
            {
                return;
            }
            buffer.Append(CWKLNG.NOWKT("NOTIMPL:") + obj.GetType().Name + NEWLINE());
        }

    } // class CWkPrinterHandler_USB_OKIMICROLINE280



} // namespace BusinessLogik
