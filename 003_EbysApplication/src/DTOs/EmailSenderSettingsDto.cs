namespace Ebys.Application.DTOs;

/// <summary>
/// SMTP sender settings. The password is only filled when read with includePassword; the
/// HasPasswordConfigured flag tells whether one is stored.
/// </summary>
public record EmailSenderSettingsDto
{
    public bool IsEnabled { get; set; }
    public string SmtpHost { get; set; } = string.Empty;
    public int SmtpPort { get; set; } = 587;
    public bool EnableSsl { get; set; } = true;
    public string UserName { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public bool HasPasswordConfigured { get; set; }
    public string FromAddress { get; set; } = string.Empty;
    public string FromName { get; set; } = string.Empty;
}
