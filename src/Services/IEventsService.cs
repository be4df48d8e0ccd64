/*
 * The events operations that pages and view models get through DependencyService; App registers
 * EventsService for them.
 */
using garbeVio.Models;
using garbeVio.ViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace garbeVio.Services
{
    public interface IEventsService
    {
        Task<IEnumerable<EventViewModel>> GetEvents(EventsFilter filter);
        Task DownloadEvents();
        Task ToggleFavorite(EventViewModel singleEvent);
    }
}
