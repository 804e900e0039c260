/*
 * Serves calendar tasks and dated quick notes to users, applying per-scope rules for who can view
 * and who can edit each item. The read paths fetch rows by date range through the unit of work.
 * They then filter in memory by scope flags, completion state and CanView against the current
 * user. Finally they map rows to DTOs, resolving owner and department names with one lookup per
 * distinct id. The write paths resolve a department for the chosen scope and check the reminder
 * against the entry's date and time. Create and update save through the same unit of work, and
 * update, toggle and delete first check edit rights on the stored row.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class CalendarService : ICalendarService
{
    /// <summary>
    /// Fallback colour for tasks whose stored colour is blank; notes get their own fallback inside
    /// BuildAgendaAsync.
    /// </summary>
    private const string DefaultTaskColor = "#CFE2FF";

    private readonly IUnitOfWork _uow;

    public CalendarService(IUnitOfWork uow)
    {
        _uow = uow;
    }

    /// <summary>
    /// Both range ends are inclusive. Results are ordered by date, then by time, then by creation
    /// date. Entries without a time sort as 00:00, so they come before timed entries on the same
    /// day.
    /// </summary>
    public async Task<IReadOnlyList<CalendarEntryDto>> GetEntriesAsync(CalendarQueryDto query, Guid currentUserId, bool canManageShared)
    {
        var currentUser = await GetCurrentUserAsync(currentUserId);
        // Only the date-range predicate is passed to the repository; the scope-flag, completion
        // and visibility filters below run in memory on the returned list.
        var entries = await _uow.CalendarEntries.FindAsync(x => x.EntryDate >= query.RangeStart && x.EntryDate <= query.RangeEnd);

        var filtered = entries
            .Where(x => MatchesScopeFilter(x.Scope, query))
            .Where(x => query.IncludeCompleted || !x.IsCompleted)
            .Where(x => CanView(x.Scope, x.OwnerUserId, x.DepartmentId, currentUser))
            .OrderBy(x => x.EntryDate)
            .ThenBy(x => x.EntryTime ?? TimeSpan.Zero)
            .ThenBy(x => x.CreatedDate)
            .ToList();

        return await MapEntriesAsync(filtered, currentUserId, canManageShared);
    }

    /// <summary>
    /// The task list is left unsorted here because BuildAgendaAsync sorts the merged task and note
    /// items itself.
    /// </summary>
    public async Task<IReadOnlyList<CalendarAgendaItemDto>> GetAgendaAsync(CalendarQueryDto query, Guid currentUserId, bool canManageShared)
    {
        var currentUser = await GetCurrentUserAsync(currentUserId);

        var entries = await _uow.CalendarEntries.FindAsync(x => x.EntryDate >= query.RangeStart && x.EntryDate <= query.RangeEnd);
        var tasks = entries
            .Where(x => MatchesScopeFilter(x.Scope, query))
            .Where(x => query.IncludeCompleted || !x.IsCompleted)
            .Where(x => CanView(x.Scope, x.OwnerUserId, x.DepartmentId, currentUser))
            .ToList();

        // Notes without a NoteDate are excluded. Archived notes are always dropped, whatever
        // IncludeCompleted says, since that flag only governs tasks.
        var notesSource = await _uow.QuickNotes.FindAsync(x => x.NoteDate != null && x.NoteDate >= query.RangeStart && x.NoteDate <= query.RangeEnd);
        var notes = notesSource
            .Where(x => !x.IsArchived)
            .Where(x => MatchesScopeFilter(x.Scope, query))
            .Where(x => CanView(x.Scope, x.OwnerUserId, x.DepartmentId, currentUser))
            .ToList();

        return await BuildAgendaAsync(tasks, notes, currentUserId, canManageShared, query.IncludeCompleted);
    }

    /// <summary>
    /// Covers today through two months ahead, both inclusive. It ignores the scope include flags,
    /// so every visible scope counts, and it excludes completed tasks. The take limit is applied
    /// after sorting, so with take 5 and 12 items it returns the five earliest by date, time, type
    /// and title. A take of 0 or less yields an empty list.
    /// </summary>
    public async Task<IReadOnlyList<CalendarAgendaItemDto>> GetUpcomingAsync(Guid currentUserId, bool canManageShared, int take = 5)
    {
        var today = DateTime.Today;
        var rangeEnd = today.AddMonths(2);
        var currentUser = await GetCurrentUserAsync(currentUserId);

        var entries = await _uow.CalendarEntries.FindAsync(x => x.EntryDate >= today && x.EntryDate <= rangeEnd);
        var tasks = entries
            .Where(x => !x.IsCompleted)
            .Where(x => CanView(x.Scope, x.OwnerUserId, x.DepartmentId, currentUser))
            .ToList();

        var notesSource = await _uow.QuickNotes.FindAsync(x => x.NoteDate != null && x.NoteDate >= today && x.NoteDate <= rangeEnd);
        var notes = notesSource
            .Where(x => !x.IsArchived)
            .Where(x => CanView(x.Scope, x.OwnerUserId, x.DepartmentId, currentUser))
            .ToList();

        var items = await BuildAgendaAsync(tasks, notes, currentUserId, canManageShared, includeCompleted: false);
        return items.Take(take).ToList();
    }

    /// <summary>
    /// Returns null both when the entry does not exist and when the user may not view it, so
    /// callers cannot tell the two cases apart.
    /// </summary>
    public async Task<CalendarEntryDto?> GetByIdAsync(Guid id, Guid currentUserId, bool canManageShared)
    {
        var currentUser = await GetCurrentUserAsync(currentUserId);
        var entity = await _uow.CalendarEntries.GetByIdAsync(id);

        if (entity == null || !CanView(entity.Scope, entity.OwnerUserId, entity.DepartmentId, currentUser))
        {
            return null;
        }

        return await MapEntryAsync(entity, currentUserId, canManageShared);
    }

    /// <summary>
    /// No EnsureCanEdit here: the caller becomes the owner. A shared scope without canManageShared
    /// throws in ResolveDepartmentIdAsync, and a late reminder throws in ValidateReminder, both
    /// before anything is added.
    /// </summary>
    public async Task<CalendarEntryDto> CreateAsync(CreateCalendarEntryDto dto, Guid currentUserId, string createdBy, bool canManageShared)
    {
        var currentUser = await GetCurrentUserAsync(currentUserId);
        var departmentId = await ResolveDepartmentIdAsync(dto.Scope, dto.DepartmentId, currentUser, canManageShared);
        ValidateReminder(dto.EntryDate, dto.EntryTime, dto.ReminderAt);

        // EntryDate keeps only the date part; the time of day lives in EntryTime.
        var entity = new CalendarEntry
        {
            Title = dto.Title.Trim(),
            Description = NormalizeNullable(dto.Description),
            EntryDate = dto.EntryDate.Date,
            EntryTime = dto.EntryTime,
            ReminderAt = dto.ReminderAt,
            Scope = dto.Scope,
            Color = NormalizeColor(dto.Color, DefaultTaskColor),
            IsCompleted = false,
            OwnerUserId = currentUserId,
            DepartmentId = departmentId,
            CreatedBy = createdBy
        };

        await _uow.CalendarEntries.AddAsync(entity);
        await _uow.SaveChangesAsync();
        return await MapEntryAsync(entity, currentUserId, canManageShared);
    }

    public async Task<CalendarEntryDto> UpdateAsync(UpdateCalendarEntryDto dto, Guid currentUserId, string updatedBy, bool canManageShared)
    {
        var currentUser = await GetCurrentUserAsync(currentUserId);
        // The owner is never changed by an update, so edit rights stay tied to the original
        // creator.
        var entity = await _uow.CalendarEntries.GetByIdAsync(dto.Id) ?? throw new InvalidOperationException("Takvim kaydı bulunamadı.");

        // Edit rights are checked against the stored scope and owner before the new values are
        // applied. Moving an entry into a shared scope then also needs canManageShared via
        // ResolveDepartmentIdAsync.
        EnsureCanEdit(entity.Scope, entity.OwnerUserId, currentUserId, canManageShared);

        var departmentId = await ResolveDepartmentIdAsync(dto.Scope, dto.DepartmentId, currentUser, canManageShared);
        ValidateReminder(dto.EntryDate, dto.EntryTime, dto.ReminderAt);

        entity.Title = dto.Title.Trim();
        entity.Description = NormalizeNullable(dto.Description);
        entity.EntryDate = dto.EntryDate.Date;
        entity.EntryTime = dto.EntryTime;
        entity.ReminderAt = dto.ReminderAt;
        entity.Scope = dto.Scope;
        entity.DepartmentId = departmentId;
        entity.Color = NormalizeColor(dto.Color, DefaultTaskColor);
        entity.UpdatedBy = updatedBy;

        _uow.CalendarEntries.Update(entity);
        await _uow.SaveChangesAsync();
        return await MapEntryAsync(entity, currentUserId, canManageShared);
    }

    /// <summary>
    /// Unlike the other writes, this does not load the current user; only the edit-rights check
    /// against the stored row applies.
    /// </summary>
    public async Task ToggleCompletedAsync(Guid id, Guid currentUserId, string updatedBy, bool canManageShared)
    {
        var entity = await _uow.CalendarEntries.GetByIdAsync(id) ?? throw new InvalidOperationException("Takvim kaydı bulunamadı.");
        EnsureCanEdit(entity.Scope, entity.OwnerUserId, currentUserId, canManageShared);

        entity.IsCompleted = !entity.IsCompleted;
        entity.UpdatedBy = updatedBy;

        _uow.CalendarEntries.Update(entity);
        await _uow.SaveChangesAsync();
    }

    public async Task DeleteAsync(Guid id, Guid currentUserId, string deletedBy, bool canManageShared)
    {
        var entity = await _uow.CalendarEntries.GetByIdAsync(id) ?? throw new InvalidOperationException("Takvim kaydı bulunamadı.");
        EnsureCanEdit(entity.Scope, entity.OwnerUserId, currentUserId, canManageShared);
        entity.UpdatedBy = deletedBy;

        _uow.CalendarEntries.Delete(entity);
        await _uow.SaveChangesAsync();
    }

    /// <summary>
    /// Distinct owner and department ids are gathered across both lists so each is fetched once.
    /// Tasks are filtered on includeCompleted again here. Merged items sort by date, then time
    /// (untimed as 00:00), then the ItemType enum order, then title.
    /// </summary>
    private async Task<IReadOnlyList<CalendarAgendaItemDto>> BuildAgendaAsync(
        IReadOnlyCollection<CalendarEntry> tasks,
        IReadOnlyCollection<QuickNote> notes,
        Guid currentUserId,
        bool canManageShared,
        bool includeCompleted)
    {
        var userIds = tasks.Select(x => x.OwnerUserId)
            .Concat(notes.Select(x => x.OwnerUserId))
            .Distinct()
            .ToList();

        var departmentIds = tasks.Where(x => x.DepartmentId.HasValue).Select(x => x.DepartmentId!.Value)
            .Concat(notes.Where(x => x.DepartmentId.HasValue).Select(x => x.DepartmentId!.Value))
            .Distinct()
            .ToList();

        var users = await LoadUsersAsync(userIds);
        var departments = await LoadDepartmentsAsync(departmentIds);
        var items = new List<CalendarAgendaItemDto>();

        foreach (var task in tasks)
        {
            if (!includeCompleted && task.IsCompleted)
            {
                continue;
            }

            // Owner name falls back from DisplayName to FullName, and to "-" when the user row was
            // not found.
            users.TryGetValue(task.OwnerUserId, out var owner);
            // Guid.Empty is used as the key for entries with no department. Only ids that have a
            // value are loaded, so the lookup normally misses and DepartmentName stays null.
            departments.TryGetValue(task.DepartmentId ?? Guid.Empty, out var department);

            items.Add(new CalendarAgendaItemDto(
                task.Id,
                CalendarAgendaItemType.Task,
                task.Title,
                task.Description,
                task.EntryDate,
                task.EntryTime,
                task.ReminderAt,
                task.Scope,
                NormalizeColor(task.Color, DefaultTaskColor),
                task.OwnerUserId,
                owner?.DisplayName ?? owner?.FullName ?? "-")
            {
                DepartmentId = task.DepartmentId,
                DepartmentName = department?.Name,
                IsCompleted = task.IsCompleted,
                CanEdit = CanEdit(task.Scope, task.OwnerUserId, currentUserId, canManageShared)
            });
        }

        foreach (var note in notes)
        {
            // Repeats the repository's NoteDate filter so that NoteDate.Value below cannot throw.
            if (note.NoteDate == null)
            {
                continue;
            }

            users.TryGetValue(note.OwnerUserId, out var owner);
            departments.TryGetValue(note.DepartmentId ?? Guid.Empty, out var department);

            // Notes use their own fallback colour, distinct from DefaultTaskColor.
            items.Add(new CalendarAgendaItemDto(
                note.Id,
                CalendarAgendaItemType.Note,
                note.Title,
                note.Content,
                note.NoteDate.Value.Date,
                note.NoteTime,
                note.ReminderAt,
                note.Scope,
                NormalizeColor(note.Color, "#FFF3CD"),
                note.OwnerUserId,
                owner?.DisplayName ?? owner?.FullName ?? "-")
            {
                DepartmentId = note.DepartmentId,
                DepartmentName = department?.Name,
                IsPinned = note.IsPinned,
                IsArchived = note.IsArchived,
                CanEdit = CanEdit(note.Scope, note.OwnerUserId, currentUserId, canManageShared)
            });
        }

        return items
            .OrderBy(x => x.EntryDate)
            .ThenBy(x => x.EntryTime ?? TimeSpan.Zero)
            .ThenBy(x => x.ItemType)
            .ThenBy(x => x.Title)
            .ToList();
    }

    /// <summary>
    /// The input is materialised once so the id collection and the mapping both enumerate the same
    /// list.
    /// </summary>
    private async Task<IReadOnlyList<CalendarEntryDto>> MapEntriesAsync(IEnumerable<CalendarEntry> entities, Guid currentUserId, bool canManageShared)
    {
        var items = entities.ToList();
        var users = await LoadUsersAsync(items.Select(x => x.OwnerUserId).Distinct().ToList());
        var departments = await LoadDepartmentsAsync(items.Where(x => x.DepartmentId.HasValue).Select(x => x.DepartmentId!.Value).Distinct().ToList());

        return items.Select(x =>
        {
            users.TryGetValue(x.OwnerUserId, out var owner);
            departments.TryGetValue(x.DepartmentId ?? Guid.Empty, out var department);

            return new CalendarEntryDto(
                x.Id,
                x.Title,
                x.Description,
                x.EntryDate,
                x.EntryTime,
                x.ReminderAt,
                x.Scope,
                NormalizeColor(x.Color, DefaultTaskColor),
                x.IsCompleted,
                x.OwnerUserId,
                owner?.DisplayName ?? owner?.FullName ?? "-")
            {
                DepartmentId = x.DepartmentId,
                DepartmentName = department?.Name,
                CanEdit = CanEdit(x.Scope, x.OwnerUserId, currentUserId, canManageShared)
            };
        }).ToList();
    }

    private async Task<CalendarEntryDto> MapEntryAsync(CalendarEntry entity, Guid currentUserId, bool canManageShared)
    {
        // Single is valid because exactly one entity goes in and the mapping yields one DTO per
        // entity.
        return (await MapEntriesAsync(new[] { entity }, currentUserId, canManageShared)).Single();
    }

    /// <summary>
    /// Each id is fetched with its own awaited GetByIdAsync call in sequence. Ids with no matching
    /// user are left out of the dictionary rather than causing an error.
    /// </summary>
    private async Task<Dictionary<Guid, User>> LoadUsersAsync(IReadOnlyCollection<Guid> userIds)
    {
        var result = new Dictionary<Guid, User>();

        foreach (var userId in userIds)
        {
            var user = await _uow.Users.GetByIdAsync(userId);
            if (user != null)
            {
                result[userId] = user;
            }
        }

        return result;
    }

    private async Task<Dictionary<Guid, Department>> LoadDepartmentsAsync(IReadOnlyCollection<Guid> departmentIds)
    {
        var result = new Dictionary<Guid, Department>();

        foreach (var departmentId in departmentIds)
        {
            var department = await _uow.Departments.GetByIdAsync(departmentId);
            if (department != null)
            {
                result[departmentId] = department;
            }
        }

        return result;
    }

    /// <summary>
    /// Every read, create and update path starts here, so an unknown current user id throws before
    /// any data is touched.
    /// </summary>
    private async Task<User> GetCurrentUserAsync(Guid currentUserId)
    {
        return await _uow.Users.GetByIdAsync(currentUserId) ?? throw new InvalidOperationException("Kullanıcı bulunamadı.");
    }

    /// <summary>
    /// Personal scope needs no rights and stores no department. Any other scope without
    /// canManageShared throws. Institution scope stores no department. Department scope uses the
    /// requested id or else the user's own department, which must exist. For example, a Department
    /// entry with no requested id from a user in department D returns D after D is found.
    /// </summary>
    private async Task<Guid?> ResolveDepartmentIdAsync(ScheduleScopeType scope, Guid? requestedDepartmentId, User currentUser, bool canManageShared)
    {
        if (scope == ScheduleScopeType.Personal)
        {
            return null;
        }

        if (!canManageShared)
        {
            throw new InvalidOperationException("Paylaşımlı kayıt eklemek için yetkiniz yok.");
        }

        if (scope == ScheduleScopeType.Institution)
        {
            return null;
        }

        var targetDepartmentId = requestedDepartmentId ?? currentUser.DepartmentId;
        if (targetDepartmentId == null)
        {
            throw new InvalidOperationException("Birim kapsamı için birim seçmelisiniz.");
        }

        var department = await _uow.Departments.GetByIdAsync(targetDepartmentId.Value);
        if (department == null)
        {
            throw new InvalidOperationException("Seçilen birim bulunamadı.");
        }

        return department.Id;
    }

    /// <summary>
    /// Any scope value outside the three known cases is excluded from results.
    /// </summary>
    private static bool MatchesScopeFilter(ScheduleScopeType scope, CalendarQueryDto query)
    {
        return scope switch
        {
            ScheduleScopeType.Personal => query.IncludePersonal,
            ScheduleScopeType.Department => query.IncludeDepartment,
            ScheduleScopeType.Institution => query.IncludeInstitution,
            _ => false
        };
    }

    /// <summary>
    /// Personal items are visible only to their owner, and institution items to everyone.
    /// Department items require the user's department to equal the item's, so a user with no
    /// department sees none of them.
    /// </summary>
    private static bool CanView(ScheduleScopeType scope, Guid ownerUserId, Guid? departmentId, User currentUser)
    {
        return scope switch
        {
            ScheduleScopeType.Personal => ownerUserId == currentUser.Id,
            ScheduleScopeType.Department => currentUser.DepartmentId.HasValue && currentUser.DepartmentId == departmentId,
            ScheduleScopeType.Institution => true,
            _ => false
        };
    }

    /// <summary>
    /// Owners can always edit their own items, including personal ones. Non-owners can edit only
    /// shared-scope items, and only with canManageShared; another user's personal item is never
    /// editable.
    /// </summary>
    private static bool CanEdit(ScheduleScopeType scope, Guid ownerUserId, Guid currentUserId, bool canManageShared)
    {
        return ownerUserId == currentUserId || (scope != ScheduleScopeType.Personal && canManageShared);
    }

    private static void EnsureCanEdit(ScheduleScopeType scope, Guid ownerUserId, Guid currentUserId, bool canManageShared)
    {
        if (!CanEdit(scope, ownerUserId, currentUserId, canManageShared))
        {
            throw new InvalidOperationException("Bu kaydı düzenleme yetkiniz yok.");
        }
    }

    /// <summary>
    /// Untimed entries are treated as starting at 09:00. For an entry on the 10th with no time, a
    /// reminder at 10:00 that day throws, while one at exactly 09:00 is accepted. A missing
    /// reminder is always allowed.
    /// </summary>
    private static void ValidateReminder(DateTime entryDate, TimeSpan? entryTime, DateTime? reminderAt)
    {
        if (reminderAt == null)
        {
            return;
        }

        var entryDateTime = entryDate.Date.Add(entryTime ?? TimeSpan.FromHours(9));
        if (reminderAt.Value > entryDateTime)
        {
            throw new InvalidOperationException("Hatırlatma zamanı görev tarihinden sonra olamaz.");
        }
    }

    private static string NormalizeColor(string? color, string fallback)
    {
        // Whitespace-only colours take the fallback; other values are only trimmed, not checked
        // for format.
        return string.IsNullOrWhiteSpace(color) ? fallback : color.Trim();
    }

    private static string? NormalizeNullable(string? value)
    {
        // Blank or whitespace-only text is stored as null instead of an empty string.
        return string.IsNullOrWhiteSpace(value) ? null : value.Trim();
    }
}
