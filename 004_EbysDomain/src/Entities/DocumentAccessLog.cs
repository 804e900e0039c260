/*
 * Records that a user accessed a document in a given way, optionally under a specific user
 * position and with a free-text note.
 */
namespace Ebys.Domain.Entities;

using Ebys.Domain.Enums;

public class DocumentAccessLog : BaseEntity
{
    public Guid DocumentId { get; set; }
    public Guid UserId { get; set; }
    public Guid? UserPositionId { get; set; }
    public DocumentAccessType AccessType { get; set; }
    public string? Note { get; set; }

    public Document Document { get; set; } = null!;
    public User User { get; set; } = null!;
    public UserPosition? UserPosition { get; set; }
}
