using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DeviceStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Selvovia.MeteoRadar.Tests
{
    /// <summary>The app started on the device stand-in, with a Personal folder of its own, driven as a user would.</summary>
    internal sealed class TestPhone
    {
        /// <summary>The radar server stand-in's folder, served for the whole run.</summary>
        public static readonly string RadarFolder = Directory.CreateTempSubdirectory("radar").FullName;
        /// <summary>
        /// Fixed once for the whole run.
        /// </summary>
        public static readonly string Today = DateTime.Now.ToString("yyyyMMdd");
        private static readonly RadarServer _radarServer = new RadarServer(RadarFolder);

        private readonly Phone _phone = new Phone(TextWriter.Null);

        static TestPhone()
        {
            // Set before any phone starts, so every HTTP request of the app goes to the radar
            // server.
            Environment.SetEnvironmentVariable("HTTP_PROXY", _radarServer.Url);
        }

        public TestPhone(string home = null)
        {
            // Passing an existing home reuses its Personal folder. HOME is process-wide, which is
            // why tests run one at a time.
            Home = home ?? Directory.CreateTempSubdirectory("phone").FullName;
            Environment.SetEnvironmentVariable("HOME", Home);
            Screen = _phone.Start();
        }

        public string Home { get; }
        public string Personal => Path.Combine(Home, "Documents");
        public string Screen { get; private set; }

        /// <summary>Where the radar server keeps a file of today: radarimages/yyyyMMdd/name.</summary>
        public static string ServedToday(string name) => Path.Combine(RadarFolder, "radar-images.example", "radarimages", Today, name);

        /// <summary>Lays out a file of the radar server for today.</summary>
        public static void ServeToday(string name, string content)
        {
            var path = ServedToday(name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
        }

        public string Do(string command) => Screen = _phone.Do(command);

        /// <summary>Taps the first element (or, with last, the last one) numbered on the line that holds text.</summary>
        public string Tap(string text, bool last = false)
        {
            // Only lines holding a '[' carry numbered elements; First throws when no such line
            // holds text.
            var line = Screen.Split('\n').First(x => x.Contains(text) && x.Contains('['));
            // Picks the digits out of markers such as [3].
            var numbers = Regex.Matches(line, @"\[(\d+)\]").Select(x => x.Groups[1].Value);
            return Do("tap " + (last ? numbers.Last() : numbers.First()));
        }

        /// <summary>Lets timers run, half a second at a time, until the screen shows text.</summary>
        public string WaitFor(string text, int seconds = 15)
        {
            // Up to seconds * 2 waits, 30 with the default; the screen is returned even if text
            // never appears, so callers must assert.
            for (var i = 0; i < seconds * 2 && !Screen.Contains(text); i++)
            {
                Do("wait 0.5");
            }
            return Screen;
        }

        /// <summary>
        /// Null when no line holds text.
        /// </summary>
        public string Line(string text) => Screen.Split('\n').FirstOrDefault(x => x.Contains(text))?.TrimEnd();
    }
}
