/*
 * Declares create, read, update and delete operations for external recipients, with separate reads
 * for all recipients and for active ones, and a createdBy, updatedBy or deletedBy string on each
 * write.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IExternalRecipientService
{
    Task<IEnumerable<ExternalRecipientDto>> GetAllAsync();
    Task<IEnumerable<ExternalRecipientDto>> GetActiveAsync();
    Task<ExternalRecipientDto> GetByIdAsync(Guid id);
    Task<ExternalRecipientDto> CreateAsync(CreateExternalRecipientDto dto, string createdBy);
    Task<ExternalRecipientDto> UpdateAsync(UpdateExternalRecipientDto dto, string updatedBy);
    Task DeleteAsync(Guid id, string deletedBy);
}
