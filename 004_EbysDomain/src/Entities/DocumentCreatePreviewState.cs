/*
 * JSON payload for a user's document-creation preview, with the UTC time of the last preview
 * defaulting to construction time.
 */
namespace Ebys.Domain.Entities;

public class DocumentCreatePreviewState : BaseEntity
{
    public Guid UserId { get; set; }
    public string PayloadJson { get; set; } = "{}";
    public DateTime LastPreviewedAtUtc { get; set; } = DateTime.UtcNow;

    public User User { get; set; } = null!;
}
