/*
 * Builds the shell and registers the eventdetails route, which EventViewModel's details command
 * appends to the current location.
 */
using garbeVio.Views;
using Xamarin.Forms;

namespace garbeVio
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();

            Routing.RegisterRoute("eventdetails", typeof(EventDetailsPage));
        }
    }
}
