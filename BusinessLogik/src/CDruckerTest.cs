/*
 * A printer test page: the menu entries built here each run one test print or send a file to the
 * printer named under "Drucker" in the "Drucken" section of the system INI, and the menu bar adds
 * Bluetooth and USB set-up for that printer. Line-based prints pass a string list to
 * PrabordPrinterHandler.PrintPage, while the init print and raw file sends pass a byte buffer to
 * PrintPageBuffer. Report prints let PrabordPrinterUtils fill a list and the shared static buffer,
 * and show a message instead of printing when no rows come back. The Bluetooth set-up writes the
 * chosen device's address and class back into the same INI section.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using BusinessLogik;
using Interfaces;
using JalreRio;
using CommonUtilities;
using WkBase;

namespace BusinessLogik
{
    public partial class CDruckerTest : PrabordBasePage
    {
        /// <summary>
        /// Size of the shared m_buffer, which is allocated with one byte more than this.
        /// </summary>
        public const int PRN_BUFFER_SIZE = 150000;

        /// <summary>
        /// Field initializers copy the tour and position ids from the setup singleton once, when
        /// the page is constructed, so the report handlers use the ids current at that moment.
        /// </summary>
        private string m_strTourID = CBcSetup.Instance.m_strTourID;
        private string m_strTourPosID = CBcSetup.Instance.m_strTourPosID;

        /// <summary>
        /// Opens the Bluetooth device chooser with the stored address in its headline; every
        /// decision happens in the callback once the user has picked or closed.
        /// </summary>
        public static void ConfigureBTprinter(PrabordBasePage parentDlg)
        {
            string geraeteAdresse = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("DruckerBTAdresse"), "");
            CMDEBlueToothDlg.ShowDialog(parentDlg.m_GrafikAdapter, parentDlg, MobileMain.GetOsAdapter(),
                JalreRio.LNG.DE(CWKLNG.WKT_(77931)) + CWKLNG.CRLF + geraeteAdresse, (s, r) =>
                {
                    CMDEBlueToothDlg dlg = (CMDEBlueToothDlg)s;
                    // The chooser was closed without a pick, so nothing in the INI changes.
                    if (dlg.Device == null)
                    {
                        return;
                    }
                    string addr = dlg.Device.Address;
                    // The same device as the stored address is picked, so no write or question
                    // follows.
                    if (addr == geraeteAdresse)
                    {
                        return;
                    }
                    string name = dlg.Device.Name;
                    // Both class values are stored together as "major,class", e.g. a major class
                    // of 1 and a class of 2 are saved as "1,2".
                    int devClass = dlg.Device.BluetoothClass.DeviceClass;
                    int mdevClass = dlg.Device.BluetoothClass.MajorDeviceClass;
                    // A device whose name equals the configured printer name is stored at once
                    // without asking.
                    if (WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Drucker"), "") == name)
                    {
                        WkSessionData.Instance.INI_System.Set(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("DruckerBTAdresse"), addr);
                        WkSessionData.Instance.INI_System.Set(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Geraeteklasse"), mdevClass + "," + devClass);
                        WkSessionData.Instance.INI_System.SaveThis();
                        return;
                    }
                    // Any other device is stored only after the user confirms; the second callback
                    // is empty, so declining leaves the INI untouched.
                    parentDlg.ShowQuestion(JalreRio.LNG.DE(CWKLNG.WKT_(77930), name, addr), (s1, r1) =>
                    {
                        WkSessionData.Instance.INI_System.Set(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("DruckerBTAdresse"), addr);
                        WkSessionData.Instance.INI_System.Set(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Geraeteklasse"), mdevClass + "," + devClass);
                        WkSessionData.Instance.INI_System.SaveThis();
                        // The headline is rebuilt from the new address so the open chooser shows
                        // what was just saved.
                        dlg.SetHeadline(JalreRio.LNG.DE(CWKLNG.WKT_(77931)) + CWKLNG.CRLF + addr);
                        dlg.RefreshDialog();
                    }, (s2, r2) =>
                    {
                    }
                        );
                }
                );
        }

        /// <summary>
        /// Construction alone builds the page, since the constructor calls InitializePage.
        /// </summary>
        public static CDruckerTest ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CDruckerTest(grafikAdapter, parent);
        }

        /// <summary>
        /// Static, so every instance of the page shares this one buffer; the init print and all
        /// report prints write into it.
        /// </summary>
        private static byte[] m_buffer = new byte[PRN_BUFFER_SIZE + 1];

        public CDruckerTest(IWkGrafik grafikAdapter, IWkBasicDialog parent)
            : base(690, grafikAdapter, parent, true)
        {
            InitializePage();
        }

        /// <summary>
        /// One chooser per test print and per printer set-up (Bluetooth, USB); the page has no
        /// text ids of its own, so the entries are numbered under the printer text. Entries 4 and
        /// 5 (send a file as it is, print a file's lines) come once per file in PrinterDir, named
        /// with a two-character prefix before the file's path, which their handlers read back.
        /// </summary>
        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            string strPrinter = JalreRio.LNG.DE(WkT_.PRABORD_PRINTER);
            SetTitel(strPrinter);

            AddMenueBarItem(PrabordIcons.IDI_BLUETOOTH, VISIBLE, strPrinter + CWKLNG.NOWKT(" BT"), new EventHandler(ConfigureBTprinter));
            AddMenueBarItem(PrabordIcons.IDI_PRINTER, VISIBLE, strPrinter + CWKLNG.NOWKT(" USB"), new EventHandler(ConfigureUsbprinter));

            // The positions in this array fix both the number shown in each label (index plus one)
            // and the file handling, because the loop below tests the indices 3 and 4, so
            // reordering it changes which handlers get per-file entries.
            EventHandler[] handlers = new EventHandler[] {
                DruckerTest, DruckerTestGrafik, DruckerInitPrn, OnSendPlainFile, OnSendTxtFile,
                DruckerTestLieferschein, DruckerTestTourBericht, DruckerTestBillOfLoading, DruckerTestSummary, DruckerTestAbholschein };
            // Without the directory the list is empty, so no entries 4 and 5 appear at all while
            // the others keep their numbers 1 to 3 and 6 to 10.
            string[] files = Directory.Exists(PrabordPrinterUtils.PrinterDir) ? Directory.GetFiles(PrabordPrinterUtils.PrinterDir) : new string[0];
            // Sorting the full paths gives the file entries a stable alphabetical order.
            Array.Sort(files);
            for (int i = 0; i < handlers.Length; i++)
            {
                if (i == 3 || i == 4)
                {
                    foreach (string file in files)
                    {
                        // The label shows only the entry number and the bare file name, e.g. "… 4
                        // a.txt", while the element name holds the full path.
                        AddChooser(CWKLNG.NOWKT(i == 3 ? "P_" : "T_") + file, BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_PRINTER),
                            strPrinter + CWKLNG.BL + (i + 1) + CWKLNG.BL + Path.GetFileName(file), null, new WkEventHandler(handlers[i]));
                    }
                    continue;
                }
                AddChooser(AutoID, BelowPreviousElement, EditTextProps(1), m_GrafikAdapter.GetImage(PrabordIcons.IDI_PRINTER),
                    strPrinter + CWKLNG.BL + (i + 1), null, new WkEventHandler(handlers[i]));
            }

            // Layout runs once, after all choosers have been added.
            ResumePageLayout(RootElement);
        }

        /// <summary>
        /// Looks up the USB device under the configured printer name and opens it at 9600,
        /// reporting success or the returned text.
        /// </summary>
        public void ConfigureUsbprinter(object sender, EventArgs args)
        {
            IWkUSBhandler handler = MobileMain.GetOsAdapter().GetUSBHandler();
            string printerName = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Drucker"), "");
            IWkUSBDevice dev = handler.GetUsbDev(printerName);
            if (dev == null)
            {
                ShowError(JalreRio.LNG.DE(CWKLNG.WKT_(77784), printerName), (s, r) =>
                {
                });
                return;
            }
            // Open reports through its return string: only "OK" counts as success, and any other
            // text is shown after the error message.
            string ret = dev.Open(9600);
            if (ret == CWKLNG.NOWKT("OK"))
            {
                ShowInformation(JalreRio.LNG.DE(CWKLNG.WKT_(79316)));
            }
            else
            {
                ShowError(CWKLNG.WKT_(73289) + CWKLNG.COLONBL + ret);
            }
        }

        public void ConfigureBTprinter(object sender, EventArgs args)
        {
            // The menu-bar event handler forwards to the static overload, which can also be called
            // without an instance of this page.
            PrabordBasePage parentDlg = (PrabordBasePage)this;
            ConfigureBTprinter(parentDlg);
        }

        public override void OnDestroy()
        {
            EventLog(JalreRio.LNG.DE(CWKLNG.WKT_(72971), base.GetType().ToString()));
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            ReturnToParent(true);
        }

        /// <summary>
        /// Prints a one-line title, preceded by a newline and followed by two, using the newline
        /// string that belongs to the configured printer.
        /// </summary>
        private void DruckerTest(object sender, EventArgs args)
        {
            string printerName = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Drucker"), "");
            string strCr = PrabordPrinterHandler.GetNewLine(printerName);

            ArrayList buffer = new ArrayList();
            buffer.Add(strCr);
            // The first line sets the printer's "device.languages" variable to "line_print" before
            // the title text.
            buffer.Add(CWKLNG.NOWKT("! U1 setvar \"device.languages\" \"line_print\"\r\n") +
                CWKLNG.NOWKT("  *Valralix Test*"));

            buffer.Add(strCr);
            buffer.Add(strCr);
            String outputFilePath = WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("ValralixTestausdruck.txt");

            PrabordPrinterHandler.PrintPage(this, printerName, buffer, 0, outputFilePath);
        }

        private void DruckerTestGrafik(object sender, EventArgs args)
        {
            string printerName = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Drucker"), "");
            string strCr = PrabordPrinterHandler.GetNewLine(printerName);

            ArrayList buffer = new ArrayList();
            buffer.Add(CWKLNG.NOWKT("! U1 setvar \"device.languages\" \"line_print\"\r\n"));
            buffer.Add(strCr);

            buffer.Add(CWKLNG.NOWKT("  **Valralix Test Grf: ") + CBcSetup.Instance.m_strTourPosID + CWKLNG.NOWKT("**"));

            buffer.Add(strCr);
            // A "$IMGSIGNATURE" line naming the cleaned current tour position id with ",100"
            // appended is sent as a buffer line like the text around it.
            buffer.Add(CWKLNG.NOWKT("$IMGSIGNATURE") + TourenUtils.CleanForFile(CBcSetup.Instance.m_strTourPosID) + CWKLNG.NOWKT(",100"));
            String outputFilePath = WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("ValralixTestausdruck.txt");

            PrabordPrinterHandler.PrintPage(this, printerName, buffer, 0, outputFilePath);
        }

        private void DruckerInitPrn(object sender, EventArgs args)
        {
            string printerName = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Drucker"), "");
            // PrintInitPrn fills the shared buffer and returns the number of rows; zero or less
            // shows the same notice as the report prints.
            int rows = PrabordPrinterUtils.PrintInitPrn(m_buffer);
            if (rows <= 0)
            {
                m_GrafikAdapter.ShowInformation(JalreRio.LNG.DE(CWKLNG.WKT_(77779)) + CWKLNG.CR + JalreRio.LNG.DE(CWKLNG.WKT_(77780)));
                return;
            }
            String outputFilePath = WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("PrintInitPrn.txt");
            // The 130 sits in the argument position where SendPlainFile passes its computed
            // timeout.
            PrabordPrinterHandler.PrintPageBuffer(m_GrafikAdapter, printerName, m_buffer, rows, outputFilePath, 130, null, null, null);
        }

        private void OnSendPlainFile(object sender, EventArgs args)
        {
            IWkGrafikElement elmt = (IWkGrafikElement)sender;
            // Drops the two-character "P_" prefix of the element name to get back the full path.
            String file = StringUtils.Substring(elmt.Name, 2);
            // Cuts off PrinterDir and the following separator so the question names the file
            // relative to that directory.
            String tmp = file.Substring(PrabordPrinterUtils.PrinterDir.Length + 1);
            // Only the second callback sends the file; the first one closes the question without
            // doing anything.
            ShowQuestion(JalreRio.LNG.DE(CWKLNG.WKT_(92101), tmp), CWKLNG.WKT_(145), CWKLNG.WKT_(146),
                (s1, r1) =>
                {
                },
                (s2, r2) =>
                {
                    SendPlainFile(file);
                });
        }

        private void SendPlainFile(String file)
        {
            String printerName = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Drucker"), "");

            // The timeout grows by one per 500 bytes on top of 60, e.g. a 100000-byte file gives
            // 60 + 200 = 260.
            int itimeout = 60 + (int)(WkFileUtils.FileSize(file) / 500);
            System.Text.Encoding enc = WkFileUtils.GetEncoding(file);
            byte[] data = null;
            try
            {
                // A read failure shows the file name and the exception message and sends nothing.
                data = File.ReadAllBytes(file);
            }
            catch (Exception e1)
            {
                ShowError(string.Format(CWKLNG.WKT_(92102), file) + CWKLNG.BL + e1.Message);
                return;
            }
            PrabordPrinterHandler.PrintPageBuffer(m_GrafikAdapter, printerName, data, data.Length, null, itimeout, enc, null,
                (s2, r2) =>
                {
                }
            );
        }

        private void OnSendTxtFile(object sender, EventArgs args)
        {
            IWkGrafikElement elmt = (IWkGrafikElement)sender;
            // Same "T_" prefix stripping as OnSendPlainFile, giving the full path.
            String file = StringUtils.Substring(elmt.Name, 2);
            PrintFileLine(file);
        }

        private void PrintFileLine(String file)
        {
            CStringArray line = new CStringArray();
            // Any negative code or an empty result returns silently, with no message to the user.
            if (ReadPrintFile(file, line) <= 0)
            {
                return;
            }
            String outputFilePath = WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("PrintoutFile.txt");
            String printerName = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Drucker"), "");
            PrabordPrinterHandler.PrintPage(this, printerName, (ArrayList)line, 0, outputFilePath);
        }

        /// <summary>
        /// Appends the file's non-empty, trimmed lines to arZeilen and returns -3 for a null list,
        /// -2 for an empty name, -1 for a missing file, otherwise the list's count, which includes
        /// lines already in it.
        /// </summary>
        public static int ReadPrintFile(String file, CStringArray arZeilen)
        {
            if (arZeilen == null)
            {
                return -3;
            }
            if (String.IsNullOrEmpty(file))
            {
                return -2;
            }
            if (! WkFileUtils.Exists(file))
            {
                return -1;
            }
            Encoding enc = Encoding.ASCII;
            // The reader starts as ASCII and switches only if it finds a byte-order mark, which it
            // checks on the first read.
            using (StreamReader sr = new StreamReader(file, enc, true))
            {
                String s;
                while ((s = sr.ReadLine()) != null)
                {
                    // No byte-order mark leaves the encoding at ASCII, so the loop stops after the
                    // first line and the byte-wise pass below reads the file instead.
                    if (sr.CurrentEncoding == Encoding.ASCII)
                    {
                        break;
                    }
                    // text detected!
                    if (arZeilen.ENCODING == null)
                    {
                        // The detected encoding is recorded on the list and in enc, which keeps
                        // the byte-wise pass from running.
                        enc = arZeilen.ENCODING = sr.CurrentEncoding;
                    }
                    s = s.Trim();
                    if (s.Length > 0)
                    {
                        arZeilen.Add(s);
                    }
                }
            }
            // Byte-wise pass: each byte becomes one char of the same value, CR bytes are dropped
            // and LF ends a line, e.g. the bytes "ab\r\n\r\ncd" give the lines "ab" and "cd".
            if (enc == Encoding.ASCII)
            {
                int d;
                using (FileStream fs = File.OpenRead(file))
                {
                    String s = String.Empty;
                    while ((d = fs.ReadByte()) >= 0)
                    {
                        if (d == 13)
                        {
                            continue;
                        }
                        if (d == 10)
                        {
                            s = s.Trim();
                            if (s.Length != 0)
                            {
                                arZeilen.Add(s);
                                s = String.Empty;
                            }
                            continue;
                        }
                        s += ((char)d).ToString();
                    }
                    // Keeps a last line that has no LF after it.
                    s = s.Trim();
                    if (s.Length != 0)
                    {
                        arZeilen.Add(s);
                    }
                }
            }
            return arZeilen.Count;
        }

        /// <summary>
        /// PrintLieferschein fills the line list from the tour and position ids; any exception is
        /// swallowed, leaving rows at 0 so the notice is shown instead of a print.
        /// </summary>
        private void DruckerTestLieferschein(object sender, EventArgs args)
        {
            string printerName = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Drucker"), "");
            CStringArray line = new CStringArray();
            int rows = 0;
            try
            {
                rows = PrabordPrinterUtils.PrintLieferschein(line, m_buffer, m_strTourID, m_strTourPosID);
            }
            catch
            {
            }
            if (rows <= 0)
            {
                m_GrafikAdapter.ShowInformation(JalreRio.LNG.DE(CWKLNG.WKT_(77779)) + CWKLNG.CR + JalreRio.LNG.DE(CWKLNG.WKT_(77780)));
                return;
            }
            String outputFilePath = WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("PrintLieferschein.txt");
            PrabordPrinterHandler.PrintPage(this, printerName, (ArrayList)line, rows, outputFilePath);
        }

        /// <summary>
        /// Same pattern as the delivery note, building the tour report for the tour id alone.
        /// </summary>
        private void DruckerTestTourBericht(object sender, EventArgs args)
        {
            string printerName = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Drucker"), "");
            CStringArray line = new CStringArray();
            int rows = 0;
            try
            {
                rows = PrabordPrinterUtils.DRUCK_TourBericht(line, m_buffer, m_strTourID, "", true);
            }
            catch
            {
            }
            if (rows <= 0)
            {
                m_GrafikAdapter.ShowInformation(JalreRio.LNG.DE(CWKLNG.WKT_(77779)) + CWKLNG.CR + JalreRio.LNG.DE(CWKLNG.WKT_(77780)));
                return;
            }
            String outputFilePath = WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("PrintTourBericht.txt");
            PrabordPrinterHandler.PrintPage(this, printerName, (ArrayList)line, rows, outputFilePath);
        }

        /// <summary>
        /// Same pattern, building the bill of loading for the tour and position.
        /// </summary>
        private void DruckerTestBillOfLoading(object sender, EventArgs args)
        {
            string printerName = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Drucker"), "");
            CStringArray line = new CStringArray();
            int rows = 0;
            try
            {
                rows = PrabordPrinterUtils.CAuswahlNeuesZiel_PrintBillOfLoading(line, m_buffer, m_strTourID, m_strTourPosID);
            }
            catch
            {
            }
            if (rows <= 0)
            {
                m_GrafikAdapter.ShowInformation(JalreRio.LNG.DE(CWKLNG.WKT_(77779)) + CWKLNG.CR + JalreRio.LNG.DE(CWKLNG.WKT_(77780)));
                return;
            }
            String outputFilePath = WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("PrintBillOfLoading.txt");
            PrabordPrinterHandler.PrintPage(this, printerName, (ArrayList)line, rows, outputFilePath);
        }

        /// <summary>
        /// Same pattern, building the summary for the tour id alone.
        /// </summary>
        private void DruckerTestSummary(object sender, EventArgs args)
        {
            string printerName = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Drucker"), "");
            CStringArray line = new CStringArray();
            int rows = 0;
            try
            {
                rows = PrabordPrinterUtils.DRUCK_Summary(line, m_buffer, m_strTourID);
            }
            catch
            {
            }
            if (rows <= 0)
            {
                m_GrafikAdapter.ShowInformation(JalreRio.LNG.DE(CWKLNG.WKT_(77779)) + CWKLNG.CR + JalreRio.LNG.DE(CWKLNG.WKT_(77780)));
                return;
            }
            String outputFilePath = WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("PrintSummary.txt");
            PrabordPrinterHandler.PrintPage(this, printerName, (ArrayList)line, rows, outputFilePath);
        }

        /// <summary>
        /// Same pattern, building the pickup note; the supplier address list is filled by the
        /// builder alongside the lines.
        /// </summary>
        private void DruckerTestAbholschein(object sender, EventArgs args)
        {
            string printerName = WkSessionData.Instance.INI_System.GetString(CWKLNG.NOWKT("Drucken"), CWKLNG.NOWKT("Drucker"), "");
            CStringArray line = new CStringArray();
            CStringArray lieferantAdresse = new CStringArray();
            int rows = 0;
            try
            {
                rows = PrabordPrinterUtils.DRUCK_Abholschein(line, m_buffer, m_strTourID, m_strTourPosID, lieferantAdresse);
            }
            catch
            {
            }
            if (rows <= 0)
            {
                m_GrafikAdapter.ShowInformation(JalreRio.LNG.DE(CWKLNG.WKT_(77779)) + CWKLNG.CR + JalreRio.LNG.DE(CWKLNG.WKT_(77780)));
                return;
            }
            String outputFilePath = WkEnvironment.Instance.GetApplicationDir() + CWKLNG.NOWKT("PrintAbholschein.txt");
            PrabordPrinterHandler.PrintPage(this, printerName, (ArrayList)line, rows, outputFilePath);
        }

    } // class CDruckerTest

} // namespace BusinessLogik
