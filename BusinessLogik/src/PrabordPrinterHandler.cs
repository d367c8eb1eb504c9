/*
 * Sends print data to a printer handler class chosen by name at runtime, after checking the input
 * and reporting problems through a graphics adapter. PrintPage and PrintPageBuffer validate the
 * data and call Create to build a CWkPrinterHandler_ subclass. Inside a wait-cursor callback they
 * call Init with fail and success callbacks, optionally attach an output file, print, pause one
 * second and cancel the cursor. The public Init stores the graphics adapter that the default
 * callbacks and the USB error toast use, so it must run before printing. The protected Init picks
 * the transport: file-only mode, USB or paired Bluetooth.
 */
using System;
using static CWKLNG;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using CommonUtilities;
using Interfaces;
using PageBase;
using JalreRio;
using static CommonUtilities.PrinterHandler;

namespace BusinessLogik
{
	public abstract class PrabordPrinterHandler : PrinterHandler
	{
		public static bool m_ValToUpper;
		/// <summary>
		/// Set by the public Init; read by the default callbacks and by the USB failure toast in
		/// the protected Init.
		/// </summary>
		private IWkGrafik m_GrafikAdapter;

		/// <summary>
		/// Returns "USB" for a USB connection; otherwise the Bluetooth address from the System INI
		/// key Drucken/DruckerBTAdresse, or an empty string if that key is unset.
		/// </summary>
		public override string DEVICEADDRESS => (PRINTERCONNECTION == CONNECTION_USB ? "USB" : WkSessionData.Instance.INI_System.GetString("Drucken", "DruckerBTAdresse", ""));

		/// <summary>
		/// Passes null for both callbacks, so the public Init falls back to OnFailCallbackDefault
		/// and OnSuccessCallbackDefault.
		/// </summary>
		public static void PrintPage(PrabordBasePage page, string printer, System.Collections.ArrayList arZeilen, int len, string printFile)
		{
			PrintPage(page, printer, arZeilen, len, printFile, null, null);
		}

