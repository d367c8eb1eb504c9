using System.IO;
using BusinessLogik;
using Interfaces;
using JalreRio;
using Tests.BusinessLogik;
using UITests;
using Xunit;
using static UITests.Screens;

namespace PrintingTests
{
	/// <summary>
	/// Printing the transport document: the country page offers one chooser per print
	/// template found beside the app, and a tap hands the chosen ISO3 code back to the caller.
	/// </summary>
	[Collection("Forms UI")]
	public class DruckLandAuswahlTests : IClassFixture<PrabordDBFixture>
	{
		[Fact]
		public void TapOnCountryOfATemplateReturnsItsCode()
		{
			var adapter = FormsTestPlatform.MainPage.GrafikAdapter;
			string dir = WkEnvironment.Instance.GetApplicationDir();
			File.WriteAllText(Path.Combine(dir, "TourKopfTest_DEU.txt"), "");

			CAuswahlLandISO3 dlg = null;
			WkModalDlgResult result = null;
			FormsTestPlatform.OnUiThread(() =>
				dlg = (CAuswahlLandISO3)CAuswahlLandISO3.ShowDialog(adapter, null, "TourKopfTest").DoModalNotBlocking((s, r) => result = r));

			Assert.False(dlg.ExistsElement("AKTION_FRA"));
			var chooser = (PriveVel.WkChooser)dlg.GetElement("AKTION_DEU");
			FormsTestPlatform.OnUiThread(() => chooser.ShortPressCommand.Execute(null));

			Assert.Equal(WkModalDlgResult.OK, result.Status);
			Assert.Equal("DEU", dlg.m_strLandISO3);
		}

		/// <summary>
		/// The delivery note and the bill of loading of a stop, from their templates beside the app: the vehicle plate
		/// placeholder gets the plate of the vehicle in use, and the transport document line gets
		/// both the document number and the transport article number of the stop.
		/// </summary>
		[Fact]
		public void DeliveryNoteFillsVehiclePlateAndTransportArticleNumber()
		{
			Session();
			string tour = NewId("T"), pos = NewId("P"), fz = NewId("Z");
			string template = WkEnvironment.Instance.GetApplicationDir() + "DeliveryNotePrn_DEU.txt", bill = WkEnvironment.Instance.GetApplicationDir() + "BillOfLoadingPrn_DEU.txt";
			Execute("INSERT INTO Tourkopf (TOUR_ID, TOUR_BEZEICHNUNG, TOUR_STATUS, TOUR_AKTIV, TOUR_SENDER, TOUR_FAHRER_NR, TOUR_BEIFAHRER_NR, TOUR_FAZ_NUMMER, TOUR_TRAILER_NUMMER) VALUES (?, 'Nord', 2, 1, '', '', '', '', '')", tour);
			Execute("INSERT INTO Tourstation (TOURPOS_ID, TOURPOS_TOURID, TOURPOS_LFNR, TOURPOS_STATUS, TOURPOS_KDNR, TOURPOS_KD_ART, TOURPOS_NAME1, TOURPOS_ANSPRECH1, TOURPOS_LAND) VALUES (?, ?, 1, 0, 'K1', 'K', 'Meier', '', 'D')", pos, tour);
			Execute("INSERT INTO Fahrzeug (FAHRZEUG_ID, FAHRZEUG_KENNZEICHEN) VALUES (?, ?)", fz, "K-" + fz);
			CTourBewegungsDaten.Instance.SetTDN(tour, pos, "TD-1");
			CTourBewegungsDaten.Instance.SetATNr(tour, pos, "AT-7");
			File.WriteAllText(template, "K:#FAHRZEUG_KENNZEICHEN#\nT:#TRANSPORT_DOKUMENT_NR# A:#AT_NR#\n");
			string fahrzeug = CBcSetup.Instance.m_strFahrzeug;
			CBcSetup.Instance.m_strFahrzeug = fz;
			try
			{
				var note = new CStringArray();
				Assert.True(PrabordPrinterUtils.PrintLieferschein(note, new byte[50000], tour, pos) > 0);
				Assert.Equal("K:K-" + fz, note.GetAt(0));

				var obdemexNote = new CStringArray();
				Assert.True(PrabordPrinterUtils.CAuswahlNeuesZiel_PrintDeliveryNote(obdemexNote, new byte[50000], tour, pos, false, false) > 0);
				Assert.Equal("T:TD-1 A:AT-7", obdemexNote.GetAt(1));

				File.Move(template, bill);
				CTourBewegungsDaten.Instance.SetProduktionsDatum(tour, COleDateTime.Current());
				var billOfLoading = new CStringArray();
				Assert.True(PrabordPrinterUtils.CAuswahlNeuesZiel_PrintBillOfLoading(billOfLoading, new byte[50000], tour, pos) > 0);
				Assert.Equal("T:TD-1 A:AT-7", billOfLoading.GetAt(1));
			}
			finally
			{
				CBcSetup.Instance.m_strFahrzeug = fahrzeug;
				File.Delete(template);
				File.Delete(bill);
			}
		}
	}
}
