// Stand-in for the phone: no Xamarin.Forms platform runs here, so this gives Xamarin.Forms its
// platform services, shows alerts and taps on the console, and reads the screen as the texts of
// its labels. The tests reuse it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace garbeVio.Host
{
    public static class Phone
    {
        public static readonly List<string> Alerts = new List<string>();

        /// <summary>
        /// Sets up the platform, creates the app, starts it and shows its first page.
        /// </summary>
        public static App Start()
        {
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(Alerts, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(Alerts, Page.AlertSignalName, (page, alert) =>
            {
                lock (Alerts)
                    Alerts.Add($"{alert.Title}: {alert.Message} [{alert.Cancel}]");
                alert.SetResult(false);
            });

            var app = new App();
            // The platform's renderer marks the page it shows, and only then are its alerts sent.
            app.MainPage.IsPlatformEnabled = true;
            app.SendStart();
            app.MainPage.SendAppearing();
            return app;
        }

        /// <summary>
        /// The page shown: the current page of the shell, or the one pushed on top of it.
        /// </summary>
        public static Page CurrentPage => Shell.Current.CurrentPage;

        /// <summary>
        /// The element and everything below it, as the platform lays it out.
        /// </summary>
        public static IEnumerable<Element> Descendants(Element element)
        {
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var descendant in Descendants(child))
                    yield return descendant;
        }

        /// <summary>
        /// The views that a CollectionView shows: one a row made from its ItemTemplate, or its
        /// empty view.
        /// </summary>
        public static List<View> Rows(ItemsView list)
        {
            var items = (list.ItemsSource ?? new object[0]).Cast<object>().ToList();
            if (items.Count == 0 && list.EmptyView is View emptyView)
            {
                emptyView.BindingContext = list.BindingContext;
                return emptyView.IsVisible ? new List<View> { emptyView } : new List<View>();
            }

            return items.Select(item =>
            {
                var row = (View)list.ItemTemplate.CreateContent();
                row.BindingContext = item;
                return row;
            }).ToList();
        }

        /// <summary>
        /// The texts of the labels in the view, a formatted label's spans joined by ": ".
        /// </summary>
        public static string Texts(Element view)
        {
            return string.Join(" | ", Descendants(view).OfType<Label>()
                .Select(label => label.FormattedText?.ToString().Replace(Environment.NewLine, ": ") ?? label.Text));
        }

        /// <summary>
        /// What a person sees: the page's title and its labels, each list's rows, the search
        /// results and the alerts.
        /// </summary>
        public static string Screen()
        {
            var page = CurrentPage;
            var screen = new StringBuilder($"== {page.Title}{Environment.NewLine}");
            foreach (var element in Descendants(page))
            {
                // A list's empty view is shown with its rows, not again here.
                if (element is Label label && !(element.Parent is Layout<View> layout && layout.Parent is ItemsView))
                    screen.AppendLine(Texts(label));
                if (element is ItemsView list)
                    foreach (var row in Rows(list))
                        screen.AppendLine(Texts(row));
            }

            var searchHandler = Shell.GetSearchHandler(page);
            foreach (var item in (IEnumerable)searchHandler?.ItemsSource ?? new object[0])
            {
                var result = (View)searchHandler.ItemTemplate.CreateContent();
                result.BindingContext = item;
                screen.AppendLine("search: " + Texts(result));
            }

            lock (Alerts)
            {
                Alerts.ForEach(alert => screen.AppendLine("alert: " + alert));
                Alerts.Clear();
            }
            return screen.ToString();
        }

        /// <summary>
        /// A tap on the view, as the platform reports it to its TapGestureRecognizer.
        /// </summary>
        public static void Tap(View view)
        {
            view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
        }

        private class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => "Host";

            public void BeginInvokeOnMainThread(Action action) => action();
            public Ticker CreateTicker() => new HostTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
            public IIsolatedStorageFile GetUserStoreForApplication() => new Storage();
            public void OpenUriAction(Uri uri) => Console.WriteLine($"open: {uri}");
            public void QuitApplication() => Environment.Exit(0);
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Task.Run(async () =>
                {
                    do await Task.Delay(interval);
                    while (callback());
                });
            }
        }

        private class HostTicker : Ticker
        {
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }

        /// <summary>
        /// The app's own storage, in a folder under the temporary one.
        /// </summary>
        private class Storage : IIsolatedStorageFile
        {
            private static readonly string Root = Path.Combine(Path.GetTempPath(), "garbeVio.Host");

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Path.Combine(Root, path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Path.Combine(Root, path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Path.Combine(Root, path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult<DateTimeOffset>(File.GetLastWriteTime(Path.Combine(Root, path)));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Path.Combine(Root, path), mode, access, share));
        }

        private class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
