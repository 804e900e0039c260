// Stand-in for the KEP (registered e-mail) provider's service, which is not on these machines. It
// takes a package to send as the provider's prepare step does: checks it, builds the MIME message
// that the operator is to sign (sender, recipient, subject, body, the EYP package attached) and
// keeps it as <provider message id>.eml in a folder (setting Stubs:KepFolder, by default
// "ebys-stubs/kep" under the system's temp folder), answering with that id and the message's
// SHA-256. It sends nothing on. It answers to the provider code "PTTKEP", the default of a KEP
// configuration.
using System.Security.Cryptography;
using System.Text;
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Microsoft.Extensions.Configuration;

namespace Ebys.Stubs;

public sealed class KepProviderFolder : IKepProvider
{
    public const string FolderSetting = "Stubs:KepFolder";
    public const string ProviderCode = "PTTKEP";

    public KepProviderFolder(IConfiguration configuration)
    {
        var folder = configuration[FolderSetting];
        Folder = string.IsNullOrWhiteSpace(folder) ? Path.Combine(Path.GetTempPath(), "ebys-stubs", "kep") : folder;
    }

    public string Folder { get; }

    public string Code => ProviderCode;

    public async Task<KepPrepareResultDto> PrepareAsync(KepProviderContextDto context, KepPrepareRequestDto request, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(context.AccountAddress))
            return Failure("ACCOUNT_REQUIRED", "KEP hesap adresi tanımlı değil.");
        if (string.IsNullOrWhiteSpace(request.Recipient) || !request.Recipient.Contains('@'))
            return Failure("INVALID_RECIPIENT", "Alıcı KEP adresi geçersiz.");
        if (request.EypPackage is not { Length: > 0 })
            return Failure("EMPTY_PACKAGE", "Gönderilecek paket boş.");
        if (context.MaximumPackageBytes > 0 && request.EypPackage.Length > context.MaximumPackageBytes)
            return Failure("PACKAGE_TOO_LARGE", $"Paket {context.MaximumPackageBytes} bayt sınırını aşıyor.");

        var messageId = Guid.NewGuid().ToString("N");
        var content = Encoding.UTF8.GetBytes(BuildMime(messageId, context.AccountAddress.Trim(), request));
        Directory.CreateDirectory(Folder);
        await File.WriteAllBytesAsync(Path.Combine(Folder, messageId + ".eml"), content, cancellationToken);
        return new KepPrepareResultDto(true, Convert.ToBase64String(SHA256.HashData(content)), messageId, null, null, content);
    }

    private static KepPrepareResultDto Failure(string code, string message) => new(false, null, null, code, message);

    private static string BuildMime(string messageId, string sender, KepPrepareRequestDto request)
    {
        var boundary = "=_" + messageId;
        var domain = sender[(sender.IndexOf('@') + 1)..];
        var packageName = request.EypPackageId + ".eyp";
        return new StringBuilder()
            .Append("From: ").Append(sender).Append("\r\n")
            .Append("To: ").Append(request.Recipient.Trim()).Append("\r\n")
            .Append("Subject: =?utf-8?B?").Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(request.Subject ?? string.Empty))).Append("?=\r\n")
            .Append("Date: ").Append(DateTimeOffset.UtcNow.ToString("r")).Append("\r\n")
            .Append("Message-ID: <").Append(messageId).Append('@').Append(domain).Append(">\r\n")
            .Append("MIME-Version: 1.0\r\n")
            .Append("Content-Type: multipart/mixed; boundary=\"").Append(boundary).Append("\"\r\n\r\n")
            .Append("--").Append(boundary).Append("\r\n")
            .Append("Content-Type: text/html; charset=utf-8\r\nContent-Transfer-Encoding: base64\r\n\r\n")
            .Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(request.Body ?? string.Empty), Base64FormattingOptions.InsertLineBreaks)).Append("\r\n")
            .Append("--").Append(boundary).Append("\r\n")
            .Append("Content-Type: application/octet-stream; name=\"").Append(packageName).Append("\"\r\n")
            .Append("Content-Transfer-Encoding: base64\r\n")
            .Append("Content-Disposition: attachment; filename=\"").Append(packageName).Append("\"\r\n\r\n")
            .Append(Convert.ToBase64String(request.EypPackage, Base64FormattingOptions.InsertLineBreaks)).Append("\r\n")
            .Append("--").Append(boundary).Append("--\r\n")
            .ToString();
    }
}
