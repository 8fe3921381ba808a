/*
 * Creates the static ViewModelLocator before setting MainPage to a MasterDetailContainer, so the
 * locator already exists while that page is built.
 */
using Selvovia.MeteoRadar.Mobile.ViewModels;
using Selvovia.MeteoRadar.Mobile.Views;
using Xamarin.Forms;

namespace Selvovia.MeteoRadar.Mobile
{
    public partial class App : Application
    {
        public static ViewModelLocator ViewModelLocator { get; private set; }

        public App()
        {
            InitializeComponent();

            ViewModelLocator = new ViewModelLocator();
            MainPage = new MasterDetailContainer();
        }
    }
}
