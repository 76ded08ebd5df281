// Stand-in for Android (Xamarin.Android's Android.Runtime): not a rebuild of Android, only what the project's files call.
namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		/// <summary>Resource ids here are fixed at build time, so there is nothing to update.</summary>
		public static void UpdateIdValues ()
		{
		}
	}
}
