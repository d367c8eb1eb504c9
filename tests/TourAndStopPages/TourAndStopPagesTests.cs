using System;
using System.Reflection;
using BusinessLogik;
using Interfaces;
using JalreRio;
using Tests.BusinessLogik;
using UITests;
using Xunit;
using static UITests.Screens;

namespace TourAndStopPagesTests
{
	/// <summary>
	/// Screens as the app uses them: the page is built by its own
	/// InitializePage on the stand-in Forms platform, filled, confirmed, and the result checked.
	/// </summary>
	[Collection("Forms UI")]
	public class TourAndStopPagesTests : IClassFixture<PrabordDBFixture>, IDisposable
	{
		public void Dispose() => CloseHost();

		/// <summary>Login: a driver's card scanned into the search field returns that driver.</summary>
		[Fact]
		public void ScannedDriverCardReturnsTheDriver()
		{
			var adapter = Session();
			string nr = NewId("F");
			Execute("INSERT INTO Fahrer (FA_NR, FA_NAME, FA_VORNAME) VALUES (?, 'Muster', 'Max')", nr);
			CPersonAuswahl page = null;
			WkModalDlgResult result = null;
			FormsTestPlatform.OnUiThread(() =>
				page = (CPersonAuswahl)CPersonAuswahl.ShowDialog(adapter, null, "").DoModalNotBlocking((s, r) => result = r));

			Type(page, "IDC_NAME", CWKLNG.BEE + nr + CWKLNG.BEB);

			Assert.Equal(WkModalDlgResult.OK, result.Status);
			Assert.Equal(new[] { "Muster Max", nr }, (string[])result.Value);
		}
	

		/// <summary>
		/// Empties: a tap on an article opens the pack count; the count confirmed there is
		/// booked for this stop towards the depot.
		/// </summary>
		[Fact]
		public void EmptiesCountedForAnArticleAreBooked()
		{
			var adapter = Session();
			string stop = NewId("T") + "-1";
			string art = NewId("A");
			CLeergut page = null;
			FormsTestPlatform.OnUiThread(() =>
				page = (CLeergut)CLeergut.ShowDialog(adapter, null, "Leergut", false, stop).DoModalNotBlocking((s, r) => { }));

			FormsTestPlatform.OnUiThread(() => page.OnClickListItemHTML(page.GetElement("IDC_LEERGUT"), new WkStringArrEventArgs(art)));
			var count = (CLeergutBearb)PageBase.WkBasicDialog.CurrentPage;
			FormsTestPlatform.OnUiThread(() => ((IWkStringItemContainer)count.GetElement("IDC_ITEM_PICKER_GELADEN")).CurrentItemIndex = 3);
			PressOk(count);

			var booked = System.Linq.Enumerable.Single(CLeergut.GetLeergutBewegungsdaten(), i => i.strArtikelNummer == art);
			Assert.Equal(3, booked.iPackAnz);
			Assert.Equal(stop, booked.strPosIDLaden);
		}
	

		/// <summary>
		/// Request tours (handed-over tour): a tour number not on the device is requested
		/// from the office as the first six characters with the tour date (record 100, mode 4).
		/// </summary>
		[Fact]
		public void HandedOverTourIsRequestedFromTheOffice()
		{
			var adapter = Session();
			string tour = NewId("U");
			FormsTestPlatform.OnUiThread(() => CTourUebernehmen.TourenAnfordernTyp_3(adapter, Host(adapter)));
			var page = (CTourUebergeben)PageBase.WkBasicDialog.CurrentPage;

			Type(page, "IDC_TOUR", tour);
			PressOk(page);

			Assert.Equal(1, Records("100\t%\t4\t" + tour.Substring(0, 6) + "/" + COleDateTime.Current().ToString("yyyyMMdd") + "\t0"));
		}
	

