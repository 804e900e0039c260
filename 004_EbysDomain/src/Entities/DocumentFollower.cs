/*
 * Links a user to a document they follow, through two required foreign keys.
 */
namespace Ebys.Domain.Entities;

public class DocumentFollower : BaseEntity
{
    public Guid DocumentId { get; set; }
    public Guid UserId { get; set; }

    public Document Document { get; set; } = null!;
    public User User { get; set; } = null!;
}
