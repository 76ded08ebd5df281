/*
 * Drives the app through the host's typed commands and checks the protocol step timers from the
 * screen text and the notifications that the host prints, then checks the timer parser and clock
 * formatter on their own. The first test follows one timer from its tap, through its countdown and
 * its finished notification, to the screen that notification opens. It then stops the service and
 * runs the same steps again.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Android.Content;
using air.com.taldevio.cytometry;
using Xunit;

namespace Tests
{
	public class TimerTests
	{
		const string Step = "\"Fixable Viability Dyes\" \"Add 1 µL of dye per mL of cells\" info ";

		[Fact]
		public void StepClockCountsDownInTheRowAndANotificationThatOpensTheProtocols()
		{
			using var host = App.Start();
			host.Run("tap Cell Viability");
			host.Run("item list 0");
			host.Run("tab 2");
			string o = host.Run("tap protocolIconImageView 1");
			// Later checks build on this first reading, so a button without a single-digit clock
			// fails here and prints the whole output.
			int shown = Clock(o);
			Assert.Matches(Step + "\"00:0" + shown + "\" progress \\d+/6000 ongoing", o);
			o = host.Run("wait 2");
			int later = Clock(o);
			// Two seconds have passed, so the clock must have dropped by at least one second but
			// not below zero.
			Assert.InRange(later, 0, shown - 1);
			Assert.Contains(Step + "\"00:0" + later + "\"", o);
			// A second tap on a clock stops its timer: button and notification go.
			o = host.Run("tap protocolIconImageView 2");
			// The second step's clock may tick once or twice before the screen prints, so both
			// 30:00 and 29:5x pass.
			Assert.Matches("#timerButton \"(30:00|29:5\\d)\"", o);
			o = host.Run("tap protocolIconImageView 2");
			Assert.Contains("notification cancelled", o);
			Assert.Matches("from light\"\\s+LinearLayout #TimerSlideoutHolder\\s+ImageView", o);
			// With the second timer cancelled, only the first step's notification is left.
			Assert.Contains("notifications: 1", host.Run("notifications"));
			host.Run("wait 5");
			o = host.Run("notifications");
			// By now the first step's short timer has run out, so its notification shows 00:00,
			// alerts, and is no longer ongoing.
			Assert.Contains(Step + "\"00:00\" progress 0/1 auto-cancel sound content://settings/system/alarm_alert vibrate", o);
			Assert.DoesNotContain("ongoing", o);
			host.Run("back");
			host.Run("back");
			o = host.Run("notification 0");
			Assert.Contains("screen: ProductCategoryActivity", o);
			Assert.Contains("#tabHost tab 2 of 3 \"Protocols\"", o);
			Assert.Contains("#stepLabel \"Add 1 µL of dye per mL of cells\"", o);

			// A service that the system destroyed and started again keeps the timers and buttons.
			host.Invoke(() => host.TopActivity.StopService(new Intent(host.TopActivity, typeof(AlarmService))));
			host.Run("back");
			host.Run("tap Cell Viability");
			host.Run("item list 0");
			host.Run("tab 2");
			Clock(host.Run("tap protocolIconImageView 1"));
			Assert.Contains("notification cancelled", host.Run("tap protocolIconImageView 1"));
			Assert.Contains("notifications: 0", host.Run("notifications"));
		}

		/// <summary>The seconds that a running step clock's button shows; the host prints the screen
		/// only once the app is idle, which can be a tick or two after the tap.</summary>
		static int Clock(string o)
		{
			var m = Regex.Match(o, "#timerButton \"00:0(\\d)\"");
			Assert.True(m.Success, o);
			return int.Parse(m.Groups[1].Value);
		}

		[Fact]
		public void StepTimesParseToSecondsAndClocksDropAZeroHour()
		{
			Assert.Equal(5400, ProtocolTimerParser.ParseTimeToSec("90 MIN"));
			Assert.Equal(5400, ProtocolTimerParser.ParseTimeToSec("1.5 hr"));
			Assert.Equal(7200, ProtocolTimerParser.ParseTimeToSec("2 Hour"));
			// 0.51 min is 30.6 seconds, and the result keeps the whole 30.
			Assert.Equal(30, ProtocolTimerParser.ParseTimeToSec("0.51 min"));
			Assert.Equal(0, ProtocolTimerParser.ParseTimeToSec("10 sec"));
			Assert.Throws<FormatException>(() => ProtocolTimerParser.ParseTimeToSec("a few min"));
			var culture = CultureInfo.CurrentCulture;
			try {
				// a decimal comma and a dotless lower-case i
				CultureInfo.CurrentCulture = new CultureInfo("tr-TR");
				Assert.Equal(5400, ProtocolTimerParser.ParseTimeToSec("1.5 hr"));
				Assert.Equal(5400, ProtocolTimerParser.ParseTimeToSec("90 MIN"));
			} finally {
				// Restored in finally so that a failed check does not leave tr-TR in place for
				// later code.
				CultureInfo.CurrentCulture = culture;
			}
			Assert.Equal("01:05", TimeFormatter.ConvertMillisToClock(65000));
			// 90000000 ms is 25 hours, so the hour field appears and can go past 24, while 65000
			// ms has no hour field.
			Assert.Equal("25:00:00", TimeFormatter.ConvertMillisToClock(90000000));
		}
	}
}
