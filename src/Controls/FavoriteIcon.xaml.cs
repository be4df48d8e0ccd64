/*
 * A tap casts the inherited binding context to an EventViewModel and passes it to the events
 * service, which flips the flag, stores it and broadcasts the change so every open list can follow
 * it.
 */
using garbeVio.Services;
using garbeVio.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace garbeVio.Controls
{
    /// <summary>
    /// Shows and toggles the favourite of the inherited event.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoriteIcon : ContentView
    {
        public FavoriteIcon()
        {
            InitializeComponent();
        }

        private async void OnTapped(object sender, EventArgs e)
        {
            await DependencyService.Get<IEventsService>().ToggleFavorite((EventViewModel)BindingContext);
        }
    }
}
