/*
 * Immutable records for document history: flow steps tagged with a state, and timestamped timeline
 * entries with an optional note.
 */
namespace Ebys.Application.DTOs;

public record DocumentHistoryFlowStepDto(
    string Title,
    string Subtitle,
    string Meta,
    DocumentHistoryStepState State);

public record DocumentHistoryTimelineItemDto(
    DateTime OccurredAt,
    string Title,
    string PerformedBy,
    string Target,
    string? Note);
