namespace Interfaces
{
    /// <summary>
    /// delegate class for DisplayModeHandler
    /// </summary>
    public delegate int IWkDisplayModeHandler(object sender);
}
