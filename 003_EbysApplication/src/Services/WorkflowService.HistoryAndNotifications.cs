/*
 * Assembles a document's history view and handles a user's notifications, and adds helpers that
 * format route labels and resolve route targets. GetDocumentHistoryAsync builds two outputs from
 * the document DTO and its related rows. The first is a timeline of creation, revisions, workflow
 * actions, signatory actions and electronic signatures, sorted newest first. The second is an
 * ordered list of flow steps, whose order is the order in which steps are added. Every
 * notification method filters by userId and persists through the unit of work's SaveChangesAsync.
 * Owner-name and route-display helpers each come as an async form that queries per call and a
 * static form that reads prebuilt user and department maps.
 */
using Ebys.Application.Common;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public partial class WorkflowService : IWorkflowService
{
    /// <summary>
    /// Returns null when the document is not found. Timeline items may be added in any order
    /// because they are re-sorted at the end, but flow steps are shown in the order they are
    /// appended here.
    /// </summary>
    public async Task<DocumentHistoryDto?> GetDocumentHistoryAsync(Guid documentId, Guid userId)
    {
        DocumentDto? document = await _documentService.GetByIdAsync(documentId);
        if (document is null)
        {
            return null;
        }

        List<DocumentHistoryTimelineItemDto> timelineItems = new();
        // The creation step is always first and always Completed, whatever happened later.
        List<DocumentHistoryFlowStepDto> flowSteps = new()
        {
            new DocumentHistoryFlowStepDto(
                "Oluşturuldu",
                document.OwnerUserFullName,
                FormatTurkeyDateTime(document.CreatedDate),
                DocumentHistoryStepState.Completed)
        };

        timelineItems.Add(new DocumentHistoryTimelineItemDto(
            document.CreatedDate,
            "Evrak oluşturuldu",
            FormatActorDisplay(document.OwnerUserFullName, document.OwnerUserTitleDisplay) ?? "Sistem",
            null,
            null));

        // Version 1 is skipped because the creation item above already covers it, so only later
        // revisions appear.
        foreach (DocumentVersion version in (await _uow.DocumentVersions.FindAsync(x => x.DocumentId == documentId && x.VersionNo > 1))
            .OrderBy(x => x.VersionNo)
            .ToList())
        {
            // A blank CreatedBy is shown as "Sistem", and the change note goes through
            // TurkishEncodingRepair.Normalize before display.
            timelineItems.Add(new DocumentHistoryTimelineItemDto(
                version.CreatedDate,
                $"Evrak düzenlendi / revize edildi (v{version.VersionNo})",
                string.IsNullOrWhiteSpace(version.CreatedBy) ? "Sistem" : version.CreatedBy!,
                null,
                TurkishEncodingRepair.Normalize(version.ChangeNote)));
        }

        IEnumerable<DocumentWorkflowAction> workflowActionsRaw = await _uow.DocumentWorkflowActions.FindAsync(x => x.DocumentId == documentId);
        // Sorting by CreatedDate here makes the FirstOrDefault lookups for the start action below
        // pick the earliest matching action.
        List<DocumentWorkflowAction> workflowActions = workflowActionsRaw.OrderBy(x => x.CreatedDate).ToList();

        // Actor and target ids are merged and de-duplicated so all needed users load in one query
        // instead of one query per action.
        List<Guid> workflowUserIds = workflowActions
            .Select(x => x.UserId)
            .Concat(workflowActions.Where(x => x.TargetUserId.HasValue).Select(x => x.TargetUserId!.Value))
            .Distinct()
            .ToList();
        // The user query is skipped when there are no actions, which gives an empty map.
        Dictionary<Guid, User> workflowUsers = workflowUserIds.Count == 0
            ? new Dictionary<Guid, User>()
            : (await _uow.Users.FindAsync(x => workflowUserIds.Contains(x.Id))).ToDictionary(x => x.Id);

        foreach (DocumentWorkflowAction action in workflowActions)
        {
            // TryGetValue leaves actor null when the user no longer exists. The display then falls
            // back as described below.
            workflowUsers.TryGetValue(action.UserId, out User? actor);
            User? targetUser = action.TargetUserId.HasValue && workflowUsers.TryGetValue(action.TargetUserId.Value, out User? target)
                ? target
                : null;

            // For the actor, the name and title recorded on the action win first, then the user's
            // current full name, then the fixed "Bilinmeyen kullanıcı" text.
            timelineItems.Add(new DocumentHistoryTimelineItemDto(
                action.CreatedDate,
                GetWorkflowActionLabel(action.ActionType),
                FormatActorDisplay(action.ActedByFullName, action.ActedByTitle) ?? actor?.FullName ?? "Bilinmeyen kullanıcı",
                targetUser?.FullName,
                TurkishEncodingRepair.Normalize(action.Note)));
        }

        // Only signatories who have acted (ActionDate set) appear on the timeline. A rejection
        // shows RejectionReason as its note, and any other status shows Note.
        foreach (DocumentSignatoryDto signatory in document.Signatories
            .Where(x => x.ActionDate.HasValue)
            .OrderBy(x => x.ActionDate))
        {
            timelineItems.Add(new DocumentHistoryTimelineItemDto(
                signatory.ActionDate!.Value,
                signatory.Status == SignatoryStatus.Rejected
                    ? "İmza/paraf adımı reddedildi"
                    : signatory.SignatoryType == SignatoryType.Signature ? "Belge imzalandı" : "Belge paraflandı",
                FormatActorDisplay(signatory.FullName, signatory.TitleName) ?? signatory.FullName,
                null,
                signatory.Status == SignatoryStatus.Rejected ? signatory.RejectionReason : signatory.Note));
        }

        // The note joins its parts with " · ". The timestamp part is added only when HasTimestamp
        // is true, so a signature without one shows only the method line.
        foreach (DocumentSignatureDto signature in document.ElectronicSignatures.OrderBy(x => x.SignedAt))
        {
            List<string> signatureExtras = new()
            {
                "İmza yöntemi: " + signature.SignatureMethodDisplay
            };
            if (signature.HasTimestamp)
            {
                signatureExtras.Add("Zaman damgası: " + FormatTurkeyDateTime(signature.TimestampDate));
            }
            timelineItems.Add(new DocumentHistoryTimelineItemDto(
                signature.SignedAt,
                signature.SignatureMethodDisplay + " atıldı",
                FormatActorDisplay(signature.UserFullName, signature.UserTitle) ?? signature.UserFullName,
                null,
                string.Join(" · ", signatureExtras)));
        }

        // The earliest Start action marks the flow start. For incoming documents without one, the
        // earliest Route action is used instead. If neither exists, a scheduled dispatch time
        // yields a Pending "planned" step, and otherwise no start step is added.
        DocumentWorkflowAction? startAction = workflowActions.FirstOrDefault(x => x.ActionType == DocumentWorkflowActionType.Start)
                                              ?? (document.DocumentType == DocumentType.Incoming
                                                  ? workflowActions.FirstOrDefault(x => x.ActionType == DocumentWorkflowActionType.Route)
                                                  : null);
        if (startAction is not null)
        {
            flowSteps.Add(new DocumentHistoryFlowStepDto(
                "Akış başlatıldı",
                document.DocumentType == DocumentType.Incoming ? "Havale akışı" : "Onay akışı",
                FormatTurkeyDateTime(startAction.CreatedDate),
                DocumentHistoryStepState.Completed));
        }
        else if (document.PendingDispatchScheduledForUtc.HasValue)
        {
            flowSteps.Add(new DocumentHistoryFlowStepDto(
                "Akış planlandı",
                document.DocumentType == DocumentType.Incoming ? "Havale akışı" : "Onay akışı",
                FormatTurkeyDateTime(document.PendingDispatchScheduledForUtc),
                DocumentHistoryStepState.Pending));
        }

        // Incoming documents show routing targets as their flow, and all other types show the
        // signatory chain.
        if (document.DocumentType == DocumentType.Incoming)
        {
            List<DocumentRouteTargetDto> routeTargets = document.RouteTargets.OrderBy(x => x.Order).ToList();
            List<DocumentRouteTargetDto> pendingRoutes = routeTargets
                .Where(x => x.Status == DocumentRouteStatus.Pending)
                .ToList();

            // Every resolved route, in Order, is listed before any pending one, so a pending route
            // with a lower Order still appears after resolved routes.
            foreach (DocumentRouteTargetDto resolvedRoute in routeTargets.Where(x => x.Status != DocumentRouteStatus.Pending))
            {
                flowSteps.Add(new DocumentHistoryFlowStepDto(
                    resolvedRoute.DisplayText,
                    resolvedRoute.UserFullName ?? resolvedRoute.DepartmentName,
                    FormatTurkeyDateTime(resolvedRoute.ActionDate),
                    DocumentHistoryStepState.Completed));
            }

            // When the document is withdrawn, pending routes are hidden and replaced by a single
            // Withdrawn step after the resolved ones.
            if (document.Status == DocumentStatus.Withdrawn)
            {
                flowSteps.Add(new DocumentHistoryFlowStepDto(
                    "Evrak Geri Çekildi",
                    "Akış belge sahibi tarafından durduruldu.",
                    null,
                    DocumentHistoryStepState.Withdrawn));
            }
            else
            {
                foreach (DocumentRouteTargetDto pendingRoute in pendingRoutes)
                {
                    // The third field carries a status text instead of a date. Child routes
                    // (ParentRouteId set) read "Bekleyen hedef", and top-level routes read
                    // "Sıradaki hedef".
                    flowSteps.Add(new DocumentHistoryFlowStepDto(
                        pendingRoute.DisplayText,
                        pendingRoute.UserFullName ?? pendingRoute.DepartmentName,
                        pendingRoute.ParentRouteId.HasValue ? "Bekleyen hedef" : "Sıradaki hedef",
                        DocumentHistoryStepState.Pending));
                }
            }
        }
        else
        {
            List<DocumentSignatoryDto> signatories = document.Signatories.OrderBy(x => x.Order).ToList();
            // currentOrder is the lowest Order among Waiting signatories, or null when none is
            // waiting. Example: orders 1 Signed, 2 Waiting and 3 Waiting give currentOrder 2, so
            // step 2 is Current and step 3 is Pending. Signatories that share order 2 would all be
            // Current.
            int? currentOrder = signatories.Where(x => x.Status == SignatoryStatus.Waiting).Select(x => (int?)x.Order).Min();

            foreach (DocumentSignatoryDto signatory in signatories)
            {
                // Signed steps are kept even for withdrawn documents, so the completed part of the
                // chain stays visible.
                if (signatory.Status == SignatoryStatus.Signed)
                {
                    flowSteps.Add(new DocumentHistoryFlowStepDto(
                        $"{signatory.Order}. adım",
                        FormatActorDisplay(signatory.FullName, signatory.TitleName) ?? signatory.FullName,
                        "Tamamlandı",
                        DocumentHistoryStepState.Completed));
                    continue;
                }

                // For a withdrawn document, every unsigned step, rejected ones included, is
                // dropped. The Withdrawn marker added after the loop replaces them.
                if (document.Status == DocumentStatus.Withdrawn)
                {
                    continue;
                }

                // Any signatory who is not Signed, including a rejected one, becomes Current only
                // when its Order matches currentOrder. Otherwise it is Pending.
                DocumentHistoryStepState state = signatory.Order == currentOrder
                    ? DocumentHistoryStepState.Current
                    : DocumentHistoryStepState.Pending;

                flowSteps.Add(new DocumentHistoryFlowStepDto(
                    $"{signatory.Order}. adım",
                    signatory.FullName,
                    signatory.SignatoryType == SignatoryType.Signature ? "İmza" : "Paraf",
                    state));
            }

            if (document.Status == DocumentStatus.Withdrawn)
            {
                flowSteps.Add(new DocumentHistoryFlowStepDto(
                    "Evrak Geri Çekildi",
                    "Akış belge sahibi tarafından durduruldu.",
                    null,
                    DocumentHistoryStepState.Withdrawn));
            }
        }

        // The timeline is sorted newest first. Ties keep their insertion order because the LINQ
        // sort is stable. The graph is built separately from the same document DTO.
        return new DocumentHistoryDto(
            document.Id,
            document.DocumentNumber,
            document.Subject,
            document.DocumentType,
            document.Status,
            document.OwnerUserFullName,
            document.CreatedDate,
            flowSteps,
            timelineItems.OrderByDescending(x => x.OccurredAt).ToList())
        {
            Graph = BuildHistoryGraph(document)
        };
    }

    /// <summary>
    /// The user filter runs in FindAsync, while sorting and the cap of 50 newest apply to the
    /// returned sequence. The result is a deferred Select, so it is evaluated when the caller
    /// enumerates it.
    /// </summary>
    public async Task<IEnumerable<NotificationDto>> GetNotificationsAsync(Guid userId)
    {
        IEnumerable<Notification> notifications = await _uow.Notifications.FindAsync(n => n.UserId == userId);

        return notifications
            .OrderByDescending(n => n.CreatedDate)
            .Take(50)
            .Select(n => new NotificationDto(n.Id, n.Title, n.Message, n.Link, n.IsRead, n.CreatedDate));
    }

    /// <summary>
    /// A missing notification or one owned by another user is ignored silently, so callers cannot
    /// mark others' notifications. Marking an already read one again overwrites ReadAt.
    /// </summary>
    public async Task MarkNotificationReadAsync(Guid notificationId, Guid userId)
    {
        Notification? notification = await _uow.Notifications.GetByIdAsync(notificationId);
        if (notification is null || notification.UserId != userId)
        {
            return;
        }

        notification.IsRead = true;
        notification.ReadAt = DateTime.UtcNow;
        _uow.Notifications.Update(notification);
        await _uow.SaveChangesAsync();
    }

    public async Task MarkAllNotificationsReadAsync(Guid userId)
    {
        // Only unread notifications are loaded, so ReadAt on earlier reads is kept. All updated
        // rows share one timestamp and are saved in a single SaveChangesAsync.
        IEnumerable<Notification> notifications = await _uow.Notifications.FindAsync(n => n.UserId == userId && !n.IsRead);
        List<Notification> unreadNotifications = notifications.ToList();

        // Returning early skips a SaveChangesAsync call that would have nothing to persist.
        if (unreadNotifications.Count == 0)
        {
            return;
        }

        DateTime now = DateTime.UtcNow;
        foreach (Notification notification in unreadNotifications)
        {
            notification.IsRead = true;
            notification.ReadAt = now;
            _uow.Notifications.Update(notification);
        }

        await _uow.SaveChangesAsync();
    }

    /// <summary>
    /// The same ownership check as in marking read applies, so a mismatched user or an unknown id
    /// does nothing.
    /// </summary>
    public async Task DeleteNotificationAsync(Guid notificationId, Guid userId)
    {
        Notification? notification = await _uow.Notifications.GetByIdAsync(notificationId);
        if (notification is null || notification.UserId != userId)
        {
            return;
        }

        _uow.Notifications.Delete(notification);
        await _uow.SaveChangesAsync();
    }

    /// <summary>
    /// Read and unread notifications are both removed, and every delete is committed together in
    /// one save.
    /// </summary>
    public async Task DeleteAllNotificationsAsync(Guid userId)
    {
        IEnumerable<Notification> notifications = await _uow.Notifications.FindAsync(n => n.UserId == userId);
        List<Notification> userNotifications = notifications.ToList();

        if (userNotifications.Count == 0)
        {
            return;
        }

        foreach (Notification notification in userNotifications)
        {
            _uow.Notifications.Delete(notification);
        }

        await _uow.SaveChangesAsync();
    }

    /// <summary>
    /// Returns an empty string when there is no id or the user is not found, and costs one user
    /// query per call. ResolveOwnerName below gives the same result from a preloaded map.
    /// </summary>
    private async Task<string> ResolveOwnerNameAsync(Guid? ownerUserId)
    {
        if (!ownerUserId.HasValue)
        {
            return string.Empty;
        }

        User? owner = await _uow.Users.GetByIdAsync(ownerUserId.Value);
        return owner?.FullName ?? string.Empty;
    }

    private static string ResolveOwnerName(Guid? ownerUserId, IReadOnlyDictionary<Guid, User> userMap)
    {
        return ownerUserId.HasValue && userMap.TryGetValue(ownerUserId.Value, out User? owner)
            ? owner.FullName
            : string.Empty;
    }

    /// <summary>
    /// Produces "&lt;route label&gt; • &lt;target&gt;". The target is "Department / User" when both
    /// are found, otherwise the department name, then the user name, then "Bilinmeyen hedef".
    /// Example: a missing department and a found user give "&lt;label&gt; • &lt;user name&gt;".
    /// </summary>
    private async Task<string> BuildRouteDisplayAsync(DocumentRoute route)
    {
        User? targetUser = await _uow.Users.GetByIdAsync(route.TargetUserId);
        Department? targetDepartment = route.TargetDepartmentId.HasValue
            ? await _uow.Departments.GetByIdAsync(route.TargetDepartmentId.Value)
            : null;

        string displayTarget = targetDepartment != null && targetUser != null
            ? targetDepartment.Name + " / " + targetUser.FullName
            : targetDepartment?.Name ?? targetUser?.FullName ?? "Bilinmeyen hedef";

        return GetRouteTypeLabel(route.RouteType) + " • " + displayTarget;
    }

    /// <summary>
    /// Same output as BuildRouteDisplayAsync, but it reads from prebuilt maps so it runs no
    /// queries. It suits building many displays after one bulk load.
    /// </summary>
    private static string BuildRouteDisplay(DocumentRoute route, IReadOnlyDictionary<Guid, User> userMap, IReadOnlyDictionary<Guid, Department> departmentMap)
    {
        userMap.TryGetValue(route.TargetUserId, out User? targetUser);
        Department? targetDepartment = route.TargetDepartmentId.HasValue && departmentMap.TryGetValue(route.TargetDepartmentId.Value, out Department? dept)
            ? dept
            : null;

        string displayTarget = targetDepartment != null && targetUser != null
            ? targetDepartment.Name + " / " + targetUser.FullName
            : targetDepartment?.Name ?? targetUser?.FullName ?? "Bilinmeyen hedef";

        return GetRouteTypeLabel(route.RouteType) + " • " + displayTarget;
    }

    /// <summary>
    /// Targets are processed in Order. Any invalid target throws InvalidOperationException, so the
    /// whole set is rejected and nothing is returned partially.
    /// </summary>
    private async Task<List<ResolvedRouteTarget>> ResolveRouteTargetsAsync(IEnumerable<CreateDocumentRouteTargetDto> targets)
    {
        List<ResolvedRouteTarget> resolved = new();

        foreach (CreateDocumentRouteTargetDto target in targets.OrderBy(x => x.Order))
        {
            // A user target must exist and be active. When DisplayText is blank, it falls back to
            // the user's full name, and otherwise it is trimmed.
            if (target.UserId.HasValue)
            {
                User? user = await _uow.Users.GetByIdAsync(target.UserId.Value);
                if (user is null || !user.IsActive)
                {
                    throw new InvalidOperationException("Seçilen kullanıcı bulunamadı veya pasif.");
                }

                resolved.Add(new ResolvedRouteTarget(
                    user.Id,
                    null,
                    target.RouteType,
                    string.IsNullOrWhiteSpace(target.DisplayText) ? user.FullName : target.DisplayText.Trim(),
                    user.FullName));

                continue;
            }

            // A target with neither a user nor a department is invalid.
            if (!target.DepartmentId.HasValue)
            {
                throw new InvalidOperationException("Havale hedefi seçilmedi.");
            }

            // A department target is assigned to the department's manager. The department must
            // exist, must have a ManagerUserId, and that manager must exist and be active.
            Department department = await _uow.Departments.GetByIdAsync(target.DepartmentId.Value)
                                    ?? throw new InvalidOperationException("Seçilen birim bulunamadı.");

            if (!department.ManagerUserId.HasValue)
            {
                throw new InvalidOperationException($"\"{department.Name}\" birimi için birim yöneticisi tanımlı değil.");
            }

            User? manager = await _uow.Users.GetByIdAsync(department.ManagerUserId.Value);
            if (manager is null || !manager.IsActive)
            {
                throw new InvalidOperationException($"\"{department.Name}\" biriminin yöneticisi bulunamadı veya pasif.");
            }

            // The stored display text falls back to the department name, while the last field
            // keeps the manager's full name.
            resolved.Add(new ResolvedRouteTarget(
                manager.Id,
                department.Id,
                target.RouteType,
                string.IsNullOrWhiteSpace(target.DisplayText) ? department.Name : target.DisplayText.Trim(),
                manager.FullName));
        }

        // Duplicates by (TargetUserId, TargetDepartmentId) are collapsed, keeping the first by
        // Order. Example: the same user picked directly twice gives one entry. That user picked
        // directly and also as manager of department D gives two entries, because the department
        // ids differ (null vs D).
        return resolved
            .GroupBy(x => new { x.TargetUserId, x.TargetDepartmentId })
            .Select(x => x.First())
            .ToList();
    }

    /// <summary>
    /// Builds "&lt;label&gt;", "&lt;label&gt; - &lt;note&gt;", "&lt;label&gt; - Hedef:
    /// &lt;name&gt;" or "&lt;label&gt; - Hedef: &lt;name&gt; - &lt;note&gt;". Blank parts are
    /// omitted and the note is trimmed. Example: note " ok " and name "N" give "&lt;label&gt; -
    /// Hedef: N - ok".
    /// </summary>
    private static string BuildRouteLogNote(DocumentRouteType routeType, string? note, string? targetUserName)
    {
        string routeLabel = GetRouteTypeLabel(routeType);

        if (string.IsNullOrWhiteSpace(targetUserName))
        {
            return string.IsNullOrWhiteSpace(note)
                ? routeLabel
                : routeLabel + " - " + note.Trim();
        }

        return string.IsNullOrWhiteSpace(note)
            ? routeLabel + " - Hedef: " + targetUserName
            : $"{routeLabel} - Hedef: {targetUserName} - {note.Trim()}";
    }
}
