// Stand-in for the Parse .NET SDK: a file that a record names, with its name and its URL on the server.
using System;

namespace Parse
{
	public class ParseFile
	{
		public ParseFile (string name, byte[] data, string mimeType = null)
		{
			Name = name;
		}

		internal ParseFile (string name, Uri url) : this (name, null, null)
		{
			Url = url;
		}

		public string Name { get; private set; }
		public Uri Url { get; private set; }
	}
}
