/*
 * A Shell search handler that fills its suggestions with events whose names contain the typed
 * text, ignoring case, and opens the details page of the chosen event.
 */
using garbeVio.ViewModels;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace garbeVio.Services
{
    public class EventSearchHandler : SearchHandler
    {
        protected override async void OnQueryChanged(string oldValue, string newValue)
        {
            base.OnQueryChanged(oldValue, newValue);

            // A blank or whitespace query clears the suggestions without loading any events.
            if (string.IsNullOrWhiteSpace(newValue))
            {
                ItemsSource = null;
            }
            else
            {
                var allEvents = await DependencyService.Get<IEventsService>().GetEvents(null);
                // A newer query may have been typed during the load; its own call sets the suggestions.
                if (Query != newValue)
                    return;

                // Lowering both sides ignores case, so the query "park" matches "Night Park Race".
                ItemsSource = allEvents
                    .Where(x => x.Name.ToLower().Contains(newValue.ToLower()))
                    .ToList();
            }
        }

        protected override async void OnItemSelected(object singleEvent)
        {
            base.OnItemSelected(singleEvent);
            await Task.Delay(400); // In order not to interrupt the selection graphics
            var currentPageStateLocation = Shell.Current.CurrentState;
            // The route adds eventdetails to the current location and passes the event's Id as id,
            // for example .../eventdetails?id=42.
            await Shell.Current.GoToAsync($"{currentPageStateLocation.Location}/eventdetails?id={((EventViewModel)singleEvent).Id}");
        }
    }
}
