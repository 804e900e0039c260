/*
 * Record saying whether a KEP message can be signed, with optional details.
 */
namespace Ebys.Application.DTOs;

public record KepSignatureAccessDto(
    bool CanSign,
    Guid KepMessageId,
    Guid? DocumentId,
    string? Subject,
    string? Recipient,
    string? HashBase64,
    string? ErrorMessage);
