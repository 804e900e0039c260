namespace Ebys.Domain.Entities;

/// <summary>
/// One file of a helper desktop import batch, stored with its content and SHA-256.
/// </summary>
public class HelperDesktopImportFile : BaseEntity
{
    public Guid BatchId { get; set; }
    public string FileName { get; set; } = string.Empty;
    public string FileExtension { get; set; } = string.Empty;
    public string ContentType { get; set; } = string.Empty;
    public long FileSizeBytes { get; set; }
    /// <summary>
    /// Position of the file within its batch.
    /// </summary>
    public int Order { get; set; }
    public byte[] Content { get; set; } = [];
    public string ContentSha256 { get; set; } = string.Empty;

    public HelperDesktopImportBatch Batch { get; set; } = null!;
}
