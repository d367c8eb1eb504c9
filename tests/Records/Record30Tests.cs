using BusinessLogik;
using Tests.BusinessLogik;
using UITests;
using Xunit;
using static UITests.Screens;

namespace RecordsTests
{
	/// <summary>
	/// Records from the office as the app stores and shows them: a shipping unit (record 30) in
	/// the fields its builders place, and a tour's planned date (record 10) in the tour list.
	/// </summary>
	[Collection("Forms UI")]
	public class Record30Tests : IClassFixture<PrabordDBFixture>
	{
		/// <summary>
		/// Issue 19: a unit built as VE_ENTLADEN_DATA builds record 30 keeps its article, rack
		/// barcode, container count and unit, and passes the THM lists' filter (VE_KENNZEICHEN3 = 0).
		/// </summary>
		[Fact]
		public void UnitKeepsTheFieldsItsBuilderPlaces()
		{
			Session();
			string ve = NewId("V"), laden = NewId("P"), entladen = NewId("P");
			VE_ENTLADEN_DATA.WriteSA30("A100", "Schrauben", ve, laden, entladen, 0, 0, 5, "PAL", "KAR", "KAR", "G77");

			using (VE_ENTLADEN_DATA unit = VE_ENTLADEN_DATA.Create(entladen))
			{
				Assert.Equal(ve, unit.strVEID);
				Assert.Equal("A100", unit.strArtikelNummer);
				Assert.Equal("G77", unit.strBarcodeGestell);
				Assert.Equal(1, unit.iPackAnz);
				Assert.Equal(5, unit.iGebindeAnz);
				Assert.Equal("KAR", unit.strGebEinheit);
			}
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				cursor.SQLQuery("SELECT COUNT(*) AS ANZ FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = ? AND VE_KENNZEICHEN3 = 0 AND VE_ARTIKEL_NAME_1 = 'Schrauben'", laden);
				Assert.Equal(1, cursor.GetInt("ANZ"));
			}
		}

		/// <summary>
		/// Issue 24.6: a tour whose id carries no date ("number/date") is listed with the planned
		/// begin the office sent in record 10.
		/// </summary>
		[Fact]
		public void TourListShowsThePlannedDateOfRecord10()
		{
			var adapter = Session();
			string tour = NewId("T");
			PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten(10, "BC1\t" + tour + "\tSued\t\t1\t0\t\t\t20261215080000\t\t\t0\t1", '\t');

			CDialogTourenUebersicht page = null;
			FormsTestPlatform.OnUiThread(() => page = (CDialogTourenUebersicht)CDialogTourenUebersicht.ShowDialog(adapter, null).DoModalNotBlocking((s, r) => { }));

			Assert.Equal("15.12.2026", page.m_mapTourData[tour]["TourDatum"]);
			Assert.Equal("08:00", page.m_mapTourData[tour]["TourBeginnPlanOnlyTime"]);
			FormsTestPlatform.OnUiThread(() => page.Dispose());
		}
	}
}
