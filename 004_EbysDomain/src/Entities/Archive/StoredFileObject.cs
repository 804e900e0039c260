using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities.Archive;

/// <summary>
/// One stored binary in object storage. Clean objects with the same SHA-256 and length are shared
/// by several archive files and document attachments.
/// </summary>
public class StoredFileObject : BaseEntity
{
    public string StorageProvider { get; set; } = string.Empty;
    public string BucketName { get; set; } = string.Empty;
    public string ObjectKey { get; set; } = string.Empty;
    public string OriginalFileName { get; set; } = string.Empty;
    public string Extension { get; set; } = string.Empty;
    public string ContentType { get; set; } = string.Empty;
    public long Length { get; set; }
    public string Sha256Hash { get; set; } = string.Empty;
    /// <summary>
    /// Quarantined until inspection sets the result; ScanMessage and ScannedAtUtc record it.
    /// </summary>
    public StoredFileStatus Status { get; set; } = StoredFileStatus.Quarantined;
    public string? ScanMessage { get; set; }
    public DateTime? ScannedAtUtc { get; set; }
}
