using SQLite;
using System;

namespace garbeVio.DataAccess.Database
{
    /// <summary>
    /// One event as the local database stores it; the feed gives every field but IsFavorite.
    /// </summary>
    public class EventEntity
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Name { get; set; }
        public string Club { get; set; }
        public string Map { get; set; }
        public DateTime Date { get; set; }
        public string Region { get; set; }
        public string EventCenter { get; set; }
        public string Link { get; set; }
        public string ResultsId { get; set; }
        public bool IsFavorite { get; set; }
    }
}
