namespace Ebys.Domain.Entities;

/// <summary>
/// A BaseEntity, so the context maps its Id as never generated.
/// </summary>
public class HelperPairingRequest : BaseEntity
{
}
