/*
 * Builds the navigation root around one MainPage, gives that page the injected business module,
 * the OS adapter and a graphics adapter that wraps the page, and loads the standard language table
 * from an embedded resource. On start, the business module is started off the UI thread with the
 * graphics, database and OS adapters. A handler re-applies the theme when the system theme changes
 * while the app setting follows the system. Resume is passed on to the module.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalreRio;
using Interfaces;
using WkDbInterface;
using CF = PriveVel;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace PriveVel
{
    public partial class App : Application
    {
        private readonly IStartableModule _startableModule;
        private readonly IWkOs _osAdapter;
        private readonly IWkDbConnectionFactory _dbAdapter;
        private readonly IWkGrafik _grafikAdapter;

        public App(IStartableModule businessImpl, IWkOs osAdapter, IWkDbConnectionFactory dbAdapter)
        {
            // Set before InitializeComponent and before any page is created, so the Brush feature
            // flag is already in place when controls are built.
            Device.SetFlags(new string[] { "Brush_Experimental" });

            InitializeComponent();
            var page = new MainPage();
            MainPage = new NavigationPage(page);

            _startableModule = businessImpl;
            _osAdapter = osAdapter;
            _dbAdapter = dbAdapter;

            //initialize globals
            _grafikAdapter = new XFormsGrafikAdapter(page);

            // Temp workaround to bind RootPage
            page.BusinessImplementierung = businessImpl;
            page.GrafikAdapter = _grafikAdapter;
            page.OsAdapter = osAdapter;

            CWKLNG.WKT_load_lng(CWKLNG.STANDARD, typeof(App).Assembly.GetManifestResourceStream("PriveVel.Resources.deu.wkt"), true);
        }

        protected override void OnStart()
        {
            // StartModule runs on a pool thread, so OnStart returns without waiting for it, and
            // the theme subscription below is made in the meantime.
            Task.Run(() =>
            {
                _startableModule.StartModule(_grafikAdapter, _dbAdapter, _osAdapter);
            });

            SubscribeOnSystemThemeChange();
        }

        private void SubscribeOnSystemThemeChange()
        {
            Application.Current.RequestedThemeChanged += (s, a) =>
            {
                // The event may arrive off the main thread, so the theme is re-initialised on the
                // main thread. This happens only when the app setting is System; any other app
                // theme is left unchanged.
                Device.InvokeOnMainThreadAsync(() =>
                {
                    if (WkEnvironment.Instance.AppTheme == AppTheme.System)
                    {
                        XFormsWkResources.Instance.InitTheme(WkEnvironment.Instance.AppTheme);
                    }
                });
            };
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
            _startableModule.OnResume();
        }
    }
}