		/// <summary>Tour info: the tour's head and each stop with its customer are shown, OK closes.</summary>
		[Fact]
		public void TourInfoShowsTheTourAndItsStops()
		{
			var adapter = Session();
			string tour = NewId("T");
			Execute("INSERT INTO Tourkopf (TOUR_ID, TOUR_BEZEICHNUNG, TOUR_STATUS, TOUR_AKTIV) VALUES (?, 'Sued', 0, 1)", tour);
			Execute("INSERT INTO Tourstation (TOURPOS_ID, TOURPOS_TOURID, TOURPOS_LFNR, TOURPOS_STATUS, TOURPOS_KDNR, TOURPOS_NAME1, TOURPOS_STRASSE, TOURPOS_PLZ, TOURPOS_ORT) VALUES (?, ?, 1, 0, 'K7', 'Meier', 'Weg 1', '12345', 'Ort')", tour + "-1", tour);
			CTourInfo page = null;
			WkModalDlgResult result = null;
			FormsTestPlatform.OnUiThread(() =>
				page = (CTourInfo)CTourInfo.ShowDialog(adapter, null, tour).DoModalNotBlocking((s, r) => result = r));

			var texts = Texts(page);
			Assert.Contains("Sued", texts);
			Assert.Contains(texts, t => t.StartsWith("K7 Meier\nWeg 1\n12345 Ort\n0 / "));
			PressOk(page);
			Assert.Equal(WkModalDlgResult.OK, result.Status);
		}
	

		/// <summary>
		/// Cancel stop: once the question is confirmed, the stop is closed as done and the
		/// cancellation goes to the office (record 120).
		/// </summary>
		[Fact]
		public void CancelledStopIsClosedAndReported()
		{
			var adapter = Session();
			string tour = NewId("T"), stop = tour + "-1";
			Execute("INSERT INTO Tourstation (TOURPOS_ID, TOURPOS_TOURID, TOURPOS_LFNR, TOURPOS_STATUS) VALUES (?, ?, 1, 0)", stop, tour);
			CZielStornieren page = null;
			WkModalDlgResult result = null;
			FormsTestPlatform.OnUiThread(() =>
				page = (CZielStornieren)CZielStornieren.ShowDialog(adapter, Host(adapter), tour, stop).DoModalNotBlocking((s, r) => result = r));

			FormsTestPlatform.OnUiThread(() => page.OnOK(null, EventArgs.Empty));
			Answer(0);

			Assert.Equal(WkModalDlgResult.OK, result.Status);
			Assert.Equal(4, QueryInt("TOURPOS_STATUS", "SELECT TOURPOS_STATUS FROM Tourstation WHERE TOURPOS_ID = ?", stop));
			Assert.Equal(1, Records("120\t%\t" + tour + "\t" + stop + "\t%"));
		}
	

		/// <summary>
		/// Signature: a stroke drawn on the pad is handed back as its coordinates, two hex
		/// digits each, ended by X.
		/// </summary>
		[Fact]
		public void DrawnSignatureIsHandedBackAsCoordinates()
		{
			var adapter = Session();
			CUnterschrift page = null;
			WkModalDlgResult result = null;
			FormsTestPlatform.OnUiThread(() =>
				page = (CUnterschrift)CUnterschrift.ShowDialog(adapter, null, "").DoModalNotBlocking((s, r) => result = r));

			Sign(page);
			PressOk(page);

			Assert.Equal(WkModalDlgResult.OK, result.Status);
			Assert.StartsWith("000001020204", page.Unterschrift);
			Assert.EndsWith("274EX", page.Unterschrift);
			Assert.Equal(40 * 4 + 1, page.Unterschrift.Length);
		}
	

		/// <summary>
		/// Messages: a message written from the mailbox is kept as sent mail and goes to
		/// the office (record 300).
		/// </summary>
		[Fact]
		public void WrittenMessageGoesToTheOffice()
		{
			var adapter = Session();
			string text = NewId("Nachricht");
			CPostEingang page = null;
			FormsTestPlatform.OnUiThread(() => page = CPostEingang.ShowDialog(adapter, Host(adapter), false, false));

			FormsTestPlatform.OnUiThread(() => page.OnNachrichtSchreiben(null, EventArgs.Empty));
			var input = (CTextEingabe)PageBase.WkBasicDialog.CurrentPage;
			Type(input, "IDC_TEXT", text);
			PressOk(input);

			Assert.Equal(1, Records("300\t%\t" + text));
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				cursor.SQLQuery("SELECT PA_TEXT FROM Postausgang ORDER BY PA_ID DESC");
				Assert.Equal(text, WkUtil.DecodeString(cursor.GetString("PA_TEXT")));
			}
		}
	}
}
