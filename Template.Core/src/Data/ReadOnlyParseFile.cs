using System;
using Parse;

namespace Template.Core.Data
{
	/// <summary>
	/// Subclass of ParseFile that allows us to use full AWS URLs with
	/// read-only access instead of Parse-owned URLs that require
	/// write access.
	/// </summary>
	public class ReadOnlyParseFile: ParseFile
	{
		string readOnlyUrl;

		/// <summary>
		/// Passes an empty byte array so the base class holds no data. The content is always
		/// fetched from the given URL.
		/// </summary>
		public ReadOnlyParseFile(string name, string url) : base(name, new byte[0], null)
		{
			readOnlyUrl = url;
		}

		public string ReadOnlyUrl { get { return readOnlyUrl; } }

        /// <summary>
        /// Hides ParseFile.Url instead of overriding it, so a caller that holds this object typed
        /// as ParseFile still gets the base Url. The call throws if the URL is null or malformed.
        /// </summary>
        public new Uri Url { get { return new Uri(readOnlyUrl); } }

		public override string ToString ()
		{
			return base.ToString () + ", Name=" + base.Name;
		}
	}
}
