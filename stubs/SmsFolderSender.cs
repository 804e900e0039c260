// Stand-in for the SMS gateway of the institution's operator, which is not on these machines.
// Each message is written, instead of being sent, to one text file in a folder: setting
// Stubs:SmsFolder, by default "ebys-stubs/sms" under the system's temp folder.
using System.Text;
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Microsoft.Extensions.Configuration;

namespace Ebys.Stubs;

public sealed class SmsFolderSender : ISmsNotificationSender
{
    public const string FolderSetting = "Stubs:SmsFolder";

    public SmsFolderSender(IConfiguration configuration)
    {
        var folder = configuration[FolderSetting];
        Folder = string.IsNullOrWhiteSpace(folder) ? Path.Combine(Path.GetTempPath(), "ebys-stubs", "sms") : folder;
    }

    public string Folder { get; }

    public async Task SendAsync(SendSmsMessageDto message, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(message);
        if (string.IsNullOrWhiteSpace(message.PhoneNumber))
            throw new ArgumentException("SMS için telefon numarası zorunludur.", nameof(message));

        Directory.CreateDirectory(Folder);
        var path = Path.Combine(Folder, $"{DateTime.UtcNow:yyyyMMddHHmmssfff}-{Guid.NewGuid():N}.txt");
        await File.WriteAllTextAsync(path, $"To: {message.PhoneNumber.Trim()}\r\n\r\n{message.Message}", new UTF8Encoding(false), cancellationToken);
    }
}
