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
	/// page's OK and buttons, typing, the device database and the records out to the office;
	/// the office stand-in and the phone (stubs/AndroidHost) as a program of its own.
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

		static PageBase.CMDEPage s_Host;

		/// <summary>A plain page for a screen to return to; CloseHost takes it off the screen after the test.</summary>
		public static IWkBasicDialog Host(IWkGrafik adapter) => s_Host = CTextEingabe.ShowDialog(adapter, null, "", "", 1);

		public static void CloseHost()
		{
			var host = s_Host;
			s_Host = null;
			if (host != null)
				FormsTestPlatform.OnUiThread(() => host.Dispose());
		}

		/// <summary>
		/// The dashboard over a host page (the app's module made first, as the phone's start makes
		/// it), once its own delayed step (PrabordDlg.Epilog, 1.2 to 2.7 s after it is built) has run.
		/// </summary>
		public static PrabordDlg Dashboard(IWkGrafik adapter)
		{
			if (MobileMain.GetInstance() == null)
				new MobileMain();
			// As the start-up's settings leave it: a text (a number stored there by an earlier read
			// as a number fails the dashboard's and the tour end's read of it as text).
			WkSessionData.Instance.INI_Ablauf.Set("Tour-/Tourpositionsmerkmale", "LadevorgangKurz", "0");
			PrabordDlg page = null;
			FormsTestPlatform.OnUiThread(() => page = PrabordDlg.ShowPage(adapter, Host(adapter), 0));
			System.Threading.Thread.Sleep(3000);
			return page;
		}

		/// <summary>Once the delayed step has run, takes the test's dashboard off the screen and puts back the dashboard and app module it found.</summary>
		public static void CloseDashboard(PrabordDlg before, MobileMain mobileMainBefore)
		{
			System.Threading.Thread.Sleep(3000);
			var dashboard = WkSessionData.Instance.m_PrabordDlg;
			if (dashboard != before)
				FormsTestPlatform.OnUiThread(() => dashboard.Dispose());
			WkSessionData.Instance.m_PrabordDlg = before;
			typeof(MobileMain).GetField("m_MobileMain", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, mobileMainBefore);
		}

		/// <summary>Runs test with the INI keys of the section set (key, value, and the default it is read with), then puts back what they held.</summary>
		public static void WithIni(WkProperty ini, string section, Action test, params (string key, string value, string fallback)[] keys)
		{
			var before = keys.Select(k => ini.GetString(section, k.key, k.fallback)).ToArray();
			foreach (var k in keys)
				ini.Set(section, k.key, k.value);
			try
			{
				test();
			}
			finally
			{
				for (int i = 0; i < keys.Length; i++)
					ini.Set(section, keys[i].key, before[i]);
			}
		}

		/// <summary>The readings kept across starts, as the start-up hands them to the session.</summary>
		public static void KeepReadings()
		{
			if (WkSessionData.Instance.ResidentParameters == null)
				typeof(WkSessionData).GetProperty("ResidentParameters").SetValue(WkSessionData.Instance, WkPropertyR.Instance);
		}

		/// <summary>Calls a handler of a page as its button or menu item (or a touch on the element sender) does.</summary>
		public static void Press(object page, string handler, object sender = null) =>
			FormsTestPlatform.OnUiThread(() => page.GetType().GetMethod(handler, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(page, new object[] { sender, EventArgs.Empty }));

		/// <summary>The page's OK, as its top button calls it (where the button lands depends on the screen size).</summary>
		public static void PressOk(object page) => Press(page, "OnOk");

		/// <summary>The elements of the question shown last (none while none is shown).</summary>
		static IEnumerable<Xamarin.Forms.View> Dialog() =>
			(Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.LastOrDefault(p => p.GetType().Name == "DialogPage") as Xamarin.Forms.ContentPage)?.Content is Xamarin.Forms.StackLayout dialog
				? dialog.Children : Enumerable.Empty<Xamarin.Forms.View>();

		/// <summary>Presses a button of the question shown last (0 is yes/OK).</summary>
		public static void Answer(int button) =>
			FormsTestPlatform.OnUiThread(() => Dialog().OfType<Xamarin.Forms.Button>().ElementAt(button).SendClicked());

		/// <summary>The texts of the question or message shown last.</summary>
		public static string Question()
		{
			string text = "";
			FormsTestPlatform.OnUiThread(() => text = string.Join("\n", Dialog().OfType<Xamarin.Forms.Label>().Select(l => l.Text)));
			return text;
		}

		public static void Type(PageBase.CMDEPage page, string name, string text) =>
			FormsTestPlatform.OnUiThread(() => ((IWkHasText)page.GetElement(name)).Text = text);

		/// <summary>The page on the screen.</summary>
		public static PageBase.WkBasicDialog Current => PageBase.WkBasicDialog.CurrentPage;

		/// <summary>Waits until done holds (the screens take some steps in the background).</summary>
		public static void WaitFor(Func<bool> done)
		{
			var sw = System.Diagnostics.Stopwatch.StartNew();
			while (!done())
			{
				Xunit.Assert.True(sw.Elapsed < TimeSpan.FromSeconds(20), "timed out on " + Current?.GetType().Name);
				System.Threading.Thread.Sleep(50);
			}
		}

		/// <summary>A stroke of 41 points on the page's signature pad, as the pad's touch handling caches them.</summary>
		public static void Sign(PageBase.CMDEPage page)
		{
			var pad = (PriveVel.Controls.WkUnterSchrift)page.GetElement("UNTERSCHRIFT");
			pad.scale = 1;
			pad.LineCashe = Enumerable.Range(0, 41).Select(n => new IntPointXY(n, 2 * n)).ToArray();
			pad.lineIdx = 41;
		}

		/// <summary>A finger on the row of a list whose key (first column) is the one given.</summary>
		public static void TapRow(PageBase.CMDEPage page, string list, string key) =>
			FormsTestPlatform.OnUiThread(() =>
			{
				var view = (Xamarin.Forms.ListView)page.GetElement(list);
				int n = view.ItemsSource.Cast<System.Data.DataRow>().ToList().FindIndex(row => row[0].ToString() == key);
				((Xamarin.Forms.IListViewController)view).NotifyRowTapped(n, null);
			});

		/// <summary>The page behind a tab of the stop dialog, as its tab bar holds it.</summary>
		public static T Tab<T>(CAufgaben aufgaben) where T : class
		{
			object bar = typeof(PageBase.MDETabholder).GetField("m_Actionbar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(aufgaben.Tabholder);
			var tabs = (System.Collections.IEnumerable)bar.GetType().GetField("_tabs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bar);
			return tabs.Cast<object>().Select(tab => tab.GetType().GetProperty("TabPage").GetValue(tab)).OfType<T>().Single();
		}

		/// <summary>The second stop of a new tour, open (units loaded at the first stop name tour + "-1").</summary>
		public static string NewStop(out string tour)
		{
			tour = NewId("T");
			Execute("INSERT INTO Tourkopf (TOUR_ID, TOUR_BEZEICHNUNG, TOUR_STATUS, TOUR_AKTIV) VALUES (?, 'Nord', 0, 1)", tour);
			Execute("INSERT INTO Tourstation (TOURPOS_ID, TOURPOS_TOURID, TOURPOS_LFNR, TOURPOS_STATUS, TOURPOS_KDNR, TOURPOS_KD_ART, TOURPOS_NAME1, TOURPOS_STRASSE, TOURPOS_LAND, TOURPOS_PLZ, TOURPOS_ORT) VALUES (?, ?, 2, 0, 'K1', 'K', 'Meier', 'Weg 1', 'D', '12345', 'Ort')", tour + "-2", tour);
			return tour + "-2";
		}

		/// <summary>The tour list shown over the page parent.</summary>
		public static CDialogTourenUebersicht TourList(IWkGrafik adapter, IWkBasicDialog parent)
		{
			CDialogTourenUebersicht tours = null;
			FormsTestPlatform.OnUiThread(() => tours = (CDialogTourenUebersicht)CDialogTourenUebersicht.ShowDialog(adapter, parent).DoModalNotBlocking((s, r) => { }));
			return tours;
		}

		/// <summary>
		/// The stop made the driver's current tour and stop; the arrival on its stop page (over the
		/// page that host makes) opens the stop dialog with its task tabs.
		/// </summary>
		public static CAufgaben Arrive(IWkGrafik adapter, Func<IWkGrafik, IWkBasicDialog> host, string tour, string stop)
		{
			CBcSetup.Instance.m_strTourID = tour;
			CBcSetup.Instance.m_strTourPosID = stop;
			CAktionenZiel ziel = null;
			FormsTestPlatform.OnUiThread(() => ziel = CAktionenZiel.ShowDialog(adapter, host(adapter), tour, stop, false, 0));
			Press(ziel, "OnAnkunftBestaetigenBEGIN");
			return (CAufgaben)Current.m_Parent;
		}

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

		/// <summary>The number in the column of the first row that the query finds.</summary>
		public static int QueryInt(string column, string sql, params object[] args)
		{
			using (CDbCursorSql cursor = new CDbCursorSql())
			{
				cursor.SQLQuery(sql, args);
				return cursor.GetInt(column);
			}
		}

		/// <summary>The records waiting for the office whose data match the LIKE pattern.</summary>
		public static int Records(string pattern) =>
			QueryInt("ANZ", "SELECT COUNT(*) AS ANZ FROM Nachrichtenausgang WHERE NA_DATEN LIKE ?", pattern);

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

		/// <summary>A file or folder in the app's data folder on the phone's storage device.</summary>
		public static string App(string device, string path) =>
			System.IO.Path.Combine(device, "storage", "emulated", "0", "Android", "data", "com.valralix.prabord", path);

		/// <summary>The phone's database on the storage device (made by the app's first start).</summary>
		public static Android.Database.Sqlite.SQLiteDatabase PhoneDatabase(string device) =>
			Android.Database.Sqlite.SQLiteDatabase.OpenDatabase(App(device, "files/Database/prabord.db3"), null, Android.Database.Sqlite.DatabaseOpenFlags.OpenReadwrite);

		/// <summary>Sets a key of the phone's INI_name.txt (in each section that has it).</summary>
		public static void Ini(string device, string name, string key, string value)
		{
			string file = App(device, "App/INI_" + name + ".txt");
			System.IO.File.WriteAllText(file, System.Text.RegularExpressions.Regex.Replace(System.IO.File.ReadAllText(file), "(?m)^" + key + "=[^\r\n]*", key + "=" + value));
		}

		/// <summary>The phone (stubs/AndroidHost) started with the arguments on the storage device, its input and output redirected.</summary>
		public static System.Diagnostics.Process StartPhone(string device, string arguments = "")
		{
			string dir = AppContext.BaseDirectory;
			while (!System.IO.File.Exists(System.IO.Path.Combine(dir, "TruckApp.sln")))
				dir = System.IO.Path.GetDirectoryName(dir);
			var start = new System.Diagnostics.ProcessStartInfo("dotnet", "\"" + System.IO.Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll") + "\" " + arguments) { RedirectStandardInput = true, RedirectStandardOutput = true };
			start.Environment["DEVICE_ROOT"] = device;
			start.Environment["ANDROID_ASSETS"] = System.IO.Path.Combine(dir, "PriveVel", "Assets");
			return System.Diagnostics.Process.Start(start);
		}

		/// <summary>Runs the phone, types the commands and returns all it printed; it ends on quit or when the app ends itself.</summary>
		public static string Phone(string device, string arguments, params string[] commands)
		{
			using var phone = StartPhone(device, arguments);
			var output = phone.StandardOutput.ReadToEndAsync();
			foreach (string command in commands)
				phone.StandardInput.WriteLine(command);
			bool ended = phone.WaitForExit(180000);
			if (!ended)
				phone.Kill(true);
			Xunit.Assert.True(ended, "the phone did not end");
			return output.Result;
		}

		/// <summary>
		/// The office stand-in with the data folder office, and the phone's first start on the storage
		/// device: the device id BC4711; the phone's settings then point at the stand-in's port.
		/// </summary>
		public static global::OfficeServer.Server FirstStart(string device, string office)
		{
			var server = Office(office, out int port);
			Phone(device, "", "type 3 BC4711", "tap 1", "quit");
			Ini(device, "Kommunikation", "serverport", port.ToString());
			return server;
		}

		public static string NewId(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
	}
}
