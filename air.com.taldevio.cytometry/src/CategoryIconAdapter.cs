using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using Shared;
using Template.Core.Data;

namespace air.com.taldevio.cytometry
{
	/// <summary>
	/// One home screen page of category tiles: the category's icon from the file cache and its
	/// label, in the TextView with id label that OnCategoryItemClick reads.
	/// </summary>
	public class CategoryIconAdapter : BaseAdapter
	{
		Context context;
		List<FC_Category> categories = new List<FC_Category> ();

		public CategoryIconAdapter (Context c)
		{
			context = c;
		}

		public void SetDataList (List<FC_Category> list)
		{
			categories = list;
			NotifyDataSetChanged ();
		}

		public FC_Category GetCategoryFromPosition (int position)
		{
			return categories [position];
		}

		public override int Count {
			get { return categories.Count; }
		}

		public override Java.Lang.Object GetItem (int position)
		{
			return null;
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			FC_Category category = categories [position];
			View view = convertView ?? LayoutInflater.From (context).Inflate (Resource.Layout.category_cell, parent, false);

			TextView label = view.FindViewById<TextView> (Resource.Id.label);
			label.SetFontStyle (Typography.Body);
			label.Text = category.Label;

			// A tile without an icon, or whose icon is not cached, shows its label alone.
			ImageView icon = view.FindViewById<ImageView> (Resource.Id.icon);
			icon.SetImageBitmap (null);
			if (category.ThumbnailFile != null) {
				byte[] data = ParseModel.fileService.ReadRawFromCache (category.ThumbnailFile.Name);
				if (data != null)
					icon.SetImageBitmap (BitmapFactory.DecodeByteArray (data, 0, data.Length));
			}
			return view;
		}
	}
}
