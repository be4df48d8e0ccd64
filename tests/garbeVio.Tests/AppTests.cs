/*
 * Drives the whole app in-process through Phone. Each test seeds a fresh SQLite file with stored
 * events and serves the feed on a free loopback port, or serves nothing so the download fails. It
 * then starts the app, acts through tab, pull and tap helpers, and polls with Until until the
 * screen or database matches. Constants, the Shell and Phone.Alerts are static, so parallel test
 * runs are turned off for the assembly.
 */
using garbeVio.Controls;
using garbeVio.DataAccess.Database;
using garbeVio.Definitions;
using garbeVio.Extensions;
using garbeVio.Host;
using garbeVio.Resources.localization;
using garbeVio.Themes;
using garbeVio.ViewModels;
using garbeVio.Views;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace garbeVio.Tests
{
    public class AppTests
    {
        [Fact]
        public async Task StartShowsUpcomingTabDownloadingTheFeedIntoAnEmptyDatabase()
        {
            // The empty database makes OnStart download the feed; the Upcoming tab leaves out the
            // past event, so one row remains.
            Start(new EventEntity[0], Event(1, "Past Cup", -3), Event(2, "Future Cup", 3));

            Assert.IsType<BrowsePage>(Phone.CurrentPage);
            Assert.Equal("Upcoming", Shell.Current.CurrentItem.CurrentItem.Title);
            // The download and the load run asynchronously after Start returns, so the test has to
            // poll.
            await Until(() => Shown().Count == 1);
            var date = DateTime.Today.AddDays(3);
            // A row's labels in order: day, month, name, map, region with club, then ☆ for an
            // event that is not a favourite.
            Assert.Equal($"{date.Day} | {date:MMM} | Future Cup | Map 2 | Region 2, Club 2 | ☆", Shown()[0]);
        }

        [Fact]
        public void ThemeSwapsTheColoursAndBack()
        {
            Start(new EventEntity[0]);
            // The first value is kept so the switch back can be checked against it.
            var defaultColor = Application.Current.Resources["MainBackgroundColor"];

            ThemeHelper.ChangeTheme(ThemeEnum.Alternative);
            Assert.NotEqual(defaultColor, Application.Current.Resources["MainBackgroundColor"]);

            ThemeHelper.ChangeTheme(ThemeEnum.Default);
            Assert.Equal(defaultColor, Application.Current.Resources["MainBackgroundColor"]);
        }

        [Fact]
        public void TextsComeFromTheResources()
        {
            // ProvideValue doesn't use its service provider, so null is passed.
            Assert.Equal("Upcoming", new TranslateExtension { Text = "BrowseUpcomingTabTitle" }.ProvideValue(null));
            Assert.Equal("Past", AppResources.BrowsePastTabTitle);
        }

        [Fact]
        public async Task BrowseTabsFilterAndOrderTheStoredEvents()
        {
            // The dates are stored out of order, so the assertions test each tab's sorting and not
            // the insertion order.
            Start(new[] { Event(1, "Yesterday", -1), Event(2, "Today", 0), Event(3, "Next week", 7), Event(4, "Tomorrow", 1), Event(5, "Last week", -7) });

            // Today appears on both tabs: Upcoming lists it first in ascending order, and Past
            // lists it first in descending order.
            await Until(() => Names().SequenceEqual(new[] { "Today", "Tomorrow", "Next week" }));
            // Tab counts from zero, so 1 is the second tab, Past.
            Tab(1);
            await Until(() => Names().SequenceEqual(new[] { "Today", "Yesterday", "Last week" }));

            // A BrowsePage built without a filter lists all five events; SendAppearing starts its
            // load as showing the page would.
            var allEvents = new BrowsePage();
            allEvents.SendAppearing();
            await Until(() => ((BrowseViewModel)allEvents.BindingContext).Events.Count == 5);
        }

        [Fact]
        public async Task PullingDownloadsTheFeedAndTheOpenPageReloads()
        {
            // The feed repeats event 1 and adds event 2, so the download replaces event 1 rather
            // than duplicating it.
            Start(new[] { Event(1, "Stored", 1) }, Event(1, "Stored", 1), Event(2, "Downloaded", 2));
            await Until(() => Names().Count == 1);

            // Setting IsRefreshing is what a pull-to-refresh gesture does.
            Pull();

            await Until(() => Names().SequenceEqual(new[] { "Stored", "Downloaded" }));
            // IsRefresh goes back to false only after the download has finished.
            await Until(() => !ViewModel().IsRefresh);
        }

        [Fact]
        public async Task PullingWithTheFeedDownShowsTheAlertAndKeepsTheList()
        {
            // No feed is given, so nothing listens on the port and the download fails.
            Start(new[] { Event(1, "Stored", 1) });
            await Until(() => Names().Count == 1);

            Pull();

            await Until(() => Phone.Alerts.Any());
            // Phone records an alert as its title, its message and then the cancel text in
            // brackets.
            Assert.Equal($"{AppResources.DialogAlertTitle}: {AppResources.AppCouldNotRefreshDataNoInternetConnection} [OK]", Phone.Alerts.Single());
            Assert.False(ViewModel().IsRefresh);
            Assert.Equal(new[] { "Stored" }, Names());
        }

        [Fact]
        public async Task TappingTheFavoriteIconStoresItAndTheOpenFavouritesPageFollows()
        {
            Start(new[] { Event(1, "First", 1), Event(2, "Second", 2) });
            // A second page filtered to favourites stays open beside the shown one, to check that
            // it follows toggles made elsewhere.
            var favorites = new BrowsePage("FavoritedEvents");
            favorites.SendAppearing();
            await Until(() => Names().Count == 2);
            // With no favourites, the favourites list shows only its empty view.
            Assert.Contains(AppResources.BrowseFavoritesNoFavorites, Phone.Texts(Phone.Rows(List(favorites)).Single()));

            // Rows count from zero, so this taps the second upcoming row, event 2.
            TapStar(1);
            await Until(() => Names(favorites).SequenceEqual(new[] { "Second" }));
            Assert.True(Stored(2).IsFavorite);
            // The tapped row's last label is now the filled star.
            Assert.EndsWith("★", Shown()[1]);

            // A second tap on the same row clears the favourite, and the favourites page drops the
            // event.
            TapStar(1);
            await Until(() => Names(favorites).Count == 0);
            Assert.False(Stored(2).IsFavorite);
        }

        [Fact]
        public async Task FavouritesSurviveADownload()
        {
            // Event 1 is stored as a favourite but the feed sends it without the flag, so the
            // download has to carry the flag over.
            Start(new[] { Event(1, "Favourite", 1, true), Event(2, "Other", 2) }, Event(1, "Favourite", 1), Event(2, "Other", 2), Event(3, "New", 3));
            await Until(() => Names().Count == 2);

            Pull();

            await Until(() => Names().Count == 3);
            Assert.True(Stored(1).IsFavorite);
            // The rows are in date order, so only the first one, event 1, is starred.
            Assert.Equal(new[] { true, false, false }, Rows().Select(x => x.IsFavorite));
        }

        [Fact]
        public async Task SearchListsMatchingNamesInAnyCaseAndBlankClears()
        {
            // The search results include the past event, so search covers every stored event and
            // not only the tab's list.
            Start(new[] { Event(1, "Jura Night", 1), Event(2, "Ticino Race", 2), Event(3, "Past jurassic", -5) });
            var searchHandler = Shell.GetSearchHandler(Phone.CurrentPage);

            searchHandler.Query = "JURA";
            await Until(() => searchHandler.ItemsSource != null);
            // Matching ignores case, and the results are in date order: the event from five days
            // ago comes before tomorrow's.
            Assert.Equal(new[] { "Past jurassic", "Jura Night" }, searchHandler.ItemsSource.Cast<EventViewModel>().Select(x => x.Name));

            // A blank query clears the results back to null.
            searchHandler.Query = " ";
            await Until(() => searchHandler.ItemsSource == null);
        }

        [Fact]
        public async Task SearchResultAndRowTapOpenTheEventDetails()
        {
            Start(new[] { Event(1, "First", 1), Event(2, "Second", 2) });
            await Until(() => Names().Count == 2);
            var searchHandler = Shell.GetSearchHandler(Phone.CurrentPage);
            searchHandler.Query = "second";
            await Until(() => searchHandler.ItemsSource != null);

            ((ISearchHandlerController)searchHandler).ItemSelected(searchHandler.ItemsSource.Cast<object>().Single());
            // Selecting the result as the platform would opens its details page.
            await AssertDetailsOf(Event(2, "Second", 2));

            // Going back returns to the list so that a row tap can be tried too.
            await Shell.Current.GoToAsync("..");
            // A row is a ContentView, and its content holds the tap recognizer.
            Phone.Tap(((ContentView)Phone.Rows(List())[0]).Content);
            await AssertDetailsOf(Event(1, "First", 1));
        }

        private static async Task AssertDetailsOf(EventEntity expected)
        {
            // The page is bound only after its async load ends, so the test waits for a non-null
            // BindingContext.
            await Until(() => Phone.CurrentPage is EventDetailsPage page && page.BindingContext != null);
            // The route was pushed onto the current location, and the location ends with
            // /eventdetails without the query.
            Assert.EndsWith("/eventdetails", Shell.Current.CurrentState.Location.ToString());
            // Phone.Texts shows each EventLabel as caption and value, such as "Map: Map 2".
            var labels = Phone.Descendants(Phone.CurrentPage).OfType<EventLabel>().Select(Phone.Texts);
            // Unlike the list's ShortDate, the details page shows the full year.
            Assert.Equal(new[]
            {
                $"Event: {expected.Name}", $"Date: {expected.Date:dd.MM.yyyy}", $"Map: {expected.Map}",
                $"Club: {expected.Club}", $"Region: {expected.Region}", $"Event centre: {expected.EventCenter}"
            }, labels);
        }

        /// <summary>
        /// Every text field comes from the Id, so Event(2, ...) has Club 2, Map 2, Region 2 and
        /// Centre 2; Link and ResultsId stay null.
        /// </summary>
        private static EventEntity Event(int id, string name, int daysFromToday, bool isFavorite = false)
        {
            return new EventEntity
            {
                Id = id, Name = name, Club = $"Club {id}", Map = $"Map {id}", Region = $"Region {id}",
                EventCenter = $"Centre {id}", Date = DateTime.Today.AddDays(daysFromToday), IsFavorite = isFavorite
            };
        }

        /// <summary>
        /// Starts the app on a database of its own holding the stored events; the feed is served
        /// when given, else it is down.
        /// </summary>
        private static void Start(EventEntity[] stored, params EventEntity[] feed)
        {
            // A new file for each test keeps the tests' stored events apart, even though the path
            // is static.
            Constants.Database.DatabasePath = Path.Combine(Path.GetTempPath(), $"garbeVio-{Guid.NewGuid()}.db3");
            // The table is made and filled synchronously before the app opens its own connection.
            using (var database = new SQLiteConnection(Constants.Database.DatabasePath))
            {
                database.CreateTable<EventEntity>();
                database.InsertAll(stored);
            }

            // With no feed, nothing listens on this port, so the app's request fails.
            var port = FreePort();
            Constants.Synchronization.EventsFeedUrl = $"http://127.0.0.1:{port}/events.json";
            if (feed.Length > 0)
                Serve(port, JsonConvert.SerializeObject(feed, new JsonSerializerSettings { DateFormatString = "yyyy-MM-dd" }));

            // The alert list is static, so it is cleared of earlier tests' alerts first.
            Phone.Alerts.Clear();
            Phone.Start();
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose an unused port. The listener is stopped at once so the
            // feed server can bind the port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void Serve(int port, string json)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            // Every request, on any path, gets the same JSON, so repeated downloads get the same
            // feed.
            Task.Run(async () =>
            {
                while (true)
                {
                    var context = await listener.GetContextAsync();
                    var body = Encoding.UTF8.GetBytes(json);
                    await context.Response.OutputStream.WriteAsync(body);
                    context.Response.Close();
                }
            });
        }

        private static EventEntity Stored(int id)
        {
            // A separate connection reads what the app stored, so the test checks the database and
            // not the view.
            using (var database = new SQLiteConnection(Constants.Database.DatabasePath))
                return database.Get<EventEntity>(id);
        }

        private static async Task Until(Func<bool> condition)
        {
            // Polls every 50 ms for up to 100 tries, about five seconds, then asserts once more so
            // that a timeout fails the test.
            for (var waited = 0; waited < 100 && !condition(); waited++)
                await Task.Delay(50);
            Assert.True(condition());
        }

        /// <summary>
        /// Switches the shown tab by its position, counting from zero.
        /// </summary>
        private static void Tab(int index) => Shell.Current.CurrentItem.CurrentItem = Shell.Current.CurrentItem.Items[index];

        /// <summary>
        /// Single fails when the page has more than one RefreshView.
        /// </summary>
        private static void Pull() => Phone.Descendants(Phone.CurrentPage).OfType<RefreshView>().Single().IsRefreshing = true;

        /// <summary>
        /// Taps the FavoriteIcon content in the given row, counting from zero.
        /// </summary>
        private static void TapStar(int row) => Phone.Tap(Phone.Descendants(Phone.Rows(List())[row]).OfType<FavoriteIcon>().Single().Content);

        /// <summary>
        /// By default this is the page shown; a page that is not shown, such as the extra
        /// favourites page, can be passed instead.
        /// </summary>
        private static CollectionView List(Page page = null) => Phone.Descendants(page ?? Phone.CurrentPage).OfType<CollectionView>().Single();

        private static BrowseViewModel ViewModel() => (BrowseViewModel)Phone.CurrentPage.BindingContext;

        /// <summary>
        /// Reads the view models bound as the list's items, not the rows drawn from them.
        /// </summary>
        private static List<EventViewModel> Rows(Page page = null) => ((IEnumerable<EventViewModel>)List(page).ItemsSource).ToList();

        private static List<string> Names(Page page = null) => Rows(page).Select(x => x.Name).ToList();

        /// <summary>
        /// Renders each row from the item template and gives its label texts joined by " | ".
        /// </summary>
        private static List<string> Shown() => Phone.Rows(List()).Select(Phone.Texts).ToList();
    }
}
