/*
 * A custom view that draws coloured dots from a code string, or a single bitmap when the string is
 * "BOW". ColorString strips the separators and stores the remaining characters, and each character
 * maps to a fixed colour. When availableColors is null, each pair of characters shares one circle,
 * drawn as left and right halves. When availableColors is set, each character gets a full circle
 * in the slot given by its index in that list. OnMeasure sizes the view from CalcWidth, at 20 dip
 * for the "large" DotType and 12 dip otherwise.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;


namespace air.com.taldevio.cytometry
{
	public class ColorsView : View
	{
		Matrix mtx = new Matrix();

		public bool onlyOne;
		public string DotType;

		public List<String> availableColors;

		public ColorsView(Context context)
			: base(context)
		{
			Initialize();
		}

		public ColorsView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Initialize();
		}

		public ColorsView(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
			Initialize();
		}

		/// <summary>
		/// Without a list, two characters share one slot of circleWidth plus a 5 px gap. For
		/// example, 4 characters at 20 px give 0.5*4*25 = 50. The "BOW" case always takes a single
		/// slot.
		/// </summary>
		public float CalcWidth(float circleWidth) 
		{
			if (isRainbow) {
				return 1.0f * (circleWidth + 5);
			}
			if (chars != null) {
				return 0.5f * chars.Count * (circleWidth +5);
			} else {
				return 0;
			}
		}

		private bool isRainbow = false;
		/// <summary>
		/// Separators '/', '\\', space and ',' are dropped, so "R/G, B" becomes R, G, B. "NON"
		/// returns before Chars is touched, so the previous characters stay as they were. Null
		/// clears Chars.
		/// </summary>
		public string ColorString { set {
				Invalidate ();
				isRainbow = false;
				if (value == null){ 
					Chars = null;
					return;
				}
				if (value.ToUpper () == "NON") {
					return;
				}
				if (value.ToUpper () == "BOW") {
					isRainbow = true;
					return;
				}
				List<char> temp = new List<char> ();
				for (int i = 0; i < value.Length; i++) {
					if (value [i] == '/' || value [i] == '\\' || value [i] == ' ' || value[i] == ',') {
						continue;
					} else {
						temp.Add (value [i]);
					}
				}

				this.Chars = temp;
			}

		}

		public IList<char> Chars { get { return chars; } set { chars = value; Invalidate (); } }
		private IList<char> chars;

		public bool MoreThanTwoChar {get { 
				if (chars == null) {
					return false;
				}
				else if (this.Chars.Count > 2) {
					return true;
				} else { 
					return false;
				}
			}
		}

		Bitmap rainbowImage;
		Rect srcRect, destRect;
		Paint paint;
		Paint textPaint;
		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);
			if (this.Chars == null && (isRainbow == false)) {
				canvas.DrawColor (Android.Graphics.Color.Transparent);
				return;
			}
			// When set, the list fixes each dot's horizontal slot by index, and characters not in
			// the list are skipped.
			List<string> cs = availableColors;

			float computedsize = (float)this.Height;
			if (isRainbow) {
				if (rainbowImage == null) {
					rainbowImage = BitmapFactory.DecodeResource (this.Resources, Resource.Drawable.dot_multi);
				}

				// Any DotType other than "large" scales the srcRect region of the bitmap into the
				// 12 dip destRect. "large" draws it unscaled through an identity matrix.
				if (DotType != "large") {
					canvas.DrawBitmap (rainbowImage, srcRect, destRect, paint);
				} else {
					canvas.DrawBitmap (rainbowImage, mtx, paint);
				}

				return;
			}

			canvas.DrawColor (Android.Graphics.Color.Transparent);

			int i = 0;
			foreach (char c in Chars) {
				if (onlyOne) {
					i = 0;
				} else {
					if (cs != null) {
						// Here i comes from the list and is not incremented, so characters are
						// placed by their list index and not by their order in Chars.
						i = cs.IndexOf (c.ToString ());
						if (i < 0) {
							continue;
						}
						RectF oval = new RectF (i * (computedsize + 5), 0, i * (computedsize + 5) + computedsize, computedsize);
						Color col = this.ColorForChar (c);
						paint.Color = col;
						canvas.DrawOval (oval, paint);
					} else {
						RectF oval;
						// An even index draws the left half of a circle, from 90° clockwise to
						// 270°. An odd index draws the right half, from 90° counterclockwise to 0°
						// and on to 270°, in the circle of the previous even index.
						float multi = (i % 2 == 0) ? 1.0f : -1.0f;
						if (multi == 1) {
							paint.Color = ColorForChar (c);
							oval = new RectF (i * 0.5f * (computedsize + 5), 0, i * 0.5f * (computedsize + 5) + computedsize, computedsize);
							canvas.DrawArc (oval, (multi * -180f-90), multi * 180f, true, paint);						
						} else {
							paint.Color = ColorForChar (c);
							// The (i-1) offset puts an odd character in the same circle as the one
							// before it. At a 20 px height, characters 2 and 3 both start at x =
							// 25.
							oval = new RectF ((i-1) * 0.5f * (computedsize + 5), 0, (i-1) * 0.5f * (computedsize + 5) + computedsize, computedsize);
							canvas.DrawArc (oval, (multi * -180f-90), multi * 180f, true, paint);
						}
						//IR
						if (c.ToString().ToUpper() == "I") {
							RectF innerrect = new RectF(oval.Left+0.5f*oval.Width(), oval.Top, 0.5f*oval.Width(), oval.Height());
							// Text size is a third of the inner rectangle's height, and the glyph
							// offsets below scale by height/30 in the same way.
							textPaint.TextSize = (10*innerrect.Height()/30);
							textPaint.SetTypeface (Shared.BrandFont.Bold_Typeface);
							// Centres the text on the canvas midline by subtracting the average of
							// descent and ascent.
							int textoffsetY = (int)(0.5f * (float)canvas.Height - (textPaint.Descent() + textPaint.Ascent()) * 0.5f);
							canvas.DrawText ("IR", innerrect.Left+2*(innerrect.Height()/30), textoffsetY,  textPaint); //size of IR is 30X30, so we scale up
							
						}

						i++;
					}
				}
			}

		}

		void Initialize()
		{
			paint = new Paint(PaintFlags.AntiAlias);
			paint.SetStyle(Paint.Style.Fill);
			textPaint = new Paint (PaintFlags.AntiAlias);
			textPaint.Color = Android.Graphics.Color.Rgb (179, 179, 179);
		}

		protected override void OnMeasure (int widthMeasureSpec, int heightMeasureSpec)
		{
			if (DotType == "large") {
				// The measure specs passed in are ignored. Width comes from CalcWidth, and height
				// is fixed at 20 or 12 dip.
				this.SetMeasuredDimension ((int)(this.CalcWidth (ConvertDipToPixels (20))), ConvertDipToPixels (20)); 
			} else {
				this.SetMeasuredDimension ((int)(this.CalcWidth (ConvertDipToPixels (12))), ConvertDipToPixels (12));
			}

			// Both rectangles are created on the first measure only, so later changes to DotType
			// or density do not resize them.
			if (srcRect == null) {
				srcRect = new Rect(0, 0, 67, 67);
			}
			if (destRect == null) {
				destRect = new Rect(0, 0, this.ConvertDipToPixels (12), this.ConvertDipToPixels (12));
			}
		}

		private int ConvertDipToPixels(float dips)
		{  
			// Adding 0.5 before truncating rounds to the nearest pixel; 12 dip at density 2.625
			// gives 31.5 + 0.5 = 32.
			return (int)(dips * Context.Resources.DisplayMetrics.Density + 0.5f);
		}

		private Color ColorForChar(char c) {
			Color color = new Color();
			switch (c.ToString().ToUpper ()) {
			case "O":   // orange
				color = Color.Rgb (255, 161, 38);
				break;

			case "F":   // FITC
				color = Color.Rgb (112, 27, 27);
				break;

			case "R":   // red
				color = Color.Rgb (228, 51, 51);
				break;

			case "G":   // green
				color = Color.Rgb (117, 195, 59);
				break;

			case "B":   // blue
				color = Color.Rgb (55, 123, 218);
				break;

			case "V":   // violet
				color = Color.Rgb (111, 16, 199);
				break;
			case "P":   // Power Red
				color = Color.Rgb (111, 16, 199);
				break;

			case "I":   // IR
				color = Color.Rgb (221, 221, 221);
				break;

			case "N":   // Nothing
				color = Color.Transparent;
				break;

			// Any unmapped character is drawn black.
			default:
				color = Android.Graphics.Color.Black;
				break;

			}
			return color;
		}
	}
}
