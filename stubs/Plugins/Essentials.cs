// Stand-in for Xamarin.Essentials (Preferences, SecureStorage, Connectivity, Geolocation): the
// package's members throw off a phone, and its PermissionStatus clashes with Plugin.Permissions'.
// Preferences and SecureStorage live in JSON files of GALTENIA_HOME; the network and the GPS fix
// come from GALTENIA_NETWORK, GALTENIA_LOCATION and GALTENIA_MOCK_LOCATION.
using System.Threading.Tasks;
using Stubs;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly JsonStore store = new JsonStore("preferences.json");

        public static bool ContainsKey(string key) => store.ContainsKey(key);
        public static string Get(string key, string defaultValue) => store.Get(key, defaultValue);
        public static bool Get(string key, bool defaultValue) => store.Get(key, defaultValue);
        public static int Get(string key, int defaultValue) => store.Get(key, defaultValue);
        public static void Set(string key, string value) => store.Set(key, value);
        public static void Set(string key, bool value) => store.Set(key, value);
        public static void Set(string key, int value) => store.Set(key, value);
        public static void Remove(string key) => store.Remove(key);
    }

    public static class SecureStorage
    {
        static readonly JsonStore store = new JsonStore("securestorage.json");

        public static Task SetAsync(string key, string value)
        {
            store.Set(key, value);
            return Task.CompletedTask;
        }

        /// <summary>Gives null for a key that was never set.</summary>
        public static Task<string> GetAsync(string key) => Task.FromResult(store.Get<string>(key, null));

        public static bool Remove(string key) => store.Remove(key);
    }

    public enum NetworkAccess
    {
        None,
        Internet
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => PhoneState.Network == "none" ? NetworkAccess.None : NetworkAccess.Internet;
    }

    public enum GeolocationAccuracy
    {
        Lowest
    }

    /// <summary>The phone has one fix, so the accuracy asked for changes nothing.</summary>
    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy)
        {
        }
    }

    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public bool IsFromMockProvider { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>The phone's fix, or null while the GPS is off.</summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            double[] fix = PhoneState.Location;
            if (fix == null)
            {
                return Task.FromResult<Location>(null);
            }
            return Task.FromResult(new Location { Latitude = fix[0], Longitude = fix[1], IsFromMockProvider = PhoneState.MockLocation });
        }
    }
}
