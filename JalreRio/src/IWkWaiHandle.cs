namespace JalreRio
{
    /// <summary>Marks a listener that answers a request to a navigation app while the caller waits for the answer.</summary>
    public interface IWkWaiHandle
    {
    }
}
