/*
 * Carries one inbox row for a work item on a document: the positional values are required when it
 * is built, and the init-only properties below are optional extras set through an object
 * initializer.
 */
using System;
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record InboxItemDto(
    Guid WorkItemId,
    Guid DocumentId,
    string DocumentNumber,
    string Subject,
    string OwnerFullName,
    DocumentType DocumentType,
    ConfidentialityLevel ConfidentialityLevel,
    InboxActionType InboxActionType,
    string ActionLabel,
    string ReviewUrl,
    DateTime CreatedDate
)
{
    public int? Order { get; init; }
    public string? CurrentTargetDisplay { get; init; }
    public bool AllowBulkApproval { get; init; }
    public DateTime? DeadlineAtUtc { get; init; }
    public DocumentDeadlineState DeadlineState { get; init; }
    public int? DeadlineDaysRemaining { get; init; }
    /// <summary>
    /// Defaults to Normal when an initializer leaves it unset.
    /// </summary>
    public DocumentPriority Priority { get; init; } = DocumentPriority.Normal;
    public DocumentRouteType? RouteType { get; init; }
}
