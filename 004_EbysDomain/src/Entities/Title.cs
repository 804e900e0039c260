namespace Ebys.Domain.Entities;

/// <summary>
/// Ünvan: a title users and organization positions carry.
/// </summary>
public class Title : BaseEntity
{
    public string Name { get; set; } = string.Empty;

    public ICollection<User> Users { get; set; } = new List<User>();
    public ICollection<OrganizationPosition> OrganizationPositions { get; set; } = new List<OrganizationPosition>();
}
