/*
 * An abstract base for image controls: subclasses provide saving, byte conversion and intrinsic
 * size, and this class handles loading from files and visibility. The LoadImageFromFile overloads
 * take a bare file name and reject any slash or backslash. Names without a folder resolve to the
 * drawable directory, and all overloads end in one that adds a trailing slash and hands path,
 * name, size setting and cache flag to FileImageCustomSource.FromFile. A static string-keyed
 * Hashtable is shared by every instance, and DeleteImgFromContainer removes entries from it by
 * prefix.
 */
using System;
using Interfaces;
using System.Collections;
using System.Drawing;
using JalreRio;
using PriveVel.Utils;
using Xamarin.Forms;
using Thread = PriveVel.Utils.Thread;


namespace PriveVel.Controls
{
    public abstract class WkImage: Xamarin.Forms.Image,IWkImage
    {
        /// <summary>
        /// Static, so its entries are shared across all WkImage instances, and deleting from one
        /// affects every image.
        /// </summary>
        protected static Hashtable m_Uricontainer=new Hashtable();
        
        public abstract long SaveImage(string filename);
        public abstract long SaveImage(string filename, IWkLineCashe elem);
        public abstract byte[] ToByteArr(int limit);
        public abstract byte[][] ToByteArrBW(out int widthInBytes, out int heightInBits, double scalefactor, int contrastLimit);
        public abstract int GetIntrinsicWidth();
        public abstract int GetIntrinsicHeight();

        public void Visible(bool visible)
        {
            Thread.RunOnUiThread(() =>
            {
                IsVisible = visible;
            });
        }

        public int DeleteImgFromContainer(string path, string imgFileName)
        {
            if (string.IsNullOrEmpty(path)) return -1;
            var searchFor = path;
            // With a file name, the prefix becomes path, a separator and the name, so every key
            // starting with that combination matches, not only one exact key.
            if (!string.IsNullOrEmpty(imgFileName)) searchFor += CWKLNG.NOWKT("§") + imgFileName;
            var removeAbleKeys = new System.Collections.Generic.HashSet<string>();
            foreach (var key in m_Uricontainer.Keys)
            {
                if (((string)key).StartsWith(searchFor)) removeAbleKeys.Add((string)key);
            }
            // Keys are collected first and removed afterwards, because removing from a Hashtable
            // while enumerating its keys throws InvalidOperationException.
            foreach (var removekey in removeAbleKeys)
            {
                m_Uricontainer.Remove(removekey);
            }
            // Returns the number removed, 0 when nothing matched, and -1 earlier for an empty
            // path.
            return removeAbleKeys.Count;
        }

        public bool LoadImageFromFile(string imgFileName)
        {
            if (imgFileName.Contains(CWKLNG.NOWKT("/")) || imgFileName.Contains(CWKLNG.NOWKT("\\")))
                throw new JalreRio.WkException(CWKLNG.NOWKT("LoadImageFromFile: imgFileName darf nur einen Filenamen und keinen Pfad beinhalten"));
            // A bare file name resolves against the drawable directory, with no suffix, a resize
            // factor of 1.0 and caching on.
            return LoadImageFromFile(WkEnvironment.Instance.GetDrawableDir(), imgFileName);
        }
        public bool LoadImageFromFile(string path, string imgFileName, bool doCache)
        {
            return LoadImageFromFile(path, imgFileName, "", 1.0, doCache);
        }

        public bool LoadImageFromFile(string imgFileName, bool doCache)
        {
            if (imgFileName.Contains(CWKLNG.NOWKT("/")) || imgFileName.Contains(CWKLNG.NOWKT("\\")))
                throw new JalreRio.WkException(CWKLNG.NOWKT("LoadImageFromFile: imgFileName darf nur einen Filenamen und keinen Pfad beinhalten"));
            return LoadImageFromFile(WkEnvironment.Instance.GetDrawableDir(), imgFileName, doCache);
        }
        public bool LoadImageFromFile(string path, string imgFileName)
        {
            return LoadImageFromFile(path, imgFileName, "");
        }

        public void SetImage(object image)
        {
        }

        private int DeleteImgFromContainer(String strIdent)
        {
            if (!m_Uricontainer.ContainsKey(strIdent)) return 0; else m_Uricontainer.Remove(strIdent);
            return 1;
        }

        public bool LoadImageFromFile(string path, string imgFileName, string suffix)
        {
            // The literal 1.0 selects the double resize-factor overload, not the int maximum-size
            // one.
            return LoadImageFromFile(path, imgFileName, suffix, 1.0);
        }
        public bool LoadImageFromFile(string path, string imgFileName, string suffix, int maxImageSize)
        {
            return LoadImageFromFile(path, imgFileName, suffix, maxImageSize, true);
        }
        public bool LoadImageFromFile(string path, string imgFileName, string suffix, int maxImageSize, bool doCache)
        {
            if (string.IsNullOrEmpty(imgFileName)) return false;
            if (imgFileName.Contains(CWKLNG.NOWKT("/")) || imgFileName.Contains(CWKLNG.NOWKT("\\"))) 
                throw new JalreRio.WkException(CWKLNG.NOWKT("LoadImageFromFile: imgFileName darf nur einen Filenamen und keinen Pfad beinhalten"));
            // Adds the separator when it is missing, so "img" and "a.png" become "img/" plus
            // "a.png"; a path that already ends in "/" is left as is.
            if (!path.EndsWith(CWKLNG.NOWKT("/"))) path += CWKLNG.NOWKT("/");
            this.Source = FileImageCustomSource.FromFile(path, imgFileName, maxImageSize, doCache);
            // Returns true once Source is assigned; an empty file name returns false before any
            // source is set.
            return true;
        }
        public bool LoadImageFromFile(string path,string imgFileName, string suffix, double resizeFactor)
        {
            return LoadImageFromFile(path, imgFileName, suffix, resizeFactor, true);
        }
        public bool LoadImageFromFile(string path, string imgFileName, string suffix, double resizeFactor, bool doCache)
        {
            if (string.IsNullOrEmpty(imgFileName)) return false;
            if (imgFileName.Contains(CWKLNG.NOWKT("/")) || imgFileName.Contains(CWKLNG.NOWKT("\\"))) 
                throw new JalreRio.WkException(CWKLNG.NOWKT("LoadImageFromFile: imgFileName darf nur einen Filenamen und keinen Pfad beinhalten"));
            if (!path.EndsWith(CWKLNG.NOWKT("/"))) path += CWKLNG.NOWKT("/");
            // Same as the int overload except that a resize factor rather than a maximum size is
            // passed to FromFile.
            this.Source = FileImageCustomSource.FromFile(path, imgFileName, resizeFactor, doCache);
            return true;
        }

        
        
    }
}
