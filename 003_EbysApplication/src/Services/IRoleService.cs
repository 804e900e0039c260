/*
 * Declares role CRUD plus the role-permission matrix.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IRoleService
{
    Task<IEnumerable<RoleDto>> GetAllAsync();
    Task<RoleDetailDto> GetByIdAsync(Guid id);
    Task<RoleDetailDto> CreateAsync(CreateRoleDto dto, string createdBy);
    Task<RoleDetailDto> UpdateAsync(UpdateRoleDto dto, string updatedBy);
    Task DeleteAsync(Guid id, string deletedBy);
    /// <summary>
    /// The role id is optional and defaults to null.
    /// </summary>
    Task<RolePermissionMatrixDto> GetPermissionMatrixAsync(Guid? roleId = null);
    /// <summary>
    /// Receives the role's permission ids as a list, together with an audit name.
    /// </summary>
    Task SavePermissionsAsync(Guid roleId, List<Guid> permissionIds, string updatedBy);
}
