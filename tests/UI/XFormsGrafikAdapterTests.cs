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
		static IEnumerable<Element> Tree(Element root)
		{
			yield return root;
			foreach (var child in ((IElementController)root).LogicalChildren)
				foreach (var e in Tree(child))
					yield return e;
		}

		/// <summary>
		/// The weight entry page (CMengeEingabeKGM) on the main adapter: its title, the weight field,
		/// the button that adds the weight and the list of weights; a tap on the button adds the
		/// typed weight to the list.
		/// </summary>
		[Fact]
		public void PageShowsItsElementsAndAButtonTapReachesItsHandler()
		{
			var adapter = Screens.Session();
			BusinessLogik.CMengeEingabeKGM page = null;
			FormsTestPlatform.OnUiThread(() => page = BusinessLogik.CMengeEingabeKGM.ShowDialog(adapter, null, "Tour 4711", "", 100, 0.3, null));
			var shown = Tree(FormsTestPlatform.MainPage.Content).ToList();

			var title = Tree(NavigationPage.GetTitleView(FormsTestPlatform.MainPage)).OfType<Label>().Select(l => l.Text);
			Assert.Contains(title, t => t != null && t.Contains("Tour 4711"));
			var list = shown.OfType<WkListView>().Single();
			Assert.Empty(list.ItemsSource.Cast<object>());
			Assert.Equal("blank.svg", ((FileImageSource)shown.OfType<WKSvgImage>().First().Source).File);

			Screens.Type(page, "IDC_MENGEA", "12.5");
			FormsTestPlatform.OnUiThread(() => ((IButtonController)shown.OfType<WkButton>().Single(b => b.Text == "+")).SendClicked());

			Assert.Single(list.ItemsSource.Cast<object>());
			Assert.Equal("", shown.OfType<WkEditText>().Single().Text);
			FormsTestPlatform.OnUiThread(() => page.Dispose());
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

		/// <summary>
		/// A message box that closes by itself, answered before its time is up, whose handler shows
		/// the next message on the same box: the next message stays until it is answered.
		/// </summary>
		[Fact]
		public void AnsweredAutoCloseBoxLeavesTheNextMessageOpen()
		{
			var navigation = FormsTestPlatform.App.MainPage.Navigation;
			var box = FormsTestPlatform.MainPage.GrafikAdapter.CreateMessageBox();
			var called = new List<int>();

			FormsTestPlatform.OnUiThread(() => box.ShowMessageBoxAutoClose(0, "Title", "Message", 500, "B0",
				(s, e) => box.ShowMessageBox(0, "Title", "Next", "B1", (s1, e1) => called.Add(1), null, null, null, null), null, null, null, null));
			var first = navigation.ModalStack.Last();
			FormsTestPlatform.OnUiThread(() => ((IButtonController)Tree(first).OfType<Button>().Single()).SendClicked());
			var next = navigation.ModalStack.Last();
			System.Threading.Thread.Sleep(1000);
			FormsTestPlatform.OnUiThread(() => { });

			Assert.NotSame(first, next);
			Assert.Contains(next, navigation.ModalStack);
			FormsTestPlatform.OnUiThread(() => ((IButtonController)Tree(next).OfType<Button>().Single()).SendClicked());
			Assert.Equal(new[] { 1 }, called);
		}

		/// <summary>A group of several toolbar or menu bar elements takes one position, the next group the next one.</summary>
		[Fact]
		public void ToolBarGroupTakesOnePosition()
		{
			var adapter = FormsTestPlatform.MainPage.GrafikAdapter;
			var toolBar = new WkToolBar();
			IWkMenueElement[] group = null, next = null;
			FormsTestPlatform.OnUiThread(() =>
			{
				group = new[] { adapter.CreateMenueElement("left.png", true), adapter.CreateMenueElement("right.png", true) };
				next = new[] { adapter.CreateMenueElement("ok.png", true) };
			});

			toolBar.AddElement(group, null);
			toolBar.AddElement(next, null);

			Assert.Equal(2, toolBar.Count);
			Assert.Same(group, toolBar.GetElements(0));
			Assert.Same(next[0], toolBar.GetVisibleElement(1));

			var menueBar = new WkMenueBar();
			menueBar.AddElement(next, null);
			menueBar.InsertElement(group, null, 0);
			menueBar.AddElement(group, null);
			Assert.Equal(new[] { group, next, group }, menueBar.Cast<IWkMenueElement[]>());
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
