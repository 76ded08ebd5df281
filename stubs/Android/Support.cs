// Stand-in for the Android support libraries (Android.Support.V4.App, .V4.View, .V4.Widget,
// Android.Support.V7.App, .V7.Widget): not a rebuild of them, only what the app's files
// call. Fragments follow their activity's lifecycle; pagers make their pages at layout.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using H = AndroidHost.Host;

namespace Android.Support.V4.App
{
	using View = Android.Views.View;

	public class FragmentActivity : Android.App.Activity
	{
		FragmentManager fm;
		public FragmentManager SupportFragmentManager => fm ??= new FragmentManager (this);
		internal override void Dispatch (int life) => fm?.Dispatch (life);
	}

	public class Fragment : Java.Lang.Object
	{
		internal int Life;
		internal ViewGroup Container;
		public FragmentActivity Activity { get; internal set; }
		public Bundle Arguments { get; set; }
		public View View { get; internal set; }
		public int Id { get; internal set; }
		public string Tag { get; internal set; }
		public Android.Content.Res.Resources Resources => (Activity ?? throw new Java.Lang.IllegalStateException ("Fragment " + this + " not attached to Activity")).Resources;
		public void StartActivity (Intent intent) => (Activity ?? throw new Java.Lang.IllegalStateException ("Fragment " + this + " not attached to Activity")).StartActivity (intent);
		public virtual void OnAttach (Android.App.Activity activity) { }
		public virtual void OnCreate (Bundle savedInstanceState) { }
		public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated (View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated (Bundle savedInstanceState) { }
		public virtual void OnStart () { }
		public virtual void OnResume () { }
		public virtual void OnPause () { }
		public virtual void OnStop () { }
		public virtual void OnDestroyView () { }
		public virtual void OnDestroy () { }
		public virtual void OnDetach () { }
		internal virtual void ViewGone () { }
	}

	/// <summary>Its ListView is the @android:id/list view of its layout (or a plain ListView when
	/// OnCreateView is not overridden), bound to ListAdapter.</summary>
	public class ListFragment : Fragment
	{
		ListView list;
		IListAdapter adapter;
		public ListView ListView { get { Ensure (); return list; } }
		public IListAdapter ListAdapter { get => adapter; set { adapter = value; if (list != null) list.Adapter = value; } }
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => new ListView (Activity) { Id = Android.Resource.Id.List };
		public override void OnViewCreated (View view, Bundle savedInstanceState) => Ensure ();
		void Ensure ()
		{
			if (list != null) return;
			if (View == null) throw new Java.Lang.IllegalStateException ("Content view not yet created");
			list = View as ListView ?? View.FindViewById (Android.Resource.Id.List) as ListView
				?? throw new Java.Lang.RuntimeException ("Your content must have a ListView whose id attribute is 'android.R.id.list'");
			if (adapter != null) list.Adapter = adapter;
		}
		internal override void ViewGone () => list = null;
	}

	public class FragmentManager : Java.Lang.Object
	{
		readonly FragmentActivity a;
		readonly List<Action> pending = new List<Action> ();
		internal readonly List<Fragment> Added = new List<Fragment> ();
		internal FragmentManager (FragmentActivity a) { this.a = a; }
		public FragmentTransaction BeginTransaction () => new FragmentTransaction (this);
		public Fragment FindFragmentByTag (string tag) => Added.LastOrDefault (f => f.Tag == tag);
		/// <summary>Commit posts the transaction to the UI thread, as Android does.</summary>
		internal void Enqueue (Action ops) { pending.Add (ops); H.Post (() => ExecutePendingTransactions ()); }
		public bool ExecutePendingTransactions ()
		{
			if (pending.Count == 0) return false;
			var p = pending.ToList (); pending.Clear ();
			foreach (var o in p) o ();
			return true;
		}
		internal void Add (Fragment f, int id, ViewGroup container, string tag)
		{
			f.Id = id; f.Tag = tag; f.Container = container;
			Added.Add (f);
			Move (f, a.Life);
		}
		internal void Remove (Fragment f) { Move (f, 0); Added.Remove (f); }
		internal void Dispatch (int life) { foreach (var f in Added.ToList ()) Move (f, life); }
		void Move (Fragment f, int to)
		{
			while (f.Life < to) {
				if (f.Life == 0) {
					f.Activity = a;
					f.OnAttach (a);
					f.OnCreate (null);
					var c = f.Container ?? (f.Id == 0 ? null : a.FindViewById (f.Id) as ViewGroup
						?? throw new ArgumentException ("No view found for id 0x" + f.Id.ToString ("x") + " (" + H.Current.R.RefName (f.Id) + ") for fragment " + f.GetType ().Name));
					f.Container = c;
					var v = f.OnCreateView (a.LayoutInflater, c, null);
					f.View = v;
					if (v != null) { c?.AddView (v); f.OnViewCreated (v, null); }
					f.OnActivityCreated (null);
				} else if (f.Life == 1) f.OnStart ();
				else f.OnResume ();
				f.Life++;
			}
			while (f.Life > to) {
				if (f.Life == 3) f.OnPause ();
				else if (f.Life == 2) f.OnStop ();
				else {
					f.OnDestroyView ();
					if (f.View != null) (f.View.Parent as ViewGroup)?.RemoveView (f.View);
					f.View = null; f.ViewGone ();
					f.OnDestroy (); f.OnDetach ();
					f.Activity = null;
				}
				f.Life--;
			}
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager fm;
		readonly List<Action> ops = new List<Action> ();
		internal FragmentTransaction (FragmentManager fm) { this.fm = fm; }
		public FragmentTransaction Replace (int containerViewId, Fragment fragment)
		{
			ops.Add (() => { foreach (var o in fm.Added.Where (x => x.Id == containerViewId).ToList ()) fm.Remove (o); fm.Add (fragment, containerViewId, null, null); });
			return this;
		}
		/// <summary>
		/// Commit returns 0 here, whereas Android returns the back-stack entry's id when
		/// AddToBackStack was called and a negative number otherwise.
		/// </summary>
		public int Commit () { var o = ops.ToList (); fm.Enqueue (() => o.ForEach (x => x ())); return 0; }
	}

