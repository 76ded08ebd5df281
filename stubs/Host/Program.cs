// Stand-in for an Android phone's touch screen: the console front end of the Android stand-in's
// host (AndroidHost in stubs/Android). It starts the app, reads typed commands from stdin, one a
// line, runs each through the host and prints what happened and the screen. The app's own console
// output goes to stderr. Settings: ANDROID_HOST_FRESH=1, ANDROID_HOST_DISPLAY, ANDROID_HOST_DATA.
// Unless PARSE_SERVER_URL says otherwise, the app talks to the local parse-server only.
using System;
using AndroidHost;

if (string.IsNullOrEmpty (Environment.GetEnvironmentVariable ("PARSE_SERVER_URL")))
	Environment.SetEnvironmentVariable ("PARSE_SERVER_URL", "http://127.0.0.1:1337/parse/");

var stdout = Console.Out;
var interactive = !Console.IsInputRedirected;
using var host = Host.Start (echoAppOutput: true);
stdout.Write (host.Output);
while (!host.HasQuit) {
	if (interactive) { stdout.Write ("> "); stdout.Flush (); }
	var line = Console.In.ReadLine ();
	if (line == null) break;
	line = line.Trim ();
	if (line.Length == 0 || line.StartsWith ("#")) continue;
	if (!interactive) stdout.WriteLine ("> " + line);
	stdout.Write (host.Run (line));
	stdout.Flush ();
}
