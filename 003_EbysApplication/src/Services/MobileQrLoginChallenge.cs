namespace Ebys.Application.Services;

/// <summary>
/// A new QR sign-in challenge; Code is the plain secret shown in the QR code, only its hash is
/// stored.
/// </summary>
public sealed record MobileQrLoginChallenge(
    Guid RequestId,
    string Code,
    DateTime ExpiresAtUtc);
