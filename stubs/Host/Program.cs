// Stand-in for the phone: starts the app, shows its screen on the console once the events have
// loaded, then takes a person's gestures from standard input, one a line, showing the screen
// after each: "tab N", "pull", "tap N" (row N), "star N" (row N's favourite icon; "star" alone:
// the page's), "search TEXT", "select N" (search result N), "back".
using garbeVio.Controls;
using garbeVio.Host;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
Phone.Start();
for (var waited = 0; waited < 100 && List()?.ItemsSource?.Cast<object>().Any() != true && !Phone.Alerts.Any(); waited++)
    await Task.Delay(100);
Console.Write(Phone.Screen());

string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', 2);
    var argument = words.Length > 1 ? words[1] : "";
    switch (words[0])
    {
        case "tab":
            Shell.Current.CurrentItem.CurrentItem = Shell.Current.CurrentItem.Items[int.Parse(argument) - 1];
            break;
        case "pull":
            Phone.Descendants(Phone.CurrentPage).OfType<RefreshView>().First().IsRefreshing = true;
            break;
        case "tap":
            Phone.Tap(((ContentView)Row(argument)).Content);
            break;
        case "star":
            Phone.Tap(Phone.Descendants(argument == "" ? Phone.CurrentPage : Row(argument)).OfType<FavoriteIcon>().First().Content);
            break;
        case "search":
            Shell.GetSearchHandler(Phone.CurrentPage).Query = argument;
            break;
        case "select":
            var searchHandler = Shell.GetSearchHandler(Phone.CurrentPage);
            ((ISearchHandlerController)searchHandler).ItemSelected(((IList)searchHandler.ItemsSource)[int.Parse(argument) - 1]);
            break;
        case "back":
            await Shell.Current.GoToAsync("..");
            break;
    }
    await Task.Delay(1000);
    Console.WriteLine($"> {line}");
    Console.Write(Phone.Screen());
}

static CollectionView List() => Phone.Descendants(Phone.CurrentPage).OfType<CollectionView>().FirstOrDefault();

static View Row(string number) => Phone.Rows(List())[int.Parse(number) - 1];
