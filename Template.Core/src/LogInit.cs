/*
 * Configures log4net once per process by attaching a console appender to the root logger; a static
 * flag turns later calls into no-ops.
 */
using System.Reflection;

using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;

namespace Template.Core
{
	public class LogInit
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod ().DeclaringType);
		private static bool initialized = false;

		public LogInit ()
		{
		}

		/// <summary>
		/// Add a console appender to the log4net configuration
		/// </summary>
		public static void SetupLogging()
		{
			if (initialized)
				return;
			else
				initialized = true;

			var console = new ConsoleAppender() 
			{
				Threshold = Level.All,
				Layout = new PatternLayout("%level [%thread] %d{HH:mm:ss} - %message%newline"),
			};

			var pattern = new PatternLayout
			{
				ConversionPattern = "%d [%2%t] %-5p [%-10c]   %m%n%n"
			};
			// A PatternLayout built with the property setter must be activated before its pattern
			// takes effect; the constructor form above does this itself.
			pattern.ActivateOptions();

			var fileAppender = new FileAppender
			{
				AppendToFile = true,
				LockingModel = new FileAppender.MinimalLock(),
				File = @"log/log.txt",
				Layout = pattern
			};
			fileAppender.ActivateOptions();

			BasicConfigurator.Configure (console);

			// Logged after configuring so it reaches the console.
			log.Info ("setupLogging: configured");
		}
	}
}
