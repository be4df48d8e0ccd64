/*
 * Shows a list of events whose filter comes from a string naming a Filter value. Each time the
 * page appears, it subscribes to sync and favorite messages and loads events through the view
 * model. It unsubscribes when the page disappears, so the handlers are active only while the page
 * is visible.
 */
using System;
using System.ComponentModel;
using garbeVio.Models;
using garbeVio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace garbeVio.Views
{
    [DesignTimeVisible(false)]
    public partial class BrowsePage : ContentPage
    {
        private readonly BrowseViewModel vm;
        /// <summary>
        /// The parameterless constructor leaves this null, so loads from that page pass null to
        /// LoadEventsCommand.
        /// </summary>
        private readonly EventsFilter eventsFilter;

        
        public BrowsePage()
        {
            InitializeComponent();

            BindingContext = vm = new BrowseViewModel();
        }

        public BrowsePage(string filter)
        {
            // Captured once at construction, so the date predicates compare against the day the
            // page was created; an event dated today matches both PastEvents and UpcomingEvents.
            var now = DateTime.Today;
            this.eventsFilter = new EventsFilter();

            // An unparsable string keeps an empty EventsFilter and leaves SelectedFilter unset.
            if(!Enum.TryParse(filter, out Filter filterValue))
            {
                InitializeComponent();
                BindingContext = vm = new BrowseViewModel();
                return;
            }

            switch (filterValue)
            {
                case Filter.FavoritedEvents:
                    this.eventsFilter.Predicate = x => x.IsFavorite;
                    this.eventsFilter.ShouldSortDescending = true;
                    break;
                case Filter.PastEvents:
                    this.eventsFilter.Predicate = x => x.Date <= now;
                    this.eventsFilter.ShouldSortDescending = true;
                    break;
                case Filter.UpcomingEvents:
                    this.eventsFilter.Predicate = x => x.Date >= now;
                    break;
                default:
                    this.eventsFilter.Predicate = null;
                    break;
            }

            InitializeComponent();
            BindingContext = vm = new BrowseViewModel();

            // Set only after the view model is created on the line above.
            vm.SelectedFilter = filterValue;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Reloads with the same filter whenever new data arrives.
            MessagingCenter.Subscribe<Services.EventsService>(this, Definitions.Constants.Synchronization.NewDataAvailableMessage, async (sender) =>
            {
                vm.LoadEventsCommand.Execute(this.eventsFilter);
            });

            MessagingCenter.Subscribe<Services.EventsService, ViewModels.EventViewModel>(this, Definitions.Constants.Favorites.FavoritesToggledMessage, async (sender, singleEvent) =>
            {
                // Forwards the toggled event from the service to the view model.
                vm.ToggleFavoriteCommand.Execute(singleEvent);
            });

            vm.LoadEventsCommand.Execute(this.eventsFilter);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with the subscriptions in OnAppearing, which run again on every appearance.
            MessagingCenter.Unsubscribe<Services.EventsService>(this, Definitions.Constants.Synchronization.NewDataAvailableMessage);
            MessagingCenter.Unsubscribe<Services.EventsService, ViewModels.EventViewModel>(this, Definitions.Constants.Favorites.FavoritesToggledMessage);
        }
    }
}
