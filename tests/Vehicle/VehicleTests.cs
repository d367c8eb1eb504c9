using System;
using BusinessLogik;
using Interfaces;
using JalreRio;
using Tests.BusinessLogik;
using UITests;
using Xunit;
using static UITests.Screens;

namespace VehicleTests
{
	/// <summary>
	/// The vehicle change, resource actions and parking, each opened from the screen that
	/// offers it, filled, confirmed, and checked in the record for the office.
	/// </summary>
	[Collection("Forms UI")]
	public class VehicleTests : IClassFixture<PrabordDBFixture>, IDisposable
	{
		readonly CBcSetup m_Setup = CBcSetup.Instance;
		readonly string m_strTour = CBcSetup.Instance.m_strTourID, m_strTourPos = CBcSetup.Instance.m_strTourPosID,
			m_strFahrzeug = CBcSetup.Instance.m_strFahrzeug, m_strTrailer = CBcSetup.Instance.m_strTrailer,
			m_strWABFahrzeug = CBcSetup.Instance.m_strWABFahrzeug, m_strWABTrailer = CBcSetup.Instance.m_strWABTrailer;
		readonly int m_iTourStatus = CBcSetup.Instance.m_iTourStatus, m_iRolle = CBcSetup.Instance.m_iRolle;
		readonly double m_dKmManuell = CBcSetup.Instance.m_LaufendeKmManuell;

		public VehicleTests() => KeepReadings();

		public void Dispose()
		{
			CloseHost();
			m_Setup.m_strTourID = m_strTour;
			m_Setup.m_strTourPosID = m_strTourPos;
			m_Setup.m_strFahrzeug = m_strFahrzeug;
			m_Setup.m_strTrailer = m_strTrailer;
			m_Setup.m_strWABFahrzeug = m_strWABFahrzeug;
			m_Setup.m_strWABTrailer = m_strWABTrailer;
			m_Setup.m_iTourStatus = m_iTourStatus;
			m_Setup.m_iRolle = m_iRolle;
			m_Setup.m_LaufendeKmManuell = m_dKmManuell;
		}

		static void TypeOdometer(CKilometerBearb page, string km)
		{
			Type(page, "IDC_KILOMETER", km);
			Type(page, "IDC_KILOMETER_BESTAETIGT", km);
			PressOk(page);
		}

		CExtras OpenExtras(IWkGrafik adapter)
		{
			CExtras extras = null;
			FormsTestPlatform.OnUiThread(() => extras = CExtras.ShowDialog(adapter, Host(adapter)));
			return extras;
		}

		/// <summary>
		/// Parking opened from the extras and its vehicle list opened, with a new truck in the
		/// vehicles table.
		/// </summary>
		CFahrzeugUmbuchen OpenTruckListForParking(IWkGrafik adapter, out string fz)
		{
			fz = NewId("Z");
			Execute("INSERT INTO Fahrzeug (FAHRZEUG_ID, FAHRZEUG_KENNZEICHEN) VALUES (?, ?)", fz, "K-" + fz);
			Press(OpenExtras(adapter), "OnStellplatz");
			var page = Assert.IsType<CFahrzeugUmbuchen>(Current);
			Press(page, "OnFahrzeug");
			return page;
		}

		/// <summary>
		/// Vehicle change from the actions of the running tour: the reading entered goes to the
		/// office with the trailer left behind (record 190), and the trailer is uncoupled.
		/// </summary>
		[Fact]
		public void VehicleChangeReportsTheLeftTrailerWithTheReading()
		{
			var adapter = Session();
			string tour = NewId("T"), trailer = NewId("H");
			Execute("INSERT INTO Tourkopf (TOUR_ID, TOUR_BEZEICHNUNG, TOUR_STATUS, TOUR_AKTIV) VALUES (?, 'Nord', 2, 1)", tour);
			m_Setup.m_strTourID = tour;
			m_Setup.m_iTourStatus = 2;
			m_Setup.m_iRolle = 0;
			m_Setup.m_strTrailer = trailer;
			CDialogTourenUebersicht tours = null;
			FormsTestPlatform.OnUiThread(() => tours = (CDialogTourenUebersicht)CDialogTourenUebersicht.ShowDialog(adapter, Host(adapter)).DoModalNotBlocking((s, r) => { }));
			FormsTestPlatform.OnUiThread(() => tours.OnClickListItemHTML(tours.GetElement("IDC_TOUREN"), new WkStringArrEventArgs(tour)));

			Press(Assert.IsType<CDialogTourenUebersichtActions>(Current), "OnFahrzeugWechsel");
			TypeOdometer(Assert.IsType<CKilometerBearb>(Current), "1250");

			Assert.Equal(1, Records("190\t%\t" + trailer + "\t1250\t\t0"));
			Assert.Equal("", m_Setup.m_strTrailer);
			FormsTestPlatform.OnUiThread(() => tours.Dispose());
		}

