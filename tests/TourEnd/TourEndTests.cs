using System;
using BusinessLogik;
using Interfaces;
using JalreRio;
using Tests.BusinessLogik;
using UITests;
using Xunit;
using static UITests.Screens;

namespace TourEndTests
{
	/// <summary>
	/// Finishing and handing in a tour: from the dashboard (PrabordDlg) through the
	/// project's own chain of steps to the closed tour and its record for the office.
	/// </summary>
	[Collection("Forms UI")]
	public class TourEndTests : IClassFixture<PrabordDBFixture>, IDisposable
	{
		readonly string m_strTourVorher = CBcSetup.Instance.m_strTourID, m_strTourPosVorher = CBcSetup.Instance.m_strTourPosID;
		readonly int m_iTourStatusVorher = CBcSetup.Instance.m_iTourStatus;
		readonly PrabordDlg m_DashboardVorher = WkSessionData.Instance.m_PrabordDlg;
		readonly WkEnvironment m_EnvironmentVorher = WkEnvironment.Instance;

		readonly MobileMain m_MobileMainVorher = MobileMain.GetInstance();

		public TourEndTests()
		{
			// The app's module, as the phone's start creates it (the dashboard calls back to it).
			if (m_MobileMainVorher == null)
				new MobileMain();
			KeepReadings();
			PhoneEnvironment.Install(m_EnvironmentVorher);
		}

		const string GasSection = "Gas-/Gefahr- u. Kühltransport";

		/// <summary>The gas mode of the flows (first value of GasRueckerfassen); the test's end sets it back to 0.</summary>
		static void GasMode(string mode) => WkSessionData.Instance.INI_Ablauf.Set(GasSection, "GasRueckerfassen", mode + ",0");

		public void Dispose()
		{
			CloseDashboard(m_DashboardVorher, m_MobileMainVorher);
			WkSessionData.Instance.INI_Ablauf?.Set(GasSection, "GasRueckerfassen", "0");
			CloseHost();
			CBcSetup.Instance.m_strTourID = m_strTourVorher;
			CBcSetup.Instance.m_strTourPosID = m_strTourPosVorher;
			CBcSetup.Instance.m_iTourStatus = m_iTourStatusVorher;
			PhoneEnvironment.Restore(m_EnvironmentVorher);
		}

		/// <summary>A new tour begun, its one stop in the given state, made the driver's current tour.</summary>
		static string NewTour(int stopStatus)
		{
			string tour = NewId("T");
			Execute("INSERT INTO Tourkopf (TOUR_ID, TOUR_BEZEICHNUNG, TOUR_STATUS, TOUR_AKTIV) VALUES (?, 'Nord', 1, 1)", tour);
			Execute("INSERT INTO Tourstation (TOURPOS_ID, TOURPOS_TOURID, TOURPOS_LFNR, TOURPOS_STATUS, TOURPOS_KDNR, TOURPOS_NAME1, TOURPOS_ORT) VALUES (?, ?, 1, ?, 'K1', 'Meier', 'Ort')", tour + "-1", tour, stopStatus);
			CBcSetup.Instance.m_strTourID = tour;
			CBcSetup.Instance.m_strTourPosID = tour + "-1";
			return tour;
		}

		static int TourStatus(string tour) =>
			QueryInt("TOUR_STATUS", "SELECT TOUR_STATUS FROM Tourkopf WHERE TOUR_ID = ?", tour);

		/// <summary>
		/// Finish: with every stop done, the dashboard's destination button closes the tour
		/// (status 5), sends its closing record to the office (record 110, with that status) and
		/// shows the dashboard again.
		/// </summary>
		[Fact]
		public void DoneTourIsClosedAndReported()
		{
			var adapter = Session();
			string tour = NewTour(5);
			var dashboard = Dashboard(adapter);
			Assert.Equal((int)TourenUtils.eTourStatus.TourAbgeben, CBcSetup.Instance.m_iTourStatus);

			Press(dashboard, "ZielAdresseEventHandler");

			Assert.Equal(BusinessLogik.TourStatus.eBEENDET, TourStatus(tour));
			Assert.Equal(1, Records("110\t%\t" + tour + "\t0\t0\t0\t\t5\t0\t"));
			Assert.IsType<PrabordDlg>(Current);
		}

