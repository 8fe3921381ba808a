/*
 * Hosts the app's side menu and swaps the detail area between navigation pages, one per menu
 * entry, kept in a dictionary cache. The navigation service's event, the constructor and
 * OnAppearing all go through requestShowDetailPageAndHideMenu. That method picks or builds the
 * page, shows it as the detail and closes the menu. For radar and forecast entries it also awaits
 * a data load on the shown RadarSelectPage. A "ShowMenu" message opens the menu after a delay.
 */
using static Selvovia.MeteoRadar.Mobile.Models.FactoryItems;
using static Selvovia.MeteoRadar.Mobile.Models.RadarFactory;
using Selvovia.MeteoRadar.Mobile.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Selvovia.MeteoRadar.Mobile.Views
{
    public class MasterDetailContainer : MasterDetailPage
    {
        private MenuPage _menuPage;
        private SessionService _sessionService;
        private NavigationService _navigationService;

        /// <summary>
        /// One navigation page per menu entry, reused on later selections. An entry is rebuilt when
        /// its stack currently shows a RadarPage.
        /// </summary>
        private Dictionary<MenuPage.AppPageEnum, NavigationPage> _rootPageCacheDictionary = new Dictionary<MenuPage.AppPageEnum, NavigationPage>();
        private static Color PAGE_BACKGROUND_COLOR = Color.White;
        private static Color PAGE_BAR_BACKGROUND_COLOR = Color.FromHex("#CBBB9D");

        public MasterDetailContainer()
        {
            _sessionService = App.ViewModelLocator.Session;
            _navigationService = App.ViewModelLocator.NavigationService;
            _navigationService.RichiediVisualizzazionePaginaNelDetailEvent += requestShowDetailPageAndHideMenu;
            _menuPage = new MenuPage();
            Master = _menuPage;
            // Listens for string messages under "ShowMenu". ShowMenu acts only on the exact text
            // "True".
            MessagingCenter.Subscribe<string>(this, "ShowMenu", ShowMenu, null);
            requestShowDetailPageAndHideMenu(MenuPage.AppPageEnum.FavoritesPage);
        }

        private async void ShowMenu(string booleanCondition)
        {
            if (booleanCondition == "True")
            {
                // Waits one second before opening the menu; any other text leaves the menu as it
                // is.
                await Task.Delay(1000);
                IsPresented = true;
            }
        }

        protected override async void OnAppearing()
        {
            // Each time the container appears, the detail returns to the favorites page and the
            // menu closes.
            requestShowDetailPageAndHideMenu(MenuPage.AppPageEnum.FavoritesPage);
        }

        private async void requestShowDetailPageAndHideMenu(MenuPage.AppPageEnum appPageEnum)
        {
            NavigationPage navigationPage = showDetailPageAndHideMenu(appPageEnum);

            if (appPageEnum == MenuPage.AppPageEnum.RadarSelectNordEst || appPageEnum == MenuPage.AppPageEnum.RadarSelectNordOvest
                || appPageEnum == MenuPage.AppPageEnum.RadarSelectCentro || appPageEnum == MenuPage.AppPageEnum.RadarSelectItalia
                || appPageEnum == MenuPage.AppPageEnum.PrevisioniPage)
            {
                // For each of these five entries, pageFactory builds a RadarSelectPage as the
                // navigation root. The entry value is passed on so the page loads the matching
                // data.
                RadarSelectPage radarSelectPage = (RadarSelectPage)navigationPage.CurrentPage;

                await radarSelectPage.UpdateAndLoadData(appPageEnum);
            }
        }

        private NavigationPage showDetailPageAndHideMenu(MenuPage.AppPageEnum menuItem)
        {
            NavigationPage navigationPage = null;

            if (_rootPageCacheDictionary.ContainsKey(menuItem))
            {
                // Example: the user picks NordEst and a RadarPage is pushed on top. Picking
                // NordEst again replaces the cached stack with a fresh one rooted at a
                // RadarSelectPage, instead of showing the RadarPage.
                if (_rootPageCacheDictionary[menuItem].CurrentPage is RadarPage)
                {
                    _rootPageCacheDictionary[menuItem] = pageFactory(menuItem);
                }

                navigationPage = _rootPageCacheDictionary[menuItem];
            }
            else
            {
                navigationPage = pageFactory(menuItem);
                _rootPageCacheDictionary[menuItem] = navigationPage;
            }

            // Assigning Detail only when the page differs leaves an already shown page in place.
            if (navigationPage != Detail)
            {
                this.Detail = navigationPage;
            }

            // The menu closes even when the selected page is already the detail.
            this.IsPresented = false; //hide menu

            return navigationPage;
        }

        private NavigationPage pageFactory(MenuPage.AppPageEnum appPageEnum)
        {
            Page page = null;

            switch (appPageEnum)
            {
                case MenuPage.AppPageEnum.RadarSelectNordEst:
                case MenuPage.AppPageEnum.RadarPage:
                // RadarPage and any unlisted entry get the NordEst radar selection. They are still
                // cached under their own keys, separate from RadarSelectNordEst.
                default:

                    page = new RadarSelectPage(ItemTypeEnum.Radar, RadarZoneEnum.ItaliaNordEst);
                    break;

                case MenuPage.AppPageEnum.RadarSelectNordOvest:

                    page = new RadarSelectPage(ItemTypeEnum.Radar, RadarZoneEnum.ItaliaNordOvest);
                    break;

                case MenuPage.AppPageEnum.RadarSelectCentro:

                    page = new RadarSelectPage(ItemTypeEnum.Radar, RadarZoneEnum.ItaliaCentro);
                    break;

                case MenuPage.AppPageEnum.RadarSelectItalia:

                    page = new RadarSelectPage(ItemTypeEnum.Radar, RadarZoneEnum.Italia);
                    break;
                case MenuPage.AppPageEnum.PrevisioniPage:

                    page = new RadarSelectPage(ItemTypeEnum.Previsioni, RadarZoneEnum.None);
                    break;

                case MenuPage.AppPageEnum.FavoritesPage:

                    page = new FavoritesPage();
                    break;

                case MenuPage.AppPageEnum.InfoPage:

                    page = new InfoPage();
                    break;
            }

            // Every page is wrapped the same way, with the shared bar color and a white
            // background.
            NavigationPage navigationPage = new NavigationPage(page) { BarBackgroundColor = PAGE_BAR_BACKGROUND_COLOR };
            navigationPage.BackgroundColor = PAGE_BACKGROUND_COLOR;

            return navigationPage;
        }
    }
}
