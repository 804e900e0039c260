namespace Ebys.Domain.Entities;

using Ebys.Domain.Enums;

/// <summary>
/// Frozen file for one revision of a document. It stores the bytes, a SHA-256 hash string and a
/// JSON metadata snapshot, which defaults to an empty object.
/// </summary>
public class DocumentArtifact : BaseEntity
{
    public Guid DocumentId { get; set; }
    public int RevisionNumber { get; set; }
    public DocumentArtifactKind ArtifactKind { get; set; }
    public string FileName { get; set; } = string.Empty;
    public string ContentType { get; set; } = "application/pdf";
    public long FileSizeBytes { get; set; }
    public byte[] FileContent { get; set; } = Array.Empty<byte>();
    public string Sha256Hash { get; set; } = string.Empty;
    public string MetadataSnapshotJson { get; set; } = "{}";
    /// <summary>
    /// FrozenAt defaults to the UTC time the object is constructed, not the time it is saved.
    /// </summary>
    public DateTime FrozenAt { get; set; } = DateTime.UtcNow;

    public Document Document { get; set; } = null!;
}
