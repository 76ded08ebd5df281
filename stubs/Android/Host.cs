// Stand-in for the Android device itself (AndroidHost): not a rebuild of Android, only the host
// runtime that runs the app's own code on the stand-in: one UI thread, the app's context, resources
// and data folder, the activity stack, services, notifications, accounts and sync, and the typed
// touch input of shared/android-host.md. Host.Start / Run is the API that tests drive.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Metrics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.Accounts;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using ConnectivityManager = Android.Net.ConnectivityManager;
using Activity = Android.App.Activity;
using Binder = Android.OS.Binder;

namespace AndroidHost
{
	/// <summary>The device. Start it (once per process at a time), give it typed commands with Run,
	/// read what happened and the screen from the returned text, and Dispose it.</summary>
	public sealed class Host : IDisposable
	{
		public static Host Current { get; private set; }
		static string processData;
		static long http;
		static TextWriter origOut;

		public string DataDir { get; private set; }
		public string AppDir { get; private set; }
		public Assembly AppAssembly { get; private set; }
		public string Package { get; private set; }
		public int Width { get; private set; }
		public int Height { get; private set; }
		public float Density { get; private set; }
		/// <summary>Connectivity, as `network on|off` sets it.</summary>
		public bool Network { get; set; } = true;
		/// <summary>What the last command (or the start) printed: events, then the screen.</summary>
		public string Output { get; private set; }
		/// <summary>What the app wrote to its console during the last command.</summary>
		public string Log { get; private set; }
		public bool HasQuit { get; private set; }
		/// <summary>The AndHUD stand-in's text while its HUD shows ("" for a bare spinner).</summary>
		public static string Hud { get; set; }

		internal Looper Ui;
		internal Res R;
		internal Resources Resources;
		internal AssetManager Assets;
		internal Application App;
		internal readonly ContentResolver Resolver = new ContentResolver ();
		internal readonly PackageManager Packages = new PackageManager ();
		internal readonly ConnectivityManager Connectivity = new ConnectivityManager ();
		internal readonly NotificationManager Notifications = new NotificationManager ();
		internal readonly AccountManager Accounts = new AccountManager ();
		internal readonly Dictionary<(Account, string), int> Syncable = new Dictionary<(Account, string), int> ();
		internal readonly HashSet<(Account, string)> AutoSync = new HashSet<(Account, string)> ();
		internal readonly List<Activity> Stack = new List<Activity> ();
		internal readonly List<Dialog> Dialogs = new List<Dialog> ();
		internal readonly List<KeyValuePair<int, Notification>> Shade = new List<KeyValuePair<int, Notification>> ();
		readonly Dictionary<Type, Service> services = new Dictionary<Type, Service> ();
		readonly List<(string key, string line)> events = new List<(string, string)> ();
		AppConsole console;
		int startId;
		static volatile bool layoutWanted;
		static bool inTraversal;

		internal Activity Top => Stack.LastOrDefault ();
		public Activity TopActivity => Top;

		// ---- start and stop ----

		/// <summary>Starts the device and the app's MainLauncher activity. fresh (or ANDROID_HOST_FRESH=1)
		/// gives an empty data folder; display (or ANDROID_HOST_DISPLAY) is phone, tablet, tablet7 or WxH@density;
		/// dataDir (or ANDROID_HOST_DATA) chooses the data folder, by default
		/// ~/.local/share/android-host/PACKAGE, or a new temporary one when fresh.</summary>
		public static Host Start (bool? fresh = null, string display = null, string dataDir = null, bool echoAppOutput = false, string app = null)
		{
			if (Current != null) throw new InvalidOperationException ("A host is already running in this process; dispose it first.");
			fresh ??= Env ("ANDROID_HOST_FRESH") is string f && (f == "1" || f.Equals ("true", StringComparison.OrdinalIgnoreCase));
			app ??= Env ("ANDROID_HOST_APP") ?? "air.com.taldevio.cytometry";
			var h = new Host ();
			h.SetDisplay (display ?? Env ("ANDROID_HOST_DISPLAY") ?? "phone");

			dataDir ??= Env ("ANDROID_HOST_DATA");
			if (processData != null) {
				if (dataDir != null && Path.GetFullPath (dataDir) != processData)
					throw new InvalidOperationException ("This process already keeps the app's data in " + processData + "; the app's static state cannot move to another folder.");
				dataDir = processData;
			} else if (dataDir == null)
				dataDir = fresh.Value ? Path.Combine (Path.GetTempPath (), "android-host-" + Guid.NewGuid ().ToString ("N").Substring (0, 8), app)
					: Path.Combine (Env ("XDG_DATA_HOME") ?? Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.UserProfile), ".local", "share"), "android-host", app);
			dataDir = Path.GetFullPath (dataDir);
			CheckOutsideRepository (dataDir);
			if (fresh.Value && Directory.Exists (dataDir)) Directory.Delete (dataDir, true);
			processData = dataDir;
			var files = Path.Combine (dataDir, "files");
			Directory.CreateDirectory (files);
			Directory.CreateDirectory (Path.Combine (dataDir, "cache"));
			// The core library's cache is <MyDocuments>/../Library/Caches, computed in static initialisers:
			// MyDocuments must be <data>/files before any app or core type is touched.
			Environment.SetEnvironmentVariable ("HOME", files);
			Environment.SetEnvironmentVariable ("XDG_DOCUMENTS_DIR", files);
			Environment.SetEnvironmentVariable ("XDG_CONFIG_HOME", Path.Combine (files, ".config"));
			Directory.SetCurrentDirectory (dataDir);
			h.DataDir = dataDir;

