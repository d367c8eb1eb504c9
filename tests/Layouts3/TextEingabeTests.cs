using System;
using BusinessLogik;
using Interfaces;
using UITests;
using Xunit;

namespace Layouts3Tests
{
	/// <summary>
	/// Job 12, writing a message: the text page takes what is typed into its text box and hands
	/// it back with OK.
	/// </summary>
	[Collection("Forms UI")]
	public class TextEingabeTests
	{
		[Fact]
		public void OkReturnsTheTypedText()
		{
			var adapter = FormsTestPlatform.MainPage.GrafikAdapter;
			CTextEingabe dlg = null;
			WkModalDlgResult result = null;
			FormsTestPlatform.OnUiThread(() =>
				dlg = (CTextEingabe)CTextEingabe.ShowDialog(adapter, null, "?", "", 2).DoModalNotBlocking((s, r) => result = r));

			FormsTestPlatform.OnUiThread(() =>
			{
				((IWkHasText)dlg.GetElement("IDC_TEXT")).Text = "Hallo";
				dlg.OnOk(null, EventArgs.Empty);
			});

			Assert.Equal(WkModalDlgResult.OK, result.Status);
			Assert.Equal("Hallo", dlg.m_strText);
		}
	}
}
