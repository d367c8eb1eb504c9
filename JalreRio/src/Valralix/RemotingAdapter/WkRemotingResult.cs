namespace Valralix.RemotingAdapter
{
    /// <summary>Result of a remoting call: Status 0 is success, Data the answer (or the error object).</summary>
    public class WkRemotingResult
    {
        public int Status { get; set; }
        public object Data { get; set; }

        public WkRemotingResult(int status)
        {
            Status = status;
        }
    }
}
