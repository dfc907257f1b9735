// Stand-in for Plugin.Geolocator (Xam.Plugin.Geolocator, not served here): the GPS is on while
// GALTENIA_LOCATION holds a fix, and the position is that fix.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;
using Stubs;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }
}

namespace Plugin.Geolocator
{
    public class CrossGeolocator
    {
        public static bool IsSupported => true;

        public static CrossGeolocator Current { get; } = new CrossGeolocator();

        public bool IsGeolocationEnabled => PhoneState.Location != null;

        public bool IsGeolocationAvailable => PhoneState.Location != null;

        /// <summary>
        /// Timeout, token and heading are ignored, and with the GPS off this throws at the call
        /// instead of returning a task.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout, CancellationToken? token, bool includeHeading)
        {
            double[] fix = PhoneState.Location;
            if (fix == null)
            {
                throw new InvalidOperationException("The GPS is off.");
            }
            return Task.FromResult(new Position(fix[0], fix[1]));
        }
    }
}
