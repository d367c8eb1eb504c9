using System.IO;
using BusinessLogik;
using Interfaces;
using JalreRio;
using UITests;
using Xunit;

namespace PrintingTests
{
	/// <summary>
	/// Printing the transport document: the country page offers one chooser per print
	/// template found beside the app, and a tap hands the chosen ISO3 code back to the caller.
	/// </summary>
	[Collection("Forms UI")]
	public class DruckLandAuswahlTests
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
	}
}
