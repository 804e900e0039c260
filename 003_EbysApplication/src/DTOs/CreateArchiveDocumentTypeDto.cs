/*
 * Creation input where IsActive defaults to true and SortOrder to zero when omitted.
 */
namespace Ebys.Application.DTOs;

public sealed record CreateArchiveDocumentTypeDto(
    string Code,
    string Name,
    string? Description,
    bool IsActive = true,
    int SortOrder = 0);
