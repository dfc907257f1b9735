/*
 * Shows the clocks where the employee may punch attendance on a map and records punches against
 * the clock nearest the device. The constructor starts GetData and GetLoc without awaiting them.
 * GetData draws a pin and a circle for each available clock, and GetLoc centres the map on the
 * device. Tapping the get-clock button sends the device position to the server and keeps the first
 * clock returned in foundClocks and clockid. It then reveals the punch buttons, and each punch
 * button passes one of that clock's type IDs to InsertPunchAttendance.
 */
namespace galtenia {
    using System;
    using Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class AttendanceMap : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Base name of the string resources read through resmgr, together with the culture in ci.
        /// </summary>
        private const string ResourceId = "galtenia.AppResources";
        
        /// <summary>
        /// Static and lazy, so the ResourceManager is built on the first GetString call and shared
        /// by every instance of the page. The resources are looked up in the assembly that holds
        /// TranslateExtension.
        /// </summary>
        private static readonly global::System.Lazy<global::System.Resources.ResourceManager> resmgr = new global::System.Lazy<global::System.Resources.ResourceManager>(() => new global::System.Resources.ResourceManager(ResourceId, global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::galtenia.Helpers.TranslateExtension)).Assembly));
        
        /// <summary>
        /// Starts empty and is replaced by each clock lookup. Only element 0 is read, both for the
        /// button layout and for the type ID each punch button sends.
        /// </summary>
        private global::System.Collections.Generic.List<global::galtenia.classes.ClockList> foundClocks = new global::System.Collections.Generic.List<global::galtenia.classes.ClockList>();
        
        /// <summary>
        /// Holds the clocks from the most recent GetData response; each entry becomes one pin and
        /// one circle.
        /// </summary>
        private global::System.Collections.Generic.List<global::galtenia.classes.AttendanceClockList> list = new global::System.Collections.Generic.List<global::galtenia.classes.AttendanceClockList>();
        
        /// <summary>
        /// ClockID of the first clock from the last successful lookup. It is sent as ClockID on
        /// every punch and stays null until a lookup returns at least one clock.
        /// </summary>
        private string clockid = null;
        
        /// <summary>
        /// Read once when the page is built, so a language change after that does not affect the
        /// messages this instance looks up.
        /// </summary>
        global::System.Globalization.CultureInfo ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
        
        public AttendanceMap() {
            // Must run first, because the map, buttons and label used below are created by the
            // XAML load.
            this.InitializeComponent();
            try {
                global::Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "LogOut");
                // Both calls are async void and are not awaited, so the constructor goes on while
                // their requests are still pending. Their errors are handled inside each method
                // and never reach this catch.
                this.GetData();
                this.GetLoc();
                // A saved position exists once a lookup has succeeded. The map then centres on
                // that spot with a half-mile radius, and GetLoc skips the GPS query. If "long" is
                // missing, its default "0" is parsed.
                if (global::Xamarin.Essentials.Preferences.ContainsKey("lat")) {
                    global::Xamarin.Forms.Maps.Position pos = new global::Xamarin.Forms.Maps.Position(double.Parse(global::Xamarin.Essentials.Preferences.Get("lat", "0")), double.Parse(global::Xamarin.Essentials.Preferences.Get("long", "0")));
                    this.map_attendance.MoveToRegion(global::Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius(pos, global::Xamarin.Forms.Maps.Distance.FromMiles(0.5)));
                }
            }
            catch (Exception ex) {
            }
        }
        
        public async void GetLoc() {
            try {
                // Queries the device only when no position is saved, so the constructor and this
                // method never both move the map.
                if (!global::Xamarin.Essentials.Preferences.ContainsKey("lat")) {
                    // Waits up to 30 seconds for a fix. Any timeout or failure ends in the empty
                    // catch, and the map keeps its default region.
                    Plugin.Geolocator.Abstractions.Position pos = await Plugin.Geolocator.CrossGeolocator.Current.GetPositionAsync(global::System.TimeSpan.FromSeconds(30), null, true);
                    this.map_attendance.MoveToRegion(global::Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius(new global::Xamarin.Forms.Maps.Position(pos.Latitude, pos.Longitude), global::Xamarin.Forms.Maps.Distance.FromMiles(0.5)));
                }
            }
            catch (Exception ex) {
            }
        }
        
        public async void GetData() {
            try {
                // With EmployeeID 5 and lang "en", the query ends in
                // "AvailableAttendanceClock?UserID=5&lang=en", appended to the server address
                // stored under "Url".
                string strURL = (((global::Xamarin.Essentials.Preferences.Get("Url", "") + "/public/voltserviceimpl.svc/AvailableAttendanceClock?UserID=") 
                            + LoginPage.employee.EmployeeID) 
                            + ("&lang=" + LoginPage.lang));
                // Each request here builds its own client with the same custom timeout header and
                // a JSON-only Accept header.
                global::System.Net.Http.HttpClient Client = new global::System.Net.Http.HttpClient {
                    DefaultRequestHeaders = {
                        { "Request-Timeout", "15000" }
                    }};
                Client.DefaultRequestHeaders.Accept.Clear();
                Client.DefaultRequestHeaders.Accept.Add(new global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                string strResultJson = await Client.GetStringAsync(strURL);
                // Replaces the previous list. Pins and circles already on the map are not removed
                // first, so each call adds to what is shown.
                this.list = global::Newtonsoft.Json.JsonConvert.DeserializeObject<global::System.Collections.Generic.List<global::galtenia.classes.AttendanceClockList>>(strResultJson);
                foreach (global::galtenia.classes.AttendanceClockList clocklist in this.list) {
                    // Coordinates are parsed with the invariant culture, so "31.5" reads as 31.5
                    // even when the device culture uses a comma as its decimal separator. A
                    // malformed value throws and stops the loop, leaving the pins added so far on
                    // the map.
                    global::Xamarin.Forms.Maps.Position position = new global::Xamarin.Forms.Maps.Position(double.Parse(clocklist.VOLTLatitude, global::System.Globalization.CultureInfo.InvariantCulture), double.Parse(clocklist.VOLTLongitude, global::System.Globalization.CultureInfo.InvariantCulture));
                    map_attendance.Pins.Add(new Xamarin.Forms.Maps.Pin {
                        Label = clocklist.ClockName,
                        Position = position
                    });
                    // The circle's radius is the DistanceFromClock value, parsed the same way and
                    // used without conversion.
                    map_attendance.Circle.Add(new classes.CustomCircle {
                        Position = position,
                        Radius = double.Parse(clocklist.DistanceFromClock, global::System.Globalization.CultureInfo.InvariantCulture)
                    });
                }
                // The GPS warning appears only after every clock has been drawn.
                if (!this.IsLocationAvailable()) {
                    await this.DisplayAlert("", "Please turn the gps for more accurate result", "ok");
                }
            }
            catch (Exception Ex) {
                // Network, JSON and number-format failures all end here and show the raw exception
                // message.
                await this.DisplayAlert("", Ex.Message, "ok");
            }
        }
        
        /// <summary>
        /// Returns false when the geolocator plugin is unsupported or throws, and otherwise returns
        /// whether geolocation is available. Callers therefore always get a plain boolean.
        /// </summary>
        public bool IsLocationAvailable() {
            try {
                // If Geolocation is unavailable, an exception is thrown
                if (!Plugin.Geolocator.CrossGeolocator.IsSupported) { 
                    return false; 
                }
                
                return Plugin.Geolocator.CrossGeolocator.Current.IsGeolocationAvailable;
            }
            catch (Exception ex) {
                return false;
            }
        }
        
        private async void btn_getclock_Clicked(object sender, System.EventArgs e) {
            // Disabled at once so repeated taps cannot start overlapping lookups. Every path that
            // does not hide the button turns it back on.
            this.btn_getclock.IsEnabled = false;
            try {
                // Without GPS the lookup stops before any request is sent.
                if (!this.IsLocationAvailable()) {
                    await this.DisplayAlert("", "Please turn the gps for more accurate result", "ok");
                    this.btn_getclock.IsEnabled = true;
                    return;
                }
                // Internet access is checked before a loading dialog is shown or a position is
                // requested.
                if (classes.ClassPublic.HasInternet()) {
                    global::System.Threading.CancellationTokenSource cancelSrc = new global::System.Threading.CancellationTokenSource();
                    // The dialog's cancel action calls cancelSrc.Cancel, and that token goes to
                    // the position request. Leaving the using block closes the dialog on every
                    // path.
                    using (var dialog = Acr.UserDialogs.UserDialogs.Instance.Loading("", cancelSrc.Cancel, "Cancel loading", true, Acr.UserDialogs.MaskType.Black)) {
                        // The status is "1" when WiFi is among the connections, so WiFi wins when
                        // cellular is also up. Any other case, including cellular only, sends "2".
                        string ConnectionTypestate = "2";
                        if (global::Plugin.Connectivity.CrossConnectivity.Current.ConnectionTypes.Contains(global::Plugin.Connectivity.Abstractions.ConnectionType.WiFi)) {
                            ConnectionTypestate = "1";
                        } else if (global::Plugin.Connectivity.CrossConnectivity.Current.ConnectionTypes.Contains(global::Plugin.Connectivity.Abstractions.ConnectionType.Cellular)) {
                            ConnectionTypestate = "2";
                        }

                        // The long timeout leaves it to the user to end a slow fix through the
                        // dialog's cancel button.
                        global::Plugin.Geolocator.Abstractions.Position pos = await Plugin.Geolocator.CrossGeolocator.Current.GetPositionAsync(global::System.TimeSpan.FromSeconds(10000), cancelSrc.Token, false);
                        // Coordinates are formatted with the invariant culture so the query always
                        // uses a dot as decimal separator, for example MobileLatitude=31.5.
                        string strURL = ((((((global::Xamarin.Essentials.Preferences.Get("Url", "") + "/public/voltserviceimpl.svc/ValidateLocation?MobileLatitude=") 
                                    + pos.Latitude.ToString(global::System.Globalization.CultureInfo.InvariantCulture)) 
                                    + ("&MobileLongitude=" + pos.Longitude.ToString(global::System.Globalization.CultureInfo.InvariantCulture))) 
                                    + ("&UserID=" + LoginPage.employee.EmployeeID)) 
                                    + ("&lang=" + LoginPage.lang)) 
                                    + ("&ConnectionStatus=" + ConnectionTypestate));
                        global::System.Net.Http.HttpClient Client = new global::System.Net.Http.HttpClient {
                            DefaultRequestHeaders = {
                                { "Request-Timeout", "15000" }
                            }};
                        Client.DefaultRequestHeaders.Accept.Clear();
                        Client.DefaultRequestHeaders.Accept.Add(new global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                        string strResultJson = await Client.GetStringAsync(strURL);
                        this.foundClocks = global::Newtonsoft.Json.JsonConvert.DeserializeObject<global::System.Collections.Generic.List<global::galtenia.classes.ClockList>>(strResultJson);
                        // Only the first clock of the response is used from here on. An empty list
                        // shows the generic error message from the resources.
                        if (this.foundClocks != null && this.foundClocks.Count > 0) {
                            if ((this.foundClocks != null)) {
                                // clockid is stored before strMessage is checked, so it changes
                                // even when the server then answers with a message.
                                this.clockid = this.foundClocks[0].ClockID;
                            }
                            // An empty strMessage means the device was matched to a clock. Any
                            // other value is shown to the user, and the page stays in its lookup
                            // state.
                            if (((this.foundClocks[0].strMessage == "") 
                                        && (this.foundClocks != null))) {
                                // On iOS the map is given a fixed height of 300 while the punch
                                // grid is visible.
                                if ((Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)) {
                                    this.map_attendance.HeightRequest = 300;
                                }
                                // A pair of buttons is hidden only when both its in and out type
                                // IDs are null or empty. If either one is set, both buttons keep
                                // their current visibility. The four checks below follow the same
                                // rule.
                                if (((this.foundClocks[0].WorkIn == null) 
                                            || (this.foundClocks[0].WorkIn == ""))) {
                                    if (((this.foundClocks[0].WorkOut == null) 
                                                || (this.foundClocks[0].WorkOut == ""))) {
                                        this.btn_workin.IsVisible = false;
                                        this.btn_workout.IsVisible = false;
                                    }
                                }
                                if (((this.foundClocks[0].BreakIn == null) 
                                            || (this.foundClocks[0].BreakIn == ""))) {
                                    if (((this.foundClocks[0].BreakOut == null) 
                                                || (this.foundClocks[0].BreakOut == ""))) {
                                        this.btn_breakin.IsVisible = false;
                                        this.btn_breakout.IsVisible = false;
                                    }
                                }
                                if (((this.foundClocks[0].LeaveIn == null) 
                                            || (this.foundClocks[0].LeaveIn == ""))) {
                                    if (((this.foundClocks[0].LeaveOut == null) 
                                                || (this.foundClocks[0].LeaveOut == ""))) {
                                        this.btn_leaveout.IsVisible = false;
                                        this.btn_leavin.IsVisible = false;
                                    }
                                }
                                if (((this.foundClocks[0].SickIn == null) 
                                            || (this.foundClocks[0].SickIn == ""))) {
                                    if (((this.foundClocks[0].SickOut == null) 
                                                || (this.foundClocks[0].SickOut == ""))) {
                                        this.btn_sickin.IsVisible = false;
                                        this.btn_sickout.IsVisible = false;
                                    }
                                }
                                if (((this.foundClocks[0].BusinessIn == null) 
                                            || (this.foundClocks[0].BusinessIn == ""))) {
                                    if (((this.foundClocks[0].BusinessOut == null) 
                                                || (this.foundClocks[0].BusinessOut == ""))) {
                                        this.btn_businessin.IsVisible = false;
                                        this.btn_businessout.IsVisible = false;
                                    }
                                }
                                // The lookup button is swapped for the punch grid and the clock's
                                // name. InsertPunchAttendance reverses this swap when the user
                                // answers No.
                                this.btn_getclock.IsVisible = false;
                                this.grid_punchbuttons.IsVisible = true;
                                this.lbl_clock.Text = this.foundClocks[0].ClockName;
                                this.lbl_clock.IsVisible = true;
                                // Saved so that the next page created centres on this spot without
                                // a GPS query. The values are written with the current culture,
                                // which matches the culture-dependent parse in the constructor.
                                global::Xamarin.Essentials.Preferences.Set("lat", pos.Latitude.ToString());
                                global::Xamarin.Essentials.Preferences.Set("long", pos.Longitude.ToString());
                            }
                            else {
                                if ((this.foundClocks[0].strMessage != "")) {
                                    await this.DisplayAlert("", this.foundClocks[0].strMessage, "ok");
                                    this.btn_getclock.IsEnabled = true;
                                }
                            }
                        }
                        else {
                            await this.DisplayAlert("", resmgr.Value.GetString("somethingwrongmessage", ci), "ok");
                            this.btn_getclock.IsEnabled = true;
                        }
                    }
                    
                }
                else {
                    // With no internet, a localized message is shown and the button is enabled
                    // again.
                    await this.DisplayAlert("", resmgr.Value.GetString("InternetMessage", ci), "ok");
                    this.btn_getclock.IsEnabled = true;
                }
            }
            catch (Exception Ex) {
                // Covers cancelled or failed position requests, HTTP errors and bad JSON. The
                // message is shown, and the button is enabled so the user can retry.
                await this.DisplayAlert("", Ex.Message, "ok");
                this.btn_getclock.IsEnabled = true;
            }
        }
        
        /// <summary>
        /// trantype is one of the type IDs of the first found clock, and it is sent as TranTypeID
        /// together with clockid. Both UserID and EmployeeCardCode carry the EmployeeID.
        /// </summary>
        public async void InsertPunchAttendance(string trantype) {
            try {
                if (classes.ClassPublic.HasInternet()) {
                    using (var dialog = Acr.UserDialogs.UserDialogs.Instance.Loading("Loading", null, null, true, Acr.UserDialogs.MaskType.Black)) {
                        // This low-accuracy fix only serves the mock-location check. When it
                        // returns null, nothing is sent and the dialog simply closes.
                        global::Xamarin.Essentials.Location location = await global::Xamarin.Essentials.Geolocation.GetLocationAsync(new global::Xamarin.Essentials.GeolocationRequest(global::Xamarin.Essentials.GeolocationAccuracy.Lowest));
                        if ((location != null)) {
                            // A fix from a mock provider stops the punch before any request is
                            // made. Returning inside the using block still closes the loading
                            // dialog.
                            if (location.IsFromMockProvider) {
                                await this.DisplayAlert("", "Please Disable fake gps", "ok");
                                return;
                            }
                            // A second fix, taken from the geolocator, supplies the coordinates
                            // that are actually posted. No cancellation token is given, so the
                            // user cannot cancel it.
                            Plugin.Geolocator.Abstractions.Position pos = await Plugin.Geolocator.CrossGeolocator.Current.GetPositionAsync(global::System.TimeSpan.FromSeconds(10000), null, false);
                            string strURL = ((((((((global::Xamarin.Essentials.Preferences.Get("Url", "") + "/public/voltserviceimpl.svc/InsertPunchAttendance?MobileLatitude=") 
                                        + pos.Latitude.ToString(global::System.Globalization.CultureInfo.InvariantCulture)) 
                                        + ("&MobileLongitude=" + pos.Longitude.ToString(global::System.Globalization.CultureInfo.InvariantCulture))) 
                                        + ("&UserID=" + LoginPage.employee.EmployeeID)) 
                                        + ("&EmployeeCardCode=" + LoginPage.employee.EmployeeID)) 
                                        + ("&TranTypeID=" + trantype)) 
                                        + ("&ClockID=" + this.clockid)) 
                                        + ("&lang=" + LoginPage.lang));
                            global::System.Net.Http.HttpClient Client = new global::System.Net.Http.HttpClient {
                                DefaultRequestHeaders = {
                                    { "Request-Timeout", "15000" }
                                }};
                            Client.DefaultRequestHeaders.Accept.Clear();
                            Client.DefaultRequestHeaders.Accept.Add(new global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                            string strResultJson = await Client.GetStringAsync(strURL);
                            // Only the first message of the response is read, and an empty list
                            // makes the indexer throw into the catch below.
                            global::System.Collections.Generic.List<global::galtenia.classes.PostMessage> postmessagelist = global::Newtonsoft.Json.JsonConvert.DeserializeObject<global::System.Collections.Generic.List<global::galtenia.classes.PostMessage>>(strResultJson);
                            // The server message is joined with the localized follow-up text, for
                            // example "Saved" plus " " plus that text. Yes returns to the login
                            // page, and No resets this page for another lookup.
                            if (await this.DisplayAlert("", (postmessagelist[0].Message + (" " + resmgr.Value.GetString("GetOutMessage", ci))), resmgr.Value.GetString("Yes", ci), resmgr.Value.GetString("No", ci))) {
                                // Pushes a new login page onto the navigation stack rather than
                                // popping this one.
                                await this.Navigation.PushAsync(new LoginPage(1));
                            }
                            else {
                                // Restores the state from before the lookup, so the user must find
                                // a clock again before the next punch.
                                this.btn_getclock.IsVisible = true;
                                this.grid_punchbuttons.IsVisible = false;
                                this.lbl_clock.IsVisible = false;
                                this.btn_getclock.IsEnabled = true;
                            }
                        }
                    }
                    
                }
                else {
                    await this.DisplayAlert("", resmgr.Value.GetString("InternetMessage", ci), "ok");
                }
            }
            catch (Exception ex) {
                await this.DisplayAlert("", ex.Message, "ok");
            }
        }
        
        /// <summary>
        /// foundClocks is filled only by a lookup that reveals the punch grid. Each button below
        /// therefore sends its own type ID from that clock.
        /// </summary>
        private void btn_workin_Clicked(object sender, System.EventArgs e) {
            this.InsertPunchAttendance(this.foundClocks[0].WorkIn);
        }
        
        private void btn_workout_Clicked(object sender, System.EventArgs e) {
            this.InsertPunchAttendance(this.foundClocks[0].WorkOut);
        }
        
        private void btn_breakin_Clicked(object sender, System.EventArgs e) {
            this.InsertPunchAttendance(this.foundClocks[0].BreakIn);
        }
        
        private void btn_breakout_Clicked(object sender, System.EventArgs e) {
            this.InsertPunchAttendance(this.foundClocks[0].BreakOut);
        }
        
        private void btn_leavin_Clicked(object sender, System.EventArgs e) {
            this.InsertPunchAttendance(this.foundClocks[0].LeaveIn);
        }
        
        private void btn_leaveout_Clicked(object sender, System.EventArgs e) {
            this.InsertPunchAttendance(this.foundClocks[0].LeaveOut);
        }
        
        private void btn_sickin_Clicked(object sender, System.EventArgs e) {
            this.InsertPunchAttendance(this.foundClocks[0].SickIn);
        }
        
        private void btn_sickout_Clicked(object sender, System.EventArgs e) {
            this.InsertPunchAttendance(this.foundClocks[0].SickOut);
        }
        
        private void btn_businessin_Clicked(object sender, System.EventArgs e) {
            this.InsertPunchAttendance(this.foundClocks[0].BusinessIn);
        }
        
        private void btn_businessout_Clicked(object sender, System.EventArgs e) {
            this.InsertPunchAttendance(this.foundClocks[0].BusinessOut);
        }
        
        /// <summary>
        /// The "LoggedIn" preference is cleared before the login page is pushed, so the stored
        /// state already reads as logged out when that page appears.
        /// </summary>
        private async void ToolbarItem_Clicked(object sender, System.EventArgs e) {
            global::Xamarin.Essentials.Preferences.Set("LoggedIn", false);
            await this.Navigation.PushAsync(new LoginPage(1));
        }
        
        /// <summary>
        /// Opens the settings page on top of this one. Nothing on this page is reset.
        /// </summary>
        private async void ToolbarItem_Clicked_1(object sender, System.EventArgs e) {
            await this.Navigation.PushAsync(new Settings());
        }
    }
}
