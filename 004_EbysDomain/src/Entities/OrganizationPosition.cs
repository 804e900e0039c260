/*
 * Describes one slot in the organization chart. It links a department, a position and an optional
 * title, and can point to a manager slot of the same type, so slots can form a tree.
 */
namespace Ebys.Domain.Entities;

public class OrganizationPosition : BaseEntity
{
	/// <summary>DB'de UNIQUE değildir; servis katmanı benzersizliği garanti eder.</summary>
	public string Code { get; set; } = string.Empty;
	public string DisplayName { get; set; } = string.Empty;
	public Guid DepartmentId { get; set; }
	public Guid? TitleId { get; set; }
	public Guid PositionId { get; set; }
	/// <summary>
	/// A null value leaves this slot without a manager slot above it.
	/// </summary>
	public Guid? ManagerOrganizationPositionId { get; set; }
	public bool IsActive { get; set; } = true;
	public byte[] RowVersion { get; set; } = [];

	public Department Department { get; set; } = null!;
	public Title? Title { get; set; }
	public Position Position { get; set; } = null!;
	public OrganizationPosition? ManagerOrganizationPosition { get; set; }
	public ICollection<OrganizationPosition> SubordinatePositions { get; set; } = [];
	public ICollection<UserPosition> UserPositions { get; set; } = [];
}
