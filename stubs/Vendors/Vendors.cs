// Stand-in for the vendor libraries the app links: AndHUD (AndroidHUD), Xamarin Insights (Xamarin),
// Adobe Mobile (Com.Adobe.Mobile), Fabric (IO.Fabric.Sdk.Android) and Crashlytics
// (Com.Crashlytics.Android). Not rebuilds: plain stand-ins that keep what they are asked and print
// it through the Android stand-in's host, after the command that caused it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Report = AndroidHost.Host;

namespace AndroidHUD
{
	public enum MaskType { Clear = 2, Black }

	public class AndHUD
	{
		int shown;
		public static AndHUD Shared { get; } = new AndHUD ();

		/// <summary>Shows the HUD (a spinner, with status text if given) until Dismiss or the timeout.</summary>
		public void Show (global::Android.Content.Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black,
			TimeSpan? timeout = null, Action clickCallback = null, bool centered = true, Action cancelCallback = null)
		{
			Report.Hud = status ?? "";
			Report.Report (string.IsNullOrEmpty (status) ? "hud: show (spinner)" : "hud: show \"" + status + "\"" + (progress >= 0 ? " " + progress + "%" : ""));
			int n = ++shown;
			// This stub ignores maskType, centered, clickCallback and cancelCallback and draws no
			// dialog, while AndHUD shows a dialog and calls clickCallback when the HUD is tapped.
			if (timeout.HasValue) Report.PostDelayed (() => { if (n == shown) Dismiss (context); }, (long)timeout.Value.TotalMilliseconds);
		}

		public void ShowToast (global::Android.Content.Context context, string status, MaskType maskType = MaskType.Black,
			TimeSpan? timeout = null, bool centered = true, Action clickCallback = null, Action cancelCallback = null)
			=> Report.Report ("toast: \"" + status + "\"");

		public void Dismiss (global::Android.Content.Context context = null)
		{
			shown++;
			if (Report.Hud == null) return;
			Report.Hud = null;
			Report.Report ("hud: dismissed");
		}
	}
}

namespace Xamarin
{
	public static class Insights
	{
		public enum Severity { Warning, Error, Critical }
		public static void Initialize (string apiKey, global::Android.Content.Context appContext, bool blockOnStartupCrashReporting = true)
			=> AndroidHost.Host.Report ("insights: initialize");
		public static void Report (Exception exception = null, Severity warningLevel = Severity.Warning)
			=> AndroidHost.Host.Report ("insights: report " + warningLevel + ": " + exception?.GetType ().Name + ": " + exception?.Message);
	}
}

namespace Com.Adobe.Mobile
{
	public static class Config
	{
		public static string ConfigJson { get; private set; }
		public static void SetContext (global::Android.Content.Context context) { }
		public static void OverrideConfigStream (Stream configInput)
		{
			using (var r = new StreamReader (configInput)) ConfigJson = r.ReadToEnd ();
			Report.Report ("analytics: config (" + ConfigJson.Length + " characters)");
		}
		public static void CollectLifecycleData (global::Android.App.Activity activity) => Report.Report ("analytics: lifecycle collect " + activity?.GetType ().Name);
		public static void PauseCollectingLifecycleData () => Report.Report ("analytics: lifecycle pause");
	}

	public static class Analytics
	{
		static string Data (IDictionary<string, global::Java.Lang.Object> d) =>
			d == null || d.Count == 0 ? "" : " {" + string.Join (", ", d.Select (kv => kv.Key + "=\"" + kv.Value + "\"")) + "}";
		public static void TrackState (string state, IDictionary<string, global::Java.Lang.Object> contextData)
			=> Report.Report ("analytics: state \"" + state + "\"" + Data (contextData));
		public static void TrackAction (string action, IDictionary<string, global::Java.Lang.Object> contextData)
			=> Report.Report ("analytics: action \"" + action + "\"" + Data (contextData));
	}
}

namespace IO.Fabric.Sdk.Android
{
	public abstract class Kit : global::Java.Lang.Object { }

	public class Fabric : global::Java.Lang.Object
	{
		public static Fabric With (global::Android.Content.Context context, params Kit [] kits)
		{
			Report.Report ("fabric: with " + string.Join (", ", kits.Select (k => k.GetType ().Name)));
			// This stub makes a new Fabric on each call, while Fabric.with returns its one shared
			// instance.
			return new Fabric ();
		}
	}
}

namespace Com.Crashlytics.Android
{
	public class Crashlytics : global::IO.Fabric.Sdk.Android.Kit { }
}
