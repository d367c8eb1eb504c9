/*
 * Printer handlers for PrabordPrinterHandler: each supplies a newline string, connection type,
 * printer name, transmit delay and command characters, and a PrintObject that appends output for
 * one object to a StringBuilder. The Zebra handler uses Bluetooth. Its PrintObject turns an
 * IWkImage into a black-and-white bitmap and appends it as a hex-encoded command block ending in
 * PRINT, and ignores all other objects. The NULL handler has an unknown connection type, an empty
 * address, no delay and no command characters, and writes a NOTIMPL line naming the object's type.
 */
using System;
using JalreRio;
using Interfaces;
using System.Text;
using CommonUtilities;

namespace BusinessLogik
{
    /// <summary>
    /// Zebra-Drucker
    /// </summary>
    public class CWkPrinterHandler_ZEBRADRUCKER : PrabordPrinterHandler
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
            get { return CommonUtilities.PrinterHandler.CONNECTION_BLUETOOTH; }
        }

        /// <summary>
        /// name of printer as (hard)coded. NOT connected to dev-id
        /// </summary>
        public override String PRINTERNAME
        {
            get { return CWKLNG.NOWKT("ZEBRA*"); }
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
        public override String PRINTCOMMANDSCHARS
        {
            get { return CWKLNG.NOWKT("!"); }
        }

        /// <summary>
        /// Only the image branch appends anything, so passing a null buffer or any non-image object
        /// leaves the output unchanged.
        /// </summary>
        public override void PrintObject(object obj, StringBuilder buffer, double scale, params string[] parms)
        {
            if (obj == null || buffer == null)
            {
                return;
            }
            if (obj is IWkImage)
            {
                // A scale of 0 is read as "not given" and replaced with full size.
                if (scale == 0.0)
                {
                    scale = 1.0;
                }
                int widthbyte;
                int height;
                int width = 384;
                int printXpos = 10;
                int arr_width = 200;
                int arr_height = 200;
                // Each later parameter is read only if the earlier ones were given: parms[1] is
                // the x position, parms[2] and parms[3] the width and height (each at least 50),
                // parms[4] the bitmap width in percent; parms[0] is not read here.
                if (parms != null && parms.Length > 1)
                {
                    printXpos = WkUtil.ToInt(parms[1]);
                    if (parms.Length > 2)
                    {
                        arr_width = WkUtil.ToInt(parms[2]);
                        if (arr_width < 50)
                        {
                            arr_width = 50;
                        }
                        if (parms.Length > 3)
                        {
                            arr_height = WkUtil.ToInt(parms[3]);
                            if (arr_height < 50)
                            {
                                arr_height = 50;
                            }
                            if (parms.Length > 4)
                            {
                                // The percentage is applied to 765 and truncated, e.g. "50" gives
                                // (int)(765 * 50 * 0.01) = 382.
                                width = (int)(765 * WkUtil.ToInt(parms[4]) * 0.01);
                            }
                        }
                    }
                }
                // The returned array is indexed by column byte first and row second, which the
                // loops below follow.
                byte[][] ImgArr = ((IWkImage)obj).ToByteArrBW(out widthbyte, out height, scale, width);
                // A failed or empty conversion appends nothing.
                if (ImgArr == null || widthbyte <= 0 || height <= 0)
                {
                    return;
                }
                // Header line, e.g. with the defaults and a bitmap height of 100 it reads "! 10
                // 200 200 108 1".
                buffer.Append(CWKLNG.NOWKT("! ") + printXpos.ToString() + CWKLNG.BL + arr_width + CWKLNG.BL + arr_height + CWKLNG.BL + (height + 8) + CWKLNG.NOWKT(" 1\r\n"));
                // Then come the bytes per row, the row count and the x position, followed by every
                // byte as two uppercase hex digits with no separators, written row by row.
                buffer.Append(CWKLNG.NOWKT("EG ") + widthbyte + " " + height + CWKLNG.BL + printXpos + CWKLNG.NOWKT(" 0 "));
                for (int row = 0; row < height; row++)
                {
                    for (int col = 0; col < widthbyte; col++)
                    {
                        buffer.AppendFormat(CWKLNG.NOWKT("{0:X2}"), ImgArr[col][row]);
                    }
                }
                buffer.Append(CWKLNG.NOWKT("\r\n"));
                buffer.Append(CWKLNG.NOWKT("PRINT\r\n"));
                return;
            }
        }

    } // class CWkPrinterHandler_ZEBRADRUCKER
    /// <summary>
    /// Dummy-Methoden
    /// </summary>
    public class CWkPrinterHandler_NULL : PrabordPrinterHandler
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
            get { return CommonUtilities.PrinterHandler.CONNECTION_UNKNOWN; }
        }
        /// <summary>
        /// name of printer as (hard)coded. NOT connected to dev-id
        /// </summary>
        public override String PRINTERNAME
        {
            get { return CWKLNG.NOWKT("NULL"); }
        }
        ///<summary>Address aus Setup</summary>
        public override string DEVICEADDRESS
        {
            // No device address is configured for this handler.
            get { return ""; }
        }

        /// <summary>
        /// time to wait in transmit after data to printer
        /// </summary>
        public override int PRINTDELAY
        {
            get { return 0; }
        }

        /// <summary>
        /// Sonderzeichen
        /// </summary>
        public override String PRINTCOMMANDSCHARS
        {
            get { return ""; }
        }

        public override void PrintObject(object obj, StringBuilder buffer, double scale, params string[] parms)
        {
            if (obj == null)
            {
                return;
            }
            // Any non-null object gives one NOTIMPL line with its type name; a null object appends
            // nothing.
            buffer.Append(CWKLNG.NOWKT("NOTIMPL:") + obj.GetType().Name + NEWLINE());
        }

    } // class CWkPrinterHandler_NULL


} // namespace BusinessLogik
