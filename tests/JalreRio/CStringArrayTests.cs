/*
 * Feeds a USB printer handler a fake device and checks that a two-line list is written as bytes in
 * the list's encoding, with the list itself left unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CommonUtilities;
using JalreRio;
using Xunit;

namespace JalreRioTests
{
    public class CStringArrayTests
    {
        /// <summary>
        /// This fake device keeps a copy of the bytes from its last Write and reports every byte as
        /// written.
        /// </summary>
        private class Printer : IWkExternalDevice, IWkIsWritable
        {
            public byte[] Written;
            public string Name { get { return "ZQ520"; } }
            public string Address { get { return "00:11"; } }
            public void Close() { }
            public int Write(byte[] buffer, int length, int timeout)
            {
                Written = new byte[length];
                Array.Copy(buffer, Written, length);
                return length;
            }
        }

        // printed lines go out in the encoding the line list carries, else one byte per character;
        // a USB printer handler takes the one printer attached
        [Theory]
        [InlineData("utf-8", new byte[] { 0x4D, 0xC3, 0xBC, 0x6C, 0x0A })]
        [InlineData(null, new byte[] { 0x4D, 0xFC, 0x6C, 0x0A })]
        public void LinesArePrintedInTheirEncoding(string encoding, byte[] expected)
        {
            Printer printer = new Printer();
            var handler = new BusinessLogik.CWkPrinterHandler_USB_PL2303();
            // The device list holds only this printer, so the handler has exactly one device to
            // take.
            handler.Init(new List<IWkExternalDevice> { printer }, null);
            CStringArray lines = new CStringArray();
            // Under UTF-8 the "ü" becomes the two bytes C3 BC; with no encoding it becomes the
            // single byte FC. With the newline written as 0A, the output is 5 bytes or 4.
            lines.ENCODING = encoding == null ? null : Encoding.GetEncoding(encoding);
            lines.Add("M\u00fcl");
            lines.Add(PrinterHandler.NEWLINE());

            // Print's result must equal the number of bytes sent to the device.
            Assert.Equal(expected.Length, handler.Print(lines));
            Assert.Equal(expected, printer.Written);
            // Printing must not alter the list's text or size.
            Assert.Equal("M\u00fcl", lines.GetAt(0));
            Assert.Equal(2, lines.GetSize());
        }
    }
}
