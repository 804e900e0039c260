namespace Ebys.Domain.Entities.Archive;

/// <summary>
/// A BaseEntity, so the context maps its Id as never generated.
/// </summary>
public class ArchiveSecurityClassification : BaseEntity
{
}
