/*
 * Issues a small addition puzzle and seals its answer and a ten-minute expiry into a
 * data-protected token that the client sends back with its answer. Validate unprotects the token,
 * checks the expiry and compares the answer. Nothing is stored on the server, so both methods
 * depend on the same protector purpose.
 */
using Ebys.Application.DTOs;
using Microsoft.AspNetCore.DataProtection;

namespace Ebys.Application.Services;

public class CaptchaChallengeService : ICaptchaChallengeService
{
    private readonly IDataProtector _protector;

    public CaptchaChallengeService(IDataProtectionProvider dataProtectionProvider)
    {
        _protector = dataProtectionProvider.CreateProtector("Ebys.Captcha.v1");
    }

    public CaptchaChallengeDto Generate()
    {
        // Next(1, 10) returns 1 to 9, so sums range from 2 to 18. For example, 4 + 7 seals
        // "11|<unix seconds>".
        var left = Random.Shared.Next(1, 10);
        var right = Random.Shared.Next(1, 10);
        var expected = left + right;
        var expiresAt = DateTimeOffset.UtcNow.AddMinutes(10).ToUnixTimeSeconds();
        var token = _protector.Protect($"{expected}|{expiresAt}");
        return new CaptchaChallengeDto($"{left} + {right} = ?", token);
    }

    public bool Validate(string? token, string? answer)
    {
        if (string.IsNullOrWhiteSpace(token) || string.IsNullOrWhiteSpace(answer))
            return false;

        try
        {
            // Unprotect throws on tampered tokens or tokens from another purpose, and the catch
            // below turns that into false.
            var raw = _protector.Unprotect(token);
            var parts = raw.Split('|', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2 || !long.TryParse(parts[1], out var expiresAt)) return false;
            if (DateTimeOffset.UtcNow > DateTimeOffset.FromUnixTimeSeconds(expiresAt)) return false;
            // The comparison is ordinal and exact after trimming, so " 11 " passes but "011"
            // fails.
            return string.Equals(parts[0], answer.Trim(), StringComparison.Ordinal);
        }
        catch
        {
            return false;
        }
    }
}
