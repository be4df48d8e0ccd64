using garbeVio.DataAccess.Database;
using garbeVio.Definitions;
using garbeVio.Models;
using garbeVio.Resources.localization;
using garbeVio.ViewModels;
using Newtonsoft.Json;
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace garbeVio.Services
{
    /// <summary>
    /// Keeps the events in the local database and fills it from the events feed.
    /// </summary>
    public class EventsService : IEventsService
    {
        private static readonly HttpClient httpClient = new HttpClient();
        private readonly IEventMapper eventMapper = new EventMapper();
        private readonly SQLiteAsyncConnection database;
        private readonly Task initialization;

        public EventsService()
        {
            database = new SQLiteAsyncConnection(Constants.Database.DatabasePath);
            initialization = database.CreateTableAsync<EventEntity>();
        }

        /// <summary>
        /// A null filter gives all events; the predicate runs in the database query.
        /// </summary>
        public async Task<IEnumerable<EventViewModel>> GetEvents(EventsFilter filter)
        {
            await initialization;
            var query = database.Table<EventEntity>();
            if (filter?.Predicate != null)
                query = query.Where(filter.Predicate);
            query = filter?.ShouldSortDescending == true
                ? query.OrderByDescending(x => x.Date)
                : query.OrderBy(x => x.Date);
            return eventMapper.MapToViewModel(await query.ToListAsync());
        }

        /// <summary>
        /// Replaces the stored events with the feed's, keeping the favourites. When the feed can't
        /// be reached, an alert shows and the stored events stay as they were.
        /// </summary>
        public async Task DownloadEvents()
        {
            List<EventEntity> events;
            try
            {
                events = JsonConvert.DeserializeObject<List<EventEntity>>(await httpClient.GetStringAsync(Constants.Synchronization.EventsFeedUrl));
            }
            catch (HttpRequestException)
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.DialogAlertTitle, AppResources.AppCouldNotRefreshDataNoInternetConnection, "OK");
                return;
            }

            await initialization;
            var favoriteIds = (await database.Table<EventEntity>().Where(x => x.IsFavorite).ToListAsync()).Select(x => x.Id).ToList();
            events.ForEach(x => x.IsFavorite = favoriteIds.Contains(x.Id));
            await database.RunInTransactionAsync(connection =>
            {
                connection.DeleteAll<EventEntity>();
                connection.InsertAll(events);
            });

            MessagingCenter.Send(this, Constants.Synchronization.NewDataAvailableMessage);
        }

        /// <summary>
        /// Toggles and stores the event's favourite by its Id, then tells every page.
        /// </summary>
        public async Task ToggleFavorite(EventViewModel singleEvent)
        {
            await initialization;
            var eventEntity = await database.GetAsync<EventEntity>(singleEvent.Id);
            eventEntity.IsFavorite = !eventEntity.IsFavorite;
            await database.UpdateAsync(eventEntity);

            singleEvent.IsFavorite = eventEntity.IsFavorite;
            MessagingCenter.Send(this, Constants.Favorites.FavoritesToggledMessage, singleEvent);
        }
    }
}
