/*
 * Asks the platform media scanner to index one file path. The constructor opens a scanner
 * connection; once it is connected the file is scanned, and on completion or Dispose the
 * connection is closed and dropped.
 */
using Android.Content;
using Android.Media;
using Android.Net;
using Java.Lang;


namespace WkAndroidComponents
{
    public class SingleMediaScanner : Java.Lang.Object, MediaScannerConnection.IMediaScannerConnectionClient, MediaScannerConnection.IOnScanCompletedListener
    {
        private MediaScannerConnection mMs;
        private string mPath;

        public SingleMediaScanner(Context context, string f)
        {
            try
            {
                // A null context or path leaves the object with no connection, and any exception
                // while connecting is swallowed, so the scan simply never happens.
                if (context == null || f == null)
                {
                    return;
                }

                

                mPath = f;
                mMs = new MediaScannerConnection(context, this);
                mMs.Connect();
            }
            catch (System.Exception)
            {
            }
        }

        #region IMediaScannerConnectionClient Impl

        public void OnMediaScannerConnected()
        {
            if (mMs != null)
            {
                // Passing null as the MIME type lets the scanner infer the type from the file
                // extension.
                mMs.ScanFile(mPath, null);
            }
        }
        public void OnScanCompleted(string path, Uri uri)
        {
            if (mMs != null)
            {
                mMs.Disconnect();
            }

            // Clearing the field keeps a later Dispose from disconnecting a second time.
            mMs = null;
        }

        /// <summary>
        /// Declared with new, this hides the base Dispose, so it runs only when called through a
        /// SingleMediaScanner reference.
        /// </summary>
        public new void Dispose()
        {
            if (mMs != null)
            {
                mMs.Disconnect();
            }

            mMs = null;

            base.Dispose();
        }


        #endregion
    }
}
