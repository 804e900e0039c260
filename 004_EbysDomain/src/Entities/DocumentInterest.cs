/*
 * One entry in a document's interest list, holding text, a position that defaults to 1, and
 * optional links to another document and to an interest attachment.
 */
namespace Ebys.Domain.Entities;

public class DocumentInterest : BaseEntity
{
    public Guid DocumentId { get; set; }
    public string Text { get; set; } = string.Empty;
    public int Order { get; set; } = 1;
    public Guid? RelatedDocumentId { get; set; }
    public Guid? InterestAttachmentId { get; set; }
    /// <summary>
    /// Other name for Text.
    /// </summary>
    public string DisplayText => Text;

    // Navigation
    public Document Document { get; set; } = null!;
    /// <summary>
    /// A second navigation to Document, separate from the owning Document above, and backed by
    /// RelatedDocumentId.
    /// </summary>
    public Document? RelatedDocument { get; set; }
    public InterestAttachment? InterestAttachment { get; set; }
}
