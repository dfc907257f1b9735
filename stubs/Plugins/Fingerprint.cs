// Stand-in for Plugin.Fingerprint (not served here): the phone has a sensor while
// GALTENIA_FINGERPRINT is set, and a finger is accepted when it is "match".
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;
using Stubs;

namespace Plugin.Fingerprint.Abstractions
{
    public enum FingerprintAvailability
    {
        Available,
        NoSensor
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason)
        {
        }

        public bool AllowAlternativeAuthentication { get; set; }
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated { get; set; }
    }
}

namespace Plugin.Fingerprint
{
    public class CrossFingerprint
    {
        public static CrossFingerprint Current { get; } = new CrossFingerprint();

        public Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication)
        {
            return Task.FromResult(PhoneState.Fingerprint == null ? FingerprintAvailability.NoSensor : FingerprintAvailability.Available);
        }

        public async Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration configuration)
        {
            // The user touches the sensor after the page is up, not while it is being built.
            await Task.Yield();
            return new FingerprintAuthenticationResult { Authenticated = PhoneState.Fingerprint == "match" };
        }
    }
}
