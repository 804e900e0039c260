/*
 * Keeps content templates per user. Every call takes the owner's userId, writes take an actor
 * name, and none has a cancellation token.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IContentTemplateService
{
    Task<IEnumerable<ContentTemplateDto>> GetByUserAsync(Guid userId);
    Task<ContentTemplateDto> CreateAsync(CreateContentTemplateDto dto, Guid userId, string createdBy);
    Task<ContentTemplateDto> UpdateAsync(UpdateContentTemplateDto dto, Guid userId, string updatedBy);
    Task DeleteAsync(Guid id, Guid userId, string deletedBy);
}
