/*
 * Registers EventsService as the events service, shows the shell, and when the app starts fills an
 * empty database from the feed; a database that already holds events is not refreshed here.
 */
using garbeVio.Services;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace garbeVio
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            DependencyService.Register<IEventsService, EventsService>();
            MainPage = new AppShell();
        }

        /// <summary>
        /// Downloads the feed when the database holds no events yet.
        /// </summary>
        protected override async void OnStart()
        {
            var eventsService = DependencyService.Get<IEventsService>();
            // A null filter gives every stored event, so any stored row skips the download.
            if (!(await eventsService.GetEvents(null)).Any())
                await eventsService.DownloadEvents();
        }
    }
}
