/*
 * Declares document metadata reads and writes: editor fields for a DocumentType with an optional
 * document id, stored values for one document, a bulk save of items, and the list of search
 * fields.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public interface IDocumentMetadataService
{
    /// <summary>
    /// documentId defaults to null, so callers may omit it.
    /// </summary>
    Task<IReadOnlyList<DocumentMetadataItemDto>> GetEditorFieldsAsync(
        DocumentType documentType,
        Guid? documentId = null);
    Task<IReadOnlyList<DocumentMetadataItemDto>> GetDocumentValuesAsync(Guid documentId);
    Task SaveAsync(
        Guid documentId,
        IEnumerable<SaveDocumentMetadataItemDto> items,
        string updatedBy);
    Task<IReadOnlyList<DocumentSearchFieldDto>> GetSearchFieldsAsync();
}
