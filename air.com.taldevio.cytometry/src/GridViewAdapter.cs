/*
 * Supplies a pager with one fragment per grid view in the list it was given. Each fragment is
 * built the first time its position is requested and then cached by position, so later requests
 * return the same fragment.
 */
using System.Collections.Generic;
using System.Linq;

using Android.Widget;
using Android.Content;
using Java.Lang;
using Android.Support.V4.App;
using Android.Views;
using Android.OS;
using System;

namespace air.com.taldevio.cytometry
{
	public class GridViewAdapter : FragmentPagerAdapter
	{
		List<GridView> gridViewList = null;
		Dictionary<int, GridViewFragment> fragmentList = new Dictionary<int, GridViewFragment>();
		
		public Context c;
		
		public GridViewAdapter(Android.Support.V4.App.FragmentManager fm, List<GridView> items)
		:base(fm)
		{
			this.gridViewList = items;
		}
		
		public override Android.Support.V4.App.Fragment GetItem(int position)
		{
			if(!fragmentList.ContainsKey(position))
			{
				fragmentList [position] = new GridViewFragment(gridViewList[position]);
			}

			// A cached fragment whose grid view has been cleared gets that position's grid view
			// back before it is returned.
			if (fragmentList [position].GridView == null) 
			{
				fragmentList [position].GridView = gridViewList [position];
			}

			return fragmentList[position];
		}

		public override int Count
		{
			get
			{ 
				// The page count is the length of the grid view list.
				return gridViewList.Count();
			}
		}
	}
}
