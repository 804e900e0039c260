/*
 * Stores a file attached to a document, with its name, extension, content type and size. The file
 * can be held as a path, as inline bytes, or both. It can point to a related document and links to
 * document interests.
 */
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

public class InterestAttachment : BaseEntity
{
    public Guid? DocumentId { get; set; }
    public Guid? RelatedDocumentId { get; set; }
    /// <summary>
    /// Unless set otherwise, an attachment is an UploadedFile with the generic
    /// application/octet-stream content type.
    /// </summary>
    public InterestSourceType SourceType { get; set; } = InterestSourceType.UploadedFile;
    public string FileName { get; set; } = string.Empty;
    public string FileExtension { get; set; } = string.Empty;
    public string ContentType { get; set; } = "application/octet-stream";
    public string? FilePath { get; set; }
    public byte[]? FileContent { get; set; }
    public long FileSizeBytes { get; set; }

    // Aynı dosyanın tekrar eklenmesini tespit etmek için içerik özeti; kullanıcının
    // tekrar yükleme onayı ve gerekçesi birlikte tutulur.
    public string? ContentSha256 { get; set; }
    public bool DuplicateUploadConfirmed { get; set; }
    public string? DuplicateUploadJustification { get; set; }

    public Document? Document { get; set; }
    public Document? RelatedDocument { get; set; }
    public ICollection<DocumentInterest> Interests { get; set; } = new List<DocumentInterest>();
}
