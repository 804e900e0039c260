namespace Ebys.Domain.Entities.Archive;

/// <summary>
/// One page result of an OCR job.
/// </summary>
public class ArchiveOcrPageResult : BaseEntity
{
    public Guid OcrJobId { get; set; }
    public ArchiveOcrJob? OcrJob { get; set; }
}
