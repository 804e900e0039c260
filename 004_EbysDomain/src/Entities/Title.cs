namespace Ebys.Domain.Entities;

/// <summary>
/// Ünvan: a title users and organization positions carry.
/// </summary>
public class Title : BaseEntity
{
    public string Name { get; set; } = string.Empty;

    public ICollection<User> Users { get; set; } = new List<User>();
    public ICollection<OrganizationPosition> OrganizationPositions { get; set; } = new List<OrganizationPosition>();

    /// <summary>
    /// A title reads as its name where text is expected, e.g. a user's title in proxy lists; a
    /// missing title gives null.
    /// </summary>
    public static implicit operator string?(Title? title) => title?.Name;
}
