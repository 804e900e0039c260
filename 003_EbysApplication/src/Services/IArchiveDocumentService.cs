/*
 * CreateAsync is the only call that takes the uploaded file, as a separate DTO, and the only one
 * with a cancellation token. Reading and linking pass canViewAllEbys, which is optional when
 * reading but required when linking. Deleting requires an etag.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

/// <summary>Arsiv belgesinin ekleme/goruntuleme pipeline'i. Iki ekleme yolu: elle (CreateAsync) ve eBYS final belgesi linkle (LinkEbysAsync).</summary>
public interface IArchiveDocumentService
{
    Task<ArchiveDocumentDto> GetAsync(Guid id, Guid userId, bool canViewAllEbys = false);
    Task<ArchiveDocumentDto> CreateAsync(CreateArchiveDocumentDto dto, ArchiveUploadDto upload, Guid userId, string actor, string? ipAddress = null, CancellationToken cancellationToken = default);
    Task<ArchiveDocumentDto> LinkEbysAsync(LinkEbysArchiveDocumentDto dto, Guid userId, bool canViewAllEbys, string actor, string? ipAddress = null);
    Task<ArchiveDocumentDto> MoveAsync(Guid id, MoveArchiveDocumentDto dto, Guid userId, string actor, string? ipAddress = null);
    Task DeleteAsync(Guid id, Guid userId, string actor, string etag, string? ipAddress = null);
}
