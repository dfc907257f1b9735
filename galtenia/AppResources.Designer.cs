namespace galtenia {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class AppResources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        internal AppResources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("galtenia.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        public static string alwaysloggedin {
            get {
                return ResourceManager.GetString("alwaysloggedin", resourceCulture);
            }
        }
        public static string AttendanceTitle {
            get {
                return ResourceManager.GetString("AttendanceTitle", resourceCulture);
            }
        }
        public static string Breakin {
            get {
                return ResourceManager.GetString("Breakin", resourceCulture);
            }
        }
        public static string Breakout {
            get {
                return ResourceManager.GetString("Breakout", resourceCulture);
            }
        }
        public static string btnmain {
            get {
                return ResourceManager.GetString("btnmain", resourceCulture);
            }
        }
        public static string Buisnessout {
            get {
                return ResourceManager.GetString("Buisnessout", resourceCulture);
            }
        }
        public static string Businessin {
            get {
                return ResourceManager.GetString("Businessin", resourceCulture);
            }
        }
        public static string Connectionerrormessage {
            get {
                return ResourceManager.GetString("Connectionerrormessage", resourceCulture);
            }
        }
        public static string enteradresslbl {
            get {
                return ResourceManager.GetString("enteradresslbl", resourceCulture);
            }
        }
        public static string EnterEandPmessage {
            get {
                return ResourceManager.GetString("EnterEandPmessage", resourceCulture);
            }
        }
        public static string enterurlmessage {
            get {
                return ResourceManager.GetString("enterurlmessage", resourceCulture);
            }
        }
        public static string ExitAppMessage {
            get {
                return ResourceManager.GetString("ExitAppMessage", resourceCulture);
            }
        }
        public static string fakegpsmessage {
            get {
                return ResourceManager.GetString("fakegpsmessage", resourceCulture);
            }
        }
        public static string findclock {
            get {
                return ResourceManager.GetString("findclock", resourceCulture);
            }
        }
        public static string fingerprint {
            get {
                return ResourceManager.GetString("fingerprint", resourceCulture);
            }
        }
        public static string GetOutMessage {
            get {
                return ResourceManager.GetString("GetOutMessage", resourceCulture);
            }
        }
        public static string InternetMessage {
            get {
                return ResourceManager.GetString("InternetMessage", resourceCulture);
            }
        }
        public static string language1 {
            get {
                return ResourceManager.GetString("language1", resourceCulture);
            }
        }
        public static string language2 {
            get {
                return ResourceManager.GetString("language2", resourceCulture);
            }
        }
        public static string Leavein {
            get {
                return ResourceManager.GetString("Leavein", resourceCulture);
            }
        }
        public static string Leaveout {
            get {
                return ResourceManager.GetString("Leaveout", resourceCulture);
            }
        }
        public static string lnglbl {
            get {
                return ResourceManager.GetString("lnglbl", resourceCulture);
            }
        }
        public static string locationmessage {
            get {
                return ResourceManager.GetString("locationmessage", resourceCulture);
            }
        }
        public static string loginbtn {
            get {
                return ResourceManager.GetString("loginbtn", resourceCulture);
            }
        }
        public static string logout {
            get {
                return ResourceManager.GetString("logout", resourceCulture);
            }
        }
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        public static string passwordlabel {
            get {
                return ResourceManager.GetString("passwordlabel", resourceCulture);
            }
        }
        public static string remembermelbl {
            get {
                return ResourceManager.GetString("remembermelbl", resourceCulture);
            }
        }
        public static string selectlanguagemessage {
            get {
                return ResourceManager.GetString("selectlanguagemessage", resourceCulture);
            }
        }
        public static string settings {
            get {
                return ResourceManager.GetString("settings", resourceCulture);
            }
        }
        public static string Sickin {
            get {
                return ResourceManager.GetString("Sickin", resourceCulture);
            }
        }
        public static string Sickout {
            get {
                return ResourceManager.GetString("Sickout", resourceCulture);
            }
        }
        public static string somethingwrongmessage {
            get {
                return ResourceManager.GetString("somethingwrongmessage", resourceCulture);
            }
        }
        public static string usernamelabel {
            get {
                return ResourceManager.GetString("usernamelabel", resourceCulture);
            }
        }
        public static string Workin {
            get {
                return ResourceManager.GetString("Workin", resourceCulture);
            }
        }
        public static string Workout {
            get {
                return ResourceManager.GetString("Workout", resourceCulture);
            }
        }
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
