/*
 * Records that carry collaboration data: work tasks with their assignments, attachments and
 * recurrence settings, the input for creating a task, and message recipients with read state.
 * Positional parameters must be supplied, while the extra members are init-only and fall back to
 * empty lists or null.
 */
using System;
using System.Collections.Generic;
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record WorkTaskDto(
    Guid Id,
    string Title,
    string Description,
    DateTime DueDate,
    WorkTaskStatus Status,
    Guid CreatedByUserId,
    string CreatedByDisplayName,
    DateTime CreatedDate)
{
    public int AssignmentCount { get; init; }
    public int CompletedAssignmentCount { get; init; }
    /// <summary>
    /// Defaults to an empty list, so a task built without assignments never exposes a null
    /// collection.
    /// </summary>
    public IReadOnlyList<WorkTaskAssignmentDto> Assignments { get; init; } = [];
    public IReadOnlyList<CollaborationAttachmentDto> Attachments { get; init; } = [];
    public string? RecurrenceType { get; init; }
    public int? RecurrenceDays { get; init; }
    public DateTime? NextOccurrenceUtc { get; init; }
    public Guid? CurrentUserAssignmentId { get; init; }
    public bool IsCurrentUserCompleted { get; init; }
    public bool CanManage { get; init; }
}

public record CreateWorkTaskDto(string Title, string Description, DateTime DueDate)
{
    public int? RecurrenceDays { get; init; }
    public string? RecurrenceType { get; init; }
    /// <summary>
    /// Starts empty, so callers may leave out any list.
    /// </summary>
    public List<Guid> DocumentIds { get; init; } = [];
    public List<CollaborationUploadDto> Uploads { get; init; } = [];
    public List<Guid> UserIds { get; init; } = [];
    public List<Guid> RoleIds { get; init; } = [];
    public List<Guid> DepartmentIds { get; init; } = [];
}

public record InternalMessageRecipientDto(
    Guid Id,
    Guid RecipientUserId,
    string RecipientDisplayName,
    CollaborationTargetType SourceType,
    string RecipientSourceLabel,
    DateTime? ReadAt)
{
    /// <summary>
    /// Derived from ReadAt, so there is no separate read flag to keep in sync.
    /// </summary>
    public bool IsRead => ReadAt.HasValue;
}
