namespace PriveVel.Droid.Utils
{
    /// <summary>
    /// Texts named by resource id. The texts are not shipped, so each returns a placeholder that
    /// names its id.
    /// </summary>
    public static class WKT_Resources
    {
        public static string IDS_DeviceMemoryLow { get { return CWKLNG.NOWKT("#IDS_DeviceMemoryLow"); } }

        public static string IDS_ImageSizeTooBig { get { return CWKLNG.NOWKT("#IDS_ImageSizeTooBig"); } }
    }
}
