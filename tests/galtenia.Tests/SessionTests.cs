/*
 * Checks how the app's session settings change what happens at start. These settings are always
 * signed in, remembered credentials and fingerprint sign-in. Most tests sign in once to store
 * credentials and then call Start again, which disposes the running app and opens a new one. The
 * same saved preferences and SecureStorage then decide which page the new app shows first, or
 * which alert it raises.
 */
using System;
using System.Threading.Tasks;
using galtenia;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace galtenia.Tests
{
    public class SessionTests : PhoneTest
    {
        [Fact]
        public void SettingsSwitchesSetFingerprintAndAlwaysSignedIn()
        {
            var phone = SignedIn();
            // The second toolbar item opens the settings page.
            phone.Do("toolbar 2");
            Assert.IsType<Settings>(phone.Shown);
            Do(phone, "tap", "turnonoff");
            Do(phone, "tap", "alwaysloggedin");
            Assert.True(Preferences.Get("AllowFingerPrint", false));
            Assert.True(Preferences.Get("AlwaysLoggedIn", false));

            // LoggedIn is set true first, so the checks below show that turning always signed in
            // off clears it, not that it was never set.
            Preferences.Set("LoggedIn", true);
            Do(phone, "tap", "alwaysloggedin");
            Assert.False(Preferences.Get("AlwaysLoggedIn", true));
            Assert.False(Preferences.Get("LoggedIn", true));
        }

        [Fact]
        public async Task AlwaysSignedInSignsInAtStartWithTheRememberedPassword()
        {
            Preferences.Set("AlwaysLoggedIn", true);
            SignedIn(remember: true);

            var phone = Start();
            Assert.IsType<AttendanceMap>(phone.Shown);

            // Only the stored password changes, so the sign-in at start fails with the service's
            // wrong-credentials reply and falls back to the login page.
            await SecureStorage.SetAsync("Password", "changed");
            phone = Start();
            Assert.Equal(WrongCredentials, phone.Alert.Message);
            phone.Do("yes");
            Assert.IsType<LoginPage>(phone.Shown);

            // A path the service does not map gives the generic error, while a loopback port other
            // than the service's gives the connection error.
            Preferences.Set("Url", ServerUrl + "/missing");
            phone = Start();
            Assert.Equal(Text("somethingwrongmessage"), phone.Alert.Message);
            phone.Do("yes");
            Assert.IsType<LoginPage>(phone.Shown);

            Preferences.Set("Url", "http://127.0.0.1:1");
            phone = Start();
            Assert.Equal(Text("Connectionerrormessage"), phone.Alert.Message);
            phone.Do("yes");
            Assert.IsType<LoginPage>(phone.Shown);
        }

        [Fact]
        public async Task AlwaysSignedInAtStartAsksTheServiceInTheSavedLanguage()
        {
            // The credentials and session flags are set by hand, so the app signs in at its very
            // first start.
            Preferences.Set("Username", "ali");
            await SecureStorage.SetAsync("Password", "ali123");
            Preferences.Set("AlwaysLoggedIn", true);
            Preferences.Set("LoggedIn", true);
            // Picker 1 is the Arabic choice, as SetupTests shows through its right-to-left login
            // page.
            var phone = StartSetUp(picker: 1);
            Assert.IsType<AttendanceMap>(phone.Shown);

            Environment.SetEnvironmentVariable("GALTENIA_LOCATION", FarAway);
            Do(phone, "tap", "btn_getclock");
            // The service answers in Arabic only when asked with lang "ar", so this text proves
            // that the saved language was sent.
            Assert.Equal("أنت لست ضمن نطاق أي من ساعات الحضور الخاصة بك", phone.Alert.Message);
        }

        [Fact]
        public void FingerprintSignsInWithTheRememberedCredentials()
        {
            SignedIn(remember: true);
            Preferences.Set("AllowFingerPrint", true);

            // A fingerprint that does not match keeps the app on the login page, with the
            // fingerprint button still offered.
            Environment.SetEnvironmentVariable("GALTENIA_FINGERPRINT", "nomatch");
            var phone = Start();
            Assert.IsType<LoginPage>(phone.Shown);
            Assert.True(Find<ImageButton>(phone, "btn_finger").IsVisible);

            Environment.SetEnvironmentVariable("GALTENIA_FINGERPRINT", "match");
            Do(phone, "tap", "btn_finger");
            Assert.IsType<AttendanceMap>(phone.Shown);

            // After a fingerprint sign-in, a restart opens the map directly.
            phone = Start();
            Assert.IsType<AttendanceMap>(phone.Shown);
        }
    }
}
