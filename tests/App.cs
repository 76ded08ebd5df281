using System.Reflection;
using System.Text.RegularExpressions;
using AndroidHost;
using Shared;
using Template.Core.BusinessAccess;

namespace Tests
{
	/// <summary>
	/// Starts the app on the Android stand-in against the local parse-server. A fresh start is a
	/// new install: an empty data folder, and the app's static state as a new process has it.
	/// </summary>
	static class App
	{
		public static Host Start(string display = "phone", bool fresh = true)
		{
			if (fresh) {
				foreach (var field in typeof(TaskManager).GetFields())
					field.SetValue(null, null);
				ShoppingCart.Items.Clear();
				typeof(air.com.taldevio.cytometry.AlarmService).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			}
			return Host.Start(fresh: fresh, display: display, dataDir: Setup.Home);
		}

		/// <summary>How often a part stands in the host's printed text.</summary>
		public static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;
	}
}
