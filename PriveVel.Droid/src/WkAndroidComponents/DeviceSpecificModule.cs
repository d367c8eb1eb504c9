using System;
using Android.Content;
using JalreRio;

namespace DeviceSpecificModule
{
    /// <summary>
    /// Module for Zebra's DataWedge scanner service. It is available when the DataWedge package
    /// is installed; Init then remembers the context. It has no functions of its own to invoke.
    /// </summary>
    public class ZebraDataWedge : IWkModuleBase
    {
        private Context m_Context;
        private bool m_StopRequested;

        public object Result { get; private set; }

        public string OK { get { return CWKLNG.NOWKT("OK"); } }

        public bool Enabled { get { return m_Context != null && !m_StopRequested; } }

        public bool IsAvailable()
        {
            var context = m_Context ?? Android.App.Application.Context;
            try
            {
                return context?.PackageManager.GetLaunchIntentForPackage(Interfaces.WkExtAppUri.ZebraDataWedge) != null;
            }
            catch
            {
                return false;
            }
        }

        public bool Init(object par)
        {
            m_Context = par as Context;
            if (!IsAvailable())
                throw new WkException(CWKLNG.NOWKT("ZebraDataWedge not available"));
            return true;
        }

        public object InvokeFunction(string function, object[] mParam)
        {
            Result = null;
            return Result;
        }

        public void StopRequest()
        {
            m_StopRequested = true;
        }

        public bool StopDone()
        {
            return m_StopRequested;
        }
    }
}
