using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using BusinessLogik;
using Interfaces;
using JalreRio;
using Tests.BusinessLogik;
using UITests;
using Xunit;
using static UITests.Screens;

namespace EntryPagesTests
{
	/// <summary>
	/// Screens as the app uses them: the page is built by its own
	/// InitializePage on the stand-in Forms platform, filled, confirmed, and the result checked.
	/// </summary>
	[Collection("Forms UI")]
	public class EntryPagesTests : IClassFixture<PrabordDBFixture>
	{
		/// <summary>
		/// The odometer: a manual reading entered twice is taken only when it lies
		/// above the last one.
		/// </summary>
		[Theory]
		[InlineData("1200", true)]
		[InlineData("900", false)]
		public void OdometerIsTakenOnlyAboveTheLastReading(string km, bool taken)
		{
			var adapter = Session();
			CKilometerBearb page = null;
			WkModalDlgResult result = null;
			FormsTestPlatform.OnUiThread(() =>
				page = (CKilometerBearb)CKilometerBearb.ShowPage(adapter, null, false, 1000).DoModalNotBlocking((s, r) => result = r));

			Type(page, "IDC_KILOMETER", km);
			Type(page, "IDC_KILOMETER_BESTAETIGT", km);
			PressOk(page);
			if (!taken)
				FormsTestPlatform.OnUiThread(() => page.OnCancel(null, EventArgs.Empty));

			Assert.Equal(taken, page.bOk);
			if (taken)
			{
				Assert.Equal(WkModalDlgResult.OK, result.Status);
				Assert.Equal(1200, page.dKmStandManuell);
			}
			else
				Assert.Equal(WkModalDlgResult.CANCEL, result.Status);
		}

		/// <summary>
		/// The tour list: an active tour is listed with its values, and a driver in the
		/// loader role picks it with a tap on its row.
		/// </summary>
		[Fact]
		public void ActiveTourIsListedAndPicked()
		{
			var adapter = Session();
			string tour = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
			Execute("INSERT INTO Tourkopf (TOUR_ID, TOUR_BEZEICHNUNG, TOUR_STATUS, TOUR_AKTIV) VALUES (?, 'Nord', 0, 1)", tour);
			int rolle = CBcSetup.Instance.m_iRolle;
			CBcSetup.Instance.m_iRolle = 1;
			try
			{
				CDialogTourenUebersicht page = null;
				WkModalDlgResult result = null;
				FormsTestPlatform.OnUiThread(() =>
					page = (CDialogTourenUebersicht)CDialogTourenUebersicht.ShowDialog(adapter, null).DoModalNotBlocking((s, r) => result = r));

				Assert.Equal("Nord", page.m_mapTourData[tour]["TourBezeichnung"]);
				Assert.Equal("0", page.m_mapTourData[tour]["TourStatus"]);

				FormsTestPlatform.OnUiThread(() => page.OnClickListItemHTML(page.GetElement("IDC_TOUREN"), new WkStringArrEventArgs(tour)));

				Assert.Equal(WkModalDlgResult.OK, result.Status);
				Assert.Equal(tour, page.m_SelectedTourID);
				FormsTestPlatform.OnUiThread(() => page.Dispose());
			}
			finally
			{
				CBcSetup.Instance.m_iRolle = rolle;
			}
		}

