using FluentValidation;

namespace Ebys.Application.DTOs;

/// <summary>
/// Giriş işleminde gösterilen doğrulama sorusu ve ona ait belirteç.
/// </summary>
public record CaptchaChallengeDto(string Question, string Token);
