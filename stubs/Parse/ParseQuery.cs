// Stand-in for the Parse .NET SDK: a query on one Parse class, sent as GET classes/{class}.
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		readonly int? limit;

		public ParseQuery (string className) : this (className, null)
		{
		}

		ParseQuery (string className, int? limit)
		{
			this.className = className;
			this.limit = limit;
		}

		public ParseQuery<T> Limit (int count)
		{
			return new ParseQuery<T> (className, count);
		}

		public async Task<IEnumerable<T>> FindAsync ()
		{
			var url = ParseClient.Server + "classes/" + className + (limit.HasValue ? "?limit=" + limit.Value : "");
			var request = new HttpRequestMessage (HttpMethod.Get, url);
			request.Headers.Add ("X-Parse-Application-Id", ParseClient.ApplicationId);
			using (var response = await ParseClient.Http.SendAsync (request).ConfigureAwait (false)) {
				// A failed request throws HttpRequestException here, where the Parse SDK throws
				// ParseException.
				response.EnsureSuccessStatusCode ();
				var body = await response.Content.ReadAsStringAsync ().ConfigureAwait (false);
				var results = (JArray)JObject.Parse (body) ["results"];
				return results.Select (r => (T)ParseObject.FromJson (className, (JObject)r)).ToList ();
			}
		}
	}

}
