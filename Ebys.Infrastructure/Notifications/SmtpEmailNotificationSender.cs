using System.Net;
using System.Net.Mail;
using System.Text;
using Ebys.Application.DTOs;
using Ebys.Application.Services;

namespace Ebys.Infrastructure.Notifications;

/// <summary>
/// Sends each message as one HTML e-mail over SMTP, with the host, port, SSL flag, sender and
/// credentials of the e-mail sender settings as they are at the time of the send. When sending is
/// disabled or the settings are incomplete it throws InvalidOperationException: the callers catch
/// and record a failed send, and a message is never reported as sent when it was not.
/// </summary>
public sealed class SmtpEmailNotificationSender : IEmailNotificationSender
{
    private readonly ISystemSettingService _systemSettingService;

    public SmtpEmailNotificationSender(ISystemSettingService systemSettingService)
    {
        _systemSettingService = systemSettingService;
    }

    public async Task SendAsync(SendEmailMessageDto message, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(message);
        if (string.IsNullOrWhiteSpace(message.ToEmail))
            throw new ArgumentException("Alıcı e-posta adresi boş olamaz.", nameof(message));

        var settings = await _systemSettingService.GetEmailSenderSettingsAsync(includePassword: true);
        if (!settings.IsEnabled)
            throw new InvalidOperationException("E-posta gönderimi sistem ayarlarında kapalı.");
        if (string.IsNullOrWhiteSpace(settings.SmtpHost))
            throw new InvalidOperationException("SMTP sunucusu tanımlı değil.");
        if (string.IsNullOrWhiteSpace(settings.FromAddress))
            throw new InvalidOperationException("Gönderen e-posta adresi tanımlı değil.");

        using var mail = new MailMessage
        {
            From = new MailAddress(settings.FromAddress.Trim(), string.IsNullOrWhiteSpace(settings.FromName) ? null : settings.FromName.Trim(), Encoding.UTF8),
            Subject = message.Subject ?? string.Empty,
            SubjectEncoding = Encoding.UTF8,
            Body = message.HtmlBody ?? string.Empty,
            BodyEncoding = Encoding.UTF8,
            IsBodyHtml = true
        };
        mail.To.Add(new MailAddress(message.ToEmail.Trim()));

        using var client = new SmtpClient(settings.SmtpHost.Trim(), settings.SmtpPort)
        {
            EnableSsl = settings.EnableSsl,
            DeliveryMethod = SmtpDeliveryMethod.Network,
            UseDefaultCredentials = false
        };
        // Without a user name the server is used without authentication.
        if (!string.IsNullOrWhiteSpace(settings.UserName))
            client.Credentials = new NetworkCredential(settings.UserName, settings.Password);
        await client.SendMailAsync(mail, cancellationToken);
    }
}
