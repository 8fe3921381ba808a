/*
 * Launcher activity that runs ApplicationStartup, then starts MainActivity and finishes itself, so
 * it does not stay behind MainActivity when the user goes back.
 */
using Android.App;
using Android.OS;

namespace Selvovia.MeteoRadar.Mobile.Droid
{
    [Activity(Label = "Selvovia.MeteoRadar", Icon = "@drawable/appico", Theme = "@style/MainTheme", MainLauncher = true)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            ApplicationStartup.StartUp(this);
            StartActivity(typeof(MainActivity));
            Finish();
        }
    }
}
