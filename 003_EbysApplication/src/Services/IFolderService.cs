/*
 * Declares document folder reads as a tree or as a flat list, plus create, update and delete
 * calls, each carrying a createdBy, updatedBy or deletedBy string.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IFolderService
{
    Task<IReadOnlyList<DocumentFolderDto>> GetTreeAsync();
    Task<IReadOnlyList<DocumentFolderDto>> GetFlatAsync();
    Task<DocumentFolderDto> CreateAsync(CreateDocumentFolderDto dto, string createdBy);
    Task<DocumentFolderDto> UpdateAsync(UpdateDocumentFolderDto dto, string updatedBy);
    Task DeleteAsync(Guid id, string deletedBy);
}
