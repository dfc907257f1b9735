using System;
using System.Globalization;
using System.IO;
using System.Linq;
using galtenia;
using Host;
using Plugin.Multilingual;
using Server;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace galtenia.Tests
{
    /// <summary>
    /// Each test runs the app on the phone stand-in with its own GALTENIA_HOME, against one
    /// attendance service started in this process on a free loopback port.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        protected const string AtHeadOffice = "31.9540,35.9107";
        protected const string FarAway = "31.0000,35.0000";
        protected const string WrongCredentials = "The user name or password is incorrect";

        static readonly Lazy<string> server = new Lazy<string>(() =>
        {
            var service = AttendanceService.Create(new[] { "--urls", "http://127.0.0.1:0" });
            service.StartAsync().GetAwaiter().GetResult();
            return service.Urls.First();
        });

        readonly string home = Directory.CreateTempSubdirectory("galtenia").FullName;
        Phone phone;

        protected PhoneTest()
        {
            Environment.SetEnvironmentVariable("GALTENIA_HOME", home);
            Environment.SetEnvironmentVariable("GALTENIA_LOCATION", AtHeadOffice);
            foreach (string name in new[] { "GALTENIA_MOCK_LOCATION", "GALTENIA_NETWORK", "GALTENIA_PERMISSION", "GALTENIA_FINGERPRINT" })
            {
                Environment.SetEnvironmentVariable(name, null);
            }
            // A phone set to English, as each new process starts, with the machine's number format.
            CultureInfo.DefaultThreadCurrentCulture = null;
            CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("en");
            AppResources.Culture = null;
            LoginPage.lang = null;
        }

        protected static string ServerUrl => server.Value;

        /// <summary>Starts the app anew, as after quitting it.</summary>
        protected Phone Start()
        {
            phone?.Dispose();
            phone = new Phone();
            return phone;
        }

        /// <summary>Starts the app with the address and language saved, as after first-run setup.</summary>
        protected Phone StartSetUp(int picker = 0)
        {
            Preferences.Set("Url", ServerUrl);
            Preferences.Set("picker", picker);
            return Start();
        }

        /// <summary>Runs a command on the element that the shown page names so.</summary>
        protected static void Do(Phone phone, string verb, string name, string text = "")
        {
            int number = phone.Elements.IndexOf(phone.Shown.FindByName<View>(name)) + 1;
            phone.Do($"{verb} {number} {text}");
        }

        protected static T Find<T>(Phone phone, string name) => phone.Shown.FindByName<T>(name);

        protected static void SignIn(Phone phone, string user, string password, bool remember = false)
        {
            Do(phone, "type", "entry_username", user);
            Do(phone, "type", "entry_password", password);
            if (remember != Find<CheckBox>(phone, "chcbox_rememberme").IsChecked)
            {
                Do(phone, "tap", "chcbox_rememberme");
            }
            Do(phone, "tap", "btn_login");
        }

        /// <summary>Signs in as ali at the head office and gives the attendance map.</summary>
        protected Phone SignedIn(bool remember = false)
        {
            Phone phone = StartSetUp();
            SignIn(phone, "ali", "ali123", remember);
            Assert.IsType<AttendanceMap>(phone.Shown);
            return phone;
        }

        protected static string Text(string key, string culture = "en") => AppResources.ResourceManager.GetString(key, new CultureInfo(culture));

        public void Dispose()
        {
            phone?.Dispose();
            Directory.Delete(home, true);
        }
    }
}
