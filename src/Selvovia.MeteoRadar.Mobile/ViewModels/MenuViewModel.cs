/*
 * Builds the side menu and shows, for each radar zone and for forecasts, how many records the
 * local database holds. The constructor creates seven fixed menu entries and keys them by type in
 * a dictionary. LoadData later counts the stored records, writes each count into its entry and
 * fills ItemList from the dictionary. The first time it finds the SQLite store empty, it seeds it
 * from RadarFactory and PrevisioniFactory. Page requests from the menu pass straight to
 * NavigationService.
 */
namespace Selvovia.MeteoRadar.Mobile.ViewModels
{
    using Selvovia.MeteoRadar.Mobile.DataAccess;
    using Selvovia.MeteoRadar.Mobile.Models;
    using Selvovia.MeteoRadar.Mobile.Services;
    using Selvovia.MeteoRadar.Mobile.Views;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Ioc;

    using Plugin.Geolocator;
    using Plugin.Geolocator.Abstractions;

    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;

    using Xamarin.Forms;

    public class MenuViewModel : ViewModelBase
    {
        /// <summary>
        /// These labels also serve as page titles in RadarSelectViewModel.TitlePage, so changing
        /// one renames both the menu entry and the page.
        /// </summary>
        public const string ITEM_DESC_RADAR_ITALIA_NORDEST = "ITALIA NORD EST";
        public const string ITEM_DESC_RADAR_ITALIA_NORDOVEST = "ITALIA NORD OVEST";
        public const string ITEM_DESC_RADAR_ITALIA_CENTRO = "ITALIA CENTRO";
        public const string ITEM_DESC_RADAR_ITALIA = "ITALIA";
        public const string ITEM_DESC_PREVISIONI = "PREVISIONI";

        // Backing Fields
        private NavigationService _navigationService;
        private RadarRepository _radarRepository;
        private ObservableCollection<MenuListItem> _itemList = new ObservableCollection<MenuListItem>();
        /// <summary>
        /// Keeps the same MenuListItem instances across loads, so counts set in LoadData update
        /// objects already bound to the view.
        /// </summary>
        private Dictionary<MenuListItem.MenuItemTypeEnum, MenuListItem> _menuListItemDictionary = new Dictionary<MenuListItem.MenuItemTypeEnum, MenuListItem>();

        public MenuViewModel()
        {
        }

        /// <summary>
        /// The constructor SimpleIoc uses. With the parameterless one, the dictionary stays empty
        /// and the repository null, so LoadData throws at the repository call.
        /// </summary>
        [PreferredConstructor]
        public MenuViewModel(NavigationService navigationService, RadarRepository radarRepository)
        {
            this._navigationService = navigationService;
            this._radarRepository = radarRepository;

            this._menuListItemDictionary = new Dictionary<MenuListItem.MenuItemTypeEnum, MenuListItem>();
            // The badge flag passed here is only a starting state; LoadData overwrites it for the
            // radar and forecast entries through TextToNotify. Only NordEst, PREFERITI, PREVISIONI
            // and INFO start enabled.
            MenuListItem radarNordEstItem = new MenuListItem(ITEM_DESC_RADAR_ITALIA_NORDEST,
                "italiaNordEst.png",
                MenuListItem.MenuItemTypeEnum.RadarSelectNordEst,
                true,
                true);
            MenuListItem radarNordOvestItem = new MenuListItem(ITEM_DESC_RADAR_ITALIA_NORDOVEST,
                "italiaNordOvest.png",
                MenuListItem.MenuItemTypeEnum.RadarSelectNordOvest,
                true,
                false);
            MenuListItem radarCentroItem = new MenuListItem(ITEM_DESC_RADAR_ITALIA_CENTRO,
                "italiaCentro.png",
                MenuListItem.MenuItemTypeEnum.RadarSelectCentro,
                true,
                false);
            MenuListItem radarItaliaItem = new MenuListItem(ITEM_DESC_RADAR_ITALIA,
                "italiaIntera.png",
                MenuListItem.MenuItemTypeEnum.RadarSelectItalia,
                true,
                false);
            MenuListItem preferitiItem = new MenuListItem("PREFERITI",
                "favSelect.png",
                MenuListItem.MenuItemTypeEnum.Favorites,
                false,
                true);
            MenuListItem previsioniItem = new MenuListItem(ITEM_DESC_PREVISIONI, 
                "previsioni.png",
                MenuListItem.MenuItemTypeEnum.Previsioni,
                true,
                true);
            MenuListItem infoItem = new MenuListItem("INFO",
                "info.png",
                MenuListItem.MenuItemTypeEnum.Info,
                false,
                true);
            // Each type is added once, since Add throws on a duplicate key; PREFERITI is added
            // ahead of the radar entries.
            this._menuListItemDictionary.Add(preferitiItem.Type, preferitiItem);
            this._menuListItemDictionary.Add(radarNordEstItem.Type, radarNordEstItem);
            this._menuListItemDictionary.Add(radarNordOvestItem.Type, radarNordOvestItem);
            this._menuListItemDictionary.Add(radarCentroItem.Type, radarCentroItem);
            this._menuListItemDictionary.Add(radarItaliaItem.Type, radarItaliaItem);
            this._menuListItemDictionary.Add(previsioniItem.Type, previsioniItem);
            this._menuListItemDictionary.Add(infoItem.Type, infoItem);
        }

