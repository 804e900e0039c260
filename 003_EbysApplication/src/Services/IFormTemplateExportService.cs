/*
 * Declares one asynchronous export call that takes a request DTO and the requesting user's Guid
 * and returns an export result DTO.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IFormTemplateExportService
{
    Task<FormTemplateExportResultDto> ExportDocxPdfAsync(
        FormTemplateExportRequestDto request,
        Guid requestingUserId,
        CancellationToken cancellationToken = default);
}
