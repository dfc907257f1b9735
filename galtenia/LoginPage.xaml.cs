/*
 * Runs the sign-in screen. It sets up the form from stored preferences (language, saved username,
 * remember-me flag, fingerprint option), then posts the credentials as JSON to a server address
 * built from the "Url" preference. A successful sign-in stores or clears the remembered
 * credentials, with the password kept in SecureStorage. It then records a device id once, asks for
 * location permission, and opens AttendanceMap in the chosen culture. Fingerprint sign-in feeds
 * the saved username and password into the same Login method. The static employee and lang fields
 * carry the result and language to other pages.
 */
using Plugin.Connectivity;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Plugin.Geolocator;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http.Headers;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using galtenia.classes;
using galtenia.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#pragma warning disable CS1998
namespace galtenia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Prompts for fingerprint right away; the int overload below repeats the same setup but
        /// passes false, so no fingerprint dialog appears until btn_finger is tapped.
        /// </summary>
        public LoginPage()
        {
            InitializeComponent();
            // Picker value 0 selects English left-to-right and 1 selects Arabic right-to-left; any
            // other value leaves the static lang as it was and the flow direction at its default.
            if (Preferences.Get("picker", 0) == 0)
            {
                lang = "en";
                this.FlowDirection = FlowDirection.LeftToRight;
            }
            else if (Preferences.Get("picker", 0) == 1)
            {
                lang = "ar";
                this.FlowDirection = FlowDirection.RightToLeft;
                // Under RightToLeft, Start is the right-hand edge.
                btn_showpassword.HorizontalOptions = LayoutOptions.Start;
            }
            if (Preferences.ContainsKey("Username") == true)
            {
                entry_username.Text = Preferences.Get("Username", "");
                // LoadSavedPassword is async void and is not awaited, so the password may be
                // filled in after the constructor returns, and only when fingerprint sign-in is
                // off.
                LoadSavedPassword();
                if (Preferences.Get("check", false))
                {
                    chcbox_rememberme.IsChecked = true;
                }
                else
                {
                    chcbox_rememberme.IsChecked = false;
                }
                // The TextChanged and Focused handlers show this button again once the password
                // box has text.
                btn_showpassword.IsVisible = false;
            }
            // Not awaited: the fingerprint dialog runs while the constructor continues to the
            // lines below.
            LoginUsingFingerPrint(true);

            // With fingerprint sign-in on, the fields are cleared and sign-in goes through
            // btn_finger; LoadSavedPassword leaves the box empty in that case, so this clearing
            // does not race with it. Otherwise the login button takes both grid columns.
            if (Preferences.Get("AllowFingerPrint", false) == true)
            {
                entry_password.Text = "";
                entry_username.Text = "";
                chcbox_rememberme.IsChecked = false;
                btn_finger.IsVisible = true;
            }
            else
            {
                btn_login.SetValue(Grid.ColumnSpanProperty, 2);
            }
        }
        /// <summary>
        /// Joined to the "Url" preference and a method name: a stored Url of X gives X + path +
        /// "PostLogin".
        /// </summary>
        public const string path = "/public/voltserviceimpl.svc/";
        private const string ResourceId = "galtenia.AppResources";
        /// <summary>
        /// Built on first lookup of a message; reads the AppResources strings from the assembly
        /// that holds TranslateExtension.
        /// </summary>
        private static readonly Lazy<ResourceManager> resmgr = new Lazy<ResourceManager>(() => new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));
        
        /// <summary>
        /// Set by each Login call that gets a success response, and read by later pages.
        /// </summary>
        public static galtenia.classes.EmployeeClass employee;
        public static string lang;
        public LoginPage(int x)
        {
            InitializeComponent();
            if (Preferences.Get("picker", 0) == 0)
            {
                lang = "en";
                this.FlowDirection = FlowDirection.LeftToRight;
            }
            else if (Preferences.Get("picker", 0) == 1)
            {
                lang = "ar";
                this.FlowDirection = FlowDirection.RightToLeft;
                btn_showpassword.HorizontalOptions = LayoutOptions.Start;
            }
            if (Preferences.ContainsKey("Username") == true)
            {
                entry_username.Text = Preferences.Get("Username", "");
                LoadSavedPassword();
                if (Preferences.Get("check", false))
                {
                    chcbox_rememberme.IsChecked = true;
                }
                else
                {
                    chcbox_rememberme.IsChecked = false;
                }
                btn_showpassword.IsVisible = false;
            }
            LoginUsingFingerPrint(false);

            if (Preferences.Get("AllowFingerPrint", false) == true)
            {
                entry_password.Text = "";
                entry_username.Text = "";
                chcbox_rememberme.IsChecked = false;
                btn_finger.IsVisible = true;
            }
            else {
                btn_login.SetValue(Grid.ColumnSpanProperty, 2);
            }
        }
        /// <summary>
        /// Buttons left disabled by a successful sign-in or by opening settings become usable again
        /// when this page reappears after a back navigation.
        /// </summary>
        protected override void OnAppearing()
        {
            
            base.OnAppearing();
            btnimage_settings.IsEnabled = true;
            btn_login.IsEnabled = true;

        }

        /// <summary>
        /// Toggles masking of the password text.
        /// </summary>
        private void Btn_showpassword_Clicked(object sender, EventArgs e)
        {
            if (entry_password.IsPassword == true)
            {
                entry_password.IsPassword = false;
                return;
            }
            entry_password.IsPassword = true;
        }

        private void Btn_login_Clicked(object sender, EventArgs e)
        {
            Login((entry_username.Text), entry_password.Text, chcbox_rememberme.IsChecked);
        }
        /// <summary>
        /// Captured once when the page is created, so alert texts use that culture even after Login
        /// or the settings button changes the current culture.
        /// </summary>
        CultureInfo ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
        /// <summary>
        /// async void, so callers cannot await it. The login button stays disabled for the whole
        /// attempt and is re-enabled on every path except the successful navigation to
        /// AttendanceMap.
        /// </summary>
        public async void Login(string username, string password, bool checkbox)
        {
            btn_login.IsEnabled = false;
            if (ClassPublic.HasInternet() == true)
            {
                if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
                {
                    await App.Current.MainPage.DisplayAlert("", resmgr.Value.GetString("EnterEandPmessage", ci), "ok");
                    btn_login.IsEnabled = true;
                    return;
                }
                // The loading dialog is disposed when the block exits, including through the
                // return after navigation.
                using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading"))
                {
                    try
                    {
                        // Without a saved "macid" key, the field keeps its empty initial value.
                        if (Preferences.ContainsKey("macid"))
                        {
                            macid = Preferences.Get("macid", "");
                        }
                        // The first sign-in sends an empty MacID. After a successful sign-in it is
                        // set once from employee data and reused. The version is sent with a dot
                        // whatever the phone's culture.
                        Dictionary<string, string> dic = new Dictionary<string, string>() { { "Uname", username }, { "UPass", password }, { "Lang", lang } , { "MobileVersion", 2.11.ToString(CultureInfo.InvariantCulture) }, { "MacID", macid } };   
                       
                        
                        // The body is a JSON array holding one object, for example
                        // [{"Uname":…,"UPass":…,"Lang":…,"MobileVersion":…,"MacID":…}].
                        List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
                        list.Add(dic);
                        var client = new System.Net.Http.HttpClient();
                        string uri = Preferences.Get("Url", "") + path + "PostLogin";
                        // This is sent as a plain request header; it does not change
                        // HttpClient.Timeout.
                        client.DefaultRequestHeaders.Add("Request-Timeout", "15000");
                        client.DefaultRequestHeaders.Accept.Clear();
                        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        // Built without a media type argument, so StringContent labels the body
                        // text/plain.
                        System.Net.Http.HttpContent content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(list), Encoding.UTF8);
                        var response = await client.PostAsync(uri, content);

                        if (response.IsSuccessStatusCode == true)
                        {
                            string json = response.Content.ReadAsStringAsync().Result;
                            // The response wraps the result in a property named PostLoginResult.
                            // employee is static, so it stays available to later pages.
                            employee = Newtonsoft.Json.JsonConvert.DeserializeObject<classes.PostLoginResult>(json).Employee;
                            // Success is compared as the exact string "true"; any other value
                            // shows the server's Message text.
                            if (employee.Success == "true")
                            {
                                // Remember-me: the username goes to Preferences and the password
                                // to SecureStorage. If SecureStorage throws, the password is not
                                // stored, but sign-in continues. Any plaintext copy under the
                                // Preferences key "Password" is removed either way.
                                if (checkbox == true)
                                {
                                    Preferences.Set("Username", username);
                                    try
                                    {
                                        await SecureStorage.SetAsync("Password", password);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    Preferences.Remove("Password");
                                    Preferences.Set("check", checkbox);

                                }
                                else
                                {
                                    // Unchecked: every remembered credential and the remember-me
                                    // flag are erased.
                                    Preferences.Remove("Username");
                                    Preferences.Remove("Password");
                                    SecureStorage.Remove("Password");
                                    Preferences.Remove("check");
                                }
                                // "LoggedIn" is only set here, and only when "AlwaysLoggedIn" is
                                // on.
                                if (Preferences.Get("AlwaysLoggedIn", false))
                                {
                                    Preferences.Set("LoggedIn", true);
                                }
                                // Written only when no "macid" key exists, so it is derived from
                                // the first successful employee data and then kept. The value is
                                // sent from the next Login onward, since this request already used
                                // the field read earlier.
                                if (!Preferences.ContainsKey("macid"))
                                {
                                    Preferences.Set("macid", employee.EmployeeID + employee.EmployeeCode + employee.EmployeeID);
                                }
                                // If permission is not already granted, it is requested once. A
                                // result of Unknown re-enables the button without an alert, while
                                // any other non-granted result shows the location message.
                                var statusLocation = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                                if (statusLocation != PermissionStatus.Granted)
                                {
                                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
                                    statusLocation = results[Permission.Location];
                                }
                                if (statusLocation == PermissionStatus.Granted)
                                {
                                    // Permission alone is not enough: the device's location
                                    // service must also be on, or the location message is shown.
                                    if (CrossGeolocator.Current.IsGeolocationEnabled == true)
                                    {

                                        // Arabic sets ar-JO on both the plugin and AppResources,
                                        // while English sets only the plugin culture. The map page
                                        // gets the matching flow direction.
                                        if (lang == "ar")
                                        {
                                            Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("ar-JO", true);
                                            AppResources.Culture = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
                                            await Navigation.PushAsync(new AttendanceMap() { FlowDirection = FlowDirection.RightToLeft});
                                        }
                                        else
                                        {
                                            Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("en");

                                            await Navigation.PushAsync(new AttendanceMap() { FlowDirection = FlowDirection.LeftToRight });
                                        }
                                        // Leaves btn_login disabled; OnAppearing re-enables it if
                                        // the user returns to this page.
                                        return;
                                    }
                                    await DisplayAlert("", resmgr.Value.GetString("locationmessage", ci), "ok");
                                    btn_login.IsEnabled = true;
                                }
                                else if (statusLocation != PermissionStatus.Unknown)
                                {
                                    await DisplayAlert("", resmgr.Value.GetString("locationmessage", ci), "ok");
                                    btn_login.IsEnabled = true;
                                }
                                else
                                {
                                    btn_login.IsEnabled = true;
                                }

                            }
                            else
                            {
                                await DisplayAlert("", employee.Message, "ok");
                                btn_login.IsEnabled = true;
                            }
                        }
                        else
                        {
                            await DisplayAlert("", resmgr.Value.GetString("somethingwrongmessage", ci), "ok");
                            btn_login.IsEnabled = true;
                        }
                    }
                    catch (Exception w)
                    {
                        await DisplayAlert("", w.Message, "ok");
                        btn_login.IsEnabled = true;
                    }
                }

            }
            else
            {
                await App.Current.MainPage.DisplayAlert("", resmgr.Value.GetString("InternetMessage", ci), "ok");
                btn_login.IsEnabled = true;
            }
        }
        /// <summary>
        /// Does nothing unless "AllowFingerPrint" is on and prompt is true. A failed or cancelled
        /// scan also does nothing.
        /// </summary>
        public async void LoginUsingFingerPrint(bool prompt)
        {
            if (Preferences.Get("AllowFingerPrint", false) == true)
            {
                if (prompt == true)
                {
                    var requestfinger = new AuthenticationRequestConfiguration("Authenticate", "");
                    var finger = await CrossFingerprint.Current.GetAvailabilityAsync(false);
                    if (finger == FingerprintAvailability.Available)
                    {
                        // Lets the device offer its own fallback, such as a PIN, when the
                        // fingerprint is not accepted.
                        requestfinger.AllowAlternativeAuthentication = true;
                        var result = await CrossFingerprint.Current.AuthenticateAsync(requestfinger);
                        if (result.Authenticated == true)
                        {

                            // Passes true for remember-me, so a fingerprint sign-in keeps the
                            // saved username and password in place.
                            Login((Preferences.Get("Username", "")), await GetSavedPasswordAsync(), true);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts empty for each page instance and is filled from Preferences inside Login.
        /// </summary>
        string macid = "";

        /// <summary>
        /// A password found in Preferences is copied to SecureStorage and removed from Preferences.
        /// It is still returned if the copy throws, in which case it stays in Preferences.
        /// Otherwise SecureStorage is read, and null or an exception yields "".
        /// </summary>
        internal static async Task<string> GetSavedPasswordAsync()
        {
            if (Preferences.ContainsKey("Password"))
            {
                string stored = Preferences.Get("Password", "");
                try
                {
                    await SecureStorage.SetAsync("Password", stored);
                    Preferences.Remove("Password");
                }
                catch (Exception)
                {
                }
                return stored;
            }
            try
            {
                return await SecureStorage.GetAsync("Password") ?? "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Fills the password box only when fingerprint sign-in is off; the stored value is read
        /// either way.
        /// </summary>
        private async void LoadSavedPassword()
        {
            string saved = await GetSavedPasswordAsync();
            if (Preferences.Get("AllowFingerPrint", false) == false)
            {
                entry_password.Text = saved;
                btn_showpassword.IsVisible = false;
            }
        }

        /// <summary>
        /// Returns true at once to cancel the default back action. The confirmation runs later on
        /// the main thread, and "Yes" closes the app through the Exit dependency on Android only;
        /// on other platforms nothing happens.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DisplayAlert("", resmgr.Value.GetString("ExitAppMessage", ci), resmgr.Value.GetString("Yes", ci), resmgr.Value.GetString("No", ci)))
                {
                    if (Device.RuntimePlatform == Device.Android)
                        DependencyService.Get<Exit>().closeapp();
                }
                return;
            });
            return true;
        }
        /// <summary>
        /// The show-password button appears only while the box holds non-blank text.
        /// </summary>
        private void Entry_password_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(entry_password.Text))
            {
                btn_showpassword.IsVisible = false;
            }
            else
            {
                btn_showpassword.IsVisible = true;
            }
        }

        /// <summary>
        /// Applies the culture and flow direction chosen by the picker before opening UrlSetting.
        /// On success the button stays disabled until OnAppearing runs; on an error it is
        /// re-enabled here.
        /// </summary>
        private async void ImageButton_Clicked(object sender, EventArgs e)
        {
            btnimage_settings.IsEnabled = false;
            try
            {
                if (Preferences.Get("picker", 0) == 1)
                {
                    Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("ar-JO");
                    this.FlowDirection = FlowDirection.RightToLeft;

                }
                else
                {
                    Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("en");
                    this.FlowDirection = FlowDirection.LeftToRight;
                }
                await Navigation.PushAsync(new UrlSetting("x"));
            }
            catch (Exception w)
            {
                await DisplayAlert("", w.Message, "ok");
                btnimage_settings.IsEnabled = true;
            }
        }
      
        private void Entry_password_Focused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(entry_password.Text))
            {
                btn_showpassword.IsVisible = false;
            }
            else
            {
                btn_showpassword.IsVisible = true;
            }
        }

        /// <summary>
        /// Hidden whenever the box loses focus, whatever its text.
        /// </summary>
        private void Entry_password_Unfocused(object sender, FocusEventArgs e)
        {
            btn_showpassword.IsVisible = false;
        }

        /// <summary>
        /// Lets the user retry fingerprint sign-in after the dialog was dismissed or not shown.
        /// </summary>
        private void btn_finger_Clicked(object sender, EventArgs e)
        {
            LoginUsingFingerPrint(true);
        }
    }
}
