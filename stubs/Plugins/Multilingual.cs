// Stand-in for Plugin.Multilingual (not served here): holds the culture the app chose, which the
// app hands to its resource lookups; it starts as the machine's UI culture.
using System.Globalization;

namespace Plugin.Multilingual
{
    public class CrossMultilingual
    {
        public static CrossMultilingual Current { get; } = new CrossMultilingual();

        public CultureInfo CurrentCultureInfo { get; set; } = CultureInfo.CurrentUICulture;
    }
}
