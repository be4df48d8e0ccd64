/*
 * Converts events between the stored EventEntity form and the EventViewModel form, one at a time
 * or as a list.
 */
using garbeVio.DataAccess.Database;
using garbeVio.ViewModels;
using System.Collections.Generic;

namespace garbeVio.Services
{
    public interface IEventMapper
    {
        EventEntity MapToDatabase(EventViewModel viewModel);
        IEnumerable<EventViewModel> MapToViewModel(List<EventEntity> eventEntities);
        EventViewModel MapToViewModel(EventEntity eventEntity);
    }
}
