using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BusinessLogik;
using Interfaces;
using JalreRio;

namespace UITests
{
	/// <summary>
	/// The app's screens as the tests drive them: the session that the start-up builds, the
	/// page's OK and buttons, typing, the device database and the records out to the office.
	/// </summary>
	static class Screens
	{
		/// <summary>
		/// The main grafik adapter with the app's INI settings, as the start-up hands them to the
		/// session (in a folder of their own), and 010's OS adapter as MobileMain holds it.
		/// </summary>
		public static IWkGrafik Session()
		{
			var adapter = FormsTestPlatform.MainPage.GrafikAdapter;
			if (WkSessionData.Instance.INI_System == null)
			{
				string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "layouts2-ini") + System.IO.Path.DirectorySeparatorChar;
				System.IO.Directory.CreateDirectory(dir);
				foreach (string name in new[] { "Prausr", "Kommunikation", "Ablauf", "Layout", "System", "Protokoll" })
					typeof(WkSessionData).GetProperty("INI_" + name).SetValue(WkSessionData.Instance, WkProperty.MakeInstance(dir, name.ToLower() + ".ini", true));
			}
			var os = typeof(MobileMain).GetField("m_OsAdapter", BindingFlags.NonPublic | BindingFlags.Static);
			if (os.GetValue(null) == null)
			{
				// The adapter runs its work on the activity that FormsTestPlatform set up.
				os.SetValue(null, new WkAndroidComponents.AndroidOsAdapter());
			}
			return adapter;
		}

		/// <summary>Calls a handler of a page as its button or menu item does.</summary>
		public static void Press(object page, string handler) =>
			FormsTestPlatform.OnUiThread(() => page.GetType().GetMethod(handler, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(page, new object[] { null, EventArgs.Empty }));

		/// <summary>The page's OK, as its top button calls it (where the button lands depends on the screen size).</summary>
		public static void PressOk(object page) => Press(page, "OnOk");

		/// <summary>Presses a button of the question shown last (0 is yes/OK).</summary>
		public static void Answer(int button) =>
			FormsTestPlatform.OnUiThread(() =>
			{
				var dialog = (Xamarin.Forms.ContentPage)Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Last(p => p.GetType().Name == "DialogPage");
				((Xamarin.Forms.StackLayout)dialog.Content).Children.OfType<Xamarin.Forms.Button>().ElementAt(button).SendClicked();
			});

		public static void Type(PageBase.CMDEPage page, string name, string text) =>
			FormsTestPlatform.OnUiThread(() => ((IWkHasText)page.GetElement(name)).Text = text);

		/// <summary>The texts of the elements a page placed under automatic ids.</summary>
		public static List<string> Texts(PageBase.CMDEPage page)
		{
			string prefix = page.AutoID.TrimEnd("0123456789".ToCharArray());
			var texts = new List<string>();
			for (int n = 100; n < 300; n++)
				if (page.ExistsElement(prefix + n) && page.GetElement(prefix + n) is IWkHasText text)
					texts.Add(text.Text);
			return texts;
		}

		public static void Execute(string sql, params object[] args)
		{
			using (CDbCursorSql cursor = new CDbCursorSql())
				cursor.SQLExecute(sql, args);
		}

		/// <summary>The records waiting for the office whose data match the LIKE pattern.</summary>
		public static int Records(string pattern)
		{
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				cursor.SQLQuery("SELECT COUNT(*) AS ANZ FROM Nachrichtenausgang WHERE NA_DATEN LIKE ?", pattern);
				return cursor.GetInt("ANZ");
			}
		}

		/// <summary>The office server stand-in on a free port of this machine, started, with the data folder dir.</summary>
		public static global::OfficeServer.Server Office(string dir, out int port)
		{
			var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			free.Start();
			port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			var office = new global::OfficeServer.Server(port, dir);
			office.Start();
			return office;
		}

		public static string NewId(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
	}
}