		/// <summary>
		/// The finished tour is released: the dashboard no longer holds it, and the next accepted
		/// tour, chosen from the tour list, offers its activation and becomes the current tour.
		/// </summary>
		[Fact]
		public void FinishedTourIsReleasedAndTheNextTourActivated()
		{
			var adapter = Session();
			string next = NewTour(5);
			Execute("UPDATE Tourkopf SET TOUR_STATUS = 0, TOUR_KZ_REIHENFOLGE = 0, TOUR_KZ_EINGABE_KM_STAND = 0 WHERE TOUR_ID = ?", next);
			string tour = NewTour(5);
			var dashboard = Dashboard(adapter);

			Press(dashboard, "ZielAdresseEventHandler");
			Assert.Equal("", CBcSetup.Instance.m_strTourID);
			var tours = TourList(adapter, dashboard);
			FormsTestPlatform.OnUiThread(() => tours.OnClickListItemHTML(tours.GetElement("IDC_TOUREN"), new WkStringArrEventArgs(next)));
			var actions = Assert.IsType<CDialogTourenUebersichtActions>(Current);
			Assert.Contains(LNG.DE(CWKLNG.WKT_Tour_aktivieren), Texts(actions));
			Press(actions, "OnTourAktivieren");

			Assert.Equal(next, CBcSetup.Instance.m_strTourID);
		}

		/// <summary>
		/// Unloader at the warehouse (firm LANRIRIO): confirming the stop info of the tour started
		/// for unloading closes the tour for the unloader and reports it to the office (record 110
		/// with status 9), also with no load-carrier movements booked.
		/// </summary>
		[Fact]
		public void UnloaderConfirmingTheStopInfoClosesTheTour()
		{
			var adapter = Session();
			string tour = NewTour(0);
			Execute("DELETE FROM Lademittelbewegungen");
			int rolle = CBcSetup.Instance.m_iRolle;
			CBcSetup.Instance.m_iRolle = (int)RollenTyp.RT_ENTLADER;
			try
			{
				WithIni(WkSessionData.Instance.INI_Ablauf, "Allgemein", () =>
				{
					var dashboard = Dashboard(adapter);
					FormsTestPlatform.OnUiThread(() => dashboard.VorladerEntlader_START(adapter, dashboard, tour));
					PressOk(Assert.IsType<CTourPosInfo>(Current));

					Assert.Equal(1, Records("110\t%\t" + tour + "\t0\t0\t0\t\t" + BusinessLogik.TourStatus.eENTLADER_ENDE + "\t0\t%"));
				}, ("Firma", "LANRIRIO", "VALRALIX"));
			}
			finally
			{
				CBcSetup.Instance.m_iRolle = rolle;
			}
		}

		/// <summary>
		/// Hand in (gas mode 10): the dashboard's hand-in item, once confirmed, passes the receipts
		/// and asks for the odometer; the tour is closed and its record to the office carries the
		/// reading entered and the handed-in status (12) it was written under.
		/// </summary>
		[Fact]
		public void HandedInTourIsClosedWithTheEnteredReading()
		{
			var adapter = Session();
			GasMode("10");
			string tour = NewTour(0);
			var dashboard = Dashboard(adapter);

			Press(dashboard, "OnTourAbgeben");
			Answer(0);
			PressOk(Assert.IsType<CBelegeUebersicht>(Current));
			var km = Assert.IsType<CKilometerBearb>(Current);
			string reading = ((int)TourenUtils.GetKmManuell() + 100).ToString();
			Type(km, "IDC_KILOMETER", reading);
			Type(km, "IDC_KILOMETER_BESTAETIGT", reading);
			PressOk(km);

			Assert.Equal(BusinessLogik.TourStatus.eBEENDET, TourStatus(tour));
			Assert.Equal(1, Records("110\t%\t" + tour + "\t%\t" + reading + "\t0\t\t12\t0\t"));
		}

