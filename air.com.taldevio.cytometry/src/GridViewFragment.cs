using Android.OS;
using Android.Views;
using Android.Widget;

namespace air.com.taldevio.cytometry
{
	/// <summary>
	/// A home screen page: it shows the one GridView it was given.
	/// </summary>
	public class GridViewFragment : Android.Support.V4.App.Fragment
	{
		public GridView GridView { get; set; }

		public GridViewFragment ()
		{
		}

		public GridViewFragment (GridView gridView)
		{
			GridView = gridView;
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The grid outlives the page's view, so it leaves its old parent before it is shown again.
			var parent = GridView == null ? null : GridView.Parent as ViewGroup;
			if (parent != null)
				parent.RemoveView (GridView);
			return GridView;
		}
	}
}
