/*
 * Exposes an Android Intent's extras through the IWkDataItem read interface, looking up each field
 * by key in the intent's Bundle. Create returns null for a null intent, so callers must check the
 * result. The getters fall back to null or zero when the field name is empty or the intent carries
 * no extras.
 */
using System;
using Android.Content;
using JalreRio;

namespace WkAndroidComponents
{
    public class WkIntentWrapper : IWkDataItem
    {
        public static WkIntentWrapper Create(Intent intent)
        {
            if (intent == null)
            {
                return null;
            }

            return new WkIntentWrapper(intent);
        }

        Intent m_Intent;


        private WkIntentWrapper(Intent intent)
        {
            m_Intent = intent;
        }

        public string[] GetColumnNames()
        {
            var ext = m_Intent.Extras;
            if (ext == null)
            {
                return new string[0];
            }

            // The array is sized from the bundle's count, and the break guards against the key set
            // yielding more names than that.
            string[] res = new string[ext.Size()];
            int i = 0;
            foreach (string name in ext.KeySet())
            {
                if (i >= res.Length)
                {
                    break;
                }

                res[i++] = name;
            }

            return res;
        }

        public string GetString(string strFieldName)
        {
            if (string.IsNullOrEmpty(strFieldName) || m_Intent.Extras == null)
            {
                return null;
            }

            // Bundle.GetString returns null for a missing key.
            return m_Intent.Extras.GetString(strFieldName);
        }

        public Int64 GetLong(string strFieldName)
        {
            if (string.IsNullOrEmpty(strFieldName) || m_Intent.Extras == null)
            {
                return 0;
            }

            // A missing key gives 0 from the Bundle, the same as the empty-name fallback, so
            // callers cannot tell the two cases apart.
            return m_Intent.Extras.GetLong(strFieldName);
        }

        public int GetInt(string strFieldName)
        {
            if (string.IsNullOrEmpty(strFieldName) || m_Intent.Extras == null)
            {
                return 0;
            }

            return m_Intent.Extras.GetInt(strFieldName);
        }

        public double GetDouble(string strFieldName)
        {
            if (string.IsNullOrEmpty(strFieldName) || m_Intent.Extras == null)
            {
                return 0;
            }

            return m_Intent.Extras.GetDouble(strFieldName);
        }

        public COleDateTime GetDateTime(string strFieldName)
        {
            return null;
        }
    }
}
