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

namespace WarehouseTests
{
	/// <summary>
	/// Warehouse loading over SOAP: from the stop page of a warehouse stop, the loading
	/// screens call the warehouse service (the office server stand-in on a loopback port, answering
	/// from its data folder's lagfunk/) and the stop's status follows the answers.
	/// </summary>
	[Collection("Forms UI")]
	public class WarehouseTests : IClassFixture<PrabordDBFixture>, IDisposable
	{
		const string Merkmale = "Tour-/Tourpositionsmerkmale", Server = "LagfunkServer";
		readonly string m_Dir = Path.Combine(Path.GetTempPath(), "warehouse-" + Guid.NewGuid().ToString("N"));
		readonly global::OfficeServer.Server m_Server;
		readonly string m_strTourVorher = CBcSetup.Instance.m_strTourID, m_strTourPosVorher = CBcSetup.Instance.m_strTourPosID;
		readonly string m_strServerVorher, m_strPortVorher, m_strLagerVorher;

		public WarehouseTests()
		{
			Session();
			m_Server = Office(m_Dir, out int port);
			m_strServerVorher = WkSessionData.Instance.INI_Kommunikation.GetString(Server, "servername", null);
			m_strPortVorher = WkSessionData.Instance.INI_Kommunikation.GetString(Server, "serverport", null);
			m_strLagerVorher = WkSessionData.Instance.INI_Ablauf.GetString(Merkmale, "Lagerfunktionen", "0");
			WkSessionData.Instance.INI_Kommunikation.Set(Server, "servername", "http://127.0.0.1");
			WkSessionData.Instance.INI_Kommunikation.Set(Server, "serverport", port.ToString());
			WkSessionData.Instance.INI_Ablauf.Set(Merkmale, "Lagerfunktionen", "1");
			// The warehouse session keeps its server once made; the next call makes a new one.
			Valralix.RemotingAdapter.CLagFunkSession.ResetRemote();
			Serve("0", "<MDE_Output><Status>1</Status><dbType>4</dbType></MDE_Output>");
		}

		public void Dispose()
		{
			CloseHost();
			// The warehouse screen waits for the office's answer to a sent tour; its timer stops with the wait.
			typeof(CLagerModul).GetField("m_bWaitForTour", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			Valralix.RemotingAdapter.CLagFunkSession.ResetRemote();
			if (m_strServerVorher != null)
				WkSessionData.Instance.INI_Kommunikation.Set(Server, "servername", m_strServerVorher);
			if (m_strPortVorher != null)
				WkSessionData.Instance.INI_Kommunikation.Set(Server, "serverport", m_strPortVorher);
			WkSessionData.Instance.INI_Ablauf.Set(Merkmale, "Lagerfunktionen", m_strLagerVorher);
			m_Server.Dispose();
			CBcSetup.Instance.m_strTourID = m_strTourVorher;
			CBcSetup.Instance.m_strTourPosID = m_strTourPosVorher;
		}

		/// <summary>The stand-in's answer to the warehouse function with this number.</summary>
		void Serve(string function, string xml) => File.WriteAllText(Path.Combine(m_Dir, "lagfunk", function + ".xml"), xml);

		static int Status(string stop) =>
			QueryInt("TOURPOS_STATUS", "SELECT TOURPOS_STATUS FROM Tourstation WHERE TOURPOS_ID = ?", stop);

		/// <summary>
		/// The warehouse stop (customer 9000) of a new tour "number/date", made the driver's
		/// current stop: its stop page opened and the warehouse chooser tapped.
		/// </summary>
		CLagerModul OpenWarehouse(out string tour, out string stop)
		{
			var adapter = Session();
			string t = tour = NewId("T") + "/20240305", s = stop = tour + "-1";
			Execute("INSERT INTO Tourkopf (TOUR_ID, TOUR_BEZEICHNUNG, TOUR_STATUS, TOUR_AKTIV) VALUES (?, 'Nord', 0, 1)", tour);
			Execute("INSERT INTO Tourstation (TOURPOS_ID, TOURPOS_TOURID, TOURPOS_LFNR, TOURPOS_STATUS, TOURPOS_KDNR, TOURPOS_NAME1) VALUES (?, ?, 1, 0, '9000', 'Lager')", stop, tour);
			CBcSetup.Instance.m_strTourID = tour;
			CBcSetup.Instance.m_strTourPosID = stop;
			CAktionenZiel ziel = null;
			FormsTestPlatform.OnUiThread(() => ziel = CAktionenZiel.ShowDialog(adapter, Host(adapter), t, s, false, 0));
			var chooser = (PriveVel.WkChooser)ziel.GetElement("IDC_ANKUNFT_BESTAETIGEN");
			FormsTestPlatform.OnUiThread(() => chooser.ShortPressCommand.Execute(null));
			return (CLagerModul)Current;
		}

		/// <summary>The warehouse's stop list of the tour (one stop, one of two packages loaded), opened from the warehouse screen.</summary>
		CTourVerladenTourPositionen OpenStopList(out string tour, out string stop)
		{
			Serve("3", "<MDE_Output><Status>1</Status><PLTOP.bezeichnung>Nord</PLTOP.bezeichnung><PLTO><PLTO.toposnr>1</PLTO.toposnr><PLTO.lfnr>1</PLTO.lfnr>"
				+ "<PLTO.l_kdnr>K1</PLTO.l_kdnr><PLKD.name>Meier</PLKD.name><SummePLVP>2</SummePLVP><SummePLVPverladen>1</SummePLVPverladen>"
				+ "<SummePLVPaufGestell>0</SummePLVPaufGestell><SummePLVPlose>0</SummePLVPlose></PLTO></MDE_Output>");
			Press(OpenWarehouse(out tour, out stop), "OnVerladen");
			WaitFor(() => Current is CTourVerladenTourPositionen page && Loaded(page, "lstTourData"));
			return (CTourVerladenTourPositionen)Current;
		}

		/// <summary>Whether the page holds the list that the warehouse answered.</summary>
		static bool Loaded(object page, string field) =>
			page.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page) != null;

