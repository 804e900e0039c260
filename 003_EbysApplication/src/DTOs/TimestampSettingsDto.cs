namespace Ebys.Application.DTOs;

/// <summary>
/// Timestamp server settings. The password is only filled when read with includePassword; the
/// HasPasswordConfigured flag tells whether one is stored.
/// </summary>
public record TimestampSettingsDto
{
    public bool IsEnabled { get; set; }
    public string ServerUrl { get; set; } = string.Empty;
    public string CustomerNumber { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public bool HasPasswordConfigured { get; set; }
}
