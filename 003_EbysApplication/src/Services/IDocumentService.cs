/*
 * Declares the core document contract: lookups by id, verification code, owner or search query;
 * access checks; saving and updating drafts; publishing and unpublishing; and signing plus
 * signature verification.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IDocumentService
{
    Task<DocumentDto> GetByIdAsync(Guid id);
    Task<DocumentDto> GetByVerificationCodeAsync(string verificationCode);
    Task<IEnumerable<DocumentDto>> GetByOwnerAsync(Guid ownerUserId);
    Task<IEnumerable<DocumentDto>> SearchAsync(Guid ownerUserId, DocumentSearchQueryDto query);
    Task<IEnumerable<DocumentDto>> GetAllAsync();
    /// <summary>
    /// The caller passes whether the user holds the view-all permission as a bool.
    /// </summary>
    Task<bool> CanViewDocumentAsync(Guid documentId, Guid currentUserId, bool hasDocumentViewAllPermission);
    Task<bool> CanAccessEditPageAsync(Guid documentId, Guid currentUserId, bool hasDocumentEditPermission);
    /// <summary>
    /// Takes many ids and returns a read-only collection of Guids, so callers can check several
    /// documents in one call.
    /// </summary>
    Task<IReadOnlyCollection<Guid>> GetEditableDocumentIdsAsync(IEnumerable<Guid> documentIds, Guid currentUserId, bool hasDocumentEditPermission);
    Task<DocumentDto> SaveDraftAsync(CreateDocumentDto dto, Guid ownerUserId, string createdBy);
    Task<DocumentDto> UpdateDraftAsync(Guid id, CreateDocumentDto dto, Guid currentUserId, string updatedBy);
    Task PublishAsync(Guid documentId, string updatedBy);
    Task UnpublishAsync(Guid documentId, string updatedBy);
    /// <summary>
    /// Takes a precomputed hash, a PIN and the signer's Guid; readerId defaults to null.
    /// </summary>
    Task<DocumentDto> SignDocumentAsync(Guid documentId, byte[] documentHash, string pin, Guid signedByUserId, string? readerId = null, CancellationToken cancellationToken = default);
    Task<bool> VerifySignedDocumentAsync(Guid documentId, CancellationToken cancellationToken = default);
}
