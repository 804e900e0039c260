/*
 * Stores one hashed refresh token of a session, with idle and absolute expiries, consume and
 * revoke timestamps, links to a parent and a replacement token, and a family id shared by related
 * tokens.
 */
namespace Ebys.Domain.Entities;

public sealed class RefreshToken : BaseEntity
{
    public Guid SessionId { get; set; }
    public Guid FamilyId { get; set; }
    public Guid? ParentTokenId { get; set; }
    public string TokenHash { get; set; } = string.Empty;
    public DateTime IdleExpiresAtUtc { get; set; }
    public DateTime AbsoluteExpiresAtUtc { get; set; }
    public DateTime? ConsumedAtUtc { get; set; }
    public Guid? ReplacedByTokenId { get; set; }
    public DateTime? RevokedAtUtc { get; set; }
    public string? RevocationReason { get; set; }

    public UserSession Session { get; set; } = null!;
    public RefreshToken? ParentToken { get; set; }
}
