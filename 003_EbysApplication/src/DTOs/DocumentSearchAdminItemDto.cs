/*
 * An immutable record pairs a document's search-index state and summaries with the identifier and
 * status of any active OCR job.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record DocumentSearchAdminItemDto(
    Guid DocumentId,
    string DocumentNumber,
    string Subject,
    DocumentType DocumentType,
    string SearchIndexStatus,
    string? SearchWarningSummary,
    string? SearchSourceSummary,
    DateTime? SearchIndexedAt,
    bool HasActiveOcrJob,
    Guid? ActiveOcrJobId,
    string? ActiveOcrJobStatus);
