// Part of the stand-ins for the phone's own services (see README, "Stand-ins"): the phone's state
// that the stand-ins read from environment variables at each call, and the JSON files in
// GALTENIA_HOME that keep Preferences and SecureStorage across starts.
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    static class PhoneState
    {
        public static string Home => Environment.GetEnvironmentVariable("GALTENIA_HOME")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".galtenia");

        /// <summary>The GPS fix from GALTENIA_LOCATION ("lat,lon"), or null when the GPS is off.</summary>
        public static double[] Location
        {
            get
            {
                string fix = Environment.GetEnvironmentVariable("GALTENIA_LOCATION");
                if (string.IsNullOrWhiteSpace(fix))
                {
                    return null;
                }
                string[] parts = fix.Split(',');
                return new[] { double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture) };
            }
        }

        public static bool MockLocation => Environment.GetEnvironmentVariable("GALTENIA_MOCK_LOCATION") == "1";

        public static string Network => Environment.GetEnvironmentVariable("GALTENIA_NETWORK") ?? "wifi";

        public static bool PermissionGranted => Environment.GetEnvironmentVariable("GALTENIA_PERMISSION") != "denied";

        /// <summary>"match", "nomatch", or null when the phone has no fingerprint sensor.</summary>
        public static string Fingerprint => Environment.GetEnvironmentVariable("GALTENIA_FINGERPRINT");
    }

    /// <summary>A JSON object in a file of GALTENIA_HOME, read and written at each call.</summary>
    class JsonStore
    {
        readonly string name;

        public JsonStore(string name)
        {
            this.name = name;
        }

        string FilePath => Path.Combine(PhoneState.Home, name);

        JObject Read() => File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();

        void Write(JObject values)
        {
            Directory.CreateDirectory(PhoneState.Home);
            File.WriteAllText(FilePath, values.ToString());
        }

        public bool ContainsKey(string key) => Read().ContainsKey(key);

        public T Get<T>(string key, T defaultValue)
        {
            JToken value = Read()[key];
            return value == null ? defaultValue : value.ToObject<T>();
        }

        public void Set<T>(string key, T value)
        {
            JObject values = Read();
            values[key] = JToken.FromObject(value);
            Write(values);
        }

        public bool Remove(string key)
        {
            JObject values = Read();
            bool removed = values.Remove(key);
            Write(values);
            return removed;
        }
    }
}
