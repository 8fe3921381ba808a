/*
 * Drives the whole app through TestPhone as a user would, and asserts on the text of the rendered
 * screen rather than on objects. Each test builds its own TestPhone, which starts the app on a new
 * temporary home folder, then sends taps and commands and checks what Screen and Line return. Rows
 * are found by their text, and the bracketed numbers on a row are the elements that Tap presses,
 * the first for the row and the last for its star. The restart test passes the first phone's Home
 * to a second TestPhone, so the second start reads the favourites the first one stored.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Selvovia.MeteoRadar.Tests
{
    /// <summary>The app started on the device stand-in and used by tapping: start, menu, lists, favourites, info page, log.</summary>
    public class AppTests
    {
        [Fact]
        public void Start_ShowsFavorites_AndOpensTheMenu_WhenThereAreNoFavourites()
        {
            // With no favourites stored, start leaves the menu on top of the favourites page, so
            // back uncovers an empty Preferiti list.
            var phone = new TestPhone();

            Assert.StartsWith("== menu ==", phone.Screen);
            phone.Do("back");
            Assert.Contains("== Preferiti ==", phone.Screen);
            Assert.Contains("(empty list)", phone.Screen);
        }

        [Fact]
        public void Menu_ShowsEntriesWithBadgesFromTheSeededDatabase_AndOpensTheTappedPage()
        {
            var phone = new TestPhone();

            // The badge 5 on ITALIA NORD EST matches the five nord-est radars the repository test
            // finds, and 6 on PREVISIONI the six forecasts; the three pro zones are disabled and
            // greyed, with a pro icon and a badge of 1.
            Assert.Equal("[1] row: img favSelect.png | PREFERITI", phone.Line("PREFERITI"));
            Assert.Equal("[2] row: img italiaNordEst.png | ITALIA NORD EST | 5", phone.Line("ITALIA NORD EST"));
            Assert.Equal("[3] row (disabled, greyed): img italiaNordOvest.png | ITALIA NORD OVEST | img proIcon_5.png | 1", phone.Line("NORD OVEST"));
            Assert.Equal("[4] row (disabled, greyed): img italiaCentro.png | ITALIA CENTRO | img proIcon_5.png | 1", phone.Line("CENTRO"));
            // italiaIntera picks the ITALIA row because the text ITALIA also appears on earlier
            // rows and Line returns the first line that contains the text.
            Assert.Equal("[5] row (disabled, greyed): img italiaIntera.png | ITALIA | img proIcon_5.png | 1", phone.Line("italiaIntera"));
            Assert.Equal("[6] row: img previsioni.png | PREVISIONI | 6", phone.Line("PREVISIONI"));
            Assert.Equal("[7] row: img info.png | INFO", phone.Line("INFO"));

            // A disabled pro zone does nothing when tapped, so the menu stays on top.
            phone.Tap("ITALIA CENTRO");
            Assert.StartsWith("== menu ==", phone.Screen);

            phone.Tap("INFO");
            Assert.StartsWith("== Info ==", phone.Screen);
        }

        [Fact]
        public void RadarList_ShowsTheZonesRadars_AndReloadsOnPull()
        {
            var phone = new TestPhone();

            phone.Tap("ITALIA NORD EST");

            Assert.StartsWith("== ITALIA NORD EST ==", phone.Screen);
            // Splitting a row on " | " leaves the number and image in field 0 and the title in
            // field 1, so "[1] row: img x | VENETO 128 KM | ..." gives VENETO 128 KM.
            Assert.Equal(new[] { "VENETO 128 KM", "VENETO 256 KM", "FRIULI 128 KM", "FRIULI 256 KM", "TRENTINO A.A." },
                phone.Screen.Split('\n').Where(x => x.Contains("row:")).Select(x => x.Split(" | ")[1]));
            // After a pull the same five rows must be back and the refreshing marker gone, so the
            // reload has ended by the time Do returns.
            phone.Do("pull");
            Assert.Equal(5, phone.Screen.Split('\n').Count(x => x.Contains("row:")));
            Assert.DoesNotContain("(refreshing)", phone.Screen);
        }

        [Fact]
        public void ForecastList_ShowsSixForecasts_ProOnesGreyedAndNotTappable()
        {
            var phone = new TestPhone();

            phone.Tap("PREVISIONI");

            Assert.StartsWith("== PREVISIONI ==", phone.Screen);
            Assert.Equal(6, phone.Screen.Split('\n').Count(x => x.Contains("row:")));
            // A forecast row has two tap targets: the row itself as [1] and the favourite star as
            // the last number, [2].
            Assert.Equal("[1] row: img PrevVeneto.png | PREV. VENETO | Previsioni grafiche Veneto | [2] img favUnselect.png", phone.Line("PREV. VENETO"));
            Assert.Contains("PREV 3H NORD ITALIA (greyed)", phone.Line("PREV 3H"));
            Assert.EndsWith("img favUnselect.png (disabled, greyed)", phone.Line("PREV 3H"));
            // The first number of a pro forecast, its row, opens nothing; the last one, its star,
            // is refused with a disabled message.
            phone.Tap("PREV 3H NORD ITALIA");
            Assert.StartsWith("== PREVISIONI ==", phone.Screen);
            phone.Tap("PREV 3H NORD ITALIA", last: true);
            Assert.Contains("is disabled", phone.Screen);
        }

        [Fact]
        public void FavouriteStar_Toggles_AndIsStillSetAfterARestart()
        {
            var phone = new TestPhone();
            phone.Tap("ITALIA NORD EST");

            // last: true presses the star; FRIULI 128 KM is tapped twice to check that a second
            // tap clears it again.
            phone.Tap("VENETO 256 KM", last: true);
            Assert.EndsWith("[4] img favSelect.png", phone.Line("VENETO 256 KM"));
            phone.Tap("FRIULI 128 KM", last: true);
            phone.Tap("FRIULI 128 KM", last: true);
            Assert.EndsWith("[6] img favUnselect.png", phone.Line("FRIULI 128 KM"));

            // Passing the old Home restarts the app on the same Personal folder, so the database
            // written above is read again; with a favourite stored, start opens Preferiti instead
            // of the menu.
            var restarted = new TestPhone(phone.Home);
            Assert.StartsWith("== Preferiti ==", restarted.Screen);
            Assert.Equal("[1] row: img Veneto250Km.jpg | VENETO 256 KM | Radar di Teolo a 256 Km di raggio | [2] img favSelect.png",
                restarted.Line("row:"));
            // FRIULI 128 KM was starred and then unstarred, so it must be missing after the
            // restart.
            Assert.Null(restarted.Line("FRIULI"));
        }

        [Fact]
        public void FavoritesPage_ListsFavourites_StarRemovesOne_RowOpensItsRadarPage()
        {
            var phone = new TestPhone();
            phone.Tap("ITALIA NORD EST");
            phone.Tap("VENETO 128 KM", last: true);
            phone.Tap("TRENTINO A.A.", last: true);
            phone.Do("menu");
            phone.Tap("PREFERITI");
            Assert.NotNull(phone.Line("VENETO 128 KM"));
            Assert.NotNull(phone.Line("TRENTINO A.A."));

            // On the favourites page the star removes the row at once, without leaving the page.
            phone.Tap("TRENTINO A.A.", last: true);
            Assert.Null(phone.Line("TRENTINO"));

            phone.Tap("VENETO 128 KM");
            // Only the first header line, the one starting with ==, is checked, as the title of
            // the radar page now on top.
            Assert.StartsWith("== VENETO 128 KM ==", phone.Screen.Split('\n').First(x => x.StartsWith("==")));
            phone.Do("back");
            Assert.StartsWith("== Preferiti ==", phone.Screen);
        }

        [Fact]
        public void InfoPage_ShowsNameCopyrightAndManifestVersion_ButtonsOpenWebsiteAndStore()
        {
            var phone = new TestPhone();
            phone.Tap("INFO");

            Assert.Contains("\nSELVOVIA Meteo Radar\n", phone.Screen.Replace("\r", ""));
            Assert.NotNull(phone.Line("© " + DateTime.Now.Year + " SELVOVIA S.r.l."));
            Assert.NotNull(phone.Line("Version 1.0"));
            phone.Tap("Visit our website");
            Assert.StartsWith("open uri: http://www.selvovia.example/", phone.Screen);
            phone.Tap("Write a Feedback");
            Assert.StartsWith("open uri: https://play.google.com/store/apps/details?id=Selvovia.Radar", phone.Screen);
        }

        [Fact]
        public void OpeningAPage_WritesItsLineToTheLogUnderThePersonalFolder()
        {
            var phone = new TestPhone();

            phone.Tap("ITALIA NORD EST");

            // The log file is Logs/Log.txt under Personal, which is Home/Documents, and each line
            // holds the level, the caller's file name and the message between bars.
            var log = File.ReadAllText(Path.Combine(phone.Personal, "Logs", "Log.txt"));
            Assert.Contains("|INFO|MenuPage.xaml.cs|Tentativo di entrare nella pagina dei Radar del nord-est.", log);
        }
    }
}