		/// <summary>
		/// Checklists: the answer to each check of the list goes to the office (record 401)
		/// when the list is confirmed.
		/// </summary>
		[Fact]
		public void ConfirmedChecklistIsReportedToTheOffice()
		{
			var adapter = Session();
			int id = 900000 + Environment.TickCount % 99999;
			Execute("INSERT INTO Checks (CHECK_ID, CHECK_NAME, CHECK_BESCHREIBUNG, CHECK_TYP, CHECK_DATEN_TYP, CHECK_DATEN_LAENGE, CHECK_GRUPPEN_NAME, CHECK_REIHENFOLGE, CHECK_DEPENDENCY_ID, CHECK_DEPENDENCY_VALUE, CHECK_NAME_CHECKLISTE, CHECK_KENNZ_MUSSFELD, CHECK_VORBELEGUNG_WERT)"
				+ " VALUES (?, 'Reifen', '', 77, 1, 0, '', 1, 0, '', 'Abfahrt', 1, '')", id);
			CCheckListe page = null;
			WkModalDlgResult result = null;
			FormsTestPlatform.OnUiThread(() =>
				page = (CCheckListe)CCheckListe.ShowDialog(adapter, null, 77, "", true).DoModalNotBlocking((s, r) => result = r));

			FormsTestPlatform.OnUiThread(() => typeof(CCheckListe).GetMethod("OnJa", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(page, new object[] { page.GetElement(id + "_JA_0"), EventArgs.Empty }));
			PressOk(page);

			Assert.Equal(WkModalDlgResult.OK, result.Status);
			Assert.Equal(1, Records("401\t%\t" + id + "\t1\t%"));
		}

		/// <summary>
		/// Cash: the amount typed in is what the page hands back; the change page shows the
		/// received amount less the amount to collect, and again for an amount typed in.
		/// </summary>
		[Fact]
		public void CollectedAmountIsHandedBack()
		{
			var adapter = Session();
			CInkasso page = null;
			WkModalDlgResult result = null;
			FormsTestPlatform.OnUiThread(() =>
				page = (CInkasso)CInkasso.ShowDialog(adapter, null, "VE1", 42.5, 0).DoModalNotBlocking((s, r) => result = r));

			Type(page, "IDC_BETRAG_ERHALTEN", "42.5");
			PressOk(page);

			Assert.Equal(WkModalDlgResult.OK, result.Status);
			Assert.Equal(42.5, page.m_dBetragErhalten);

			CInkassoRueckgeld change = null;
			FormsTestPlatform.OnUiThread(() => change = CInkassoRueckgeld.ShowDialog(adapter, null, 84.3, 100));
			Assert.Equal("15.70", ((IWkHasText)change.GetElement("IDC_RUECKGELD_BETRAG")).Text);
			Type(change, "IDC_INKASSO_BETRAG_ERHALTEN", "120.00");
			Press(change, "OnUpdateRueckgeld");
			Assert.Equal("35.70", ((IWkHasText)change.GetElement("IDC_RUECKGELD_BETRAG")).Text);
			FormsTestPlatform.OnUiThread(() => change.Dispose());
		}

		/// <summary>
		/// The entrance page: the customer id typed in and confirmed is what the page hands
		/// its caller once its files are loaded.
		/// </summary>
		[Fact]
		public void EnteredCustomerIdIsHandedBack()
		{
			var adapter = Session();
			CEntranceDlg page = null;
			string customer = null;
			FormsTestPlatform.OnUiThread(() =>
				page = (CEntranceDlg)CEntranceDlg.ShowDialog(adapter, null).DoModalNotBlocking((s, r) => customer = ((CEntranceDlg)s).CustomerID ?? ""));

			Type(page, "IDC_CUSTOMER_ID", "K4711");
			PressOk(page);

			WaitFor(() => customer != null);
			Assert.Equal("K4711", customer);
		}

		/// <summary>Chooses the item of the page's menu with this text, as the menu's choice runs it.</summary>
		static void Menu(PageBase.CMDEPage page, string text) =>
			FormsTestPlatform.OnUiThread(() =>
			{
				var bar = (ArrayList)typeof(PageBase.CMDEPage).GetField("m_MenueBar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
				var item = bar.Cast<IWkMenueElement[]>().Select(e => (Xamarin.Forms.ToolbarItem)e[0]).First(i => i.Text == text);
				item.Command.Execute(null);
			});

		/// <summary>
		/// Request tours from the tour list: its menu's request-tours item asks and sends the request for a
		/// new tour to the office (record 100, mode 1).
		/// </summary>
		[Fact]
		public void TourListMenuRequestsTours()
		{
			var adapter = Session();
			int before = Records("100\t%\t1\t\t%");
			var tours = TourList(adapter, null);

			Menu(tours, CWKLNG.NOWKT("OnClickTourGet"));
			Answer(0);

			Assert.Equal(before + 1, Records("100\t%\t1\t\t%"));
			FormsTestPlatform.OnUiThread(() => tours.Dispose());
		}

		/// <summary>
		/// Printer test: each file in the printer folder has its entries; the one that
		/// sends a file as it is asks with the file's name, the one that prints its lines prints
		/// them, and so does the one for the printer's init file (here to the printer's files).
		/// </summary>
		[Fact]
		public void PrinterTestSendsAPrinterFile()
		{
			var adapter = Session();
			string file = Path.Combine(PrabordPrinterUtils.PrinterDir, NewId("L") + ".txt");
			string output = WkEnvironment.Instance.GetApplicationDir() + "PrintoutFile.txt";
			string init = WkEnvironment.Instance.GetApplicationDir() + "InitPrn.txt", initOutput = WkEnvironment.Instance.GetApplicationDir() + "PrintInitPrn.txt";
			Directory.CreateDirectory(PrabordPrinterUtils.PrinterDir);
			File.WriteAllText(file, "ZEILE 1\r\nZEILE 2\r\n");
			File.WriteAllText(init, "INIT 1\r\nINIT 2\r\n");
			File.Delete(output);
			File.Delete(initOutput);
			string inDatei = WkSessionData.Instance.INI_Protokoll.GetString("Drucken", "DruckInDatei", "0");
			WkSessionData.Instance.INI_Protokoll.Set("Drucken", "DruckInDatei", "2");
			try
			{
				CDruckerTest page = null;
				FormsTestPlatform.OnUiThread(() => page = CDruckerTest.ShowDialog(adapter, null));

				FormsTestPlatform.OnUiThread(() => ((PriveVel.WkChooser)page.GetElement("P_" + file)).ShortPressCommand.Execute(null));
				Assert.Contains(LNG.DE(CWKLNG.WKT_(92101), Path.GetFileName(file)), Question());
				Answer(0);
				FormsTestPlatform.OnUiThread(() => ((PriveVel.WkChooser)page.GetElement("T_" + file)).ShortPressCommand.Execute(null));

				WaitFor(() => File.Exists(output) && File.ReadAllText(output).Contains("ZEILE 2"));
				Press(page, "DruckerInitPrn");
				WaitFor(() => File.Exists(initOutput) && File.ReadAllText(initOutput).Contains("INIT 2"));
				FormsTestPlatform.OnUiThread(() => page.Dispose());
			}
			finally
			{
				WkSessionData.Instance.INI_Protokoll.Set("Drucken", "DruckInDatei", inDatei);
				File.Delete(file);
				File.Delete(init);
			}
		}
	}
}
