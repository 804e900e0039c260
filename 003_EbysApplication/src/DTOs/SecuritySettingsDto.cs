/*
 * Holds login and session security settings as a record with settable properties and defaults, so
 * two instances compare equal when every property matches.
 */
namespace Ebys.Application.DTOs;

public record SecuritySettingsDto
{
    public bool EnforceSingleSession { get; set; } = true;
    /// <summary>
    /// The default timeout of 480 minutes is eight hours.
    /// </summary>
    public int SessionTimeoutMinutes { get; set; } = 480;
    public bool EnableCaptchaOnEveryLogin { get; set; } = false;
    public bool EnableCaptchaAfterFailedAttempts { get; set; } = true;
    /// <summary>
    /// The default captcha threshold of 3 is below the auto-block threshold of 6, but the record
    /// does not check that order or any range.
    /// </summary>
    public int FailedAttemptCaptchaThreshold { get; set; } = 3;
    public int FailedAttemptAutoBlockThreshold { get; set; } = 6;
    public int TemporaryBlockMinutes { get; set; } = 30;

    /// <summary>
    /// LAN and WAN variants repeat the general settings with the same defaults.
    /// </summary>
    public bool EnableCaptchaOnEveryLoginLan { get; set; } = false;
    public bool EnableCaptchaOnEveryLoginWan { get; set; } = false;
    public bool EnableCaptchaAfterFailedAttemptsLan { get; set; } = true;
    public bool EnableCaptchaAfterFailedAttemptsWan { get; set; } = true;
    public int FailedAttemptCaptchaThresholdLan { get; set; } = 3;
    public int FailedAttemptCaptchaThresholdWan { get; set; } = 3;
    public int FailedAttemptAutoBlockThresholdLan { get; set; } = 6;
    public int FailedAttemptAutoBlockThresholdWan { get; set; } = 6;
    public int TemporaryBlockMinutesLan { get; set; } = 30;
    public int TemporaryBlockMinutesWan { get; set; } = 30;

    /// <summary>
    /// Both IP lists are plain strings that start non-null; nothing here parses them.
    /// </summary>
    public string AllowedIpAddresses { get; set; } = string.Empty;
    public string BlockedIpAddresses { get; set; } = string.Empty;
}
