/*
 * Implements IDeviceInfo by reading the model, manufacturer and OS release string from Android's
 * Build class on each access, and always reports Android as the platform.
 */
using Android.OS;
using Selvovia.MeteoRadar.Mobile.Services;
namespace Selvovia.MeteoRadar.Mobile.Droid
{
    public class DeviceInfoAndroid : IDeviceInfo
    {
        public string Model
        {
            get { return Build.Model; }
        }


        public string OSVersion
        {
            get { return Build.VERSION.Release; }
        }


        public string ManufacturerDevice
        {
            get
            {
                return Build.Manufacturer;
            }
        }


        public Mobile.Services.Platform Platform
        {
            get { return Mobile.Services.Platform.Android; }
        }


    }
}
