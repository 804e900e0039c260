/*
 * Declares per-user saved searches: list them by user, create one from a
 * SaveDocumentSavedSearchDto, and delete one by its id together with the user Guid.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IDocumentSavedSearchService
{
    Task<IReadOnlyList<DocumentSavedSearchDto>> GetByUserAsync(Guid userId);
    Task<DocumentSavedSearchDto> CreateAsync(Guid userId, SaveDocumentSavedSearchDto dto, string createdBy);
    Task DeleteAsync(Guid id, Guid userId, string deletedBy);
}
