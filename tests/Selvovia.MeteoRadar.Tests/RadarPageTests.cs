using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace Selvovia.MeteoRadar.Tests
{
    /// <summary>The radar page against the radar server stand-in: images, forecasts, share, locate me, pro-only controls.</summary>
    public class RadarPageTests
    {
        /// <summary>
        /// The index holds the image count; images are numbered from 0000 with four digits, so 12
        /// images end at prefix0011.jpg.
        /// </summary>
        private static void serveRadar(string prefix, int count)
        {
            TestPhone.ServeToday(prefix + ".txt", count + "\n");
            for (var i = 0; i < count; i++)
            {
                TestPhone.ServeToday($"{prefix}{i:0000}.jpg", "image " + i);
            }
        }

        /// <summary>Serves the file through a named pipe: its download hangs until the test writes the pipe.</summary>
        private static string serveSlowly(string name)
        {
            // mkfifo fails on an existing path, so the served file is removed first; reading the
            // pipe blocks until a writer opens it.
            var path = TestPhone.ServedToday(name);
            File.Delete(path);
            Process.Start("mkfifo", path).WaitForExit();
            return path;
        }

        private static TestPhone open(string menuEntry, string radar)
        {
            var phone = new TestPhone();
            phone.Tap(menuEntry);
            phone.Tap(radar);
            return phone;
        }

        private static string[] thumbnails(TestPhone phone) =>
            Regex.Matches(phone.Screen, @"\] img (\w+\.jpg)").Select(x => x.Groups[1].Value).ToArray();

        /// <summary>
        /// Images are shown from the day's cache under the Personal folder, not from the server.
        /// </summary>
        private static string shown(TestPhone phone, string file) =>
            "script: setSimpleImage('file:///" + Path.Combine(phone.Personal, TestPhone.Today, file) + "')";

        [Fact]
        public void Radar_DownloadsTheLastFiveImagesOnce_AndShowsThemInTurnWithThumbnails()
        {
            serveRadar("T128_", 12);
            var phone = open("ITALIA NORD EST", "VENETO 128 KM");

            phone.WaitFor("img T128_0011.jpg");

            // Of 12 images only the last five, 0007 to 0011, are fetched and shown as thumbnails.
            Assert.Equal(new[] { "T128_0007.jpg", "T128_0008.jpg", "T128_0009.jpg", "T128_0010.jpg", "T128_0011.jpg" }, thumbnails(phone));
            Assert.NotNull(phone.Line(shown(phone, "T128_0011.jpg")));
            var cache = Path.Combine(phone.Personal, TestPhone.Today);
            Assert.Equal(new[] { "T128_.txt", "T128_0007.jpg", "T128_0008.jpg", "T128_0009.jpg", "T128_0010.jpg", "T128_0011.jpg" },
                Directory.GetFiles(cache).Select(Path.GetFileName).OrderBy(x => x));
            // A later change on the server must not reach the cache: each image is downloaded only
            // once a day.
            TestPhone.ServeToday("T128_0007.jpg", "image 7, changed on the server");
            phone.WaitFor(shown(phone, "T128_0007.jpg"));
            Assert.Equal("image 7", File.ReadAllText(Path.Combine(cache, "T128_0007.jpg")));
        }

        [Fact]
        public async Task Radar_AnImageSlowerThanATick_IsDownloadedAndShownOnce()
        {
            serveRadar("C128_", 6);
            var slow = serveSlowly("C128_0001.jpg");
            try
            {
                var phone = open("ITALIA NORD EST", "FRIULI 128 KM");
                // The write runs off the UI thread and comes 3.5 s later, so the download of image
                // 1 outlasts at least one animation tick.
                var written = Task.Run(async () =>
                {
                    await Task.Delay(3500);
                    File.WriteAllText(slow, "image 1");
                });

                phone.WaitFor("img C128_0005.jpg");

                // The writer must be done before the finally block deletes the pipe.
                await written;
                // With 6 images the last five are 0001 to 0005; the slow one still appears, and
                // only once.
                Assert.Equal(new[] { "C128_0001.jpg", "C128_0002.jpg", "C128_0003.jpg", "C128_0004.jpg", "C128_0005.jpg" }, thumbnails(phone));
            }
            finally
            {
                File.Delete(slow);
            }
        }

        [Fact]
        public void Radar_LeftWhileItsIndexLoads_DownloadsNoImagesAfterwards()
        {
            serveRadar("C128_", 3);
            var slow = serveSlowly("C128_.txt");
            try
            {
                var phone = open("ITALIA NORD EST", "FRIULI 128 KM");
                // Leaving before the index arrives must stop the page from fetching images once it
                // does arrive.
                phone.Do("back");
                File.WriteAllText(slow, "3\n");

                phone.Do("wait 3");

                Assert.StartsWith("== ITALIA NORD EST ==", phone.Screen);
                // Only the index reaches the cache; no image file may follow it.
                Assert.Equal(new[] { "C128_.txt" }, Directory.GetFiles(Path.Combine(phone.Personal, TestPhone.Today)).Select(Path.GetFileName));
            }
            finally
            {
                File.Delete(slow);
            }
        }

        [Fact]
        public void Thumbnail_TappedPausesOnItsImage_TappedAgainRestartsTheAnimation()
        {
            serveRadar("T128_", 12);
            var phone = open("ITALIA NORD EST", "VENETO 128 KM");
            phone.WaitFor("img T128_0011.jpg");

            // A tapped thumbnail freezes the animation on its image and greys the thumbnails after
            // it.
            phone.Tap("img T128_0009.jpg");
            phone.Do("wait 2");

            Assert.NotNull(phone.Line(shown(phone, "T128_0009.jpg")));
            Assert.EndsWith("img T128_0009.jpg", phone.Line("T128_0009.jpg"));
            Assert.EndsWith("img T128_0010.jpg (greyed)", phone.Line("T128_0010.jpg"));
            // The second tap restarts the animation and clears the thumbnails until they are
            // rebuilt.
            phone.Tap("img T128_0009.jpg");
            Assert.Empty(thumbnails(phone));
            phone.WaitFor(shown(phone, "T128_0008.jpg"));
            Assert.NotNull(phone.Line(shown(phone, "T128_0008.jpg")));
        }

        [Fact]
        public void Radar_WithoutTodaysIndex_ShowsTheNetworkAlert_AndNoAnimation()
        {
            // Nothing is served for FRIULI 256 KM today, so the page alerts and keeps the splash
            // image.
            var phone = open("ITALIA NORD EST", "FRIULI 256 KM");

            Assert.Contains("alert: Errore | Controlla disponibilità di rete! ", phone.Screen);
            phone.Do("wait 2");
            Assert.Equal("script: setSimpleImage('file:///android_asset/selvovia_splash_2.png')", phone.Line("script:"));
            Assert.Empty(thumbnails(phone));
        }

        [Fact]
        public void Radar_WithAnUnreadableOrUnreachableIndex_AlertsAndFallsBackToTheIndexCachedToday()
        {
            serveRadar("TRENTINO_", 3);
            var phone = open("ITALIA NORD EST", "TRENTINO A.A.");
            phone.Do("back");
            // A non-numeric index fails to parse; the page shows the parse error and uses the
            // index cached on the first visit, here 3 images.
            TestPhone.ServeToday("TRENTINO_.txt", "tre");

            phone.Tap("TRENTINO A.A.");

            Assert.Contains("alert: Errore | The input string 'tre' was not in a correct format. [OK]", phone.Screen);
            phone.WaitFor("img TRENTINO_0002.jpg");
            Assert.Equal(new[] { "TRENTINO_0000.jpg", "TRENTINO_0001.jpg", "TRENTINO_0002.jpg" }, thumbnails(phone));

            phone.Do("back");
            // An unreachable index gives the network alert, with the same fallback to today's
            // cached index.
            File.Delete(TestPhone.ServedToday("TRENTINO_.txt"));
            phone.Tap("TRENTINO A.A.");
            Assert.Contains("alert: Errore | Controlla disponibilità di rete! ", phone.Screen);
            phone.WaitFor("img TRENTINO_0002.jpg");
            Assert.Equal(new[] { "TRENTINO_0000.jpg", "TRENTINO_0001.jpg", "TRENTINO_0002.jpg" }, thumbnails(phone));
        }

        [Fact]
        public void Forecasts_VenetoWorksLikeARadar_MeteonetworkOnesCycleTheirFramesWithoutShare()
        {
            serveRadar("PREV_GRAF_VENETO_", 3);
            var phone = open("PREVISIONI", "PREV. VENETO");

            phone.WaitFor("img PREV_GRAF_VENETO_0002.jpg");
            Assert.Equal(new[] { "PREV_GRAF_VENETO_0000.jpg", "PREV_GRAF_VENETO_0001.jpg", "PREV_GRAF_VENETO_0002.jpg" }, thumbnails(phone));
            Assert.Contains("share.png", phone.Line("toolbar:"));

            phone.Do("back");
            // Meteonetwork forecasts load their frames straight from the remote URL, numbered from
            // 000001, and offer no share button.
            phone.Tap("PREV NEVE CENTRO ITALIA");
            Assert.DoesNotContain("share.png", phone.Line("toolbar:"));
            const string frame = "script: setSimpleImage('http://www.meteonetwork.it/models/malawi/wrf/output/cmcc/wrf_centro_snow3h.{0}.png')";
            phone.WaitFor(string.Format(frame, "000001"));
            phone.WaitFor(string.Format(frame, "000002"));
            Assert.NotNull(phone.Line(string.Format(frame, "000002")));
        }

        [Fact]
        public void Share_AsksForStorageOnce_SavesTheLastGifInDownloads_AndOpensTheChooser()
        {
            serveRadar("T256_", 4);
            // The GIF name carries the last image number, 0003 for 4 images, and is saved in
            // Downloads as gif_radar_0003.gif.
            TestPhone.ServeToday("T256_GIF_0003.gif", "GIF89a radar");
            var phone = open("ITALIA NORD EST", "VENETO 256 KM");

            phone.Tap("share.png", last: true);

            var gif = Path.Combine(phone.Personal, "sdcard", "Download", "gif_radar_0003.gif");
            Assert.Contains("permission prompt: allow android.permission.READ_EXTERNAL_STORAGE, android.permission.WRITE_EXTERNAL_STORAGE? [Allow]", phone.Screen);
            Assert.Contains("share chooser: Share via -> android.intent.action.SEND image/gif file://" + gif, phone.Screen);
            Assert.Equal("GIF89a radar", File.ReadAllText(gif));
            // Storage permission is already granted, so the second share goes straight to the
            // chooser.
            phone.Tap("share.png", last: true);
            Assert.DoesNotContain("permission prompt", phone.Screen);
            Assert.Contains("share chooser: Share via", phone.Screen);
        }

        [Fact]
        public void LocateMe_WithImagesOnly_AsksToStartTheMap()
        {
            serveRadar("T128_", 12);
            var phone = open("ITALIA NORD EST", "VENETO 128 KM");

            phone.Tap("locateMe.png");

            Assert.StartsWith("alert: Info | Avviare la mappa per usare la localizzazione. [OK]", phone.Screen);
        }

        [Fact]
        public void ProOnlyControls_MapsLightsAndMinutes_AreDisabledInTheLiteVersion()
        {
            serveRadar("T128_", 12);
            var phone = open("ITALIA NORD EST", "VENETO 128 KM");

            // Four pro-only controls are present but disabled; the bracketed numbers are element
            // positions on the screen.
            Assert.Equal(4, phone.Screen.Split('\n').Count(x => Regex.IsMatch(x, @"^\[\d+\] (switch off|button \w+_white_32x32.png) \(disabled, greyed\)")));
            phone.Tap("switch off");
            Assert.StartsWith("[3] is disabled", phone.Screen);
            phone.Tap("add_white_32x32.png");
            Assert.StartsWith("[6] is disabled", phone.Screen);
        }
    }
}
