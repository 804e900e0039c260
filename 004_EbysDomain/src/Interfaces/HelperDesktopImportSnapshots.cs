using Ebys.Domain.Entities;

namespace Ebys.Domain.Interfaces;

/// <summary>Masaüstü yardımcıdan içe aktarılan bir dosyanın içerik hariç üst verisi.</summary>
public sealed record HelperDesktopImportFileMetadataSnapshot(
    Guid Id,
    string FileName,
    string FileExtension,
    string ContentType,
    long FileSizeBytes,
    int Order,
    string ContentSha256);

/// <summary>Masaüstü yardımcıdan içe aktarılan dosya grubunun özeti.</summary>
public sealed record HelperDesktopImportBatchSnapshot(
    Guid Id,
    Guid UserId,
    HelperDesktopImportAction Action,
    DateTime ExpiresAtUtc,
    IReadOnlyList<HelperDesktopImportFileMetadataSnapshot> Files);

/// <summary>Masaüstü yardımcıdan içe aktarılan bir dosya, içeriğiyle birlikte.</summary>
public sealed record HelperDesktopImportFileSnapshot(
    Guid Id,
    Guid BatchId,
    Guid UserId,
    HelperDesktopImportAction Action,
    string FileName,
    string FileExtension,
    string ContentType,
    long FileSizeBytes,
    int Order,
    byte[] Content,
    string ContentSha256);
