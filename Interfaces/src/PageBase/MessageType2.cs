namespace PageBase
{
    /// <summary>
    /// Icon codes of IWkMessageBox (iIcon): 0 the warning icon, 1 the information icon. Errors
    /// show the warning icon, as the grafik adapter's ShowError does.
    /// </summary>
    public static class MessageType2
    {
        public const int Warning = 0;
        public const int Info = 1;
        public const int Error = 0;
    }
}
