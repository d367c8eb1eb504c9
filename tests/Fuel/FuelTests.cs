using System;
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

namespace FuelTests
{
	/// <summary>
	/// Fuel and gas delivery: the delivery at a stop, from the arrival through the fuel
	/// tabs and the signature, the product transfer between the truck's tanks and the hydrogen
	/// pick-up; each checked in the database and the records for the office.
	/// </summary>
	[Collection("Forms UI")]
	public class FuelTests : IClassFixture<PrabordDBFixture>, IDisposable
	{
		const string Gas = "Gas-/Gefahr- u. Kühltransport", Merkmale = "Tour-/Tourpositionsmerkmale";
		static readonly FieldInfo Signatur = typeof(CAufgaben).GetField("m_Signature", BindingFlags.NonPublic | BindingFlags.Static);

		readonly string m_strTourVorher = CBcSetup.Instance.m_strTourID, m_strTourPosVorher = CBcSetup.Instance.m_strTourPosID, m_strFahrzeugVorher = CBcSetup.Instance.m_strFahrzeug;
		readonly object m_SignaturVorher = Signatur.GetValue(null);

		public void Dispose()
		{
			CloseHost();
			WkSessionData.Instance.INI_Ablauf.Set(Gas, "BrennTreibstoffe", "0");
			WkSessionData.Instance.INI_Ablauf.Set(Gas, "GasRueckerfassen", "0");
			WkSessionData.Instance.INI_Ablauf.Set(Gas, "Wasserstoff", "0");
			WkSessionData.Instance.INI_Ablauf.Set("Allgemein", "Firma", "VALRALIX");
			File.Delete(WkEnvironment.Instance.GetApplicationDir() + "IxsaNiaArtikelMapping.txt");
			// The arrival reads this setting as a number and the INI keeps it so; the dashboard
			// reads it as text, as the file holds it.
			WkSessionData.Instance.INI_Ablauf.Set(Merkmale, "LadevorgangKurz", WkSessionData.Instance.INI_Ablauf.GetString(Merkmale, "LadevorgangKurz", "0"));
			// The stop dialog keeps the tab order of the fuel mode for later stops.
			Signatur.SetValue(null, m_SignaturVorher);
			CBcSetup.Instance.m_strTourID = m_strTourVorher;
			CBcSetup.Instance.m_strTourPosID = m_strTourPosVorher;
			if (CBcSetup.Instance.m_strFahrzeug != m_strFahrzeugVorher)
			{
				CBcSetup.Instance.m_strFahrzeug = m_strFahrzeugVorher;
				Execute("UPDATE Setup SET SETUP_FAHRZEUG = ?", m_strFahrzeugVorher);
			}
		}

		/// <summary>
		/// A stop of a new tour with one fuel order as the office sends it (not yet loaded or
		/// unloaded), the driver's current stop in fuel mode; the arrival on its stop page opens the
		/// stop dialog with the fuel tabs, the customer tab shown.
		/// </summary>
		CAufgaben Arrive(IWkGrafik adapter, out string tour, out string stop, out string ve)
		{
			WkSessionData.Instance.INI_Ablauf.Set(Gas, "BrennTreibstoffe", "1");
			tour = NewId("T");
			stop = tour + "-1";
			ve = NewId("V");
			Execute("INSERT INTO Tourkopf (TOUR_ID, TOUR_BEZEICHNUNG, TOUR_STATUS, TOUR_AKTIV) VALUES (?, 'Nord', 0, 1)", tour);
			Execute("INSERT INTO Tourstation (TOURPOS_ID, TOURPOS_TOURID, TOURPOS_LFNR, TOURPOS_STATUS, TOURPOS_KDNR, TOURPOS_KD_ART, TOURPOS_NAME1, TOURPOS_STRASSE, TOURPOS_LAND, TOURPOS_PLZ, TOURPOS_ORT) VALUES (?, ?, 1, 0, ?, 'K', 'Meier', 'Weg 1', 'D', '12345', 'Ort')", stop, tour, "K" + tour);
			Execute("INSERT INTO Versandeinheit (VE_ID, VE_ID_TOURPOS_LADEN, VE_ID_TOURPOS_ENTLADEN, VE_ARTIKEL_NR, VE_ARTIKEL_NAME_1, VE_VOLUMEN, VE_BESTELL_NR, VE_LADEN_STATUS, VE_ENTLADEN_STATUS, VE_KZ_GELOESCHT) VALUES (?, '', ?, 'HEL', 'Heizoel', 3000, 'B1', 0, 0, 0)", ve, stop);
			CBrennTreibstoffeKundenInfo.KundenDatenClear();
			// The arrival after the device checks (their start asks the activity for the app version).
			return Screens.Arrive(adapter, Host, tour, stop);
		}

