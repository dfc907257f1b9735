/*
 * Markup extension that looks up Text as a key in the embedded resource set for the culture chosen
 * by the multilingual plugin. It returns an empty string when Text is null, and returns the key
 * itself when no entry is found.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Multilingual;

namespace galtenia.Helpers
{
    internal class TranslateExtension : IMarkupExtension
    {
        const string ResourceId = "galtenia.AppResources";

        /// <summary>
        /// Built once, on the first lookup, and shared by every instance.
        /// </summary>
        static readonly Lazy<ResourceManager> resmgr = new Lazy<ResourceManager>(() => new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));


        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return "";
            }
            else
            {
                CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
                var translation = resmgr.Value.GetString(Text, ci);
                if (translation == null)
                {
                    translation = Text;
                }
                return translation;
            }
        }
    }
}
