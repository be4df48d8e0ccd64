/*
 * Shell sets EventId from the query's id value. The setter parses it and starts an async load that
 * asks the events service for the event with that Id, then binds the page to the first match, or
 * to null when none is stored.
 */
using garbeVio.Models;
using garbeVio.Services;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace garbeVio.Views
{
    /// <summary>
    /// The eventdetails route: shows the event whose Id comes in the query as id.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(EventId), "id")]
    public partial class EventDetailsPage : ContentPage
    {
        private string eventId;

        public EventDetailsPage()
        {
            InitializeComponent();
        }

        public string EventId
        {
            get => eventId;
            set
            {
                eventId = value;
                // int.Parse throws when the id is not a whole number.
                LoadEvent(int.Parse(value));
            }
        }

        private async void LoadEvent(int id)
        {
            var events = await DependencyService.Get<IEventsService>().GetEvents(new EventsFilter { Predicate = x => x.Id == id });
            BindingContext = events.FirstOrDefault();
        }
    }
}
