/*
 * Code-behind for the default theme's resource dictionary, whose constructor loads the resources
 * defined in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace garbeVio.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultTheme : ResourceDictionary
    {
        public DefaultTheme()
        {
            InitializeComponent();
        }
    }
}
