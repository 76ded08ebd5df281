/*
 * Supplies a view pager with three fragment pages for one product category, each created from the
 * category held since construction.
 */
using System;

using Android.OS;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;

using System.Reflection;

using log4net;
using Template.Core.Data;

namespace air.com.taldevio.cytometry
{
	public class ProductPagerAdapter : FragmentStatePagerAdapter
	{
		static readonly ILog log = LogManager.GetLogger (MethodBase.GetCurrentMethod ().DeclaringType);

		FC_ProductCategory mProductCategory;

		public ProductPagerAdapter (FragmentActivity context, FC_ProductCategory pc)
			: base (context.SupportFragmentManager)
		{
			mProductCategory = pc;
		}

		public override Fragment GetItem (int index)
		{
			switch (index) {
				case 0:
					return ProductViewFragment.CreateInstance (mProductCategory);
				case 1:
					return ProductInfoFragment.CreateInstance (mProductCategory);
				case 2:
					return ProtocolViewFragment.CreateInstance (mProductCategory);
				default:
					// An index outside 0 to 2 is only logged, and the method then returns null.
					log.ErrorFormat ("SupportFragment: unhandled case {0}", index);
					break;
			}
			return  null;
		}

		public override int GetItemPosition (Java.Lang.Object currentobject)
		{
			// Every page reports itself unchanged, so a data-set change notification never
			// recreates existing fragments.
			return PositionUnchanged;
		}

		public override int Count {
			get {
				// Must match the cases handled in GetItem.
				return 3;
			}
		}
	}
}
