/*
 * Defines a mobile QR login preview record with a masked email and expiry, and an exception
 * carrying a separate Code string beside its message.
 */
using System.Security.Claims;
using Ebys.Application.DTOs;
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public sealed record MobileQrLoginPreview(
    Guid   RequestId,
    Guid   UserId,
    string DisplayName,
    string MaskedEmail,
    DateTime ExpiresAtUtc);

public sealed class MobileQrLoginException : Exception
{
    public MobileQrLoginException(string code, string message) : base(message)
    {
        Code = code;
    }

    public string Code { get; }
}
