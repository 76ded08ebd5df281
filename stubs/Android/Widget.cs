// Stand-in for Android (Android.Widget): not a rebuild of Android, only what the app's files call.
// Text and image views keep what they are given; lists and grids take their rows from the adapter
// in the host's layout pass; tabs switch their content.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using H = AndroidHost.Host;

namespace Android.Widget
{
	public enum ChoiceMode { Single = 1 }

	public class TextView : View
	{
		public enum BufferType { Normal, Spannable }
		string text = "";
		public TextView (Context context) : base (context) { }
		public TextView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			if (Attrs != null && Attrs.TryGetValue ("text", out var t)) text = H.Current.R.Text (t);
		}
		public TextView (Context context, IAttributeSet attrs, int defStyle) : this (context, attrs) { }
		public string Text { get => text; set { text = value ?? ""; Invalidate (); } }
		public void SetText (string text, BufferType type) => Text = text;
		public void SetText (Java.Lang.ICharSequence text, BufferType type) => Text = text?.ToString ();
		public float TextSize { get; set; } = 14;
		public Typeface Typeface { get; set; }
		/// <summary>
		/// The style argument is ignored in this stub, unlike Android, which applies it to the
		/// typeface and makes bold or italic itself where the face lacks it.
		/// </summary>
		public void SetTypeface (Typeface tf, TypefaceStyle style) => Typeface = tf;
		internal Color TextColor = Color.Black;
		public int CurrentTextColor => TextColor.ToArgb ();
		public void SetTextColor (Color color) => TextColor = color;
		/// <summary>
		/// Does nothing in this stub, so text keeps its case, unlike Android, which shows the text
		/// in capitals.
		/// </summary>
		public void SetAllCaps (bool allCaps) { }
		internal override string Describe () => text.Length == 0 ? null : " \"" + text.Replace ("\n", "\\n") + "\"";
	}

	public class Button : TextView
	{
		public Button (Context context) : base (context) { }
		public Button (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public Button (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) { }
	}

	public class ImageView : View
	{
		internal object Image;
		public ImageView (Context context) : base (context) { }
		public ImageView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			if (attrs is AndroidHost.AttributeSet a && a ["src"] is string src) SetImageResource (H.Current.R.Ref (src, false));
		}
		public void SetImageBitmap (Bitmap bm) { Image = bm; Invalidate (); }
		public void SetImageResource (int resId) { Image = resId == 0 ? null : new Drawable { Name = H.Current.R.RefName (resId) }; Invalidate (); }
		public void SetImageDrawable (Drawable drawable) { Image = drawable; Invalidate (); }
		internal override string Describe () => Image == null ? " [no image]" : " [image " + Image + "]";
	}

	public class ImageButton : ImageView
	{
		public ImageButton (Context context) : base (context) { }
		public ImageButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout (Context context) : base (context) { }
		public FrameLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout (Context context) : base (context) { }
		public LinearLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public interface IAdapter : Android.Runtime.IJavaObject
	{
		int Count { get; }
		long GetItemId (int position);
		View GetView (int position, View convertView, ViewGroup parent);
	}
	public interface IListAdapter : IAdapter { }

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
	{
		internal readonly List<AdapterView> Views = new List<AdapterView> ();
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem (int position);
		public abstract long GetItemId (int position);
		public abstract View GetView (int position, View convertView, ViewGroup parent);
		/// <summary>The lists showing this adapter take their rows again at the next layout.</summary>
		public virtual void NotifyDataSetChanged () { foreach (var v in Views) v.Dirty = true; H.RequestLayout (); }
	}

	public class ArrayAdapter : BaseAdapter
	{
		internal readonly List<object> Items = new List<object> ();
		readonly int resource, field;
		public ArrayAdapter (Context context, int resource) : this (context, resource, 0) { }
		public ArrayAdapter (Context context, int resource, int textViewResourceId) { Context = context; this.resource = resource; field = textViewResourceId; }
		public Context Context { get; }
		public override int Count => Items.Count;
		public override Java.Lang.Object GetItem (int position) => Java.Lang.Object.From (Items [position]);
		public override long GetItemId (int position) => position;
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var v = convertView ?? LayoutInflater.From (Context).Inflate (resource, parent, false);
			var tv = field == 0 ? v as TextView : v.FindViewById<TextView> (field);
			// A row with no TextView at the given id is left as it is here, unlike Android's
			// ArrayAdapter, which throws IllegalStateException.
			if (tv != null) tv.Text = Items [position]?.ToString ();
			return v;
		}
	}

	public class ArrayAdapter<T> : ArrayAdapter
	{
		public ArrayAdapter (Context context, int resource) : base (context, resource) { }
	}

	/// <summary>Rows come from the adapter's GetView in the host's layout pass, each given its last row
	/// at that position to reuse; the host's `item` and `longpress` raise ItemClick and ItemLongClick.</summary>
	public abstract class AdapterView : ViewGroup
	{
		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs (View view, int position) { View = view; Position = position; }
			public View View { get; }
			public int Position { get; }
		}
		public class ItemLongClickEventArgs : EventArgs
		{
			public ItemLongClickEventArgs (bool handled, int position) { Handled = handled; Position = position; }
			public bool Handled { get; set; }
			public int Position { get; }
		}

		internal IListAdapter adapter;
		internal bool Dirty;
		protected AdapterView (Context context) : base (context) { }
		protected AdapterView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
		internal void SetAdapterCore (IListAdapter a)
		{
			(adapter as BaseAdapter)?.Views.Remove (this);
			adapter = a;
			(a as BaseAdapter)?.Views.Add (this);
			Dirty = true;
			RequestLayout ();
		}
		public bool PerformItemClick (View view, int position, long id)
		{
			if (ItemClick == null) return false;
			ItemClick (this, new ItemClickEventArgs (view, position));
			return true;
		}
		internal bool PerformItemLongClick (int position)
		{
			var e = new ItemLongClickEventArgs (true, position);
			ItemLongClick?.Invoke (this, e);
			return ItemLongClick != null && e.Handled;
		}
		internal override void LayoutPass ()
		{
			if (!Dirty) return;
			Dirty = false;
			var old = Kids.ToList ();
			var rows = new List<View> ();
			// Every position gets a row here, not only the ones on screen as in Android, and the
			// old child at the same index is offered for reuse whatever its view type.
			for (int i = 0, n = adapter?.Count ?? 0; i < n; i++) {
				var r = adapter.GetView (i, i < old.Count ? old [i] : null, this);
				if (r != null && !rows.Contains (r)) rows.Add (r);
			}
			foreach (var o in old.Where (o => !rows.Contains (o))) { Kids.Remove (o); o.parent = null; if (o.Attached) o.DispatchDetach (); }
			Kids.Clear ();
			foreach (var r in rows) {
				if (r.parent != null && r.parent != this) r.parent.RemoveView (r);
				r.parent = this;
				r.LayoutParameters ??= new ViewGroup.LayoutParams (-1, -2);
				Kids.Add (r);
				if (Attached && !r.Attached) r.DispatchAttach ();
			}
		}
		internal override string Describe () => " (" + Kids.Count + " rows)";
	}

	public abstract class AbsListView : AdapterView
	{
		protected AbsListView (Context context) : base (context) { }
		protected AbsListView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public IListAdapter Adapter { get => adapter; set => SetAdapterCore (value); }
		/// <summary>
		/// Stored only in this stub; Android, in single-choice mode, keeps one clicked item
		/// checked.
		/// </summary>
		public ChoiceMode ChoiceMode { get; set; }
	}

	public class ListView : AbsListView
	{
		public ListView (Context context) : base (context) { }
		public ListView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public Drawable Divider { get; set; }
	}

	public class GridView : AbsListView
	{
		public GridView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public int NumColumns { get; set; } = 1;
		/// <summary>
		/// Ignored here, unlike Android, which puts this gap between the grid's rows.
		/// </summary>
		public void SetVerticalSpacing (int verticalSpacing) { }
	}

	public class TabWidget : LinearLayout
	{
		public TabWidget (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public int TabCount => ChildCount;
	}

	/// <summary>Tabs with an indicator each (a TabWidget child holding an @android:id/title text) and
	/// content made when first selected; only the current tab's content is visible.</summary>
	public class TabHost : FrameLayout
	{
		public interface ITabContentFactory : Android.Runtime.IJavaObject { View CreateTabContent (string tag); }
		public class TabChangeEventArgs : EventArgs
		{
			public TabChangeEventArgs (string tabId) { TabId = tabId; }
			public string TabId { get; }
		}
		public class TabSpec : Java.Lang.Object
		{
			internal string Label;
			internal View Content;
			internal ITabContentFactory Factory;
			internal TabSpec (string tag) { Tag = tag; }
			public string Tag { get; }
			public TabSpec SetIndicator (string label) { Label = label; return this; }
			public TabSpec SetContent (ITabContentFactory contentFactory) { Factory = contentFactory; return this; }
		}

		readonly List<TabSpec> specs = new List<TabSpec> ();
		int cur = -1;
		public TabHost (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public TabWidget TabWidget { get; private set; }
		public FrameLayout TabContentView { get; private set; }
		public event EventHandler<TabChangeEventArgs> TabChanged;
		public void Setup ()
		{
			TabWidget = FindViewById (Android.Resource.Id.Tabs) as TabWidget ?? throw new Java.Lang.RuntimeException ("Your TabHost must have a TabWidget whose id attribute is 'android.R.id.tabs'");
			TabContentView = FindViewById (Android.Resource.Id.TabContent) as FrameLayout ?? throw new Java.Lang.RuntimeException ("Your TabHost must have a FrameLayout whose id attribute is 'android.R.id.tabcontent'");
		}
		public TabSpec NewTabSpec (string tag) => new TabSpec (tag);
		public void AddTab (TabSpec tabSpec)
		{
			if (TabWidget == null) throw new Java.Lang.RuntimeException ("Did you forget to call 'public void setup()'?");
			if (tabSpec.Factory == null) throw new ArgumentException ("you must specify a way to create the tab content");
			var ind = new LinearLayout (Context);
			ind.AddView (new TextView (Context) { Id = Android.Resource.Id.Title, Text = tabSpec.Label ?? "" });
			ind.Click += (s, e) => CurrentTab = specs.IndexOf (tabSpec);
			TabWidget.AddView (ind);
			specs.Add (tabSpec);
			if (cur == -1) CurrentTab = 0;
		}
		public int CurrentTab {
			get => cur;
			set {
				if (value < 0 || value >= specs.Count || value == cur) return;
				if (cur >= 0 && specs [cur].Content != null) specs [cur].Content.Visibility = ViewStates.Gone;
				cur = value;
				var s = specs [cur];
				if (s.Content == null) { s.Content = s.Factory.CreateTabContent (s.Tag); TabContentView.AddView (s.Content); }
				if (s.Content != null) s.Content.Visibility = ViewStates.Visible;
				TabChanged?.Invoke (this, new TabChangeEventArgs (s.Tag));
			}
		}
		internal override string Describe () => cur < 0 ? null : " tab " + cur + " of " + specs.Count + " \"" + (specs [cur].Label ?? specs [cur].Tag) + "\"";
	}
}
