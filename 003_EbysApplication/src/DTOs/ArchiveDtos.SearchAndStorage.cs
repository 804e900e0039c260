/*
 * Records for archive search results and storage connection settings; the read settings only flag
 * whether a password exists, while the save variant carries one and masks it in its text form.
 */
using System.Text;
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public sealed record ArchiveSearchResultDto(ArchivePageDto<ArchiveDocumentDto> Page, bool IsFullTextResult);

/// <summary>Redakte edilmiş arşiv depolama ayarları. Parola üretilmiyor veya taşınmıyor.</summary>
public record ArchiveStorageSettingsDto
{
    public string Provider { get; init; } = "Local";
    public string Host { get; init; } = string.Empty;
    public int Port { get; init; } = 21;
    public string Username { get; init; } = string.Empty;
    public string HostKeyFingerprint { get; init; } = string.Empty;
    public string Encryption { get; init; } = "Explicit";
    public string RootPath { get; init; } = "/archive";
    public string Bucket { get; init; } = "ebys-archive-quarantine";
    public int ConnectTimeoutSeconds { get; init; } = 15;
    public int ReadTimeoutSeconds { get; init; } = 60;
    /// <summary>
    /// The default limit is 100 MiB, which is 104,857,600 bytes.
    /// </summary>
    public long MaxFileSizeBytes { get; init; } = 100L * 1024 * 1024;
    public bool HasPasswordConfigured { get; init; }
}

public record SaveArchiveStorageSettingsDto : ArchiveStorageSettingsDto
{
    public string? Password { get; init; }

    /// <summary>
    /// Overriding PrintMembers changes the generated ToString: a set password prints as "***" and a
    /// null one prints as empty.
    /// </summary>
    protected override bool PrintMembers(StringBuilder builder)
    {
        // The separator is added only if the base wrote members; returning true reports that
        // members were written.
        if (base.PrintMembers(builder))
        {
            builder.Append(", ");
        }
        builder.Append("Password = ");
        builder.Append(Password is null ? string.Empty : "***");
        return true;
    }
}

public sealed record ArchiveStorageTestResult(bool Success, string Message);
