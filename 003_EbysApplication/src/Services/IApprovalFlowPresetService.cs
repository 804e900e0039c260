/*
 * Keeps approval flow presets per user. Every call takes the owner's userId, writes also take an
 * actor name, and none of them takes a cancellation token.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IApprovalFlowPresetService
{
    Task<IEnumerable<ApprovalFlowPresetDto>> GetByUserAsync(Guid userId);
    Task<ApprovalFlowPresetDto> CreateAsync(CreateApprovalFlowPresetDto dto, Guid userId, string createdBy);
    Task<ApprovalFlowPresetDto> UpdateAsync(UpdateApprovalFlowPresetDto dto, Guid userId, string updatedBy);
    Task DeleteAsync(Guid id, Guid userId, string deletedBy);
}
