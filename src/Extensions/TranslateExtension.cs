/*
 * Lets XAML write a resource key as the extension's content and get back the string for
 * AppResources' current culture.
 */
using garbeVio.Resources.localization;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace garbeVio.Extensions
{
    /// <summary>
    /// Gives the AppResources string whose key is Text.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // A null key gives null, and so does a key that the resource manager doesn't find.
            return Text == null ? null : AppResources.ResourceManager.GetString(Text, AppResources.Culture);
        }
    }
}
