/*
 * Holds a predicate that selects event entities and a flag asking for descending sort order.
 */
using garbeVio.DataAccess.Database;
using System;
using System.Linq.Expressions;

namespace garbeVio.Models
{
    public class EventsFilter
    {
        public Expression<Func<EventEntity, bool>> Predicate { get; set; }
        public bool ShouldSortDescending { get; set; }
    }
}
