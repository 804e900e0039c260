/*
 * Declares one asynchronous call that logs a document access of a given DocumentAccessType; note
 * is optional and defaults to null.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public interface IDocumentAccessLogService
{
    Task LogAsync(
        Guid documentId,
        Guid userId,
        DocumentAccessType accessType,
        string createdBy,
        string? note = null);
}
