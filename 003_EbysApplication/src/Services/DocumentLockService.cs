/*
 * Tracks edit locks on documents as DocumentLock rows, where a row with a null ReleasedAt is the
 * open lock; releasing stamps ReleasedAt instead of removing the row. TryAcquireAsync opens a
 * lock, ReleaseAsync closes only the caller's own, ForceReleaseAsync closes whoever holds it, and
 * the two query methods report on the open lock. Each state change is saved before its audit entry
 * is written.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class DocumentLockService : IDocumentLockService
{
    private readonly IAuditService _auditService;
    private readonly IUnitOfWork _uow;

    public DocumentLockService(IUnitOfWork uow, IAuditService auditService)
    {
        _uow = uow;
        _auditService = auditService;
    }

    /// <summary>
    /// Returns null when no lock is open. Otherwise the holder's name falls back from DisplayName
    /// to FullName to a fixed placeholder, and the last flag is true when the caller holds the
    /// lock.
    /// </summary>
    public async Task<DocumentLockDto?> GetActiveLockAsync(Guid documentId, Guid currentUserId)
    {
        var lockEntity = await _uow.DocumentLocks.FirstOrDefaultAsync(x => x.DocumentId == documentId && x.ReleasedAt == null);
        if (lockEntity is null)
            return null;

        var lockUser = await _uow.Users.GetByIdAsync(lockEntity.LockedByUserId);
        return new DocumentLockDto(
            lockEntity.Id,
            lockEntity.DocumentId,
            lockEntity.LockedByUserId,
            lockUser?.DisplayName ?? lockUser?.FullName ?? "Bilinmeyen kullanıcı",
            lockEntity.LockedAt,
            lockEntity.LockedByUserId == currentUserId);
    }

    /// <summary>
    /// If another user holds the lock, returns false. If the caller already holds it, returns true
    /// without adding a row or an audit entry. If no lock is open, inserts one, audits it and
    /// returns true.
    /// </summary>
    public async Task<bool> TryAcquireAsync(Guid documentId, Guid currentUserId, string currentUserDisplayName)
    {
        var active = await _uow.DocumentLocks.FirstOrDefaultAsync(x => x.DocumentId == documentId && x.ReleasedAt == null);
        if (active is not null && active.LockedByUserId != currentUserId)
            return false;

        if (active is not null)
            return true;

        var entity = new DocumentLock
        {
            DocumentId = documentId,
            LockedByUserId = currentUserId,
            LockedAt = DateTime.UtcNow,
            Note = "Düzenleme kilidi: " + currentUserDisplayName,
            CreatedBy = currentUserDisplayName
        };

        await _uow.DocumentLocks.AddAsync(entity);
        await _uow.SaveChangesAsync();
        await _auditService.LogAsync("DocumentLocked", "Document", documentId, "Success", currentUserId, null, "Belge düzenleme için kilitlendi.");
        return true;
    }

    public async Task ReleaseAsync(Guid documentId, Guid currentUserId, string updatedBy)
    {
        // Also matching on LockedByUserId means the method returns silently, with nothing saved or
        // logged, when the caller does not hold the lock or no lock exists.
        var active = await _uow.DocumentLocks.FirstOrDefaultAsync(x => x.DocumentId == documentId && x.ReleasedAt == null && x.LockedByUserId == currentUserId);
        if (active is null)
            return;

        active.ReleasedAt = DateTime.UtcNow;
        active.UpdatedBy = updatedBy;
        _uow.DocumentLocks.Update(active);
        await _uow.SaveChangesAsync();
        await _auditService.LogAsync("DocumentUnlocked", "Document", documentId, "Success", currentUserId, null, "Belge kilidi bırakıldı.");
    }

    public async Task<bool> HasLockAsync(Guid documentId, Guid currentUserId)
    {
        var active = await _uow.DocumentLocks.FirstOrDefaultAsync(x => x.DocumentId == documentId && x.ReleasedAt == null && x.LockedByUserId == currentUserId);
        return active is not null;
    }

    public async Task ForceReleaseAsync(Guid documentId, Guid currentUserId, string updatedBy)
    {
        // Unlike ReleaseAsync, this matches the open lock whoever holds it, and it replaces the
        // lock's Note with the releaser's name.
        var active = await _uow.DocumentLocks.FirstOrDefaultAsync(x => x.DocumentId == documentId && x.ReleasedAt == null);
        if (active is null)
            return;

        active.ReleasedAt = DateTime.UtcNow;
        active.Note = "Yönetici tarafından zorla kaldırıldı: " + updatedBy;
        active.UpdatedBy = updatedBy;
        _uow.DocumentLocks.Update(active);
        await _uow.SaveChangesAsync();
        await _auditService.LogAsync("DocumentForceUnlocked", "Document", documentId, "Success", currentUserId, null, "Belge kilidi yönetici tarafından kaldırıldı.");
    }
}