		/// <summary>
		/// Tour report (gas mode 9): finishing shows the report with the tank at the start, the
		/// amount loaded, the amount delivered and the tank left (800 + 500 - 150 = 1150); OK,
		/// without printing, closes the tour with that level in its record to the office.
		/// </summary>
		[Fact]
		public void TourReportShowsTheTankBalanceWhichGoesToTheOffice()
		{
			var adapter = Session();
			GasMode("9");
			string tour = NewTour(5);
			Execute("UPDATE Tourstation SET TOURPOS_KD_ART = 'K' WHERE TOURPOS_TOURID = ?", tour);
			CTourBewegungsDaten.Instance.SetTankFuellstandTourStart(tour, 800);
			Execute("INSERT INTO TourPosBewegungsDaten (TOURPOSBEWEG_TOURID, TOURPOSBEWEG_TOURPOSID, TOURPOSBEWEG_LADEMENGE_QUELLE) VALUES (?, ?, 500)", tour, tour + "-1");
			Execute("INSERT INTO Rueckerfassung (RUECK_TOURPOS_ID, RUECK_TOURID, RUECK_LIEFERMENGE) VALUES (?, ?, 150)", tour + "-1", tour);
			var dashboard = Dashboard(adapter);

			Press(dashboard, "ZielAdresseEventHandler");
			var report = Assert.IsType<CTourBerichtDrucken>(Current);
			Assert.Equal(new[] { "800", "500", "150", "1150" }, Texts(report).GetRange(Texts(report).Count - 4, 4));
			PressOk(report);
			Answer(1);

			Assert.Equal(BusinessLogik.TourStatus.eBEENDET, TourStatus(tour));
			Assert.Equal(1, Records("110\t%\t" + tour + "\t1150\t0\t0\t%\t5\t0\t"));
		}

		/// <summary>
		/// Tank level at the tour's end: the vehicle weighed as empty on the weight page (tractor
		/// and trailer empty) hands on no load, so the level kept for the tour is 0.
		/// </summary>
		[Fact]
		public void EmptyVehicleAtTheTourEndHandsOnNoLoad()
		{
			var adapter = Session();
			string tour = NewTour(5);
			Execute("UPDATE Tourkopf SET TOUR_FAZ_LEERGEWICHT = 8000, TOUR_TRAILER_LEERGEWICHT = 6000 WHERE TOUR_ID = ?", tour);
			CAuswahlKmBearbChecklist ende = null;
			FormsTestPlatform.OnUiThread(() => ende = (CAuswahlKmBearbChecklist)CAuswahlKmBearbChecklist.ShowDialog(adapter, Host(adapter)).DoModalNotBlocking((s, r) => { }));

			Press(ende, "OnEingabeGewichtFahrzeug");
			var gewicht = Assert.IsType<CKilometerBearb_2>(Current);
			FormsTestPlatform.OnUiThread(() => ((IWkHasChecked)gewicht.GetElement("CB_FAHRZEUG_LEER")).Checked = true);
			Press(gewicht, "OnClickFahrzeugLeer");
			PressOk(gewicht);

			Assert.Equal(0, Assert.IsType<CAuswahlKmBearbChecklist>(Current).m_lTankfuellstand);
			FormsTestPlatform.OnUiThread(() => Current.Dispose());
		}
	}

	/// <summary>
	/// The phone's environment as the app's own code sees it (an Android BusinessImplEnvironment,
	/// which the clean-up at the tour's end needs), over the test host's folder and logger.
	/// </summary>
	sealed class PhoneEnvironment : BusinessImplEnvironment
	{
		readonly WkEnvironment m_Host;

