/*
 * Implements IWkLog by sending each level to the Android.Util.Log call of the matching priority,
 * with Fatal going to Log.Wtf; the static TRACE does nothing, so trace calls cost only building
 * their arguments.
 */
using Android.Util;
using Interfaces;

namespace WkAndroidComponents
{
    public class WkL : IWkLog 
    {
        /// <summary>
        /// The body is empty, so nothing passed to TRACE reaches logcat.
        /// </summary>
        public static void TRACE(string tag, string msg, params object[] args)
        {
        }
        public void Fatal(string tag, string msg, params object[] args)
        {
            Android.Util.Log.Wtf(tag, msg, args);
        }

        public void Error(string tag, string msg, params object[] args)
        {
            Android.Util.Log.Error(tag, msg, args);
        }

        public void Debug(string tag, string msg, params object[] args)

        {
            Android.Util.Log.Debug(tag, msg, args);
        }

        public void Warn(string tag, string msg, params object[] args)
        {
            Android.Util.Log.Warn(tag, msg, args);
        }

        public void Verbose(string tag, string msg, params object[] args)
        {
            Android.Util.Log.Verbose(tag, msg, args);
        }

        public  void Info(string tag, string msg, params object[] args)
        {
            Android.Util.Log.Info(tag, msg, args);
        }
    }
}
