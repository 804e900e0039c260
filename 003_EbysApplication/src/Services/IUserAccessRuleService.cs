/*
 * Declares CRUD for user access rules. Update takes the id apart from the save DTO.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IUserAccessRuleService
{
    Task<IReadOnlyList<UserAccessRuleDto>> GetAllAsync();
    Task CreateAsync(SaveUserAccessRuleDto dto, string createdBy);
    Task UpdateAsync(Guid id, SaveUserAccessRuleDto dto, string updatedBy);
    Task DeleteAsync(Guid id, string deletedBy);
}
