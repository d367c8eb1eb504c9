using System.Linq;
using System.Text;
using JalreRio;
using CommonUtilities;

namespace BusinessLogik
{
    /// <summary>
    /// USB-Printer
    /// </summary>
    public class CWkPrinterHandler_USB_PL2303 : PrabordPrinterHandler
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
            get { return CWKLNG.NOWKT("USB_PL2303"); }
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
        /// Objects are not rendered for this printer. The type name is written as a NOTIMPL marker
        /// line so it shows up in the output.
        /// </summary>
        public override void PrintObject(object obj, StringBuilder buffer, double scale, params string[] parms)
        {
            if (obj == null)
            {
                return;
            }
            buffer.Append(CWKLNG.NOWKT("NOTIMPL:") + obj.GetType().Name + NEWLINE());
        }
    } // class CWkPrinterHandler_USB_PL2303

} // namespace BusinessLogik
