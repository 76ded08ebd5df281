/*
 * Hosts a literature list fragment. After base setup it inflates a fragment container into the
 * content host and places a new fragment there, with the intent's extras as the fragment's
 * arguments.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

using Shared;
using Template.Core;
using Template.Core.Data;

namespace air.com.taldevio.cytometry
{
	/// <summary>
	/// Simply host the LiteratureListFragment.
	/// </summary>
	[Android.App.ActivityAttribute(Label="LiteratureListScreen", Theme="@style/MyTheme", ScreenOrientation=Android.Content.PM.ScreenOrientation.Landscape)]
	public class LiteratureListScreen : BaseActivity
	{
		public LiteratureListScreen ()
		{
		}
		
		protected override void OnCreate (Bundle bundle)
		{
			// Assigned before base.OnCreate, so the value is already in place when the base setup
			// runs.
			screenName = Constants.LiteratureListScreen;
			base.OnCreate (bundle);
			
			this.LayoutInflater.Inflate (Resource.Layout.FragmentContainer, mContentHost);
			
			BuildFragment();
		}
		
		private void BuildFragment()
		{
			LiteratureListFragment fragment = new LiteratureListFragment();
			fragment.Arguments = this.Intent.Extras;
			
			// Replace swaps out any fragment already in the container rather than stacking a
			// second one.
			this.SupportFragmentManager.BeginTransaction()
			.Replace(Resource.Id.fragmentContainer, fragment)
			.Commit();
		}
	}
}
