/*
 * Builds a user's history of processed documents from three sources: documents they own, signatory
 * entries they approved or rejected, and workflow actions they recorded (forward, return, cancel,
 * file). Owned documents are loaded first and keyed by id, so the other two sources only fetch
 * documents not already held. Target users of forwards and returns are loaded in one query to
 * build note text. Each source is mapped to item rows, and the merged list is sorted newest first.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public partial class WorkflowService : IWorkflowService
{
    public async Task<IEnumerable<ProcessedDocumentItemDto>> GetProcessedItemsAsync(Guid userId)
    {
        var result = new List<ProcessedDocumentItemDto>();

        // 1. Kullanıcının sahibi olduğu belgeler (Created)
        var createdDocs = (await _uow.Documents.FindAsync(d => d.OwnerUserId == userId)).ToList();
        result.AddRange(createdDocs.Select(doc => new ProcessedDocumentItemDto(
            doc.Id, doc.DocumentNumber, doc.DocumentNumberExternal, doc.Subject, doc.DocumentType, doc.Status,
            ProcessedDocumentActionType.Created, doc.CreatedDate, null)));

        // 2. İmzalanan / İşlem yapılan belgeler (Reviewed(2) / Approved(3) / Rejected(Cancelled 5))
        var signatories = (await _uow.DocumentSignatories.FindAsync(s =>
            s.UserId == userId && s.ActionDate != null && (s.Status == SignatoryStatus.Approved || s.Status == SignatoryStatus.Rejected))).ToList();

        // 3. Havale (Forwarded = 5), İade (Returned = 7), İptal (Cancelled = 6) ve Zimmetlenme (Filed = 12) ile sonlandırılan belgeler
        var workflowActions = (await _uow.DocumentWorkflowActions.FindAsync(x =>
            x.UserId == userId &&
            (x.ActionType == DocumentWorkflowActionType.Forwarded ||
             x.ActionType == DocumentWorkflowActionType.Returned ||
             x.ActionType == DocumentWorkflowActionType.Cancelled ||
             x.ActionType == DocumentWorkflowActionType.Filed))).ToList();

        // Seeds the id lookup with owned documents so they need no second fetch.
        var documents = createdDocs.ToDictionary(x => x.Id);

        // Example: a signature on owned document A plus two actions on document B gives [B], so
        // the query asks only for what is missing.
        var relatedDocumentIds = signatories.Select(x => x.DocumentId)
            .Concat(workflowActions.Select(x => x.DocumentId))
            .Where(documentId => !documents.ContainsKey(documentId))
            .Distinct()
            .ToList();
        // When every related document is already owned, the extra query is skipped.
        if (relatedDocumentIds.Count > 0)
        {
            var relatedDocuments = await _uow.Documents.FindAsync(x => relatedDocumentIds.Contains(x.Id));
            foreach (var relatedDocument in relatedDocuments)
            {
                documents[relatedDocument.Id] = relatedDocument;
            }
        }

        var targetUserIds = workflowActions
            .Where(x => x.TargetUserId.HasValue)
            .Select(x => x.TargetUserId!.Value)
            .Distinct()
            .ToList();
        // With no targets, no query runs; later lookups miss and fall back to the placeholder
        // name.
        var usersById = targetUserIds.Count == 0
            ? new Dictionary<Guid, User>()
            : (await _uow.Users.FindAsync(x => targetUserIds.Contains(x.Id))).ToDictionary(x => x.Id);

        foreach (var s in signatories.OrderByDescending(x => x.ActionDate))
        {
            // Entries whose document was not found are dropped, and the null check keeps the
            // .Value below from throwing.
            if (!documents.TryGetValue(s.DocumentId, out var doc) || s.ActionDate == null) continue;
            // A rejection maps to Cancelled whatever the signatory type; otherwise Reviewer gives
            // Reviewed and any other type gives Approved.
            var mappedAction = s.Status == SignatoryStatus.Rejected
                ? ProcessedDocumentActionType.Cancelled
                : s.SignatoryType == SignatoryType.Reviewer ? ProcessedDocumentActionType.Reviewed : ProcessedDocumentActionType.Approved;
            // Rejected rows show the rejection reason, others the signatory's own note.
            var itemNote = s.Status == SignatoryStatus.Rejected ? s.RejectionReason : s.Note;

            result.Add(new ProcessedDocumentItemDto(
                doc.Id, doc.DocumentNumber, doc.DocumentNumberExternal, doc.Subject, doc.DocumentType, doc.Status,
                mappedAction, s.ActionDate.Value, itemNote));
        }

        foreach (var action in workflowActions.OrderByDescending(x => x.CreatedDate))
        {
            // Actions whose document was not loaded produce no row.
            if (!documents.TryGetValue(action.DocumentId, out var doc)) continue;

            var note = action.Note;
            if ((action.ActionType == DocumentWorkflowActionType.Forwarded || action.ActionType == DocumentWorkflowActionType.Returned)
                && action.TargetUserId.HasValue)
            {
                var targetName = usersById.TryGetValue(action.TargetUserId.Value, out var target) ? target.FullName : "Bilinmeyen kullanıcı";
                var targetLabel = action.ActionType == DocumentWorkflowActionType.Forwarded ? "Havale edilen kullanıcı" : "İade edilen kullanıcı";
                // Example: a forward to user X with note "urgent" gives "Havale edilen kullanıcı:
                // X - urgent"; a blank note leaves only the label and name.
                note = string.IsNullOrWhiteSpace(note) ? $"{targetLabel}: {targetName}" : $"{targetLabel}: {targetName} - {note}";
            }

            // Every type not listed maps to Cancelled; under the query filter above, that is only
            // Cancelled itself.
            var actionType = action.ActionType switch
            {
                DocumentWorkflowActionType.Forwarded => ProcessedDocumentActionType.Forwarded,
                DocumentWorkflowActionType.Returned => ProcessedDocumentActionType.Returned,
                DocumentWorkflowActionType.Filed => ProcessedDocumentActionType.Filed,
                _ => ProcessedDocumentActionType.Cancelled
            };

            result.Add(new ProcessedDocumentItemDto(
                doc.Id, doc.DocumentNumber, doc.DocumentNumberExternal, doc.Subject, doc.DocumentType, doc.Status,
                actionType, action.CreatedDate, note));
        }

        // Rows from all sources are merged newest first, and equal timestamps fall back to
        // document number, descending.
        return result
            .OrderByDescending(x => x.ActionDate)
            .ThenByDescending(x => x.DocumentNumber);
    }
}
