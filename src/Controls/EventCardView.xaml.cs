/*
 * Code-behind for a content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace garbeVio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventCardView : ContentView
    {
        public EventCardView()
        {
            // Builds the XAML-declared elements; named children stay null until this runs.
            InitializeComponent();
        }
    }
}
