/*
 * Code-behind for a content view whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace garbeVio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventView : ContentView
    {
        public EventView()
        {
            // Builds the XAML-declared children; they don't exist before this call.
            InitializeComponent();
        }
    }
}
