/*
 * Holds one event for display: the plain event fields, text derived from the date and place, a
 * favourite flag that notifies its bindings, and a command that navigates to the details route for
 * its Id.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace garbeVio.ViewModels
{
    public class EventViewModel : INotifyPropertyChanged
    {
        private bool isFavorite;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Id { get; set; }
        public string Name { get; set; }
        public string Club { get; set; }
        public string Map { get; set; }
        public DateTime Date { get; set; }
        public string Region { get; set; }
        public string EventCenter { get; set; }
        public string Link { get; set; }
        public string ResultsId { get; set; }

        public bool IsFavorite
        {
            get => isFavorite;
            set
            {
                isFavorite = value;
                // Only IsFavorite notifies; the other fields are read when bound, so changing them
                // later does not refresh a view.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// These use the current culture. For 5 March, Day is 5, Month is the culture's short month
        /// name (such as Mar) and ShortDate is 05.03.
        /// </summary>
        public int Day => Date.Day;
        public string Month => Date.ToString("MMM");
        public string ShortDate => Date.ToString("dd.MM.");
        /// <summary>
        /// Region 2 and Club 2 give "Region 2, Club 2".
        /// </summary>
        public string RegionAndClub => $"{Region}, {Club}";

        /// <summary>
        /// Opens this event's details below the current location, as the search handler does.
        /// </summary>
        public ICommand GoToEventDetailsCommand { get; }

        public EventViewModel()
        {
            // The lambda reads Id when the command runs, not when it is built. A location L and Id
            // 4 give L/eventdetails?id=4, which pushes the details page on top of the current
            // stack.
            GoToEventDetailsCommand = new Command(async () =>
                await Shell.Current.GoToAsync($"{Shell.Current.CurrentState.Location}/eventdetails?id={Id}"));
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
