

namespace air.com.taldevio.cytometry
{
	/// <summary>
	/// Used to format time
	/// </summary>
	class TimeFormatter
	{
		public TimeFormatter ()
		{
		}

		/// <summary>
		/// Converts a milliseconds to string format Hr:Min:Sec
		/// </summary>
		/// <returns>The millis to clock.</returns>
		/// <param name="millis">Millis.</param>
		public static string ConvertMillisToClock(long millis)
		{
			// Hours are not wrapped, so 90000000 ms gives "25:00:00".
			string hours = ((millis / 1000 / 60 / 60 )).ToString();
			string min = ((millis / 1000 / 60) % 60).ToString();
			string sec = ((millis / 1000) % 60).ToString();

			if (min.Length < 2) {
				min = "0" + min;
			}

			if (sec.Length < 2) {
				sec = "0" + sec;
			}

			// The hour part is left out when it is zero, so 65000 ms gives "01:05".
			string convertedMillis = (hours == "0" ? string.Empty : (hours + ":")) + min + ":" + sec;
			
			return convertedMillis;
		}
	}
}