		PhoneEnvironment(WkEnvironment host)
		{
			m_Host = host;
			OS = OS_ANDROID;
			Logger = host.Logger;
			Density = host.Density;
		}

		public static void Install(WkEnvironment host) => Instance = new PhoneEnvironment(host);
		public static void Restore(WkEnvironment host) => Instance = host;

		public override int GetScreenType() => m_Host.GetScreenType();
		public override bool GetMemInfo(out long freeSize, out long totalSize, out long usedSize, out long maxMemory) => m_Host.GetMemInfo(out freeSize, out totalSize, out usedSize, out maxMemory);
		public override void SetControlScalingInPercent(int percent) { }
		public override int PreferredIconSize => m_Host.PreferredIconSize;
		public override int PreferredIconSizeWebView => m_Host.PreferredIconSizeWebView;
		public override int PreferredIconSizeSmall => m_Host.PreferredIconSizeSmall;
		public override int PreferredIconSizeMedium => m_Host.PreferredIconSizeMedium;
		public override int PreferredIconSizeLarge => m_Host.PreferredIconSizeLarge;
		public override int PreferredIconSizeHuge => m_Host.PreferredIconSizeHuge;
		public override int PreferredIconCtrlSize => m_Host.PreferredIconCtrlSize;
		public override int PreferredTextSizeSmall => m_Host.PreferredTextSizeSmall;
		public override int PreferredTextSize => m_Host.PreferredTextSize;
		public override int PreferredTextSizeWebView => m_Host.PreferredTextSizeWebView;
		public override int PreferredTextSizeLarge => m_Host.PreferredTextSizeLarge;
		public override int PreferredTextSizeHuge => m_Host.PreferredTextSizeHuge;
		public override int PreferredDashButtonSize => m_Host.PreferredDashButtonSize;
		public override string GetAppHomeFiles() => m_Host.GetAppHomeFiles();
		public override string GetApplicationDir() => m_Host.GetApplicationDir();
		public override string GetUpdateDir() => m_Host.GetUpdateDir();
		public override string GetLogDir() => m_Host.GetLogDir();
		public override string GetLogDirPattern() => m_Host.GetLogDirPattern();
		public override string GetDrawableDir() => m_Host.GetDrawableDir();
		public override string GetHome() => m_Host.GetHome();
		public override string GetExtSDDir() => m_Host.GetExtSDDir();
		public override string GetRemovableSDDir() => m_Host.GetRemovableSDDir();
		public override string GetUSB() => m_Host.GetUSB();
		public override string GetExtSDAppDir() => m_Host.GetExtSDAppDir();
		public override string GetResidentWritableAppHome() => m_Host.GetResidentWritableAppHome();
		public override string GetResidentWritableValralixHome() => m_Host.GetResidentWritableValralixHome();
		public override string GetRootDirectory() => m_Host.GetRootDirectory();
		public override string GetDataDirectory() => m_Host.GetDataDirectory();
		public override string GetDirectoryDownloads() => m_Host.GetDirectoryDownloads();
		public override string GetDirectoryScreenshots() => m_Host.GetDirectoryScreenshots();
		public override string GetDirectoryPictures() => m_Host.GetDirectoryPictures();
		public override string GetResourcesRootUri() => m_Host.GetResourcesRootUri();
		public override string GetDatabaseDirectory() => m_Host.GetDatabaseDirectory();
		public override string GetUpdatePackageExtension() => m_Host.GetUpdatePackageExtension();
		public override string GetExtApkPath() => m_Host.GetExtApkPath();
		public override string GetDirectoryInternal() => m_Host.GetDirectoryInternal();
		public override string GetArg(string key) => m_Host.GetArg(key);
		public override void ClearArgs() { }
		public override void RestartApp(string key) { }
		protected override string GetEnvVar(string varname) => null;
		public override bool OrientationPortrait() => m_Host.OrientationPortrait();
	}
}
