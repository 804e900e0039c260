/*
 * Defines two positional records: a KEP send outcome with nullable id, error and time fields, and
 * stored signature package data.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public record KepSendResultDto(
    bool Success,
    Guid? KepMessageId,
    string? KepId,
    string? ErrorMessage,
    DateTime? SentAt);

/// <summary>
/// Record equality compares Content by array reference, not by byte contents.
/// </summary>
public sealed record SignaturePackageData(
    Guid Id,
    Guid DocumentId,
    Guid SessionId,
    Guid ActorUserId,
    Guid? ActorUserPositionId,
    byte[] Content,
    string Sha256Hash,
    DateTime ExpiresAtUtc,
    bool IsConsumed,
    bool IsCancelled);
