using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Interfaces;

namespace WkAndroidComponents
{
    /// <summary>
    /// Helpers around the device: broadcasts to scanner services, running apps, mounts, memory and
    /// CPU data from /proc, shell commands and saving bitmaps.
    /// </summary>
    public static class CAndroidUtils
    {
        public static void BroadcastIntent(string action, string extraKey, string extraValue)
        {
            var intent = new Intent();
            intent.SetAction(action);
            intent.PutExtra(extraKey, extraValue);
            Application.Context.SendBroadcast(intent);
        }

        public static void BroadcastIntent(string action, string extraKey, int extraValue)
        {
            var intent = new Intent();
            intent.SetAction(action);
            intent.PutExtra(extraKey, extraValue);
            Application.Context.SendBroadcast(intent);
        }

        /// <summary>
        /// One intent carries every key with the value at the same index.
        /// </summary>
        public static void BroadcastIntent(string action, string[] extraKeys, int[] extraValues)
        {
            var intent = new Intent();
            intent.SetAction(action);
            for (int i = 0; i < extraKeys.Length && i < extraValues.Length; i++)
                intent.PutExtra(extraKeys[i], extraValues[i]);
            Application.Context.SendBroadcast(intent);
        }

        public static void BroadcastIntent(string action, string[] extraKeys, string[] extraValues)
        {
            var intent = new Intent();
            intent.SetAction(action);
            for (int i = 0; i < extraKeys.Length && i < extraValues.Length; i++)
                intent.PutExtra(extraKeys[i], extraValues[i]);
            Application.Context.SendBroadcast(intent);
        }

        /// <summary>
        /// Number of running processes whose name is the package name (0: not running).
        /// </summary>
        public static int IsAppRunning(string packageName)
        {
            var am = ActivityManager.FromContext(Application.Context);
            var processes = am.RunningAppProcesses;
            if (processes == null)
                return 0;
            int count = 0;
            foreach (ActivityManager.RunningAppProcessInfo p in processes)
            {
                if (p.ProcessName == packageName)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Mount points of removable storage: the folders under /storage other than the emulated
        /// (internal) one.
        /// </summary>
        public static string[] GetExternalMounts()
        {
            var list = new List<string>();
            var internalStorage = Android.OS.Environment.ExternalStorageDirectory;
            var storage = internalStorage.ParentFile?.ParentFile;
            if (storage == null || !storage.IsDirectory)
                return list.ToArray();
            foreach (var dir in storage.ListFiles())
            {
                if (dir.IsDirectory && dir.Name != "emulated" && dir.Name != "self")
                    list.Add(dir.AbsolutePath);
            }
            return list.ToArray();
        }

        /// <summary>
        /// The lines "key: value" of /proc/meminfo.
        /// </summary>
        public static Hashtable MemInfo()
        {
            return ReadProcFile("/proc/meminfo");
        }

        /// <summary>
        /// The lines "key: value" of /proc/cpuinfo (for several cores the last one's values).
        /// </summary>
        public static Hashtable CPUInfo()
        {
            return ReadProcFile("/proc/cpuinfo");
        }

        static Hashtable ReadProcFile(string path)
        {
            var ht = new Hashtable();
            try
            {
                foreach (var line in System.IO.File.ReadAllLines(path))
                {
                    int colon = line.IndexOf(':');
                    if (colon <= 0)
                        continue;
                    ht[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            return ht;
        }

        /// <summary>
        /// Runs a shell command: null when it could not be run, else its output ("" for none).
        /// </summary>
        public static object OsCmd(string strCmd)
        {
            try
            {
                var process = Java.Lang.Runtime.GetRuntime().Exec(strCmd);
                if (process.WaitFor() == 127)
                    return null;
                using (var reader = new StreamReader(process.InputStream))
                    return reader.ReadToEnd();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes the bitmap to the file; the file's length, or -1 when it could not be written.
        /// </summary>
        public static long SaveImage(string filename, Bitmap bmp, Bitmap.CompressFormat format, int quality = 100)
        {
            if (bmp == null || string.IsNullOrEmpty(filename))
                return -1;
            try
            {
                using (var fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
                {
                    if (!bmp.Compress(format, quality, fs))
                        return -1;
                }
                return new FileInfo(filename).Length;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public static Bitmap DrawableToBitmap(Drawable drawable)
        {
            if (drawable == null)
                return null;
            if (drawable is BitmapDrawable bd && bd.Bitmap != null)
                return bd.Bitmap;
            int width = drawable.IntrinsicWidth > 0 ? drawable.IntrinsicWidth : 1;
            int height = drawable.IntrinsicHeight > 0 ? drawable.IntrinsicHeight : 1;
            var bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            var canvas = new Canvas(bitmap);
            drawable.SetBounds(0, 0, canvas.Width, canvas.Height);
            drawable.Draw(canvas);
            return bitmap;
        }

        /// <summary>
        /// The drawable at the drawing's size with the drawn strokes on it; a point (255, 255) in
        /// the cache ends a stroke.
        /// </summary>
        public static Bitmap DrawableToBitmap(Drawable drawable, IWkLineCashe elem)
        {
            int width = elem.width > 0 ? elem.width : (drawable?.IntrinsicWidth > 0 ? drawable.IntrinsicWidth : 1);
            int height = elem.height > 0 ? elem.height : (drawable?.IntrinsicHeight > 0 ? drawable.IntrinsicHeight : 1);
            var bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            var canvas = new Canvas(bitmap);
            canvas.DrawColor(Color.White);
            if (drawable != null)
            {
                drawable.SetBounds(0, 0, width, height);
                drawable.Draw(canvas);
            }
            var paint = new Paint { Color = Color.Black, StrokeWidth = 3 };
            paint.SetStyle(Paint.Style.Stroke);
            var points = elem.LineCashe;
            for (int i = 0; points != null && i < elem.lineIdx - 1; i++)
            {
                var a = points[i];
                var b = points[i + 1];
                if (a == null || b == null || (a.x == 255 && a.y == 255) || (b.x == 255 && b.y == 255))
                    continue;
                canvas.DrawLine(a.x, a.y, b.x, b.y, paint);
            }
            return bitmap;
        }
    }
}
