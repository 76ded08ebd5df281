/*
 * Draws one outlined circle per page of a ViewPager's adapter and a filled circle for the current
 * page. The view registers itself as the pager's page-change listener, updates its page and
 * fractional offset from the pager's callbacks, and redraws. It then passes every callback on to
 * an optional second listener. SetViewPager must be called before SetCurrentItem.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;

namespace air.com.taldevio.cytometry
{
	/// <summary>
	/// One circle per pager page, the current page's filled. With snap it moves only when a page
	/// is selected, otherwise it follows the scroll.
	/// </summary>
	public class CirclePageIndicator : View, PageIndicator
	{
		ViewPager viewPager;
		ViewPager.IOnPageChangeListener listener;
		int currentPage;
		/// <summary>
		/// Fraction of the way from currentPage towards the next page, from 0 up to but not
		/// including 1. It is added to currentPage when placing the filled circle.
		/// </summary>
		float pageOffset;
		bool snap;
		Paint fill = new Paint (PaintFlags.AntiAlias);
		Paint stroke = new Paint (PaintFlags.AntiAlias);

		public CirclePageIndicator (Context context) : this (context, null)
		{
		}

		public CirclePageIndicator (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			fill.Color = Color.White;
			stroke.SetStyle (Paint.Style.Stroke);
			stroke.Color = Color.Gray;
		}

		public void SetSnap (bool snap)
		{
			this.snap = snap;
			Invalidate ();
		}

		public void SetViewPager (ViewPager view)
		{
			// Unregisters from the previous pager so its scrolls stop moving this indicator; view
			// itself must not be null.
			if (viewPager != null)
				viewPager.RemoveOnPageChangeListener (this);
			viewPager = view;
			viewPager.AddOnPageChangeListener (this);
			currentPage = viewPager.CurrentItem;
			Invalidate ();
		}

		public void SetViewPager (ViewPager view, int initialPosition)
		{
			SetViewPager (view);
			SetCurrentItem (initialPosition);
		}

		public void SetCurrentItem (int item)
		{
			viewPager.CurrentItem = item;
			currentPage = item;
			Invalidate ();
		}

		public void SetOnPageChangeListener (ViewPager.IOnPageChangeListener listener)
		{
			this.listener = listener;
		}

		public void NotifyDataSetChanged ()
		{
			Invalidate ();
		}

		public void OnPageScrollStateChanged (int state)
		{
			if (listener != null)
				listener.OnPageScrollStateChanged (state);
		}

		public void OnPageScrolled (int position, float positionOffset, int positionOffsetPixels)
		{
			if (!snap) {
				currentPage = position;
				// Without snap, position 1 with offset 0.25 puts the filled circle a quarter of
				// the way from the second circle to the third.
				pageOffset = positionOffset;
				Invalidate ();
			}
			if (listener != null)
				listener.OnPageScrolled (position, positionOffset, positionOffsetPixels);
		}

		public void OnPageSelected (int position)
		{
			currentPage = position;
			pageOffset = 0;
			Invalidate ();
			if (listener != null)
				listener.OnPageSelected (position);
		}

		protected override void OnDraw (Canvas canvas)
		{
			base.OnDraw (canvas);
			int count = viewPager == null || viewPager.Adapter == null ? 0 : viewPager.Adapter.Count;
			if (count == 0)
				return;
			float radius = 3 * Resources.DisplayMetrics.Density;
			float step = 4 * radius;
			// Centres the row. At density 3 the radius is 9 px and the step is 36 px, so five
			// pages in a 1080 px view start at (1080 - 4*36)/2 = 468, with centres at 468, 504,
			// 540, 576 and 612.
			float left = (Width - (count - 1) * step) / 2f;
			float y = Height / 2f;
			for (int i = 0; i < count; i++)
				canvas.DrawCircle (left + i * step, y, radius, stroke);
			canvas.DrawCircle (left + (currentPage + pageOffset) * step, y, radius, fill);
		}
	}
}