	/// <summary>Pages are fragments added to the pager, made once and kept.</summary>
	public abstract class FragmentPagerAdapter : PagerAdapter
	{
		readonly FragmentManager fm;
		protected FragmentPagerAdapter (FragmentManager fm) { this.fm = fm; }
		public abstract Fragment GetItem (int position);
		public virtual long GetItemId (int position) => position;
		public override Java.Lang.Object InstantiateItem (ViewGroup container, int position)
		{
			var tag = "android:switcher:" + container.Id + ":" + GetItemId (position);
			var f = fm.FindFragmentByTag (tag);
			if (f == null) { f = GetItem (position); fm.Add (f, container.Id, container, tag); }
			return f;
		}
		public override bool IsViewFromObject (View view, Java.Lang.Object @object) => (@object as Fragment)?.View == view;
	}

	public abstract class FragmentStatePagerAdapter : PagerAdapter
	{
		readonly FragmentManager fm;
		protected FragmentStatePagerAdapter (FragmentManager fm) { this.fm = fm; }
		public abstract Fragment GetItem (int position);
		public override Java.Lang.Object InstantiateItem (ViewGroup container, int position)
		{
			var f = GetItem (position);
			if (f != null) fm.Add (f, container.Id, container, null);
			return f;
		}
		public override void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object) { if (@object is Fragment f) fm.Remove (f); }
		public override bool IsViewFromObject (View view, Java.Lang.Object @object) => (@object as Fragment)?.View == view;
	}

	public static class NotificationCompat
	{
		public class Builder : Java.Lang.Object
		{
			readonly Android.App.Notification n = new Android.App.Notification ();
			public Builder (Context context) { }
			public Builder SetContentTitle (string title) { n.Title = title; return this; }
			public Builder SetContentText (string text) { n.Text = text; return this; }
			public Builder SetContentInfo (string info) { n.Info = info; return this; }
			/// <summary>
			/// The icon is ignored here, whereas Android stores it as the notification's small
			/// icon.
			/// </summary>
			public Builder SetSmallIcon (int icon) => this;
			public Builder SetProgress (int max, int progress, bool indeterminate) { n.Max = max; n.Progress = progress; n.Indeterminate = indeterminate; return this; }
			public Builder SetOngoing (bool ongoing) { n.Ongoing = ongoing; return this; }
			public Builder SetAutoCancel (bool autoCancel) { n.AutoCancel = autoCancel; return this; }
			public Builder SetContentIntent (Android.App.PendingIntent intent) { n.ContentIntent = intent; return this; }
			public Builder SetSound (Android.Net.Uri sound) { n.Sound = sound; return this; }
			public Android.App.Notification Build () => n.Copy ();
		}
	}
}

namespace Android.Support.V4.View
{
	public abstract class PagerAdapter : Java.Lang.Object
	{
		public const int PositionUnchanged = -1;
		public abstract int Count { get; }
		public abstract bool IsViewFromObject (Android.Views.View view, Java.Lang.Object @object);
		public virtual Java.Lang.Object InstantiateItem (ViewGroup container, int position) => throw new NotSupportedException ("Required method instantiateItem was not overridden");
		public virtual void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object) { }
		public virtual int GetItemPosition (Java.Lang.Object @object) => PositionUnchanged;
		public virtual void StartUpdate (ViewGroup container) { }
		public virtual void FinishUpdate (ViewGroup container) { }
	}

