/*
 * Converts timer text such as "5 min" or "2 hr" into whole seconds. It checks for min first, then
 * hr, then hour.
 */
using System;
using System.Globalization;

namespace air.com.taldevio.cytometry
{
	/// <summary>
	/// Parses the time from text to seconds as an int
	/// </summary>
	class ProtocolTimerParser
	{
		public ProtocolTimerParser ()
		{
		}

		public static int ParseTimeToSec(string t)
		{
			t = t.ToLowerInvariant ();
			double seconds = 0;
			if (t.IndexOf ("min") != -1) {
				// For example, "1.5 min" becomes 1.5 × 60 = 90 seconds.
				seconds = Convert.ToSingle(t.Replace(" min", string.Empty), CultureInfo.InvariantCulture) * 60d;
			}
			else if(t.IndexOf ("hr") != -1)
			{
				seconds = (Convert.ToSingle(t.Replace(" hr", string.Empty), CultureInfo.InvariantCulture) * 60d) * 60d;
			}
			else if(t.IndexOf ("hour") != -1)
			{
				seconds = (Convert.ToSingle(t.Replace(" hour", string.Empty), CultureInfo.InvariantCulture) * 60d) * 60d;
			}
			
			// Text with none of these units returns 0, and the cast drops any fraction of a
			// second.
			return (int) seconds;
		}
	}
}
