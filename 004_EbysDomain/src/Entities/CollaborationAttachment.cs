/*
 * Attachment record that can belong to a work task, an internal message or a document through
 * three optional foreign keys, with its name, type, size and bytes stored inline.
 */
namespace Ebys.Domain.Entities;

public class CollaborationAttachment : BaseEntity
{
    public Guid? WorkTaskId { get; set; }
    public Guid? InternalMessageId { get; set; }
    public Guid? DocumentId { get; set; }

    public string FileName { get; set; } = string.Empty;
    /// <summary>
    /// Content type falls back to a generic binary type until a caller sets one.
    /// </summary>
    public string ContentType { get; set; } = "application/octet-stream";
    public long FileSizeBytes { get; set; }
    public byte[]? Content { get; set; }

    // Navigation
    public WorkTask? WorkTask { get; set; }
    public InternalMessage? InternalMessage { get; set; }
    public Document? Document { get; set; }
}
