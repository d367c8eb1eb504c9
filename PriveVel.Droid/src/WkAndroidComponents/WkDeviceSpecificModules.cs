/*
 * Keeps one shared, lazily created cache of device-specific modules keyed by name. GetModul
 * returns a cached module or builds and initialises one on first request. Enabled and
 * InvokeFunction both go through it, so asking about a module can create it. StopModules and
 * StopDone act only on modules already in the cache, so callers can request a stop and then poll
 * until every module reports done.
 */
using System;
using System.Collections;
using JalreRio;
using PriveVel.Droid;

namespace WkAndroidComponents
{
    public class WkDeviceSpecificModules
    {
        private static readonly Lazy<WkDeviceSpecificModules> lazyInstance = new Lazy<WkDeviceSpecificModules>(() => new WkDeviceSpecificModules());
        public static WkDeviceSpecificModules Instance { get { return lazyInstance.Value; } }

        private Hashtable m_Modules;

        private WkDeviceSpecificModules()
        {
            m_Modules = new Hashtable();
        }

        public void StopModules()
        {
            IWkModuleBase mod;
            foreach (string key in m_Modules.Keys)
            {
                mod = (IWkModuleBase)m_Modules[key];
                mod.StopRequest();
            }
        }

        public bool StopDone()
        {
            IWkModuleBase mod;
            foreach (string key in m_Modules.Keys)
            {
                mod = (IWkModuleBase)m_Modules[key];
                if (!mod.StopDone())
                {
                    return false;
                }
            }

            // An empty cache counts as stopped.
            return true;
        }

        public IWkModuleBase GetModul(string modulName)
        {
            if (string.IsNullOrEmpty(modulName))
            {
                return null;
            }

            if (m_Modules.ContainsKey(modulName))
            {
                return (IWkModuleBase)m_Modules[modulName];
            }

            IWkModuleBase mod = null;
            // Only the name that matches CWKLNG.NOWKT("ZebraDataWedge") produces a module, and any
            // other uncached name returns null.
            if (modulName == CWKLNG.NOWKT("ZebraDataWedge"))
            {
                // If construction or Init throws, the error is swallowed and nothing is cached, so
                // the next call for this name tries again.
                try
                {
                    mod = new DeviceSpecificModule.ZebraDataWedge();
                    mod.Init(WkActivity.Instance);
                }
                catch { }
            }

            if (mod == null)
            {
                return null;
            }

            // This line is reached only for names not yet in the cache.
            m_Modules.Add(modulName, mod);
            return mod;
        }

        public bool Enabled(string modulName)
        {
            if (string.IsNullOrEmpty(modulName))
            {
                return false;
            }

            IWkModuleBase mod = GetModul(modulName);
            if (mod == null)
            {
                return false;
            }

            return mod.Enabled;
        }

        public object InvokeFunction(string modulName, string function, object[] mParam)
        {
            if (string.IsNullOrEmpty(modulName))
            {
                return null;
            }

            if (string.IsNullOrEmpty(function))
            {
                return null;
            }

            IWkModuleBase mod = GetModul(modulName);
            if (mod == null)
            {
                return null;
            }

            if (!mod.Enabled)
            {
                return null;
            }

            // The call's outcome is read back through mod.Result, so the value belongs to the last
            // invocation on this shared module.
            mod.InvokeFunction(function, mParam);
            return mod.Result;
        }
    }
}
