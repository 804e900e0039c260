/*
 * Update input that pairs the target Id and an ETag with replacement values.
 */
namespace Ebys.Application.DTOs;

public sealed record UpdateArchiveDocumentTypeDto(
    Guid Id,
    string Code,
    string Name,
    string? Description,
    bool IsActive,
    int SortOrder,
    string ETag);