		/// <summary>Taps a row of the page's list (or calls another handler with the row's key).</summary>
		static void Tap(object page, string key, string handler = "OnClickListItemHTML") =>
			FormsTestPlatform.OnUiThread(() => page.GetType().GetMethod(handler, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(page, new object[] { null, new WkStringArrEventArgs(key) }));

		/// <summary>
		/// Warehouse loading: on the tour's stop list a stop is opened, a package barcode entered
		/// there is booked onto the tour in the warehouse; leaving the unfinished list sends the
		/// tour to the office (record 100) to wait for its answer; the office's record 50 reaches
		/// the waiting screen and ends the stop's loading.
		/// </summary>
		[Fact]
		public void LoadedPackageIsBookedAndTheTourSentToTheOffice()
		{
			Serve("249", "<MDE_Output><Status>1</Status><Verpackung><BARCODE>NVE1</BARCODE><TM_KURZBEZ>Karton</TM_KURZBEZ>"
				+ "<VP_PLATZ>A1</VP_PLATZ><VERLADEN>0</VERLADEN><IS_TRAEGER></IS_TRAEGER></Verpackung></MDE_Output>");
			Serve("250", "<MDE_Output><Status>1</Status><SummePLVPverladen>2</SummePLVPverladen></MDE_Output>");
			var list = OpenStopList(out string tour, out string stop);

			Tap(list, "$POS0");
			WaitFor(() => Current is CVpeLgtVerladen page && Loaded(page, "packageTable"));
			var vpe = (CVpeLgtVerladen)Current;
			Type(vpe, "LT_BARCODE", "NVE1");
			Press(vpe, "OnOk");
			WaitFor(() => File.ReadAllText(Path.Combine(m_Dir, "records.log")).Contains("<PLVP.vp_lgt_nve>NVE1</PLVP.vp_lgt_nve>"));
			WaitFor(() => Current is CVpeLgtVerladen page && page != vpe && Loaded(page, "packageTable"));
			Press(Current, "OnCancel");
			WaitFor(() => Current is CTourVerladenTourPositionen page && page != list && Loaded(page, "lstTourData"));
			PressOk(Current);
			Answer(2);

			Assert.Equal(1, Records("100\t%\t3\t" + tour + "\t%"));
			Assert.Equal(TourposStatus.BegonnenLager, Status(stop));

			PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten(50, "BC4711\t" + tour, '\t');
			Assert.Equal(TourposStatus.BeendetLager, Status(stop));
		}

		/// <summary>
		/// Error path: the warehouse answers the tour request with a SOAP fault. Its message is
		/// shown; leaving the list and declining the retry sets the stop back to open, and the
		/// warehouse screen tells of the error.
		/// </summary>
		[Fact]
		public void FaultOfTheWarehouseIsShownAndTheStopReopened()
		{
			Serve("3", "<s:Fault><faultcode>s:CWkException</faultcode><faultstring>#CWkErr.Code:-1#Tour gesperrt</faultstring></s:Fault>");
			var lager = OpenWarehouse(out string tour, out string stop);

			Press(lager, "OnVerladen");
			WaitFor(() => Question().Contains("Tour gesperrt"));
			Answer(0);
			PressOk(Current);
			Answer(1);

			Assert.Equal(TourposStatus.Offen, Status(stop));
			Assert.Equal(CWKLNG.WKT_(15902), ((IWkHasText)((CLagerModul)Current).GetElement("IDC_TXT_TOUR_STATUS")).Text);
		}

		/// <summary>
		/// A list that the warehouse cannot deliver (the split's open orders: a SOAP fault; a
		/// stop's packages: a broken answer) is reported on screen instead of the wait going on.
		/// </summary>
		[Theory]
		[InlineData("OnSplit", "21", "<s:Fault><faultcode>s:CWkException</faultcode><faultstring>#CWkErr.Code:-1#Tour gesperrt</faultstring></s:Fault>")]
		[InlineData("OnClickListItemHTML", "249", "<MDE_Output><Status>1</Status>")]
		public void ListTheWarehouseCannotDeliverIsReported(string handler, string function, string answer)
		{
			Serve(function, answer);
			var list = OpenStopList(out _, out _);

			Tap(list, "$POS0", handler);

			WaitFor(() => Question().Contains("VpeLgt: Exception: "));
			Answer(0);
		}
	}
}
