/*
 * Extraction output records. The index record carries the same fields as the extraction result,
 * plus the DocumentId they belong to.
 */
namespace Ebys.Application.DTOs;

public record ContentExtractionResultDto(
    string SearchText,
    string SourceSummary,
    string Status,
    string? WarningSummary,
    DateTime IndexedAt);

public record DocumentSearchIndexDto(
    Guid DocumentId,
    string SearchText,
    string SourceSummary,
    string Status,
    string? WarningSummary,
    DateTime IndexedAt);
