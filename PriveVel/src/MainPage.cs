/*
 * Hosts the app's page and routes the platform back button through the business module, asking the
 * user before the app exits. The adapter properties are set from outside after construction, and
 * OnAppearing marks the OS adapter as shown.
 */
using WkBase;
using Interfaces;
using JalreRio;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using WkEnv = JalreRio.WkEnvironment;

namespace PriveVel
{
    public partial class MainPage : ContentPage
    {
        public IWkGrafik GrafikAdapter { get; set; }
        public IStartableModule BusinessImplementierung { get; set; }

        public IWkOs OsAdapter { get; set; }
        
        public MainPage()
        {
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (OsAdapter != null)
                OsAdapter.IsAppeared = true;
        }

        /// <summary>
        /// Always returns true, so the platform's default back handling never runs; the app is left
        /// only through FinishApp after the user confirms. When the module returns false from
        /// BackPressed, the press is consumed and no question appears. GrafikAdapter is used
        /// without a null check and must be set first.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            WkEnv.Instance?.Logger.log(CWKLNG.NOWKT("WkActivity OnBackPressed()"));
            WkEnv.Instance?.Logger.Flush();
            string ExitMessage = string.Empty;
            if (BusinessImplementierung != null)
            {
                bool exit = BusinessImplementierung.BackPressed();
                WkEnv.Instance?.Logger.log(CWKLNG.NOWKT("WkActivity OnBackPressedA"));
                if (!exit)
                {
                    return true;
                }
                else
                {
                    ExitMessage = BusinessImplementierung.GetExitMessage();
                }
            }


            if (string.IsNullOrEmpty(ExitMessage))
            {
                ExitMessage = LNG.DE(CWKLNG.WKT_(72898));
            }

            WkEnv.Instance?.Logger.log(CWKLNG.NOWKT("WkActivity OnBackPressedB"));
            GrafikAdapter.ShowQuestion(ExitMessage,
                (s, e) =>
            {
                BusinessImplementierung.CleanUpForExit();
                OsAdapter.FinishApp(0, 20);
            },
                (s, e) => { });
            
            return true;
        }
    }
}
