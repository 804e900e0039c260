/*
 * Immutable record describing a document under review, carrying routing identifiers, an action
 * label, return targets and inbox navigation values, all set through init-only properties.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record DocumentReviewDto(Guid WorkItemId, DocumentDto Document, bool IsIncomingRoute, bool IsCurrentUserTurn)
{
    public Guid? SignatoryId { get; init; }
    public Guid? RouteId { get; init; }
    public SignatoryType? SignatoryType { get; init; }
    public InboxActionType InboxActionType { get; init; }
    /// <summary>
    /// Defaults to an empty string, as ReturnTargets below defaults to an empty list, so neither is
    /// null when an initializer leaves it unset.
    /// </summary>
    public string ActionLabel { get; init; } = string.Empty;
    public string CurrentTargetDisplay { get; init; }
    public List<WorkflowReturnTargetDto> ReturnTargets { get; init; } = new();
    public Guid? PreviousWorkItemId { get; init; }
    public Guid? NextWorkItemId { get; init; }
    public int? InboxPosition { get; init; }
    public int InboxItemCount { get; init; }
}