		/// <summary>
		/// The quantity entered on the delivery tab and confirmed, then the customer's signature
		/// and its confirmation; the stop is closed in the background, and the driver goes on to
		/// the next stop.
		/// </summary>
		static void DeliverAndSign(CAufgaben aufgaben, string ve, string menge)
		{
			var page = Tab<CBrennTreibstoffeLiefern>(aufgaben);
			FormsTestPlatform.OnUiThread(() => aufgaben.Tabholder.Select(page));
			Type(page, "IDC_EDIT_MENGE_IST_" + ve, menge);
			PressOk(page);
			var sign = Assert.IsType<CUnterschrift>(Current);
			Sign(sign);
			PressOk(sign);
			Answer(0);
			WaitFor(() => Current is CAnkunftBestaetigen);
		}

		/// <summary>
		/// The customer's telephone corrected on the customer tab of the stop, and the question
		/// whether to take the correction over answered with the given button.
		/// </summary>
		static void CorrectTelephone(CAufgaben aufgaben, int answer)
		{
			Press(aufgaben.Tabholder.GetAktuelleTabPage(), "OnAdresseAnzeigen");
			Press(aufgaben.Tabholder.GetAktuelleTabPage(), "OnAdresseBearbeiten");
			var edit = (CBrennTreibstoffeKundenInfo)aufgaben.Tabholder.GetAktuelleTabPage();
			Type(edit, "IDC_EDIT_TELEFON", "0221 12345");
			Press(edit, "OnAdresskorrekturUebernahme");
			Answer(answer);
		}

		/// <summary>
		/// Delivery at a stop (fuel mode): the quantity delivered for the order and the
		/// customer's signature close the stop and report the delivered order (record 130) and
		/// the signed stop (record 120).
		/// </summary>
		[Fact]
		public void DeliveryAtTheStopIsReportedAndClosesIt()
		{
			var aufgaben = Arrive(Session(), out string tour, out string stop, out string ve);

			DeliverAndSign(aufgaben, ve, "2850");

			Assert.Equal(TourposStatus.Beendet, QueryInt("TOURPOS_STATUS", "SELECT TOURPOS_STATUS FROM Tourstation WHERE TOURPOS_ID = ?", stop));
			Assert.Equal(1, Records("130\t%\t" + ve + "\t100\t%\t2850\t%\tHEL\t%"));
			Assert.Equal(1, Records("120\t%\t" + tour + "\t" + stop + "\t\t000001020204%"));
		}

		/// <summary>
		/// The customer's address corrected on the customer tab of the stop goes to the office with
		/// the closed stop as changed customer data, under the customer's number and kind
		/// (record 102).
		/// </summary>
		[Fact]
		public void CorrectedCustomerAddressIsReportedWithTheStop()
		{
			var aufgaben = Arrive(Session(), out string tour, out string stop, out string ve);

			CorrectTelephone(aufgaben, 0);
			DeliverAndSign(aufgaben, ve, "2850");

			Assert.Equal(1, Records("102\t%\tK" + tour + "\tK\tMeier\t\tWeg 1\tOrt\t12345\t0221 12345\t%"));
		}

