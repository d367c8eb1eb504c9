/*
 * Returns a fixed version string written into the code, with no lookup at run time.
 */
using System;

namespace Valralix.Mobile.Utils
{
    public class CWkCppInterop
    {
        public static String GetWkVersion()
        {
            return "2021.04CalriliaR2.07";
        }
    }
}
