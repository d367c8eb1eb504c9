/*
 * Base class that sends print jobs to an external device picked from a device list and can also
 * write a text copy of each job to a file. Init chooses the device. The Print overloads turn
 * strings, objects, image markers, files or raw bytes into one byte buffer, keep that buffer for
 * PrintAgain and pass a copy to PrintInternal. PrintInternal writes straight to devices that
 * implement IWkIsWritable; for other devices it calls PrintToExternalDevice, which gets an output
 * stream from the OS adapter, can write in paced blocks, and closes the stream and the device when
 * done. Results are reported through PrintedLength, PrintException and the success or fail
 * callbacks.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using CommonUtilities;
using Interfaces;
using JalreRio;

namespace CommonUtilities
{
    /// <summary>
    /// Verwaltung von Druckern. Methoden für Ein- und Ausgabe von Text- und CodePages.
    /// </summary>
    /// 
    public abstract class PrinterHandler
    {
        /// <summary>
        /// Supplies images for image markers and output streams for devices; unless print mode is
        /// 2, a job run without it ends with -11.
        /// </summary>
        protected IWkOs m_OsAdapter;
        /// <summary>
        /// Values for PRINTERCONNECTION.
        /// </summary>
        public static readonly int CONNECTION_UNKNOWN = 0;
        public static readonly int CONNECTION_BLUETOOTH = 1;
        public static readonly int CONNECTION_USB = 2;
        /// <summary>
        /// Prefix that marks a string in Print(ArrayList) as an internal command; the image code
        /// cuts file names at index 1 + keyword length, so it depends on this prefix being one char
        /// long.
        /// </summary>
        public readonly String INTERNALFKT = "$";

        /// <summary>
        /// Init tries this first: a device whose Address equals it is chosen before any name match.
        /// </summary>
        public abstract String DEVICEADDRESS { get; }
        /// <summary>
        /// Init uses this when the address finds nothing; a trailing * turns it into a
        /// case-insensitive prefix match.
        /// </summary>
        public abstract String PRINTERNAME { get; }
        /// <summary>
        /// Above zero, PrintToExternalDevice splits the job into blocks and waits pause ×
        /// PRINTDELAY after each one; zero or less sends the job in one write.
        /// </summary>
        public abstract int PRINTDELAY { get; }
        /// <summary>
        /// String with chars for controlling the printer. If such a char will be found in the text to print, the text will be routed to the printer immediately.
        /// </summary>
        public abstract String PRINTCOMMANDSCHARS { get; }
        public abstract int PRINTERCONNECTION { get; }

        // Zusätzliche Membervariablen
        protected StreamWriter m_FileStream;
        /// <summary>
        /// Encoding for the file copy; when null, PrintFileStream maps each byte to the char with
        /// the same value.
        /// </summary>
        protected System.Text.Encoding m_Encoding;
        protected String m_FileName;
        /// <summary>
        /// Last buffer passed to Print(byte[], int, int); together with m_ofs and m_len it lets
        /// PrintAgain resend the same range.
        /// </summary>
        protected byte[] m_Printbuffer;

        protected int m_ofs;
        protected int m_len;
        /// <summary>
        /// Only SetFileStream sets this, and it starts at 0: above 0 the job is also written to the
        /// file copy, and 2 lets a job run without device or OS adapter, writing to the file alone.
        /// </summary>
        protected int m_Printmode;

        private EventHandler m_OnPrintFailCallback;
        private EventHandler m_OnPrintSuccessCallback;
        /// <summary>
        /// Zero means GetOutputStream is called without a timeout argument.
        /// </summary>
        private int m_TimeoutSec;

        protected IWkExternalDevice m_ExternalDevice;

        /// <summary>
        /// Renders a non-string list item or an image into buffer. scale is 1.0 for plain items and
        /// -0.5 for signature and BMP images, and parms holds the comma-separated fields of the
        /// image marker.
        /// </summary>
        public abstract void PrintObject(Object obj, StringBuilder buffer, Double scale, params String[] parms);

        /// <summary>
        /// NewlineBlock uses only the last char of this string as the line-end byte.
        /// </summary>
        public static String NEWLINE()
        {
            return (CWKLNG.CR);
        }


        /// <summary>
        /// PrintInternal sets this to the exception from a failed retry and resets it to null at
        /// the start of every job.
        /// </summary>
        public Exception PrintException { get; protected set; }
        /// <summary>
        /// Result of the last job: bytes written, 0 for an empty job, -1 without device or buffer,
        /// -3 after a failed retry, -11 without OS adapter.
        /// </summary>
        public int PrintedLength { get; protected set; }

        /// <summary>
        /// Initialisiert die Druckerliste. 
        /// </summary>
        public bool Init(ICollection<IWkExternalDevice> dev, IWkOs osAdapter)
        {
            m_OsAdapter = osAdapter;

            // A null list keeps whatever device is already set and counts as success.
            if (dev == null)
                return true;
            if (dev.Count == 0)
            {
                return false;
            }
            // DeviceAdress ist bevorzugt, wenn nicht dann Printername verwenden, 
            // wenn das auch nicht zum Erfolg führt, und nur ein Drucker gefunden wurde, dann nimm diesen
            bool retVal = SetExternalDeviceFromAddress(DEVICEADDRESS, dev);
            if (!retVal)
                retVal = SetExternalDevice(PRINTERNAME, dev);
            if (!retVal)
            {
                // With several devices and no match, no device is chosen and false is returned;
                // with exactly one, that device is taken whatever its name or address.
                if (dev.Count > 1)
                    return retVal;
                foreach (IWkExternalDevice d in dev)
                    m_ExternalDevice = d;
                retVal = true;
            }
            return retVal;
        }

        public void SetTimeout(Int32 timeoutSec)
        {
            m_TimeoutSec = timeoutSec;
        }

        public void SetPrintCallBack(EventHandler OnFailCallback, EventHandler OnSuccessCallback)
        {
            m_OnPrintFailCallback = OnFailCallback;
            m_OnPrintSuccessCallback = OnSuccessCallback;
        }

        protected void SetExternalDevice(IWkExternalDevice device)
        {
            m_ExternalDevice = device;
        }

        protected bool SetExternalDevice(String name, ICollection<IWkExternalDevice> dev)
        {
            if (String.IsNullOrEmpty(name))
                return false;
            string comparePrintername = null;
            // Example: "Zebra*" matches the first device whose name starts with "zebra" in any
            // case, while "Zebra" needs an exact, case-sensitive match. A name of only "*" leaves
            // an empty prefix, so it falls back to an exact match against "*".
            if (name.EndsWith("*"))
                comparePrintername = name.Substring(0, name.Length - 1);
            foreach (IWkExternalDevice d in dev)
            {
                if (!String.IsNullOrEmpty(comparePrintername))
                {
                    if (d.Name.StartsWith(comparePrintername, StringComparison.InvariantCultureIgnoreCase))
                    {
                        m_ExternalDevice = d;
                        return true;
                    }
                    continue;
                }
                if (d.Name == name)
                {
                    m_ExternalDevice = d;
                    return true;
                }
            }
            return false;
        }
        protected bool SetExternalDeviceFromAddress(String addr, ICollection<IWkExternalDevice> dev)
        {
            if (String.IsNullOrEmpty(addr))
                return false;
            foreach (IWkExternalDevice d in dev)
            {
                // Exact, case-sensitive comparison; the first matching device wins.
                if (d.Address == addr)
                {
                    m_ExternalDevice = d;
                    return true;
                }
            }
            return false;
        }

        public int PrintFile(string fileName, int maxSize)
        {
            // Loads the file through WkFileUtils with the maxSize limit and sends the bytes
            // unchanged as one job.
            byte[] buffer = WkFileUtils.GetFileAsByteArray(fileName, maxSize);
            return Print(buffer);
        }

        /// <summary>
        /// Builds one text job from a list: strings are appended unchanged, other objects are
        /// rendered by PrintObject, and strings starting with INTERNALFKT are commands, of which
        /// only INTERNALFKT + "IMG" markers are handled; other commands are dropped.
        /// </summary>
        public int Print(ArrayList strArray)
        {
            Encoding encoding = null;
            // Only a CStringArray carries its own encoding; without one, the buffer is converted
            // by WkUtil.ToByteArray.
            if (strArray is CStringArray)
                encoding = ((CStringArray)strArray).ENCODING;
            // The is test above is false for null, so this null check can safely come after it.
            if ((strArray == null) || strArray.Count == 0) return 0;
            var buffer = new StringBuilder();
            String aString;
            int pos;
            String fileName = String.Empty;

            for (int i = 0; i < strArray.Count; i++)
            {
                if (!(strArray[i] is String))
                {
                    PrintObject(strArray[i], buffer, 1.0);
                    continue;
                }
                aString = (String)strArray[i];
                if (!aString.StartsWith(INTERNALFKT))
                {
                    buffer.Append(aString);
                    continue;
                }
                if (!aString.StartsWith(INTERNALFKT + "IMG"))
                    continue;
                String description = "";
                // Text after the first ';' is a fallback description, printed in place of a
                // missing image; because pos must be above 0, a ';' at index 0 is not treated as a
                // separator.
                pos = aString.IndexOf(';');
                if (pos > 0)
                {
                    description = (StringUtils.Substring(aString, pos + 1));
                    aString = (StringUtils.Substring(aString, 0, pos));
                }
                double scale = 1.0;
                string[] arrParms = aString.Split(',');
                IWkImage img = null;
                if (aString.StartsWith(INTERNALFKT + "IMGSIGNATURE"))
                {
                    scale = -0.5;
                    fileName = WkEnvironment.Instance.GetLogDir() + "signature";
                    // Example: "$IMGSIGNATURE7" reads signature7.bmp from the log directory; the
                    // number is taken from index 1 + 12 = 13 on.
                    fileName = fileName + StringUtils.Substring(arrParms[0], 1 + "IMGSIGNATURE".Length) + ".bmp";
                }
                else if (aString.StartsWith(INTERNALFKT + "IMGBMP"))
                {
                    // Example: "$IMGBMPlogo,10;Firma" gives the description "Firma", the fields
                    // ["$IMGBMPlogo", "10"] and the file logo.bmp under the writable app home,
                    // read from index 1 + 6 = 7 on.
                    scale = -0.5;
                    fileName = WkEnvironment.Instance.GetResidentWritableAppHome() + "/";
                    fileName = fileName + StringUtils.Substring(arrParms[0], 1 + "IMGBMP".Length) + ".bmp";
                }
                else
                {
                    // Any other image marker needs a ':' in its first field, and the path after it
                    // is relative to the writable app home, e.g. "$IMG:pics/a.bmp" gives home +
                    // "/pics/a.bmp". Without ':', the marker is printed as text with "$" replaced
                    // by "  ?".
                    pos = arrParms[0].IndexOf(':');
                    if (pos < 0)
                    {
                        buffer.Append(aString.Replace(INTERNALFKT, "  ?"));
                        continue;
                    }
                    fileName = WkEnvironment.Instance.GetResidentWritableAppHome() + "/" + StringUtils.Substring(arrParms[0], pos + 1);
                }
                // A missing file prints the description as plain text and logs the path, so the
                // rest of the job still goes out.
                if (!WkFileUtils.Exists(fileName))
                {
                    buffer.Append(description);
                    WkEnvironment.Instance.Logger.error(LNG.DE(CWKLNG.WKT_(77760), new object[] { fileName }) + CWKLNG.BL + CWKLNG.BRB + description + CWKLNG.BRE);
                    continue;
                }
                img = m_OsAdapter.GetImage(fileName);
                PrintObject(img, buffer, scale, arrParms);
            }
            byte[] printArray;
            if (encoding != null)
                printArray = encoding.GetBytes(buffer.ToString());
            else
                printArray = WkUtil.ToByteArray(buffer);
            // An empty result returns 0 before Print is reached, so the buffer kept for PrintAgain
            // stays the previous one.
            if (printArray == null || printArray.Length == 0)
                return 0;
            return Print(printArray);
        }

        public int Print(byte[] buffer)
        {
            // A null buffer throws here, because buffer.Length is read before PrintInternal could
            // return -1.
            return Print(buffer, 0, buffer.Length);
        }

        public int Print(char[] buffer)
        {
            // The char count is passed on as the length, so the converted array must hold at least
            // that many bytes.
            return Print(WkUtil.ToByteArray(buffer, 0, buffer.Length), 0, buffer.Length);
        }

        /// <summary>
        /// The whole buffer is kept so that PrintAgain can resend it. The copy has one spare byte
        /// and holds the len bytes from ofs on, so it is printed from index 0.
        /// </summary>
        public int Print(byte[] buffer, int ofs, int len)
        {
            m_Printbuffer = buffer;

            byte[] nBuffer = new byte[len + 1];
            Array.Copy(m_Printbuffer, ofs, nBuffer, 0, len);

            m_ofs = ofs;
            m_len = len;
            return PrintInternal(nBuffer, 0, len);
        }

        /// <summary>
        /// Needs an earlier Print(byte[], int, int) call; before that m_Printbuffer is null and
        /// Array.Copy throws. The stored range is resent whether or not the last attempt succeeded.
        /// </summary>
        public int PrintAgain()
        {
            byte[] nBuffer = new byte[m_len + 1];
            Array.Copy(m_Printbuffer, m_ofs, nBuffer, 0, m_len);

            return PrintInternal(nBuffer, 0, m_len);
        }

        private int PrintInternal(byte[] buffer, int ofs, int len)
        {
            PrintedLength = 0;
            PrintException = null;

            // && binds tighter than ||, so the job fails with -1 when there is no device and print
            // mode is not 2, or when the buffer is null.
            if ((m_ExternalDevice == null) && (m_Printmode != 2) || buffer == null)
            {
                CloseFileStream();
                return (PrintedLength = -1);
            }

            // Print passes a copy of len + 1 bytes, so buffer.Length is never 0 on that path; for
            // an empty job it is the len check that returns 0.
            if (buffer.Length == 0 || len <= 0)
            {
                CloseFileStream();
                return (PrintedLength = 0);
            }

            // Devices that implement IWkIsWritable are written directly, skipping the OS output
            // stream, the block pacing and the file copy.
            if (m_ExternalDevice is IWkIsWritable)
            {
                byte[] nBuffer = buffer;

                // This copy takes the first len bytes of buffer, from index 0.
                if (ofs > 0)
                {
                    nBuffer = new byte[len];
                    Array.Copy(buffer, nBuffer, len);
                }

                // A negative Write result counts as failure; an exception from this first Write is
                // not caught here and reaches the caller.
                PrintedLength = ((IWkIsWritable)m_ExternalDevice).Write(nBuffer, len, 10000);
                if (PrintedLength >= 0)
                {
                    if (m_OnPrintSuccessCallback != null)
                        m_OnPrintSuccessCallback(this, EventArgs.Empty);
                    return PrintedLength;
                }
                else
                {
                    // One retry after WkUtil.Sleep(1000); if the retry is also negative or throws,
                    // the fail callback is raised and -3 is returned.
                    try
                    {
                        WkUtil.Sleep(1000);
                        PrintedLength = ((IWkIsWritable)m_ExternalDevice).Write(nBuffer, len, 10000);
                        if (PrintedLength >= 0)
                        {
                            if (m_OnPrintSuccessCallback != null)
                                m_OnPrintSuccessCallback(this, EventArgs.Empty);
                            return PrintedLength;
                        }
                    }
                    catch (Exception e)
                    {
                        CloseFileStream();
                        PrintException = e;
                    }

                    if (m_OnPrintFailCallback != null)
                        m_OnPrintFailCallback(this, EventArgs.Empty);
                    return PrintedLength = -3;
                }
            }

            // Without a fail callback there is no retry: exceptions from PrintToExternalDevice
            // reach the caller, and the success callback fires only for a non-negative result.
            if (m_OnPrintFailCallback == null)
            {
                PrintedLength = PrintToExternalDevice(buffer, ofs, len);
                if (PrintedLength >= 0 && m_OnPrintSuccessCallback != null)
                    m_OnPrintSuccessCallback(this, EventArgs.Empty);
                return PrintedLength;
            }

            // With a fail callback, a failed job is retried once after WkUtil.Sleep(1000). An
            // exception from the success callback is rethrown into the outer catch as well, so it
            // also leads to a second print.
            try
            {
                PrintedLength = PrintToExternalDevice(buffer, ofs, len);
                try
                {
                    if (m_OnPrintSuccessCallback != null)
                        m_OnPrintSuccessCallback(this, EventArgs.Empty);
                }
                catch
                {
                    throw;
                }
                return PrintedLength;
            }
            catch (Exception)
            {
                try
                {
                    WkUtil.Sleep(1000);
                    PrintedLength = PrintToExternalDevice(buffer, ofs, len);
                    if (m_OnPrintSuccessCallback != null)
                        m_OnPrintSuccessCallback(this, EventArgs.Empty);
                    return PrintedLength;
                }
                catch (Exception e)
                {
                    // Only the retry's exception is kept in PrintException; the exception from the
                    // first attempt is dropped.
                    CloseFileStream();
                    PrintException = e;
                    m_OnPrintFailCallback(this, EventArgs.Empty);
                    return (PrintedLength = -3);
                }
            }
        }

        /// <summary>
        /// Returns the size of the next block from ofs on, treating len as the end index; that
        /// matches the byte count because jobs start at 0. The search begins at ofs + 1, so a
        /// line-end char at ofs stays in this block. Example: with the line-end byte at index 2,
        /// the first call returns 2 and the next call starts at 2 and searches from index 3.
        /// </summary>
        private int NewlineBlock(byte[] buffer, int ofs, int len)
        {
            if (len - ofs < 3)
                return len - ofs; // There are few chars left, so return number of chars to end of buffer
            byte newLineChar = (byte)NEWLINE()[NEWLINE().Length - 1];
            for (int i = ofs + 1; i < len; i++)
            {
                if (buffer[i] == newLineChar)
                    return i - ofs; // Find new line char. Return number of chars before this new line char
                if (i < len - 1 && PRINTCOMMANDSCHARS.IndexOf((char)buffer[i + 1]) >= 0)
                    return i - ofs; // There is a command for printer. Return number of chars before the current char
            }
            return 64; // if no new line  or command found, return default block of 64 chars
        }

        /// <summary>
        /// Returns len once all writes complete, not a count reported by the stream; exceptions are
        /// left to PrintInternal.
        /// </summary>
        private int PrintToExternalDevice(byte[] buffer, int ofs, int len)
        {
            // In print mode 2 no OS adapter or stream is needed, and only the file copy is
            // written.
            if (m_OsAdapter == null && m_Printmode != 2)
            {
                CloseFileStream();
                return (PrintedLength = -11);
            }
            Stream s = null;
            try
            {
            if (m_Printmode != 2)
                if (m_TimeoutSec > 0)
                    s = m_OsAdapter.GetOutputStream(m_ExternalDevice, m_TimeoutSec);
                else
                    s = m_OsAdapter.GetOutputStream(m_ExternalDevice);

            if (PRINTDELAY > 0)
            {
                while (ofs < len)
                {
                    int i;
                    int pause = 1;
                    i = NewlineBlock(buffer, ofs, len);
                    if (i <= 0)
                        break;
                    // buffer In blöcken von i Zeichen ausgeben bis das Ende erreicht wurde
                    if ((len - ofs) <= i)
                    {
                        PrintFileStream(buffer, ofs, len - ofs);
                        if (s != null)
                            s.Write(buffer, ofs, len - ofs);
                        // The pause grows with block size: a 5000-byte block gives 5000 / 2000 =
                        // 2, so the wait is 2 × PRINTDELAY, while any block under 4000 bytes waits
                        // 1 × PRINTDELAY.
                        pause = (len - ofs) / 2000;
                        if (pause < 1)
                            pause = 1;
                        ofs = len;
                    }
                    else
                    {
                        PrintFileStream(buffer, ofs, i);
                        if (s != null)
                            s.Write(buffer, ofs, i);
                        ofs += i;
                        pause = i / 2000;
                        if (pause < 1)
                            pause = 1;
                    }
                    // Each block is flushed before the pause, so the device gets it while the loop
                    // waits.
                    if (s != null)
                        s.Flush();
                    WkUtil.Sleep(pause * PRINTDELAY);
                }
            }
            else
            {
                PrintFileStream(buffer, ofs, len);
                if (s != null)
                {
                    s.Write(buffer, ofs, len);
                    s.Flush();
                }
            }
            }
            finally
            {
            // The stream and the device are closed after every job, also a failed one, and the
            // file copy after a job that went through. Close errors are ignored so that the
            // written length is still returned.
            try
            {
                if (s != null)
                    s.Close();
            }
            catch
            {
            }
            try
            {
                if (m_ExternalDevice != null)
                    m_ExternalDevice.Close();
            }
            catch
            {
            }
            }
            CloseFileStream();
            return len;
        }

        /// <summary>
        /// Writes to the file copy only when a writer is set and print mode is above 0; write
        /// errors are swallowed so they do not affect the device output.
        /// </summary>
        private void PrintFileStream(byte[] buffer, int ofs, int len)
        {
            if (m_FileStream == null)
                return;
            if (m_Printmode <= 0)
                return;
            try
            {
                String bufferString;
                // Without an encoding, each byte becomes the char with the same value, e.g. 0xE4
                // becomes 'ä'.
                if (m_Encoding == null)
                {
                    bufferString = String.Empty;
                    for (int i = ofs; i < ofs + len; i++)
                        bufferString += ((char)buffer[i]).ToString();
                }
                else
                    bufferString = m_Encoding.GetString(buffer, ofs, len);
                m_FileStream.Write(bufferString);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs after each job, so SetFileStream has to be called again before every job that
        /// should be copied.
        /// </summary>
        public void CloseFileStream()
        {
            if (m_FileStream == null)
                return;
            try
            {
                m_FileStream.Close();
            }
            catch
            {
            }
            // Cleared so later calls, and PrintFileStream, see no writer.
            m_FileStream = null;
        }

        /// <summary>
        /// Closes any open copy writer first. With a null encoding the StreamWriter uses its
        /// default UTF-8 while PrintFileStream maps bytes one to one. The writer is closed together
        /// with the job, but printMode stays in effect for later jobs.
        /// </summary>
        public void SetFileStream(String filename, Stream fileStream, int printMode, System.Text.Encoding encoding)
        {
            CloseFileStream();
            if (encoding == null)
                m_FileStream = new StreamWriter(fileStream);
            else
                m_FileStream = new StreamWriter(fileStream, encoding);
            m_Encoding = encoding;
            m_FileName = filename;
            m_Printmode = printMode;
        }
    }
}
