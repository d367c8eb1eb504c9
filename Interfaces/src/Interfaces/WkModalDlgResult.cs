/*
 * Wraps a dialog status code with a settable Value. The shared Ok, Cancel and No instances are
 * single objects, so a Value set on one of them is seen by every other code holding that same
 * instance.
 */
namespace Interfaces
{
    public class WkModalDlgResult
    {
        public static readonly int  OK          = 0;
        public static readonly int  CANCEL      = 1;
        public static readonly int  NO          = 2;
        public static readonly WkModalDlgResult Ok      = new WkModalDlgResult(OK);
        public static readonly WkModalDlgResult Cancel  = new WkModalDlgResult(CANCEL);
        public static readonly WkModalDlgResult No      = new WkModalDlgResult(NO);
        public int  Status { get; private set; }
        public object Value { get; set; }

        public WkModalDlgResult(int status)
        {
            Status = status;
        }
    }
}
