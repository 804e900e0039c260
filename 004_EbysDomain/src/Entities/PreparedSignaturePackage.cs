/*
 * Stores a signature package built for one document, session and actor, with its content bytes and
 * hash text, an expiry, consumed and cancelled timestamps, and an optional external transaction
 * id.
 */
namespace Ebys.Domain.Entities;

public sealed class PreparedSignaturePackage : BaseEntity
{
    public Guid DocumentId { get; set; }
    public Guid SessionId { get; set; }
    public Guid ActorUserId { get; set; }
    public Guid? ActorUserPositionId { get; set; }
    public byte[] PackageContent { get; set; } = [];
    public string Sha256Hash { get; set; } = string.Empty;
    public DateTime ExpiresAtUtc { get; set; }
    public DateTime? ConsumedAtUtc { get; set; }
    public DateTime? CancelledAtUtc { get; set; }
    public string? ExternalTransactionId { get; set; }
}
