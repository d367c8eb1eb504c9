/*
 * Picks a countdown timer implementation by kind. When countDownTimerKind equals the string
 * CWKLNG.NOWKT returns for "ASYNC", both NewTimer overloads build WkCountDownTimerAsync; any other
 * kind, null included, falls through to WkCountDownTimerUI. The second overload also passes on the
 * tick interval.
 */
namespace WkAndroidComponents
{
    public class WkCountDownTimerFactory : Interfaces.IWkCountDownTimerFactory
    {
        public Interfaces.IWkCountDownTimer NewTimer(string countDownTimerKind, long millisInFuture)
        {
            if (countDownTimerKind == CWKLNG.NOWKT("ASYNC"))
            {
                return WkCountDownTimerAsync.Create(millisInFuture);
            }
            return WkCountDownTimerUI.Create(millisInFuture);
        }

        public Interfaces.IWkCountDownTimer NewTimer(string countDownTimerKind, long millisInFuture, long coutnDownInterval)
        {
            if (countDownTimerKind == CWKLNG.NOWKT("ASYNC"))
            {
                return WkCountDownTimerAsync.Create(millisInFuture, coutnDownInterval);
            }
            return WkCountDownTimerUI.Create(millisInFuture, coutnDownInterval);
        }
    }
}
