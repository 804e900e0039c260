/*
 * Declares per-user distribution plan preset reads and writes; every method takes a userId Guid,
 * and each write also takes a createdBy, updatedBy or deletedBy string.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IDistributionPlanPresetService
{
    Task<IEnumerable<DistributionPlanPresetDto>> GetByUserAsync(Guid userId);
    Task<DistributionPlanPresetDto> CreateAsync(CreateDistributionPlanPresetDto dto, Guid userId, string createdBy);
    Task<DistributionPlanPresetDto> UpdateAsync(UpdateDistributionPlanPresetDto dto, Guid userId, string updatedBy);
    Task DeleteAsync(Guid id, Guid userId, string deletedBy);
}