		/// <summary>
		/// A null list shows an error and an empty list shows an information message; both return
		/// without creating a handler. All printing runs inside the wait-cursor callback, which is
		/// started with 130 as its timeout argument.
		/// </summary>
		public static void PrintPage(PrabordBasePage parentDlg, string printer, System.Collections.ArrayList arZeilen, int len, string printFile, System.EventHandler onFailCallback, System.EventHandler onSuccessCallback)
		{
			if (arZeilen == null)
			{
				parentDlg.m_GrafikAdapter.ShowError(LNG.DE("Keine Daten zum drucken"), delegate (Object s, EventArgs r)
				{
					return;
				});
				return;
			}
            if (arZeilen.Count == 0)
			{
				parentDlg.m_GrafikAdapter.ShowInformation(LNG.DE("Keine mit gewünschten Einstellungen ausdruckbaren Daten vorhanden"));
				return;
			}
			PrabordPrinterHandler ph = Create(printer);
			if (ph == null)
			{
                if (printer == null)
				{
					printer = "";
				}
				parentDlg.m_GrafikAdapter.ShowError(LNG.DE("Fehler beim Drucken") + BL + LNG.DE("Der Drucker mit dem Namen '{0}'" + CWKLNG.CRLF + LNG.DE("konnte nicht im System gefunden werden."), printer), delegate (Object s, EventArgs r)
				{
                    if (onFailCallback != null)
					{
						onFailCallback(ph, System.EventArgs.Empty);
					}
					return;
				});
				return;
			}

			IWkWaitCursor cur = MobileMain.GetOsAdapter().WaitCursor();
			cur.Start(LNG.DE("Daten werden an Drucker gesendet") + " ...", 130, delegate (Object s, EventArgs r)
			{
				bool success;
				// With no caller fail callback, null goes to Init, which then installs the
				// default. Otherwise the caller's callback is wrapped: the wrapper logs any print
				// exception and shows a connection-specific hint. Its first button opens Bluetooth
				// setup for Bluetooth printers. The caller's callback runs only from the "Las
				// Gehen!" button.
				if (onFailCallback == null)
				{
					success = ph.Init(parentDlg.m_GrafikAdapter, onFailCallback, onSuccessCallback);
				}
				else
				{
					success = ph.Init(parentDlg.m_GrafikAdapter, delegate (System.Object s1, EventArgs r1)
					{
						String msg = LNG.DE("Oh ... probiere es noch einmal!") + CR + LNG.DE("überprüfe Drucker Einstellungen") + CR + LNG.DE("danach noch einmal probieren!");
						if (ph.PrintException != null)
						{
							WkEnvironment.Instance.Logger.error("Fehler beim Drucken! " + CR + ph.PrintException);
						}
						string msg2 = null;
						if (ph.PRINTERCONNECTION == CONNECTION_BLUETOOTH)
						{
							msg2 = LNG.DE("Drucker Testseite über den Drucker direkt auslösen und danach BT Verbindung bitte neu konfigurieren und noch einmal probieren.");
						}
						if (ph.PRINTERCONNECTION == CONNECTION_USB)
						{
							msg2 = LNG.DE("Drucker Testseite direkt beim USB Device an/umstecken und danach bitte noch einmal probieren.");
						}
						parentDlg?.m_GrafikAdapter?.ShowError(msg, msg2, delegate (System.Object s2, EventArgs r2)
						{
							if (ph.PRINTERCONNECTION == CONNECTION_BLUETOOTH)
							{
								CDruckerTest.ConfigureBTprinter(parentDlg);
							}
						}, LNG.DE("Las Gehen!"), delegate (System.Object s3, EventArgs r3)
						{
                            onFailCallback(ph, System.EventArgs.Empty);
						});
						return;
					}, onSuccessCallback);
				}
				// The cursor is cancelled before the dialog is shown. Only Bluetooth printers get
				// the extra "Bluetooth einrichten" button.
				if (!success)
				{
					cur.Cancel();
					if (ph.PRINTERCONNECTION != CONNECTION_BLUETOOTH)
					{
						parentDlg.m_GrafikAdapter.ShowError(LNG.DE("Der Drucker mit dem Namen '{0}' ist offline.", printer), delegate (System.Object se, EventArgs re)
						{
							if (onFailCallback != null)
							{
								onFailCallback(ph, System.EventArgs.Empty);
							}
							return;
						});
						return;
					}
					parentDlg.m_GrafikAdapter.ShowError(LNG.DE("Der Drucker mit dem Namen '{0}' ist offline.", printer), LNG.DE("Las Gehen!"), delegate (System.Object se, EventArgs re)
					{
						if (onFailCallback != null)
						{
							onFailCallback(ph, System.EventArgs.Empty);
						}
						return;
					}, LNG.DE("Bluetooth einrichten"), delegate (System.Object sf, EventArgs rf)
					{
						CDruckerTest.ConfigureBTprinter(parentDlg);
						return;
					});
					return;
				}
				// A nonzero DruckInDatei plus a non-empty printFile enables file output, and the
				// value is passed on as the file type. The value 2 also makes Create fall back to
				// CWkPrinterHandler_NULL and makes the protected Init skip device setup.
				int printToFileType = WkSessionData.Instance.INI_Protokoll.GetInt("Drucken", "DruckInDatei", 0);
				if (!string.IsNullOrEmpty(printFile) && printToFileType != 0)
				{
					try
					{
                        // The file encoding comes from the list when it is a CStringArray;
                        // otherwise Encoding.Default is used.
                        Encoding enc = Encoding.Default;
                        if (arZeilen is CStringArray)
						{
                            enc = ((CStringArray)arZeilen).ENCODING;
						}
						// FileMode.Create overwrites an existing file. An open failure is only
						// logged, and printing to the printer still goes ahead.
						FileStream fileStreamPrint = new FileStream(printFile, FileMode.Create);
						ph.SetFileStream(printFile, fileStreamPrint, printToFileType, enc);
					}
					catch (System.Exception ex)
					{
						WkEnvironment.Instance.Logger.error(LNG.DE("Datei %s konnte nicht geöffnet werden!", printFile) + CR + ex.Message);
					}
				}

				ph.Print(arZeilen);
				// Print is followed by a one-second pause before the cursor is cancelled.
				WkUtil.Sleep(1000);
				cur.Cancel();
				return;
			});
		}

