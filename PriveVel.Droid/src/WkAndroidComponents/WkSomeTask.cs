/*
 * Declares a private method that queues an empty task with an empty continuation.
 */
namespace WkAndroidComponents
{
    public class WkSomeTask
    {
		private void loginWithTaskLibrary()
		{
			System.Threading.Tasks.Task.Factory.StartNew(() =>
			{
			}).ContinueWith(_ =>
			{
			});
		}
	}
}
