/*
 * Declares a single bulk generation call taking a request DTO, the owner user's Guid and a
 * performedBy string, and returning a result DTO.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IDocumentBatchGenerationService
{
    Task<BulkDocumentGenerateResultDto> GenerateAsync(
        BulkDocumentGenerateRequestDto request,
        Guid ownerUserId,
        string performedBy);
}
