// Stand-in for Java as Xamarin.Android binds it (Java.Lang, Java.IO, Java.Net) and for
// Android.Runtime's IJavaObject: not a rebuild of Java or Android, only what the app's files call.
using System;
using System.IO;
using System.Net.Http;

namespace Android.Runtime
{
	public interface IJavaObject : IDisposable { }
}

namespace Java.Lang
{
	/// <summary>Base of every bound class. Strings and numbers convert to it, as Xamarin's
	/// conversions do, so Dictionary&lt;string, Java.Lang.Object&gt; takes plain strings.</summary>
	public class Object : Android.Runtime.IJavaObject
	{
		public void Dispose () { Dispose (true); }
		protected virtual void Dispose (bool disposing) { }
		public static implicit operator Object (string v) => v == null ? null : new Boxed (v);
		public static implicit operator Object (int v) => new Boxed (v);
		internal static Object From (object v) => v == null ? null : v as Object ?? new Boxed (v);
	}

	sealed class Boxed : Object
	{
		internal readonly object V;
		internal Boxed (object v) { V = v; }
		public override string ToString () => Convert.ToString (V, System.Globalization.CultureInfo.InvariantCulture);
		public override bool Equals (object o) => o is Boxed b ? Equals (V, b.V) : Equals (V, o);
		public override int GetHashCode () => V.GetHashCode ();
	}

	public interface ICharSequence : Android.Runtime.IJavaObject { }
	public class Throwable : System.Exception { public Throwable (string m = null) : base (m) { } }
	public class Exception : Throwable { public Exception (string m = null) : base (m) { } }
	public class RuntimeException : Exception { public RuntimeException (string m = null) : base (m) { } }
	public class IllegalStateException : RuntimeException { public IllegalStateException (string m = null) : base (m) { } }
	public class NullPointerException : RuntimeException { public NullPointerException (string m = null) : base (m) { } }
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File (string path) { Path = path; }
		public string Path { get; }
		public string AbsolutePath => System.IO.Path.GetFullPath (Path);
		public override string ToString () => Path;
	}
	public class FileNotFoundException : System.IO.FileNotFoundException { public FileNotFoundException (string m) : base (m) { } }
}

namespace Java.Net
{
	public class URL : Java.Lang.Object
	{
		readonly string url;
		public URL (string url) { this.url = url; }
		public Stream OpenStream ()
		{
			using var c = new HttpClient ();
			return new MemoryStream (c.GetByteArrayAsync (url).GetAwaiter ().GetResult ());
		}
		public override string ToString () => url;
	}
}
