/*
 * Declares asynchronous department reads, a manager lookup, and create, update and delete calls,
 * each write carrying a createdBy, updatedBy or deletedBy string.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IDepartmentService
{
    Task<IEnumerable<DepartmentDto>> GetTreeAsync();
    Task<IEnumerable<DepartmentDto>> GetAllFlatAsync();
    /// <summary>
    /// departmentId defaults to null, so callers may omit it.
    /// </summary>
    Task<IEnumerable<UserSelectDto>> GetAssignableManagersAsync(Guid? departmentId = null);
    Task<DepartmentDto> CreateAsync(CreateDepartmentDto dto, string createdBy);
    Task<DepartmentDto> UpdateAsync(UpdateDepartmentDto dto, string updatedBy);
    Task DeleteAsync(Guid id, string deletedBy);
}
