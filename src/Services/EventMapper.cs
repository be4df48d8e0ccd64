/*
 * Copies event entity fields into event view models, one at a time or for a whole list. The list
 * overload calls the single overload on each entity and drops any null result.
 */
using garbeVio.DataAccess.Database;
using garbeVio.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace garbeVio.Services
{
    public class EventMapper : IEventMapper
    {
        public EventEntity MapToDatabase(EventViewModel viewModel)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<EventViewModel> MapToViewModel(List<EventEntity> eventEntities)
        {
            // A null or empty list returns a new empty list rather than null, so callers can
            // enumerate the result without a check.
            if (eventEntities == null || !eventEntities.Any())
                return new List<EventViewModel>();

            // The projection is lazy, so mapping runs each time the returned sequence is
            // enumerated and reflects later changes to the list.
            return eventEntities
                .Select(eventEntity => MapToViewModel(eventEntity))
                .Where(singleEvent => singleEvent != null);
        }

        public EventViewModel MapToViewModel(EventEntity eventEntity)
        {
            if (eventEntity == null)
                return null;

            return new EventViewModel
            {
                Id = eventEntity.Id,
                Name = eventEntity.Name,
                Club = eventEntity.Club,
                Map = eventEntity.Map,
                Date = eventEntity.Date,
                Region = eventEntity.Region,
                EventCenter = eventEntity.EventCenter,
                Link = eventEntity.Link,
                ResultsId = eventEntity.ResultsId,
                IsFavorite = eventEntity.IsFavorite
            };
        }
    }
}
