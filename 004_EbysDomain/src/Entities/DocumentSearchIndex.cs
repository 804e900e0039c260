/*
 * Search text indexed for one document. It has a string status that defaults to "Ready" and an
 * IndexedAt time that defaults to construction time in UTC.
 */
namespace Ebys.Domain.Entities;

public class DocumentSearchIndex : BaseEntity
{
    public Guid DocumentId { get; set; }
    public string SearchText { get; set; } = string.Empty;
    public string Status { get; set; } = "Ready";
    public DateTime IndexedAt { get; set; } = DateTime.UtcNow;
    public string? SourceSummary { get; set; }
    public string? WarningSummary { get; set; }

    public Document Document { get; set; } = null!;
}
