/*
 * Re-authenticates a user whose credentials are kept on the device, then allows entry to the
 * attendance map only after location checks pass. The constructor starts Login. Login reads the
 * language choice and saved credentials from Preferences, posts them as JSON to the PostLogin
 * endpoint, and stores the returned employee on LoginPage. After a successful login, AttendanceMap
 * is pushed only if location permission is granted, geolocation is enabled, and a position that is
 * not from a mock provider arrives within 120 seconds. Every failure branch shows a localized or
 * server-supplied alert and then calls GoToLoginPage.
 */
using Newtonsoft.Json;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions.Abstractions;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace galtenia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlwaysLoggedIn : ContentPage
    {
        /// <summary>
        /// Appended to the stored server base URL, with endpoint names such as PostLogin following
        /// directly after it, so the trailing slash is part of every request URL.
        /// </summary>
        public const string path = "/public/tornetor.svc/";
        private const string ResourceId = "galtenia.AppResources";
        /// <summary>
        /// Captured once when the page is constructed and used for every alert lookup on this page.
        /// </summary>
        CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

        /// <summary>
        /// Created on first use and shared by all instances; it reads the galtenia.AppResources
        /// resources from the assembly that holds Helpers.TranslateExtension.
        /// </summary>
        private static readonly Lazy<ResourceManager> resmgr = new Lazy<ResourceManager>(
            () => new ResourceManager(ResourceId, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly));

        public AlwaysLoggedIn()
        {
            InitializeComponent();
            // Login is async void, so the constructor returns before the request completes, and
            // any navigation happens later from Login's continuations.
            Login();
        }

        public async void Login()
        {
            // A picker value other than 0 or 1 leaves lang empty and FlowDirection unchanged, and
            // that empty code is then sent and stored.
            string lang = "";
            if (Preferences.Get("picker", 0) == 0)
            {
                lang = "en";
                FlowDirection = FlowDirection.LeftToRight;
            }
            else if (Preferences.Get("picker", 0) == 1)
            {
                lang = "ar";
                FlowDirection = FlowDirection.RightToLeft;
            }
            // Kept as a static on LoginPage so the chosen language code outlives this page.
            LoginPage.lang = lang;

            // The password comes from LoginPage's saved-password store, and MacID stays empty
            // until a successful login stores one; the version uses the invariant culture so its
            // decimal separator is always a dot.
            Dictionary<string, string> logcredentials = new Dictionary<string, string>
            {
                {"Uname",   Preferences.Get("Username","") },
                {"UPass",   await LoginPage.GetSavedPasswordAsync() },
                {"Lang",    lang },
                {"MobileVersion",   2.11.ToString(CultureInfo.InvariantCulture) },
                {"MacID",   Preferences.Get("macid","") }
            };
            // The server receives a JSON array holding one credentials object, not a bare object.
            List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
            list.Add(logcredentials);
            string url = Preferences.Get("Url", "") + path + "PostLogin";
            HttpClient client = new HttpClient();
            // Added as an ordinary request header with value 15000; it does not change
            // HttpClient's own Timeout.
            client.DefaultRequestHeaders.Add("Request-Timeout", "15000");
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // No media type is given, so StringContent's default text/plain type is used, while
            // the Accept header asks for JSON back.
            HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(list), Encoding.UTF8);

            HttpResponseMessage httpResponse;
            try
            {
                httpResponse = await client.PostAsync(url, httpContent); //post
            }
            catch (Exception)
            {
                // Any exception while sending, such as no network or an unreachable URL, ends this
                // attempt with the connection-error alert and a return to the login page.
                await DisplayAlert("", resmgr.Value.GetString("Connectionerrormessage", ci), "ok");
                GoToLoginPage();
                return;
            }
            if (httpResponse.IsSuccessStatusCode)
            {
                // Only the Employee part of PostLoginResult is kept, on the static
                // LoginPage.employee.
                LoginPage.employee = JsonConvert.DeserializeObject<classes.PostLoginResult>(httpResponse.Content.ReadAsStringAsync().Result).Employee; //deserialize

                // Success is compared as the exact string "true"; any other value, including
                // different casing, shows the server's Message instead.
                if (LoginPage.employee.Success == "true")
                {
                    // Set before the location checks, so App opens this page on the next launch
                    // even if those checks then fail.
                    Preferences.Set("LoggedIn", true);
                    if (!Preferences.ContainsKey("macid"))
                    {
                        // An existing macid is never overwritten; the first one is built from
                        // EmployeeID, EmployeeCode and EmployeeID and is sent as MacID on later
                        // logins.
                        Preferences.Set("macid", LoginPage.employee.EmployeeID + LoginPage.employee.EmployeeCode + LoginPage.employee.EmployeeID);
                    }
                    //check location permission
                    var statusLocation = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                    // The user is asked only when permission is not already granted, and the
                    // status is then replaced by the request's result for Location.
                    if (statusLocation != PermissionStatus.Granted)
                    {
                        var results = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
                        statusLocation = results[Permission.Location];
                    }

                    if (statusLocation == PermissionStatus.Granted)
                    {
                        //Check if gps is enabled.
                        if (Plugin.Geolocator.CrossGeolocator.Current.IsGeolocationEnabled)
                        {
                            // The delay starts before the location request, so the timeout branch
                            // is taken at most 120 seconds after this point.
                            var timeoutTask = Task.Delay(TimeSpan.FromSeconds(120));
                            // Lowest accuracy is requested; this page only checks that a position
                            // came back and whether it is mocked.
                            GeolocationRequest request = new GeolocationRequest(GeolocationAccuracy.Lowest);

                            var task = Geolocation.GetLocationAsync(request);
                            //wait up to 120 seconds for location
                            if (await Task.WhenAny(task, timeoutTask) == timeoutTask || task.Result == null)
                            {
                                // Reached when the 120 seconds pass first or the request completes
                                // without a location.
                                await DisplayAlert("", resmgr.Value.GetString("somethingwrongmessage", ci), "ok");
                                GoToLoginPage();
                            }
                            else if (task != null)
                            {
                                //if fake gps is enabled
                                if (task.Result.IsFromMockProvider)
                                {
                                    // A mock-provider position is rejected, even though the login
                                    // succeeded and LoggedIn is already set.
                                    await DisplayAlert("", resmgr.Value.GetString("fakegpsmessage", ci), "ok");
                                    GoToLoginPage();
                                }
                                else
                                {
                                    // Arabic sets the culture to ar-JO and also updates
                                    // AppResources.Culture, while the English branch sets only
                                    // CrossMultilingual's culture.
                                    if (lang == "ar")
                                    {
                                        CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("ar-JO");
                                        AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                                        await Navigation.PushAsync(new AttendanceMap() { FlowDirection = FlowDirection.RightToLeft });
                                    }
                                    else
                                    {
                                        CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("en");
                                        await Navigation.PushAsync(new AttendanceMap() { FlowDirection = FlowDirection.LeftToRight });
                                    }
                                }
                            }
                        }
                        else
                        {
                            await DisplayAlert("", resmgr.Value.GetString("locationmessage", ci), "ok");
                            GoToLoginPage();
                        }
                    }
                    else
                    {
                        // An Unknown status returns to the login page without an alert, while
                        // other non-granted statuses show the location message first.
                        if(statusLocation != PermissionStatus.Unknown)
                        {
                            await DisplayAlert("", resmgr.Value.GetString("locationmessage", ci), "ok");
                        }
                        GoToLoginPage();
                    }
                }
                else
                {
                    // The alert text is the server-supplied Message rather than a localized
                    // resource.
                    await DisplayAlert("", LoginPage.employee.Message, "ok");
                    GoToLoginPage();
                }
            }
            else
            {
                await DisplayAlert("", resmgr.Value.GetString("somethingwrongmessage", ci), "ok");
                GoToLoginPage();
            }
        }

        /// <summary>
        /// Pushes a new LoginPage onto the navigation stack instead of replacing this page,
        /// choosing Arabic ar-JO and right to left only for picker value 1 and English otherwise,
        /// and setting AppResources.Culture before the page is built.
        /// </summary>
        public async void GoToLoginPage()
        {
            if (Preferences.Get("picker", 0) == 1)
            {
                CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("ar-JO");
                AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                await Navigation.PushAsync(new LoginPage() { FlowDirection = FlowDirection.RightToLeft });
            }
            else
            {
                CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("en");
                AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                await Navigation.PushAsync(new LoginPage() { FlowDirection = FlowDirection.LeftToRight });
            }
        }
    }
}
