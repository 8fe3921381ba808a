/*
 * Device platforms with fixed numbers; Unknown is 8, not 0, so a default value reads as Android.
 */
namespace Selvovia.MeteoRadar.Mobile.Services
{
    public enum Platform
    {
        Android = 0,
        iOS = 1,
        WindowsPhone = 2,
        Windows = 3,
        WindowsTablet = 4,
        SurfaceHub = 5,
        Xbox = 6,
        IoT = 7,
        Unknown = 8,
        tvOS = 9,
        watchOS = 10,
        macOS = 11,
    }
}
