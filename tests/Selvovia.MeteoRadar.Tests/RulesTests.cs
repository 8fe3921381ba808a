/*
 * Checks the pieces under the pages directly, each test on its own temporary database or log
 * folder: the repository's queries, the menu view model's seeding and badges, the favourites alert
 * and the Android log manager's naming. newRepository gives every call a fresh DbManager in a new
 * temp directory, so no test sees another's rows. The log test sets HOME and creates its Documents
 * folder before building the log manager, then reads the log back from Documents/Logs/Log.txt.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selvovia.MeteoRadar.Mobile.DataAccess;
using Selvovia.MeteoRadar.Mobile.Droid;
using Selvovia.MeteoRadar.Mobile.Models;
using Selvovia.MeteoRadar.Mobile.Services;
using Selvovia.MeteoRadar.Mobile.ViewModels;
using Xunit;

namespace Selvovia.MeteoRadar.Tests
{
    /// <summary>The rules and error paths that the pages rest on: repository, view models, menu badges, log names.</summary>
    public class RulesTests
    {
        private static RadarRepository newRepository() => new RadarRepository(new DbManager(new DbManager.Parameters
        {
            DbFullDirectoryPath = Directory.CreateTempSubdirectory("db").FullName,
            DbFileName = AppConstants.DB_FILE_NAME,
        }));

        [Fact]
        public async Task Repository_FindsInOrder_GetsNothingWhenNoneMatch_ReplacesAndDeletes()
        {
            var repository = newRepository();
            await repository.AddRange(RadarFactory.GetRadar());

            // With false the rows come back sorted by Descrizione in descending order, as the
            // expected list shows: VENETO 256 KM comes before VENETO 128 KM because '2' sorts
            // after '1'.
            var nordEst = await repository.FindAsync(x => x.RadarZone == RadarFactory.RadarZoneEnum.ItaliaNordEst, null, x => x.Descrizione, false);
            Assert.Equal(new[] { "VENETO 256 KM", "VENETO 128 KM", "TRENTINO A.A.", "FRIULI 256 KM", "FRIULI 128 KM" }, nordEst.Select(x => x.Descrizione));
            // Get gives null when nothing matches, and straight after seeding no radar is a
            // favourite.
            Assert.Null(await repository.Get(x => x.IsFavorite));
            // Here the match goes in the second argument, with null as the first, and still finds
            // the one Trentino radar.
            Assert.Equal("TRENTINO A.A.", (await repository.Get(null, x => x.Regione == "Trentino")).Descrizione);

            // DeleteAllAndAddRange replaces the seeded radars, so only the six forecasts are left.
            await repository.DeleteAllAndAddRange(PrevisioniFactory.GetRadarPrevisioni());
            var all = await repository.All();
            Assert.Equal(6, all.Count);
            // Delete by LocalId returns 1 for the one row removed, and Get by that id then gives
            // null.
            Assert.Equal(1, await repository.Delete(all[0].LocalId));
            Assert.Null(await repository.Get(all[0].LocalId));
        }

        [Fact]
        public async Task Menu_SeedsTheDatabaseOnlyOnTheFirstLoad()
        {
            var repository = newRepository();
            var viewModel = new MenuViewModel(new NavigationService(), repository);

            // Loading twice must seed once: the table holds 14 rows, which a second seeding would
            // exceed, while the menu still has seven items and nord-est a badge of 5.
            await viewModel.LoadData();
            await viewModel.LoadData();

            Assert.Equal(14, (await repository.All()).Count);
            Assert.Equal(7, viewModel.ItemList.Count);
            Assert.Equal("5", viewModel.ItemList.Single(x => x.Type == MenuListItem.MenuItemTypeEnum.RadarSelectNordEst).TextToNotify);
        }

        [Fact]
        public void MenuBadge_IsShownOnlyForACountAboveZero()
        {
            var item = new MenuListItem("PREVISIONI", "previsioni.png", MenuListItem.MenuItemTypeEnum.Previsioni, true, true);

            // TextToNotify is a string; "0" must hide the badge and "6" show it.
            item.TextToNotify = "0";
            Assert.False(item.NotificationPresent);
            item.TextToNotify = "6";
            Assert.True(item.NotificationPresent);
        }

        [Fact]
        public async Task Favourite_OfARadarNotInTheList_RaisesTheNotFoundAlert()
        {
            var repository = newRepository();
            await repository.AddRange(RadarFactory.GetRadar());
            var viewModel = new FavoritesViewModel(repository);
            await viewModel.LoadData();
            string alert = null;
            viewModel.AlertMessageEvent += message => alert = message;

            // The view model was loaded before any favourite was set, so radar 1 is not in its
            // list: UpdateRadarRecord raises the alert instead of changing the record, and the
            // database still has no favourite.
            await viewModel.UpdateRadarRecord(1);

            Assert.Equal("Errore: Radar non trovato.", alert);
            Assert.Null(await repository.Get(x => x.IsFavorite));
        }

        [Fact]
        public void Log_NamesEachLoggerByItsCallersFileName_WhateverTheSlashes()
        {
            var home = Directory.CreateTempSubdirectory("log").FullName;
            Environment.SetEnvironmentVariable("HOME", home);
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            var logManager = new NLogManagerAndroid();

            // A Windows path with backslashes and a Unix path with slashes must both reduce to the
            // bare file name, which the log writes between bars after the level.
            logManager.GetLog("C:\\A\\Git\\Views\\FavoritesPage.xaml.cs").Info("uno");
            logManager.GetLog("/src/Views/MenuPage.xaml.cs").Info("due");

            var log = File.ReadAllText(Path.Combine(home, "Documents", "Logs", "Log.txt"));
            Assert.Contains("|INFO|FavoritesPage.xaml.cs|uno", log);
            Assert.Contains("|INFO|MenuPage.xaml.cs|due", log);
        }
    }
}
