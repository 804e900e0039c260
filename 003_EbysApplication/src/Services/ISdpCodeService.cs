/*
 * Declares CRUD over SDP codes, with all, active-only and tree-shaped reads.
 */
namespace Ebys.Application.Services;

public interface ISdpCodeService
{
    Task<IEnumerable<DTOs.SdpCodeDto>> GetAllAsync();
    Task<IEnumerable<DTOs.SdpCodeDto>> GetActiveAsync();
    /// <summary>
    /// Returns the codes in tree form, typed as a flat enumerable of DTOs.
    /// </summary>
    Task<IEnumerable<DTOs.SdpCodeDto>> GetTreeAsync();
    Task<DTOs.SdpCodeDto> CreateAsync(DTOs.CreateSdpCodeDto dto, string createdBy);
    Task<DTOs.SdpCodeDto> UpdateAsync(DTOs.UpdateSdpCodeDto dto, string updatedBy);
    Task DeleteAsync(Guid id, string deletedBy);
}
