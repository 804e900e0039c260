/*
 * Grants one user two separate rights on a KEP configuration, to operate it and to send through
 * it. Both rights are off by default.
 */
namespace Ebys.Domain.Entities;

public class KepUserAuthorization : BaseEntity
{
    public Guid KepConfigurationId { get; set; }
    public Guid UserId { get; set; }
    public bool CanOperate { get; set; }
    public bool CanSend { get; set; }

    public KepConfiguration KepConfiguration { get; set; } = null!;
    public User User { get; set; } = null!;
}
