// Stand-in for Android (Android.App, Android.OS): not a rebuild of Android, only what the app's
// files call, each doing the plain thing the app relies on. Lifecycles are driven by AndroidHost.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using H = AndroidHost.Host;

namespace Android.App
{
	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public string Theme { get; set; }
		public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
		public bool NoHistory { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
		public bool Exported { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute (string [] actions) { Actions = actions; }
		public string [] Actions { get; }
	}

	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class MetaDataAttribute : Attribute
	{
		public MetaDataAttribute (string name) { Name = name; }
		public string Name { get; }
		public string Resource { get; set; }
	}

	public class Application : ContextWrapper
	{
		public static Context Context => H.Current?.App;
		public virtual void OnCreate () { }
	}

	/// <summary>An activity: the host creates it from an intent and moves it through its lifecycle
	/// (Life: 0 none or destroyed, 1 created or stopped, 2 started or paused, 3 resumed).</summary>
	public class Activity : ContextWrapper
	{
		LayoutInflater inflater;
		internal int Life;
		internal bool Finishing;
		internal readonly FrameLayout Decor;
		public Activity () { Decor = new FrameLayout (this) { Id = Android.Resource.Id.Content }; }
		public Intent Intent { get; set; }
		public LayoutInflater LayoutInflater => inflater ??= new LayoutInflater (this);
		public IWindowManager WindowManager => new WindowManagerImpl ();
		internal bool NoHistory => GetType ().GetCustomAttributes (typeof (ActivityAttribute), false).OfType<ActivityAttribute> ().Any (a => a.NoHistory);

		/// <summary>
		/// Every lifecycle method here is empty and nothing checks that overrides call the base
		/// method; Android throws SuperNotCalledException when an override of OnCreate, OnStart,
		/// OnRestart, OnResume, OnPause, OnStop or OnDestroy skips it.
		/// </summary>
		protected virtual void OnCreate (Bundle savedInstanceState) { }
		protected virtual void OnStart () { }
		protected virtual void OnRestart () { }
		protected virtual void OnResume () { }
		protected virtual void OnPause () { }
		protected virtual void OnStop () { }
		protected virtual void OnDestroy () { }
		protected virtual void OnNewIntent (Intent intent) { }
		public virtual void OnBackPressed () => Finish ();
		public virtual bool OnOptionsItemSelected (IMenuItem item) => false;

		public virtual void SetContentView (int layoutResID) { Decor.RemoveAllViews (); LayoutInflater.Inflate (layoutResID, Decor, true); }
		public View FindViewById (int id) => Decor.FindViewById (id);
		public T FindViewById<T> (int id) where T : View => (T)FindViewById (id);
		public virtual void Finish () => H.Current.Finish (this);
		public override void StartActivity (Intent intent) => H.Current.StartActivity (intent);

		internal virtual void Dispatch (int life) { }
		/// <summary>
		/// OnCreate always receives null here, whereas Android passes the saved state Bundle when
		/// it recreates an activity.
		/// </summary>
		internal void DoCreate () { Life = 1; OnCreate (null); Dispatch (1); }
		internal void DoStart (bool restart)
		{
			if (restart) OnRestart ();
			Life = 2; OnStart (); Dispatch (2);
		}
		internal void DoResume ()
		{
			Life = 3; OnResume (); Dispatch (3);
			if (!Decor.Attached) Decor.DispatchAttach ();
			H.RequestLayout ();
		}
		internal void DoPause () { Life = 2; Dispatch (2); OnPause (); }
		internal void DoStop () { Life = 1; Dispatch (1); OnStop (); }
		internal void DoDestroy ()
		{
			Life = 0; Dispatch (0);
			foreach (var d in H.Current.Dialogs.Where (d => d.Owner == this).ToList ()) d.Dismiss ();
			OnDestroy ();
			if (Decor.Attached) Decor.DispatchDetach ();
		}
	}

	public enum StartCommandResult { Sticky = 1, NotSticky = 2 }
	[Flags] public enum StartCommandFlags { }

	public abstract class Service : ContextWrapper
	{
		internal int ForegroundId;
		public virtual void OnCreate () { }
		public abstract IBinder OnBind (Intent intent);
		public virtual StartCommandResult OnStartCommand (Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
		public virtual void OnDestroy () { }
		public void StartForeground (int id, Notification notification) { ForegroundId = id; H.Current.Notify (id, notification); }
		public void StopForeground (bool removeNotification)
		{
			if (removeNotification && ForegroundId != 0) H.Current.CancelNotification (ForegroundId);
			ForegroundId = 0;
		}
	}

	[Flags] public enum NotificationDefaults { Sound = 1, Vibrate = 2 }
	[Flags] public enum PendingIntentFlags { UpdateCurrent = 0x8000000 }

	public class Notification : Java.Lang.Object
	{
		public NotificationDefaults Defaults { get; set; }
		public Android.Net.Uri Sound { get; set; }
		public PendingIntent ContentIntent { get; set; }
		internal string Title, Text, Info;
		internal int Max, Progress;
		internal bool Indeterminate, Ongoing, AutoCancel;
		internal Notification Copy () => (Notification)MemberwiseClone ();
		public override string ToString ()
		{
			var s = "\"" + Title + "\" \"" + Text + "\"";
			if (Info != null) s += " info \"" + Info + "\"";
			if (Max > 0 || Indeterminate) s += Indeterminate ? " progress indeterminate" : " progress " + Progress + "/" + Max;
			if (Ongoing) s += " ongoing";
			if (AutoCancel) s += " auto-cancel";
			if (Sound != null || (Defaults & NotificationDefaults.Sound) != 0) s += " sound " + (Sound?.ToString () ?? "default");
			if ((Defaults & NotificationDefaults.Vibrate) != 0) s += " vibrate";
			return s;
		}
	}

	public class NotificationManager : Java.Lang.Object
	{
		public void Notify (int id, Notification notification) => H.Current.Notify (id, notification);
		public void Cancel (int id) => H.Current.CancelNotification (id);
	}

	public class PendingIntent : Java.Lang.Object
	{
		internal Intent Intent;
		/// <summary>
		/// requestCode and flags are ignored here, and every call wraps a fresh copy of the intent;
		/// on Android a matching earlier PendingIntent is reused and keeps its old extras unless
		/// UpdateCurrent is given.
		/// </summary>
		public static PendingIntent GetActivity (Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = new Intent (intent) };
		public void Send () => H.Current.StartActivity (Intent);
	}

	/// <summary>A window on top of its activity until dismissed; the host shows its views and finds
	/// taps in it first.</summary>
	public class Dialog : Java.Lang.Object
	{
		Window window;
		internal View Shown;
		internal string Title;
		public Dialog (Context context) : this (context, 0) { }
		/// <summary>
		/// themeResId is ignored here, while Android builds the dialog's window with that theme.
		/// </summary>
		public Dialog (Context context, int themeResId) { Context = context; }
		public Context Context { get; }
		internal Activity Owner => Context as Activity ?? H.Current.Top;
		public Window Window => window ??= new Window ();
		public void SetTitle (string title) => Title = title;
		/// <summary>
		/// Always false here, whereas Android's Dialog first offers the touch to its window's
		/// views.
		/// </summary>
		public virtual bool DispatchTouchEvent (MotionEvent ev) => false;
		internal virtual View Build () => new LinearLayout (Context);
		public void Show ()
		{
			if (Shown != null) return;
			Shown = Build ();
			H.Current.Dialogs.Add (this);
			Shown.DispatchAttach ();
			H.RequestLayout ();
		}
		public void Dismiss ()
		{
			if (Shown == null) return;
			H.Current.Dialogs.Remove (this);
			var v = Shown; Shown = null;
			v.DispatchDetach ();
			H.RequestLayout ();
		}
		public void Cancel () => Dismiss ();
	}

	public class AlertDialog : Dialog
	{
		public const int ThemeDeviceDefaultLight = 5;
		string message;
		View view;
		readonly SortedDictionary<int, (string text, EventHandler<DialogClickEventArgs> h)> buttons = new SortedDictionary<int, (string, EventHandler<DialogClickEventArgs>)> ();
		protected AlertDialog (Context context, int themeResId) : base (context, themeResId) { }
		internal AlertDialog (Context context) : base (context) { }
		public void SetMessage (string message) => this.message = message;
		public void SetView (View view) => this.view = view;
		/// <summary>SetButton is the positive button (-1), SetButton2 the negative (-2).</summary>
		public void SetButton (string text, EventHandler<DialogClickEventArgs> handler) => buttons [-1] = (text, handler);
		public void SetButton2 (string text, EventHandler<DialogClickEventArgs> handler) => buttons [-2] = (text, handler);
		internal override View Build ()
		{
			var root = new LinearLayout (Context);
			if (Title != null) root.AddView (new TextView (Context) { Text = Title });
			if (message != null) root.AddView (new TextView (Context) { Text = message });
			if (view != null) root.AddView (view);
			foreach (var kv in buttons) {
				int which = kv.Key;
				var b = new Button (Context) { Text = kv.Value.text, Id = Android.Resource.Id.Button1 - which - 1 };
				b.Click += (s, e) => { kv.Value.h?.Invoke (this, new DialogClickEventArgs ()); Dismiss (); };
				root.AddView (b);
			}
			return root;
		}

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog d;
			public Builder (Context context) { d = new AlertDialog (context); }
			public Builder (Context context, int themeResId) { d = new AlertDialog (context, themeResId); }
			/// <summary>
			/// Returns the same dialog on every call, whereas Android's Builder makes a new
			/// AlertDialog each time Create is called.
			/// </summary>
			public AlertDialog Create () => d;
		}
	}

	sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
	{
		public Display DefaultDisplay => new Display ();
	}
}

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> Map;
		public Bundle () { Map = new Dictionary<string, object> (); }
		public Bundle (Bundle b) { Map = new Dictionary<string, object> (b.Map); }
		public void PutString (string key, string value) => Map [key] = value;
		public string GetString (string key) => Map.TryGetValue (key, out var v) ? v as string : null;
		public string GetString (string key, string defaultValue) => GetString (key) ?? defaultValue;
	}

	public interface IBinder : Android.Runtime.IJavaObject { }
	public class Binder : Java.Lang.Object, IBinder { }

	/// <summary>Ticks on the UI thread each interval in real time, then finishes, as Android's does.</summary>
	public abstract class CountDownTimer : Java.Lang.Object
	{
		readonly long total, interval;
		long stopAt;
		int run;
		protected CountDownTimer (long millisInFuture, long countDownInterval) { total = millisInFuture; interval = countDownInterval; }
		public abstract void OnTick (long millisUntilFinished);
		public abstract void OnFinish ();
		public void Cancel () { run++; }
		public CountDownTimer Start ()
		{
			int r = ++run;
			if (total <= 0) { H.Post (() => { if (r == run) OnFinish (); }); return this; }
			stopAt = Environment.TickCount64 + total;
			H.Post (() => Tick (r));
			return this;
		}
		void Tick (int r)
		{
			if (r != run) return;
			long left = stopAt - Environment.TickCount64;
			if (left <= 0) { run++; OnFinish (); return; }
			long start = Environment.TickCount64;
			OnTick (left);
			long took = Environment.TickCount64 - start, delay;
			if (left < interval) delay = Math.Max (0, left - took);
			else { delay = interval - took; while (delay < 0) delay += interval; }
			H.PostDelayed (() => Tick (r), delay);
		}
	}

	public abstract class AsyncTask<TParams, TProgress, TResult> : Java.Lang.Object
	{
		protected virtual void OnPreExecute () { }
		protected abstract TResult RunInBackground (params TParams [] @params);
		protected virtual void OnPostExecute (TResult result) { }
	}
}
