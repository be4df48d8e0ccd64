/*
 * Loads the compiled XAML resource dictionary that holds the alternative theme's resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace garbeVio.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlternativeTheme : ResourceDictionary
    {
        public AlternativeTheme()
        {
            InitializeComponent();
        }
    }
}
