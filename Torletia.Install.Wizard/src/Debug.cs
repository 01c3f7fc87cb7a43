/*
 * Sends the framework's info and error messages to one log4net logger named after this class, so
 * log4net's configuration decides where they go.
 */
using System;
using log4net;

namespace Torletia.Install.Wizard
{
	/// <summary>
	/// The framework's log, written through log4net.
	/// </summary>
	public static class Debug
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(Debug));

		public static void LogInfo(string message)
		{
			log.Info(message);
		}

		public static void LogInfoFormat(string format, params object[] args)
		{
			log.InfoFormat(format, args);
		}

		public static void LogError(string message, Exception exception)
		{
			log.Error(message, exception);
		}
	}
}
