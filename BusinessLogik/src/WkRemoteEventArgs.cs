/*
 * Event arguments that carry one remoting result in a settable Value, filled by the constructor.
 */
namespace BusinessLogik
{
    public class WkRemoteEventArgs : System.EventArgs
    {

        public Valralix.RemotingAdapter.WkRemotingResult Value { get; set; }

        public WkRemoteEventArgs (Valralix.RemotingAdapter.WkRemotingResult res)
        {
            Value = res;
        }
    }
}
