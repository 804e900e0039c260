/*
 * Holds one calendar agenda entry as an immutable record. Required values come through the
 * constructor, while department details and status flags are optional init-only properties that
 * default to null or false.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record CalendarAgendaItemDto(
    Guid Id,
    CalendarAgendaItemType ItemType,
    string Title,
    string Description,
    DateTime EntryDate,
    TimeSpan? EntryTime,
    DateTime? ReminderAt,
    ScheduleScopeType Scope,
    string Color,
    Guid OwnerUserId,
    string OwnerDisplayName)
{
    public Guid? DepartmentId { get; init; }
    public string? DepartmentName { get; init; }
    public bool IsCompleted { get; init; }
    public bool IsPinned { get; init; }
    public bool IsArchived { get; init; }
    public bool CanEdit { get; init; }
}
