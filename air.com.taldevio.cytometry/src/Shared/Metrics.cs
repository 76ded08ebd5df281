/*
 * Wraps Adobe Mobile analytics and Xamarin Insights error reporting behind static helpers. Init
 * must run first: it points the Adobe config at the context and its bundled production config,
 * then starts Insights. Report sends an exception to Insights and also records it as an Adobe
 * action, while screen visits become Adobe states.
 */
using System;
using Android.Content;
using Android.App;
using System.Collections.Generic;
using Com.Adobe.Mobile;
using System.IO;

namespace Shared
{
	public class Metrics
	{
		/// <summary>
		/// Members are cast straight to Insights.Severity by value, so their order must match that
		/// enum.
		/// </summary>
		public enum Severity
		{
			Warning,	// == Insights.Severity.Warning,
			Error,		// == Insights.Severity.Error,
			Critical,	// == Insights.Severity.Critical
		}

		internal class SyntheticException : Exception 
		{
			public SyntheticException(string message) : base(message) {}
		}

		public static void Init(Context context)
		{
			initAdobe(context);
			initXamarinInsights(context);
		}

		public static void Report(System.Exception e, Severity severity = Severity.Error) 
		{
			Xamarin.Insights.Report (e, (Xamarin.Insights.Severity)severity);
			Track("Exception", e.Message);
		}
		public static void Report(string message, Severity severity = Severity.Error) 
		{
			// Wraps a plain message in an exception so it follows the same Insights path as real
			// errors.
			Report (new SyntheticException(message), severity);
		}

		// action tracking
		public static void Track (string category, string action, string label = "") {
			Dictionary<string, Java.Lang.Object> d = new Dictionary<string, Java.Lang.Object>();
			// Each call sends one context entry, keyed by action with the label as its value; the
			// string converts implicitly to a Java object.
			d.Add(action, label);

			Analytics.TrackAction (category, d);
		}

		public static void TrackAction (string category, string action, string label = "") 
		{
			Dictionary<string, Java.Lang.Object> d = new Dictionary<string, Java.Lang.Object>();
			d.Add(action, label);
			Analytics.TrackAction (category, d);
		}

		// screen tracking
		public static void VisitScreen (object screenInstance)
		{
			string name = trackingNameFor (screenInstance.GetType ());
			Analytics.TrackState (name, null);
		}

		public static void TrackScreen (string screenName)
		{
			Analytics.TrackState (screenName, null);
		}

		private static string trackingNameFor(Type screenClass) 
		{
			try {
				// Looks up a string resource named after the type's full name; when none exists
				// the id is 0 and GetText throws, so the catch returns No Screen.
				var id = Android.App.Application.Context.Resources.GetIdentifier (screenClass.FullName, "string", screenClass.Namespace);
				return Android.App.Application.Context.Resources.GetText (id);
			} catch {
				return "No Screen";
			}
		}

		private static void initAdobe(Context context)
		{
			// Set context
			Config.SetContext (context);

			// feed the production config packed in Assets
			// The config stream comes from the app assets. If the asset is missing, Open throws
			// and Init stops before Insights is initialized.
			Stream json = context.Assets.Open(@"ADBMobilePRODConfig.json");
			Config.OverrideConfigStream (json);
		}

		private static void initXamarinInsights(Context context)
		{
			Xamarin.Insights.Initialize( Template.Core.Data.Constants.XamarinInsightsToken, context, false);
		}

		public static void CollectLifecycleData(Activity activity)
		{
			Config.CollectLifecycleData (activity);
		}

		public static void PauseCollectingLifecycleData()
		{
			Config.PauseCollectingLifecycleData();
		}

	} //Metrics
}
