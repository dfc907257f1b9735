/*
 * Covers first-run setup of the service address and language, the login page's own controls and
 * the back button. Each test has a new, empty home folder, so a plain Start has no saved address
 * and opens setup, while StartSetUp saves both values and opens login. The checks read the shown
 * page type, its flow direction and the saved preferences.
 */
using galtenia;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace galtenia.Tests
{
    public class SetupTests : PhoneTest
    {
        [Fact]
        public void StartOpensSetupFirstThenLoginInTheSavedLanguage()
        {
            // Nothing is saved yet in this test's new home folder, so the app opens on setup.
            Assert.IsType<UrlSetting>(Start().Shown);

            var phone = StartSetUp(picker: 1);
            Assert.IsType<LoginPage>(phone.Shown);
            Assert.Equal(FlowDirection.RightToLeft, phone.Shown.FlowDirection);
            // The placeholder is compared with the Arabic resource text for the same key.
            Assert.Equal(Text("usernamelabel", "ar"), Find<Entry>(phone, "entry_username").Placeholder);
        }

        [Fact]
        public void SetupRefusesAnEmptyAddressAndNoLanguageThenSavesBoth()
        {
            var phone = Start();
            // The empty address is refused first, and the language is checked only once an address
            // is given.
            Do(phone, "tap", "btn_sumbitaddress");
            Assert.Equal(Text("enterurlmessage"), phone.Alert.Message);
            phone.Do("yes");

            Do(phone, "type", "entry_url", ServerUrl);
            Do(phone, "tap", "btn_sumbitaddress");
            Assert.Equal(Text("selectlanguagemessage"), phone.Alert.Message);
            phone.Do("yes");

            Do(phone, "pick", "languagePicker", "1");
            Do(phone, "tap", "btn_sumbitaddress");
            Assert.IsType<LoginPage>(phone.Shown);
            Assert.Equal(ServerUrl, Preferences.Get("Url", ""));
            // The test expects picker 0 to be saved after the pick command given 1.
            Assert.Equal(0, Preferences.Get("picker", -1));
        }

        [Fact]
        public void GearOpensSetupWithTheSavedValues()
        {
            var phone = StartSetUp(picker: 1);
            Do(phone, "tap", "btnimage_settings");

            Assert.IsType<UrlSetting>(phone.Shown);
            Assert.Equal(ServerUrl, Find<Entry>(phone, "entry_url").Text);
            // The address in use is the saved one with the service path that AttendanceService
            // maps its routes under.
            Assert.Equal(ServerUrl + "/public/voltserviceimpl.svc/", UrlSetting.urlused);
            Assert.Equal(1, Find<Picker>(phone, "languagePicker").SelectedIndex);
            Assert.Equal(FlowDirection.RightToLeft, phone.Shown.FlowDirection);
        }

        [Fact]
        public void ShowPasswordButtonUnmasksAndMasksAgain()
        {
            var phone = StartSetUp();
            // The show-password button stays hidden until the password field has text.
            Assert.False(Find<ImageButton>(phone, "btn_showpassword").IsVisible);
            Do(phone, "type", "entry_password", "secret");
            Assert.True(Find<ImageButton>(phone, "btn_showpassword").IsVisible);

            // Each tap flips the field between shown and masked.
            Do(phone, "tap", "btn_showpassword");
            Assert.False(Find<Entry>(phone, "entry_password").IsPassword);
            Do(phone, "tap", "btn_showpassword");
            Assert.True(Find<Entry>(phone, "entry_password").IsPassword);
        }

        [Fact]
        public void BackButtonAsksAndClosesTheAppOnYes()
        {
            var phone = StartSetUp();
            phone.Do("back");
            Assert.Equal(Text("ExitAppMessage"), phone.Alert.Message);
            // Answering no keeps the app running, and a second back followed by yes closes it.
            phone.Do("no");
            Assert.False(phone.Closed);

            phone.Do("back");
            phone.Do("yes");
            Assert.True(phone.Closed);
        }
    }
}
