namespace Ebys.Domain.Entities;

public class KepMessageArtifact : BaseEntity
{
}
