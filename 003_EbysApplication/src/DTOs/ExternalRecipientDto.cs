using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// Read model of an external recipient; HeadingLines are the heading line texts in print order.
/// </summary>
public record ExternalRecipientDto(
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
