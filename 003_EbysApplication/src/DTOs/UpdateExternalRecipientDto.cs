/*
 * Input record for updating an external recipient found by Id, with its heading lines, contact
 * fields and active flag.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record UpdateExternalRecipientDto(
    Guid Id,
    string Name,
    ExternalRecipientType RecipientType,
    List<string> HeadingLines,
    string? PhoneNumber,
    string? Address,
    string? KepAddress,
    string? Email,
    string? AuthorizedPersonName,
    bool IsActive);
