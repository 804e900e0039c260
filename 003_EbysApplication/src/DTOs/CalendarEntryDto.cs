/*
 * Immutable records carry calendar entries between client and application: one shape for reads,
 * one for creating and one for updating. Positional parameters hold the core fields. Init-only
 * properties add department, color and edit data through object initializers after construction.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>Calendar entry (todo) returned to client</summary>
public record CalendarEntryDto(
    Guid Id,
    string Title,
    string? Description,
    DateTime EntryDate,
    TimeSpan? EntryTime,
    DateTime? ReminderAt,
    ScheduleScopeType Scope,
    string Color,
    bool IsCompleted,
    Guid OwnerUserId,
    string OwnerDisplayName
)
{
    public Guid? DepartmentId { get; init; }
    public string? DepartmentName { get; init; }
    /// <summary>
    /// Defaults to false unless the initializer sets it.
    /// </summary>
    public bool CanEdit { get; init; }
}

/// <summary>Create calendar entry request</summary>
public record CreateCalendarEntryDto(
    string Title,
    string? Description,
    DateTime EntryDate,
    TimeSpan? EntryTime,
    DateTime? ReminderAt,
    ScheduleScopeType Scope
)
{
    /// <summary>
    /// Not part of the positional constructor, so when an initializer omits it, it keeps the
    /// default null.
    /// </summary>
    public string Color { get; init; }
    public Guid? DepartmentId { get; init; }
}

/// <summary>Update calendar entry request</summary>
public record UpdateCalendarEntryDto(
    Guid Id,
    string Title,
    string? Description,
    DateTime EntryDate,
    TimeSpan? EntryTime,
    DateTime? ReminderAt,
    ScheduleScopeType Scope
)
{
    /// <summary>
    /// As in the create request, Color and DepartmentId are set only by initializer.
    /// </summary>
    public string Color { get; init; }
    public Guid? DepartmentId { get; init; }
}
