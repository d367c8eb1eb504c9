/*
 * Copies an image, named by file name, into the drawable directory from the first source that has
 * it. ExportImage tries four sources in order and stops at the first success: a per-brand folder
 * under the writable app home, an SVG from the platform drawables, a resource embedded in the App
 * assembly, and an SVG asset. Each source writes through one of the two WriteToDrawableDir
 * overloads, which overwrite any existing file. A result of false means no source had the name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using PriveVel.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;
using WkEnv = JalreRio.WkEnvironment;

namespace PriveVel.Utils
{
    
    public abstract class BaseImageService
    {
        public virtual bool ExportImage(string filename)
        {
            if (TryLoadFromCompanyBrandDir(filename))
                return true;
            
            if (TryLoadSvgFromDrawable(filename))
                return true;

            if (TryLoadFromEmbeddedResources(filename))
                return true;

            if (TryLoadSvgFromAsset(filename))
                return true;
            
            return false;
        }

        private bool TryLoadFromCompanyBrandDir(string fileName)
        {
            // The folder comes from the "Current" preference. When that is unset, Path.Combine
            // skips the empty part and the file is looked up directly under the app home.
            string fn = System.IO.Path.Combine(WkEnv.Instance.GetResidentWritableAppHome(), Preferences.Get("Current", string.Empty), fileName);
            if (!JalreRio.WkFileUtils.Exists(fn))
            {
                return false;
            }

            byte[] data = System.IO.File.ReadAllBytes(fn);
            WriteToDrawableDir(fileName, data);
            return true;
        }

        private bool TryLoadSvgFromDrawable(string fileName)
        {
            // The extension test is case-sensitive, so a name ending in .SVG is passed over by
            // both SVG steps.
            if (System.IO.Path.GetExtension(fileName) != ".svg")
                return false;
            // A resolve or read that returns null makes this step return false.
            var stream = Xamarin.Forms.DependencyService.Resolve<IAssetService>()?.ReadStreamFromDrawable(fileName);
            if (stream == null)
                return false;
            using (var reader = new System.IO.StreamReader(stream))
            {
                WriteToDrawableDir(fileName, reader.ReadToEnd());            
                return true;
            }
        }

        private bool TryLoadSvgFromAsset(string fileName)
        {
            if (System.IO.Path.GetExtension(fileName) != ".svg")
                return false;
            string data = DependencyService.Resolve<IAssetService>()?.Read(fileName);
            if (string.IsNullOrEmpty(data))
                return false;
            WriteToDrawableDir(fileName, data);
            return true;
        }

        private bool TryLoadFromEmbeddedResources(string filename)
        {
            var thisAssembly = typeof(App).Assembly;
            // Resource names are matched by substring and the first match wins, so logo.png also
            // matches a resource whose name ends in mylogo.png.
            var resourceID = thisAssembly.GetManifestResourceNames().FirstOrDefault(x => x.Contains(filename));
            if (!string.IsNullOrEmpty(resourceID))
            {
                using (var stream = thisAssembly.GetManifestResourceStream(resourceID))
                using (var ms = new MemoryStream())
                {
                    stream.CopyTo(ms);
                    WriteToDrawableDir(filename, ms.ToArray());
                    return true;
                }
            }

            return false;
        }

        private void WriteToDrawableDir(string fileName, string content)
        {
            string filePath = System.IO.Path.Combine(WkEnv.Instance.GetDrawableDir(), fileName);
            var dir = System.IO.Path.GetDirectoryName(filePath);
            // Missing parent folders are created first, because File.WriteAllText throws when the
            // folder does not exist.
            if (!System.IO.Directory.Exists(dir))
                System.IO.Directory.CreateDirectory(dir);
            System.IO.File.WriteAllText(filePath, content);
        }

        private void WriteToDrawableDir(string fileName, byte[] content)
        {
            string filePath = System.IO.Path.Combine(WkEnv.Instance.GetDrawableDir(), fileName);
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filePath));
            System.IO.File.WriteAllBytes(filePath, content);
        }
    }

}
