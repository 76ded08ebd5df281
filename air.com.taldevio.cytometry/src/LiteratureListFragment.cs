/*
 * Shows the literature entries from ParseModel as a list of literature_cell rows and opens
 * LiteratureScreen for the row the user taps. The list and its adapter are set in OnCreate, and
 * the fragment's layout is inflated in OnCreateView. The ListView is styled and given its click
 * handler in OnViewCreated, once it exists.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

using Shared;
using Template.Core.Data;

namespace air.com.taldevio.cytometry
{
	public class LiteratureListFragment : Android.Support.V4.App.ListFragment
	{
		IList<FC_Literature> literatureList;

		public LiteratureListFragment ()
		{
		}
		
		
		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);


			literatureList = ParseModel.Literature;

			this.ListAdapter = new LiteratureAdapter (this.Activity, Resource.Layout.literature_cell, Resource.Id.tv_literature_name, literatureList);		

		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container,
		                                   Bundle savedInstanceState)
		{
			var view = inflater.Inflate (Resource.Layout.fragment_list_layout, container, false);

			return view;
		}

		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			// A null divider removes the separator lines between rows.
			ListView.Divider = null;
				
		
			ListView.ItemClick += (object sender, AdapterView.ItemClickEventArgs args) => {
				
				FC_Literature literature = ((LiteratureAdapter) this.ListAdapter).GetLiterature(args.Position);

				// Logs the tap, with the entry's Publication as the metric value, before
				// navigating.
				Metrics.Track(Constants.UIAction, "Literature Touch", literature.Publication);

				Intent literatureIntent = new Intent (this.Activity, typeof (LiteratureScreen));
				// The row's position is passed as a string index into ParseModel.Literature, which a
				// reload fills with new objects in the same order.
				literatureIntent.PutExtra ("LiteratureIndex", args.Position.ToString());
				this.StartActivity (literatureIntent);
				
			};

		}
		
		
	}
}
