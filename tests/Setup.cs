using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Runs before any test touches the app: the caches go to a home of this run's own, and the
	/// Parse client goes to the local parse-server that the test command starts.
	/// </summary>
	static class Setup
	{
		public static string Home;

		[ModuleInitializer]
		internal static void Init()
		{
			// .NET gives MyDocuments as $HOME/Documents, and only once that folder exists.
			Home = Path.Combine(Path.GetTempPath(), "fc-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(Home, "Documents"));
			Environment.SetEnvironmentVariable("HOME", Home);
			if (Environment.GetEnvironmentVariable("PARSE_SERVER_URL") == null)
				Environment.SetEnvironmentVariable("PARSE_SERVER_URL", "http://127.0.0.1:1337/parse/");
		}

		/// <summary>The core library's cache folder, as DataCache computes it.</summary>
		public static string CacheDir
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "..", "Library", "Caches"); }
		}
	}
}