	/// <summary>Keeps pages from CurrentItem - OffscreenPageLimit to CurrentItem + OffscreenPageLimit;
	/// only the current page is visible. A change of CurrentItem raises PageSelected and tells the
	/// page-change listeners.</summary>
	public class ViewPager : ViewGroup
	{
		public interface IOnPageChangeListener : Android.Runtime.IJavaObject
		{
			void OnPageScrollStateChanged (int state);
			void OnPageScrolled (int position, float positionOffset, int positionOffsetPixels);
			void OnPageSelected (int position);
		}
		public class PageSelectedEventArgs : EventArgs
		{
			public PageSelectedEventArgs (int position) { Position = position; }
			public int Position { get; }
		}

		PagerAdapter adapter;
		int cur, limit = 1;
		readonly Dictionary<int, Java.Lang.Object> items = new Dictionary<int, Java.Lang.Object> ();
		readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener> ();
		public ViewPager (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public event EventHandler<PageSelectedEventArgs> PageSelected;
		public PagerAdapter Adapter {
			get => adapter;
			set {
				if (adapter != null) {
					foreach (var kv in items) adapter.DestroyItem (this, kv.Key, kv.Value);
					items.Clear (); RemoveAllViews (); cur = 0;
				}
				adapter = value;
				RequestLayout ();
			}
		}
		public int CurrentItem { get => cur; set => SetCurrentItem (value, true); }
		/// <summary>
		/// smoothScroll is ignored here, and listeners get the selection, a zero scroll offset and
		/// the idle state all at once; Android with smoothScroll animates, so scroll calls arrive
		/// over time before the idle state.
		/// </summary>
		public void SetCurrentItem (int item, bool smoothScroll)
		{
			if (adapter == null || adapter.Count <= 0) return;
			item = Math.Max (0, Math.Min (item, adapter.Count - 1));
			if (item == cur && items.Count != 0) return;
			bool changed = item != cur;
			cur = item;
			if (changed) {
				PageSelected?.Invoke (this, new PageSelectedEventArgs (item));
				foreach (var l in listeners.ToList ()) { l.OnPageSelected (item); l.OnPageScrolled (item, 0, 0); l.OnPageScrollStateChanged (0); }
			}
			RequestLayout ();
		}
		public int OffscreenPageLimit { get => limit; set { limit = Math.Max (1, value); RequestLayout (); } }
		public void AddOnPageChangeListener (IOnPageChangeListener listener) => listeners.Add (listener);
		public void RemoveOnPageChangeListener (IOnPageChangeListener listener) => listeners.Remove (listener);

		internal override void LayoutPass ()
		{
			if (adapter == null) return;
			int n = adapter.Count;
			adapter.StartUpdate (this);
			// Pages outside this window stay in items and never reach DestroyItem here, whereas
			// Android destroys pages that fall beyond the offscreen limit.
			for (int p = Math.Max (0, cur - limit); p <= Math.Min (n - 1, cur + limit); p++)
				if (!items.ContainsKey (p)) items [p] = adapter.InstantiateItem (this, p);
			adapter.FinishUpdate (this);
		}
		internal Android.Views.View PageView => items.TryGetValue (cur, out var o) && o != null ? Kids.FirstOrDefault (k => adapter.IsViewFromObject (k, o)) : null;
		internal override IEnumerable<Android.Views.View> Shown => PageView is Android.Views.View v ? new [] { v } : Array.Empty<Android.Views.View> ();
		internal override string Describe () => adapter == null ? null : " page " + cur + " of " + adapter.Count;
	}
}

namespace Android.Support.V4.Widget
{
	/// <summary>The first child is the content, the others (or those with layout_gravity) are drawers.
	/// Opening and closing take effect at once; the listener's calls and DrawerClosed are posted, as the end of the slide.</summary>
	public class DrawerLayout : ViewGroup
	{
		public interface IDrawerListener : Android.Runtime.IJavaObject
		{
			void OnDrawerClosed (Android.Views.View drawerView);
			void OnDrawerOpened (Android.Views.View drawerView);
		}
		public class DrawerClosedEventArgs : EventArgs { }

