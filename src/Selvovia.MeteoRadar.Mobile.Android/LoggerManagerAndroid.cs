/*
 * Configures NLog on construction with a console target and a rolling file target in a Logs folder
 * under the Personal directory, then hands out ILogger wrappers named after the caller's source
 * file. The configuration is set globally through LogManager.Configuration, so every logger
 * returned by GetLog writes through these same targets.
 */
using NLog;
using ILogger = Selvovia.MeteoRadar.Mobile.Services.ILogger;
using NLog.Targets;
using System;
using System.IO;
using Selvovia.MeteoRadar.Mobile.Services;
using System.Runtime.CompilerServices;

namespace Selvovia.MeteoRadar.Mobile.Droid
{
    public class NLogManagerAndroid : ILogManager
    {
        private const string PATH_SLASH_FRWD = "/";
        private const string PATH_SLASH_BACK = "\\";

        public NLogManagerAndroid()
        {
            string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            string directoryPath = Path.Combine(documentsPath, "Logs");
            // This runs outside the try, so a failure to create the folder escapes the constructor
            // instead of being caught below.
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            var config = new NLog.Config.LoggingConfiguration();
            try
            {
                var consoleTarget = new ConsoleTarget();
                config.AddTarget("console", consoleTarget);

                var consoleLogRule = new NLog.Config.LoggingRule("*", LogLevel.Trace, consoleTarget);
                config.LoggingRules.Add(consoleLogRule);

                var fileTarget = new FileTarget();
                fileTarget.FileName = Path.Combine(directoryPath, "Log.txt");
                // With sequence numbering, each archive gets a five-digit counter in place of the
                // hashes, and MaxArchiveFiles below keeps at most 20 of them.
                fileTarget.ArchiveFileName = Path.Combine(directoryPath, "Log{#####}.txt");
                fileTarget.ArchiveAboveSize = 1048576; // archive files greater than 1 MB
                fileTarget.ArchiveNumbering = ArchiveNumberingMode.Sequence;
                fileTarget.DeleteOldFileOnStartup = true; // remove old log file on start
                fileTarget.ArchiveOldFileOnStartup = true; // archive old log file on startup
                fileTarget.ConcurrentWrites = true;
                fileTarget.KeepFileOpen = false;
                fileTarget.MaxArchiveFiles = 20;

                config.AddTarget("file", fileTarget);

                // The file keeps only Info and higher, while the console rule above takes every
                // level from Trace up.
                var fileLogRule = new NLog.Config.LoggingRule("*", LogLevel.Info, fileTarget);
                config.LoggingRules.Add(fileLogRule);
                // This is reached only when the whole setup succeeds, so an access exception
                // leaves NLog's configuration as it was.
                LogManager.Configuration = config;
            } catch (UnauthorizedAccessException e)
            {
                System.Console.WriteLine("Android 7!!! " + e.Message);
            }
        }


        /// <summary>
        /// Strips the directory from the compiler-supplied caller path: /src/Views/MapPage.cs gives
        /// MapPage.cs, a path with only backslashes such as C:\src\App.cs gives App.cs, and a path
        /// with neither is used whole. Any exception returns null, so callers must handle a null
        /// logger.
        /// </summary>
        public ILogger GetLog([CallerFilePath]string callerFilePath = "")
        {
            try
            {
                string fileName = callerFilePath;
                int idx = fileName.LastIndexOf(PATH_SLASH_FRWD, StringComparison.CurrentCultureIgnoreCase);
                if (idx == -1) idx = fileName.LastIndexOf(PATH_SLASH_BACK, StringComparison.CurrentCultureIgnoreCase);
                if (idx != -1) fileName = fileName.Substring(idx + 1);
                var logger = NLog.LogManager.GetLogger(fileName);
                return new NLogLoggerAndroid(logger);
            } catch (Exception e)
            {
                System.Console.WriteLine("Android 7!!! " + e.Message);
                return null;
            }
        }


    }
}
