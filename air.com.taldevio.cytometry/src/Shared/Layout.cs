/*
 * Shared spacing and size values; all but CTAButtonHeight are mutable static fields.
 */
namespace Shared
{
	public class Layout
	{
		public Layout ()
		{
		}
		public static float MarginHor = 10f;
		public static float MarginVer = 15f;
		public static float ToolbarHeight = 44;
		public static float Pad = 10f;
		public readonly static float CTAButtonHeight = 35;
		public static float BorderWidth = 0.5f;
	}
}
