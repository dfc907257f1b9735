/*
 * Mirrors two stored true/false settings in this page's switches, reading them into the switches
 * when the page is built and writing each switch's new state back when it is toggled. Switching
 * off always-logged-in also clears the stored logged-in flag.
 */
using galtenia.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace galtenia
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Settings : ContentPage
	{
		public Settings()
		{
			InitializeComponent();

            // Keys never saved read as false, so both switches start off.
            turnonoff.IsToggled = Preferences.Get("AllowFingerPrint", false);
            alwaysloggedin.IsToggled = Preferences.Get("AlwaysLoggedIn", false);
		}

        void turnonoff_Toggled(object sender, ToggledEventArgs e)
        {
            if (turnonoff.IsToggled)
            {
                Preferences.Set("AllowFingerPrint", true);
                return;
            }

            Preferences.Set("AllowFingerPrint", false);
        }

        void alwaysloggedin_Toggled(object sender, ToggledEventArgs e)
        {
            if (alwaysloggedin.IsToggled)
            {
                Preferences.Set("AlwaysLoggedIn", true);
                return;
            }

            Preferences.Set("AlwaysLoggedIn", false);
            // Only the off path clears LoggedIn; switching on leaves it unchanged.
            Preferences.Set("LoggedIn", false);
        }
    }
}
