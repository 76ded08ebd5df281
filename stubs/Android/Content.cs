// Stand-in for Android (Android.Content, .Content.PM, .Content.Res, .Accounts, .Net, .Database, .Media, .Util):
// not a rebuild of Android, only what the app's files call, each doing the plain thing the app relies on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Android.Accounts;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using H = AndroidHost.Host;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string LayoutInflaterService = "layout_inflater", ConnectivityService = "connectivity",
			AccountService = "account", NotificationService = "notification";
		public virtual Resources Resources => H.Current.Resources;
		public virtual AssetManager Assets => H.Current.Assets;
		public virtual ContentResolver ContentResolver => H.Current.Resolver;
		public virtual PackageManager PackageManager => H.Current.Packages;
		public virtual Context ApplicationContext => H.Current.App;
		public virtual Java.Lang.Object GetSystemService (string name) => H.Current.SystemService (this, name);
		public virtual void StartActivity (Intent intent) => H.Current.StartActivity (intent);
		public virtual ComponentName StartService (Intent service) => H.Current.StartService (service);
		public virtual bool StopService (Intent name) => H.Current.StopService (name);
	}

	sealed class ContextImpl : Context { }

	public class ContextWrapper : Context
	{
		Context b;
		public ContextWrapper () { }
		public Context BaseContext => b ??= new ContextImpl ();
	}

	public class ComponentName : Java.Lang.Object
	{
		public ComponentName (string pkg, string cls) { PackageName = pkg; ClassName = cls; }
		public string PackageName { get; }
		public string ClassName { get; }
		public override string ToString () => PackageName + "/" + ClassName;
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionMain = "android.intent.action.MAIN", ActionView = "android.intent.action.VIEW",
			ActionSend = "android.intent.action.SEND", ActionSendto = "android.intent.action.SENDTO",
			ActionChooser = "android.intent.action.CHOOSER", ExtraSubject = "android.intent.extra.SUBJECT",
			ExtraText = "android.intent.extra.TEXT", ExtraIntent = "android.intent.extra.INTENT", ExtraTitle = "android.intent.extra.TITLE";
		internal Bundle X;
		internal System.Type Component;
		public Intent () { }
		public Intent (string action) { Action = action; }
		public Intent (string action, Android.Net.Uri uri) { Action = action; Data = uri; }
		public Intent (Context packageContext, System.Type type) { Component = type; }
		public Intent (Intent o)
		{
			Action = o.Action; Data = o.Data; Type = o.Type; Component = o.Component;
			if (o.X != null) X = new Bundle (o.X);
		}
		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string Type { get; set; }
		public Bundle Extras => X == null ? null : new Bundle (X);
		public Intent SetAction (string action) { Action = action; return this; }
		public Intent SetData (Android.Net.Uri data) { Data = data; return this; }
		public Intent SetType (string type) { Type = type; return this; }
		public Intent SetDataAndType (Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
		public Intent SetClass (Context packageContext, System.Type cls) { Component = cls; return this; }
		Intent Put (string k, object v) { (X ??= new Bundle ()).Map [k] = v; return this; }
		public Intent PutExtra (string name, string value) => Put (name, value);
		public string GetStringExtra (string name) => X?.GetString (name);
		public static Intent CreateChooser (Intent target, string title) => new Intent (ActionChooser).Put (ExtraIntent, target).Put (ExtraTitle, title);

		public override string ToString ()
		{
			var sb = new StringBuilder ("Intent {");
			if (Action != null) sb.Append (" act=").Append (Action);
			if (Data != null) sb.Append (" dat=").Append (Data);
			if (Type != null) sb.Append (" typ=").Append (Type);
			if (Component != null) sb.Append (" cmp=").Append (Component.Name);
			if (X != null && X.Map.Count > 0)
				sb.Append (" extras={").Append (string.Join (", ", X.Map.Select (kv => kv.Key + "=" + (kv.Value is string s ? "\"" + s.Replace ("\n", "\\n") + "\"" : kv.Value)))).Append ('}');
			return sb.Append (" }").ToString ();
		}
	}

	public class DialogClickEventArgs : EventArgs { }

	public class ContentResolver : Java.Lang.Object
	{
		static Dictionary<(Account, string), int> S => H.Current.Syncable;
		public static void SetIsSyncable (Account account, string authority, int syncable) => S [(account, authority)] = syncable;
		public static void SetSyncAutomatically (Account account, string authority, bool sync)
		{
			if (sync) H.Current.AutoSync.Add ((account, authority)); else H.Current.AutoSync.Remove ((account, authority));
		}
	}

	public class ContentValues : Java.Lang.Object { }

	public class ContentProviderClient : Java.Lang.Object { }

	public class SyncResult : Java.Lang.Object { }

	/// <summary>Android runs OnPerformSync on a sync thread after binding the service that returns
	/// SyncAdapterBinder; the host's `sync` does the same.</summary>
	public abstract class AbstractThreadedSyncAdapter : Java.Lang.Object
	{
		Binder binder;
		protected AbstractThreadedSyncAdapter (Context context, bool autoInitialize) { }
		protected AbstractThreadedSyncAdapter (Context context, bool autoInitialize, bool allowParallelSyncs) : this (context, autoInitialize) { }
		public IBinder SyncAdapterBinder => binder ??= new AndroidHost.SyncBinder (this);
		public abstract void OnPerformSync (Account account, Bundle extras, string authority, ContentProviderClient provider, SyncResult syncResult);
	}

	public abstract class ContentProvider : Java.Lang.Object
	{
		/// <summary>
		/// OnCreate, Query, GetType, Insert, Delete and Update have default bodies here returning
		/// true, null or 0; on Android they are abstract and every provider must override them.
		/// </summary>
		public virtual bool OnCreate () => true;
		public virtual Android.Database.ICursor Query (Android.Net.Uri uri, string [] projection, string selection, string [] selectionArgs, string sortOrder) => null;
		public virtual string GetType (Android.Net.Uri uri) => null;
		public virtual Android.Net.Uri Insert (Android.Net.Uri uri, ContentValues values) => null;
		public virtual int Delete (Android.Net.Uri uri, string selection, string [] selectionArgs) => 0;
		public virtual int Update (Android.Net.Uri uri, ContentValues values, string selection, string [] selectionArgs) => 0;
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ContentProviderAttribute : Attribute
	{
		public ContentProviderAttribute (string [] authorities) { }
		public bool Exported { get; set; }
		public bool Syncable { get; set; }
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation { Landscape = 0, Portrait = 1, SensorPortrait = 7 }
	[Flags] public enum PackageInfoFlags { }
	public class ResolveInfo : Java.Lang.Object
	{
		internal string App;
		public override string ToString () => "ResolveInfo{" + App + "}";
	}
	public class PackageManager : Java.Lang.Object
	{
		/// <summary>The phone has a browser and an email app: intents that another app would take find
		/// one activity; the app's own explicit intents find the app.</summary>
		public IList<ResolveInfo> QueryIntentActivities (Intent intent, PackageInfoFlags flags)
		{
			var r = new List<ResolveInfo> ();
			// flags are ignored here, and any ActionView with data resolves to the browser
			// whatever its scheme; Android matches the scheme and type against the filters of
			// installed apps.
			if (intent.Component != null) r.Add (new ResolveInfo { App = H.Current.Package });
			else if (intent.Action == Intent.ActionSendto ? intent.Data?.Scheme == "mailto"
				: intent.Action == Intent.ActionSend || intent.Action == Intent.ActionView && intent.Data != null)
				r.Add (new ResolveInfo { App = intent.Action == Intent.ActionView ? "browser" : "email" });
			return r;
		}
	}
}

namespace Android.Content.Res
{
	[Flags] public enum ScreenLayout { SizeSmall = 1, SizeNormal = 2, SizeLarge = 3, SizeXlarge = 4, SizeMask = 15 }
	public class Configuration : Java.Lang.Object
	{
		public ScreenLayout ScreenLayout { get; set; }
	}

	/// <summary>Strings, colours, drawables and identifiers from the app's Resource class and its
	/// Resources/ folder.</summary>
	public class Resources : Java.Lang.Object
	{
		public class NotFoundException : Java.Lang.RuntimeException { public NotFoundException (string m) : base (m) { } }
		static AndroidHost.Res R => H.Current.R;
		public Android.Util.DisplayMetrics DisplayMetrics => H.Current.NewMetrics ();
		public Configuration Configuration => H.Current.NewConfiguration ();
		public string GetText (int id) => R.GetString (id);
		public Android.Graphics.Color GetColor (int id) => R.GetColor (id);
		/// <summary>
		/// The id is never checked here, so an unknown id still yields a Drawable named with its
		/// hex value, whereas Android throws Resources.NotFoundException.
		/// </summary>
		public Android.Graphics.Drawables.Drawable GetDrawable (int id) => new Android.Graphics.Drawables.Drawable { Name = R.RefName (id) };
		/// <summary>
		/// defPackage is ignored here, whereas Android looks the name up in that package.
		/// </summary>
		public int GetIdentifier (string name, string defType, string defPackage) => R.Id (defType, name);
	}

	public class AssetManager : Java.Lang.Object
	{
		readonly string dir;
		internal AssetManager (string dir) { this.dir = dir; }
		public Stream Open (string fileName)
		{
			var p = Path.Combine (dir, fileName);
			if (!File.Exists (p)) throw new Java.IO.FileNotFoundException (fileName);
			return File.OpenRead (p);
		}
		public string [] List (string path)
		{
			var p = Path.Combine (dir, path);
			return Directory.Exists (p) ? Directory.GetFileSystemEntries (p).Select (Path.GetFileName).OrderBy (x => x, StringComparer.Ordinal).ToArray () : new string [0];
		}
	}
}

namespace Android.Accounts
{
	public class Account : Java.Lang.Object
	{
		public Account (string name, string type) { Name = name; Type = type; }
		public string Name { get; }
		public string Type { get; }
		public override bool Equals (object o) => o is Account a && a.Name == Name && a.Type == Type;
		public override int GetHashCode () => (Name, Type).GetHashCode ();
		public override string ToString () => "Account {name=" + Name + ", type=" + Type + "}";
	}

	/// <summary>Keeps the device's accounts in the host's data folder, so they last from one start to the next.</summary>
	public class AccountManager : Java.Lang.Object
	{
		internal readonly List<Account> List = new List<Account> ();
		public Account [] GetAccounts () => List.ToArray ();
		public Account [] GetAccountsByType (string type) => List.Where (a => a.Type == type).ToArray ();
		/// <summary>
		/// password and userdata are dropped here, whereas Android's AccountManager stores them
		/// with the account.
		/// </summary>
		public bool AddAccountExplicitly (Account account, string password, Bundle userdata)
		{
			if (account == null || List.Contains (account)) return false;
			List.Add (account);
			H.Current.SaveAccounts ();
			return true;
		}
	}

	public class AccountAuthenticatorResponse : Java.Lang.Object { }

	public abstract class AbstractAccountAuthenticator : Java.Lang.Object
	{
		Binder binder;
		protected AbstractAccountAuthenticator (Context context) { }
		public IBinder IBinder => binder ??= new Binder ();
		public virtual Bundle AddAccount (AccountAuthenticatorResponse response, string accountType, string authTokenType, string [] requiredFeatures, Bundle options) => null;
		public virtual Bundle ConfirmCredentials (AccountAuthenticatorResponse response, Account account, Bundle options) => null;
		public virtual Bundle EditProperties (AccountAuthenticatorResponse response, string accountType) => null;
		public virtual Bundle GetAuthToken (AccountAuthenticatorResponse response, Account account, string authTokenType, Bundle options) => null;
		public virtual string GetAuthTokenLabel (string authTokenType) => null;
		public virtual Bundle HasFeatures (AccountAuthenticatorResponse response, Account account, string [] features) => null;
		public virtual Bundle UpdateCredentials (AccountAuthenticatorResponse response, Account account, string authTokenType, Bundle options) => null;
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string s;
		Uri (string s) { this.s = s; }
		public static Uri Parse (string uriString) => new Uri (uriString ?? throw new Java.Lang.NullPointerException ("uriString"));
		public static Uri FromFile (Java.IO.File file) => new Uri ("file://" + Encode (file.AbsolutePath, "/"));
		public static string Encode (string s) => Encode (s, null);
		/// <summary>As Android encodes: letters, digits and _-!.~'()* stay, everything else is UTF-8 %XX.</summary>
		public static string Encode (string s, string allow)
		{
			if (s == null) return null;
			var sb = new StringBuilder ();
			foreach (var b in Encoding.UTF8.GetBytes (s)) {
				var c = (char)b;
				if (b < 128 && (char.IsAsciiLetterOrDigit (c) || "_-!.~'()*".IndexOf (c) >= 0 || allow != null && allow.IndexOf (c) >= 0)) sb.Append (c);
				else sb.Append ('%').Append (b.ToString ("X2"));
			}
			return sb.ToString ();
		}
		public string Scheme { get { int i = s.IndexOf (':'); return i > 0 ? s.Substring (0, i) : null; } }
		public override string ToString () => s;
		public override bool Equals (object o) => o is Uri u && u.s == s;
		public override int GetHashCode () => s.GetHashCode ();
	}

	public class NetworkInfo : Java.Lang.Object
	{
		public bool IsConnected => true;
		public bool IsAvailable => true;
	}

	/// <summary>Connected unless the host's `network off` turned it off, when there is no active network.</summary>
	public class ConnectivityManager : Java.Lang.Object
	{
		public NetworkInfo ActiveNetworkInfo => H.Current.Network ? new NetworkInfo () : null;
	}
}

namespace Android.Database
{
	public interface ICursor : Android.Runtime.IJavaObject { }
}

namespace Android.Media
{
	[Flags] public enum RingtoneType { Notification = 2, Alarm = 4 }
	public class RingtoneManager : Java.Lang.Object
	{
		public static Android.Net.Uri GetDefaultUri (RingtoneType type) => Android.Net.Uri.Parse ("content://settings/system/" +
			(type == RingtoneType.Alarm ? "alarm_alert" : type == RingtoneType.Notification ? "notification_sound" : "ringtone"));
	}
}

namespace Android.Util
{
	public interface IAttributeSet : Android.Runtime.IJavaObject { }

	public class DisplayMetrics : Java.Lang.Object
	{
		public int WidthPixels { get; set; }
		public int HeightPixels { get; set; }
		public float Density { get; set; }
	}
}
