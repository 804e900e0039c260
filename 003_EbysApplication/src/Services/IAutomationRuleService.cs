/*
 * Institution rules are listed without a user, and personal rules per user. Single reads and all
 * writes take canEditInstitution, a flag computed by the caller rather than looked up from a
 * permission name. GetByIdAsync returns null when nothing is found.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IAutomationRuleService
{
    Task<IEnumerable<AutomationRuleDto>> GetInstitutionRulesAsync();
    Task<IEnumerable<AutomationRuleDto>> GetPersonalRulesAsync(Guid userId);
    Task<AutomationRuleDto?> GetByIdAsync(Guid id, Guid currentUserId, bool canEditInstitution);
    Task<AutomationRuleDto> CreateAsync(CreateAutomationRuleDto dto, Guid currentUserId, string createdBy, bool canEditInstitution);
    Task<AutomationRuleDto> UpdateAsync(UpdateAutomationRuleDto dto, Guid currentUserId, string updatedBy, bool canEditInstitution);
    Task DeleteAsync(Guid id, Guid currentUserId, string deletedBy, bool canEditInstitution);
}
