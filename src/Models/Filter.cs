/*
 * The three browse lists: favourites, past events and upcoming events.
 */
namespace garbeVio.Models
{
    public enum Filter
    {
        FavoritedEvents,
        PastEvents,
        UpcomingEvents
    }
}
