using System;
using Selvovia.MeteoRadar.Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selvovia.MeteoRadar.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoPage : ContentPage
    {
        /// <summary>
        /// Static, so it is resolved once per app run, before the first page instance is built;
        /// AppInfo must already be registered in SimpleIoc.Default by then.
        /// </summary>
        static AppInfo _appInfo = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<AppInfo>();
        public InfoPage()
        {
            InitializeComponent();
            Title = "Info";
            Icon = "slideout.png";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            bindData();
        }
        void bindData()
        {
            imgAppIco.Source = "appico";
            lblAppName.Text = "SELVOVIA Meteo Radar";
            lblCopyright.Text = "© "+DateTime.Now.Year+" SELVOVIA S.r.l.";
            lblVersion.Text = "Version " + _appInfo.AppVersion;
        }
        void Button_Clicked(object sender, System.EventArgs e)
        {
            Device.OpenUri(new Uri("http://www.selvovia.example/"));
        }

        void Button_Clicked_1(object sender, System.EventArgs e)
        {
            string playStoreURI = "https://play.google.com/store/apps/details?id=Selvovia.Radar";
            // iOS gets its own store link; Android and WinPhone share the same one.
            Device.OpenUri(new Uri(Device.OnPlatform(
            iOS: "itms-apps://itunes.apple.com/us/app/selvovia-meteo-radar-lite/id1292672597?l=it&ls=1&mt=8",
            Android: playStoreURI,
            WinPhone: playStoreURI))
            );
        }
    }
}