		/// <summary>
		/// An address correction the driver discards (no to the question) is put back to the
		/// customer's stored address, so the closed stop reports no changed customer data
		/// (record 102).
		/// </summary>
		[Fact]
		public void DiscardedAddressCorrectionIsNotReported()
		{
			var aufgaben = Arrive(Session(), out string tour, out string stop, out string ve);

			CorrectTelephone(aufgaben, 1);
			DeliverAndSign(aufgaben, ve, "2850");

			Assert.Equal(0, Records("102\t%\tK" + tour + "\t%"));
		}

		/// <summary>
		/// The tank truck's meter readings (Firma CALRILIA): the gauge of an order lists the readings
		/// the office's telemetry import has for the truck, without one that ended before the
		/// arrival, and the reading chosen as delivered gives the order's delivered quantity.
		/// </summary>
		[Fact]
		public void MeterReadingFromTheOfficeGivesTheDeliveredQuantity()
		{
			var adapter = Session();
			string dir = Path.Combine(Path.GetTempPath(), NewId("fuel-office-"));
			using var office = Office(dir, out int port);
			WithIni(WkSessionData.Instance.INI_Kommunikation, "Server", () =>
			{
				WkSessionData.Instance.INI_Ablauf.Set("Allgemein", "Firma", "CALRILIA");
				string fz = NewId("F");
				Execute("INSERT INTO Fahrzeug (FAHRZEUG_ID, FAHRZEUG_EXT_NUM) VALUES (?, ?)", fz, "E" + fz);
				CBcSetup.Instance.m_strFahrzeug = fz;
				File.WriteAllText(WkEnvironment.Instance.GetApplicationDir() + "IxsaNiaArtikelMapping.txt", "HEL,2\n");
				var aufgaben = Arrive(adapter, out _, out _, out string ve);
				DateTime ankunft = ThreadData.Instance.m_odtKundenAnkunft.GetDateTime();
				// Readings of product 2 (the arrival is in whole seconds): ended (field 11) a minute before
				// the arrival and a second after it, each begun (field 12) two seconds before its end.
				string Reading(DateTime ende, double menge) =>
					FormattableString.Invariant($"X | | | | | | | | | | {ende:dd.MM.yyyy HH:mm:ss} | {ende.AddSeconds(-2):HH:mm:ss} | 1 | 0 | 2 | Heizoel | | 5001 | L | {menge} | {menge}\n");
				Directory.CreateDirectory(Path.Combine(dir, "telemetryimport"));
				File.WriteAllText(Path.Combine(dir, "telemetryimport", "E" + fz + ".txt"), Reading(ankunft.AddMinutes(-1), 777) + Reading(ankunft.AddSeconds(1), 1250.5));

				var page = Tab<CBrennTreibstoffeLiefern>(aufgaben);
				FormsTestPlatform.OnUiThread(() => aufgaben.Tabholder.Select(page));
				Press(page, "OnZaehlerdaten", page.GetElement("IDC_ZAEHLER_" + ve));
				var auswahl = Assert.IsType<BrennTreibstoffeArtikelauswahlIxsania>(Current);
				Assert.Equal(1250.5, Assert.Single(auswahl.m_aListAbtankDaten).dMenge);
				Press(auswahl, "OnClickCB_LieferMenge", auswahl.GetElement("IDC_CB_LM_2|Heizoel|0"));
				PressOk(auswahl);

				var liefern = (CBrennTreibstoffeLiefern)aufgaben.Tabholder.GetAktuelleTabPage();
				Assert.Equal("1250.5", ((IWkHasText)liefern.GetElement("IDC_EDIT_MENGE_IST_" + ve)).Text);
			}, ("servername", "http://127.0.0.1", "http://127.0.0.1"), ("serverport", port.ToString(), "8085"));
		}

