/*
 * Hosts the Xamarin.Forms app in an AppCompat activity and handles the shared code's request to
 * share a radar GIF. A GifInfo sent on the ShareGif message is written to the Downloads folder and
 * offered through the system share chooser. When the chooser returns, the activity reports back on
 * ShareActivityIsPresented with "false". Runtime permission results are forwarded to the
 * Permissions plugin.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using System;
using System.IO;
using Android.Content;
using Xamarin.Forms;
using Java.IO;
using Android.Net;
using Selvovia.MeteoRadar.Mobile.Models;
using Plugin.Permissions;

namespace Selvovia.MeteoRadar.Mobile.Droid
{
    [Activity(Label = "Selvovia.MeteoRadar", Icon = "@drawable/appico", Theme = "@style/MainTheme", MainLauncher = false, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        public const int WriteExternalStorage_RequestCode_ShareGif = 105;

        protected override void OnCreate(Bundle bundle)
        {
            

            StrictMode.VmPolicy.Builder builder = new StrictMode.VmPolicy.Builder();
            StrictMode.SetVmPolicy(builder.Build());

            // These tab and toolbar layouts are set before base.OnCreate so the Forms activity has
            // them when it builds its views.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);
            global::Xamarin.Forms.Forms.Init(this, bundle);

            // The subscription is made before LoadApplication so the listener exists once the app
            // is running, and OnDestroy removes it.
            MessagingCenter.Subscribe<GifInfo>(this, "ShareGif", ShareGifImage);

            LoadApplication(new App());
        }

        protected override void OnDestroy()
        {
            MessagingCenter.Unsubscribe<GifInfo>(this, "ShareGif");
            base.OnDestroy();
        }
        private async void ShareGifImage(GifInfo gifInfo)
        {
            byte[] bytes = gifInfo.GifBytes;

            var imageType = "image/gif";
            string progressiveCounter = gifInfo.ProgressiveCounter;
            var intent = new Intent(Intent.ActionSend);
            intent.SetType(imageType);

            // The path joins the Downloads folder with the counter, so counter 3 gives
            // Download/gif_radar_3.gif. FileMode.Create overwrites any earlier file with the same
            // name.
            var path = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads +
                                                                                Java.IO.File.Separator + "gif_radar_" + progressiveCounter + ".gif");
            using (var os = new FileStream(path.AbsolutePath, FileMode.Create))
            {
                await os.WriteAsync(bytes, 0, bytes.Length);
            }
            intent.PutExtra(Intent.ExtraStream, Android.Net.Uri.FromFile(path));

            var chooserIntent = Intent.CreateChooser(intent, "Share via");
            // OnActivityResult matches request code 100 to tell that the chooser has closed.
            StartActivityForResult(chooserIntent, 100);
            
        }

        protected override void OnActivityResult(
            int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == 100)
            {
                MessagingCenter.Send<string>("false", "ShareActivityIsPresented");
            }
        }


        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Results go to the Permissions plugin so it can resolve the permission requests it
            // made.
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
