using System;
using BusinessLogik;
using JalreRio;
using Tests.BusinessLogik;
using UITests;
using Xunit;
using static UITests.Screens;

namespace DroidTests
{
    /// <summary>A combo box as the phone draws it: its renderer's spinner hands the driver's choice to the screen.</summary>
    [Collection("Forms UI")]
    public class ComboBoxTests : IClassFixture<PrabordDBFixture>, IDisposable
    {
        public void Dispose() => CloseHost();

        /// <summary>A receipt's category chosen on the spinner runs the category's handler (no quantity for it) and is the one stored.</summary>
        [Fact]
        public void CategoryChosenOnTheSpinnerIsStored()
        {
            var adapter = Session();
            string tour = NewId("T");
            CBcSetup.Instance.m_strTourID = tour;
            CBeleg page = null;
            FormsTestPlatform.OnUiThread(() => page = (CBeleg)CBeleg.ShowDialog(adapter, Host(adapter), "").DoModalNotBlocking((s, r) => { }));

            var combo = (PriveVel.Controls.WkComboBox)page.GetElement("IDC_COMBO_KATEGORIE");
            FormsTestPlatform.OnUiThread(() =>
                ((PriveVel.Droid.Renderers.WkComboBoxRenderer)Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(combo, PriveVel.Droid.WkActivity.Instance)).Control.SetSelection(3));
            Assert.False(((Xamarin.Forms.VisualElement)page.GetElement("IDC_TXT_MENGE")).IsEnabled);
            Type(page, "IDC_BETRAG", "7");
            PressOk(page);

            Assert.Equal(3, QueryInt("BELEG_KATEGORIE_ID", "SELECT BELEG_KATEGORIE_ID FROM Belege WHERE BELEG_TOUR_ID = ?", tour));
        }
    }
}
