using System;
using System.Reflection;
using BusinessLogik;
using Interfaces;
using JalreRio;
using Tests.BusinessLogik;
using UITests;
using Xunit;

namespace Layouts34Tests
{
	/// <summary>
	/// Screens of the layouts parts 3 and 4 as their jobs use them: the page is built by its own
	/// InitializePage on the stand-in Forms platform, filled, confirmed, and the result checked.
	/// The session, OK and typing helpers are Layouts2's.
	/// </summary>
	[Collection("Forms UI")]
	public class Layouts34Tests : IClassFixture<PrabordDBFixture>
	{
		static object Call(string name, params object[] args) =>
			typeof(Layouts2Tests.Layouts2Tests).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);

		static IWkGrafik Session() => (IWkGrafik)Call("Session");
		static void PressOk(object page) => Call("PressOk", page);
		static void Type(PageBase.CMDEPage page, string name, string text) => Call("Type", page, name, text);
		static void Execute(string sql, params object[] args) => Call("Execute", sql, args);

		static string NewId(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

		/// <summary>Job 2, login: a driver's card scanned into the search field returns that driver.</summary>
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
	}
}
