/*
 * File attached to a document. It carries a name, extension, content type, size, a role that
 * defaults to Supplementary, and an order that starts at 1.
 */
namespace Ebys.Domain.Entities;

using Ebys.Domain.Entities.Archive;
using Ebys.Domain.Enums;

public class DocumentAttachment : BaseEntity
{
    public Guid DocumentId { get; set; }
    public string FileName { get; set; } = string.Empty;
    public string FilePath { get; set; } = string.Empty;
    /// <summary>
    /// The bytes can be inline in FileContent, referenced through StoredFileObjectId, or located by
    /// FilePath. The class itself does not require any one of these.
    /// </summary>
    public Guid? StoredFileObjectId { get; set; }
    public byte[]? FileContent { get; set; }
    public string FileExtension { get; set; } = string.Empty;
    public string? Description { get; set; }
    public long FileSizeBytes { get; set; }
    public int Order { get; set; } = 1;
    public string ContentType { get; set; } = string.Empty;
    public AttachmentRole AttachmentRole { get; set; } = AttachmentRole.Supplementary;
    public string? ContentSha256 { get; set; }
    /// <summary>
    /// Defaults to false, and the justification text stays null unless set. The content hash beside
    /// them is also optional.
    /// </summary>
    public bool DuplicateUploadConfirmed { get; set; }
    public string? DuplicateUploadJustification { get; set; }

    public Document Document { get; set; } = null!;
    public StoredFileObject? StoredFileObject { get; set; }
}
