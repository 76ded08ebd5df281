// Stand-in for Android (Android.Views, .Views.Animations, Android.Graphics, .Graphics.Drawables,
// Android.Text, Android.Resource): not a rebuild of Android, only what the app's files
// call. Views keep their state; layout and drawing happen in the host's traversal and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views.Animations;
using H = AndroidHost.Host;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
	public enum MeasureSpecMode { Unspecified = 0, Exactly = 0x40000000, AtMost = int.MinValue }
	public interface IViewParent : Android.Runtime.IJavaObject { }
	public interface IMenuItem : Android.Runtime.IJavaObject { int ItemId { get; } }
	public class MotionEvent : Java.Lang.Object { }
	public class InflateException : Java.Lang.RuntimeException { public InflateException (string m) : base (m) { } }

	public class View : Java.Lang.Object
	{
		public static class MeasureSpec
		{
			public static int MakeMeasureSpec (int size, MeasureSpecMode mode) => (size & 0x3fffffff) | (int)mode;
			public static int GetSize (int measureSpec) => measureSpec & 0x3fffffff;
			public static MeasureSpecMode GetMode (int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xC0000000));
		}

		ViewStates visibility;
		ViewGroup.LayoutParams lp;
		internal ViewGroup parent;
		internal bool Attached;
		internal Dictionary<string, string> Attrs;

		public View (Context context) { Context = context; }
		public View (Context context, IAttributeSet attrs) : this (context)
		{
			if (!(attrs is AndroidHost.AttributeSet a)) return;
			Attrs = a.Map;
			if (a ["id"] is string id) Id = H.Current.R.Ref (id, true);
			// Only "gone" is read specially, so "invisible" becomes Visible here, whereas Android
			// maps it to Invisible.
			if (a ["visibility"] is string v) visibility = v == "gone" ? ViewStates.Gone : ViewStates.Visible;
		}
		public View (Context context, IAttributeSet attrs, int defStyle) : this (context, attrs) { }

		public Context Context { get; }
		public Resources Resources => Context.Resources;
		public int Id { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public ViewStates Visibility { get => visibility; set { visibility = value; RequestLayout (); } }
		public IViewParent Parent => parent;
		public ViewGroup.LayoutParams LayoutParameters { get => lp; set { lp = value; RequestLayout (); } }
		public int Width { get; private set; }
		public int Height { get; private set; }
		public int MeasuredWidth { get; private set; }
		public int MeasuredHeight { get; private set; }
		int minWidth, minHeight;
		public bool Clickable { get; set; }
		public bool Focusable { get; set; }
		public bool FocusableInTouchMode { get; set; }
		public Drawable Background { get; set; }

		public event EventHandler Click;
		internal bool HasClick => Click != null;
		public bool PerformClick () { if (Click == null) return false; Click (this, EventArgs.Empty); return true; }

		public void SetBackgroundColor (Color color) => Background = new ColorDrawable (color);
		public void SetBackgroundResource (int resid) => Background = resid == 0 ? null : new Drawable { Name = H.Current.R.RefName (resid) };
		/// <summary>
		/// Padding is ignored here, whereas Android stores it and measures and lays out children
		/// within it.
		/// </summary>
		public void SetPadding (int left, int top, int right, int bottom) { }
		public void SetMinimumWidth (int minWidth) => this.minWidth = minWidth;
		public void SetMinimumHeight (int minHeight) => this.minHeight = minHeight;
		/// <summary>
		/// Here a redraw request also starts the host's layout pass, whereas Android's Invalidate
		/// only schedules a redraw.
		/// </summary>
		public void Invalidate () => H.RequestLayout ();
		public void RequestLayout () => H.RequestLayout ();
		/// <summary>
		/// Both are empty here, whereas Android runs and clears the view's animation.
		/// </summary>
		public void StartAnimation (Animation animation) { }
		public void ClearAnimation () { }

		public void Measure (int widthMeasureSpec, int heightMeasureSpec) => OnMeasure (widthMeasureSpec, heightMeasureSpec);
		/// <summary>
		/// Under AtMost this gives the minimum rather than the spec size; Android's default measure
		/// gives the spec size for both AtMost and Exactly, and the minimum only when Unspecified.
		/// </summary>
		protected virtual void OnMeasure (int widthMeasureSpec, int heightMeasureSpec) =>
			SetMeasuredDimension (Size (minWidth, widthMeasureSpec), Size (minHeight, heightMeasureSpec));
		static int Size (int min, int spec) => MeasureSpec.GetMode (spec) == MeasureSpecMode.Exactly ? MeasureSpec.GetSize (spec) : min;
		protected void SetMeasuredDimension (int measuredWidth, int measuredHeight) { MeasuredWidth = measuredWidth; MeasuredHeight = measuredHeight; }
		internal void SetFrame () { Width = MeasuredWidth; Height = MeasuredHeight; }
		public void Draw (Canvas canvas) => OnDraw (canvas);
		protected virtual void OnDraw (Canvas canvas) { }
		protected virtual void OnAttachedToWindow () { }
		protected virtual void OnDetachedFromWindow () { }
		internal virtual void DispatchAttach () { Attached = true; OnAttachedToWindow (); }
		internal virtual void DispatchDetach () { Attached = false; OnDetachedFromWindow (); }

		public View FindViewById (int id) => id == 0 ? null : Find (id);
		public T FindViewById<T> (int id) where T : View => (T)FindViewById (id);
		internal virtual View Find (int id) => Id == id ? this : null;

		/// <summary>What the host's screen shows of this view beside its class and id.</summary>
		internal virtual string Describe () => null;
		/// <summary>The children a user sees: all of them, but only a pager's current page, only an open drawer.</summary>
		internal virtual IEnumerable<View> Shown => Array.Empty<View> ();
		/// <summary>Work Android does at layout: a pager makes its pages, a list its rows.</summary>
		internal virtual void LayoutPass () { }
	}

	public class ViewGroup : View, IViewParent
	{
		public class LayoutParams : Java.Lang.Object
		{
			public const int WrapContent = -2;
			public LayoutParams (int width, int height) { Width = width; Height = height; }
			public int Width { get; set; }
			public int Height { get; set; }
		}

		internal readonly List<View> Kids = new List<View> ();
		public ViewGroup (Context context) : base (context) { }
		public ViewGroup (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public int ChildCount => Kids.Count;
		public View GetChildAt (int index) => index >= 0 && index < Kids.Count ? Kids [index] : null;
		public virtual void AddView (View child) => AddView (child, -1);
		public virtual void AddView (View child, int index)
		{
			if (child.parent != null) throw new Java.Lang.IllegalStateException ("The specified child already has a parent. You must call removeView() on the child's parent first.");
			child.parent = this;
			child.LayoutParameters ??= new LayoutParams (LayoutParams.WrapContent, LayoutParams.WrapContent);
			if (index < 0 || index > Kids.Count) Kids.Add (child); else Kids.Insert (index, child);
			if (Attached) child.DispatchAttach ();
			RequestLayout ();
		}
		public virtual void RemoveView (View view)
		{
			if (!Kids.Remove (view)) return;
			view.parent = null;
			if (view.Attached) view.DispatchDetach ();
			RequestLayout ();
		}
		public virtual void RemoveAllViews () { foreach (var v in Kids.ToList ()) RemoveView (v); }
		/// <summary>
		/// Here this also requests a layout because it goes through RemoveAllViews; Android's
		/// in-layout form skips that request.
		/// </summary>
		public void RemoveAllViewsInLayout () => RemoveAllViews ();
		internal override View Find (int id)
		{
			if (Id == id) return this;
			foreach (var k in Kids) { var r = k.Find (id); if (r != null) return r; }
			return null;
		}
		internal override void DispatchAttach () { base.DispatchAttach (); foreach (var k in Kids.ToList ()) if (!k.Attached) k.DispatchAttach (); }
		internal override void DispatchDetach () { foreach (var k in Kids.ToList ()) if (k.Attached) k.DispatchDetach (); base.DispatchDetach (); }
		internal override IEnumerable<View> Shown => Kids;
	}

	public class LayoutInflater : Java.Lang.Object
	{
		internal LayoutInflater (Context context) { Context = context; }
		public Context Context { get; }
		public static LayoutInflater From (Context context) => new LayoutInflater (context);
		public View Inflate (int resource, ViewGroup root) => Inflate (resource, root, root != null);
		/// <summary>Reads Resources/layout/NAME.axml; with attachToRoot the view is added to root and root is returned.</summary>
		public View Inflate (int resource, ViewGroup root, bool attachToRoot) => AndroidHost.Inflater.Inflate (Context, resource, root, attachToRoot);
	}

	public interface IWindowManager : Android.Runtime.IJavaObject { Display DefaultDisplay { get; } }
	public class Display : Java.Lang.Object
	{
		public void GetMetrics (DisplayMetrics outMetrics)
		{
			var m = H.Current.NewMetrics ();
			outMetrics.WidthPixels = m.WidthPixels; outMetrics.HeightPixels = m.HeightPixels; outMetrics.Density = m.Density;
		}
	}
	public class Window : Java.Lang.Object
	{
		public void SetBackgroundDrawable (Drawable drawable) { }
	}
}

