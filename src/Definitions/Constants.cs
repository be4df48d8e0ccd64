/*
 * Holds the message names that the events service sends through MessagingCenter, plus the feed URL
 * and database path. Both are settable, so the tests point the app at their own local server and a
 * fresh database file before they start it.
 */
using System;
using System.IO;

namespace garbeVio.Definitions
{
    public static class Constants
    {
        public static class Synchronization
        {
            public const string NewDataAvailableMessage = "NewDataAvailable";

            /// <summary>
            /// The events feed: a JSON array of events.
            /// </summary>
            public static string EventsFeedUrl { get; set; } = "http://localhost:8000/events.json";
        }

        public static class Favorites
        {
            public const string FavoritesToggledMessage = "FavoritesToggled";
        }

        public static class Database
        {
            public static string DatabasePath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "garbeVio.db3");
        }
    }
}
