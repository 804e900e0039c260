/*
 * Manages work tasks: it creates them, resolves their targets into per-user assignments, records
 * completion and generates recurring copies. It also builds per-user view models for listing
 * tasks. CreateAsync turns direct user, role and department targets into one assignment per
 * distinct user through ResolveTargetsAsync. It then stores the attachments, saves, emails the
 * assignees and returns the result of BuildTaskDtosAsync. GenerateRecurringAsync reuses
 * CreateAsync for each due series. It tags the copy with a series id and an occurrence key so that
 * a slot that already has a copy is not generated again.
 */
using System.Text.Json;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class TaskService : ITaskService
{
    /// <summary>
    /// Web defaults give camelCase, case-insensitive JSON; the same instance is shared for writing
    /// and reading the stored target id lists.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);
    private readonly IUnitOfWork _uow;
    private readonly IEmailNotificationSender _emailSender;
    private readonly IAuditService _audit;

    public TaskService(IUnitOfWork uow, IEmailNotificationSender emailSender, IAuditService audit)
    {
        _uow = uow;
        _emailSender = emailSender;
        _audit = audit;
    }

    /// <summary>
    /// A task appears once even if the user holds several assignments for it, because the ids are
    /// made distinct. The final order is set by BuildTaskDtosAsync, not by this CreatedDate sort.
    /// </summary>
    public async Task<IReadOnlyList<WorkTaskDto>> GetAssignedAsync(Guid userId)
    {
        var assignments = (await _uow.WorkTaskAssignments.FindAsync(x => x.AssignedUserId == userId))
            .OrderByDescending(x => x.CreatedDate)
            .ToList();
        if (assignments.Count == 0) return [];

        var taskIds = assignments.Select(x => x.WorkTaskId).Distinct().ToList();
        return await BuildTaskDtosAsync(taskIds, userId);
    }

    public async Task<IReadOnlyList<WorkTaskDto>> GetCreatedAsync(Guid userId)
    {
        var taskIds = (await _uow.WorkTasks.FindAsync(x => x.CreatedByUserId == userId))
            .OrderByDescending(x => x.CreatedDate)
            .Select(x => x.Id)
            .ToList();
        return await BuildTaskDtosAsync(taskIds, userId);
    }

    /// <summary>
    /// Keeps only open tasks where the user still has an unfinished assignment, soonest due first.
    /// The count is clamped to 1..10, so take=0 returns up to 1 task and take=50 returns up to 10.
    /// </summary>
    public async Task<IReadOnlyList<WorkTaskDto>> GetPendingSummaryAsync(Guid userId, int take = 5)
    {
        var assigned = await GetAssignedAsync(userId);
        return assigned
            .Where(x => x.CurrentUserAssignmentId.HasValue && !x.IsCurrentUserCompleted && x.Status == WorkTaskStatus.Open)
            .OrderBy(x => x.DueDate)
            .Take(Math.Clamp(take, 1, 10))
            .ToList();
    }

    /// <summary>
    /// Validation runs before anything is saved: a blank title, no resolved users, a missing or
    /// foreign document, or a rejected upload each throw before SaveChangesAsync. Emails go out
    /// only after the save succeeds.
    /// </summary>
    public async Task<WorkTaskDto> CreateAsync(CreateWorkTaskDto dto, Guid createdByUserId, string createdBy)
    {
        if (string.IsNullOrWhiteSpace(dto.Title))
            throw new InvalidOperationException("Görev başlığı zorunludur.");

        // With empty target lists, or with roles and departments that have no users, the result is
        // empty and the next check throws.
        var resolution = await ResolveTargetsAsync(dto.UserIds, dto.RoleIds, dto.DepartmentIds);
        if (resolution.Users.Count == 0)
            throw new InvalidOperationException("En az bir görev hedefi seçilmelidir.");

        var entity = new WorkTask
        {
            Title = dto.Title.Trim(),
            Description = string.IsNullOrWhiteSpace(dto.Description) ? null : dto.Description.Trim(),
            DueDate = dto.DueDate,
            RecurrenceDays = NormalizeRecurrence(dto.RecurrenceDays),
            RecurrenceType = NormalizeRecurrenceType(dto.RecurrenceType, dto.RecurrenceDays),
            CreatedByUserId = createdByUserId,
            TargetUserIdsJson = SerializeIds(dto.UserIds),
            TargetRoleIdsJson = SerializeIds(dto.RoleIds),
            TargetDepartmentIdsJson = SerializeIds(dto.DepartmentIds),
            CreatedBy = createdBy
        };
        // Only a recurring task starts a series: it uses its own Id as the series id, and its
        // first occurrence is one week or one month from now.
        if (entity.RecurrenceType is not null)
        {
            entity.RecurrenceSeriesId = entity.Id;
            entity.NextOccurrenceUtc = CalculateNextOccurrence(DateTime.UtcNow, entity.RecurrenceType);
        }

        await _uow.WorkTasks.AddAsync(entity);

        // There is one assignment per resolved user; the source fields record whether the user
        // came in directly, via a role or via a department.
        foreach (var target in resolution.Users.Values)
        {
            await _uow.WorkTaskAssignments.AddAsync(new WorkTaskAssignment
            {
                WorkTask = entity,
                AssignedUserId = target.UserId,
                SourceType = target.SourceType,
                SourceRoleId = target.SourceRoleId,
                SourceDepartmentId = target.SourceDepartmentId,
                CreatedBy = createdBy
            });
        }

        await AddAttachmentsAsync(entity, dto.DocumentIds, dto.Uploads, createdByUserId, createdBy);
        await _uow.SaveChangesAsync();
        await NotifyUsersAsync(resolution.Users.Keys, "Yeni görev: " + entity.Title, $"<p>Son tarih: {entity.DueDate:dd.MM.yyyy HH:mm}</p>", entity.Id, createdByUserId);

        // Reloading through BuildTaskDtosAsync returns the same shape as the list methods, with
        // the creator as the current user, so CanManage is true.
        return (await BuildTaskDtosAsync([entity.Id], createdByUserId)).Single();
    }

    /// <summary>
    /// Completing twice is a no-op. Only the assigned user may complete an assignment; anyone else
    /// gets InvalidOperationException.
    /// </summary>
    public async Task MarkCompletedAsync(Guid assignmentId, Guid userId, string updatedBy)
    {
        var assignment = await _uow.WorkTaskAssignments.GetByIdAsync(assignmentId)
                         ?? throw new InvalidOperationException("Görev ataması bulunamadı.");
        if (assignment.AssignedUserId != userId)
            throw new InvalidOperationException("Bu görevi tamamlama yetkiniz yok.");
        if (assignment.CompletedAt.HasValue)
            return;

        var task = await _uow.WorkTasks.GetByIdAsync(assignment.WorkTaskId)
                   ?? throw new InvalidOperationException("Görev bulunamadı.");
        assignment.CompletedAt = DateTime.UtcNow;
        assignment.UpdatedBy = updatedBy;
        _uow.WorkTaskAssignments.Update(assignment);

        var assignments = (await _uow.WorkTaskAssignments.FindAsync(x => x.WorkTaskId == task.Id)).ToList();
        // The assignment just changed is counted as done by its Id, whatever state the query
        // returns for it. With three assignments, two already completed, this call closes the
        // task; with one still open, only the assignment is saved.
        if (assignments.All(x => x.Id == assignment.Id || x.CompletedAt.HasValue))
        {
            task.Status = WorkTaskStatus.Completed;
            task.UpdatedBy = updatedBy;
            _uow.WorkTasks.Update(task);
            await _uow.SaveChangesAsync();
        }
        else
        {
            await _uow.SaveChangesAsync();
        }
    }

    /// <summary>
    /// Returns how many copies were created. Each due series is saved separately, so a failure
    /// partway through keeps the progress already made for earlier tasks.
    /// </summary>
    public async Task<int> GenerateRecurringAsync(DateTime utcNow, string createdBy, CancellationToken cancellationToken = default)
    {
        var tasks = (await _uow.WorkTasks.FindAsync(x => x.RecurrenceType != null && x.NextOccurrenceUtc != null && x.NextOccurrenceUtc <= utcNow)).ToList();
        var created = 0;
        foreach (var task in tasks)
        {
            var occurrenceUtc = task.NextOccurrenceUtc!.Value;
            var seriesId = task.RecurrenceSeriesId ?? task.Id;
            // The key joins the series id, in hex digits with no hyphens, and the round-trip
            // timestamp of the slot. A rerun for the same slot finds the earlier copy and skips
            // creation, but still advances the schedule.
            var occurrenceKey = $"{seriesId:N}:{occurrenceUtc:O}";
            var existingCopy = await _uow.WorkTasks.FirstOrDefaultAsync(x => x.OccurrenceKey == occurrenceKey);
            if (existingCopy is null)
            {
                // The copy keeps the original gap between creation and due date. For a task
                // created at time T and due at T+3 days, the slot at T+7 days gives a copy due at
                // T+10 days.
                var dto = new CreateWorkTaskDto(task.Title, task.Description, task.DueDate.Add(occurrenceUtc - task.CreatedDate))
                {
                    RecurrenceType = null,
                    UserIds = DeserializeIds(task.TargetUserIdsJson),
                    RoleIds = DeserializeIds(task.TargetRoleIdsJson),
                    DepartmentIds = DeserializeIds(task.TargetDepartmentIdsJson)
                };
                WorkTaskDto? createdTask = null;
                try
                {
                    // CreateAsync saves the copy and sends its emails itself; the series tagging
                    // below is stored by the save at the end of this iteration.
                    createdTask = await CreateAsync(dto, task.CreatedByUserId, createdBy);
                }
                catch (InvalidOperationException)
                {
                    // No target resolves to anyone now; this slot gets no copy, but the schedule still advances.
                }
                if (createdTask is not null)
                {
                    var child = await _uow.WorkTasks.GetByIdAsync(createdTask.Id);
                    if (child is not null)
                    {
                        child.RecurrenceSeriesId = seriesId;
                        child.OccurrenceKey = occurrenceKey;
                        child.UpdatedBy = createdBy;
                        _uow.WorkTasks.Update(child);
                    }
                    created++;
                }
            }
            task.LastGeneratedUtc = utcNow;
            // The next slot is computed from the slot just handled, not from utcNow. If the job
            // ran late, a weekly series three weeks behind therefore catches up one slot per run
            // rather than jumping ahead.
            task.NextOccurrenceUtc = CalculateNextOccurrence(occurrenceUtc, task.RecurrenceType);
            task.UpdatedBy = createdBy;
            _uow.WorkTasks.Update(task);
            await _uow.SaveChangesAsync(cancellationToken);
        }
        return created;
    }

    /// <summary>
    /// Loads tasks, assignments, attachments, users, roles and departments in one query per kind,
    /// then joins them in memory. Tasks are ordered by Status, then due date, then newest first.
    /// </summary>
    private async Task<IReadOnlyList<WorkTaskDto>> BuildTaskDtosAsync(IReadOnlyCollection<Guid> taskIds, Guid currentUserId)
    {
        if (taskIds.Count == 0) return [];
        var tasks = (await _uow.WorkTasks.FindAsync(x => taskIds.Contains(x.Id)))
            .OrderBy(x => x.Status)
            .ThenBy(x => x.DueDate)
            .ThenByDescending(x => x.CreatedDate)
            .ToList();
        var assignments = (await _uow.WorkTaskAssignments.FindAsync(x => taskIds.Contains(x.WorkTaskId))).ToList();
        var attachments = (await _uow.CollaborationAttachments.FindAsync(x => x.WorkTaskId != null && taskIds.Contains(x.WorkTaskId.Value))).ToList();
        var userIds = tasks.Select(x => x.CreatedByUserId).Concat(assignments.Select(x => x.AssignedUserId)).Distinct().ToList();
        var roleIds = assignments.Where(x => x.SourceRoleId.HasValue).Select(x => x.SourceRoleId!.Value).Distinct().ToList();
        var departmentIds = assignments.Where(x => x.SourceDepartmentId.HasValue).Select(x => x.SourceDepartmentId!.Value).Distinct().ToList();
        // Lookups are skipped when there are no ids; a user that cannot be found shows the fixed
        // unknown-user label instead of failing.
        var userMap = userIds.Count == 0 ? new Dictionary<Guid, User>() : (await _uow.Users.FindAsync(x => userIds.Contains(x.Id))).ToDictionary(x => x.Id);
        var roleMap = roleIds.Count == 0 ? new Dictionary<Guid, Role>() : (await _uow.Roles.FindAsync(x => roleIds.Contains(x.Id))).ToDictionary(x => x.Id);
        var departmentMap = departmentIds.Count == 0 ? new Dictionary<Guid, Department>() : (await _uow.Departments.FindAsync(x => departmentIds.Contains(x.Id))).ToDictionary(x => x.Id);

        return tasks.Select(task =>
        {
            var taskAssignments = assignments.Where(x => x.WorkTaskId == task.Id).ToList();
            // If the current user has no assignment on the task, CurrentUserAssignmentId is null
            // and IsCurrentUserCompleted is false.
            var current = taskAssignments.FirstOrDefault(x => x.AssignedUserId == currentUserId);
            return new WorkTaskDto(task.Id, task.Title, task.Description, task.DueDate, task.Status, task.CreatedByUserId,
                userMap.TryGetValue(task.CreatedByUserId, out var owner) ? owner.DisplayName : "Bilinmeyen kullanıcı", task.CreatedDate)
            {
                AssignmentCount = taskAssignments.Count,
                CompletedAssignmentCount = taskAssignments.Count(x => x.CompletedAt.HasValue),
                RecurrenceDays = task.RecurrenceDays,
                RecurrenceType = task.RecurrenceType,
                NextOccurrenceUtc = task.NextOccurrenceUtc,
                CurrentUserAssignmentId = current?.Id,
                IsCurrentUserCompleted = current?.CompletedAt.HasValue == true,
                CanManage = task.CreatedByUserId == currentUserId,
                Assignments = taskAssignments.Select(x => new WorkTaskAssignmentDto(
                    x.Id, x.AssignedUserId,
                    userMap.TryGetValue(x.AssignedUserId, out var assigned) ? assigned.DisplayName : "Bilinmeyen kullanıcı",
                    x.SourceType,
                    BuildSourceLabel(x.SourceType, x.SourceRoleId, x.SourceDepartmentId, roleMap, departmentMap),
                    x.CompletedAt)).ToList(),
                Attachments = attachments.Where(x => x.WorkTaskId == task.Id).Select(MapAttachment).ToList()
            };
        }).ToList();
    }

    /// <summary>
    /// Earlier sources win: a user named directly stays a User target even if also reached by a
    /// role or department. A user in two selected roles keeps whichever role the query returns
    /// first.
    /// </summary>
    private async Task<ResolvedTargetsResult> ResolveTargetsAsync(IEnumerable<Guid> userIds, IEnumerable<Guid> roleIds, IEnumerable<Guid> departmentIds)
    {
        var resolved = new Dictionary<Guid, ResolvedTarget>();
        foreach (var userId in userIds.Distinct())
            resolved[userId] = new ResolvedTarget(userId, CollaborationTargetType.User, null, null);
        var distinctRoleIds = roleIds.Distinct().ToList();
        if (distinctRoleIds.Count > 0)
            foreach (var assignment in await _uow.UserRoles.FindAsync(x => distinctRoleIds.Contains(x.RoleId)))
                if (!resolved.ContainsKey(assignment.UserId)) resolved[assignment.UserId] = new ResolvedTarget(assignment.UserId, CollaborationTargetType.Role, assignment.RoleId, null);
        var distinctDepartmentIds = departmentIds.Distinct().ToList();
        if (distinctDepartmentIds.Count > 0)
            foreach (var user in await _uow.Users.FindAsync(x => x.DepartmentId.HasValue && distinctDepartmentIds.Contains(x.DepartmentId!.Value)))
                if (!resolved.ContainsKey(user.Id)) resolved[user.Id] = new ResolvedTarget(user.Id, CollaborationTargetType.Department, null, user.DepartmentId);
        return new ResolvedTargetsResult(resolved);
    }

    private static int? NormalizeRecurrence(int? recurrenceDays) => recurrenceDays is > 0 ? recurrenceDays : null;
    /// <summary>
    /// An explicit "Weekly" or "Monthly" is kept; otherwise a positive day count falls back to
    /// "Weekly". For example, (null, 3) gives "Weekly" and ("Daily", 0) gives null.
    /// </summary>
    private static string? NormalizeRecurrenceType(string? type, int? recurrenceDays) => type is "Weekly" or "Monthly" ? type : recurrenceDays is > 0 ? "Weekly" : null;
    /// <summary>
    /// Any type other than "Monthly" advances by 7 days. AddMonths clamps to the month's end, so
    /// the 31st followed by a 30-day month gives the 30th.
    /// </summary>
    private static DateTime CalculateNextOccurrence(DateTime fromUtc, string type) => type == "Monthly" ? fromUtc.AddMonths(1) : fromUtc.AddDays(7);

    /// <summary>
    /// Linked documents must belong to the acting user; they store the document number as the name
    /// and a fixed content type. Uploads keep only the file-name part of the supplied path.
    /// </summary>
    private async Task AddAttachmentsAsync(WorkTask task, IEnumerable<Guid> documentIds, IEnumerable<CollaborationUploadDto> uploads, Guid userId, string createdBy)
    {
        foreach (var documentId in documentIds.Distinct())
        {
            // A missing document throws InvalidOperationException, while a document owned by
            // someone else throws UnauthorizedAccessException, so callers can tell the two apart.
            var document = await _uow.Documents.GetByIdAsync(documentId) ?? throw new InvalidOperationException("Bağlanacak belge bulunamadı.");
            if (document.OwnerUserId != userId) throw new UnauthorizedAccessException("Yalnız erişiminiz doğrulanan kendi belgelerinizi göreve bağlayabilirsiniz.");
            await _uow.CollaborationAttachments.AddAsync(new CollaborationAttachment { WorkTask = task, DocumentId = documentId, FileName = document.DocumentNumber, ContentType = "application/x-ebys-document", CreatedBy = createdBy });
        }
        foreach (var upload in uploads)
        {
            ValidateUpload(upload);
            await _uow.CollaborationAttachments.AddAsync(new CollaborationAttachment { WorkTask = task, FileName = Path.GetFileName(upload.FileName), ContentType = upload.ContentType, FileSizeBytes = upload.Content.LongLength, Content = upload.Content, CreatedBy = createdBy });
        }
    }

    private async Task NotifyUsersAsync(IEnumerable<Guid> userIds, string subject, string body, Guid taskId, Guid actorId)
    {
        var users = await _uow.Users.FindAsync(x => userIds.Contains(x.Id));
        // Users without an email are skipped. A failed send is written to the audit log and the
        // loop goes on; an audit failure is swallowed, so a task that is already saved never fails
        // because of its emails.
        foreach (var user in users.Where(x => !string.IsNullOrWhiteSpace(x.Email)))
        {
            try { await _emailSender.SendAsync(new SendEmailMessageDto(user.Email, subject, body)); }
            catch (Exception ex) { try { await _audit.LogAsync("TaskEmailFailed", "WorkTask", taskId, "Failure", actorId, null, "Görev e-postası gönderilemedi.", new { Error = ex.GetType().Name }); } catch { } }
        }
    }

    private static void ValidateUpload(CollaborationUploadDto upload)
    {
        // The limit is 20,971,520 bytes. The extension check ignores case, so ".PDF" passes, while
        // a name with no extension gives "" and is rejected.
        if (upload.Content.LongLength > 20L * 1024 * 1024) throw new InvalidOperationException("Ek dosya en fazla 20 MB olabilir.");
        var extension = Path.GetExtension(upload.FileName);
        if (!new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".pdf", ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx", ".txt", ".png", ".jpg", ".jpeg", ".tif", ".tiff" }.Contains(extension))
            throw new InvalidOperationException("Ek dosya uzantısına izin verilmiyor.");
    }

    /// <summary>
    /// The last flag marks attachments that link to an existing document rather than holding
    /// uploaded bytes.
    /// </summary>
    private static CollaborationAttachmentDto MapAttachment(CollaborationAttachment x) => new(x.Id, x.DocumentId, x.FileName, x.ContentType, x.FileSizeBytes, x.DocumentId != null);

    /// <summary>
    /// Falls back to a generic label for the role or department kind when the source id is absent
    /// or no longer found.
    /// </summary>
    private static string BuildSourceLabel(CollaborationTargetType sourceType, Guid? sourceRoleId, Guid? sourceDepartmentId, IReadOnlyDictionary<Guid, Role> roleMap, IReadOnlyDictionary<Guid, Department> departmentMap) => sourceType switch
    {
        CollaborationTargetType.Role when sourceRoleId.HasValue && roleMap.TryGetValue(sourceRoleId.Value, out var role) => "Rol: " + role.Name,
        CollaborationTargetType.Department when sourceDepartmentId.HasValue && departmentMap.TryGetValue(sourceDepartmentId.Value, out var department) => "Birim: " + department.Name,
        CollaborationTargetType.User => "Doğrudan atama",
        _ => sourceType == CollaborationTargetType.Role ? "Rol ataması" : sourceType == CollaborationTargetType.Department ? "Birim ataması" : "Atama"
    };

    /// <summary>
    /// Duplicates are dropped before storing, so the stored JSON array lists each id once.
    /// </summary>
    private static string SerializeIds(IEnumerable<Guid> ids) => JsonSerializer.Serialize(ids.Distinct().ToList(), JsonOptions);
    /// <summary>
    /// Blank, malformed or JSON-null input all yield an empty list, so a recurring copy with
    /// unreadable targets simply resolves to no users.
    /// </summary>
    private static List<Guid> DeserializeIds(string? value) { if (string.IsNullOrWhiteSpace(value)) return []; try { return JsonSerializer.Deserialize<List<Guid>>(value, JsonOptions) ?? []; } catch { return []; } }

    private sealed record ResolvedTarget(Guid UserId, CollaborationTargetType SourceType, Guid? SourceRoleId, Guid? SourceDepartmentId);
    /// <summary>
    /// The dictionary is keyed by user id, which guarantees at most one assignment per user for
    /// each task.
    /// </summary>
    private sealed record ResolvedTargetsResult(Dictionary<Guid, ResolvedTarget> Users);
}
