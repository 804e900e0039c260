using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

/// <summary>Giris matematik dogrulamasi icin imzali meydan okuma uretimi/dogrulamasi.</summary>
public interface ICaptchaChallengeService
{
    /// <summary>
    /// The token returned with the challenge must come back with the answer. Validate needs both.
    /// </summary>
    CaptchaChallengeDto Generate();
    /// <summary>
    /// Returns false on a wrong answer instead of throwing.
    /// </summary>
    bool Validate(string token, string answer);
}