        /// <summary>
        /// Forwards the chosen page type to NavigationService.
        /// </summary>
        internal void NotifyShowPageRequested(MenuPage.AppPageEnum pageType)
        {
            _navigationService.RichiediVisualizzazionePaginaNelDetail(pageType);
        }

        public ObservableCollection<MenuListItem> ItemList {
            get { return this._itemList; }
            set { Set<ObservableCollection<MenuListItem>>(ref this._itemList, value); }
        }

        /// <summary>
        /// The menu collection is cleared first so that repeated calls do not add the same entries
        /// twice.
        /// </summary>
        public async Task LoadData()
        {
            // Pulizia initale dei menu
            this._itemList.Clear();

            // Caricamento dei dati dal DB SQLite
            var result = await this._radarRepository.All();
            // Se non ho nessun dato costruisco tutto il database
            if (result.Count() == 0)
            {
                // An empty store is seeded with every radar and forecast definition, then read
                // back so that result holds the stored records.
                List<FactoryItems> radarAndPrevisioni = RadarFactory.GetRadar().Concat(PrevisioniFactory.GetRadarPrevisioni()).ToList();
                await this._radarRepository.AddRange(radarAndPrevisioni);

                result = await this._radarRepository.All();
            }

            foreach (MenuListItem menuItem in this._menuListItemDictionary.Values)
            {
                // Each count becomes TextToNotify: a zone with 4 radar records gets "4" and shows
                // its badge, and a zone with none gets "0", which hides it. Favorites and Info
                // fall to default, keeping a null text and their constructor badge state.
                switch (menuItem.Type)
                {
                    case MenuListItem.MenuItemTypeEnum.RadarSelectNordEst:
                        menuItem.TextToNotify = result.Where(x => x.ItemType == FactoryItems.ItemTypeEnum.Radar && x.RadarZone == RadarFactory.RadarZoneEnum.ItaliaNordEst).Count().ToString();
                        break;
                    case MenuListItem.MenuItemTypeEnum.RadarSelectNordOvest:
                        menuItem.TextToNotify = result.Where(x => x.ItemType == FactoryItems.ItemTypeEnum.Radar && x.RadarZone == RadarFactory.RadarZoneEnum.ItaliaNordOvest).Count().ToString();
                        break;
                    case MenuListItem.MenuItemTypeEnum.RadarSelectCentro:
                        menuItem.TextToNotify = result.Where(x => x.ItemType == FactoryItems.ItemTypeEnum.Radar && x.RadarZone == RadarFactory.RadarZoneEnum.ItaliaCentro).Count().ToString();
                        break;
                    case MenuListItem.MenuItemTypeEnum.RadarSelectItalia:
                        menuItem.TextToNotify = result.Where(x => x.ItemType == FactoryItems.ItemTypeEnum.Radar && x.RadarZone == RadarFactory.RadarZoneEnum.Italia).Count().ToString();
                        break;
                    case MenuListItem.MenuItemTypeEnum.Previsioni:
                        menuItem.TextToNotify = result.Where(x => x.ItemType == FactoryItems.ItemTypeEnum.Previsioni).Count().ToString();
                        break;
                    default:
                        break;
                }

                // Every dictionary entry is added whatever its count, disabled ones included.
                this._itemList.Add(menuItem);
            }
        }
    }
}
