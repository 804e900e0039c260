/*
 * Declares quick-note operations for the current user: query, pinned list, fetch, create, update,
 * pin and archive toggles, and delete. Every method takes the current user id and a
 * canManageShared flag. Implementations get this flag for each call to decide what happens with
 * shared notes.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface INoteService
{
    Task<IReadOnlyList<QuickNoteDto>> GetNotesAsync(NoteQueryDto query, Guid currentUserId, bool canManageShared);
    /// <summary>
    /// Returns at most take pinned notes; take defaults to 6.
    /// </summary>
    Task<IReadOnlyList<QuickNoteDto>> GetPinnedNotesAsync(Guid currentUserId, bool canManageShared, int take = 6);
    Task<QuickNoteDto> GetByIdAsync(Guid id, Guid currentUserId, bool canManageShared);
    Task<QuickNoteDto> CreateAsync(CreateQuickNoteDto dto, Guid currentUserId, string createdBy, bool canManageShared);
    Task<QuickNoteDto> UpdateAsync(UpdateQuickNoteDto dto, Guid currentUserId, string updatedBy, bool canManageShared);
    Task TogglePinAsync(Guid id, Guid currentUserId, string updatedBy, bool canManageShared);
    Task ToggleArchiveAsync(Guid id, Guid currentUserId, string updatedBy, bool canManageShared);
    Task DeleteAsync(Guid id, Guid currentUserId, string deletedBy, bool canManageShared);
}
