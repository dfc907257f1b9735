using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Linq;
using galtenia;
using galtenia.classes;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace galtenia.Tests
{
    public class AttendanceTests : PhoneTest
    {
        [Fact]
        public void SignInRefusesWhatItCannotUse()
        {
            // StartSetUp saves the service address and language first, so the app opens on the
            // login page rather than on setup.
            var phone = StartSetUp();
            SignIn(phone, "", "");
            Assert.Equal(Text("EnterEandPmessage"), phone.Alert.Message);
            phone.Do("yes");

            // The expected text comes from the service's reply, because the app is in English and
            // the user name is known but the password does not match.
            SignIn(phone, "ali", "wrong");
            Assert.Equal(WrongCredentials, phone.Alert.Message);
            phone.Do("yes");

            // The path appended to the address is not one the service maps, so the request reaches
            // the service but gets no usable answer.
            Preferences.Set("Url", ServerUrl + "/missing");
            SignIn(phone, "ali", "ali123");
            Assert.Equal(Text("somethingwrongmessage"), phone.Alert.Message);
            phone.Do("yes");
            // Each setting is put back right after its own attempt, so the next attempt is not
            // also refused for an earlier reason.
            Preferences.Set("Url", ServerUrl);

            Environment.SetEnvironmentVariable("GALTENIA_NETWORK", "none");
            SignIn(phone, "ali", "ali123");
            Assert.Equal(Text("InternetMessage"), phone.Alert.Message);
            phone.Do("yes");
            Environment.SetEnvironmentVariable("GALTENIA_NETWORK", "cellular");

            Environment.SetEnvironmentVariable("GALTENIA_PERMISSION", "denied");
            SignIn(phone, "ali", "ali123");
            Assert.Equal(Text("locationmessage"), phone.Alert.Message);
            phone.Do("yes");
            Environment.SetEnvironmentVariable("GALTENIA_PERMISSION", "granted");

            Environment.SetEnvironmentVariable("GALTENIA_LOCATION", null);
            SignIn(phone, "ali", "ali123");
            Assert.Equal(Text("locationmessage"), phone.Alert.Message);
            phone.Do("yes");
            // No refusal here leaves the login page.
            Assert.IsType<LoginPage>(phone.Shown);
        }

        [Fact]
        public async Task RememberMeKeepsTheCredentialsUntilASignInWithoutIt()
        {
            // Ticking Remember me stores the password in SecureStorage and not in Preferences.
            SignedIn(remember: true);
            Assert.False(Preferences.ContainsKey("Password"));
            Assert.Equal("ali123", await SecureStorage.GetAsync("Password"));

            // Starting again shows whether the remembered user name, password and tick survive a
            // restart.
            var phone = Start();
            Assert.Equal("ali", Find<Entry>(phone, "entry_username").Text);
            Assert.Equal("ali123", Find<Entry>(phone, "entry_password").Text);
            Assert.True(Find<CheckBox>(phone, "chcbox_rememberme").IsChecked);

            // Unticking before this sign-in shows that a sign-in without Remember me clears what
            // was stored.
            Do(phone, "tap", "chcbox_rememberme");
            Do(phone, "tap", "btn_login");
            Assert.IsType<AttendanceMap>(phone.Shown);
            // The stored user name and the stored password are both gone after the restart.
            phone = Start();
            Assert.True(string.IsNullOrEmpty(Find<Entry>(phone, "entry_username").Text));
            Assert.Null(await SecureStorage.GetAsync("Password"));
        }

        [Fact]
        public async Task PasswordKeptInPreferencesByOlderVersionsMovesToSecureStorage()
        {
            // The password is placed in Preferences before the app starts.
            Preferences.Set("Username", "ali");
            Preferences.Set("Password", "ali123");
            var phone = StartSetUp();

            // After start, the password shows in the field, has left Preferences and sits in
            // SecureStorage instead.
            Assert.Equal("ali123", Find<Entry>(phone, "entry_password").Text);
            Assert.False(Preferences.ContainsKey("Password"));
            Assert.Equal("ali123", await SecureStorage.GetAsync("Password"));
        }

        [Fact]
        public void MapShowsEachClockOfTheEmployeeAtTheCurrentPosition()
        {
            // A phone whose number format writes 31,954 reads the service's 31.9539 all the same.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            // The map is read only after sign-in, so it holds what the service gave for ali's
            // clocks.
            var map = Find<CustomMap>(SignedIn(), "map_attendance");

            Assert.Equal(new[] { "Head office", "Warehouse" }, map.Pins.Select(pin => pin.Label));
            // The service writes latitudes with a dot, and the pins still get 31.9539 and 32.0728
            // under a German culture.
            Assert.Equal(new[] { 31.9539, 32.0728 }, map.Pins.Select(pin => pin.Position.Latitude));
            Assert.Equal(new[] { 150.0, 300.0 }, map.Circle.Select(circle => circle.Radius));
            // The map centres on the phone's own position: AtHeadOffice is 31.9540, which compares
            // equal to 31.954.
            Assert.Equal(31.954, map.VisibleRegion.Center.Latitude);
        }

        [Fact]
        public void FindClockShowsTheClockInRangeAndOnlyItsPunches()
        {
            var phone = SignedIn();
            // FarAway lies outside the radius of every clock ali may use, so the service sends its
            // out-of-range message.
            Environment.SetEnvironmentVariable("GALTENIA_LOCATION", FarAway);
            Do(phone, "tap", "btn_getclock");
            Assert.Equal("You are not within the range of any of your attendance clocks", phone.Alert.Message);
            phone.Do("yes");

            // Clearing the position makes the app ask for GPS instead of asking the service.
            Environment.SetEnvironmentVariable("GALTENIA_LOCATION", null);
            Do(phone, "tap", "btn_getclock");
            Assert.Equal("Please turn the gps for more accurate result", phone.Alert.Message);
            phone.Do("yes");

            Environment.SetEnvironmentVariable("GALTENIA_LOCATION", AtHeadOffice);
            Do(phone, "tap", "btn_getclock");
            // Back at the head office, the service returns that clock, and its name fills the
            // clock label.
            Assert.Equal("Head office", Find<Label>(phone, "lbl_clock").Text);
            // After the first element, the test expects a label and four buttons, so the page
            // offers only the punch kinds this clock accepts; sick in is not among them.
            Assert.Equal(new[] { "Label", "Button", "Button", "Button", "Button" },
                phone.Elements.Skip(1).Select(element => element.GetType().Name));
            Assert.True(Find<Button>(phone, "btn_breakout").IsVisible);
            Assert.False(Find<Button>(phone, "btn_sickin").IsVisible);
        }

        [Fact]
        public void PunchIsRecordedThenSignsOutOrFindsTheClockAgain()
        {
            // The position goes to the service as 31.954 on a phone that writes 31,954.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            var phone = SignedIn();
            Do(phone, "tap", "btn_getclock");
            // A punch needs a found clock, so the clock is looked up first.
            Do(phone, "tap", "btn_workin");
            // The service's confirmation is followed by the app's question about leaving.
            Assert.Equal("Work in recorded at Head office " + Text("GetOutMessage"), phone.Alert.Message);
            // Answering no stays on the map but hides the punch buttons and shows the find-clock
            // button again, so the clock must be found anew before the next punch.
            phone.Do("no");
            Assert.True(Find<Button>(phone, "btn_getclock").IsVisible);
            Assert.False(Find<Grid>(phone, "grid_punchbuttons").IsVisible);

            Do(phone, "tap", "btn_getclock");
            Do(phone, "tap", "btn_workout");
            Assert.StartsWith("Work out recorded at Head office", phone.Alert.Message);
            // Answering yes to the same question signs out to the login page.
            phone.Do("yes");
            Assert.IsType<LoginPage>(phone.Shown);
        }

        [Fact]
        public void PunchFromFakeGpsIsRefusedAndNotSent()
        {
            var phone = SignedIn();
            Do(phone, "tap", "btn_getclock");
            // The fake-GPS flag is set only after the clock was found, so the refusal comes from
            // the punch step.
            Environment.SetEnvironmentVariable("GALTENIA_MOCK_LOCATION", "1");
            Do(phone, "tap", "btn_workin");
            Assert.Equal("Please Disable fake gps", phone.Alert.Message);
            phone.Do("yes");
            // No further alert follows the refusal, and the punch buttons stay open for another
            // try.
            Assert.Null(phone.Alert);
            Assert.True(Find<Grid>(phone, "grid_punchbuttons").IsVisible);
        }

        [Fact]
        public void SignOutReturnsToLoginAndEndsTheSession()
        {
            // With always signed in on, a sign-in sets LoggedIn, which sign-out must clear.
            Preferences.Set("AlwaysLoggedIn", true);
            var phone = SignedIn();
            Assert.True(Preferences.Get("LoggedIn", false));

            // The first toolbar item signs out.
            phone.Do("toolbar 1");
            Assert.IsType<LoginPage>(phone.Shown);
            Assert.False(Preferences.Get("LoggedIn", true));
        }
    }
}
