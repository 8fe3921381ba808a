/*
 * The menu page of a Xamarin.Forms app. It binds to a MenuViewModel taken from the app's locator
 * and turns taps on the list into page requests sent through NotifyShowPageRequested. It calls the
 * view model's LoadData each time the page appears or when RefreshMenu is awaited. The constructor
 * checks once whether the device runs Android with a version starting with "7", and on such
 * devices the tap handler skips the info log it otherwise writes before each request.
 */
using Selvovia.MeteoRadar.Mobile.Services;
using Selvovia.MeteoRadar.Mobile.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selvovia.MeteoRadar.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        private MenuViewModel _viewModel;
        /// <summary>
        /// Set only in the constructor and read by the tap handler to decide whether to log.
        /// </summary>
        private bool _isAndroidSeven = false;
        /// <summary>
        /// Static, so it is resolved once on first use of the class and shared by every MenuPage
        /// instance.
        /// </summary>
        private static ILogger logger = DependencyService.Get<ILogManager>().GetLog();
        /// <summary>
        /// Static like the logger, so an IDeviceInfo registration must already exist in
        /// SimpleIoc.Default when MenuPage is first touched.
        /// </summary>
        private static IDeviceInfo _deviceInfo = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IDeviceInfo>();

        public MenuPage()
        {
            _viewModel = App.ViewModelLocator.GetViewModel<MenuViewModel>();
            InitializeComponent();

            // Binding
            BindingContext = _viewModel;
            Title = " ";
            Icon = "slideout.png";
            // The handler is attached in code rather than XAML, so it runs for every selection
            // change on the list, including clearing the selection.
            ListaPrincipale.ItemSelected += ListaPrincipale_ItemSelected;


            // A prefix test on the version string, so "7.1.2" gives true and "8.0" gives false.
            if (_deviceInfo.Platform == Platform.Android &&
                _deviceInfo.OSVersion.StartsWith("7"))
            {
                _isAndroidSeven = true;
            }
        }

        /// <summary>
        /// Gestisce il singolo click dell'utente nella lista.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void ListaPrincipale_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises ItemSelected again with a null item, and this
            // check makes that second call do nothing.
            if (e.SelectedItem != null)
            {
                // Every list item is assumed to be a MenuListItem, and any other type makes this
                // cast throw.
                var clickedItem = (MenuListItem)e.SelectedItem;
                ((ListView)sender).SelectedItem = null; // De-select the row.
                // A disabled item is still deselected, but it triggers no log and no navigation.
                if (!clickedItem.IsItemEnabled)
                {
                    return;
                }

                // Each menu type maps to one AppPageEnum value, and a type with no branch here is
                // ignored after deselection.
                if (clickedItem.Type == MenuListItem.MenuItemTypeEnum.RadarSelectNordEst)
                {
                    if (!_isAndroidSeven)
                    {
                        logger.Info("Tentativo di entrare nella pagina dei Radar del nord-est.");
                    }
                    _viewModel.NotifyShowPageRequested(AppPageEnum.RadarSelectNordEst);
                }
                else if (clickedItem.Type == MenuListItem.MenuItemTypeEnum.RadarSelectNordOvest)
                {
                    if (!_isAndroidSeven)
                    {
                        logger.Info("Tentativo di entrare nella pagina dei Radar del nord-ovest.");
                    }
                    _viewModel.NotifyShowPageRequested(AppPageEnum.RadarSelectNordOvest);
                }
                else if (clickedItem.Type == MenuListItem.MenuItemTypeEnum.RadarSelectCentro)
                {
                    if (!_isAndroidSeven)
                    {
                        logger.Info("Tentativo di entrare nella pagina dei Radar del centro Italia.");
                    }
                    _viewModel.NotifyShowPageRequested(AppPageEnum.RadarSelectCentro);
                }
                else if (clickedItem.Type == MenuListItem.MenuItemTypeEnum.RadarSelectItalia)
                {
                    if (!_isAndroidSeven)
                    {
                        logger.Info("Tentativo di entrare nella pagina dei Radar dell'Italia intera.");
                    }
                    _viewModel.NotifyShowPageRequested(AppPageEnum.RadarSelectItalia);
                }
                else if (clickedItem.Type == MenuListItem.MenuItemTypeEnum.Favorites)
                {
                    if (!_isAndroidSeven)
                    {
                        logger.Info("Tentativo di entrare nella pagina dei preferiti.");
                    }
                    _viewModel.NotifyShowPageRequested(AppPageEnum.FavoritesPage);
                }
                else if (clickedItem.Type == MenuListItem.MenuItemTypeEnum.Previsioni)
                {
                    if (!_isAndroidSeven)
                    {
                        logger.Info("Tentativo di entrare nella pagina delle Previsioni.");
                    }
                    _viewModel.NotifyShowPageRequested(AppPageEnum.PrevisioniPage);
                }
                else if (clickedItem.Type == MenuListItem.MenuItemTypeEnum.Info)
                {
                    if (!_isAndroidSeven)
                    {
                        logger.Info("Tentativo di entrare nella pagina delle Info.");
                    }
                    _viewModel.NotifyShowPageRequested(AppPageEnum.InfoPage);
                }
            }
        }

        protected override async void OnAppearing()
        {
            // Runs on every appearance, not only the first, so the menu data is reloaded each time
            // the page is shown.
            await this._viewModel.LoadData();
        }

        /// <summary>
        /// Aggiorna il notification count.
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task RefreshMenu()
        {
            // Does the same reload as OnAppearing, but returns the Task so a caller can await it.
            await this._viewModel.LoadData();
        }

        /// <summary>
        /// Numbering starts at 0 explicitly, so the later members follow in order and InfoPage
        /// equals 7. RadarPage is not reachable from the menu handler above.
        /// </summary>
        public enum AppPageEnum
        {
            RadarSelectNordEst = 0,
            RadarSelectNordOvest,
            RadarSelectCentro,
            RadarSelectItalia,
            FavoritesPage,
            RadarPage,
            PrevisioniPage,
            InfoPage,
        }

    }
}
