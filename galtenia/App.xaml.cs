/*
 * Chooses the first page at startup from saved Preferences: UrlSetting when no server Url is
 * stored, LoginPage when no login is recorded, and AlwaysLoggedIn otherwise, each wrapped in a
 * NavigationPage so later pages can be pushed.
 */
using Plugin.Multilingual;
using System.Globalization;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace galtenia
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            if (Preferences.ContainsKey("Url"))
            {
                // LoggedIn is set by AlwaysLoggedIn after a successful login, and a missing key
                // counts as not logged in.
                if (Preferences.Get("LoggedIn", false) == false)
                {
                    if (Preferences.Get("picker", 0) == 1)
                    {
                        CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("ar-JO");
                        AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                        MainPage = new NavigationPage(new LoginPage() { FlowDirection = FlowDirection.RightToLeft });
                    }
                    else
                    {
                        CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("en");
                        AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                        MainPage = new NavigationPage(new LoginPage() { FlowDirection = FlowDirection.LeftToRight });
                    }
                }
                else
                {
                    // Only the flow direction is set here, with picker value 1 giving right to
                    // left; AlwaysLoggedIn sets the culture itself when it navigates onward.
                    MainPage = new NavigationPage(new AlwaysLoggedIn() { FlowDirection = Preferences.Get("picker", 0) == 1 ? FlowDirection.RightToLeft : FlowDirection.LeftToRight });
                }
            }
            else
            {
                // Without a stored Url, the server address has to be entered before any login
                // request can be built.
                MainPage = new NavigationPage(new UrlSetting());
            }
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
