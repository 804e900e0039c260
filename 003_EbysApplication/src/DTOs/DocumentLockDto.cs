/*
 * Immutable snapshot of a document lock: its holder, lock time and whether the current user holds
 * it.
 */
namespace Ebys.Application.DTOs;

public record DocumentLockDto(
    Guid Id,
    Guid DocumentId,
    Guid LockedByUserId,
    string LockedByDisplayName,
    DateTime LockedAt,
    bool IsOwnedByCurrentUser);
