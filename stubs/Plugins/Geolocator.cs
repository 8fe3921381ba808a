// Stand-in for Xam.Plugin.Geolocator: the device's position is its setting DEVICE_LOCATION ("latitude,longitude");
// with none set, geolocation is not available.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? cancelToken = null, bool includeHeading = false);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new GeolocatorImplementation();

        private sealed class GeolocatorImplementation : IGeolocator
        {
            private static string location => Environment.GetEnvironmentVariable("DEVICE_LOCATION");

            public double DesiredAccuracy { get; set; }
            public bool IsGeolocationAvailable => location != null;
            public bool IsGeolocationEnabled => location != null;

            /// <summary>
            /// DesiredAccuracy, the timeout and the heading flag are all ignored here, and the
            /// position is returned at once. The real plug-in waits on the device's location
            /// provider for up to the timeout.
            /// </summary>
            public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? cancelToken = null, bool includeHeading = false)
            {
                cancelToken?.ThrowIfCancellationRequested();
                if (location == null)
                {
                    throw new InvalidOperationException("No location provider is available on this device.");
                }
                var parts = location.Split(',');
                return Task.FromResult(new Position
                {
                    Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                    Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture),
                });
            }
        }
    }
}