		/// <summary>
		/// Product transfer (dashboard menu): the quantity moved between the two truck tanks and
		/// products chosen in their lists goes to the office as a transfer (record 112, context 2).
		/// </summary>
		[Fact]
		public void TransferBetweenTruckTanksIsReported()
		{
			var adapter = Session();
			string von = NewId("L"), nach = NewId("L");
			foreach (string kd in new[] { von, nach })
				Execute("INSERT INTO Tank (TK_ID, TK_KDNR, TK_KDART, TK_TANKNR, TK_NAME, TK_STRASSE, TK_ORT, TK_GEBIET, TK_GUELTIG_BIS) VALUES (?, ?, 'L', '1', 'Tank A', '', 'Depot', '', '2999-12-31 00:00:00')", kd + "/L#1", kd);
			Execute("INSERT OR REPLACE INTO Artikel (ARTIKEL_ID, ARTIKEL_NAME_1) VALUES ('470', 'Diesel')");
			Execute("INSERT OR REPLACE INTO Artikel (ARTIKEL_ID, ARTIKEL_NAME_1) VALUES ('486', 'Diesel B')");
			WkModalDlgResult result = null;
			// As the dashboard's menu item opens it.
			FormsTestPlatform.OnUiThread(() => CProduktUmladenSpuelen.ShowDialog(adapter, Host(adapter), CProduktUmladenSpuelen.KontextUmladenSpuelen.eUmladen).DoModalNotBlocking((s, r) => result = r));

			Press(Assert.IsType<CProduktUmladenSpuelen>(Current), "OnAuswahlFahrzeug_VON");
			TapRow(Assert.IsType<CAuswahlTank>(Current), "IDC_TANK_LISTE", von + "/L#1");
			Press(Assert.IsType<CProduktUmladenSpuelen>(Current), "OnAuswahlProdukt_VON");
			TapRow(Assert.IsType<CAuswahlArtikel>(Current), "IDC_ARTIKEL_LISTE", "470");
			Press(Assert.IsType<CProduktUmladenSpuelen>(Current), "OnAuswahlFahrzeug_IN");
			TapRow(Assert.IsType<CAuswahlTank>(Current), "IDC_TANK_LISTE", nach + "/L#1");
			Press(Assert.IsType<CProduktUmladenSpuelen>(Current), "OnAuswahlProdukt_IN");
			TapRow(Assert.IsType<CAuswahlArtikel>(Current), "IDC_ARTIKEL_LISTE", "486");
			var page = Assert.IsType<CProduktUmladenSpuelen>(Current);
			Type(page, "IDC_EDIT_MENGE_M", "500");
			PressOk(page);

			Assert.Equal(1, Records("112\t%\t470\t500\t%\t2\t486\t" + von + "\tL\t" + nach + "\tL\t%"));
			Assert.Equal(WkModalDlgResult.OK, result.Status);
		}

