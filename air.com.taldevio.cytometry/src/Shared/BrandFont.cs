using Android.Graphics;

namespace Shared
{
	/// <summary>
	/// The brand typefaces, taken from the system fonts: no font files are shipped.
	/// </summary>
	public class BrandFont
	{
		public static readonly Typeface Regular_Typeface = Typeface.Default;
		public static readonly Typeface Medium_Typeface = Typeface.Create ("sans-serif-medium", TypefaceStyle.Normal);
		public static readonly Typeface Bold_Typeface = Typeface.Create (Typeface.Default, TypefaceStyle.Bold);
	}
}
