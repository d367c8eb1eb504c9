using System;
using System.Reflection;
using BusinessLogik;
using Interfaces;
using JalreRio;
using Tests.BusinessLogik;
using UITests;
using Xunit;
using static UITests.Screens;

namespace FlowsTests
{
	/// <summary>
	/// The flows served by the dialogs written from their callers: each test starts on the
	/// caller's screen, goes through the dialog on the stand-in Forms platform, and checks the
	/// result.
	/// </summary>
	[Collection("Forms UI")]
	public class FlowsTests : IClassFixture<PrabordDBFixture>, IDisposable
	{
		readonly string m_strTourVorher = CBcSetup.Instance.m_strTourID, m_strTourPosVorher = CBcSetup.Instance.m_strTourPosID;

		public void Dispose()
		{
			WkSessionData.Instance.INI_Ablauf?.Set("Fahreranmeldung", "TourenAnfordern", "");
			WkSessionData.Instance.INI_Ablauf?.Set("Fahreranmeldung", "FitForDutyTest", "0");
			CloseHost();
			CBcSetup.Instance.m_strTourID = m_strTourVorher;
			CBcSetup.Instance.m_strTourPosID = m_strTourPosVorher;
		}

		/// <summary>A new stop, made the driver's current tour and stop.</summary>
		static string NewCurrentStop(out string tour)
		{
			string stop = NewStop(out tour);
			CBcSetup.Instance.m_strTourID = tour;
			CBcSetup.Instance.m_strTourPosID = stop;
			return stop;
		}

		/// <summary>Runs a step of the stop page's flow.</summary>
		static void Step(CAktionenZiel ziel, string name, params object[] args) =>
			FormsTestPlatform.OnUiThread(() => typeof(CAktionenZiel).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ziel, args));

		CAktionenZiel OpenStop(IWkGrafik adapter, string tour, string stop)
		{
			CAktionenZiel page = null;
			FormsTestPlatform.OnUiThread(() => page = CAktionenZiel.ShowDialog(adapter, Host(adapter), tour, stop, false, 0));
			return page;
		}