		/// <summary>
		/// Hydrogen pick-up at the tour's starting point (gas mode 9): the trailer typed on the page
		/// becomes the vehicle, the quantity in CBM is kept as the stop's return capture for the
		/// end point, and the stop is closed and reported (record 120).
		/// </summary>
		[Fact]
		public void HydrogenTakenUpIsKeptWithTheTrailer()
		{
			var adapter = Session();
			WkSessionData.Instance.INI_Ablauf.Set(Gas, "GasRueckerfassen", "9,0");
			WkSessionData.Instance.INI_Ablauf.Set(Gas, "Wasserstoff", "1");
			string tour = NewId("T"), stop = tour + "-1", trailer = NewId("H");
			Execute("INSERT INTO Tourkopf (TOUR_ID, TOUR_BEZEICHNUNG, TOUR_STATUS, TOUR_AKTIV) VALUES (?, 'Nord', 0, 1)", tour);
			Execute("INSERT INTO Tourstation (TOURPOS_ID, TOURPOS_TOURID, TOURPOS_LFNR, TOURPOS_STATUS, TOURPOS_KDNR, TOURPOS_KD_ART, TOURPOS_NAME1, TOURPOS_TANK_ID) VALUES (?, ?, 1, 1, 'Q1', 'Q', 'Werk', ?)", stop, tour, tour);
			Execute("INSERT INTO Tank (TK_ID, TK_TANKNR, TK_KDNR, TK_KDART, TK_NAME, TK_KZ_WASSERSTOFF) VALUES (?, ?, 'Q1', 'Q', 'Werk', 1)", "Q1/Q#" + tour, tour);
			Execute("INSERT INTO Tourstation (TOURPOS_ID, TOURPOS_TOURID, TOURPOS_LFNR, TOURPOS_STATUS, TOURPOS_KDNR, TOURPOS_KD_ART, TOURPOS_NAME1) VALUES (?, ?, 2, 0, 'K1', 'K', 'Meier')", tour + "-2", tour);
			CBcSetup.Instance.m_strTourID = tour;
			CBcSetup.Instance.m_strTourPosID = stop;
			CAktionenZiel ziel = null;
			FormsTestPlatform.OnUiThread(() => ziel = CAktionenZiel.ShowDialog(adapter, Host(adapter), tour, stop, false, 0));

			// The step of the arrival at a source after its checklist.
			FormsTestPlatform.OnUiThread(() => typeof(CAktionenZiel).GetMethod("OnLadeQuelleLiefernKunde", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ziel, null));
			var page = Assert.IsType<CWasserstoffAufnahmeTrailer>(Current);
			Type(page, "IDC_TRAILER", trailer);
			Type(page, "IDC_MENGE", "35");
			PressOk(page);

			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				cursor.SQLQuery("SELECT RUECK_LIEFERMENGE_CBM, RUECK_EINHEIT_MENGE FROM Rueckerfassung WHERE RUECK_TOURPOS_ID = ?", stop);
				Assert.Equal(35, cursor.GetDouble("RUECK_LIEFERMENGE_CBM"));
				Assert.Equal("CBM", cursor.GetString("RUECK_EINHEIT_MENGE"));
				cursor.SQLQuery("SELECT TOURPOS_STATUS FROM Tourstation WHERE TOURPOS_ID = ?", stop);
				Assert.Equal(TourposStatus.Beendet, cursor.GetInt("TOURPOS_STATUS"));
			}
			Assert.Equal(trailer, CBcSetup.Instance.m_strFahrzeug);
			Assert.Equal(1, Records("120\t%\t" + tour + "\t" + stop + "\t%"));
		}

		/// <summary>
		/// The loading quantity at the source of a tour with its production date, printed (here to
		/// the printer's file): a printout the driver calls not fine is printed again, after which
		/// the question comes back.
		/// </summary>
		[Fact]
		public void SourcePrintoutCalledNotFineIsPrintedAgain()
		{
			var adapter = Session();
			string template = WkEnvironment.Instance.GetApplicationDir() + "BillOfLoadingPrn_" + WkSessionData.Instance.INI_System.GetString("Drucken", "PrnTemplateLng", "DEU") + ".txt";
			string question = LNG.DE("Was the print stored fine ? ");
			File.WriteAllText(template, "LADUNG\r\n");
			CBcSetup.Instance.m_strTourID = NewId("T");
			CBcSetup.Instance.m_strTourPosID = CBcSetup.Instance.m_strTourID + "-1";
			CTourBewegungsDaten.Instance.SetProduktionsDatum(CBcSetup.Instance.m_strTourID, COleDateTime.Current());
			string inDatei = WkSessionData.Instance.INI_Protokoll.GetString("Drucken", "DruckInDatei", "0");
			WkSessionData.Instance.INI_Protokoll.Set("Drucken", "DruckInDatei", "2");
			try
			{
				CLademengeQuelleDrucken page = null;
				FormsTestPlatform.OnUiThread(() => page = CLademengeQuelleDrucken.ShowDialog(adapter, Host(adapter), new DTO_GAS { strArtikelNr = "A1", strArtikelName1 = "Propan", strEinheit = "KG" }));

				Press(page, "OnDrucken");
				WaitFor(() => Question().Contains(question));
				Answer(1);
				WaitFor(() => Question().Contains(question));
				Answer(0);
				FormsTestPlatform.OnUiThread(() => page.Dispose());
			}
			finally
			{
				WkSessionData.Instance.INI_Protokoll.Set("Drucken", "DruckInDatei", inDatei);
				File.Delete(template);
			}
		}
	}
}