namespace Android.Views.Animations
{
	public class Transformation : Java.Lang.Object { }
	public class Animation : Java.Lang.Object
	{
		public long Duration { get; set; }
		public long StartOffset { get; set; }
		public bool FillAfter { get; set; }
		protected virtual void ApplyTransformation (float interpolatedTime, Transformation t) { }
	}
	public static class AnimationUtils
	{
		/// <summary>Reads Resources/anim/NAME.xml for its duration and offset; nothing moves.</summary>
		public static Animation LoadAnimation (Context context, int id)
		{
			var r = H.Current.R;
			var f = r.File (id) ?? throw new Resources.NotFoundException ("Resource ID #0x" + id.ToString ("x"));
			// This is always a plain Animation here, whereas Android returns the subclass the XML
			// root names, such as a set or an alpha animation.
			var a = new Animation ();
			foreach (var at in System.Xml.Linq.XDocument.Load (f).Descendants ().SelectMany (e => e.Attributes ())) {
				long.TryParse (at.Value, out var n);
				switch (at.Name.LocalName) {
				case "duration": a.Duration = n; break;
				}
			}
			return a;
		}
	}
}

namespace Android.Graphics
{
	public struct Color
	{
		public byte A, R, G, B;
		public Color (int argb) { A = (byte)(argb >> 24); R = (byte)(argb >> 16); G = (byte)(argb >> 8); B = (byte)argb; }
		public Color (int r, int g, int b) : this (r, g, b, 255) { }
		public Color (int r, int g, int b, int a) { A = (byte)a; R = (byte)r; G = (byte)g; B = (byte)b; }
		public int ToArgb () => A << 24 | R << 16 | G << 8 | B;
		public static Color Argb (int alpha, int red, int green, int blue) => new Color (red, green, blue, alpha);
		public static Color Rgb (int red, int green, int blue) => new Color (red, green, blue);
		public static Color ParseColor (string colorString)
		{
			var s = colorString?.Trim () ?? throw new ArgumentException ("Unknown color");
			if (s.StartsWith ("#")) {
				var v = Convert.ToUInt32 (s.Substring (1), 16);
				// Only #RRGGBB and #AARRGGBB are read; Android also accepts colour names such as
				// red or gray, which throw here.
				if (s.Length == 7) v |= 0xff000000; else if (s.Length != 9) throw new ArgumentException ("Unknown color");
				return new Color (unchecked((int)v));
			}
			throw new ArgumentException ("Unknown color");
		}
		public static Color Black => new Color (0, 0, 0);
		public static Color White => new Color (255, 255, 255);
		public static Color Transparent => new Color (0, 0, 0, 0);
		public static Color Gray => new Color (0x88, 0x88, 0x88);
		public override string ToString () => "#" + ((uint)ToArgb ()).ToString ("X8");
	}

