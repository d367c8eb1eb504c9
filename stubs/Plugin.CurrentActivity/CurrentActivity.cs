// Stand-in for Plugin.CurrentActivity (not served): keeps the activity the app says is current.
using Android.App;

namespace Plugin.CurrentActivity
{
	public interface ICurrentActivity
	{
		Activity Activity { get; set; }
	}

	public static class CrossCurrentActivity
	{
		static readonly ICurrentActivity s_Current = new CurrentActivityImplementation();

		public static ICurrentActivity Current => s_Current;
	}

	class CurrentActivityImplementation : ICurrentActivity
	{
		public Activity Activity { get; set; }
	}
}