		/// <summary>
		/// Odometer at the trailer change: a higher reading before the change, confirmed without
		/// the reading after it, and then lowered again to one still above the stored reading, is
		/// taken with the reading after the change.
		/// </summary>
		[Fact]
		public void VehicleChangeTakesACorrectedReadingBeforeTheChange()
		{
			var adapter = Session();
			double km = TourenUtils.GetKmManuell();
			CKilometerWechsel page = null;
			WkModalDlgResult result = null;
			FormsTestPlatform.OnUiThread(() =>
				page = (CKilometerWechsel)CKilometerWechsel.ShowDialog(adapter, Host(adapter), "H1", "H2").DoModalNotBlocking((s, r) => result = r));

			Type(page, "IDC_EDIT_KILOMETER_VOR_WECHSEL", (km + 500).ToString());
			PressOk(page);
			Answer(0);
			Type(page, "IDC_EDIT_KILOMETER_VOR_WECHSEL", (km + 200).ToString());
			Type(page, "IDC_EDIT_KILOMETER_NACH_WECHSEL", "300");
			PressOk(page);

			Assert.Equal(WkModalDlgResult.OK, result?.Status);
			Assert.Equal(km + 200, page.m_dKilometerVorWechsel);
			Assert.Equal(300, page.m_dKilometerNachWechsel);
		}

		/// <summary>
		/// Unplanned resource change from the extras during a stop: the truck picked up, chosen
		/// from the vehicle list, goes to the office as loaded for the stop (record 129), with the
		/// odometer reading where the setting asks for one, and becomes the current truck.
		/// </summary>
		[Theory]
		[InlineData(false, "0")]
		[InlineData(true, "1250")]
		public void UnplannedTruckPickupIsReported(bool kmAsked, string km)
		{
			var adapter = Session();
			string fz = NewId("Z");
			Execute("INSERT INTO Fahrzeug (FAHRZEUG_ID, FAHRZEUG_KENNZEICHEN, FAHRZEUG_GESTELL_FAHRZEUG) VALUES (?, ?, '0')", fz, "K-" + fz);
			m_Setup.m_strTourID = NewId("T");
			m_Setup.m_strTourPosID = m_Setup.m_strTourID + "-1";
			m_Setup.m_strFahrzeug = m_Setup.m_strTrailer = m_Setup.m_strWABFahrzeug = m_Setup.m_strWABTrailer = "";
			m_Setup.m_LaufendeKmManuell = 1000;
			WithIni(WkSessionData.Instance.INI_Ablauf, "RessourcenVerwaltung", () =>
			{
				var extras = OpenExtras(adapter);

				Press(extras, "OnRessourcenwechsel");
				Press(Assert.IsType<CRessourcenAktion>(Current), "OnUngeplanteAktionen");
				var page = Assert.IsType<CRessourcenAktion>(Current);
				FormsTestPlatform.OnUiThread(() => ((PriveVel.WkChooser)page.GetElement("IDC_TRUCK")).ShortPressCommand.Execute(null));
				Answer(0);
				Type(Assert.IsType<CTrailerAuswahl>(Current), "IDC_KENNZEICHEN", fz);
				PressOk(Assert.IsType<CRessourcenAktion>(Current));
				if (kmAsked)
					TypeOdometer(Assert.IsType<CKilometerBearb>(Current), km);

				Assert.Equal(1, Records("129\t%\t" + m_Setup.m_strTourID + "\t" + m_Setup.m_strTourPosID + "\t" + fz + "\t0\tK-" + fz + "\t\t1\t0\t%\t" + km));
				Assert.Equal(fz, m_Setup.m_strFahrzeug);
				Assert.IsType<CExtras>(Current);
			}, ("RessourcenWechselEingabeKM", kmAsked ? "1" : "0", "0"));
		}

