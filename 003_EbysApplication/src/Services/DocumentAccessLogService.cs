/*
 * Records one access to a document and then audits it. When an actor service is available, it
 * looks up the caller's active user position; if there is no actor context it logs with a null
 * position instead of failing. It stores an access-log row, saves, and only then writes an audit
 * entry for the same access.
 */
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class DocumentAccessLogService : IDocumentAccessLogService
{
    private readonly IAuditService _auditService;
    private readonly IUnitOfWork _uow;
    /// <summary>
    /// Optional dependency; when it is null, no position lookup happens and every stored row has a
    /// null UserPositionId.
    /// </summary>
    private readonly IUserActorService? _userActorService;

    public DocumentAccessLogService(IUnitOfWork uow, IAuditService auditService, IUserActorService? userActorService = null)
    {
        _uow = uow;
        _auditService = auditService;
        _userActorService = userActorService;
    }

    public async Task LogAsync(Guid documentId, Guid userId, DocumentAccessType accessType, string createdBy, string? note = null)
    {
        Guid? userPositionId = null;
        if (_userActorService is not null)
        {
            try
            {
                var actor = await _userActorService.GetCurrentAsync();
                userPositionId = actor.ActiveUserPositionId;
            }
            catch (InvalidOperationException)
            {
                // Background/system access can still be logged without an interactive actor context.
            }
        }

        // Whitespace-only notes are stored as null and other notes are trimmed, while the audit
        // call below receives the note unchanged.
        await _uow.DocumentAccessLogs.AddAsync(new DocumentAccessLog
        {
            DocumentId = documentId,
            UserId = userId,
            UserPositionId = userPositionId,
            AccessType = accessType,
            Note = string.IsNullOrWhiteSpace(note) ? null : note.Trim(),
            CreatedBy = createdBy
        });
        // The access row is saved before the audit call runs; the audit action is the access
        // type's enum member name rendered as text.
        await _uow.SaveChangesAsync();
        await _auditService.LogAsync($"{accessType}", "Document", documentId, "Success", userId, note: note);
    }
}
