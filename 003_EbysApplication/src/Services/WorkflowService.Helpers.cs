/*
 * Private helpers for the workflow service, sitting alongside its public actions. Document DTOs
 * become a history graph of nodes and edges (routing for incoming documents, signing for the rest)
 * or a fixed list of physical-process steps. Entity-level helpers load a document or route and
 * check the caller's rights before any change. They also resolve related data such as the owner's
 * department, users to notify and the default letterhead. After a change is saved, the automation
 * helpers pass a context built from the document to the automation service. Shared formatters
 * render labels, actor names and timestamps in Turkish local time.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using FluentValidation;

namespace Ebys.Application.Services
{
    public partial class WorkflowService : IWorkflowService
    {
        /// <summary>
        /// Maps a route type to its display label; any value outside the three listed falls back to
        /// "Gereği".
        /// </summary>
        private static string GetRouteTypeLabel(DocumentRouteType routeType)
        {
            return routeType switch
            {
                DocumentRouteType.Gereği => "Gereği",
                DocumentRouteType.Bilgi => "Bilgi",
                DocumentRouteType.Kontrol => "Kontrol",
                _ => "Gereği"
            };
        }

        /// <summary>
        /// Every graph starts with a "created" node on lane 0, and every later node is reached from
        /// it through a "sent-to-flow" summary node. Incoming documents (Gelen) are drawn from
        /// their route targets and return early. All other types are drawn from their signatories,
        /// grouped into layers by Order. When the list that drives the graph is empty, the result
        /// holds only the created node and no edges.
        /// </summary>
        private static DocumentHistoryGraphDto BuildHistoryGraph(DocumentDto document)
        {
            var nodes = new List<DocumentHistoryGraphNodeDto>();
            var edges = new List<DocumentHistoryGraphEdgeDto>();

            nodes.Add(new DocumentHistoryGraphNodeDto(
                "created",
                DocumentHistoryGraphNodeType.Created,
                DocumentHistoryGraphNodeStatus.Completed,
                "Oluşturuldu",
                document.OwnerUserFullName ?? "Sistem",
                document.CreatedDate,
                document.Subject,
                0));

            // Incoming documents never reach the signatory branch below, even when they have no
            // routes.
            if (document.DocumentType == DocumentType.Gelen)
            {
                var orderedRoutes = document.RouteTargets.OrderBy(x => x.Order).ToList();
                if (orderedRoutes.Any())
                {
                    // The `is` pattern binds as Status is (Draft or PendingDispatch), so the flow
                    // counts as scheduled only when a dispatch time exists and the document has
                    // not yet left those two states.
                    var isRouteFlowScheduled = document.PendingDispatchScheduledForUtc.HasValue
                                               && document.Status is DocumentStatus.Draft or DocumentStatus.PendingDispatch;
                    var summaryId = "sent-to-flow";
                    nodes.Add(new DocumentHistoryGraphNodeDto(
                        summaryId,
                        DocumentHistoryGraphNodeType.SentToFlow,
                        isRouteFlowScheduled ? DocumentHistoryGraphNodeStatus.Pending : DocumentHistoryGraphNodeStatus.Completed,
                        isRouteFlowScheduled ? "Akış Planlandı" : "Akışa Gönderildi",
                        document.OwnerUserFullName ?? "Sistem",
                        isRouteFlowScheduled
                            ? document.PendingDispatchScheduledForUtc
                            : orderedRoutes.Min(x => x.ActionDate) ?? document.CreatedDate,
                        isRouteFlowScheduled ? "Havale akışı planlandı" : "Havale akışı başlatıldı",
                        0));
                    edges.Add(new DocumentHistoryGraphEdgeDto("edge-created-sent", "created", summaryId, false));

                    // Filled in full before any edge is built, so a child route can find its
                    // parent's node even if the parent sorts after it by Order.
                    var nodeIdsByRouteId = new Dictionary<Guid, string>();
                    foreach (var route in orderedRoutes)
                    {
                        // The "N" format writes the Guid as 32 hex digits without hyphens, which
                        // keeps node ids and the edge ids built from them free of extra dashes.
                        var nodeId = $"route-{route.Id:N}";
                        nodeIdsByRouteId[route.Id] = nodeId;
                        // Returned and Cancelled count as rejections and Terminated as done; every
                        // other route status, including InProgress, is shown as pending.
                        var status = route.Status is DocumentRouteStatus.Returned or DocumentRouteStatus.Cancelled
                            ? DocumentHistoryGraphNodeStatus.Rejected
                            : route.Status == DocumentRouteStatus.Terminated
                                ? DocumentHistoryGraphNodeStatus.Completed
                                : DocumentHistoryGraphNodeStatus.Pending;
                        var title = route.RouteType == DocumentRouteType.Kontrol ? "Onay" : "Akışa Gönderildi";
                        // Prefers the target user's name, then the department name, then a fixed
                        // placeholder.
                        var actorLabel = route.UserFullName ?? route.DepartmentName ?? "Bilinmeyen hedef";
                        var subtitle = route.DisplayText;
                        nodes.Add(new DocumentHistoryGraphNodeDto(
                            nodeId,
                            DocumentHistoryGraphNodeType.Approval,
                            status,
                            title,
                            actorLabel,
                            route.ActionDate,
                            subtitle,
                            route.Order));
                    }

                    foreach (var route in orderedRoutes)
                    {
                        // A route hangs under its parent's node when the parent is among this
                        // document's routes; a missing or unknown parent attaches it to the
                        // summary node instead.
                        var sourceId = route.ParentRouteId.HasValue && nodeIdsByRouteId.TryGetValue(route.ParentRouteId.Value, out var parentNodeId)
                            ? parentNodeId
                            : summaryId;
                        var targetId = nodeIdsByRouteId[route.Id];
                        // Parallel means the route shares its parent with at least one other
                        // route. Routes without a parent compare equal on null, so two such routes
                        // both get parallel edges from the summary node.
                        var isParallel = orderedRoutes.Count(x => x.ParentRouteId == route.ParentRouteId) > 1;
                        edges.Add(new DocumentHistoryGraphEdgeDto($"edge-{sourceId}-{targetId}", sourceId, targetId, isParallel));
                    }
                }

                return new DocumentHistoryGraphDto(nodes, edges);
            }

            var orderedSignatories = document.Signatories.OrderBy(x => x.Order).ToList();
            if (!orderedSignatories.Any())
            {
                return new DocumentHistoryGraphDto(nodes, edges);
            }

            // Same scheduling rule as the incoming branch; here the summary describes an
            // approval/signing flow.
            var isScheduled = document.PendingDispatchScheduledForUtc.HasValue
                              && document.Status is DocumentStatus.Draft or DocumentStatus.PendingDispatch;
            var summaryNodeId = "sent-to-flow";
            nodes.Add(new DocumentHistoryGraphNodeDto(
                summaryNodeId,
                DocumentHistoryGraphNodeType.SentToFlow,
                isScheduled ? DocumentHistoryGraphNodeStatus.Pending : DocumentHistoryGraphNodeStatus.Completed,
                isScheduled ? "Akış Planlandı" : "Akışa Gönderildi",
                document.OwnerUserFullName ?? "Sistem",
                isScheduled
                    ? document.PendingDispatchScheduledForUtc
                    : orderedSignatories.Min(x => x.ActionDate) ?? document.CreatedDate,
                isScheduled ? "Onay / imza akışı planlandı" : "Onay / imza akışı başlatıldı",
                0));
            edges.Add(new DocumentHistoryGraphEdgeDto("edge-created-sent", "created", summaryNodeId, false));

            // Lowest Order still waiting for a signature, or null when no signatory is pending.
            var pendingOrder = orderedSignatories
                .Where(x => x.Status == SignatoryStatus.Pending)
                .Select(x => (int?)x.Order)
                .Min();
            // Signatories with the same Order form one layer, and layers are walked in ascending
            // Order.
            var groupedByOrder = orderedSignatories.GroupBy(x => x.Order).OrderBy(x => x.Key).ToList();
            // Starts with the summary node, so the first layer is linked to it.
            var previousNodeIds = new List<string> { summaryNodeId };
            foreach (var group in groupedByOrder)
            {
                var currentNodeIds = new List<string>();
                foreach (var signatory in group)
                {
                    var nodeId = $"signatory-{signatory.Id:N}";
                    currentNodeIds.Add(nodeId);
                    // Rejected and Signed map directly; any other signatory status is drawn as
                    // pending.
                    var status = signatory.Status == SignatoryStatus.Rejected
                        ? DocumentHistoryGraphNodeStatus.Rejected
                        : signatory.Status == SignatoryStatus.Signed
                            ? DocumentHistoryGraphNodeStatus.Completed
                            : DocumentHistoryGraphNodeStatus.Pending;
                    nodes.Add(new DocumentHistoryGraphNodeDto(
                        nodeId,
                        signatory.SignatoryType == SignatoryType.Imza ? DocumentHistoryGraphNodeType.Signatory : DocumentHistoryGraphNodeType.Approval,
                        status,
                        signatory.SignatoryType == SignatoryType.Imza ? "İmza" : "Onay",
                        FormatActorDisplay(signatory.FullName, signatory.TitleName) ?? signatory.FullName,
                        signatory.ActionDate,
                        signatory.Status == SignatoryStatus.Rejected ? signatory.RejectionReason : signatory.Note,
                        signatory.Order));
                }

                // Every node of the previous layer is joined to every node of the current one.
                // Example: layer 1 has two signatories and layer 2 has one. That gives two summary
                // edges marked parallel, then two edges into the single layer-2 node marked not
                // parallel, because the flag depends only on the size of the target layer.
                foreach (var previousNodeId in previousNodeIds)
                {
                    foreach (var currentNodeId in currentNodeIds)
                    {
                        edges.Add(new DocumentHistoryGraphEdgeDto(
                            $"edge-{previousNodeId}-{currentNodeId}",
                            previousNodeId,
                            currentNodeId,
                            currentNodeIds.Count > 1));
                    }
                }

                // The current layer becomes the source for the next group's edges.
                previousNodeIds = currentNodeIds;
            }

            if (document.Status == DocumentStatus.Rejected)
            {
                var rejectedNode = nodes.FirstOrDefault(x => x.Status == DocumentHistoryGraphNodeStatus.Rejected);
                if (rejectedNode is not null && pendingOrder.HasValue)
                {
                    foreach (var pendingNode in nodes
                                 .Where(x => x.Lane >= pendingOrder.Value && x.Id != rejectedNode.Id && x.Status == DocumentHistoryGraphNodeStatus.Pending)
                                 .ToList())
                    {
                        var index = nodes.FindIndex(x => x.Id == pendingNode.Id);
                        nodes[index] = pendingNode with { Status = DocumentHistoryGraphNodeStatus.Pending };
                    }
                }
            }

            return new DocumentHistoryGraphDto(nodes, edges);
        }

        /// <summary>
        /// Returns four steps in a fixed order. The first two are always Completed. The print step
        /// is Completed once the status is Printed, Scanned or WetSigned, and Current before that.
        /// The wet-signature step is Completed for WetSigned, Current for Scanned and Pending
        /// otherwise. Example: a Printed document shows print Completed and wet signature Pending.
        /// </summary>
        private static List<DocumentHistoryFlowStepDto> BuildPhysicalFlowSteps(DocumentDto document)
        {
            return new List<DocumentHistoryFlowStepDto>
            {
                new(
                    "Fiziksel süreç",
                    document.PreparationMode.GetDisplayName(),
                    document.PhysicalPreparationJustification,
                    DocumentHistoryStepState.Completed),
                new(
                    "Taslak hazırlandı",
                    "Çıktı alınmaya hazır",
                    document.DocumentNumberExternal,
                    DocumentHistoryStepState.Completed),
                new(
                    "Yazdırıldı",
                    document.PhysicalProcessStatus is PhysicalProcessStatus.Printed or PhysicalProcessStatus.Scanned or PhysicalProcessStatus.WetSigned
                        ? "Fiziksel çıktı alındı"
                        : "Fiziksel çıktı bekleniyor",
                    null,
                    document.PhysicalProcessStatus is PhysicalProcessStatus.Printed or PhysicalProcessStatus.Scanned or PhysicalProcessStatus.WetSigned
                        ? DocumentHistoryStepState.Completed
                        : DocumentHistoryStepState.Current),
                new(
                    "Islak imza",
                    document.PhysicalProcessStatus == PhysicalProcessStatus.WetSigned ? "Tamamlandı" : "Bekleniyor",
                    FormatTurkeyDateTime(document.WetSignatureCompletedAt),
                    document.PhysicalProcessStatus == PhysicalProcessStatus.WetSigned
                        ? DocumentHistoryStepState.Completed
                        : document.PhysicalProcessStatus == PhysicalProcessStatus.Scanned
                            ? DocumentHistoryStepState.Current
                            : DocumentHistoryStepState.Pending)
            };
        }

        /// <summary>
        /// Checks run in a fixed order: existence, then ownership, then physical preparation mode,
        /// then the incoming-type exclusion. The first failure throws. A document without an owner
        /// fails the ownership check.
        /// </summary>
        private async Task<Ebys.Domain.Entities.Document> GetPhysicalDocumentForUpdateAsync(Guid documentId, Guid performedByUserId)
        {
            var document = await _uow.Documents.GetByIdAsync(documentId)
                ?? throw new InvalidOperationException("Belge bulunamadı.");

            if (document.OwnerUserId == null || document.OwnerUserId.Value != performedByUserId)
                throw new UnauthorizedAccessException("Bu fiziksel süreci güncelleme yetkiniz yok.");

            if (!document.PreparationMode.IsPhysical())
                throw new InvalidOperationException("Bu belge fiziksel imza sürecinde değil.");

            if (document.DocumentType == DocumentType.Gelen)
                throw new InvalidOperationException("Gelen evraklar için bu fiziksel süreç kullanılamaz.");

            return document;
        }

        /// <summary>
        /// Packs the fields a physical-process action reports back after updating the entity.
        /// </summary>
        private static PhysicalWorkflowActionResultDto BuildPhysicalResult(Ebys.Domain.Entities.Document document)
        {
            return new PhysicalWorkflowActionResultDto(
                document.Id,
                document.PhysicalProcessStatus,
                document.Status,
                document.WetSignatureCompletedAt);
        }

        /// <summary>
        /// Always fires the AfterDocumentWorkflowAction trigger. The context holds the document's
        /// classification fields, the owner's department and the action name as text.
        /// </summary>
        private async Task ExecuteWorkflowAutomationAsync(Ebys.Domain.Entities.Document document, DocumentWorkflowActionType actionType, Guid performedByUserId, string performedBy)
        {
            var ownerDepartmentId = await ResolveOwnerDepartmentIdAsync(document.OwnerUserId);
            await _automationExecutionService.ExecuteTriggerAsync(
                AutomationTriggerType.AfterDocumentWorkflowAction,
                new AutomationEvaluationContextDto
                {
                    DocumentId = document.Id,
                    DocumentType = document.DocumentType,
                    Subject = document.Subject,
                    IncomingSource = document.IncomingSource,
                    IncomingDeliveryChannel = document.IncomingDeliveryChannel,
                    ConfidentialityLevel = document.ConfidentialityLevel,
                    OwnerDepartmentId = ownerDepartmentId,
                    SdpCodeId = document.SdpCodeId,
                    WorkflowActionType = actionType.ToString()
                },
                performedByUserId,
                performedBy);
        }

        /// <summary>
        /// Builds the same context as ExecuteWorkflowAutomationAsync but lets the caller choose the
        /// trigger type.
        /// </summary>
        private async Task ExecuteIncomingAutomationAsync(Ebys.Domain.Entities.Document document, AutomationTriggerType triggerType, DocumentWorkflowActionType actionType, Guid performedByUserId, string performedBy)
        {
            var ownerDepartmentId = await ResolveOwnerDepartmentIdAsync(document.OwnerUserId);
            await _automationExecutionService.ExecuteTriggerAsync(
                triggerType,
                new AutomationEvaluationContextDto
                {
                    DocumentId = document.Id,
                    DocumentType = document.DocumentType,
                    Subject = document.Subject,
                    IncomingSource = document.IncomingSource,
                    IncomingDeliveryChannel = document.IncomingDeliveryChannel,
                    ConfidentialityLevel = document.ConfidentialityLevel,
                    OwnerDepartmentId = ownerDepartmentId,
                    SdpCodeId = document.SdpCodeId,
                    WorkflowActionType = actionType.ToString()
                },
                performedByUserId,
                performedBy);
        }

        /// <summary>
        /// Returns null both when the document has no owner and when the owner user cannot be
        /// loaded.
        /// </summary>
        private async Task<Guid?> ResolveOwnerDepartmentIdAsync(Guid? ownerUserId)
        {
            if (!ownerUserId.HasValue)
                return null;

            var owner = await _uow.Users.GetByIdAsync(ownerUserId.Value);
            return owner?.DepartmentId;
        }

        /// <summary>
        /// Incoming documents take their recipients from route target users, other types from
        /// signatory users.
        /// </summary>
        private async Task<List<Guid>> ResolveWithdrawNotificationUsersAsync(Ebys.Domain.Entities.Document document)
        {
            var orderedUsers = document.DocumentType == DocumentType.Gelen
                ? (await _uow.DocumentRoutes.FindAsync(x => x.DocumentId == document.Id)).Select(x => x.TargetUserId)
                : (await _uow.DocumentSignatories.FindAsync(x => x.DocumentId == document.Id)).Select(x => x.UserId);

            // Drops empty ids and the owner, then removes duplicates, so a user with several
            // routes or signatory rows is notified once. If the document has no owner, every
            // non-empty id is kept.
            return orderedUsers
                .Where(x => x != Guid.Empty && x != document.OwnerUserId)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Turkish label per workflow action, with a generic label for any action not listed.
        /// </summary>
        private static string GetWorkflowActionLabel(DocumentWorkflowActionType actionType)
        {
            return actionType switch
            {
                DocumentWorkflowActionType.SentForApproval => "Akışa gönderildi",
                DocumentWorkflowActionType.Approved => "Onay verildi",
                DocumentWorkflowActionType.Rejected => "Reddedildi",
                DocumentWorkflowActionType.Routed => "Havale edildi",
                DocumentWorkflowActionType.Returned => "İade edildi",
                DocumentWorkflowActionType.Cancelled => "İptal edildi",
                DocumentWorkflowActionType.Withdrawn => "Geri çekildi",
                DocumentWorkflowActionType.Filed => "Dosyalandı",
                _ => "İşlem yapıldı"
            };
        }

        /// <summary>
        /// Tries the Windows zone id first, then the IANA id used on Linux, and falls back to UTC
        /// when neither is found on the host.
        /// </summary>
        private static TimeZoneInfo ResolveTurkeyTimeZone()
        {
            try
            {
                return TimeZoneInfo.FindSystemTimeZoneById("Turkey Standard Time");
            }
            catch
            {
                try
                {
                    return TimeZoneInfo.FindSystemTimeZoneById("Europe/Istanbul");
                }
                catch
                {
                    return TimeZoneInfo.Utc;
                }
            }
        }

        private static string? FormatTurkeyDateTime(DateTime? value)
        {
            if (value == null)
                return null;

            // Local values are converted to UTC. Unspecified values are assumed to already be UTC
            // and are only relabelled, not shifted.
            var utcValue = value.Value.Kind switch
            {
                DateTimeKind.Utc => value.Value,
                DateTimeKind.Local => value.Value.ToUniversalTime(),
                _ => DateTime.SpecifyKind(value.Value, DateTimeKind.Utc)
            };

            // TurkeyTimeZone is expected to hold the zone chosen by ResolveTurkeyTimeZone. The
            // output is day.month.year with 24-hour time and no seconds.
            var localValue = TimeZoneInfo.ConvertTimeFromUtc(utcValue, TurkeyTimeZone);
            return localValue.ToString("dd.MM.yyyy HH:mm");
        }

        /// <summary>
        /// The route checks run before the document is loaded, so a caller who is not the target
        /// user, or a route that is no longer InProgress, fails without a database read. The
        /// document must still be an incoming document in progress.
        /// </summary>
        private async Task<Ebys.Domain.Entities.Document> EnsurePendingIncomingRouteOwnershipAsync(DocumentRoute route, Guid performedByUserId)
        {
            if (route.TargetUserId != performedByUserId)
                throw new UnauthorizedAccessException("Bu gelen evrak üzerinde işlem yetkiniz yok.");

            if (route.Status != DocumentRouteStatus.InProgress)
                throw new InvalidOperationException("Sadece aktif gelen evrak kayıtları üzerinde işlem yapabilirsiniz.");

            var document = await _uow.Documents.GetByIdAsync(route.DocumentId)
                ?? throw new InvalidOperationException("Belge bulunamadı.");

            if (document.DocumentType != DocumentType.Gelen || document.Status != DocumentStatus.InProgress)
                throw new InvalidOperationException("Belge aktif gelen evrak akışında değil.");

            return document;
        }

        /// <summary>
        /// Only active letterheads count. Sorting by IsDefault descending puts a default one first,
        /// and ties go to the oldest by CreatedDate. Throws when no active letterhead exists.
        /// </summary>
        private async Task<Guid> ResolveDefaultLetterheadIdAsync()
        {
            var letterhead = (await _uow.Letterheads.GetAllAsync())
                .Where(x => x.IsActive)
                .OrderByDescending(x => x.IsDefault)
                .ThenBy(x => x.CreatedDate)
                .FirstOrDefault();

            return letterhead?.Id
                ?? throw new InvalidOperationException("Cevap yazısı oluşturmak için aktif bir antet bulunamadı.");
        }

        /// <summary>
        /// Expects a route and document that already passed the ownership checks.
        /// </summary>
        private async Task FileIncomingCoreAsync(DocumentRoute route, Ebys.Domain.Entities.Document document, string? note, Guid performedByUserId, string performedBy)
        {
            route.Status = DocumentRouteStatus.Terminated;
            route.ActionDate = DateTime.UtcNow;
            // A blank note keeps the route's existing note; otherwise the trimmed text replaces
            // it.
            route.Note = string.IsNullOrWhiteSpace(note) ? route.Note : note.Trim();
            route.UpdatedBy = performedBy;
            _uow.DocumentRoutes.Update(route);

            // The log entry receives the untrimmed note as passed in.
            await LogWorkflowActionAsync(document.Id, performedByUserId, DocumentWorkflowActionType.Filed, note, null, null, performedBy);
            await _uow.SaveChangesAsync();
            // Automation runs only after the save completes, so a failed save never triggers it.
            await ExecuteIncomingAutomationAsync(document, AutomationTriggerType.AfterDocumentWorkflowAction, DocumentWorkflowActionType.Filed, performedByUserId, performedBy);
        }

        /// <summary>
        /// Trims both parts and adds the title in parentheses only when it is not blank. For
        /// example, " N " with title "T" gives "N (T)", and " N " with a blank title gives "N".
        /// </summary>
        private static string? FormatActorDisplay(string? fullName, string? title)
        {
            if (string.IsNullOrWhiteSpace(fullName))
                return null;

            return string.IsNullOrWhiteSpace(title)
                ? fullName.Trim()
                : $"{fullName.Trim()} ({title.Trim()})";
        }
    }
}