			h.AppAssembly = Assembly.Load (new AssemblyName (app));
			h.AppDir = Path.GetDirectoryName (h.AppAssembly.Location);
			var manifest = Path.Combine (h.AppDir, "Properties", "AndroidManifest.xml");
			h.Package = File.Exists (manifest) ? XDocument.Load (manifest).Root?.Attribute ("package")?.Value ?? app : app;
			ProcessHooks ();
			origOut ??= Console.Out;
			h.console = new AppConsole (echoAppOutput ? Console.Error : null);
			Console.SetOut (h.console);
			h.R = new Res (h.AppAssembly, Path.Combine (h.AppDir, "Resources"));
			h.Resources = new Resources ();
			h.Assets = new AssetManager (Path.Combine (h.AppDir, "Assets"));
			h.LoadAccounts ();
			Hud = null;
			Current = h;
			h.Ui = new Looper ();
			int ops = h.Ui.Ops;
			h.Ui.Send (_ => {
				var appType = h.AppAssembly.GetTypes ().FirstOrDefault (t => typeof (Application).IsAssignableFrom (t) && !t.IsAbstract);
				h.App = appType != null ? (Application)Activator.CreateInstance (appType, true) : new Application ();
				h.Guard (h.App.OnCreate);
				var main = h.AppAssembly.GetTypes ().FirstOrDefault (t => t.GetCustomAttributes<ActivityAttribute> (false).Any (a => a.MainLauncher))
					?? throw new InvalidOperationException ("No activity is marked MainLauncher = true.");
				h.StartActivity (new Intent (Intent.ActionMain) { Component = main });
			}, null);
			h.Finish (ops, null);
			return h;
		}

		public void Dispose ()
		{
			if (Current != this) return;
			Ui.Quit ();
			Console.SetOut (origOut);
			Hud = null;
			Current = null;
		}

		void SetDisplay (string d)
		{
			switch (d) {
			case "phone": Width = 1080; Height = 1920; Density = 3; break;
			case "tablet": Width = 1600; Height = 2560; Density = 2; break;
			case "tablet7": Width = 800; Height = 1280; Density = 1.33f; break;
			default:
				var p = d.Split ('x', '@');
				if (p.Length != 3) throw new ArgumentException ("display is phone, tablet, tablet7 or WIDTHxHEIGHT@DENSITY, not " + d);
				Width = int.Parse (p [0]); Height = int.Parse (p [1]); Density = float.Parse (p [2], System.Globalization.CultureInfo.InvariantCulture);
				break;
			}
		}

		static string Env (string name) => Environment.GetEnvironmentVariable (name) is string v && v.Length > 0 ? v : null;

		static void CheckOutsideRepository (string data)
		{
			for (var d = new DirectoryInfo (AppContext.BaseDirectory); d != null; d = d.Parent) {
				if (!Directory.Exists (Path.Combine (d.FullName, ".git")) && !File.Exists (Path.Combine (d.FullName, ".git"))) continue;
				var repo = d.FullName.TrimEnd ('/') + "/";
				if ((data + "/").StartsWith (repo) || Path.GetDirectoryName (data) == d.Parent?.FullName)
					throw new InvalidOperationException ("The app's data folder must be neither inside the repository nor beside it: " + data);
				return;
			}
		}

		static bool hooked;
		/// <summary>Counts HTTP requests in flight (for settling) and lets `network off` cut HTTP off.</summary>
		static void ProcessHooks ()
		{
			if (hooked) return;
			hooked = true;
			HttpClient.DefaultProxy = new OfflineProxy (HttpClient.DefaultProxy);
			var l = new MeterListener ();
			l.InstrumentPublished = (i, li) => { if (i.Meter.Name == "System.Net.Http" && i.Name == "http.client.active_requests") li.EnableMeasurementEvents (i); };
			l.SetMeasurementEventCallback<long> ((i, v, t, s) => Interlocked.Add (ref http, v));
			l.Start ();
		}

		// ---- the UI thread ----

		public static void Post (Action action) => Current?.Ui.Enqueue (action);
		public static void PostDelayed (Action action, long delayMillis) => Current?.Ui.Delay (action, delayMillis);
		internal static void RequestLayout () { if (!inTraversal) layoutWanted = true; }
		internal static bool LayoutWanted => layoutWanted;

		/// <summary>Runs an action on the UI thread and waits for it; for tests that look at the app's views.</summary>
		public T Invoke<T> (Func<T> f) { T r = default; Ui.Send (_ => r = f (), null); return r; }

		internal void Guard (Action a) { try { a (); } catch (Exception e) { Crash (e); } }

		/// <summary>An exception the app did not catch on the UI thread: Android would stop the app; the
		/// host prints it and goes on.</summary>
		public static void Crash (Exception e)
		{
			while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null) e = e.InnerException;
			var frames = (e.StackTrace ?? "").Split ('\n').Select (l => l.Trim ()).Where (l => l.Length > 0).Take (4);
			Report ("exception: " + e.GetType ().FullName + ": " + e.Message + string.Concat (frames.Select (f => "\n    " + f)), "x:" + e.GetType () + e.Message);
			Console.WriteLine ("Unhandled exception: " + e);
		}

		/// <summary>Adds a line to what the next command prints; a line with the key of a line not yet
		/// printed replaces it.</summary>
		public static void Report (string line, string key = null)
		{
			var h = Current;
			if (h == null) return;
			lock (h.events) {
				int i = key == null ? -1 : h.events.FindIndex (e => e.key == key);
				if (i < 0) h.events.Add ((key, line));
				else {
					if (h.events [i].line.StartsWith ("notification posted") && line.StartsWith ("notification updated")) line = "notification posted" + line.Substring (20);
					h.events [i] = (key, line);
				}
			}
		}

		// ---- commands ----

		/// <summary>Runs one typed command (see shared/android-host.md), lets the UI thread and the app's
		/// pending work settle, and returns what happened and the screen.</summary>
		public string Run (string command)
		{
			if (Current != this) throw new ObjectDisposedException ("Host");
			command = (command ?? "").Trim ();
			int sp = command.IndexOf (' ');
			var verb = sp < 0 ? command : command.Substring (0, sp);
			var arg = sp < 0 ? "" : command.Substring (sp + 1).Trim ();
			int ops = Ui.Ops;
			string result = null;
			if (verb == "wait") {
				if (!double.TryParse (arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var s)) result = "wait: give the seconds to wait";
				else Thread.Sleep (TimeSpan.FromSeconds (s));
			} else if (verb == "quit") {
				HasQuit = true;
				return Output = "";
			} else if (verb != "screen") {
				Ui.Send (_ => { try { result = Do (verb, arg); } catch (Exception e) { Crash (e); } }, null);
			}
			return Finish (ops, result);
		}

		string Finish (int ops, string result)
		{
			Settle (ops);
			string screen = null;
			Ui.Send (_ => { if (layoutWanted) Traverse (); screen = ScreenText (); }, null);
			var sb = new StringBuilder ();
			lock (events) { foreach (var e in events) sb.AppendLine (e.line); events.Clear (); }
			if (result != null) sb.AppendLine (result.TrimEnd ('\n'));
			sb.Append (screen);
			Log = console.Take ();
			return Output = sb.ToString ();
		}

		/// <summary>Waits (up to ANDROID_HOST_SETTLE seconds, 60 by default) until the UI thread is idle,
		/// no HTTP request is in flight and no background, new async or queued pool work is pending,
		/// for a moment.</summary>
		void Settle (int ops)
		{
			int max = int.TryParse (Env ("ANDROID_HOST_SETTLE"), out var m) ? m * 1000 : 60000;
			var sw = Stopwatch.StartNew ();
			long quiet = 0;
			while (sw.ElapsedMilliseconds < max) {
				bool busy = !Ui.Idle || layoutWanted || Interlocked.Read (ref http) > 0 || BgContext.Pending > 0 || Ui.Ops > ops
					|| ThreadPool.PendingWorkItemCount > 0;
				if (busy) quiet = sw.ElapsedMilliseconds;
				else if (sw.ElapsedMilliseconds - quiet >= 150) return;
				Thread.Sleep (10);
			}
			Report ("host: the app was still busy after " + max / 1000 + " s; this is the screen as it is");
		}

		string Do (string verb, string arg)
		{
			switch (verb) {
			case "tap": return Tap (arg);
			case "item":
			case "longpress": {
					var p = arg.Split (' ', StringSplitOptions.RemoveEmptyEntries);
					if (p.Length != 2 || !int.TryParse (p [1], out var n)) return verb + ": give a list's id and a row number";
					var av = Visible ().OfType<AdapterView> ().FirstOrDefault (v => IdIs (v, p [0]));
					if (av == null) return verb + ": no visible list or grid has the id " + p [0];
					av.LayoutPass ();
					if (n < 0 || n >= av.Kids.Count) return verb + ": " + p [0] + " has " + av.Kids.Count + " rows";
					var row = av.Kids [n];
					long id = av.adapter.GetItemId (n);
					bool done = verb == "item" ? av.PerformItemClick (row, n, id) : av.PerformItemLongClick (n);
					return done ? null : verb + ": " + p [0] + " does not respond";
				}
			case "tab": {
					var th = Visible ().OfType<TabHost> ().FirstOrDefault ();
					if (th == null || !int.TryParse (arg, out var n)) return "tab: " + (th == null ? "no tabs are visible" : "give a tab number");
					if (n < 0 || n >= th.TabWidget.TabCount) return "tab: there are " + th.TabWidget.TabCount + " tabs";
					th.TabWidget.GetChildAt (n).PerformClick ();
					return null;
				}
			case "page": {
					var vp = Visible ().OfType<Android.Support.V4.View.ViewPager> ().FirstOrDefault ();
					if (vp == null || !int.TryParse (arg, out var n)) return "page: " + (vp == null ? "no pager is visible" : "give a page number");
					if (vp.Adapter == null || n < 0 || n >= vp.Adapter.Count) return "page: the pager has " + (vp.Adapter?.Count ?? 0) + " pages";
					vp.SetCurrentItem (n, true);
					return null;
				}
			case "back": return Back ();
			case "notifications": return ShadeText ();
			case "notification": {
					if (!int.TryParse (arg, out var n) || n < 0 || n >= Shade.Count) return "notification: there are " + Shade.Count + " notifications";
					var kv = Shade [n];
					if (kv.Value.AutoCancel) CancelNotification (kv.Key);
					kv.Value.ContentIntent?.Send ();
					return null;
				}
			case "network":
				if (arg != "on" && arg != "off") return "network: on or off";
				Network = arg == "on";
				return "network " + arg;
			case "sync": {
					var e = Syncable.FirstOrDefault (kv => kv.Value > 0);
					if (e.Key.Item1 == null) return "sync: no account is syncable";
					return Sync (e.Key.Item1, e.Key.Item2);
				}
			default:
				return "commands: screen | tap ID|TEXT [N] | item ID N | longpress ID N | tab N | page N | back | notifications | notification N | network on|off | sync | wait SECONDS | quit";
			}
		}

		string Tap (string arg)
		{
			var all = Visible ().ToList ();
			List<View> Match (string k) => all.Where (v => IdIs (v, k) || v is TextView t && t.Text == k).ToList ();
			var m = Match (arg);
			int? index = null;
			int sp = arg.LastIndexOf (' ');
			if (m.Count == 0 && sp > 0 && int.TryParse (arg.Substring (sp + 1), out var ix)) { m = Match (arg.Substring (0, sp)); index = ix; }
			if (m.Count == 0) m = all.Where (v => v is TextView t && t.Text.Trim ().Equals (arg, StringComparison.OrdinalIgnoreCase)).ToList ();
			var target = index.HasValue ? m.ElementAtOrDefault (index.Value) : m.FirstOrDefault (v => Touch (v, false)) ?? m.FirstOrDefault ();
			if (target == null) return "tap: nothing visible shows \"" + arg + "\"";
			return Touch (target, true) ? null : "tap: " + target.GetType ().Name + " \"" + arg + "\" does not respond to taps";
		}

		/// <summary>A touch goes to the view or the nearest parent that handles clicks, or to the row of the
		/// list it is in.</summary>
		static bool Touch (View v, bool perform)
		{
			for (var u = v; u != null; u = u.parent) {
				if (u.HasClick) return !perform || u.PerformClick ();
				if (u.parent is AdapterView av) {
					int pos = av.Kids.IndexOf (u);
					return perform ? av.PerformItemClick (u, pos, av.adapter?.GetItemId (pos) ?? 0) : true;
				}
			}
			return false;
		}

		string Back ()
		{
			var top = Top;
			if (top == null) return "back: no activity is showing";
			var d = Dialogs.LastOrDefault (x => x.Owner == top);
			if (d != null) { d.Cancel (); return null; }
			var dl = Walk (top.Decor).OfType<Android.Support.V4.Widget.DrawerLayout> ().FirstOrDefault (x => x.AnyOpen);
			if (dl != null) { dl.CloseDrawers (); return null; }
			top.OnBackPressed ();
			return null;
		}

		// ---- what the user sees ----

		IEnumerable<View> Visible ()
		{
			var top = Top;
			if (top == null) return Enumerable.Empty<View> ();
			var d = Dialogs.LastOrDefault (x => x.Owner == top);
			return d != null ? Walk (d.Shown) : Walk (top.Decor);
		}

		/// <summary>Visible views, pre-order; an open drawer comes before the content it covers.</summary>
		static IEnumerable<View> Walk (View v)
		{
			if (v == null || v.Visibility != ViewStates.Visible) yield break;
			yield return v;
			var kids = v.Shown.ToList ();
			if (v is Android.Support.V4.Widget.DrawerLayout) kids.Reverse ();
			foreach (var k in kids) foreach (var x in Walk (k)) yield return x;
		}

		bool IdIs (View v, string key)
		{
			var n = R.IdName (v.Id);
			return n != null && (n == key || n.StartsWith ("android:") && n.Substring (8) == key);
		}

		string ScreenText ()
		{
			var sb = new StringBuilder ();
			if (Hud != null) sb.AppendLine (Hud.Length == 0 ? "hud: (spinner)" : "hud: \"" + Hud + "\"");
			var top = Top;
			if (top == null) return sb.AppendLine ("screen: (no activity; the app is in the background)").ToString ();
			sb.AppendLine ("screen: " + top.GetType ().Name);
			foreach (var v in top.Decor.Shown) Print (sb, v, 1, null);
			foreach (var d in Dialogs.Where (x => x.Owner == top)) {
				sb.AppendLine ("  dialog: " + d.GetType ().Name);
				Print (sb, d.Shown, 2, null);
			}
			return sb.ToString ();
		}

		void Print (StringBuilder sb, View v, int depth, string prefix)
		{
			if (v == null || v.Visibility != ViewStates.Visible) return;
			var name = R.IdName (v.Id);
			var t = v.GetType ();
			var desc = v.Describe ();
			if (v.Background is Android.Graphics.Drawables.ColorDrawable cd && cd.Color.A > 0) desc += " [background " + cd.Color + "]";
			bool plain = prefix == null && name == null && desc == null && (t == typeof (LinearLayout) || t == typeof (FrameLayout) || t == typeof (RelativeLayout) || t == typeof (View));
			if (!plain) {
				sb.Append (' ', depth * 2);
				if (prefix != null) sb.Append (prefix).Append (' ');
				sb.Append (t.Name);
				if (name != null) sb.Append (" #").Append (name);
				sb.AppendLine (desc);
				depth++;
			}
			if (v is AdapterView av) { for (int i = 0; i < av.Kids.Count; i++) Print (sb, av.Kids [i], depth, "[" + i + "]"); return; }
			foreach (var k in v.Shown) Print (sb, k, depth, null);
		}

		string ShadeText ()
		{
			var sb = new StringBuilder ("notifications: " + Shade.Count);
			for (int i = 0; i < Shade.Count; i++) sb.Append ("\n  [" + i + "] " + Shade [i].Value);
			return sb.ToString ();
		}

		/// <summary>The layout pass Android runs after the UI thread's work: pagers make pages, lists take
		/// rows, every view is measured and drawn on a canvas that draws nothing.</summary>
		internal void Traverse ()
		{
			layoutWanted = false;
			inTraversal = true;
			try {
				var top = Top;
				if (top != null && top.Life >= 2) Visit (top.Decor);
				foreach (var d in Dialogs.ToList ()) Visit (d.Shown);
			} finally { inTraversal = false; }
		}

		void Visit (View v)
		{
			if (v == null || v.Visibility == ViewStates.Gone) return;
			try {
				v.LayoutPass ();
				// Each view is measured on its own here, with width at most the screen width and
				// height unspecified, never through its parent's spec. Android measures the root
				// with the window's exact size and lets each parent measure its children, so
				// match_parent heights and weights come out differently.
				v.Measure (View.MeasureSpec.MakeMeasureSpec (Width, MeasureSpecMode.AtMost), View.MeasureSpec.MakeMeasureSpec (0, MeasureSpecMode.Unspecified));
				v.SetFrame ();
				v.Draw (new Android.Graphics.Canvas (v.Height));
			} catch (Exception e) { Crash (e); }
			if (v is ViewGroup g) foreach (var k in g.Kids.ToList ()) Visit (k);
		}

		// ---- activities ----

		internal void StartActivity (Intent intent)
		{
			if (intent == null) throw new Java.Lang.NullPointerException ("Attempt to invoke virtual method 'boolean android.content.Intent.migrateExtraStreamToClipData()' on a null object reference");
			// Every implicit intent is reported as handled by another app here, even one that
			// QueryIntentActivities would not resolve; Android throws ActivityNotFoundException
			// when no activity takes an implicit intent.
			if (intent.Component == null) { Report ("sent to another app: " + intent); return; }
			if (!typeof (Activity).IsAssignableFrom (intent.Component) || intent.Component.GetCustomAttribute<ActivityAttribute> (false) == null)
				throw new ActivityNotFoundException ("Unable to find explicit activity class {" + Package + "/" + intent.Component.FullName + "}; have you declared this activity in your AndroidManifest.xml?");
			var copy = new Intent (intent);
			Ui.Enqueue (() => Launch (copy));
		}

		void Launch (Intent intent)
		{
			var prev = Top;
			if (prev != null && prev.Life == 3) Guard (prev.DoPause);
			var a = (Activity)Activator.CreateInstance (intent.Component, true);
			a.Intent = intent;
			Stack.Add (a);
			Guard (a.DoCreate);
			Guard (() => a.DoStart (false));
			Guard (a.DoResume);
			if (prev != null && Stack.Contains (prev)) {
				Guard (prev.DoStop);
				if (prev.NoHistory) { Stack.Remove (prev); prev.Finishing = true; Guard (prev.DoDestroy); }
			}
		}

		internal void Finish (Activity a)
		{
			if (!Stack.Contains (a) || a.Finishing) return;
			a.Finishing = true;
			Ui.Enqueue (() => {
				bool wasTop = Top == a;
				if (a.Life == 3) Guard (a.DoPause);
				Stack.Remove (a);
				var below = Top;
				if (wasTop && below != null && below.Life < 3) {
					if (below.Life < 2) Guard (() => below.DoStart (true));
					Guard (below.DoResume);
				}
				if (a.Life == 2) Guard (a.DoStop);
				Guard (a.DoDestroy);
			});
		}

		// ---- system services ----

		internal Java.Lang.Object SystemService (Context ctx, string name)
		{
			switch (name) {
			case Context.LayoutInflaterService: return LayoutInflater.From (ctx);
			case Context.ConnectivityService: return Connectivity;
			case Context.AccountService: return Accounts;
			case Context.NotificationService: return Notifications;
			default: return null;
			}
		}

		internal DisplayMetrics NewMetrics () => new DisplayMetrics { WidthPixels = Width, HeightPixels = Height, Density = Density };

		internal Configuration NewConfiguration ()
		{
			int w = (int)(Width / Density), h = (int)(Height / Density), small = Math.Min (w, h), large = Math.Max (w, h);
			var size = large >= 960 && small >= 720 ? ScreenLayout.SizeXlarge : large >= 640 && small >= 480 ? ScreenLayout.SizeLarge
				: large >= 470 && small >= 320 ? ScreenLayout.SizeNormal : ScreenLayout.SizeSmall;
			return new Configuration { ScreenLayout = size };
		}

		// ---- services and notifications ----

		internal ComponentName StartService (Intent intent)
		{
			var t = intent?.Component ?? throw new ArgumentException ("Service Intent must be explicit: " + intent);
			var s = GetService (t);
			var copy = new Intent (intent);
			int id = ++startId;
			Ui.Enqueue (() => s.OnStartCommand (copy, 0, id));
			return new ComponentName (Package, t.FullName);
		}

		Service GetService (Type t)
		{
			if (!services.TryGetValue (t, out var s)) {
				s = (Service)Activator.CreateInstance (t, true);
				services [t] = s;
				s.OnCreate ();
			}
			return s;
		}

		internal bool StopService (Intent intent) => intent?.Component != null && StopService (intent.Component);
		internal bool StopService (Type t)
		{
			if (!services.Remove (t, out var s)) return false;
			s.StopForeground (true);
			Guard (s.OnDestroy);
			return true;
		}

		internal void Notify (int id, Notification n)
		{
			int i = Shade.FindIndex (kv => kv.Key == id);
			var copy = n.Copy ();
			if (i < 0) Shade.Add (new KeyValuePair<int, Notification> (id, copy)); else Shade [i] = new KeyValuePair<int, Notification> (id, copy);
			Report ("notification " + (i < 0 ? "posted" : "updated") + " [" + id + "]: " + copy, "n:" + id);
		}

		internal void CancelNotification (int id)
		{
			if (Shade.RemoveAll (kv => kv.Key == id) > 0) Report ("notification cancelled [" + id + "]", "n:" + id);
		}

		// ---- accounts and sync ----

		string AccountsFile => Path.Combine (DataDir, ".host", "accounts");
		void LoadAccounts ()
		{
			if (!File.Exists (AccountsFile)) return;
			foreach (var l in File.ReadAllLines (AccountsFile)) { var p = l.Split ('\t'); if (p.Length == 2) Accounts.List.Add (new Account (p [0], p [1])); }
		}
		internal void SaveAccounts ()
		{
			Directory.CreateDirectory (Path.GetDirectoryName (AccountsFile));
			File.WriteAllLines (AccountsFile, Accounts.List.Select (a => a.Name + "\t" + a.Type));
		}

		/// <summary>Binds the app's service that declares the android.content.SyncAdapter intent filter and
		/// runs OnPerformSync on a sync thread, as Android's sync manager does.</summary>
		internal string Sync (Account account, string authority)
		{
			var t = AppAssembly.GetTypes ().FirstOrDefault (x => typeof (Service).IsAssignableFrom (x)
				&& x.GetCustomAttributes<IntentFilterAttribute> ().Any (f => f.Actions.Contains ("android.content.SyncAdapter")));
			if (t == null) return "sync: no service declares the android.content.SyncAdapter intent filter";
			var meta = t.GetCustomAttributes<MetaDataAttribute> ().FirstOrDefault (m => m.Name == "android.content.SyncAdapter");
			if (meta?.Resource != null && R.File (R.Ref (meta.Resource, false)) is string xml) {
				var x = XDocument.Load (xml).Root;
				string A (string n) => x.Attributes ().FirstOrDefault (at => at.Name.LocalName == n)?.Value;
				if (A ("contentAuthority") is string ca && ca != authority || A ("accountType") is string at2 && at2 != account.Type)
					return "sync: " + t.Name + " syncs " + A ("contentAuthority") + " for " + A ("accountType") + ", not " + authority + " for " + account.Type;
			}
			var binder = GetService (t).OnBind (new Intent ("android.content.SyncAdapter") { Component = t }) as SyncBinder;
			if (binder == null) return "sync: " + t.Name + ".OnBind did not return a sync adapter's SyncAdapterBinder";
			BgContext.Run (() => binder.Adapter.OnPerformSync (account, new Bundle (), authority, new ContentProviderClient (), new SyncResult ()));
			return "sync: " + authority + " for account \"" + account.Name + "\" (" + account.Type + ")";
		}
	}

	public class ActivityNotFoundException : Java.Lang.RuntimeException { public ActivityNotFoundException (string m) : base (m) { } }

	sealed class SyncBinder : Binder
	{
		internal readonly AbstractThreadedSyncAdapter Adapter;
		internal SyncBinder (AbstractThreadedSyncAdapter a) { Adapter = a; }
	}

	/// <summary>The UI thread's message queue: immediate and delayed work, then the layout pass when idle.</summary>
	sealed class Looper : SynchronizationContext
	{
		readonly object g = new object ();
		readonly Queue<Action> q = new Queue<Action> ();
		readonly SortedList<(long, long), Action> later = new SortedList<(long, long), Action> ();
		long seq;
		volatile bool quit, running;
		internal int Ops;
		internal readonly Thread Thread;
		internal Looper () { Thread = new Thread (Loop) { IsBackground = true, Name = "main" }; Thread.Start (); }
		public override void Post (SendOrPostCallback d, object state) => Enqueue (() => d (state));
		public override void Send (SendOrPostCallback d, object state)
		{
			if (Thread.CurrentThread == Thread) { d (state); return; }
			Exception ex = null;
			using (var done = new ManualResetEventSlim ()) {
				Enqueue (() => { try { d (state); } catch (Exception e) { ex = e; } finally { done.Set (); } });
				done.Wait ();
			}
			if (ex != null) ExceptionDispatchInfo.Capture (ex).Throw ();
		}
		public override SynchronizationContext CreateCopy () => this;
		public override void OperationStarted () => Interlocked.Increment (ref Ops);
		public override void OperationCompleted () => Interlocked.Decrement (ref Ops);
		internal void Enqueue (Action a) { lock (g) { q.Enqueue (a); Monitor.PulseAll (g); } }
		internal void Delay (Action a, long ms) { lock (g) { later.Add ((Environment.TickCount64 + Math.Max (0, ms), seq++), a); Monitor.PulseAll (g); } }
		internal bool Idle { get { lock (g) return q.Count == 0 && !running && (later.Count == 0 || later.Keys [0].Item1 > Environment.TickCount64); } }
		internal void Quit () { quit = true; lock (g) Monitor.PulseAll (g); }
		void Loop ()
		{
			SetSynchronizationContext (this);
			while (!quit) {
				Action a;
				lock (g) {
					while (true) {
						if (quit) return;
						long now = Environment.TickCount64;
						if (later.Count > 0 && later.Keys [0].Item1 <= now) { a = later.Values [0]; later.RemoveAt (0); break; }
						if (q.Count > 0) { a = q.Dequeue (); break; }
						// The layout pass here waits until no queued or due message is left,
						// whereas on Android a requested traversal runs at the next frame, ahead
						// of ordinary queued messages.
						if (Host.LayoutWanted && Host.Current != null) { a = Host.Current.Traverse; break; }
						Monitor.Wait (g, later.Count > 0 ? (int)Math.Min (int.MaxValue, later.Keys [0].Item1 - now) : 100);
					}
					running = true;
				}
				try { a (); } catch (Exception e) { Host.Crash (e); } finally { running = false; }
			}
		}
	}

	/// <summary>The sync thread's context: counts its pending work, so the host waits for a sync to end.</summary>
	sealed class BgContext : SynchronizationContext
	{
		static readonly BgContext instance = new BgContext ();
		static int pending;
		internal static int Pending => Volatile.Read (ref pending);
		public override void Post (SendOrPostCallback d, object state)
		{
			Interlocked.Increment (ref pending);
			ThreadPool.UnsafeQueueUserWorkItem (_ => {
				SetSynchronizationContext (this);
				try { d (state); } catch (Exception e) { Host.Crash (e); } finally { SetSynchronizationContext (null); Interlocked.Decrement (ref pending); }
			}, null);
		}
		public override SynchronizationContext CreateCopy () => this;
		public override void OperationStarted () => Interlocked.Increment (ref pending);
		public override void OperationCompleted () => Interlocked.Decrement (ref pending);
		internal static void Run (Action a)
		{
			Interlocked.Increment (ref pending);
			new Thread (() => {
				SetSynchronizationContext (instance);
				try { a (); } catch (Exception e) { Host.Crash (e); } finally { Interlocked.Decrement (ref pending); }
			}) { IsBackground = true, Name = "SyncAdapterThread" }.Start ();
		}
	}

	/// <summary>Sends every HTTP request to a closed local port while the network is off.</summary>
	sealed class OfflineProxy : IWebProxy
	{
		readonly IWebProxy inner;
		internal OfflineProxy (IWebProxy inner) { this.inner = inner; }
		public ICredentials Credentials { get; set; }
		static bool Off => Host.Current?.Network == false;
		public Uri GetProxy (Uri destination) => Off ? new Uri ("http://127.0.0.1:9/") : inner?.GetProxy (destination) ?? destination;
		public bool IsBypassed (Uri host) => !Off && (inner == null || inner.IsBypassed (host));
	}

	/// <summary>The app's console: kept for Host.Log, and echoed to stderr when the host asks.</summary>
	sealed class AppConsole : TextWriter
	{
		readonly StringBuilder sb = new StringBuilder ();
		readonly TextWriter echo;
		internal AppConsole (TextWriter echo) { this.echo = echo; }
		public override Encoding Encoding => Encoding.UTF8;
		public override void Write (char value) { lock (sb) { sb.Append (value); echo?.Write (value); } }
		public override void Write (string value) { lock (sb) { sb.Append (value); echo?.Write (value); } }
		internal string Take () { lock (sb) { var s = sb.ToString (); sb.Clear (); return s; } }
	}

	/// <summary>The app's resources: ids from its Resource class (by reflection), strings from
	/// Resources/values, files from Resources/TYPE.</summary>
	sealed class Res
	{
		static readonly Dictionary<string, string> kinds = new Dictionary<string, string> {
			["Animation"] = "anim", ["Attribute"] = "attr"
		};
		readonly string dir;
		readonly Dictionary<string, Dictionary<string, int>> ids = new Dictionary<string, Dictionary<string, int>> ();
		readonly Dictionary<int, (string type, string name)> names = new Dictionary<int, (string, string)> ();
		readonly Dictionary<string, string> strings = new Dictionary<string, string> ();
		readonly Dictionary<string, int> android = typeof (Android.Resource.Id).GetFields ().ToDictionary (f => f.Name.ToLowerInvariant (), f => (int)f.GetValue (null));
		int synthetic = 0x7f3f0000;

		internal Res (Assembly app, string dir)
		{
			this.dir = dir;
			var r = app.GetType (app.GetName ().Name + ".Resource") ?? app.GetTypes ().FirstOrDefault (t => t.Name == "Resource" && !t.IsNested);
			foreach (var n in r?.GetNestedTypes () ?? new Type [0]) {
				var kind = kinds.TryGetValue (n.Name, out var k) ? k : n.Name.ToLowerInvariant ();
				var map = ids [kind] = new Dictionary<string, int> ();
				foreach (var f in n.GetFields (BindingFlags.Static | BindingFlags.Public).Where (f => f.FieldType == typeof (int))) {
					int v = (int)f.GetValue (null);
					map [f.Name] = v;
					if (kind != "attr") names.TryAdd (v, (kind, f.Name));
				}
			}
			var values = Path.Combine (dir, "values");
			if (Directory.Exists (values))
				foreach (var file in Directory.GetFiles (values, "*.xml"))
					foreach (var e in XDocument.Load (file).Root.Elements ()) {
						var name = e.Attribute ("name")?.Value;
						if (name == null) continue;
						if (e.Name.LocalName == "string") strings [name] = Unescape (e.Value);
					}
		}

		static string Unescape (string s)
		{
			s = s.Trim ();
			if (s.Length >= 2 && s [0] == '"' && s [s.Length - 1] == '"') s = s.Substring (1, s.Length - 2);
			// Only the escapes for newline, apostrophe, double quote and at-sign are undone here,
			// and inner whitespace is kept as written; Android's resource compiler also converts
			// tab and unicode escapes and collapses runs of whitespace in unquoted text.
			return s.Replace ("\\n", "\n").Replace ("\\'", "'").Replace ("\\\"", "\"").Replace ("\\@", "@");
		}

		internal int Id (string type, string name)
		{
			if (type == null || name == null) return 0;
			if (type.Length == 0 && name.Contains ('/')) { var p = name.Split ('/'); type = p [0]; name = p [1]; }
			if (!ids.TryGetValue (type, out var map)) return 0;
			// When an exact match fails, a name that differs only in case is accepted here,
			// whereas Android's identifier lookup is case-sensitive.
			return map.TryGetValue (name, out var v) ? v : map.FirstOrDefault (kv => kv.Key.Equals (name, StringComparison.OrdinalIgnoreCase)).Value;
		}

		/// <summary>@+id/x, @id/x, @android:id/x, @drawable/x... to an id; an @+id/x the Resource class
		/// lacks gets one made up, as aapt would have made it.</summary>
		internal int Ref (string s, bool create)
		{
			if (s == null || !s.StartsWith ("@")) return 0;
			bool plus = s.StartsWith ("@+");
			var body = s.Substring (plus ? 2 : 1);
			var slash = body.IndexOf ('/');
			if (slash < 0) return 0;
			var type = body.Substring (0, slash); var name = body.Substring (slash + 1);
			if (type.StartsWith ("android:")) return type == "android:id" && android.TryGetValue (name.ToLowerInvariant (), out var a) ? a : 0;
			int id = Id (type, name);
			if (id == 0 && create && type == "id") {
				id = ++synthetic;
				(ids.TryGetValue ("id", out var m) ? m : ids ["id"] = new Dictionary<string, int> ()) [name] = id;
				names [id] = ("id", name);
			}
			return id;
		}

		internal (string type, string name)? Name (int id) => names.TryGetValue (id, out var n) ? n : ((string, string)?)null;
		internal string RefName (int id) => names.TryGetValue (id, out var n) ? n.type + "/" + n.name : android.FirstOrDefault (kv => kv.Value == id).Key is string a ? "android:" + a : "0x" + id.ToString ("x");
		internal string IdName (int id)
		{
			if (id == 0) return null;
			if (names.TryGetValue (id, out var n) && n.type == "id") return n.name;
			return android.FirstOrDefault (kv => kv.Value == id).Key is string a ? "android:" + a : null;
		}

		internal string Text (string v)
		{
			if (v == null) return "";
			if (v.StartsWith ("@string/")) return strings.TryGetValue (v.Substring (8), out var s) ? s : v;
			return v.StartsWith ("\\@") ? v.Substring (1) : v;
		}

		internal string GetString (int id) => Name (id) is var n && n?.type == "string" && strings.TryGetValue (n.Value.name, out var s) ? s
			: throw new Resources.NotFoundException ("String resource ID #0x" + id.ToString ("x"));

		/// <summary>
		/// Only Android's own white resolves here; any other id, the app's own colours included,
		/// throws NotFoundException, whereas Android returns the colour the resource defines.
		/// </summary>
		internal Android.Graphics.Color GetColor (int id) => id == Android.Resource.Color.White ? Android.Graphics.Color.White
			: throw new Resources.NotFoundException ("Resource ID #0x" + id.ToString ("x"));

		/// <summary>The file of a resource id: Resources/TYPE/NAME.axml|.xml|.png|...; null when there is none.</summary>
		internal string File (int id)
		{
			if (!(Name (id) is var n) || n == null || !Directory.Exists (dir)) return null;
			// Every folder whose name before the first hyphen equals the type is searched, so
			// drawable, drawable-hdpi and drawable-xxhdpi are tried in whatever order the file
			// system lists them, and the first match wins; Android picks the folder whose
			// qualifiers best suit the device.
			foreach (var d in Directory.GetDirectories (dir).Where (d => Path.GetFileName (d).Split ('-') [0] == n.Value.type))
				foreach (var f in Directory.GetFiles (d))
					if (Path.GetFileNameWithoutExtension (f).Equals (n.Value.name, StringComparison.OrdinalIgnoreCase)) return f;
			return null;
		}
	}

	sealed class AttributeSet : Java.Lang.Object, IAttributeSet
	{
		internal readonly Dictionary<string, string> Map = new Dictionary<string, string> ();
		internal AttributeSet (XElement e) { foreach (var a in e.Attributes ().Where (a => !a.IsNamespaceDeclaration)) Map [a.Name.LocalName] = a.Value; }
		internal string this [string name] => Map.TryGetValue (name, out var v) ? v : null;
	}

	/// <summary>LayoutInflater's work: element names are widget classes, support classes by their Java
	/// names, the app's own views by full class name, made with (Context, IAttributeSet); as on Android,
	/// an element without layout_width or layout_height is refused.</summary>
	static class Inflater
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type> ();

		internal static View Inflate (Context ctx, int id, ViewGroup root, bool attach)
		{
			var r = Host.Current.R;
			var n = r.Name (id);
			var file = n?.type == "layout" ? r.File (id) : null;
			if (file == null) throw new Resources.NotFoundException ("Resource ID #0x" + id.ToString ("x") + (n == null ? "" : " (" + n.Value.type + "/" + n.Value.name + ")") + " is not a layout in Resources/layout");
			var el = XDocument.Load (file, LoadOptions.SetLineInfo).Root;
			var v = Create (ctx, el, file);
			Children (ctx, el, v, file);
			// With a root but attach false, root is ignored here, whereas Android still asks it to
			// build the inflated view's layout params.
			if (root != null && attach) { root.AddView (v); return root; }
			return v;
		}

		static void Children (Context ctx, XElement el, View parent, string file)
		{
			foreach (var c in el.Elements ()) {
				var v = Create (ctx, c, file);
				Children (ctx, c, v, file);
				if (!(parent is ViewGroup g)) throw new InflateException (Where (c, file) + parent.GetType ().Name + " cannot hold child views");
				g.AddView (v);
			}
		}

		static string Where (XElement e, string file) => "Binary XML file " + Path.GetFileName (file) + " line #" + ((System.Xml.IXmlLineInfo)e).LineNumber + ": ";

		static View Create (Context ctx, XElement el, string file)
		{
			var tag = el.Name.LocalName;
			var t = Resolve (tag) ?? throw new InflateException (Where (el, file) + "Error inflating class " + tag);
			var attrs = new AttributeSet (el);
			foreach (var dim in new [] { "layout_width", "layout_height" })
				if (attrs [dim] == null) throw new InflateException (Where (el, file) + "You must supply a " + dim + " attribute.");
			View v;
			try {
				v = (View)t.GetConstructor (new [] { typeof (Context), typeof (IAttributeSet) }).Invoke (new object [] { ctx, attrs });
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
				throw;
			}
			// Every view gets plain ViewGroup.LayoutParams here, so layout_margin, layout_weight
			// and layout_gravity are never read; Android asks the parent ViewGroup to build its
			// own LayoutParams subclass from the attributes.
			v.LayoutParameters = new ViewGroup.LayoutParams (Dim (attrs ["layout_width"]), Dim (attrs ["layout_height"]));
			return v;
		}

		/// <summary>
		/// Any value other than match_parent becomes wrap_content here, including fill_parent and
		/// sizes such as 48dp; Android treats fill_parent as match_parent and turns a dimension
		/// into pixels.
		/// </summary>
		static int Dim (string s) => s == "match_parent" ? -1 : -2;

		static Type Resolve (string tag)
		{
			lock (types) {
				if (types.TryGetValue (tag, out var t)) return t;
				var stub = typeof (View).Assembly;
				// A tag without a dot is looked up only in Android.Widget here, so a tag such as
				// View or SurfaceView fails, and a dotted name matches regardless of case. Android
				// also tries the android.webkit, android.app and android.view prefixes and matches
				// class names exactly.
				if (!tag.Contains ('.')) t = stub.GetType ("Android.Widget." + tag);
				else t = new [] { stub, Host.Current.AppAssembly }.Concat (AppDomain.CurrentDomain.GetAssemblies ()).Distinct ()
					.SelectMany (a => { try { return a.GetTypes (); } catch (ReflectionTypeLoadException e) { return e.Types.Where (x => x != null); } })
					.FirstOrDefault (x => typeof (View).IsAssignableFrom (x) && x.FullName.Replace ('+', '.').Equals (tag, StringComparison.OrdinalIgnoreCase));
				if (t != null && !typeof (View).IsAssignableFrom (t)) t = null;
				return types [tag] = t;
			}
		}
	}
}
