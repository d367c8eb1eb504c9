// Stand-in for Android.Runtime.ResourceIdManager of Mono.Android.
namespace Android.Runtime
{
	/// <summary>
	/// On a device this renumbers a library's resource ids to the app's final ids; here the ids
	/// the libraries hold are already final, so there is nothing to renumber.
	/// </summary>
	public static partial class ResourceIdManager
	{
		public static void UpdateIdValues()
		{
		}
	}
}
