/*
 * Adapts an NLog Logger to the app's ILogger interface, and each level method passes its format
 * text and arguments unchanged to the NLog method of the same name. NLogManagerAndroid.GetLog
 * creates these wrappers and names each wrapped logger after the calling source file.
 */
using Selvovia.MeteoRadar.Mobile.Services;
using NLog;
using ILogger = Selvovia.MeteoRadar.Mobile.Services.ILogger;
namespace Selvovia.MeteoRadar.Mobile.Droid
{
    public class NLogLoggerAndroid : ILogger
    {
        Logger _logger;

        public NLogLoggerAndroid (Logger logger)
		{
            _logger = logger;
		}

		#region ILogger implementation

		public void Debug (string text, params object [] args)
		{
            _logger.Debug(text, args);
		}

		public void Error (string text, params object [] args)
		{
            _logger.Error(text, args);
        }

		public void Fatal (string text, params object [] args)
		{
            _logger.Fatal(text, args);
        }

		public void Info (string text, params object [] args)
		{
            _logger.Info(text, args);
		}

		public void Trace (string text, params object [] args)
		{
            _logger.Trace(text, args);

        }

		public void Warn (string text, params object [] args)
		{
            _logger.Warn(text, args);

        }
		#endregion
	}
}
