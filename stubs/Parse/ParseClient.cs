// Stand-in for the Parse .NET SDK (not served by NuGet): a small client that speaks Parse's REST
// API to a real parse-server, with only the members the project's files call.
using System;
using System.Net.Http;

namespace Parse
{
	/// <summary>
	/// Holds the server address and application id that every query sends. The environment
	/// variable PARSE_SERVER_URL, when set, points the client at another server than the one given.
	/// </summary>
	public static class ParseClient
	{
		internal static readonly HttpClient Http = new HttpClient ();

		public static string ApplicationId { get; private set; }
		public static string Server { get; private set; }

		public static void Initialize (string applicationId, string server)
		{
			server = Environment.GetEnvironmentVariable ("PARSE_SERVER_URL") ?? server;
			if (string.IsNullOrEmpty (server))
				throw new ArgumentException ("no Parse server address", nameof (server));
			ApplicationId = applicationId;
			Server = server.EndsWith ("/") ? server : server + "/";
		}
	}
}
