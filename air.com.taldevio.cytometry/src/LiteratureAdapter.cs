using System;
using System.Collections.Generic;
using System.Collections;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Parse;
using Shared;
using Template.Core.Data;
using Template.Core;


namespace air.com.taldevio.cytometry
{
	/// Class used by the android list view to save all the rows in the list. Essentially this functions as a model for
	/// rendering the list.
	class LiteratureAdapter : Android.Widget.ArrayAdapter
	{
		/// <summary>
		/// The context is kept so GetView can fetch the layout inflater.
		/// </summary>
		Context mContext;
		/// <summary>
		/// The field is public and is read on every Count and GetView call, so replacing it changes
		/// the rows on the next redraw.
		/// </summary>
		public IList<FC_Literature> ItemsSource;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="air.com.taldevio.cytometry.LiteratureAdapter"/> class.
		/// </summary>
		/// <param name="c">The Context</param>
		/// <param name="resource">The resource. default for a list</param>
		/// <param name="textViewResourceId">The text view resource identifier.</param>
		/// <param name="source">The source. The items that get displayed</param>
		public LiteratureAdapter(Context c, int resource, int textViewResourceId, IList<FC_Literature> source) 
		:base(c, resource, textViewResourceId)
		{
			mContext = c;
			ItemsSource = source;
		}

		/// <summary>
		/// Gets the number of items that get displayed by the list
		/// </summary>
		/// <value>The count.</value>
		public override int Count {
			get { return ItemsSource.Count; }
		}

		/// <summary>
		/// Returns the current literature object
		/// </summary>
		/// <returns>The literature.</returns>
		/// <param name="position">Position.</param>
		public FC_Literature GetLiterature(int position)
		{
			return ItemsSource [position];
		}

		/// <summary>
		/// Gets the item, is not currently being used. Can be modified to return the proper model object for extra
		/// customization
		/// </summary>
		/// <returns>The item.</returns>
		/// <param name="position">Position.</param>
		public override Java.Lang.Object GetItem (int position)
		{
			return null;
		}

		/// <summary>
		/// Gets the item identifier, not being used.
		/// </summary>
		/// <returns>The item identifier.</returns>
		/// <param name="position">Position.</param>
		public override long GetItemId (int position)
		{
			return 0;
		}

		/// <summary>
		/// Gets the view and defines layout/actions for each row in the list.
		/// </summary>
		/// <returns>The view.</returns>
		/// <param name="position">Position.</param>
		/// <param name="convertView">Convert view.</param>
		/// <param name="parent">Parent.</param>
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			FC_Literature l = ItemsSource [position];
			LayoutInflater inflater = (LayoutInflater) mContext.GetSystemService (Context.LayoutInflaterService);
			// A recycled row is reused as it is, so each field it shows has to be set again below.
			View view = (convertView == null) ? inflater.Inflate (Resource.Layout.literature_row, parent, false) : convertView;
			
			var headerTV = (TextView)view.FindViewById (Resource.Id.literatureHeader);
			headerTV.SetFontStyle (Typography.TableLabel);
			
			var descriptionTV = (TextView)view.FindViewById (Resource.Id.literatureDescription);
			descriptionTV.SetFontStyle (Typography.TableSubLabel);

			var thumbImage = (ImageView)view.FindViewById (Resource.Id.literatureThumb);
			// Only the cached thumbnail is shown, because nothing is downloaded on this path.
			ParseFile thumb = l.PhoneThumbImage;
			// Cleared first, so a recycled row shows no other item's image when there is no
			// thumbnail or no cache hit.
			thumbImage.SetImageBitmap (null);
			if (thumb != null) {
				//we want the cached image if we can get it
				var thumbData = ParseModel.fileService.ReadRawFromCache (thumb.Name);
				Android.Graphics.Bitmap bitmap = null;

				if (thumbData != null) {
					// we found it in cache, set and move on
					bitmap = Android.Graphics.BitmapFactory.DecodeByteArray (thumbData, 0, thumbData.Length);
					thumbImage.SetImageBitmap (bitmap);
				}
			}
			
			headerTV.Text = l.Publication;
			descriptionTV.Text = l.ShortDescription;
			
			return view;
		}
	}
}
