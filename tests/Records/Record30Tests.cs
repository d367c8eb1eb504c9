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
		/// A unit built as VE_ENTLADEN_DATA builds record 30 keeps its article, rack
		/// barcode, container count and unit, passes the THM lists' filter (VE_KENNZEICHEN3 = 0), and
		/// is listed in its loading stop's information, though the record leaves its partial-unit and
		/// blocking flags empty. A column the record leaves out (the tank's fill-level unit,
		/// which the delivery note trims) starts empty, not NULL.
		/// </summary>
		[Fact]
		public void UnitKeepsTheFieldsItsBuilderPlaces()
		{
			var adapter = Session();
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
				Assert.Equal("", unit.strFuellstandEinheit);
			}
			Assert.Equal(1, QueryInt("ANZ", "SELECT COUNT(*) AS ANZ FROM Versandeinheit WHERE VE_ID_TOURPOS_LADEN = ? AND VE_KENNZEICHEN3 = 0 AND VE_ARTIKEL_NAME_1 = 'Schrauben'", laden));

			string vorher = CBcSetup.Instance.m_strTourID;
			CBcSetup.Instance.m_strTourID = NewId("T");
			try
			{
				FormsTestPlatform.OnUiThread(() => CTourPosInfo.ShowDialog(adapter, null, laden, null));
			}
			finally
			{
				CBcSetup.Instance.m_strTourID = vorher;
			}
			var page = Assert.IsType<CTourPosInfo>(Current);
			FormsTestPlatform.OnUiThread(() => page.Dispose());
		}

		/// <summary>
		/// A fuel order the office sends as record 30 (article, quantity, unit, order
		/// number, no unloading stop yet) is listed on the fuel loading page of its stop.
		/// </summary>
		[Fact]
		public void FuelOrderFromTheOfficeIsOnTheFuelLoadingPage()
		{
			var adapter = Session();
			string ve = NewId("V"), stop = NewId("P");
			string[] f = new string[89];
			f[0] = "BC1"; f[1] = ve; f[2] = stop; f[3] = ""; f[10] = "3000"; f[23] = "L"; f[31] = "0"; f[36] = "HEL"; f[37] = "Heizoel"; f[45] = "B1";
			PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten(30, string.Join("\t", f), '\t');
			string vorher = CBcSetup.Instance.m_strTourPosID;
			CBcSetup.Instance.m_strTourPosID = stop;
			var artikel = new System.Collections.Generic.List<LADEN_ARTIKEL>();
			CBrennTreibstoffeLaden page = null;
			try
			{
				FormsTestPlatform.OnUiThread(() => page = new CBrennTreibstoffeLaden(adapter, null, artikel));
			}
			finally
			{
				CBcSetup.Instance.m_strTourPosID = vorher;
			}

			LADEN_AUFTRAG auftrag = Assert.Single(Assert.Single(artikel, a => a.strArtikelNr == "HEL").aListLadenAuftraege);
			Assert.Equal(ve, auftrag.strAuftragNr);
			Assert.Equal(3000, auftrag.dMengeSoll);
			Assert.Equal("L", auftrag.strEinheit);
			Assert.Equal("B1", auftrag.strAbholNr);
			FormsTestPlatform.OnUiThread(() => page.Dispose());
		}

		/// <summary>
		/// The units of a loading stop as VE_LADEN_DATA reads them for a company that sorts them
		/// (Firma BELVINO) while the delivery note filter is on (LSNrErfassen 2 and a filter
		/// value): only the unit of that delivery note is read.
		/// </summary>
		[Fact]
		public void LoadingUnitsOfASortingCompanyKeepTheDeliveryNoteFilter()
		{
			Session();
			string laden = NewId("P"), ve1 = NewId("V"), ve2 = NewId("V");
			Execute("INSERT INTO Versandeinheit (VE_ID, VE_ID_TOURPOS_LADEN, VE_ID_TOURPOS_ENTLADEN, VE_PACK_ANZ, VE_LSNR, VE_LADEN_STATUS, VE_ENTLADEN_STATUS) VALUES (?, ?, 'E1', 1, 'LS1', 0, 0), (?, ?, 'E2', 1, 'LS2', 0, 0)", ve1, laden, ve2, laden);
			string vorher = CBcSetup.Instance.m_strFilterLSNR;
			CBcSetup.Instance.m_strFilterLSNR = "LS1";
			try
			{
				WithIni(WkSessionData.Instance.INI_Ablauf, "Allgemein", () =>
					WithIni(WkSessionData.Instance.INI_Ablauf, "Tour-/Tourpositionsmerkmale", () =>
					{
						using (VE_LADEN_DATA unit = VE_LADEN_DATA.Create(laden))
						{
							Assert.NotNull(unit);
							Assert.Equal(ve1, unit.strVEID);
							Assert.False(unit.Next());
						}
					}, ("LSNrErfassen", "2", "0")), ("Firma", "BELVINO", "VALRALIX"));
			}
			finally
			{
				CBcSetup.Instance.m_strFilterLSNR = vorher;
			}
		}

		/// <summary>
		/// A tour whose id carries no date ("number/date") is listed with the planned
		/// begin the office sent in record 10.
		/// </summary>
		[Fact]
		public void TourListShowsThePlannedDateOfRecord10()
		{
			var adapter = Session();
			string tour = NewId("T");
			PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten(10, "BC1\t" + tour + "\tSued\t\t1\t0\t\t\t20261215080000\t\t\t0\t1", '\t');

			var page = TourList(adapter, null);

			Assert.Equal("15.12.2026", page.m_mapTourData[tour]["TourDatum"]);
			Assert.Equal("08:00", page.m_mapTourData[tour]["TourBeginnPlanOnlyTime"]);
			FormsTestPlatform.OnUiThread(() => page.Dispose());
		}
	}
}