		/// <summary>
		/// Same flow as PrintPage for a raw byte buffer, with the cursor timeout and file encoding
		/// supplied by the caller. Only the first len bytes from offset 0 are printed. For example,
		/// len 200 with a 150-byte buffer fails the length check and shows "200,150" in the error
		/// text.
		/// </summary>
		public static void PrintPageBuffer(IWkGrafik grafikAdapter, string printer, byte[] printPage, int len, string printFile, int cursorTimeout, System.Text.Encoding encoding, System.EventHandler onFailCallback, System.EventHandler onSuccessCallback)
		{
			if (printPage == null)
			{
				grafikAdapter.ShowError(LNG.DE("Keine Daten zum drucken"), delegate (Object s, EventArgs r)
				{
					return;
				});
				return;
			}
			if (len <= 0)
			{
				grafikAdapter.ShowInformation(LNG.DE("Keine mit gewünschten Einstellungen ausdruckbaren Daten vorhanden"));
				return;
			}
			if (printPage.Length < len)
			{
				grafikAdapter.ShowError(LNG.DE("Fehler beim Drucken") + BL + LNG.DE("Fehler bei Druckausgabe" + BL + BRB + len + "," + printPage.Length + BRE), delegate (Object s, EventArgs r)
				{
					return;
				});
				return;
			}

			PrabordPrinterHandler ph = Create(printer);
			if (ph == null)
			{
                if (printer == null)
				{
					printer = "";
				}
				grafikAdapter.ShowError(LNG.DE("Fehler beim Drucken") + BL + LNG.DE("Der Drucker mit dem Namen '{0}' konnte nicht im System gefunden werden.", printer), delegate (Object s, EventArgs r)
				{
					if (onFailCallback != null)
					{
						onFailCallback(ph, System.EventArgs.Empty);
					}
					return;
				});
				return;
			}

            IWkWaitCursor cur = MobileMain.GetOsAdapter().WaitCursor();
			cur.Start(LNG.DE("Daten werden an Drucker gesendet") + " ...", cursorTimeout, delegate (Object s, EventArgs r)
			{
				// No wrapping here: a null callback is replaced by the default inside Init.
				bool success = ph.Init(grafikAdapter, onFailCallback, onSuccessCallback);

				if (!success)
				{
					cur.Cancel();
					grafikAdapter.ShowError(LNG.DE("Der Drucker mit dem Namen '{0}' ist offline.", printer), delegate (System.Object se, EventArgs re)
					{
						if (onFailCallback != null)
						{
							onFailCallback(ph, System.EventArgs.Empty);
						}
						return;
					});
					return;
				}
				int printToFileType = WkSessionData.Instance.INI_Protokoll.GetInt("Drucken", "DruckInDatei", 0);
				if (!string.IsNullOrEmpty(printFile) && printToFileType != 0)
				{
					try
					{
						// FileMode.CreateNew throws if the file already exists. That exception is
						// caught and logged, so the existing file is left untouched and only the
						// printer receives the data.
						FileStream fileStreamPrint = new FileStream(printFile, FileMode.CreateNew);
						ph.SetFileStream(printFile, fileStreamPrint, printToFileType, encoding);
					}
					catch (System.Exception ex)
					{
						WkEnvironment.Instance.Logger.error(LNG.DE("Datei %s konnte nicht geöffnet werden!", printFile) + CR + ex.Message);
					}
				}

				ph.Print(printPage, 0, len);
				WkUtil.Sleep(1000);
				cur.Cancel();
				return;
			});
		}

		/// <summary>
		/// The name is appended to "BusinessLogik.CWkPrinterHandler_" and looked up with
		/// Type.GetType, without an assembly qualifier. For example, "ABC" checks for
		/// BusinessLogik.CWkPrinterHandler_ABC. A null or empty name returns false.
		/// </summary>
		public static bool Exists(string printerName)
		{
			if (String.IsNullOrEmpty(printerName))
			{
				return false;
			}
			return Type.GetType("BusinessLogik.CWkPrinterHandler_" + printerName) != null;
		}

		/// <summary>
		/// For an unknown name, returns the NULL handler when DruckInDatei is 2, and null
		/// otherwise. A known type is built through its parameterless constructor and given the
		/// System INI Drucken/Timeout value, which defaults to 0.
		/// </summary>
		public static PrabordPrinterHandler Create(string printerName)
		{
			if (!Exists(printerName))
			{
				int ph = WkSessionData.Instance.INI_Protokoll.GetInt("Drucken", "DruckInDatei", 0);
				if (ph == 2)
				{
					return new CWkPrinterHandler_NULL();
				}
				return null;
			}
			Type type = Type.GetType("BusinessLogik.CWkPrinterHandler_" + printerName);
			Object instance = Activator.CreateInstance(type);

			int timeout = WkSessionData.Instance.INI_System.GetInt("Drucken", "Timeout", 0);
			((PrabordPrinterHandler)instance).SetTimeout(timeout);

			return (PrabordPrinterHandler)instance;
		}

		/// <summary>
		/// Invokes the handler type's public static NEWLINE method with no arguments. It returns an
		/// empty string for an unknown type or a null result.
		/// </summary>
		public static String GetNewLine(String printerName)
		{
			Type type = Type.GetType("BusinessLogik.CWkPrinterHandler_" + printerName);
			if (type == null)
			{
				return "";
			}

			MethodInfo getNEWLINE = type.GetMethod("NEWLINE", BindingFlags.Static | BindingFlags.Public);
			Object res = getNEWLINE.Invoke(null, null);
			if (res == null)
			{
				return "";
			}
			return res.ToString();
		}

