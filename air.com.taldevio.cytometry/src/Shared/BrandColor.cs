namespace Shared
{
	/// <summary>
	/// The brand palette, kept as plain RGB so the shared screens can name a colour without Android.
	/// </summary>
	public class BrandColor
	{
		public static readonly BrandColor White = new BrandColor (255, 255, 255);
		public static readonly BrandColor Primary = new BrandColor (0, 114, 188);
		public static readonly BrandColor Success = new BrandColor (92, 163, 36);
		public static readonly BrandColor Dark_Gray = new BrandColor (51, 51, 51);
		public static readonly BrandColor Secondary_Gray = new BrandColor (102, 102, 102);
		public static readonly BrandColor Light_Gray = new BrandColor (204, 204, 204);

		public readonly byte R, G, B;

		public BrandColor (byte r, byte g, byte b)
		{
			R = r;
			G = g;
			B = b;
		}

		public Android.Graphics.Color ToAndroidColor ()
		{
			return Android.Graphics.Color.Rgb (R, G, B);
		}
	}
}
