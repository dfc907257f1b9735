/*
 * A Xamarin.Forms page where the user enters a server base address and picks a language, saved in
 * Preferences under "Url" and "picker"; the static urlused holds that address with
 * "/public/voltserviceimpl.svc/" appended. The parameterless constructor restores saved values and
 * calls main, which applies the saved culture and opens LoginPage modally once an address and
 * language exist. The string constructor restores values and applies culture without navigating.
 * The submit button validates connectivity and input, saves both values, sets culture and flow
 * direction, then pushes LoginPage.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Net.Http;
using System.Reflection;
using System.Resources;
using Newtonsoft.Json;
using Plugin.Multilingual;
using galtenia.classes;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace galtenia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(false)]
    public partial class UrlSetting : ContentPage
    {
        private const string ResourceId = "galtenia.AppResources";

        public static string urlused;
        /// <summary>
        /// Captured once when the page is built, so later resource lookups on this page keep using
        /// that culture even after the handlers below change the current one.
        /// </summary>
        CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

        /// <summary>
        /// Created on first access, reading the resource set from the assembly that holds
        /// TranslateExtension.
        /// </summary>
        static readonly Lazy<ResourceManager> resmgr = new Lazy<ResourceManager>(() => new ResourceManager(ResourceId, typeof(galtenia.Helpers.TranslateExtension).GetTypeInfo().Assembly));
        public UrlSetting()
        {
            InitializeComponent();
            // Built from the entry's initial text before saved values load; main rebuilds it after
            // the constructor has filled the entry.
            urlused = entry_url.Text + "/public/voltserviceimpl.svc/";


            if (Preferences.ContainsKey("Url"))
            {
                entry_url.Text = Preferences.Get("Url", "");
                // Defaults to index 0 when no index was saved; index 1 selects Arabic with
                // right-to-left layout, any other index English.
                languagePicker.SelectedIndex = Preferences.Get("picker", 0);
            }
            // async void, so the constructor returns before any navigation in main finishes.
            main();
        }

        public UrlSetting(string x)
        {
            InitializeComponent();
            try
            {
                if (Preferences.ContainsKey("Url"))
                {
                    entry_url.Text = Preferences.Get("Url", "");
                    languagePicker.SelectedIndex = Preferences.Get("picker", 0);
                }
                urlused = entry_url.Text + "/public/voltserviceimpl.svc/";

                if (languagePicker.SelectedIndex == 1)
                {
                    CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("ar");
                    FlowDirection = FlowDirection.RightToLeft;

                }
                else
                {
                    CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("en");
                    FlowDirection = FlowDirection.LeftToRight;
                }
            }
            catch (Exception error)
            {
                DisplayAlert("", error.Message, "ok");
            }

        }
        public async void main()
        {
            // Without an address and a chosen language nothing happens and the page stays for
            // manual entry.
            if (!string.IsNullOrWhiteSpace(entry_url.Text) && languagePicker.SelectedIndex != -1)
            {
                try
                {
                    urlused =entry_url.Text + "/public/voltserviceimpl.svc/";

                    if (Preferences.ContainsKey("Url"))
                    {
                        entry_url.Text = Preferences.Get("Url", "");
                        languagePicker.SelectedIndex = Preferences.Get("picker", 0);
                    }
                    if (languagePicker.SelectedIndex == 1)
                    {
                        CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("ar");
                        FlowDirection = FlowDirection.RightToLeft;

                    }
                    else
                    {
                        CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("en");
                        FlowDirection = FlowDirection.LeftToRight;
                    }
                    await Navigation.PushModalAsync(new LoginPage());
                }
                catch (Exception)
                {
                    // Any failure in culture setup or navigation ends up here with a generic
                    // message.
                    await DisplayAlert("", resmgr.Value.GetString("checkurlmessage",ci), "ok");
                    return;
                }
            }
        }
        /// <summary>
        /// Returning true cancels the default back navigation; the confirmation runs later on the
        /// main thread.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var response = await DisplayAlert("", resmgr.Value.GetString("ExitAppMessage",ci), resmgr.Value.GetString("Yes",ci), resmgr.Value.GetString("No",ci));
                if (response == true)
                {
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        // Only Android closes the app; on other platforms answering Yes does
                        // nothing.
                        DependencyService.Get<Exit>().closeapp();
                    }

                }
            });
            return true;
        }

        private async void Btn_sumbitaddress_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Disabled so repeated taps don't start a second submission; each early return
                // re-enables it.
                btn_sumbitaddress.IsEnabled = false;
                if (ClassPublic.HasInternet())
                {
                    if (string.IsNullOrWhiteSpace(entry_url.Text))
                    {
                        await DisplayAlert("", resmgr.Value.GetString("enterurlmessage",ci), "ok");
                        btn_sumbitaddress.IsEnabled = true;
                        return;
                    }
                    if (languagePicker.SelectedIndex == -1)
                    {
                        await DisplayAlert("", resmgr.Value.GetString("selectlanguagemessage",ci),"ok");
                        btn_sumbitaddress.IsEnabled = true;
                        return;
                    }
                    // Trimmed here, unlike the constructors: an entry of " abc " gives
                    // "abc/public/voltserviceimpl.svc/".
                    urlused = entry_url.Text.Trim() + "/public/voltserviceimpl.svc/";

                    btn_sumbitaddress.IsEnabled = true; 
                    Preferences.Set("Url", entry_url.Text.Trim());
                    Preferences.Set("picker", languagePicker.SelectedIndex);
                    if (languagePicker.SelectedIndex == 1)
                    {
                     
                        // Uses "ar-JO" rather than the neutral "ar" of the constructors, and also
                        // sets AppResources.Culture so generated resource lookups follow the new
                        // language.
                        CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("ar-JO");
                        AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                        FlowDirection = FlowDirection.RightToLeft;

                    }
                    else
                    {
                        CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("en");
                        AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                        FlowDirection = FlowDirection.LeftToRight;
                    }
                    // Pushed onto the stack here, whereas main opens LoginPage modally.
                    await Navigation.PushAsync(new LoginPage());

                }
                else
                {
                    // Shown through the application's main page rather than this page.
                    await Application.Current.MainPage.DisplayAlert("", resmgr.Value.GetString("InternetMessage",ci), "ok");
                    btn_sumbitaddress.IsEnabled = true;
                }
            }
            catch (Exception error)
            {
                // The raw exception message is shown, and the button is made usable again.
                await DisplayAlert("", error.Message, "ok");
                btn_sumbitaddress.IsEnabled = true;
                return;
            }
        }
    }
}
