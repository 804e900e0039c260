/*
 * Declares form template listing, lookup, file upload, and create, update and delete; the three
 * writes take the owner user's Guid as well as a createdBy, updatedBy or deletedBy string.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IFormTemplateService
{
    Task<IEnumerable<FormTemplateListItemDto>> GetAllAsync();
    Task<IEnumerable<FormTemplateListItemDto>> GetActiveAsync();
    Task<FormTemplateDto> GetByIdAsync(Guid id);
    /// <summary>
    /// Upload takes a raw stream and a file name rather than a DTO, and returns its own upload
    /// result DTO.
    /// </summary>
    Task<FormTemplateUploadResultDto> UploadTemplateAsync(
        Stream stream,
        string fileName,
        string uploadedBy,
        CancellationToken cancellationToken = default);
    Task<FormTemplateDto> CreateAsync(CreateFormTemplateDto dto, Guid ownerUserId, string createdBy);
    Task<FormTemplateDto> UpdateAsync(UpdateFormTemplateDto dto, Guid ownerUserId, string updatedBy);
    Task DeleteAsync(Guid id, Guid ownerUserId, string deletedBy);
}
