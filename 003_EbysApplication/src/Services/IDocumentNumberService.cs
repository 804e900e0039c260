/*
 * Declares asynchronous allocation of a string document number per DocumentType, with an optional
 * cancellation token.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public interface IDocumentNumberService
{
    Task<string> AllocateAsync(
        DocumentType documentType,
        CancellationToken cancellationToken = default);
}