		/// <summary>
		/// Tour-stop entry: from the stop's menu, a customer entered on the new page is appended to
		/// the tour as its next stop and reported to the office (record 102).
		/// </summary>
		[Fact]
		public void EnteredStopIsAppendedToTheTour()
		{
			var adapter = Session();
			string stop = NewStop(out string tour);
			var ziel = OpenStop(adapter, tour, stop);

			Press(ziel, "OnTourstopErfassen");
			var page = (CTourstopErfassen)Current;
			string kd = NewId("K");
			Type(page, "IDC_KDNR", kd);
			Type(page, "IDC_NAME1", "Schulz");
			Type(page, "IDC_ORT", "Ort");
			PressOk(page);

			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				cursor.SQLQuery("SELECT TOURPOS_KDNR, TOURPOS_NAME1, TOURPOS_STATUS FROM Tourstation WHERE TOURPOS_ID = ?", tour + "/3");
				Assert.Equal(kd, cursor.GetString("TOURPOS_KDNR"));
				Assert.Equal("Schulz", cursor.GetString("TOURPOS_NAME1"));
				Assert.Equal(0, cursor.GetInt("TOURPOS_STATUS"));
			}
			Assert.Equal(1, Records("102\t%\t" + kd + "\t%"));
			Assert.IsType<CAktionenZiel>(Current);
		}

		/// <summary>
		/// Source change: on a source stop (customer kind Q, gas return capture mode 8), the tank
		/// chosen on the new page becomes the stop's customer and tank and goes to the office
		/// (record 102).
		/// </summary>
		[Fact]
		public void ChosenTankBecomesTheStopsSource()
		{
			var adapter = Session();
			WithIni(WkSessionData.Instance.INI_Ablauf, "Gas-/Gefahr- u. Kühltransport", () =>
			{
				string stop = NewStop(out string tour);
				Execute("UPDATE Tourstation SET TOURPOS_KD_ART = 'Q' WHERE TOURPOS_ID = ?", stop);
				string kd = NewId("Q");
				Execute("INSERT INTO Tank (TK_ID, TK_TANKNR, TK_KDNR, TK_KDART, TK_NAME, TK_ORT) VALUES (?, '7', ?, 'Q', 'Werk', 'Ort')", kd + "/Q#7", kd);
				var ziel = OpenStop(adapter, tour, stop);

				Press(ziel, "OnQuelleAendern");
				var page = (CQuelleAendern)Current;
				int n = ((System.Collections.Generic.List<string>)typeof(CAuswahlQuelleKunde).GetField("m_aTankIDs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page)).IndexOf(kd + "/Q#7");
				FormsTestPlatform.OnUiThread(() => page.OnAuswahl(page.GetElement("IDC_TANK_" + n), EventArgs.Empty));

				using (CDbCursorSql cursor = new CDbCursorSql())
				{
					cursor.SQLQuery("SELECT TOURPOS_KDNR, TOURPOS_NAME1, TOURPOS_TANK_ID FROM Tourstation WHERE TOURPOS_ID = ?", stop);
					Assert.Equal(kd, cursor.GetString("TOURPOS_KDNR"));
					Assert.Equal("Werk", cursor.GetString("TOURPOS_NAME1"));
					Assert.Equal("7", cursor.GetString("TOURPOS_TANK_ID"));
				}
				Assert.Equal(1, Records("102\t%\t" + kd + "\tQ\tWerk\t%"));
			}, ("GasRueckerfassen", "8,0", "0"));
		}

		/// <summary>
		/// Pallet balance: at the arrival, a stop whose pallet account is not balanced shows the
		/// account first; OK there goes on with the arrival, which marks the stop arrived and
		/// reports it (record 120).
		/// </summary>
		[Fact]
		public void OpenPalletAccountIsShownBeforeTheArrival()
		{
			var adapter = Session();
			WithIni(WkSessionData.Instance.INI_Ablauf, "LademittelLeergut", () =>
			{
				string stop = NewCurrentStop(out string tour);
				Execute("INSERT INTO Lademittelbewegungen (LMB_LM_ID, LMB_TOURPOS_ID, LMB_KONTO_AKTUELL) VALUES (4, ?, 5)", stop);
				var ziel = OpenStop(adapter, tour, stop);

				// The arrival's step after the device checks (its start asks the activity for the app version).
				Step(ziel, "OnAnkunftBestaetigen4");
				var page = Assert.IsType<CPalettenSaldo>(Current);
				Assert.Equal("5", Convert.ToString(CPalettenSaldo.GetPalettensaldoTable().Rows[0]["LMB_KONTO_AKTUELL"]));
				PressOk(page);

				Assert.Equal(1, QueryInt("TOURPOS_STATUS", "SELECT TOURPOS_STATUS FROM Tourstation WHERE TOURPOS_ID = ?", stop));
				Assert.Equal(1, Records("120\t%\t" + tour + "\t" + stop + "\t%"));
			}, ("PalettenSaldo", "1", "0"));
		}

		/// <summary>
		/// Arrival at the tour's destination depot while an earlier stop is still open: the
		/// hint is shown instead, and the depot is neither marked arrived nor reported (record 120).
		/// </summary>
		[Fact]
		public void ArrivalAtTheDepotWithAnOpenStopIsNotConfirmed()
		{
			var adapter = Session();
			NewCurrentStop(out string tour);
			string depot = tour + "/ -2";
			Execute("INSERT INTO Tourstation (TOURPOS_ID, TOURPOS_TOURID, TOURPOS_LFNR, TOURPOS_STATUS, TOURPOS_KDNR, TOURPOS_KD_ART, TOURPOS_NAME1) VALUES (?, ?, 3, 0, 'L1', 'L', 'Lager')", depot, tour);
			CBcSetup.Instance.m_strTourPosID = depot;
			var ziel = OpenStop(adapter, tour, depot);

			Press(ziel, "OnAnkunftBestaetigenBEGIN");

			Assert.Equal(0, QueryInt("TOURPOS_STATUS", "SELECT TOURPOS_STATUS FROM Tourstation WHERE TOURPOS_ID = ?", depot));
			Assert.Equal(0, Records("120\t%\t" + tour + "\t" + depot + "\t%"));
		}

		/// <summary>
		/// Signature for a document (returned goods): from the activity page, the name and the
		/// signature drawn on the new page are handed back to the caller, and the signed document
		/// is entered in the tour's feedback file for the office.
		/// </summary>
		[Fact]
		public void SignedDocumentIsHandedBackAndEntered()
		{
			var adapter = Session();
			string name = NewId("N");
			CAktionAuswahlBerg caller = null;
			FormsTestPlatform.OnUiThread(() => caller = CAktionAuswahlBerg.ShowDialog(adapter, Host(adapter)));

			Press(caller, "OnWarenRueckgabe");
			var page = Assert.IsType<CUnterschriftBerg>(Current);
			Type(page, "IDC_KUNDE_NAME", name);
			Sign(page);
			Press(page, "OnOkBerg");

			Assert.Equal(name, caller.m_strLetzterMitarbeiterName);
			Assert.StartsWith("000001020204", caller.m_strLetzteUnterschrift);
			string file = System.IO.Path.Combine(CFotoVerwaltung.GetFotoTempDir(), CUnterschriftBerg.GetNameRueckmeldeDateiBerg());
			Assert.Contains(";eWarenRueckgabe;" + name, System.IO.File.ReadAllText(file));
		}

		/// <summary>
		/// Return capture (gas, mode 8): at an arrived stop, the levels and the quantity entered on the new
		/// page are kept as the stop's return capture, and the stop is closed and reported
		/// (record 120).
		/// </summary>
		[Fact]
		public void CapturedReturnIsSavedAndClosesTheStop()
		{
			var adapter = Session();
			string stop = NewCurrentStop(out string tour);
			string tank = NewId("");
			Execute("UPDATE Tourstation SET TOURPOS_STATUS = 1, TOURPOS_KD_ART = 'Q', TOURPOS_TANK_ID = ? WHERE TOURPOS_ID = ?", tank, stop);
			Execute("INSERT INTO Tank (TK_ID, TK_TANKNR, TK_KDNR, TK_KDART, TK_NAME) VALUES (?, ?, 'K1', 'Q', 'Meier')", "K1/Q#" + tank, tank);
			var ziel = OpenStop(adapter, tour, stop);

			Step(ziel, "OnLiefermengeTankErfassen_Gas_8");
			var page = Assert.IsType<CRueckerfassung>(Current);
			Type(page, "IDC_FUELLSTAND_DAVOR", "20");
			Type(page, "IDC_MENGE", "150");
			Type(page, "IDC_FUELLSTAND_DANACH", "80");
			PressOk(page);

			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				cursor.SQLQuery("SELECT RUECK_LIEFERMENGE, RUECK_TANK_FUELLSTAND_DANACH, RUECK_EINHEIT_MENGE FROM Rueckerfassung WHERE RUECK_TOURPOS_ID = ?", stop);
				Assert.Equal(150, cursor.GetDouble("RUECK_LIEFERMENGE"));
				Assert.Equal(80, cursor.GetDouble("RUECK_TANK_FUELLSTAND_DANACH"));
				Assert.Equal("KG", cursor.GetString("RUECK_EINHEIT_MENGE"));
				cursor.SQLQuery("SELECT TOURPOS_STATUS FROM Tourstation WHERE TOURPOS_ID = ?", stop);
				Assert.Equal(TourposStatus.Beendet, cursor.GetInt("TOURPOS_STATUS"));
			}
			Assert.Equal(1, Records("120\t%\t" + tour + "\t" + stop + "\t%"));
		}

		/// <summary>
		/// Fuel delivery: the quantity delivered for an order of the stop, entered on the delivery
		/// tab and confirmed, is sent to the office with the order when the stop is closed
		/// (record 130).
		/// </summary>
		[Fact]
		public void DeliveredFuelQuantityIsReportedPerOrder()
		{
			var adapter = Session();
			string stop = NewStop(out string tour), ve = NewId("V");
			Execute("INSERT INTO Versandeinheit (VE_ID, VE_ID_TOURPOS_LADEN, VE_ID_TOURPOS_ENTLADEN, VE_ARTIKEL_NR, VE_ARTIKEL_NAME_1, VE_VOLUMEN, VE_BESTELL_NR) VALUES (?, '', ?, 'HEL', 'Heizoel', 3000, 'B1')", ve, stop);
			CBrennTreibstoffeLiefern.ListLiefernAuftraegeClear();
			CBrennTreibstoffeLiefern page = null;
			WkModalDlgResult result = null;
			FormsTestPlatform.OnUiThread(() => page = (CBrennTreibstoffeLiefern)CBrennTreibstoffeLiefern.ShowDialog(adapter, Host(adapter), "", false, stop)
				.DoModalNotBlocking((s, r) => result = r));

			Type(page, "IDC_EDIT_MENGE_IST_" + ve, "2850");
			PressOk(page);
			CBrennTreibstoffeLiefern.SendeSA130AnZentrale();

			Assert.Equal(WkModalDlgResult.OK, result.Status);
			Assert.False(CBrennTreibstoffeLiefern.Planversorgt(stop));
			Assert.Equal(1, Records("130\t%\t" + ve + "\t%\t2850\t%\tHEL\t%"));
			CBrennTreibstoffeLiefern.ListLiefernAuftraegeClear();
		}

		/// <summary>
		/// Announcing the arrival at the next stop: the delay, moved to the next five
		/// minutes with plus and confirmed, goes to the office for the stop (record 121).
		/// </summary>
		[Fact]
		public void AnnouncedArrivalIsReported()
		{
			var adapter = Session();
			string stop = NewCurrentStop(out string tour);
			var ziel = OpenStop(adapter, tour, stop);

			Step(ziel, "AnkunftAvisieren", 12);
			var page = Assert.IsType<CAnkunftBestaetigen>(Current);
			Press(page, "OnClickPlus");
			PressOk(page);

			Assert.Equal(1, Records("121\t%\t" + stop + "\t15\t%"));
		}

		/// <summary>
		/// Activity change: a standing vehicle is offered the activities for standing, and
		/// a tap on one hands it back to the dashboard.
		/// </summary>
		[Fact]
		public void TappedActivityIsHandedBack()
		{
			var adapter = Session();
			int id = 800000 + Environment.TickCount % 99999;
			Execute("INSERT INTO Aktion (AKTION_ID, AKTION_BEZ, AKTION_KENNZ_FAHRT, AKTION_KENNZ_KOMMENTAR) VALUES (?, 'Warten', 0, 0)", id);
			CAktionAuswahl page = null;
			WkModalDlgResult result = null;
			FormsTestPlatform.OnUiThread(() => page = (CAktionAuswahl)CAktionAuswahl.ShowDialog(adapter, Host(adapter), false).DoModalNotBlocking((s, r) => result = r));

			var chooser = (PriveVel.WkChooser)page.GetElement("AKTION_" + id);
			FormsTestPlatform.OnUiThread(() => chooser.ShortPressCommand.Execute(null));

			Assert.Equal(WkModalDlgResult.OK, result.Status);
			Assert.Equal(id, page.selected_AKTION_ID);
			Assert.False(page.istFahrendeTaetigkeit);
		}

		/// <summary>
		/// Receipts: a new receipt entered from the overview is stored for the current
		/// tour, listed again, and sent to the office with the tour (record 450).
		/// </summary>
		[Fact]
		public void NewReceiptIsStoredAndSent()
		{
			var adapter = Session();
			string tour = NewId("T");
			CBcSetup.Instance.m_strTourID = tour;
			CBelegeUebersicht overview = null;
			FormsTestPlatform.OnUiThread(() => overview = (CBelegeUebersicht)CBelegeUebersicht.ShowDialog(adapter, Host(adapter)).DoModalNotBlocking((s, r) => { }));

			Press(overview, "OnNeu");
			var page = Assert.IsType<CBeleg>(Current);
			Type(page, "IDC_BETRAG", "12.5");
			Type(page, "IDC_MENGE", "1");
			PressOk(page);

			Assert.IsType<CBelegeUebersicht>(Current);
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				cursor.SQLQuery("SELECT BELEG_BETRAG FROM Belege WHERE BELEG_TOUR_ID = ?", tour);
				Assert.Equal(12.5, cursor.GetDouble("BELEG_BETRAG"));
			}
			CBelegeUebersicht.SendeBelegeAnZentrale(tour);
			Assert.Equal(1, Records("450\t%\t" + tour + "\t%"));
		}

		/// <summary>
		/// Request by a value (type 4): the office offers two tours with their keys (record 51);
		/// the chosen one goes out by its tour number alone (record 100 mode 3).
		/// </summary>
		[Fact]
		public void ChosenOfferedTourIsRequestedByItsNumber()
		{
			var adapter = Session();
			WkSessionData.Instance.INI_Ablauf.Set("Fahreranmeldung", "TourenAnfordern", "4");
			FormsTestPlatform.OnUiThread(() => CTourUebernehmen.TourenAnfordernTyp_4(adapter, Host(adapter)));
			var request = Assert.IsType<CTourUebernehmen>(Current);
			Type(request, "IDC_EDIT_WERT_ANFORDERN", "55");
			PressOk(request);
			Assert.IsType<CHinweisDlg>(Current);

			string tour = NewId("T");
			PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten(51, "BC4711\t2\tT5504,21;" + tour + ",22\t", '\t');
			var offered = Assert.IsType<CDialogTourenUebersichtAnfordern>(Current);
			FormsTestPlatform.OnUiThread(() => offered.OnTourAnfordern(offered.GetElement(tour), EventArgs.Empty));
			Answer(0);

			Assert.Equal(1, Records("100\t%\t3\t" + tour + "\t0"));
		}

		/// <summary>
		/// A driver who passed the fit-for-duty test on the current tour is not asked again on
		/// it; on another tour the test is due again.
		/// </summary>
		[Fact]
		public void PassedFitForDutyTestIsNotAskedAgainOnTheTour()
		{
			var adapter = Session();
			WkSessionData.Instance.INI_Ablauf.Set("Fahreranmeldung", "FitForDutyTest", "1");
			string fahrer = NewId("F");
			Execute("INSERT INTO Fahrer (FA_NR, FA_NAME, FA_VORNAME) VALUES (?, 'Muster', 'Max')", fahrer);
			CBcSetup.Instance.m_strTourID = NewId("T");
			CBcSetup.Instance.m_strTourPosID = "";
			Assert.True(CFitForDutyDlg.ShowDialogAllowed(CBcSetup.Instance.m_strTourID, fahrer));

			CFitForDutyDlg test = null;
			FormsTestPlatform.OnUiThread(() => test = CFitForDutyDlg.ShowDialog(adapter, Host(adapter), CBcSetup.Instance.m_strTourID, fahrer));
			test.DoModalNotBlocking((s, r) => s.ReturnToParent(false));
			FormsTestPlatform.OnUiThread(() => test.OnOk(null, EventArgs.Empty));

			Assert.False(CFitForDutyDlg.ShowDialogAllowed(CBcSetup.Instance.m_strTourID, fahrer));
			CBcSetup.Instance.m_strTourID = NewId("T");
			Assert.True(CFitForDutyDlg.ShowDialogAllowed(CBcSetup.Instance.m_strTourID, fahrer));
		}

		/// <summary>
		/// A drive started from an activity that the fit-for-duty entry lists (the pause, 4)
		/// marks the test as due at the next customer's arrival.
		/// </summary>
		[Fact]
		public void DriveStartFromAListedActivityMarksTheFitForDutyTestDue()
		{
			Session();
			WkSessionData.Instance.INI_Ablauf.Set("Fahreranmeldung", "FitForDutyTest", "1,4,10,10,10,10,0");
			int activity = ThreadData.Instance.m_nCurActivity;
			bool locked = ThreadData.Instance.m_bActivityIsLocked;
			double km = ThreadData.Instance.m_dLaufendeKM;
			ThreadData.Instance.m_nCurActivity = 4;
			ThreadData.Instance.m_bActivityIsLocked = false;
			ThreadData.Instance.m_bKundenankunftFFD = false;
			CWkFahren.Instance.SetDrivingState(false);
			try
			{
				var fix = new SimulateLocation { Speed = 15 };
				CWkFahren.Instance.LocationListener(fix);     // a fast fix is taken from the second one on
				CWkFahren.Instance.LocationListener(fix);

				Assert.Equal(CWkFahren.FAHREN, ThreadData.Instance.m_nCurActivity);
				Assert.True(ThreadData.Instance.m_bKundenankunftFFD);
			}
			finally
			{
				CWkFahren.Instance.SetDrivingState(false);
				CWkFahren.Instance.LocationListener(new SimulateLocation());
				ThreadData.Instance.m_nCurActivity = activity;
				ThreadData.Instance.m_bActivityIsLocked = locked;
				ThreadData.Instance.m_bKundenankunftFFD = false;
				ThreadData.Instance.m_dLaufendeKM = km;
			}
		}

		/// <summary>A stop without a tank passes the tank's date check, as it passes the optimisation groups.</summary>
		[Fact]
		public void StopWithoutTankPassesTheTankDateCheck()
		{
			Session();
			Assert.True(TourenUtils.CheckTankDatum(""));
		}
	}
}
