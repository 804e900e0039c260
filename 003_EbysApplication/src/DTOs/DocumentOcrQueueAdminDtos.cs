/*
 * Immutable records carry OCR queue entries and per-job processing outcomes, pairing the domain
 * job status enum with document identifiers and extracted text.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record DocumentOcrQueueItemDto(
    Guid Id,
    Guid DocumentId,
    string DocumentNumber,
    string Subject,
    DocumentOcrJobStatus Status,
    string? RequestedByFullName,
    DateTime CreatedDate,
    DateTime? CompletedAt,
    string? FailureReason,
    string? ExtractedText,
    string SearchIndexStatus)
{
    /// <summary>
    /// This is init-only rather than positional, so it defaults to zero unless an object
    /// initializer sets it.
    /// </summary>
    public int AttemptCount { get; init; }

    public DateTime? NextAttemptAtUtc { get; init; }
}

public record DocumentOcrProcessingResultDto(
    Guid JobId,
    Guid DocumentId,
    bool Succeeded,
    DocumentOcrJobStatus Status,
    string? Message,
    string? ExtractedText);
