/*
 * Holds an API key as a compile-time constant; no other state.
 */
namespace air.com.taldevio.cytometry
{
	internal class XamarinInsights
	{
		public const string ApiKey = "YOUR_XAMARIN_INSIGHTS_API_KEY";

		public XamarinInsights ()
		{
		}
	}
}
