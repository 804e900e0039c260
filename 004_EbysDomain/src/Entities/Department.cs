/*
 * Department in a self-referencing tree. ParentDepartmentId points up and SubDepartments lists the
 * children. A manager can be given as a user, as an organization position, or as both, and each of
 * these is optional.
 */
namespace Ebys.Domain.Entities;

public class Department : BaseEntity
{
    public string Name { get; set; } = string.Empty;
    public string? Code { get; set; }
    public Guid? ParentDepartmentId { get; set; }
    public Guid? ManagerUserId { get; set; }
    public Guid? ManagerOrganizationPositionId { get; set; }
    public Department? ParentDepartment { get; set; }
    public User? ManagerUser { get; set; }
    public OrganizationPosition? ManagerOrganizationPosition { get; set; }
    /// <summary>
    /// Collections start as empty lists, so entries can be added without a null check.
    /// </summary>
    public ICollection<Department> SubDepartments { get; set; } = new List<Department>();
    public ICollection<User> Users { get; set; } = new List<User>();
    public ICollection<OrganizationPosition> OrganizationPositions { get; set; } = new List<OrganizationPosition>();
}
