/*
 * Declares the document search index. It reindexes one document and reads index entries singly or
 * as a map keyed by document id.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ISearchIndexService
{
    Task ReindexAsync(Guid documentId, string updatedBy, CancellationToken cancellationToken = default);
    Task<DocumentSearchIndexDto> GetAsync(Guid documentId, CancellationToken cancellationToken = default);
    Task<IReadOnlyDictionary<Guid, DocumentSearchIndexDto>> GetMapAsync(IEnumerable<Guid> documentIds, CancellationToken cancellationToken = default);
}
