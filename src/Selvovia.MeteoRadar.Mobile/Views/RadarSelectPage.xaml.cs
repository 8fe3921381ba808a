/*
 * Shows a list of radar or forecast entries from a shared view model and opens a detail page for a
 * tapped, enabled entry. The constructor and UpdateAndLoadData set the view model's item type and
 * radar zone, and LoadData then asks the view model to fetch entries. OnAppearing reloads the list
 * each time the page is shown. Alerts raised by the view model are shown as dialogs, and icon taps
 * pass an id from the image's ClassId to the view model.
 */
using System;
using System.Threading.Tasks;
using Selvovia.MeteoRadar.Mobile.Models;
using Selvovia.MeteoRadar.Mobile.Services;
using Selvovia.MeteoRadar.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selvovia.MeteoRadar.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RadarSelectPage : ContentPage
    {
        private static readonly ILogger logger = DependencyService.Get<ILogManager>().GetLog();
        private static readonly IDeviceInfo _deviceInfo = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IDeviceInfo>();

        private RadarSelectViewModel _viewModel;
		/// <summary>
		/// Set once in the constructor; when true, the tap handler skips logging.
		/// </summary>
		private bool _isAndroidSeven;

        public RadarSelectPage(FactoryItems.ItemTypeEnum itemType, RadarFactory.RadarZoneEnum radarZone = RadarFactory.RadarZoneEnum.None)
        {            
            // ItemType and RadarZone are set before InitializeComponent and binding, so the view
            // model already holds them when LoadData runs from OnAppearing.
            _viewModel = App.ViewModelLocator.GetViewModel<RadarSelectViewModel>();
            _viewModel.ItemType = itemType;
            _viewModel.RadarZone = radarZone;

			InitializeComponent();

            BindingContext = _viewModel;
            _viewModel.AlertMessageEvent += _viewModel_AlertMessageEvent;

            ListViewRadar.ItemTapped += ListViewRadar_ItemTapped;

		    // Matches any Android version string that begins with 7, such as "7.0" or "7.1.2".
		    if (_deviceInfo.Platform == Services.Platform.Android
                && _deviceInfo.OSVersion.StartsWith("7"))
		    {
                _isAndroidSeven = true;
		    }
        }

        private async void ListViewRadar_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item != null)
            {
                var item = (FactoryItems)e.Item;
                ((ListView)sender).SelectedItem = null;
				// Disabled entries stay in the list but open nothing.
				if (!item.IsItemEnabled)
                    return;
                if (!_isAndroidSeven) logger.Info("Tentativo di entrare nella pagina: " + item.Descrizione + ".");
                RadarPage page = new RadarPage(item);
                await Navigation.PushAsync(page);
            }
        }

        private async void _viewModel_AlertMessageEvent(string message)
        {
            await DisplayAlert("", message, "OK");
        }

        protected override async void OnAppearing()
        {
			base.OnAppearing();
            // Runs on each appearance, including a return from a RadarPage, so the list is
            // reloaded every time.
            await LoadData();
        }

        public async Task UpdateAndLoadData(MenuPage.AppPageEnum appPageEnum)
        {
            // Menu values not listed here leave the current item type and zone unchanged, and the
            // data is still reloaded.
            switch (appPageEnum)
            {
                case MenuPage.AppPageEnum.RadarSelectNordEst:
                    _viewModel.ItemType = FactoryItems.ItemTypeEnum.Radar;
                    _viewModel.RadarZone = RadarFactory.RadarZoneEnum.ItaliaNordEst;
                    break;
                case MenuPage.AppPageEnum.RadarSelectNordOvest:
                    _viewModel.ItemType = FactoryItems.ItemTypeEnum.Radar;
                    _viewModel.RadarZone = RadarFactory.RadarZoneEnum.ItaliaNordOvest;
                    break;
                case MenuPage.AppPageEnum.RadarSelectCentro:
                    _viewModel.ItemType = FactoryItems.ItemTypeEnum.Radar;
                    _viewModel.RadarZone = RadarFactory.RadarZoneEnum.ItaliaCentro;
                    break;
                case MenuPage.AppPageEnum.RadarSelectItalia:
                    _viewModel.ItemType = FactoryItems.ItemTypeEnum.Radar;
                    _viewModel.RadarZone = RadarFactory.RadarZoneEnum.Italia;
                    break;
                case MenuPage.AppPageEnum.PrevisioniPage:
                    _viewModel.ItemType = FactoryItems.ItemTypeEnum.Previsioni;
                    _viewModel.RadarZone = RadarFactory.RadarZoneEnum.None;
                    break;
            }
            await LoadData();
        }

        public async Task LoadData()
        {
            await _viewModel.LoadData();
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var icoImage = (Image)sender;
            int id;
            // The id comes from the tapped image's ClassId; a negative id sends no update.
            Int32.TryParse(icoImage.ClassId, out id);
            if (id >= 0) 
                await _viewModel.UpdateRadarRecord(id);
        }
    }
}