		/// <summary>
		/// Planned resources of a stop: a planned swap body that is not in the swap body table is
		/// taken as foreign (its scan icon opens the capture of a foreign resource), while the
		/// planned own trailer is still chosen from the trailer list.
		/// </summary>
		[Fact]
		public void UnknownPlannedSwapBodyIsForeignAndTheOwnTrailerStaysOwn()
		{
			var adapter = Session();
			string trailer = NewId("H"), wab = NewId("W");
			Execute("INSERT INTO Trailer (TRAILER_ID, TRAILER_KENNZEICHEN) VALUES (?, ?)", trailer, "K-" + trailer);
			m_Setup.m_strTourID = NewId("T");
			m_Setup.m_strTourPosID = m_Setup.m_strTourID + "-1";
			m_Setup.m_strFahrzeug = m_Setup.m_strTrailer = m_Setup.m_strWABFahrzeug = m_Setup.m_strWABTrailer = "";
			m_Setup.m_bDoneAktionTrailer = m_Setup.m_bDoneAktionWABFahrzeug = false;
			var soll = new TourRessourcenHandler();
			soll.SetRessource(1, trailer, "");
			soll.SetRessource(2, wab, "");
			CRessourcenAktion page = null;
			FormsTestPlatform.OnUiThread(() => page = (CRessourcenAktion)CRessourcenAktion.ShowDialog(adapter, Host(adapter), false, m_Setup.m_strTourID, m_Setup.m_strTourPosID, soll).DoModalNotBlocking((s, r) => { }));

			Press(page, "OnAuswahlTrailer", page.GetElement("IDC_TRAILER"));
			Press(Assert.IsType<CTrailerAuswahl>(Current), "OnCancel");
			page = Assert.IsType<CRessourcenAktion>(Current);
			Press(page, "OnScan", page.GetElement("IDC_WABTRUCK_SCAN_ICO"));

			Press(Assert.IsType<CRessourceErfassen>(Current), "OnCancel");
			FormsTestPlatform.OnUiThread(() => Current.Dispose());
		}

		/// <summary>
		/// Unplanned resource change from the extras, with a swap body on the rack trailer: the
		/// trailer dropped and a single trailer picked up drops the swap body too, which goes to
		/// the office (record 129) and leaves the setup.
		/// </summary>
		[Fact]
		public void SingleTrailerPickedDropsTheLoadedSwapBody()
		{
			var adapter = Session();
			string fz = NewId("Z"), rack = NewId("H"), single = NewId("H"), wab = NewId("W");
			Execute("INSERT INTO Fahrzeug (FAHRZEUG_ID, FAHRZEUG_KENNZEICHEN, FAHRZEUG_GESTELL_FAHRZEUG) VALUES (?, ?, '0')", fz, "K-" + fz);
			Execute("INSERT INTO Trailer (TRAILER_ID, TRAILER_KENNZEICHEN, TRAILER_GESTELL_FAHRZEUG) VALUES (?, ?, '1'), (?, ?, '0')", rack, "K-" + rack, single, "K-" + single);
			Execute("INSERT INTO Wechselbruecke (WAB_ID, WAB_BEZEICHNUNG, WAB_EIGEN_FREMD) VALUES (?, ?, '0')", wab, "B-" + wab);
			m_Setup.m_strTourID = NewId("T");
			m_Setup.m_strTourPosID = m_Setup.m_strTourID + "-1";
			m_Setup.m_strFahrzeug = fz;
			m_Setup.m_strTrailer = rack;
			m_Setup.m_strWABFahrzeug = "";
			m_Setup.m_strWABTrailer = wab;
			Press(OpenExtras(adapter), "OnRessourcenwechsel");
			Press(Assert.IsType<CRessourcenAktion>(Current), "OnUngeplanteAktionen");
			var page = Assert.IsType<CRessourcenAktion>(Current);
			FormsTestPlatform.OnUiThread(() => ((PriveVel.WkChooser)page.GetElement("IDC_TRAILER")).ShortPressCommand.Execute(null));
			Answer(0);
			Answer(0);                                  // no parking space for the trailer at the stop
			page = Assert.IsType<CRessourcenAktion>(Current);
			FormsTestPlatform.OnUiThread(() => ((PriveVel.WkChooser)page.GetElement("IDC_TRAILER")).ShortPressCommand.Execute(null));
			Answer(0);
			Type(Assert.IsType<CTrailerAuswahl>(Current), "IDC_KENNZEICHEN", single);
			PressOk(Assert.IsType<CRessourcenAktion>(Current));

			Assert.Equal(1, Records("129\t%\t" + m_Setup.m_strTourID + "\t" + m_Setup.m_strTourPosID + "\t" + wab + "\t5\t%"));
			Assert.Equal(single, m_Setup.m_strTrailer);
			Assert.Equal("", m_Setup.m_strWABTrailer);
		}

