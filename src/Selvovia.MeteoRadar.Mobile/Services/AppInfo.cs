/*
 * Carries the application's version as a single plain settable string property.
 */
namespace Selvovia.MeteoRadar.Mobile.Services
{
    public class AppInfo
    {
        public string AppVersion { get; set; }
    }
}
