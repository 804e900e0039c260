/*
 * Builds a user's inbox from three sources: pending signatory entries, pending routes aimed at the
 * user, and the user's own documents in Returned status. Each source can be narrowed to the active
 * position from the actor context. Related documents, signatories, users and departments are
 * loaded in batches into dictionaries keyed by id, so the loops that build rows do lookups instead
 * of queries. Each source yields InboxItemDto rows with its own action type, label and link, and
 * the combined list is sorted newest first. GetDeadline turns a stored deadline into a state and
 * days remaining through the deadline service.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using Microsoft.Extensions.Logging;

namespace Ebys.Application.Services;

public partial class WorkflowService : IWorkflowService
{
    public async Task<IEnumerable<InboxItemDto>> GetInboxAsync(Guid userId)
    {
        var result = new List<InboxItemDto>();
        // Stays null when GetCurrentAsync throws InvalidOperationException. A null position turns
        // off position filtering in all three queries below, so items for every position of the
        // user are returned.
        Guid? activeUserPositionId = null;

        try
        {
            var actorContext = await _userActorService.GetCurrentAsync();
            activeUserPositionId = actorContext.ActiveUserPositionId;
        }
        catch (InvalidOperationException)
        {
        }

        // An entry passes the position filter when it has no target position, when no active
        // position is known, or when the two match. For example, an entry for position A is
        // dropped while position B is active.
        var mySignatories = (await _uow.DocumentSignatories.FindAsync(s =>
            s.UserId                == userId &&
            (!s.TargetUserPositionId.HasValue || !activeUserPositionId.HasValue || s.TargetUserPositionId == activeUserPositionId) &&
            s.Status                == SignatoryStatus.Pending)).ToList();

        var myRoutes =
            (await _uow.DocumentRoutes.FindAsync(x =>
                x.TargetUserId == userId &&
                (!x.TargetUserPositionId.HasValue || !activeUserPositionId.HasValue || x.TargetUserPositionId == activeUserPositionId) &&
                x.Status == DocumentRouteStatus.Pending)).ToList();

        var withdrawnDocuments = (await _uow.Documents.FindAsync(x =>
            x.OwnerUserId == userId &&
            (!x.OwnerUserPositionId.HasValue || !activeUserPositionId.HasValue || x.OwnerUserPositionId == activeUserPositionId) &&
            x.Status == DocumentStatus.Returned)).ToList();

        // Documents are loaded once for the union of signatory and route ids, so a document
        // reached both ways costs one lookup.
        var workItemDocumentIds = mySignatories.Select(x => x.DocumentId)
            .Concat(myRoutes.Select(x => x.DocumentId))
            .Distinct()
            .ToList();

        // When the list of ids is empty, the query is skipped and the map is empty. The same
        // pattern guards the maps built below.
        var documentMap = workItemDocumentIds.Count == 0
            ? new Dictionary<Guid, Document>()
            : (await _uow.Documents.FindAsync(x => workItemDocumentIds.Contains(x.Id)))
                .ToDictionary(x => x.Id);

        var signatoryDocumentIds = mySignatories.Select(x => x.DocumentId).Distinct().ToList();
        // Loads every signatory of these documents, not only the user's, ordered by Order. The
        // sequencing check in the signatory loop needs the full list.
        var signatoriesByDocument = signatoryDocumentIds.Count == 0
            ? new Dictionary<Guid, List<DocumentSignatory>>()
            : (await _uow.DocumentSignatories.FindAsync(x => signatoryDocumentIds.Contains(x.DocumentId)))
                .GroupBy(x => x.DocumentId)
                .ToDictionary(
                    x => x.Key,
                    x => x.OrderBy(y => y.Order).ToList());

        // Collects owner ids from work-item and returned documents, plus route target ids. These
        // feed ResolveOwnerName and BuildRouteDisplay.
        var userIds = documentMap.Values
                        .Concat(withdrawnDocuments)
                        .Where(x => x.OwnerUserId.HasValue)
                        .Select(x => x.OwnerUserId!.Value)
                        .Concat(myRoutes.Select(x => x.TargetUserId))
                        .Distinct()
                        .ToList();

        var userMap = userIds.Count == 0
            ? new Dictionary<Guid, User>()
            : (await _uow.Users.FindAsync(x => userIds.Contains(x.Id))).ToDictionary(x => x.Id);

        var departmentIds = myRoutes
            .Where(x => x.TargetDepartmentId.HasValue)
            .Select(x => x.TargetDepartmentId!.Value)
            .Distinct()
            .ToList();

        var departmentMap = departmentIds.Count == 0
            ? new Dictionary<Guid, Department>()
            : (await _uow.Departments.FindAsync(x => departmentIds.Contains(x.Id))).ToDictionary(x => x.Id);

        foreach (var entry in mySignatories)
        {
            if (!documentMap.TryGetValue(entry.DocumentId, out var doc))
                continue;

            // Only pending, non-physical documents that are not GelenBelge become signatory items.
            // GelenBelge documents reach the inbox through routes instead.
            if (doc.Status != DocumentStatus.Pending
                || doc.PreparationMode.IsPhysical()
                || doc.DocumentType == DocumentType.GelenBelge)
                continue;

            var approvals = signatoriesByDocument.TryGetValue(doc.Id, out var relatedApprovals)
                ? relatedApprovals
                : new List<DocumentSignatory>();

            // An entry appears only once every signatory with a lower Order has Signed. With
            // orders 1 Signed, 2 Pending and the user at 3, the item stays hidden until 2 signs.
            // Entries with equal Order do not block each other.
            if (approvals.Any(s => s.Order < entry.Order && s.Status != SignatoryStatus.Signed))
                continue;

            var ownerName = ResolveOwnerName(doc.OwnerUserId, userMap);
            var deadline = GetDeadline(doc.DeadlineAtUtc);
            // The Signatory type maps to SignatoryReview; any other type maps to ApprovalReview.
            // Only this source allows bulk approval.
            result.Add(new InboxItemDto(
                entry.Id,
                doc.Id,
                doc.DocumentNumber,
                doc.Subject,
                ownerName,
                doc.DocumentType,
                doc.ConfidentialityLevel,
                entry.SignatoryType == SignatoryType.Signatory
                    ? InboxActionType.SignatoryReview
                    : InboxActionType.ApprovalReview,
                entry.SignatoryType == SignatoryType.Signatory ? "İmzalanacak" : "Paraflanacak",
                $"/Workflow/Review/{entry.Id}",
                doc.CreatedDate)
            {
                Order = entry.Order,
                AllowBulkApproval = true,
                DeadlineAtUtc = doc.DeadlineAtUtc,
                DeadlineState = deadline.State,
                DeadlineDaysRemaining = deadline.DaysRemaining,
                Priority = doc.Priority
            });
        }

        foreach (var doc in myRoutes)
        {
            // Here doc holds the route and dto holds the Document entity. The row's work item id,
            // link and CreatedDate come from the route.
            if (!documentMap.TryGetValue(doc.DocumentId, out var dto))
                continue;

            // Only pending GelenBelge documents produce route items.
            if (dto.DocumentType != DocumentType.GelenBelge
                || dto.Status    != DocumentStatus.Pending)
                continue;

            var ownerName = ResolveOwnerName(dto.OwnerUserId, userMap);
            var deadline = GetDeadline(dto.DeadlineAtUtc);
            result.Add(new InboxItemDto(
                doc.Id,
                dto.Id,
                dto.DocumentNumber,
                dto.Subject,
                ownerName,
                dto.DocumentType,
                dto.ConfidentialityLevel,
                InboxActionType.IncomingRoute,
                "Havale Yapılacak",
                $"/Workflow/Review/{doc.Id}",
                doc.CreatedDate)
            {
                CurrentTargetDisplay = BuildRouteDisplay(doc, userMap, departmentMap),
                AllowBulkApproval = false,
                DeadlineAtUtc = dto.DeadlineAtUtc,
                DeadlineState = deadline.State,
                DeadlineDaysRemaining = deadline.DaysRemaining,
                Priority = dto.Priority,
                RouteType = doc.RouteType
            });
        }

        // Returned documents are not matched against documentMap. The work item id and the
        // document id are both the document id, and no deadline fields are set.
        foreach (var dto in withdrawnDocuments)
        {
            // The timestamp used for sorting is UpdatedDate, falling back to CreatedDate.
            result.Add(new InboxItemDto(
                dto.Id,
                dto.Id,
                dto.DocumentNumber,
                dto.Subject,
                ResolveOwnerName(dto.OwnerUserId, userMap),
                dto.DocumentType,
                dto.ConfidentialityLevel,
                InboxActionType.ReturnedForRevision,
                "Düzenle / Tekrar Gönder",
                $"/Document/View/{dto.Id}",
                dto.UpdatedDate ?? dto.CreatedDate)
            {
                CurrentTargetDisplay = "Belge size geri döndü.",
                AllowBulkApproval = false,
                Priority = dto.Priority
            });
        }

        // Sorts by CreatedDate descending, with ties broken by DocumentNumber ascending.
        return result
            .OrderByDescending(x => x.CreatedDate)
            .ThenBy(x => x.DocumentNumber);
    }

    /// <summary>
    /// With no deadline, passes null and today's UTC date. Otherwise, both today and the deadline
    /// are taken as dates in TurkeyTimeZone, so a deadline late in the UTC day can land on the next
    /// local date.
    /// </summary>
    private DocumentDeadlineResult GetDeadline(DateTime? deadlineAtUtc)
    {
        if (!deadlineAtUtc.HasValue)
            return _documentDeadlineService.Calculate(null, DateOnly.FromDateTime(DateTime.UtcNow));

        var today = DateOnly.FromDateTime(TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, TurkeyTimeZone));
        // SpecifyKind marks the stored value as UTC. ConvertTimeFromUtc rejects a value whose Kind
        // is Local.
        var deadline = DateOnly.FromDateTime(TimeZoneInfo.ConvertTimeFromUtc(
            DateTime.SpecifyKind(deadlineAtUtc.Value, DateTimeKind.Utc),
            TurkeyTimeZone));

        return _documentDeadlineService.Calculate(deadline, today);
    }

    /// <summary>
    /// Passes false, so this overload never grants the view-all-documents path.
    /// </summary>
    public Task<DocumentReviewDto?> GetReviewDetailAsync(Guid workItemId, Guid userId)
        => GetReviewDetailAsync(workItemId, userId, false);

    /// <summary>
    /// Overrides the interface's default body, so canViewAllDocuments takes effect.
    /// </summary>
    public Task<DocumentReviewDto?> GetReviewDetailAsync(Guid workItemId, Guid userId, bool canViewAllDocuments)
        => GetReviewByWorkItemIdAsync(workItemId, userId, canViewAllDocuments);
}
