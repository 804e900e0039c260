/*
 * Declares CRUD for positions. Create, update and delete take an audit name string for the acting
 * user.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IPositionService
{
    Task<IEnumerable<PositionDto>> GetAllAsync();
    Task<PositionDto> GetByIdAsync(Guid id);
    Task<PositionDto> CreateAsync(CreatePositionDto dto, string createdBy);
    Task<PositionDto> UpdateAsync(UpdatePositionDto dto, string updatedBy);
    Task DeleteAsync(Guid id, string deletedBy);
}
