// Stand-in for Xamarin.Forms.Platform.Android: the activity that shows a Xamarin.Forms Application.
using Android.App;
using Android.OS;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Activity activity, Bundle bundle) => Device.RuntimePlatform = "Android";
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        public int TabLayoutResource { get; set; }
        public int ToolbarResource { get; set; }

        /// <summary>Shows the application's MainPage.</summary>
        protected void LoadApplication(Application application) => application.MainPage.SendAppearing();
    }
}
