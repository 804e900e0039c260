/*
 * Defines the payload for updating a quick note and a filter that selects which note scopes to
 * query.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record UpdateQuickNoteDto(
    Guid Id,
    string Title,
    string Content,
    ScheduleScopeType Scope)
{
    /// <summary>
    /// Color has no default, so it stays null unless an initializer sets it.
    /// </summary>
    public string Color { get; init; }
    public bool IsPinned { get; init; }
    public bool IsArchived { get; init; }
    public DateTime? NoteDate { get; init; }
    public TimeSpan? NoteTime { get; init; }
    public DateTime? ReminderAt { get; init; }
    public Guid? DepartmentId { get; init; }
}

public record NoteQueryDto
{
    /// <summary>
    /// The three scope flags start true, so a query built without initializers asks for all scopes
    /// while IncludeArchived stays false.
    /// </summary>
    public bool IncludePersonal { get; init; } = true;
    public bool IncludeDepartment { get; init; } = true;
    public bool IncludeInstitution { get; init; } = true;
    public bool IncludeArchived { get; init; }
}