	public enum TypefaceStyle { Normal = 0, Bold = 1 }
	public class Typeface : Java.Lang.Object
	{
		internal string Name;
		public static Typeface Default { get; } = new Typeface { Name = "sans-serif" };
		/// <summary>
		/// The style is ignored, so bold and normal give the same typeface here, unlike Android.
		/// </summary>
		public static Typeface Create (string familyName, TypefaceStyle style) => new Typeface { Name = familyName ?? "sans-serif" };
		public static Typeface Create (Typeface family, TypefaceStyle style) => new Typeface { Name = family?.Name ?? "sans-serif" };
		public override string ToString () => Name;
	}

	public class Bitmap : Java.Lang.Object
	{
		internal byte [] Data;
		internal string Format, Res;
		public int Width { get; internal set; }
		public int Height { get; internal set; }
		/// <summary>Format, size and a short checksum of the bytes, so that two images can be told apart.</summary>
		public override string ToString ()
		{
			if (Res != null) return "@" + Res;
			uint h = 2166136261;
			foreach (var x in Data) h = (h ^ x) * 16777619;
			return Format + " " + Width + "x" + Height + " #" + (h & 0xffff).ToString ("x4");
		}
	}

	public static class BitmapFactory
	{
		/// <summary>Keeps the bytes and reads the size from a PNG or JPEG header; other bytes give null, as on Android.</summary>
		public static Bitmap DecodeByteArray (byte [] data, int offset, int length)
		{
			if (data == null || length < 12) return null;
			var d = new byte [length];
			Array.Copy (data, offset, d, 0, length);
			int Be (int i, int n) { int v = 0; for (int k = 0; k < n; k++) v = v << 8 | d [i + k]; return v; }
			var b = new Bitmap { Data = d };
			if (d [0] == 0x89 && d [1] == 'P' && d [2] == 'N' && d [3] == 'G' && length >= 24) { b.Format = "png"; b.Width = Be (16, 4); b.Height = Be (20, 4); }
			else if (d [0] == 0xFF && d [1] == 0xD8) {
				b.Format = "jpeg";
				for (int i = 2; i + 9 < length;) {
					if (d [i] != 0xFF) { i++; continue; }
					int m = d [i + 1];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { b.Height = Be (i + 5, 2); b.Width = Be (i + 7, 2); break; }
					if (m == 0xD8 || m == 0x01 || m >= 0xD0 && m <= 0xD7 || m == 0xFF) { i += m == 0xFF ? 1 : 2; continue; }
					i += 2 + Be (i + 2, 2);
				}
			} else return null;
			return b;
		}
		/// <summary>
		/// No image is read here, so the bitmap's size stays 0 by 0; Android decodes the resource
		/// and returns null when it cannot.
		/// </summary>
		public static Bitmap DecodeResource (Android.Content.Res.Resources res, int id) => new Bitmap { Res = H.Current.R.RefName (id) };
	}

