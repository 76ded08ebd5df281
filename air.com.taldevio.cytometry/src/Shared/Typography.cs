/*
 * Holds the app's text styles as shared FontStyle objects, each a typeface, a BrandColor and a
 * size, plus an extension method that copies one style onto a TextView.
 */
using Android.Graphics;
using Android.Widget;

namespace Shared
{
	/// <summary>
	/// One text style: typeface, colour and size in sp.
	/// </summary>
	public class FontStyle
	{
		public Typeface Typeface;
		public BrandColor Color;
		public float FontSize;

		public FontStyle (Typeface typeface, BrandColor color, float fontSize)
		{
			Typeface = typeface;
			Color = color;
			FontSize = fontSize;
		}
	}

	/// <summary>
	/// The text styles the screens use, applied with TextView.SetFontStyle.
	/// </summary>
	public static class Typography
	{
		/// <summary>
		/// These objects are shared and their fields are public and writable, so assigning to one
		/// changes every view styled with it afterwards.
		/// </summary>
		public static readonly FontStyle Title = new FontStyle (BrandFont.Medium_Typeface, BrandColor.White, 17);
		public static readonly FontStyle Heading_2 = new FontStyle (BrandFont.Bold_Typeface, BrandColor.Dark_Gray, 20);
		public static readonly FontStyle Heading_3 = new FontStyle (BrandFont.Bold_Typeface, BrandColor.Dark_Gray, 15);
		public static readonly FontStyle Body = new FontStyle (BrandFont.Regular_Typeface, BrandColor.Dark_Gray, 14);
		public static readonly FontStyle Legal = new FontStyle (BrandFont.Regular_Typeface, BrandColor.Secondary_Gray, 10);
		public static readonly FontStyle Button = new FontStyle (BrandFont.Medium_Typeface, BrandColor.Dark_Gray, 16);
		public static readonly FontStyle PrimaryCTAButton = new FontStyle (BrandFont.Bold_Typeface, BrandColor.White, 16);
		public static readonly FontStyle WhiteCTAButton = new FontStyle (BrandFont.Bold_Typeface, BrandColor.Primary, 16);
		/// <summary>
		/// Same typeface, colour and size as PrimaryCTAButton, but a separate object.
		/// </summary>
		public static readonly FontStyle GreenCTAButton = new FontStyle (BrandFont.Bold_Typeface, BrandColor.White, 16);
		public static readonly FontStyle TableLabel = new FontStyle (BrandFont.Medium_Typeface, BrandColor.Dark_Gray, 16);
		public static readonly FontStyle TableSubLabel = new FontStyle (BrandFont.Regular_Typeface, BrandColor.Secondary_Gray, 13);
		public static readonly FontStyle TableSectionHeader = new FontStyle (BrandFont.Bold_Typeface, BrandColor.Secondary_Gray, 13);
		/// <summary>
		/// Same values as TableSubLabel, but a separate object.
		/// </summary>
		public static readonly FontStyle CartTableSubLabel = new FontStyle (BrandFont.Regular_Typeface, BrandColor.Secondary_Gray, 13);

		public static void SetFontStyle (this TextView view, FontStyle style)
		{
			view.Typeface = style.Typeface;
			// TextSize takes scaled pixels, so FontSize follows the user's font-size setting; a
			// null style throws here.
			view.TextSize = style.FontSize;
			view.SetTextColor (style.Color.ToAndroidColor ());
		}
	}
}
