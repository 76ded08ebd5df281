/*
 * Hosts a related-product fragment. It records a screen view with the metrics service, runs base
 * setup, inflates the fragment container, and places a new fragment there with the intent's extras
 * as its arguments.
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
	/// Simple screen to host the RelatedProductFragment.
	/// </summary>
	[Android.App.ActivityAttribute(Label="RelatedProductScreen", Theme="@style/MyTheme", ScreenOrientation=Android.Content.PM.ScreenOrientation.Landscape)]
	public class RelatedProductsScreen : BaseActivity
	{

		public RelatedProductsScreen ()
		{
		}
		
		protected override void OnCreate (Bundle bundle)
		{
			// The screen view is tracked here directly, before base setup runs.
			Shared.Metrics.TrackScreen (Constants.RelatedScreen);
			base.OnCreate (bundle);
			
			this.LayoutInflater.Inflate (Resource.Layout.FragmentContainer, mContentHost);
			
			BuildFragment();
		}
		
		private void BuildFragment()
		{
			RelatedProductFragment fragment = new RelatedProductFragment();
			// The fragment gets the same bundle the activity was started with, so whatever the
			// caller put in the intent reaches it.
			fragment.Arguments = this.Intent.Extras;
			
			this.SupportFragmentManager.BeginTransaction()
			.Replace(Resource.Id.fragmentContainer, fragment)
			.Commit();
		}
	}
}
