/*
 * Declares CRUD for titles. Create, update and delete take an audit name string.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ITitleService
{
    Task<IEnumerable<TitleDto>> GetAllAsync();
    Task<TitleDto> GetByIdAsync(Guid id);
    Task<TitleDto> CreateAsync(CreateTitleDto dto, string createdBy);
    Task<TitleDto> UpdateAsync(UpdateTitleDto dto, string updatedBy);
    Task DeleteAsync(Guid id, string deletedBy);
}
