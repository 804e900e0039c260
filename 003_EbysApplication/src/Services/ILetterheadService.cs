/*
 * Declares letterhead create, read, update and delete, with reads for all letterheads, active
 * ones, one by id and the default one; writes carry a createdBy, updatedBy or deletedBy string.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ILetterheadService
{
    Task<IEnumerable<LetterheadDto>> GetAllAsync();
    Task<IEnumerable<LetterheadDto>> GetActiveAsync();
    Task<LetterheadDto> GetByIdAsync(Guid id);
    Task<LetterheadDto> GetDefaultAsync();
    Task<LetterheadDto> CreateAsync(CreateLetterheadDto dto, string createdBy);
    Task<LetterheadDto> UpdateAsync(UpdateLetterheadDto dto, string updatedBy);
    Task DeleteAsync(Guid id, string deletedBy);
}
