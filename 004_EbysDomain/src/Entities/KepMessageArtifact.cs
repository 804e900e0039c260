namespace Ebys.Domain.Entities;

/// <summary>
/// One artifact of a KEP message.
/// </summary>
public class KepMessageArtifact : BaseEntity
{
    public Guid KepMessageId { get; set; }

    public KepMessage KepMessage { get; set; } = null!;
}
