/*
 * A cart toggle button that shows "Add to cart" or "Remove from cart" depending on whether the
 * catalog number in CatNo is in ShoppingCart. While attached to a window it listens to
 * ShoppingCart.NotifyOfChange and recomputes Selected from the cart. Detaching stops listening.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Android.Graphics;
using Shared;

namespace air.com.taldevio.cytometry
{
	public class CartButton : Button
	{
        /// <summary>
        /// Must be set before a cart change notification arrives, because NotifyOfChange looks this
        /// value up in ShoppingCart.
        /// </summary>
        public string CatNo;
		bool		selected;

		public CartButton (Context context)
			: base (context)
		{
			Initialize ();
		}

		public CartButton (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Initialize ();
		}

		public CartButton (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
			Initialize ();
		}

		public bool Selected {
			get {
				return this.selected;
			}
			// Only restyles the button; setting this does not add to or remove from the cart.
			set {
				this.selected = value;
				if (this.selected) {
					this.SetBackgroundResource (Resource.Drawable.RoundedRectangleOutlineInBlue);
					this.SetTextColor (BrandColor.Success.ToAndroidColor ());
					base.Text = "Remove from cart";
				} else {
					this.SetBackgroundResource (Resource.Drawable.RoundedRectangleInBlue);
					this.SetTextColor (Color.White);
					base.Text = "Add to cart";
				}
			}
		}

		public void NotifyOfChange ()
		{
			this.Selected = ShoppingCart.Contains (this.CatNo);
		}

		private void Initialize ()
		{
			this.SetAllCaps (false);

			//disallow focus
			base.Focusable = false;
			base.FocusableInTouchMode = false;
			this.Clickable = true;

			this.TextSize = Typography.GreenCTAButton.FontSize;
			this.Typeface = Typography.GreenCTAButton.Typeface;
			// Starts in the unselected "Add to cart" look, so nothing needs assigning after
			// construction.
			this.Selected = false;
		}

		protected override void OnAttachedToWindow ()
		{
			ShoppingCart.NotifyOfChange += this.NotifyOfChange;

			base.OnAttachedToWindow ();
		}

		protected override void OnDetachedFromWindow ()
		{
			// Unsubscribing stops a cart change after the view is removed from reaching it through
			// the static event.
			ShoppingCart.NotifyOfChange -= this.NotifyOfChange;

			base.OnDetachedFromWindow ();
		}
	}
}
