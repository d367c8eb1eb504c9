using System;
using System.Collections.Generic;
using System.Linq;
using Interfaces;
using JalreRio;
using PageBase;
using PriveVel;
using PriveVel.Controls;
using Xamarin.Forms;
using Xunit;

namespace UITests
{
	/// <summary>
	/// The Forms UI layer as the business pages drive it: a page built through IWkGrafik shows its
	/// elements, a tap reaches the page's handler, and the theme switch swaps the colours.
	/// </summary>
	[Collection("Forms UI")]
	public class XFormsGrafikAdapterTests
	{
		/// <summary>A page built the way the business pages build theirs (CMDEPage helpers).</summary>
		class TourPage : CMDEPage
		{
			public int OkClicks;

			public TourPage(IWkGrafik grafikAdapter) : base(grafikAdapter, 700, null, false)
			{
				InitializePage();
			}

			public override void InitializePage()
			{
				SetTitel("Tour 4711");
				RootElement = AddEditBox("IDC_TOUR", PlaceNotSpecified, Size_WrapContent, "4711", NullWkEventHandler);
				AddButton("IDC_OK", BelowPreviousElement, Size_WrapContent, "OK", new WkEventHandler((s, e) => OkClicks++));
				var table = new System.Data.DataTable();
				table.Columns.Add("ID");
				table.Columns.Add("NAME");
				table.Rows.Add("1", "Berlin");
				table.Rows.Add("2", "Hamburg");
				var rows = new WkArray<System.Data.DataRow>();
				rows.SetData(table.Select());
				AddListView("IDC_STOPS", BelowPreviousElement, Size_WrapContent, new WkElementContent("Stops"),
					m_GrafikAdapter.CreateDataRowAdapter(rows, NullWkEventHandler, new[] { "ID" }));
				ResumePageLayout(RootElement);
			}

			public override void SetActionBar(string dlgTitel)
			{
				IWkActionBarStandard ab = m_GrafikAdapter.CreateActionbarStandard(dlgTitel);
				ab.SetTitle(DialogNummer, dlgTitel);
				ab.SetActionBar();
			}

			public override void OnDestroy() { }

			public override void OnCancel(object sender, EventArgs args) { }
		}

		static IEnumerable<Element> Tree(Element root)
		{
			yield return root;
			foreach (var child in ((IElementController)root).LogicalChildren)
				foreach (var e in Tree(child))
					yield return e;
		}

		/// <summary>The one page on the main adapter (element names are unique per adapter).</summary>
		static readonly Lazy<TourPage> s_TourPage = new Lazy<TourPage>(() =>
		{
			TourPage page = null;
			FormsTestPlatform.OnUiThread(() => page = new TourPage(FormsTestPlatform.MainPage.GrafikAdapter));
			return page;
		});

		static TourPage ShowTourPage() => s_TourPage.Value;

		[Fact]
		public void PageShowsTitleEntryButtonAndList()
		{
			ShowTourPage();
			var page = FormsTestPlatform.MainPage;

			var title = Tree(NavigationPage.GetTitleView(page)).OfType<Label>().Select(l => l.Text);
			Assert.Contains(title, t => t != null && t.Contains("Tour 4711"));
			var shown = Tree(page.Content).ToList();
			Assert.Equal("4711", shown.OfType<WkEditText>().Single().Text);
			Assert.Equal("OK", shown.OfType<WkButton>().Single().Text);
			Assert.Equal(2, shown.OfType<WkListView>().Single().ItemsSource.Cast<object>().Count());
			Assert.Equal("blank.svg", ((FileImageSource)shown.OfType<WKSvgImage>().First().Source).File);
		}

		[Fact]
		public void TapOnButtonReachesHandler()
		{
			var tourPage = ShowTourPage();
			var button = Tree(FormsTestPlatform.MainPage.Content).OfType<WkButton>().Single();
			int before = tourPage.OkClicks;

			FormsTestPlatform.OnUiThread(() => ((IButtonController)button).SendClicked());

			Assert.Equal(before + 1, tourPage.OkClicks);
		}

		[Fact]
		public void ThemeSwitchLoadsOtherThemesColours()
		{
			var resources = FormsTestPlatform.App.Resources;
			var light = (Color)resources["BgPrimaryColor"];

			FormsTestPlatform.OnUiThread(() => WkEnvironment.Instance.OnAppThemeChanged(AppTheme.Dark));
			var dark = (Color)resources["BgPrimaryColor"];
			FormsTestPlatform.OnUiThread(() => WkEnvironment.Instance.OnAppThemeChanged(AppTheme.Light));

			Assert.Equal(Color.FromHex("#121212"), dark);
			Assert.Equal(Color.FromHex("#F2F2F2"), light);
			Assert.Equal(light, (Color)resources["BgPrimaryColor"]);
		}

		/// <summary>
		/// A message box is a page with one button per given text; a tap closes it and runs the
		/// handler of that button.
		/// </summary>
		[Theory]
		[InlineData(1, 0)]
		[InlineData(2, 1)]
		[InlineData(3, 2)]
		public void MessageBoxButtonRunsItsHandler(int buttons, int tapped)
		{
			var navigation = FormsTestPlatform.App.MainPage.Navigation;
			var called = new List<int>();
			string Text(int i) => i < buttons ? "B" + i : null;
			EventHandler Handler(int i) => (s, e) => called.Add(i);

			FormsTestPlatform.OnUiThread(() => FormsTestPlatform.MainPage.GrafikAdapter.CreateMessageBox().ShowMessageBox(0, "Title", "Message",
				Text(0), Handler(0), Text(1), Handler(1), Text(2), Handler(2)));
			var dialog = navigation.ModalStack.Last();
			var shownButtons = Tree(dialog).OfType<Button>().ToList();
			FormsTestPlatform.OnUiThread(() => ((IButtonController)shownButtons[tapped]).SendClicked());

			Assert.Equal(buttons, shownButtons.Count);
			Assert.Equal(new[] { tapped }, called);
			Assert.DoesNotContain(dialog, navigation.ModalStack);
		}

		/// <summary>The radio-button choice (as the settings page offers the theme): another item hands it on and closes the popup.</summary>
		[Fact]
		public void RadioButtonChoiceHandsOnOtherItem()
		{
			var navigation = FormsTestPlatform.App.MainPage.Navigation;
			var chosen = new List<string>();

			FormsTestPlatform.OnUiThread(() => FormsTestPlatform.MainPage.GrafikAdapter.ShowRadioButtonsPopup(new[] { "System", "App" }, "System", chosen.Add));
			var popup = navigation.ModalStack.Last();
			var radios = Tree(popup).OfType<RadioButton>().ToList();
			Assert.Equal(new[] { true, false }, radios.Select(r => r.IsChecked));
			FormsTestPlatform.OnUiThread(() => radios[1].IsChecked = true);

			Assert.Equal(new[] { "App" }, chosen);
			Assert.DoesNotContain(popup, navigation.ModalStack);
		}
	}
}
