/*
 * Holds SMS gateway settings, with every string defaulting to empty. HasPasswordConfigured is a
 * flag kept separate from the Password value itself.
 */
namespace Ebys.Application.DTOs;

public record SmsSettingsDto
{
    public bool IsEnabled { get; set; }
    public string ServiceUrl { get; set; } = string.Empty;
    public string Username { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public bool HasPasswordConfigured { get; set; }
    public string ApiKey { get; set; } = string.Empty;
    public string SenderName { get; set; } = string.Empty;
}
