namespace Interfaces
{
	// interface for Action Progress Bar
    public interface IWkCountDownTimer
    {
		/// <summary>
		/// Cancel and CancelTimer are separate members, and implementations may handle them
		/// differently.
		/// </summary>
		void Cancel();

		void CancelTimer();

		/// <summary>
		/// Returns the timer itself, so that calls can be chained.
		/// </summary>
		IWkCountDownTimer StartTimer();

		void AddListener(System.EventHandler onFinishEvh);
    }

	// interface for Action Progress Bar
	public interface IWkCountDownTimerFactory
	{
		/// <summary>
		/// millisInFuture is the total run time in milliseconds.
		/// </summary>
		IWkCountDownTimer NewTimer(string countDownTimerKind, long millisInFuture);

		/// <summary>
		/// coutnDownInterval is the tick interval in milliseconds.
		/// </summary>
		IWkCountDownTimer NewTimer(string countDownTimerKind, long millisInFuture, long coutnDownInterval);
	}
}
