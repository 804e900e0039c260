/*
 * Immutable records that carry a document's history to callers: header fields, flow steps,
 * timeline items and an optional graph. Edges point at nodes through Source and Target, which hold
 * node Id strings.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// Lane defaults to 0 when the caller omits it.
/// </summary>
public record DocumentHistoryGraphNodeDto(
    string Id,
    DocumentHistoryGraphNodeType Type,
    DocumentHistoryGraphNodeStatus Status,
    string Title,
    string User,
    DateTime? Date,
    string Detail,
    int Lane = 0);

public record DocumentHistoryGraphEdgeDto(
    string Id,
    string Source,
    string Target,
    bool IsParallel = false);

public record DocumentHistoryGraphDto(
    List<DocumentHistoryGraphNodeDto> Nodes,
    List<DocumentHistoryGraphEdgeDto> Edges);

public record DocumentHistoryDto(
    Guid DocumentId,
    string DocumentNumber,
    string Subject,
    DocumentType DocumentType,
    DocumentStatus Status,
    string OwnerFullName,
    DateTime CreatedDate,
    List<DocumentHistoryFlowStepDto> FlowSteps,
    List<DocumentHistoryTimelineItemDto> TimelineItems)
{
    /// <summary>
    /// Graph sits outside the positional constructor, so it stays null unless it is set through an
    /// object initializer or a with-expression.
    /// </summary>
    public DocumentHistoryGraphDto? Graph { get; init; }
}
