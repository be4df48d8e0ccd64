/*
 * Backs one browse list. LoadEventsCommand replaces Events with the service's events for a filter,
 * and ForceRefreshEventsCommand downloads the feed and then clears IsRefresh.
 * ToggleFavoriteCommand applies a favourite change made anywhere to this list's items. Replacing
 * the whole collection raises PropertyChanged for Events once, while a favourite change edits
 * items or the collection in place. SelectedFilter decides whether toggles add and remove rows.
 */
using garbeVio.Models;
using garbeVio.Resources.localization;
using garbeVio.Services;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace garbeVio.ViewModels
{
    public class BrowseViewModel : INotifyPropertyChanged
    {
        private readonly IEventsService eventsService = DependencyService.Get<IEventsService>();
        private ObservableCollection<EventViewModel> events = new ObservableCollection<EventViewModel>();
        private bool isRefresh;
        private Filter? selectedFilter;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title => AppResources.BrowsePageTitle;

        public ObservableCollection<EventViewModel> Events
        {
            get => events;
            set
            {
                events = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set by the RefreshView when the list is pulled; back to false once the download ends.
        /// </summary>
        public bool IsRefresh
        {
            get => isRefresh;
            set
            {
                isRefresh = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Null on a page built without a filter.
        /// </summary>
        public Filter? SelectedFilter
        {
            get => selectedFilter;
            set
            {
                selectedFilter = value;
                OnPropertyChanged();
                // IsFavoritedFilterSelected is computed from SelectedFilter, so its bindings need
                // their own notification here.
                OnPropertyChanged(nameof(IsFavoritedFilterSelected));
            }
        }

        public bool IsFavoritedFilterSelected => SelectedFilter == Filter.FavoritedEvents;

        public ICommand LoadEventsCommand { get; }
        public ICommand ForceRefreshEventsCommand { get; }
        public ICommand ToggleFavoriteCommand { get; }

        public BrowseViewModel()
        {
            // The filter arrives as the command parameter, and a null filter loads every event,
            // oldest first. Each load builds a new collection, so the setter raises
            // PropertyChanged for Events.
            LoadEventsCommand = new Command<EventsFilter>(async filter =>
                Events = new ObservableCollection<EventViewModel>(await eventsService.GetEvents(filter)));

            ForceRefreshEventsCommand = new Command(async () =>
            {
                // DownloadEvents catches an unreachable feed itself and shows its alert, so
                // IsRefresh still goes back to false in that case.
                await eventsService.DownloadEvents();
                IsRefresh = false;
            });

            ToggleFavoriteCommand = new Command<EventViewModel>(ToggleFavorite);
        }

        /// <summary>
        /// This page's own instance of the event takes the new state; the favourites page adds the
        /// event in its place (newest first) or drops it.
        /// </summary>
        private void ToggleFavorite(EventViewModel singleEvent)
        {
            // The toggled instance may come from another page, so the match is by Id and not by
            // reference.
            var ownEvent = Events.FirstOrDefault(x => x.Id == singleEvent.Id);
            if (ownEvent != null)
                ownEvent.IsFavorite = singleEvent.IsFavorite;

            // Other lists keep all their rows; only the favourites list gains or loses events.
            if (!IsFavoritedFilterSelected)
                return;

            // Favourites are listed newest first, so the count of events dated later than the
            // toggled one is its index. With dates 10, 7 and 3, a new event dated 5 has two later
            // events and goes in at index 2.
            if (singleEvent.IsFavorite && ownEvent == null)
                Events.Insert(Events.Count(x => x.Date > singleEvent.Date), singleEvent);
            else if (!singleEvent.IsFavorite && ownEvent != null)
                Events.Remove(ownEvent);
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters can call this
        /// without an argument.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