		/// <summary>
		/// Load carriers captured afterwards at the start depot once the tour has moved on: the
		/// trailer picked up on the depot's resources tab is kept in the depot's resource history,
		/// and the history of the stop the tour is at stays.
		/// </summary>
		[Fact]
		public void DepotResourcesCapturedAfterwardsKeepTheCurrentStopsHistory()
		{
			var adapter = Session();
			string tour = NewId("T"), depot = tour + " -1", stop = tour + "-K", fz = NewId("Z"), trailer = NewId("H");
			Execute("INSERT INTO Fahrzeug (FAHRZEUG_ID, FAHRZEUG_KENNZEICHEN, FAHRZEUG_GESTELL_FAHRZEUG) VALUES (?, ?, '0')", fz, "K-" + fz);
			Execute("INSERT INTO Trailer (TRAILER_ID, TRAILER_KENNZEICHEN, TRAILER_GESTELL_FAHRZEUG) VALUES (?, ?, '0')", trailer, "K-" + trailer);
			Execute("INSERT INTO Tourkopf (TOUR_ID, TOUR_BEZEICHNUNG, TOUR_STATUS, TOUR_AKTIV) VALUES (?, 'Nord', 2, 1)", tour);
			Execute("INSERT INTO Tourstation (TOURPOS_ID, TOURPOS_TOURID, TOURPOS_LFNR, TOURPOS_STATUS, TOURPOS_NAME1) VALUES (?, ?, 1, 5, 'Lager'), (?, ?, 2, 0, 'Meier')", depot, tour, stop, tour);
			Execute("INSERT INTO TourRessourcen (TOUR_RESSOURCE_TOUR_ID, TOUR_RESSOURCE_NR, TOUR_RESSOURCE_TYP, TOUR_RESSOURCE_TOURPOSID_AUF, TOUR_RESSOURCE_TOURPOSID_AB) VALUES (?, ?, 1, ?, '')", tour, trailer, depot);
			Execute("INSERT INTO TourRessourcenHist (TOUR_RESSOURCEHIST_TOUR_ID, TOUR_RESSOURCEHIST_TOURPOSID, TOUR_RESSOURCEHIST_NR, TOUR_RESSOURCEHIST_TYP, TOUR_RESSOURCEHIST_VORGABE) VALUES (?, ?, ?, 0, 1)", tour, stop, fz);
			m_Setup.m_strTourID = tour;
			m_Setup.m_strTourPosID = stop;
			m_Setup.m_strFahrzeug = fz;
			m_Setup.m_strTrailer = m_Setup.m_strWABFahrzeug = m_Setup.m_strWABTrailer = "";
			m_Setup.m_bDoneAktionTrailer = false;
			WithIni(WkSessionData.Instance.INI_Ablauf, "LademittelLeergut", () => WithIni(WkSessionData.Instance.INI_Ablauf, "RessourcenVerwaltung", () =>
			{
				CAktionenZiel ziel = null;
				FormsTestPlatform.OnUiThread(() => ziel = CAktionenZiel.ShowDialog(adapter, Host(adapter), tour, depot, false, 3));
				Press(ziel, "OnLademittelNacherfassen");
				var aufgaben = (CAufgaben)Current.m_Parent;
				var tab = Tab<CRessourcenAktionTAB>(aufgaben);
				FormsTestPlatform.OnUiThread(() => aufgaben.Tabholder.Select(tab));
				FormsTestPlatform.OnUiThread(() => ((PriveVel.WkChooser)tab.GetElement("IDC_TRAILER")).ShortPressCommand.Execute(null));
				PressOk(Assert.IsType<CTrailerAuswahl>(Current));      // the planned trailer, as the list offers it
				FormsTestPlatform.OnUiThread(() => typeof(CRessourcenAktion).GetMethod("OnOk", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(aufgaben.Tabholder.GetAktuelleTabPage(), new object[] { null, EventArgs.Empty }));

				Assert.Equal(1, QueryInt("ANZ", "SELECT COUNT(*) AS ANZ FROM TourRessourcenHist WHERE TOUR_RESSOURCEHIST_TOURPOSID = ? AND TOUR_RESSOURCEHIST_NR = ?", depot, trailer));
				Assert.Equal(1, QueryInt("ANZ", "SELECT COUNT(*) AS ANZ FROM TourRessourcenHist WHERE TOUR_RESSOURCEHIST_TOURPOSID = ? AND TOUR_RESSOURCEHIST_NR = ?", stop, fz));
			}, ("RessourcenWechsel", "1", "0")), ("LademittelNacherfassung", "1", "0"));
		}

		/// <summary>
		/// Parking from the extras: the truck, the site and the parking space chosen in their lists
		/// go to the office as a rebooking of the truck to that space (record 129).
		/// </summary>
		[Fact]
		public void TruckRebookedToAParkingSpaceIsReported()
		{
			var adapter = Session();
			string fz = NewId("Z"), site = NewId("S"), space = NewId("P");
			Execute("INSERT INTO Fahrzeug (FAHRZEUG_ID, FAHRZEUG_KENNZEICHEN) VALUES (?, ?)", fz, "K-" + fz);
			Execute("INSERT INTO Stellplatz (STP_ID, STP_STANDORT_NR, STP_STANDORT_TYP, STP_STANDORT_BEZ) VALUES (?, ?, 'D', 'Depot')", space, site);
			var extras = OpenExtras(adapter);

			Press(extras, "OnStellplatz");
			var page = Assert.IsType<CFahrzeugUmbuchen>(Current);
			Press(page, "OnFahrzeug");
			Type(Assert.IsType<CTrailerAuswahl>(Current), "IDC_KENNZEICHEN", fz);
			Press(page, "OnStandort");
			TapRow(Assert.IsType<CStandortAuswahl>(Current), "IDC_STANDORTE", site + "\tD");
			Press(page, "OnStellplatz");
			TapRow(Assert.IsType<CStellplatzAuswahl>(Current), "IDC_STELLPLAETZE", space);
			PressOk(page);

			Assert.Equal(1, Records("129\t%\t\t\t" + fz + "\t0\t\t\t2\t0\t\t\t\t1\t" + space + "\t0"));
			Assert.IsType<CExtras>(Current);
		}

		/// <summary>
		/// Parking, the truck scanned into the vehicle list: the scanned truck is the one taken.
		/// </summary>
		[Fact]
		public void ScannedTruckIsTakenForParking()
		{
			var page = OpenTruckListForParking(Session(), out string fz);

			Type(Assert.IsType<CTrailerAuswahl>(Current), "IDC_KENNZEICHEN", global::CWKLNG.BEE + fz + global::CWKLNG.BEB);

			Assert.Same(page, Current);
			Assert.Equal("K-" + fz + " (" + fz + ")", ((IWkHasText)page.GetElement("IDC_FZ_ID")).Text);
		}

		/// <summary>
		/// Parking, the trailer list opened after the truck was chosen: OK without a pick takes no
		/// trailer (the truck chosen before is no trailer), so the list stays.
		/// </summary>
		[Fact]
		public void TrailerListTakesNoTruckAsTrailer()
		{
			var page = OpenTruckListForParking(Session(), out string fz);
			Type(Assert.IsType<CTrailerAuswahl>(Current), "IDC_KENNZEICHEN", fz);

			Press(page, "OnTrailer");
			var list = Assert.IsType<CTrailerAuswahl>(Current);
			PressOk(list);

			Assert.Same(list, Current);
			Answer(0);
			Press(list, "OnCancel");
		}
	}
}
