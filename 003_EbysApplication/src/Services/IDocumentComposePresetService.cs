/*
 * Declares per-user compose preset reads and writes; every method takes a userId Guid, and create,
 * update and delete also take a createdBy, updatedBy or deletedBy string.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IDocumentComposePresetService
{
    Task<IEnumerable<DocumentComposePresetDto>> GetByUserAsync(Guid userId);
    Task<DocumentComposePresetDto> CreateAsync(CreateDocumentComposePresetDto dto, Guid userId, string createdBy);
    Task<DocumentComposePresetDto> UpdateAsync(UpdateDocumentComposePresetDto dto, Guid userId, string updatedBy);
    Task DeleteAsync(Guid id, Guid userId, string deletedBy);
}
