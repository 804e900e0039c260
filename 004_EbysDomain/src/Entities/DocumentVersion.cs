namespace Ebys.Domain.Entities;

/// <summary>
/// One snapshot row per document version; VersionNo numbers the versions of the same DocumentId.
/// </summary>
public class DocumentVersion : BaseEntity
{
    public Guid DocumentId { get; set; }
    public int VersionNo { get; set; }
    /// <summary>
    /// Holds only the document text, while SnapshotJson can also hold metadata, recipients and
    /// signatures.
    /// </summary>
    public string Content { get; set; } = string.Empty;   // Snapshot at this version
    public string? ChangeNote { get; set; }

    /// <summary>
    /// Gonderim zamaninda alinan tam durum kaydi: belge metni + metadata degerleri + adres satirlari
    /// + alici listesi + e-imzalarin ozetini kapsayan JSON. Yazi taslakken bos kalir.
    /// </summary>
    public string? SnapshotJson { get; set; }

    /// <summary>
    /// Metadata deger anlik goruntusu (JSON object: key -> deger). Legacy versiyonlar null kalir.
    /// </summary>
    public string? MetadataSnapshotJson { get; set; }

    /// <summary>
    /// Snapshot'in eksiksiz olup olmadigini belirtir. Eski kayitlar false kalir.
    /// </summary>
    public bool IsSnapshotComplete { get; set; }

    public Document Document { get; set; } = null!;
}
