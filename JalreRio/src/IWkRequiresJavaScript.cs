namespace JalreRio
{
    /// <summary>Marks an HTML generator whose output needs JavaScript enabled in the web view.</summary>
    public interface IWkRequiresJavaScript
    {
    }
}
