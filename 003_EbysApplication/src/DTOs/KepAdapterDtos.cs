/*
 * Immutable records that carry data to and from a KEP adapter: a hash to sign, a completion
 * result, remote message listings, downloaded content parts and evidence entries.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record KepPrepareForSignatureDto(Guid KepMessageId, string HashBase64, string HashAlgorithm, string? ProviderMessageId);
/// <summary>
/// SentContent is optional and stays null unless the caller passes it.
/// </summary>
public record KepCompleteResultDto(bool Success, string? KepId, string? ErrorCode, string? ErrorMessage, byte[]? SentContent = null);
public record KepRemoteMessageDto(string KepId, string KepSequenceNumber, string OriginalMessageId, string Sender, string Subject, KepMessageType MessageType);
public record KepDownloadedContentDto(IReadOnlyList<byte[]> Parts);
public record KepEvidenceDto(string? Id, int? TypeCode, string? Description, DateTime? OccurredAtUtc, string? Provider);