		readonly List<Android.Views.View> open = new List<Android.Views.View> ();
		IDrawerListener single;
		public DrawerLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public event EventHandler<DrawerClosedEventArgs> DrawerClosed;
		public void SetDrawerListener (IDrawerListener listener) => single = listener;
		/// <summary>
		/// The scrim colour is ignored here, whereas Android uses it to dim the content while a
		/// drawer is open.
		/// </summary>
		public void SetScrimColor (Color color) { }
		public bool IsDrawerOpen (Android.Views.View drawer) => open.Contains (drawer);
		IEnumerable<IDrawerListener> All => single == null ? Array.Empty<IDrawerListener> () : new [] { single };
		public void OpenDrawer (Android.Views.View drawerView)
		{
			if (open.Contains (drawerView)) return;
			open.Add (drawerView); RequestLayout ();
			H.Post (() => { foreach (var l in All) l.OnDrawerOpened (drawerView); });
		}
		public void CloseDrawer (Android.Views.View drawerView)
		{
			if (!open.Remove (drawerView)) return;
			RequestLayout ();
			H.Post (() => { foreach (var l in All) l.OnDrawerClosed (drawerView); DrawerClosed?.Invoke (this, new DrawerClosedEventArgs ()); });
		}
		public void CloseDrawers () { foreach (var d in open.ToList ()) CloseDrawer (d); }
		internal bool AnyOpen => open.Count > 0;
		/// <summary>
		/// When no child has layout_gravity, every child after the first counts as a drawer here;
		/// Android treats only children with a left, right, start or end gravity as drawers.
		/// </summary>
		internal bool IsDrawer (Android.Views.View v) => v.Attrs != null && v.Attrs.ContainsKey ("layout_gravity") || Kids.IndexOf (v) > 0 && !Kids.Any (k => k.Attrs != null && k.Attrs.ContainsKey ("layout_gravity"));
		internal override IEnumerable<Android.Views.View> Shown => Kids.Where (k => !IsDrawer (k) || open.Contains (k));
		internal override string Describe () => open.Count > 0 ? " (drawer open)" : null;
	}
}

namespace Android.Support.V7.Widget
{
	public class Toolbar : ViewGroup
	{
		public Toolbar (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}
}

namespace Android.Support.V7.App
{
	public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
	{
		ActionBar bar;
		public ActionBar SupportActionBar => bar ??= new ActionBar (this, null);
		public void SetSupportActionBar (Android.Support.V7.Widget.Toolbar toolbar) => bar = new ActionBar (this, toolbar);
	}

	/// <summary>With home-as-up, the toolbar gets its navigation button (id android:home), whose tap
	/// goes to OnOptionsItemSelected as on Android.</summary>
	public class ActionBar : Java.Lang.Object
	{
		sealed class Item : Java.Lang.Object, IMenuItem { public int ItemId => Android.Resource.Id.Home; }
		readonly ImageButton nav;
		internal ActionBar (Android.App.Activity a, Android.Support.V7.Widget.Toolbar toolbar)
		{
			if (toolbar == null) return;
			nav = new ImageButton (a) { Id = Android.Resource.Id.Home, Visibility = ViewStates.Gone };
			nav.Click += (s, e) => a.OnOptionsItemSelected (new Item ());
			toolbar.AddView (nav, 0);
		}
		public void SetDisplayHomeAsUpEnabled (bool showHomeAsUp) { if (nav != null) nav.Visibility = showHomeAsUp ? ViewStates.Visible : ViewStates.Gone; }
		/// <summary>
		/// Ignored here, whereas on Android it sets whether the home button responds to taps.
		/// </summary>
		public void SetHomeButtonEnabled (bool enabled) { }
		/// <summary>
		/// Ignored here, whereas on Android it shows or hides the title.
		/// </summary>
		public void SetDisplayShowTitleEnabled (bool showTitle) { }
		public void SetHomeAsUpIndicator (Drawable indicator) => nav?.SetImageDrawable (indicator);
	}

	public class ActionBarDrawerToggle : Java.Lang.Object, DrawerLayout.IDrawerListener
	{
		/// <summary>
		/// The activity, layout and description ids are ignored and SyncState does nothing, so no
		/// indicator is drawn or changed; Android's toggle shows a drawer icon on the action bar
		/// and updates it as drawers open and close.
		/// </summary>
		public ActionBarDrawerToggle (Android.App.Activity activity, DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes) { }
		public void SyncState () { }
		public virtual void OnDrawerClosed (Android.Views.View drawerView) { }
		public virtual void OnDrawerOpened (Android.Views.View drawerView) { }
	}
}
