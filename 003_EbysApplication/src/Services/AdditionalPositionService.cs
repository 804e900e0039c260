/*
 * Manages additional (non-primary) position assignments for users: it lists and fetches them as
 * summary DTOs, creates them and cancels them. Creation validates the request, checks the user,
 * the target position, date overlaps and grant IDs, then inserts the assignment with its role and
 * resource grants inside one serializable transaction. Unless the request is saved as a draft,
 * creation also fills the default form template, resolves a workflow binding and its signer steps,
 * and sends the resulting document for approval. Each status change this class makes writes a
 * history row with snapshots of the acting user's name, position, title and department. All reads,
 * writes and transactions go through the shared unit of work, so the private helpers stage changes
 * that the public methods save and commit.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Ebys.Application.Services;

public sealed class AdditionalPositionService : IAdditionalPositionService
{
    private readonly IFormSubmissionService _formSubmissionService;
    private readonly IOrganizationPositionService _organizationPositionService;
    /// <summary>
    /// Single gateway for every repository call, SaveChangesAsync and transaction in this class.
    /// Updates staged by the helpers are persisted only by a later SaveChangesAsync on it.
    /// </summary>
    private readonly IUnitOfWork _uow;
    private readonly IWorkflowService _workflowService;

    public AdditionalPositionService(
        IUnitOfWork uow,
        IFormSubmissionService formSubmissionService,
        IWorkflowService workflowService,
        IOrganizationPositionService organizationPositionService)
    {
        _uow = uow;
        _formSubmissionService = formSubmissionService;
        _workflowService = workflowService;
        _organizationPositionService = organizationPositionService;
    }

    public async Task<IReadOnlyList<UserPositionSummaryDto>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();
        // Keeps only Additional assignments and orders them newest first by CreatedDate.
        // Cancellation is checked once here and is not passed to the query.
        var assignments = (await _uow.UserPositions.FindAsync(x => x.AssignmentType == UserPositionAssignmentType.Additional))
            .OrderByDescending(x => x.CreatedDate)
            .ToList();

        return await MapAsync(assignments);
    }

    public async Task<UserPositionSummaryDto?> GetByIdAsync(Guid id, CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();
        var assignment = await _uow.UserPositions.GetByIdAsync(id);
        // An ID that belongs to a primary or other non-additional assignment returns null, the
        // same as a missing ID, so this lookup only ever exposes additional records.
        if (assignment is null || assignment.AssignmentType != UserPositionAssignmentType.Additional)
        {
            return null;
        }

        // Single expects MapAsync to yield one summary. MapAsync drops an assignment whose user or
        // organization position cannot be loaded.
        return (await MapAsync([assignment])).Single();
    }

    public async Task<UserPositionSummaryDto> CreateAsync(
        CreateAdditionalPositionDto dto,
        Guid performedByUserId,
        Guid? performedInUserPositionId,
        string performedBy,
        CancellationToken cancellationToken = default)
    {
        // Input checks run before the transaction opens, so a malformed request never starts one.
        Validate(dto);
        // The existence checks, the overlap queries and the insert all run in this one transaction
        // at Serializable isolation, so the overlap test and the new row belong to the same unit
        // of work.
        await _uow.BeginTransactionAsync(IsolationLevel.Serializable);

        try
        {
            var user = await _uow.Users.GetByIdAsync(dto.UserId) ?? throw new InvalidOperationException("Kullanıcı bulunamadı.");
            if (!user.IsActive)
            {
                throw new InvalidOperationException("Pasif kullanıcıya ek pozisyon atanamaz.");
            }

            var organizationPosition = await _uow.OrganizationPositions
                .GetByIdAsync(dto.OrganizationPositionId) ?? throw new InvalidOperationException("Organizasyon pozisyonu bulunamadı.");
            if (!organizationPosition.IsActive)
            {
                throw new InvalidOperationException("Pasif organizasyon pozisyonuna atama yapılamaz.");
            }

            // Both checks run after the user and position are confirmed active and before anything
            // is staged. A rejection here therefore has nothing to undo except the open
            // transaction.
            await EnsureNoOverlapAsync(dto);
            await ValidateGrantsAsync(dto);

            // Status starts as Draft or Submitted. A submitted assignment then moves through
            // WaitingApprovalNumber to PendingSignature or PendingApproval inside
            // CreateAndSubmitDocumentAsync. Dates are normalized with the same NormalizeUtc used
            // by Validate and the overlap check, so stored values match what was compared.
            var assignment = new UserPosition
            {
                UserId = dto.UserId,
                OrganizationPositionId = dto.OrganizationPositionId,
                AssignmentType = UserPositionAssignmentType.Additional,
                IsPrimary = false,
                StartAtUtc = NormalizeUtc(dto.StartAtUtc),
                EndAtUtc = dto.EndAtUtc.HasValue ? NormalizeUtc(dto.EndAtUtc.Value) : null,
                Status = dto.SaveAsDraft ? UserPositionStatus.Draft : UserPositionStatus.Submitted,
                Reason = dto.Reason.Trim(),
                Description = NormalizeNullable(dto.Description),
                SdpAccessMode = dto.SdpAccessMode,
                LetterheadAccessMode = dto.LetterheadAccessMode,
                ArchiveAccessMode = dto.ArchiveAccessMode,
                CreatedBy = performedBy
            };

            await _uow.UserPositions.AddAsync(assignment);
            // The first history row has a null from-status, which marks the creation of the
            // assignment.
            await AddHistoryAsync(assignment, null, assignment.Status, performedByUserId, performedInUserPositionId, null, performedBy);
            // Grants and history reference assignment.Id before the first save.
            await AddGrantsAsync(assignment.Id, dto, performedBy);
            // This save writes the assignment, its history and its grants before the approval
            // document and signatories are created in the same transaction.
            await _uow.SaveChangesAsync(cancellationToken);

            // Drafts get no document, no ApprovalDocumentId and no further transitions.
            if (!dto.SaveAsDraft)
            {
                await CreateAndSubmitDocumentAsync(
                    assignment,
                    user,
                    organizationPosition,
                    performedByUserId,
                    performedInUserPositionId,
                    performedBy,
                    cancellationToken);
            }

            await _uow.CommitAsync();
            // The summary is mapped after commit from the in-memory entity, which by then carries
            // the final status and the document ID.
            return (await MapAsync([assignment])).Single();
        }
        catch
        {
            // Any exception in the try block, including one raised during document creation or
            // sending for approval, rolls back everything the unit of work staged, and the
            // exception is then rethrown.
            await _uow.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Cancels an additional assignment and, when one is linked, its approval document. The lookup
    /// and the type check happen before the transaction begins.
    /// </summary>
    public async Task CancelAsync(Guid id, Guid performedByUserId, Guid? performedInUserPositionId, string performedBy, CancellationToken cancellationToken = default)
    {
        var assignment = await _uow.UserPositions.GetByIdAsync(id)
            ?? throw new InvalidOperationException("Ek pozisyon kaydı bulunamadı.");

        if (assignment.AssignmentType != UserPositionAssignmentType.Additional)
        {
            throw new InvalidOperationException("Asli pozisyon bu ekrandan iptal edilemez.");
        }

        // Cancelling an assignment that is already Cancelled or Rejected returns quietly, so
        // repeated calls are harmless.
        if (assignment.Status is UserPositionStatus.Cancelled or UserPositionStatus.Rejected)
        {
            return;
        }

        await _uow.BeginTransactionAsync();

        try
        {
            // The old status is captured before it is overwritten, so the history row records the
            // real from-status.
            var oldStatus = assignment.Status;
            assignment.Status = UserPositionStatus.Cancelled;
            // AuthorizationVersion is bumped here on cancel. TransitionAsync does not bump it.
            assignment.AuthorizationVersion++;
            assignment.UpdatedBy = performedBy;
            assignment.UpdatedDate = DateTime.UtcNow;
            _uow.UserPositions.Update(assignment);
            await AddHistoryAsync(
                assignment,
                oldStatus,
                assignment.Status,
                performedByUserId,
                performedInUserPositionId,
                assignment.ApprovalDocumentId,
                performedBy);

            if (assignment.ApprovalDocumentId.HasValue)
            {
                var document = await _uow.Documents.GetByIdAsync(assignment.ApprovalDocumentId.Value);
                // Only a document that is PendingApproval or Approved is moved to Cancelled. A
                // document in any other status, or one that cannot be found, is left unchanged.
                if (document is not null &&
                    document.Status is DocumentStatus.PendingApproval or DocumentStatus.Approved)
                {
                    document.Status = DocumentStatus.Cancelled;
                    document.UpdatedBy = performedBy;
                    document.UpdatedDate = DateTime.UtcNow;
                    _uow.Documents.Update(document);
                }
            }

            await _uow.SaveChangesAsync(cancellationToken);
            await _uow.CommitAsync();
        }
        catch
        {
            await _uow.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Builds the approval document for a submitted assignment and starts its workflow. Steps in
    /// order: pick the template, resolve the workflow and its signers, fill the form fields, create
    /// the document, tag it with the workflow, fill signatory target snapshots, save, send for
    /// approval, then set the final status. Each exception propagates to CreateAsync, which rolls
    /// everything back.
    /// </summary>
    private async Task CreateAndSubmitDocumentAsync(
        UserPosition assignment,
        User assignedUser,
        OrganizationPosition organizationPosition,
        Guid ownerUserId,
        Guid? ownerUserPositionId,
        string performedBy,
        CancellationToken cancellationToken)
    {
        var templates = await _uow.FormTemplates.FindAsync(x => x.IsActive &&
            x.Purpose == FormTemplatePurpose.AdditionalPositionAssignment &&
            x.IsDefaultForPurpose);
        // Among active templates marked as default for this purpose, the one with the highest
        // VersionNo wins. If there is none, the method throws.
        var template = templates.OrderByDescending(x => x.VersionNo).FirstOrDefault()
            ?? throw new InvalidOperationException("Ek pozisyon görevlendirme evrakı için aktif varsayılan şablon tanımlanmamış.");

        var workflow = await ResolveWorkflowAsync(organizationPosition);
        var resolvedSteps = await ResolveStepsAsync(workflow, organizationPosition, assignedUser.Id);
        // The workflow must resolve to at least one Sign step. A profile made only of other
        // signatory types, or one whose steps all collapsed as duplicates, is rejected.
        if (resolvedSteps.Count == 0 || resolvedSteps.All(x => x.SignatoryType != SignatoryType.Sign))
        {
            throw new InvalidOperationException("Ek pozisyon onay profilinde en az bir imza adımı bulunmalıdır.");
        }

        // Only an Active primary assignment counts here, and the one with the latest start is
        // used. The date window is not checked, unlike GetActivePrimaryAsync.
        var primaryAssignment = (await _uow.UserPositions.FindAsync(x =>
                x.UserId == assignedUser.Id && x.IsPrimary && x.Status == UserPositionStatus.Active))
            .OrderByDescending(x => x.StartAtUtc)
            .FirstOrDefault();
        var primaryPosition = primaryAssignment is null
            ? null
            : await _uow.OrganizationPositions.GetByIdAsync(primaryAssignment.OrganizationPositionId);
        var department = await _uow.Departments.GetByIdAsync(organizationPosition.DepartmentId);
        var title = organizationPosition.TitleId.HasValue
            ? await _uow.Titles.GetByIdAsync(organizationPosition.TitleId.Value)
            : null;

        // Template field values are keyed by name. Dates are formatted day.month.year from the
        // stored UTC value without local conversion, and an open-ended assignment prints a fixed
        // placeholder text instead of an end date.
        var fields = new List<FormFieldValueInputDto>
        {
            new("PersonName", assignedUser.DisplayName),
            new("PrimaryPosition", primaryPosition?.DisplayName ?? "Tanımlı değil"),
            new("AdditionalPosition", organizationPosition.DisplayName),
            new("Department", department?.Name ?? "Tanımlı değil"),
            new("Title", title?.Name ?? string.Empty),
            new("StartDate", assignment.StartAtUtc.ToString("dd.MM.yyyy")),
            new("EndDate", assignment.EndAtUtc?.ToString("dd.MM.yyyy") ?? "Süresiz"),
            new("AssignmentReason", assignment.Reason),
            new("ManagerPosition", await ResolveManagerNameAsync(organizationPosition))
        };

        // Signatories are numbered from 1 in resolved-step order. For example, three resolved
        // steps become orders 1, 2 and 3, which the loop below relies on when pairing rows with
        // steps.
        var document = await _formSubmissionService.CreateDocumentAsync(
            new FormSubmissionRequestDto(
                template.Id,
                template.DefaultDocumentType,
                ConfidentialityLevel.Normal,
                "Ek Pozisyon Görevlendirmesi",
                template.DefaultSubject ?? $"{assignedUser.DisplayName} ek pozisyon görevlendirmesi",
                template.DefaultLetterheadId,
                fields)
            {
                RecipientText = assignedUser.DisplayName,
                Signatories = resolvedSteps
                    .Select((x, index) => new CreateDocumentSignatoryDto(x.UserId, x.SignatoryType, index + 1))
                    .ToList()
            },
            ownerUserId,
            performedBy,
            cancellationToken);

        // The document is reloaded through the unit of work so that the workflow ID and name are
        // set on the tracked entity that the next save persists.
        var persistedDocument = await _uow.Documents.GetByIdAsync(document.Id)
            ?? throw new InvalidOperationException("Görevlendirme evrakı oluşturulamadı.");
        persistedDocument.WorkflowDefinitionId = workflow.Id;
        persistedDocument.WorkflowDefinitionName = workflow.Name;
        _uow.Documents.Update(persistedDocument);

        assignment.ApprovalDocumentId = document.Id;
        // This intermediate status gets its own history row, tied to the new document.
        await TransitionAsync(assignment, UserPositionStatus.WaitingApprovalNumber, ownerUserId, ownerUserPositionId, document.Id, performedBy);

        // Persisted signatories are sorted by Order and paired by index with resolvedSteps. Index
        // 0 is Order 1, and so on, matching how they were numbered above.
        var signatories = (await _uow.DocumentSignatories.FindAsync(x => x.DocumentId == document.Id))
            .OrderBy(x => x.Order)
            .ToList();
        for (var index = 0; index < signatories.Count; index++)
        {
            var step = resolvedSteps[index];
            signatories[index].TargetUserPositionId = step.UserPositionId;
            signatories[index].TargetOrganizationPositionId = step.OrganizationPositionId;
            signatories[index].TargetPositionSnapshot = step.PositionName;
            signatories[index].TargetTitleSnapshot = step.TitleName;
            signatories[index].TargetDepartmentSnapshot = step.DepartmentName;
            _uow.DocumentSignatories.Update(signatories[index]);
        }

        // The target snapshots must be saved before SendForApprovalAsync runs, so the workflow
        // starts from fully populated signatory rows.
        await _uow.SaveChangesAsync(cancellationToken);
        await _workflowService.SendForApprovalAsync(document.Id, performedBy);

        // The final status follows the type of the first resolved step. A Sign step gives
        // PendingSignature, and any other type gives PendingApproval.
        var finalStatus = resolvedSteps[0].SignatoryType == SignatoryType.Sign
            ? UserPositionStatus.PendingSignature
            : UserPositionStatus.PendingApproval;
        await TransitionAsync(assignment, finalStatus, ownerUserId, ownerUserPositionId, document.Id, performedBy);
        await _uow.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Picks the workflow binding by scope. A binding on the exact organization position comes
    /// first, then the nearest department in the ancestry, then a global binding. Within one scope,
    /// higher Priority wins.
    /// </summary>
    private async Task<WorkflowDefinition> ResolveWorkflowAsync(OrganizationPosition organizationPosition)
    {
        var bindings = (await _uow.WorkflowDefinitionBindings.FindAsync(x =>
            x.IsActive && x.Purpose == WorkflowPurpose.AdditionalPositionAssignment)).ToList();
        var binding = bindings
            .Where(x => x.ScopeType == WorkflowBindingScopeType.OrganizationPosition &&
                        x.ScopeId == organizationPosition.Id)
            .OrderByDescending(x => x.Priority)
            .FirstOrDefault();

        // Depth 0 is the position's own department, and each ancestor adds 1. For example, with a
        // priority-5 binding on the parent department and a priority-1 binding on the own
        // department, the own department's binding is chosen, because nearness outranks priority.
        binding ??= (await BuildDepartmentAncestryAsync(organizationPosition.DepartmentId))
            .SelectMany((departmentId, depth) => bindings
                .Where(x => x.ScopeType == WorkflowBindingScopeType.Department && x.ScopeId == departmentId)
                .OrderByDescending(x => x.Priority)
                .Select(x => new { Binding = x, Depth = depth }))
            .OrderBy(x => x.Depth)
            .ThenByDescending(x => x.Binding.Priority)
            .Select(x => x.Binding)
            .FirstOrDefault();

        // The global fallback requires a null ScopeId. A global binding that carries a ScopeId is
        // never chosen.
        binding ??= bindings
            .Where(x => x.ScopeType == WorkflowBindingScopeType.Global && x.ScopeId == null)
            .OrderByDescending(x => x.Priority)
            .FirstOrDefault();

        if (binding is null)
        {
            throw new InvalidOperationException("Ek pozisyon için uygulanabilir onay profili tanımlanmamış.");
        }

        var workflow = await _uow.WorkflowDefinitions.GetByIdAsync(binding.WorkflowDefinitionId);
        // The bound definition must exist, be active and have this same purpose, otherwise the
        // method throws.
        if (workflow is null || !workflow.IsActive || workflow.Purpose != WorkflowPurpose.AdditionalPositionAssignment)
        {
            throw new InvalidOperationException("Ek pozisyon onay profili bulunamadı veya aktif değil.");
        }

        return workflow;
    }

    /// <summary>
    /// Turns the workflow's configured steps, taken in Order, into concrete signers. Each step
    /// resolves to an active user assignment plus its organization position, along with snapshot
    /// names for position, title and department.
    /// </summary>
    private async Task<List<ResolvedWorkflowStep>> ResolveStepsAsync(
        WorkflowDefinition workflow,
        OrganizationPosition assignmentPosition,
        Guid assignedUserId)
    {
        var configured = (await _uow.WorkflowDefinitionSteps.FindAsync(x => x.WorkflowDefinitionId == workflow.Id))
            .OrderBy(x => x.Order)
            .ToList();
        var resolved = new List<ResolvedWorkflowStep>();

        foreach (var step in configured)
        {
            UserPosition? targetAssignment;
            OrganizationPosition? targetPosition;
            switch (step.TargetType)
            {
                // A user target resolves to that user's current active primary assignment and its
                // position.
                case WorkflowStepTargetType.User:
                    if (!step.UserId.HasValue)
                    {
                        throw new InvalidOperationException("Onay profilindeki kullanıcı hedefi eksik.");
                    }

                    targetAssignment = await GetActivePrimaryAsync(step.UserId.Value);
                    targetPosition = targetAssignment is null
                        ? null
                        : await _uow.OrganizationPositions.GetByIdAsync(targetAssignment.OrganizationPositionId);
                    break;
                // A user-position target uses the stored assignment as-is. Its status and dates
                // are not rechecked here.
                case WorkflowStepTargetType.UserPosition:
                    targetAssignment = step.TargetUserPositionId.HasValue
                        ? await _uow.UserPositions.GetByIdAsync(step.TargetUserPositionId.Value)
                        : null;
                    targetPosition = targetAssignment is null
                        ? null
                        : await _uow.OrganizationPositions.GetByIdAsync(targetAssignment.OrganizationPositionId);
                    break;
                // An organization-position target resolves to whoever currently and actively
                // occupies that position.
                case WorkflowStepTargetType.OrganizationPosition:
                    targetPosition = step.TargetOrganizationPositionId.HasValue
                        ? await _uow.OrganizationPositions.GetByIdAsync(step.TargetOrganizationPositionId.Value)
                        : null;
                    targetAssignment = targetPosition is null
                        ? null
                        : await GetActiveOccupantAsync(targetPosition.Id);
                    break;
                case WorkflowStepTargetType.RelativeManager:
                    // A missing level defaults to 1. The last element of the returned chain is
                    // taken as the manager position at that level.
                    var managerLevel = step.RelativeManagerLevel ?? 1;
                    var chain = await _organizationPositionService.ResolveManagerChainAsync(assignmentPosition.Id, managerLevel);
                    targetPosition = await _uow.OrganizationPositions.GetByIdAsync(chain[^1]);
                    targetAssignment = targetPosition is null
                        ? null
                        : await GetActiveOccupantAsync(targetPosition.Id);
                    break;
                default:
                    throw new InvalidOperationException("Desteklenmeyen iş akışı hedef türü.");
            }

            // Any step that fails to resolve to both an assignment and a position aborts the whole
            // resolution. The message includes the step's Order.
            if (targetAssignment is null || targetPosition is null)
            {
                throw new InvalidOperationException($"{step.Order}. iş akışı adımı için aktif pozisyon sahibi bulunamadı.");
            }

            // The user receiving the additional position can never be one of its approvers.
            if (targetAssignment.UserId == assignedUserId)
            {
                throw new InvalidOperationException("Ek pozisyon atanan kullanıcı kendi görevlendirmesini onaylayamaz.");
            }

            // A step that resolves to an assignment already in the list is skipped. Only the first
            // occurrence, with its signatory type, is kept.
            if (resolved.Any(x => x.UserPositionId == targetAssignment.Id))
            {
                continue;
            }

            var department = await _uow.Departments.GetByIdAsync(targetPosition.DepartmentId);
            var title = targetPosition.TitleId.HasValue
                ? await _uow.Titles.GetByIdAsync(targetPosition.TitleId.Value)
                : null;
            // The position name snapshot prefers the master Position name and falls back to the
            // organization position's DisplayName.
            var organizationPositionMaster = await _uow.Positions.GetByIdAsync(targetPosition.PositionId);
            resolved.Add(new ResolvedWorkflowStep(
                targetAssignment.UserId,
                targetAssignment.Id,
                targetPosition.Id,
                step.SignatoryType,
                organizationPositionMaster?.Name ?? targetPosition.DisplayName,
                title?.Name,
                department?.Name));
        }

        return resolved;
    }

    /// <summary>
    /// Matches an Active primary assignment whose window contains the current UTC time, with an
    /// open end counting as unbounded. If several match, no ordering is applied.
    /// </summary>
    private async Task<UserPosition?> GetActivePrimaryAsync(Guid userId)
    {
        var now = DateTime.UtcNow;
        return (await _uow.UserPositions.FindAsync(x =>
                x.UserId == userId &&
                x.IsPrimary &&
                x.Status == UserPositionStatus.Active &&
                x.StartAtUtc <= now &&
                (!x.EndAtUtc.HasValue || x.EndAtUtc > now)))
            .FirstOrDefault();
    }

    /// <summary>
    /// Among active, in-window assignments on the position, primary ones sort first because true
    /// sorts above false in descending order, then the earliest start wins. For example, an
    /// additional holder from an earlier date loses to a primary holder who started later.
    /// </summary>
    private async Task<UserPosition?> GetActiveOccupantAsync(Guid organizationPositionId)
    {
        var now = DateTime.UtcNow;
        return (await _uow.UserPositions.FindAsync(x =>
                x.OrganizationPositionId == organizationPositionId &&
                x.Status == UserPositionStatus.Active &&
                x.StartAtUtc <= now &&
                (!x.EndAtUtc.HasValue || x.EndAtUtc > now)))
            .OrderByDescending(x => x.IsPrimary)
            .ThenBy(x => x.StartAtUtc)
            .FirstOrDefault();
    }

    /// <summary>
    /// Intervals are treated as half-open, with a null end meaning unbounded. An existing row
    /// overlaps when it ends after the new start and starts before the new end. For example, an
    /// existing row ending exactly at the new start does not overlap, while an existing row with no
    /// end overlaps any new start after its own start.
    /// </summary>
    private async Task EnsureNoOverlapAsync(CreateAdditionalPositionDto dto)
    {
        var start = NormalizeUtc(dto.StartAtUtc);
        var end = dto.EndAtUtc.HasValue ? NormalizeUtc(dto.EndAtUtc.Value) : (DateTime?)null;

        // Cancelled and Rejected rows are ignored, so drafts and pending assignments still block
        // the position.
        var occupied = await _uow.UserPositions.FirstOrDefaultAsync(x =>
            x.OrganizationPositionId == dto.OrganizationPositionId &&
            x.Status != UserPositionStatus.Cancelled &&
            x.Status != UserPositionStatus.Rejected &&
            (!x.EndAtUtc.HasValue || x.EndAtUtc > start) &&
            (!end.HasValue || x.StartAtUtc < end));
        if (occupied is not null)
        {
            throw new InvalidOperationException("Seçilen organizasyon pozisyonunda tarih aralığı çakışan bir atama var.");
        }

        // Same interval test, further restricted to the same user.
        var duplicate = await _uow.UserPositions.FirstOrDefaultAsync(x =>
            x.UserId == dto.UserId &&
            x.OrganizationPositionId == dto.OrganizationPositionId &&
            x.Status != UserPositionStatus.Cancelled &&
            x.Status != UserPositionStatus.Rejected &&
            (!x.EndAtUtc.HasValue || x.EndAtUtc > start) &&
            (!end.HasValue || x.StartAtUtc < end));
        if (duplicate is not null)
        {
            throw new InvalidOperationException("Kullanıcının aynı pozisyonda çakışan bir ataması var.");
        }
    }

    /// <summary>
    /// Rejects duplicate IDs in any grant list, then requires every ID to exist. All four lists are
    /// checked whatever their access mode, even though only Limited modes store SDP, letterhead and
    /// archive grants.
    /// </summary>
    private async Task ValidateGrantsAsync(CreateAdditionalPositionDto dto)
    {
        if (dto.RoleIds.Distinct().Count() != dto.RoleIds.Count ||
            dto.SdpCodeIds.Distinct().Count() != dto.SdpCodeIds.Count ||
            dto.LetterheadIds.Distinct().Count() != dto.LetterheadIds.Count ||
            dto.ArchiveLocationIds.Distinct().Count() != dto.ArchiveLocationIds.Count)
        {
            throw new InvalidOperationException("Yetki seçimlerinde yinelenen kayıtlar bulunuyor.");
        }

        // Each check loads the whole table and compares IDs against a set. An empty list passes,
        // because Except yields nothing.
        var roleIds = (await _uow.Roles.GetAllAsync()).Select(x => x.Id).ToHashSet();
        if (dto.RoleIds.Except(roleIds).Any())
        {
            throw new InvalidOperationException("Geçersiz rol seçimi.");
        }

        var sdpCodeIds = (await _uow.SdpCodes.GetAllAsync()).Select(x => x.Id).ToHashSet();
        if (dto.SdpCodeIds.Except(sdpCodeIds).Any())
        {
            throw new InvalidOperationException("Geçersiz SDP kodu seçimi.");
        }

        var letterheadIds = (await _uow.Letterheads.GetAllAsync()).Select(x => x.Id).ToHashSet();
        if (dto.LetterheadIds.Except(letterheadIds).Any())
        {
            throw new InvalidOperationException("Geçersiz antet seçimi.");
        }

        var archiveLocationIds = (await _uow.ArchiveLocations.GetAllAsync()).Select(x => x.Id).ToHashSet();
        if (dto.ArchiveLocationIds.Except(archiveLocationIds).Any())
        {
            throw new InvalidOperationException("Geçersiz arşiv lokasyonu seçimi.");
        }
    }

    /// <summary>
    /// Roles are always written. SDP codes, letterheads and archive locations are written only when
    /// their access mode is Limited, so IDs sent with any other mode are validated but not stored.
    /// </summary>
    private async Task AddGrantsAsync(Guid assignmentId, CreateAdditionalPositionDto dto, string performedBy)
    {
        foreach (var roleId in dto.RoleIds.Distinct())
        {
            await _uow.UserPositionRoles.AddAsync(new UserPositionRole
            {
                UserPositionId = assignmentId,
                RoleId = roleId,
                CreatedBy = performedBy
            });
        }

        if (dto.SdpAccessMode == PositionResourceAccessMode.Limited)
        {
            foreach (var sdpCodeId in dto.SdpCodeIds.Distinct())
            {
                await _uow.UserPositionSdpCodes.AddAsync(new UserPositionSdpCode
                {
                    UserPositionId = assignmentId,
                    SdpCodeId = sdpCodeId,
                    CreatedBy = performedBy
                });
            }
        }

        if (dto.LetterheadAccessMode == PositionResourceAccessMode.Limited)
        {
            foreach (var letterheadId in dto.LetterheadIds.Distinct())
            {
                await _uow.UserPositionLetterheads.AddAsync(new UserPositionLetterhead
                {
                    UserPositionId = assignmentId,
                    LetterheadId = letterheadId,
                    CreatedBy = performedBy
                });
            }
        }

        if (dto.ArchiveAccessMode == PositionResourceAccessMode.Limited)
        {
            foreach (var archiveLocationId in dto.ArchiveLocationIds.Distinct())
            {
                await _uow.UserPositionArchiveLocations.AddAsync(new UserPositionArchiveLocation
                {
                    UserPositionId = assignmentId,
                    ArchiveLocationId = archiveLocationId,
                    CreatedBy = performedBy
                });
            }
        }
    }

    /// <summary>
    /// Sets the new status and audit fields, stages the update and records a history row with the
    /// previous status. Nothing is saved here, so the caller's next SaveChangesAsync persists it.
    /// </summary>
    private async Task TransitionAsync(
        UserPosition assignment,
        UserPositionStatus target,
        Guid performedByUserId,
        Guid? performedInUserPositionId,
        Guid? documentId,
        string performedBy)
    {
        var from = assignment.Status;
        assignment.Status = target;
        assignment.UpdatedBy = performedBy;
        assignment.UpdatedDate = DateTime.UtcNow;
        _uow.UserPositions.Update(assignment);
        await AddHistoryAsync(assignment, from, target, performedByUserId, performedInUserPositionId, documentId, performedBy);
    }

    /// <summary>
    /// Snapshots the actor's display name and, when a performing user position is given, its
    /// position, title and department names at the moment of the change. When no performing
    /// position is given, those three snapshots stay null. Lookups that find nothing also leave
    /// null.
    /// </summary>
    private async Task AddHistoryAsync(
        UserPosition assignment,
        UserPositionStatus? from,
        UserPositionStatus to,
        Guid performedByUserId,
        Guid? performedInUserPositionId,
        Guid? documentId,
        string performedBy)
    {
        var user = await _uow.Users.GetByIdAsync(performedByUserId);
        var performedInPosition = performedInUserPositionId.HasValue
            ? await _uow.UserPositions.GetByIdAsync(performedInUserPositionId.Value)
            : null;
        var position = performedInPosition is null
            ? null
            : await _uow.OrganizationPositions.GetByIdAsync(performedInPosition.OrganizationPositionId);
        var department = position is null
            ? null
            : await _uow.Departments.GetByIdAsync(position.DepartmentId);

        await _uow.UserPositionStatusHistory.AddAsync(new UserPositionStatusHistory
        {
            UserPositionId = assignment.Id,
            FromStatus = from,
            ToStatus = to,
            RelatedDocumentId = documentId,
            PerformedByUserId = performedByUserId,
            PerformedInUserPositionId = performedInUserPositionId,
            ActorFullNameSnapshot = user?.DisplayName,
            PositionSnapshot = position?.DisplayName,
            TitleSnapshot = position?.TitleId.HasValue == true
                ? (await _uow.Titles.GetByIdAsync(position.TitleId.Value))?.Name
                : null,
            DepartmentSnapshot = department?.Name,
            OccurredAtUtc = DateTime.UtcNow,
            CreatedBy = performedBy
        });
    }

    /// <summary>
    /// Returns the department and its ancestors, nearest first, by following ParentDepartmentId
    /// through an in-memory map of all departments.
    /// </summary>
    private async Task<IReadOnlyList<Guid>> BuildDepartmentAncestryAsync(Guid departmentId)
    {
        var departmentsById = (await _uow.Departments.GetAllAsync()).ToDictionary(x => x.Id);
        var result = new List<Guid>();
        var visited = new HashSet<Guid>();
        Guid? current = departmentId;

        // The walk stops at a null parent, at an ID missing from the map, or on revisiting an ID.
        // The visited set therefore ends the loop if the parent links form a cycle.
        while (current.HasValue && visited.Add(current.Value) && departmentsById.TryGetValue(current.Value, out var department))
        {
            result.Add(department.Id);
            current = department.ParentDepartmentId;
        }

        return result;
    }

    /// <summary>
    /// Returns the manager position's DisplayName, or a fixed placeholder text when no manager ID
    /// is set or the manager cannot be loaded.
    /// </summary>
    private async Task<string> ResolveManagerNameAsync(OrganizationPosition position)
    {
        if (!position.ManagerOrganizationPositionId.HasValue)
        {
            return "Tanımlı değil";
        }

        var manager = await _uow.OrganizationPositions.GetByIdAsync(position.ManagerOrganizationPositionId.Value);
        return manager?.DisplayName ?? "Tanımlı değil";
    }

    /// <summary>
    /// Builds one summary per assignment with per-item lookups, so the number of queries grows with
    /// the list. Assignments whose user or organization position cannot be loaded are silently
    /// dropped.
    /// </summary>
    private async Task<IReadOnlyList<UserPositionSummaryDto>> MapAsync(IEnumerable<UserPosition> assignments)
    {
        var result = new List<UserPositionSummaryDto>();
        foreach (var assignment in assignments)
        {
            var user = await _uow.Users.GetByIdAsync(assignment.UserId);
            var organizationPosition = await _uow.OrganizationPositions.GetByIdAsync(assignment.OrganizationPositionId);
            if (user is null || organizationPosition is null)
            {
                continue;
            }

            var department = await _uow.Departments.GetByIdAsync(organizationPosition.DepartmentId);
            var title = organizationPosition.TitleId.HasValue
                ? await _uow.Titles.GetByIdAsync(organizationPosition.TitleId.Value)
                : null;
            var position = await _uow.Positions.GetByIdAsync(organizationPosition.PositionId);
            // Unlike the document path, the primary assignment here is the latest-starting primary
            // of any status.
            var primaryAssignment = (await _uow.UserPositions.FindAsync(x => x.UserId == assignment.UserId && x.IsPrimary))
                .OrderByDescending(x => x.StartAtUtc)
                .FirstOrDefault();
            var primaryPosition = primaryAssignment is null
                ? null
                : await _uow.OrganizationPositions.GetByIdAsync(primaryAssignment.OrganizationPositionId);
            result.Add(new UserPositionSummaryDto(
                assignment.Id,
                assignment.UserId,
                user.DisplayName,
                organizationPosition.DisplayName,
                department?.Name ?? "Tanımsız birim",
                title?.Name,
                position?.Name ?? organizationPosition.DisplayName,
                assignment.AssignmentType,
                assignment.IsPrimary,
                assignment.StartAtUtc,
                assignment.EndAtUtc,
                assignment.Status,
                assignment.ApprovalDocumentId)
            {
                PrimaryPositionName = primaryPosition?.DisplayName ?? "Tanımlı değil",
                Reason = assignment.Reason,
                Description = assignment.Description
            });
        }

        return result;
    }

    /// <summary>
    /// Synchronous checks that need no database access. They run before the transaction is opened.
    /// </summary>
    private static void Validate(CreateAdditionalPositionDto dto)
    {
        if (dto.UserId == Guid.Empty || dto.OrganizationPositionId == Guid.Empty)
        {
            throw new InvalidOperationException("Kullanıcı ve organizasyon pozisyonu zorunludur.");
        }

        if (string.IsNullOrWhiteSpace(dto.Reason))
        {
            throw new InvalidOperationException("Görevlendirme nedeni zorunludur.");
        }

        // The limit applies to the trimmed reason, which is also the stored value, so leading and
        // trailing spaces do not count toward 1000.
        if (dto.Reason.Trim().Length > 1000)
        {
            throw new InvalidOperationException("Görevlendirme nedeni 1000 karakteri aşamaz.");
        }

        // The end must be strictly after the start once both are normalized. An end equal to the
        // start is rejected, and a null end passes as open-ended.
        if (dto.EndAtUtc.HasValue && NormalizeUtc(dto.EndAtUtc.Value) <= NormalizeUtc(dto.StartAtUtc))
        {
            throw new InvalidOperationException("Bitiş tarihi başlangıç tarihinden sonra olmalıdır.");
        }
    }

    /// <summary>
    /// A Utc value is kept as-is. Local and Unspecified values go through ToUniversalTime, which
    /// treats Unspecified as local time.
    /// </summary>
    private static DateTime NormalizeUtc(DateTime value) =>
        value.Kind == DateTimeKind.Utc ? value : value.ToUniversalTime();

    /// <summary>
    /// Blank or whitespace-only text becomes null, and any other text is trimmed.
    /// </summary>
    private static string? NormalizeNullable(string? value) =>
        string.IsNullOrWhiteSpace(value) ? null : value.Trim();

    /// <summary>
    /// One concrete signer produced by ResolveStepsAsync. It carries the assignment and position
    /// IDs used for the signatory targets, plus name snapshots copied onto the document's signatory
    /// rows.
    /// </summary>
    private sealed record ResolvedWorkflowStep(
        Guid UserId,
        Guid UserPositionId,
        Guid OrganizationPositionId,
        SignatoryType SignatoryType,
        string PositionName,
        string? TitleName,
        string? DepartmentName);
}