	[Flags] public enum PaintFlags { AntiAlias = 1 }
	public class Paint : Java.Lang.Object
	{
		public sealed class Style : Java.Lang.Object
		{
			public static readonly Style Fill = new Style (), Stroke = new Style ();
		}
		public Paint (PaintFlags flags) { }
		public Color Color { get; set; }
		public float TextSize { get; set; } = 12;
		public void SetStyle (Style style) { }
		public Typeface SetTypeface (Typeface typeface) => typeface;
		/// <summary>
		/// These are fixed ratios of the text size here, whereas Android reads them from the font's
		/// metrics.
		/// </summary>
		public float Ascent () => -0.93f * TextSize;
		public float Descent () => 0.24f * TextSize;
	}

	public class Matrix : Java.Lang.Object { }
	public class Rect : Java.Lang.Object
	{
		/// <summary>
		/// The bounds are dropped here, whereas Android's Rect keeps them in its Left, Top, Right
		/// and Bottom fields.
		/// </summary>
		public Rect (int left, int top, int right, int bottom) { }
	}
	public class RectF : Java.Lang.Object
	{
		public float Left, Top, Right, Bottom;
		public RectF (float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public float Width () => Right - Left;
		public float Height () => Bottom - Top;
	}
	public class PorterDuff : Java.Lang.Object
	{
		public sealed class Mode : Java.Lang.Object { public static readonly Mode SrcAtop = new Mode (); }
	}

	/// <summary>Takes the drawing calls and draws nothing.</summary>
	public class Canvas : Java.Lang.Object
	{
		internal Canvas (int h) { Height = h; }
		public int Height { get; }
		public void DrawColor (Color color) { }
		public void DrawBitmap (Bitmap bitmap, Rect src, Rect dst, Paint paint) { }
		public void DrawBitmap (Bitmap bitmap, Matrix matrix, Paint paint) { }
		public void DrawOval (RectF oval, Paint paint) { }
		public void DrawArc (RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint) { }
		public void DrawCircle (float cx, float cy, float radius, Paint paint) { }
		public void DrawText (string text, float x, float y, Paint paint) { }
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		internal string Name;
		public void SetColorFilter (Color color, PorterDuff.Mode mode) { }
		public override string ToString () => Name ?? GetType ().Name;
	}
	public class ColorDrawable : Drawable
	{
		public ColorDrawable (Color color) { Color = color; Name = color.ToString (); }
		public Color Color { get; }
	}
}

namespace Android.Text
{
	public interface ISpanned : Java.Lang.ICharSequence { }
	sealed class Spanned : Java.Lang.Object, ISpanned
	{
		readonly string s;
		internal Spanned (string s) { this.s = s; }
		public override string ToString () => s;
	}
	public static class Html
	{
		/// <summary>The text without its tags: whitespace runs as one space, br as a line break, p as a paragraph, entities decoded.</summary>
		public static ISpanned FromHtml (string source)
		{
			var s = Regex.Replace (source ?? "", @"\s+", " ");
			s = Regex.Replace (s, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
			s = Regex.Replace (s, @"</p\s*>", "\n\n", RegexOptions.IgnoreCase);
			return new Spanned (WebUtility.HtmlDecode (Regex.Replace (s, "<[^>]*>", "")));
		}
	}
}

namespace Android
{
	/// <summary>The android.R ids and colours the app's files and layouts name.</summary>
	public sealed class Resource
	{
		public sealed class Id
		{
			public const int List = 16908298, Content = 16908290, Home = 16908332, Title = 16908310,
				TabContent = 16908305, Tabs = 16908307, Button1 = 16908313, Button2 = 16908314;
		}
		public sealed class Color
		{
			public const int White = 17170443;
		}
	}
}
