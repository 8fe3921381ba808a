using Selvovia.MeteoRadar.Mobile.Models;
using Selvovia.MeteoRadar.Mobile.Services;
using Selvovia.MeteoRadar.Mobile.ViewModels;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GalaSoft.MvvmLight.Ioc;

namespace Selvovia.MeteoRadar.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FavoritesPage : ContentPage
	{
		/// <summary>
		/// Static fields are resolved once, when the type is first used, so ILogManager and
		/// IDeviceInfo must already be registered by then.
		/// </summary>
		private static ILogger logger =
			DependencyService.Get<ILogManager>()
				.GetLog();

		private static IDeviceInfo _deviceInfo =
			  SimpleIoc.Default.GetInstance<IDeviceInfo>();

		private FavoritesViewModel _viewModel;
		/// <summary>
		/// Logging of item taps is skipped when the platform is Android and OSVersion starts with
		/// "7".
		/// </summary>
		private Boolean _isAndroidSeven = false;

		public FavoritesPage()
		{
			_viewModel = App.ViewModelLocator.GetViewModel<FavoritesViewModel>();
			InitializeComponent();

			BindingContext = _viewModel;

			// Titolo della pagina
			this.Title = "Preferiti";

			// Gestione dei tocchi dei picker.
			// !!! IMPORTANTE !!! se il selecteditem non è = null, non fa il drill-down della pagina
			this.ListViewRadar.ItemTapped += ListViewRadar_ItemTapped;

			// Gestione dell'alert message
			_viewModel.AlertMessageEvent += _viewModel_AlertMessageEvent;

			// Ottengo la piattaforma e la versione del telefono
			if (_deviceInfo.Platform == Platform.Android && _deviceInfo.OSVersion.StartsWith("7"))
			{
				_isAndroidSeven = true;
			}
		}



		async void _viewModel_AlertMessageEvent(string message)
		{
			// Shown with an empty title; the view model sends only the message text.
			await DisplayAlert("", message, "OK");
		}

		// Gestione dei tocchi sul listview
		async void ListViewRadar_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (e.Item != null)
			{
				FactoryItems selectedItem = (FactoryItems)e.Item;
				//Deseleziono altrimenti visualizzo la demo alla fine della visita di un dettaglio, quando tornno indietro.
				((ListView)sender).SelectedItem = null;

				if (!_isAndroidSeven)
				{
					logger.Info($"Tentativo di entrare nella pagina del Radar {selectedItem.Descrizione} (dalla pagina dei Preferiti).");
				}
				await Navigation.PushAsync(new RadarPage(selectedItem));
			}
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			// Reloads on every appearance, so favourites changed on other pages show up here.
			await _viewModel.LoadData();
		}

		async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			var image = (Image)sender;
			int id = -1;

			Int32.TryParse(image.ClassId, out id);

			// ClassId on the tapped image is expected to hold the item's LocalId.
			if (id >= 0)
			{
				// Update nel DB, del flag sul preferito, sulla vecchia riga
				await _viewModel.UpdateRadarRecord(id);
			}
		}



	}
}
