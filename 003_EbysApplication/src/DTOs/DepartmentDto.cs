namespace Ebys.Application.DTOs;

/// <summary>
/// A department; in the tree read SubDepartments holds its children, in the flat read it stays
/// empty.
/// </summary>
public record DepartmentDto(
    Guid Id,
    string Name,
    string? Code,
    Guid? ParentDepartmentId,
    Guid? ManagerUserId,
    Guid? ManagerOrganizationPositionId)
{
    public string? ParentDepartmentName { get; init; }
    public string? ManagerFullName { get; init; }
    public List<DepartmentDto> SubDepartments { get; init; } = [];
}
