/*
 * Declares two uses of a FormSubmissionRequestDto: render it for a requesting user, or create a
 * document from it for an owner with a createdBy string.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IFormSubmissionService
{
    Task<FormRenderResultDto> RenderAsync(
        FormSubmissionRequestDto request,
        Guid requestingUserId,
        CancellationToken cancellationToken = default);

    Task<DocumentDto> CreateDocumentAsync(
        FormSubmissionRequestDto request,
        Guid ownerUserId,
        string createdBy,
        CancellationToken cancellationToken = default);
}
