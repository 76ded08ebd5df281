// Stand-in for the Parse .NET SDK: one record of a Parse class as the REST API returns it.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Parse
{
	public class ParseObject
	{
		readonly Dictionary<string, object> fields = new Dictionary<string, object> ();

		public ParseObject (string className)
		{
		}

		public DateTime? UpdatedAt { get; private set; }

		public object this [string key] { get { return fields [key]; } }

		public bool ContainsKey (string key)
		{
			return fields.ContainsKey (key);
		}

		public static ParseQuery<ParseObject> GetQuery (string className)
		{
			return new ParseQuery<ParseObject> (className);
		}

		/// <summary>
		/// Reads a record from its REST form: Dates become DateTime, Files become ParseFile, arrays
		/// become lists, and updatedAt becomes UpdatedAt.
		/// </summary>
		internal static ParseObject FromJson (string className, JObject json)
		{
			var o = new ParseObject (className);
			foreach (var p in json.Properties ()) {
				switch (p.Name) {
				case "updatedAt": o.UpdatedAt = ToDate (p.Value); break;
				default: o.fields [p.Name] = Decode (p.Value); break;
				}
			}
			return o;
		}

		static DateTime ToDate (JToken token)
		{
			var text = token.Type == JTokenType.Date ? token.ToObject<DateTime> ().ToString ("o") : (string)token;
			return DateTime.Parse (text, null, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);
		}

		static object Decode (JToken token)
		{
			switch (token.Type) {
			case JTokenType.Array:
				return token.Select (Decode).ToList ();
			case JTokenType.Object:
				var type = (string)token ["__type"];
				if (type == "Date")
					return ToDate (token ["iso"]);
				if (type == "File")
					return new ParseFile ((string)token ["name"], new Uri ((string)token ["url"]));
				return token.ToObject<Dictionary<string, object>> ();
			case JTokenType.Null:
				return null;
			case JTokenType.Date:
				return ToDate (token);
			default:
				return ((JValue)token).Value;
			}
		}
	}
}
