/*
 * An image source that names a file by directory and file name, with a maximum size, resize
 * factor, suffix and cache flag, all held as bindable properties. The factories fill these in, and
 * MkeImgIdent joins some of them into a text key. Only a change of File raises OnSourceChanged.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PriveVel.Utils
{
    public class FileImageCustomSource : ImageSource
    {
        public static BindableProperty DirectoryProperty = BindableProperty.Create(nameof(Directory), typeof(string), typeof(FileImageCustomSource), default(string));

        public string Directory
        {
            get { return (string)GetValue(DirectoryProperty); }
            set { SetValue(DirectoryProperty, value); }
        }

        public static readonly BindableProperty FileProperty = BindableProperty.Create(nameof(File), typeof(string), typeof(FileImageSource), default(string));

        public static BindableProperty MaxImageSizeProperty = BindableProperty.Create(nameof(MaxImageSize), typeof(int), typeof(FileImageCustomSource), 0);

        public int MaxImageSize
        {
            get { return (int)GetValue(MaxImageSizeProperty); }
            set { SetValue(MaxImageSizeProperty, value); }
        }

        public static BindableProperty ResizeFactorProperty = BindableProperty.Create(nameof(ResizeFactor), typeof(double), typeof(FileImageCustomSource), 0d);

        public double ResizeFactor
        {
            get { return (double)GetValue(ResizeFactorProperty); }
            set { SetValue(ResizeFactorProperty, value); }
        }

        public static BindableProperty SuffixProperty = BindableProperty.Create(nameof(Suffix), typeof(string), typeof(FileImageCustomSource), default(string));

        public string Suffix
        {
            get { return (string)GetValue(SuffixProperty); }
            set { SetValue(SuffixProperty, value); }
        }

        public static BindableProperty DoCacheProperty = BindableProperty.Create(nameof(DoCache), typeof(bool), typeof(FileImageCustomSource), false);

        public bool DoCache
        {
            get { return (bool)GetValue(DoCacheProperty); }
            set { SetValue(DoCacheProperty, value); }
        }

        /// <summary>
        /// A source with a directory but no file name still counts as empty.
        /// </summary>
        public override bool IsEmpty => string.IsNullOrEmpty(File);

        public string File
        {
            get { return (string)GetValue(FileProperty); }
            set { SetValue(FileProperty, value); }
        }

        /// <summary>
        /// Loading cannot be cancelled here; the task is already complete and reports false.
        /// </summary>
        public override Task<bool> Cancel()
        {
            return Task.FromResult<bool>(false);
        }

        public override string ToString()
        {
            return $"File: {File}";
        }

        public FileImageCustomSource()
        {
        }

        /// <summary>
        /// An int third argument selects this overload, which keeps ResizeFactor at 1 and stores
        /// the size limit, e.g. FromFile(dir, "a.png", 200).
        /// </summary>
        public static ImageSource FromFile(string path, string file, int maxImageSize = 0, bool doCache = true)
        {
            return new FileImageCustomSource { Directory = path, File = file, ResizeFactor = 1, MaxImageSize = maxImageSize, DoCache = doCache };
        }

        /// <summary>
        /// A double third argument selects this overload, which leaves MaxImageSize at 0, e.g.
        /// FromFile(dir, "a.png", 0.5).
        /// </summary>
        public static ImageSource FromFile(string path, string file, double resizeFactor = 1, bool doCache = true)
        {
            return new FileImageCustomSource { Directory = path, File = file, ResizeFactor = resizeFactor, MaxImageSize = 0, DoCache = doCache };
        }

        /// <summary>
        /// One trailing slash or backslash is cut off, so "img/" and "img" give the same key, and a
        /// null Directory or Suffix adds nothing. For example, Directory "img/", File "a.png", no
        /// Suffix and ResizeFactor 1 give "img§a.png§§1". MaxImageSize and DoCache are not part of
        /// the key, and the double is formatted with the current culture.
        /// </summary>
        public string MkeImgIdent()
        {
            string dir = Directory ?? "";
            if (dir.EndsWith("/") || dir.EndsWith("\\"))
                dir = JalreRio.StringUtils.Substring(dir, 0, dir.Length - 1);
            return dir + "§" + File + "§" + Suffix + "§" + "" + ResizeFactor;
        }

        /// <summary>
        /// Changes to Directory, Suffix or the size values do not raise a source change; only File
        /// does.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            if (propertyName == FileProperty.PropertyName)
                OnSourceChanged();
            base.OnPropertyChanged(propertyName);
        }

    }
}
