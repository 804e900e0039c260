/*
 * Shapes quick notes for reading and for creation; required data is positional, and optional data
 * uses init properties that default to null or false. The read record adds identity, owner and
 * edit permission.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record QuickNoteDto(
  Guid Id, string Title, string Content, string? Color,
  bool IsPinned, bool IsArchived,
  ScheduleScopeType Scope, Guid OwnerUserId, string OwnerDisplayName)
{
  public Guid? DepartmentId { get; init; }
  public string? DepartmentName { get; init; }
  public DateTime? NoteDate { get; init; }
  public TimeSpan? NoteTime { get; init; }
  public DateTime? ReminderAt { get; init; }
  public bool CanEdit { get; init; }
}

/// <summary>
/// Lacks Id, owner, archive state and CanEdit, which only the read shape carries.
/// </summary>
public record CreateQuickNoteDto(
  string Title, string Content,
  ScheduleScopeType Scope)
{
  public string? Color { get; init; }
  public bool IsPinned { get; init; }
  public DateTime? NoteDate { get; init; }
  public TimeSpan? NoteTime { get; init; }
  public DateTime? ReminderAt { get; init; }
  public Guid? DepartmentId { get; init; }
}
