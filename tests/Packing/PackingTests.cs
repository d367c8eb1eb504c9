using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BusinessLogik;
using Tests.BusinessLogik;
using UITests;
using Valralix.RemotingUtils;
using Xunit;
using static UITests.Screens;

namespace PackingTests
{
	/// <summary>
	/// Loading: packing a package onto another from the loading list (CVpeLgtVerladen's
	/// menu action), through the packing screens, to the warehouse service (the office server
	/// stand-in on a free loopback port, whose log shows each call).
	/// </summary>
	[Collection("Forms UI")]
	public class PackingTests : IClassFixture<PrabordDBFixture>, IDisposable
	{
		const string Section = "LagfunkServer";
		readonly string m_Dir = Path.Combine(Path.GetTempPath(), "packing-" + Guid.NewGuid().ToString("N"));
		readonly global::OfficeServer.Server m_Server;
		readonly string m_strServerVorher, m_strPortVorher;
		readonly string m_V1 = NewId("V"), m_V2 = NewId("V");

		public PackingTests()
		{
			Session();
			m_Server = Office(m_Dir, out int port);
			var ini = WkSessionData.Instance.INI_Kommunikation;
			m_strServerVorher = ini.GetString(Section, "servername", null);
			m_strPortVorher = ini.GetString(Section, "serverport", null);
			ini.Set(Section, "servername", "127.0.0.1");
			ini.Set(Section, "serverport", port.ToString());
			// The warehouse session keeps its server once made; the next call makes a new one.
			Valralix.RemotingAdapter.CLagFunkSession.ResetRemote();
			// The loading list, as the reload after packing asks for it again (RF_LADELISTE).
			Serve("249", List());
		}

		public void Dispose()
		{
			CloseHost();
			Valralix.RemotingAdapter.CLagFunkSession.ResetRemote();
			var ini = WkSessionData.Instance.INI_Kommunikation;
			if (m_strServerVorher != null)
				ini.Set(Section, "servername", m_strServerVorher);
			if (m_strPortVorher != null)
				ini.Set(Section, "serverport", m_strPortVorher);
			m_Server.Dispose();
		}

		/// <summary>The warehouse service's answer to the function with that number.</summary>
		void Serve(string function, string xml) => File.WriteAllText(Path.Combine(m_Dir, "lagfunk", function + ".xml"), xml);

		/// <summary>An SQL answer of one column with one row (empty value: no row).</summary>
		static string SqlAnswer(string column, string value) =>
			"<MDE_Output><Status>1</Status><SQL>" + column + (value.Length > 0 ? "\\*" + value : "") + "\\*</SQL></MDE_Output>";

		string List() =>
			"<MDE_Output><Status>1</Status>" + string.Concat(new[] { m_V1, m_V2 }.Select(v =>
				"<Verpackung><BARCODE>" + v + "</BARCODE><TM_KURZBEZ>Karton</TM_KURZBEZ><VP_PLATZ>R1</VP_PLATZ><VERLADEN>0</VERLADEN><IS_TRAEGER></IS_TRAEGER></Verpackung>"))
			+ "</MDE_Output>";

		/// <summary>The warehouse calls logged by the server, function number and input.</summary>
		string[] Calls()
		{
			string log = Path.Combine(m_Dir, "records.log");
			return File.Exists(log) ? File.ReadAllLines(log).Select(l => l.Split('\t')).Where(f => f[1] == "SOAP").Select(f => f[2] + "\t" + f[3]).ToArray() : new string[0];
		}

		static T Until<T>(Func<T> value) where T : class
		{
			for (int n = 0; n < 200; n++)
			{
				T t = value();
				if (t != null)
					return t;
				System.Threading.Thread.Sleep(100);
			}
			throw new TimeoutException();
		}

		/// <summary>The dialog shown whose message starts with the text, once it is there.</summary>
		static Xamarin.Forms.ContentPage Question(string text)
		{
			Xamarin.Forms.ContentPage found = null;
			FormsTestPlatform.OnUiThread(() => found = Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack
				.OfType<Xamarin.Forms.ContentPage>().LastOrDefault(p => p.Content is Xamarin.Forms.StackLayout l
					&& l.Children.OfType<Xamarin.Forms.Label>().Any(t => t.Text.StartsWith(text))));
			return found;
		}

