/*
 * Three resource dictionaries fill themselves from XML assets under "Res". Each constructor reads
 * its file through the IAssetService resolved from the DependencyService and parses the text with
 * LoadFromXaml. The two themes are lazy singletons reached through Instance, while StaticResources
 * can be built any number of times.
 */
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriveVel.Interfaces;

namespace PriveVel.Resources
{
#pragma warning disable CS0618 // Typ oder Element ist veraltet
    public class DarkTheme : ResourceDictionary
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the path is ready when the
        /// constructor reads it.
        /// </summary>
        readonly string XmlFileName = System.IO.Path.Combine("Res", "DarkTheme.xml");

        private DarkTheme()
        {
            var srvAsset = DependencyService.Resolve<IAssetService>();
            var theResource = srvAsset.Read(XmlFileName);
            this.LoadFromXaml(theResource);
        }

        /// <summary>
        /// Lazy with its default mode builds the theme once, even on concurrent first access. If
        /// the read or parse throws, the exception is cached and rethrown on every later Instance
        /// access.
        /// </summary>
        private static readonly Lazy<DarkTheme> lazyInstance = new Lazy<DarkTheme>(() => new DarkTheme());
        public static DarkTheme Instance => lazyInstance.Value;
    }

    public class LightTheme : ResourceDictionary
    {
        readonly string XmlFileName = System.IO.Path.Combine("Res", "LightTheme.xml");

        private LightTheme()
        {
            var srvAsset = DependencyService.Resolve<IAssetService>();
            var theResource = srvAsset.Read(XmlFileName);
            this.LoadFromXaml(theResource);
        }

        private static readonly Lazy<LightTheme> lazyInstance = new Lazy<LightTheme>(() => new LightTheme());
        public static LightTheme Instance => lazyInstance.Value;
    }

    public class StaticResources : ResourceDictionary
    {
        readonly string XmlFileName = System.IO.Path.Combine("Res", "StaticResources.xml");

        public StaticResources()
        {
            var srvAsset = DependencyService.Resolve<IAssetService>();
            var theResource = srvAsset.Read(XmlFileName);
            this.LoadFromXaml(theResource);
        }
    }
#pragma warning restore CS0618 // Typ oder Element ist veraltet
}