		protected bool Init()
		{
			IWkOs os = MobileMain.GetOsAdapter();
			int printToFileType = WkSessionData.Instance.INI_Protokoll.GetInt("Drucken", "DruckInDatei", 0);
			// In file-only mode 2, the base class is initialised with no devices, so no USB or
			// Bluetooth connection is attempted.
			if (printToFileType == 2)
			{
				return base.Init(null, os);
			}
			if (PRINTERCONNECTION == CONNECTION_USB)
			{
				// The USB device is looked up by PRINTERNAME. If none is found, Init fails without
				// showing a message.
				IWkUSBDevice device = MobileMain.GetOsAdapter().GetUSBHandler().GetUsbDev(PRINTERNAME);
				if (device == null)
				{
					return false;
				}
				SetExternalDevice(device);
				// A null state counts as success, as does "OK"; any other string is shown as a
				// toast and makes Init fail.
				String usbState = device.Open(9600);
				if (usbState != null && !usbState.Equals("OK"))
				{
					m_GrafikAdapter.ShowToast(LNG.DE("Usb Verbindung") + CWKLNG.COLONBL + usbState, false);
					return false;
				}
                return base.Init(null, os);
            }

			// Any connection other than USB takes this path, and the OS's paired Bluetooth devices
			// are handed to the base class.
			ICollection<IWkExternalDevice> bt;
			bt = os.GetPairedBtDevices();

			return base.Init(bt, os);
		}

		/// <summary>
		/// Stores the adapter, replaces null callbacks with the defaults and registers them via
		/// SetPrintCallBack, then runs the transport-specific Init. Its return value is the
		/// caller's only sign of success.
		/// </summary>
		public bool Init(IWkGrafik grafikAdapter, System.EventHandler onFailCallback, System.EventHandler onSuccessCallback)
		{
			m_GrafikAdapter = grafikAdapter;
			System.EventHandler fail = onFailCallback;
			System.EventHandler success = onSuccessCallback;

            if (fail == null)
			{
				fail = OnFailCallbackDefault;
			}
			if (success == null)
			{
				success = OnSuccessCallbackDefault;
			}
			SetPrintCallBack(fail, success);
			// The ping runs before the protected Init, so it reaches only a device that was
			// already set on this handler.
			if (m_ExternalDevice is IWkIsPingable)
			{
				((IWkIsPingable)m_ExternalDevice).Ping();
			}
			return Init();
		}
		/// <summary>
		/// Logs the handler's print exception, if any, and shows a retry message with a hint for
		/// Bluetooth or USB. For Bluetooth, the first button starts the OS Bluetooth configuration.
		/// "Las Gehen!" just closes the dialog.
		/// </summary>
		private void OnFailCallbackDefault(Object sender, System.EventArgs args)
		{
			PrinterHandler ph = (PrinterHandler)sender;
			String msg = LNG.DE("Oh ... probiere es noch einmal!") + CR + LNG.DE("überprüfe Drucker Einstellungen") + CR + LNG.DE("danach noch einmal probieren!");
			if (ph.PrintException != null)
			{
				WkEnvironment.Instance.Logger.error("Fehler beim Drucken:" + CR + ph.PrintException);
			}
			string msg2 = null;
			if (PRINTERCONNECTION == CONNECTION_BLUETOOTH)
			{
				msg2 = LNG.DE("Drucker Testseite über den Drucker direkt auslösen und danach BT Verbindung bitte neu konfigurieren und noch einmal probieren.");
			}
			if (PRINTERCONNECTION == CONNECTION_USB)
			{
				msg2 = LNG.DE("Drucker Testseite direkt beim USB Device an/umstecken und danach bitte noch einmal probieren.");
			}
			m_GrafikAdapter.ShowError(msg, msg2, delegate (System.Object s1, EventArgs r1)
			{
				if (PRINTERCONNECTION == CONNECTION_BLUETOOTH)
				{
					m_OsAdapter.StartBTconfig();
				}
			}, LNG.DE("Las Gehen!"), delegate (System.Object s2, EventArgs r2)
			{
				return;
			});
		}

		/// <summary>
		/// Shows a question after printing. Its first callback reprints the same data through
		/// PrintAgain on the sending handler, after a one-second pause, under a wait cursor started
		/// with 60. The second callback does nothing.
		/// </summary>
		private void OnSuccessCallbackDefault(Object sender, System.EventArgs args)
		{
			m_GrafikAdapter.ShowQuestion(LNG.DE("Liste wurde gedruckt, bitte warten..."), delegate (Object s1, EventArgs r1)
			{
				IWkWaitCursor cur = MobileMain.GetOsAdapter().WaitCursor();
				cur.Start(LNG.DE("Daten werden an Drucker gesendet") + " ...", 60, delegate (Object s, EventArgs r)
				{
					WkUtil.Sleep(1000);
					((PrinterHandler)sender).PrintAgain();
					cur.Cancel();
					return;
				});
				return;
			}, delegate (System.Object s2, EventArgs r2)
			{
				return;
			});
		}
    }
}