		/// <summary>OK of a packing screen (its OnOk is the source screen's).</summary>
		static void PressPackingOk(TourPackingSourceDlg page) =>
			FormsTestPlatform.OnUiThread(() => typeof(TourPackingSourceDlg).GetMethod("OnOk", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(page, new object[] { null, EventArgs.Empty }));

		/// <summary>The loading list of a stop of shuttle order S77/1, and its packing action.</summary>
		TourPackingSourceDlg OpenPacking()
		{
			var adapter = Session();
			var stop = new TourDataRec { TourPos = "1", CustomerName = "Meier", ShuttleOrderNo = "S77", ShuttleOrderSubNo = "1" };
			CVpeLgtVerladen page = null;
			FormsTestPlatform.OnUiThread(() =>
			{
				page = (CVpeLgtVerladen)CVpeLgtVerladen.ShowDialog(adapter, Host(adapter), "T1", "20240305", stop, List()).DoModalNotBlocking((s, r) => { });
			});
			Press(page, "OnVerdichten");
			return Assert.IsType<TourPackingSourceDlg>(Current);
		}

		/// <summary>
		/// A package not on a carrier, packed onto another package of the tour, is packed by the
		/// warehouse for the stop's shuttle order, and the list is loaded anew.
		/// </summary>
		[Fact]
		public void PackageIsPackedOntoTheTarget()
		{
			Serve("21", SqlAnswer("vp_parent_apnr", ""));
			Serve("134", "<MDE_Output><Status>1</Status></MDE_Output>");
			var source = OpenPacking();

			Type(source, "LT_TBVP", m_V1);
			PressPackingOk(source);
			var target = Until(() => Current as TourPackingTargetDlg);
			Type(target, "LT_TBVP", m_V2);
			PressPackingOk(target);

			Until(() => Calls().FirstOrDefault(c => c.StartsWith("249\t")));
			string packing = Calls().Single(c => c.StartsWith("134\t"));
			Assert.Contains("<QUELL_PLVP.vp_lgt_nve>" + m_V1 + "</QUELL_PLVP.vp_lgt_nve><ZIEL_PLVP.vp_lgt_nve>" + m_V2 + "</ZIEL_PLVP.vp_lgt_nve><Shuttle_PLAU.nr>S77</Shuttle_PLAU.nr>", packing);
			Assert.DoesNotContain(Calls(), c => c.StartsWith("135\t"));
		}

		/// <summary>
		/// A package already on a carrier: once the question is answered yes, it is split from its
		/// carrier first and only then packed onto the target.
		/// </summary>
		[Fact]
		public void PackedPackageIsSplitOffBeforeItIsPacked()
		{
			Serve("21", SqlAnswer("vp_parent_apnr", "A1"));
			Serve("134", "<MDE_Output><Status>1</Status></MDE_Output>");
			Serve("135", "<MDE_Output><Status>1</Status></MDE_Output>");
			var source = OpenPacking();

			Type(source, "LT_TBVP", m_V1);
			PressPackingOk(source);
			// The question, not the wait display before it (both are dialogs).
			var question = Until(() => Question("#76892"));
			FormsTestPlatform.OnUiThread(() => ((Xamarin.Forms.StackLayout)question.Content).Children.OfType<Xamarin.Forms.Button>().First().SendClicked());
			var target = Until(() => Current as TourPackingTargetDlg);
			Type(target, "LT_TBVP", m_V2);
			PressPackingOk(target);

			Until(() => Calls().FirstOrDefault(c => c.StartsWith("249\t")));
			var calls = Calls().Where(c => c.StartsWith("134\t") || c.StartsWith("135\t")).ToArray();
			Assert.Equal(2, calls.Length);
			Assert.Contains("<MDE_Input><PLVP.vp_lgt_nve>" + m_V1 + "</PLVP.vp_lgt_nve><Shuttle_PLAU.nr>", calls[0]);
			Assert.StartsWith("134\t", calls[1]);
		}

		/// <summary>
		/// Splitting a package off its carrier (the unpacking screen, as CVpeLgtVerladen opens it
		/// when the question is answered no): a split that the warehouse refuses shows its message
		/// and keeps the screen; the loading list is not told of a split.
		/// </summary>
		[Fact]
		public void RefusedSplitKeepsTheUnpackingScreen()
		{
			Serve("135", "<MDE_Output><Status>0</Status><Response><Text screen=\"MAIN\">gesperrt</Text></Response></MDE_Output>");
			var adapter = Session();
			TourUnpackingDlg unpacking = null;
			Interfaces.WkModalDlgResult result = null;
			FormsTestPlatform.OnUiThread(() =>
				unpacking = (TourUnpackingDlg)TourUnpackingDlg.ShowDialog(adapter, Host(adapter), m_V1, "S77", "1", null).DoModalNotBlocking((s, r) => result = r));

			Type(unpacking, "LT_TBTARGETVP", m_V2);
			PressOk(unpacking);

			Until(() => Question("gesperrt"));
			Assert.Contains(Calls(), c => c.StartsWith("135\t"));
			Assert.Null(result);
			Assert.Same(unpacking, Current);
		}

		/// <summary>The target must be another package of the tour: the source itself and unknown packages are refused.</summary>
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void TargetMustBeAnotherPackageOfTheTour(bool bSource)
		{
			Serve("21", SqlAnswer("vp_parent_apnr", ""));
			var source = OpenPacking();
			Type(source, "LT_TBVP", m_V1);
			PressPackingOk(source);
			var target = Until(() => Current as TourPackingTargetDlg);

			Type(target, "LT_TBVP", bSource ? m_V1 : NewId("V"));
			PressPackingOk(target);

			var error = Until(() => Question("#73040"));
			FormsTestPlatform.OnUiThread(() => ((Xamarin.Forms.StackLayout)error.Content).Children.OfType<Xamarin.Forms.Button>().First().SendClicked());
			Assert.Null(target.Barcode);
			Assert.Same(target, Current);
		}
	}
}
