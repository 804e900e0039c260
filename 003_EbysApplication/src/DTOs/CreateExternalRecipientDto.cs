using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// Input for a new recipient; a new recipient starts out active.
/// </summary>
public record CreateExternalRecipientDto(
    string Name,
    ExternalRecipientType RecipientType,
    List<string> HeadingLines,
    string? PhoneNumber,
    string? Address,
    string? KepAddress,
    string? Email,
    string? AuthorizedPersonName);
