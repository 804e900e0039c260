/*
 * Calendar reads and writes for the current user. Every call takes a canManageShared flag computed
 * by the caller. Entries, agenda items and upcoming items are separate reads: the first two are
 * filtered by a query DTO, and lookup by id can return null. Writes also take an actor name, and
 * ToggleCompletedAsync flips an entry's completed state.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ICalendarService
{
    Task<IReadOnlyList<CalendarEntryDto>> GetEntriesAsync(CalendarQueryDto query, Guid currentUserId, bool canManageShared);
    Task<IReadOnlyList<CalendarAgendaItemDto>> GetAgendaAsync(CalendarQueryDto query, Guid currentUserId, bool canManageShared);
    /// <summary>
    /// take limits the upcoming list, defaulting to 5 items.
    /// </summary>
    Task<IReadOnlyList<CalendarAgendaItemDto>> GetUpcomingAsync(Guid currentUserId, bool canManageShared, int take = 5);
    Task<CalendarEntryDto?> GetByIdAsync(Guid id, Guid currentUserId, bool canManageShared);
    Task<CalendarEntryDto> CreateAsync(CreateCalendarEntryDto dto, Guid currentUserId, string createdBy, bool canManageShared);
    Task<CalendarEntryDto> UpdateAsync(UpdateCalendarEntryDto dto, Guid currentUserId, string updatedBy, bool canManageShared);
    Task ToggleCompletedAsync(Guid id, Guid currentUserId, string updatedBy, bool canManageShared);
    Task DeleteAsync(Guid id, Guid currentUserId, string deletedBy, bool canManageShared);
}
