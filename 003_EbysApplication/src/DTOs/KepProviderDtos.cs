/*
 * Positional records carry KEP provider data: a provider's description and endpoints, one
 * connection's context, a connection-test outcome, and the request and result of preparing an EYP
 * package.
 */
namespace Ebys.Application.DTOs;

public record KepProviderDescriptorDto(
    string Code,
    string DisplayName,
    IReadOnlyList<KepProviderFieldDto> RequiredFields,
    string TestEndpoint,
    string ProductionEndpoint);

public record KepProviderContextDto(
    string Endpoint,
    string AccountAddress,
    IReadOnlyDictionary<string, string> Settings,
    int MaximumPackageBytes);

public record KepConnectionTestResultDto(
    bool Success,
    IReadOnlyList<string> Directories,
    string? Balance,
    long? Quota,
    string? ErrorCode,
    string? ErrorMessage);

public record KepPrepareRequestDto(
    string Recipient,
    string? Subject,
    string? Body,
    string EypPackageId,
    byte[] EypPackage);

/// <summary>
/// PreparedContent defaults to null, so callers may omit it; record equality compares its byte
/// array by reference, not content.
/// </summary>
public record KepPrepareResultDto(
    bool Success,
    string? MimeHashBase64,
    string? ProviderMessageId,
    string? ErrorCode,
    string? ErrorMessage,
    byte[]? PreparedContent = null);
