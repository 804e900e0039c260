/*
 * Quick notes carry a personal, department or institution scope, and that scope decides who may
 * see them. Edit rights go to the owner, or, for shared scopes, to callers whose canManageShared
 * flag is set. Read methods load the current user, filter notes in memory by archive state, scope
 * filter and visibility, then map them. MapNotesAsync looks up owner and department names one id
 * at a time and sets a per-note CanEdit flag. Write methods check edit rights against the stored
 * note, resolve and verify the department for the requested scope, validate the reminder, and save
 * through the unit of work.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class NoteService : INoteService
{
    /// <summary>
    /// Used when a note has no color, both on save and when mapping, so a blank stored color still
    /// displays this value.
    /// </summary>
    internal const string DefaultNoteColor = "#FFF3CD";

    private readonly IUnitOfWork _uow;

    public NoteService(IUnitOfWork uow)
    {
        _uow = uow;
    }

    public async Task<IReadOnlyList<QuickNoteDto>> GetNotesAsync(NoteQueryDto query, Guid currentUserId, bool canManageShared)
    {
        var currentUser = await GetCurrentUserAsync(currentUserId);
        // Loads every note and filters in memory. Notes that are archived, excluded by the query's
        // scope flags, or not viewable by the user are dropped before sorting.
        var notes = (await _uow.QuickNotes.GetAllAsync())
            .Where(x => query.IncludeArchived || !x.IsArchived)
            .Where(x => MatchesScopeFilter(x.Scope, query))
            .Where(x => CanView(x.Scope, x.OwnerUserId, x.DepartmentId, currentUser))
            // Sabitlenmiş notlar önde, sonra en güncelden eskiye.
            .OrderByDescending(x => x.IsPinned)
            .ThenByDescending(x => x.UpdatedDate ?? x.CreatedDate)
            .ToList();

        return await MapNotesAsync(notes, currentUserId, canManageShared);
    }

    public async Task<IReadOnlyList<QuickNoteDto>> GetPinnedNotesAsync(Guid currentUserId, bool canManageShared, int take = 6)
    {
        var currentUser = await GetCurrentUserAsync(currentUserId);
        // Fetches only pinned, unarchived notes and applies visibility before Take, so up to take
        // visible notes come back. A take of 0 yields an empty list.
        var notes = (await _uow.QuickNotes.FindAsync(x => x.IsPinned && !x.IsArchived))
            .Where(x => CanView(x.Scope, x.OwnerUserId, x.DepartmentId, currentUser))
            .OrderByDescending(x => x.UpdatedDate ?? x.CreatedDate)
            .Take(take)
            .ToList();

        return await MapNotesAsync(notes, currentUserId, canManageShared);
    }

    public async Task<QuickNoteDto?> GetByIdAsync(Guid id, Guid currentUserId, bool canManageShared)
    {
        var currentUser = await GetCurrentUserAsync(currentUserId);
        var note = await _uow.QuickNotes.GetByIdAsync(id);
        // Missing and not-visible notes both return null, so callers cannot tell the two apart.
        if (note is null || !CanView(note.Scope, note.OwnerUserId, note.DepartmentId, currentUser))
            return null;

        return await MapNoteAsync(note, currentUserId, canManageShared);
    }

    public async Task<QuickNoteDto> CreateAsync(CreateQuickNoteDto dto, Guid currentUserId, string createdBy, bool canManageShared)
    {
        var currentUser = await GetCurrentUserAsync(currentUserId);
        // Department resolution also enforces the shared-scope permission, so an unauthorized
        // shared note fails here before any entity is built.
        var departmentId = await ResolveDepartmentIdAsync(dto.Scope, dto.DepartmentId, currentUser, canManageShared);
        ValidateReminder(dto.NoteDate, dto.NoteTime, dto.ReminderAt);

        var entity = new QuickNote
        {
            Title = dto.Title.Trim(),
            Content = dto.Content.Trim(),
            Color = NormalizeColor(dto.Color, DefaultNoteColor),
            IsPinned = dto.IsPinned,
            NoteDate = dto.NoteDate?.Date,
            NoteTime = dto.NoteTime,
            ReminderAt = dto.ReminderAt,
            Scope = dto.Scope,
            OwnerUserId = currentUserId,
            DepartmentId = departmentId,
            CreatedBy = createdBy,
        };

        await _uow.QuickNotes.AddAsync(entity);
        await _uow.SaveChangesAsync();
        return await MapNoteAsync(entity, currentUserId, canManageShared);
    }

    public async Task<QuickNoteDto> UpdateAsync(UpdateQuickNoteDto dto, Guid currentUserId, string updatedBy, bool canManageShared)
    {
        var currentUser = await GetCurrentUserAsync(currentUserId);
        var entity = await _uow.QuickNotes.GetByIdAsync(dto.Id)
            ?? throw new InvalidOperationException("Not bulunamadı.");

        // Rights are checked against the stored scope and owner. The new scope is checked
        // afterwards by ResolveDepartmentIdAsync. Switching a note to Personal needs no further
        // permission, and the owner never changes.
        EnsureCanEdit(entity.Scope, entity.OwnerUserId, currentUserId, canManageShared);

        var departmentId = await ResolveDepartmentIdAsync(dto.Scope, dto.DepartmentId, currentUser, canManageShared);
        ValidateReminder(dto.NoteDate, dto.NoteTime, dto.ReminderAt);

        entity.Title = dto.Title.Trim();
        entity.Content = dto.Content.Trim();
        entity.Color = NormalizeColor(dto.Color, DefaultNoteColor);
        entity.IsPinned = dto.IsPinned;
        entity.NoteDate = dto.NoteDate?.Date;
        entity.NoteTime = dto.NoteTime;
        entity.ReminderAt = dto.ReminderAt;
        entity.Scope = dto.Scope;
        entity.DepartmentId = departmentId;
        entity.UpdatedBy = updatedBy;

        _uow.QuickNotes.Update(entity);
        await _uow.SaveChangesAsync();
        return await MapNoteAsync(entity, currentUserId, canManageShared);
    }

    public async Task TogglePinAsync(Guid id, Guid currentUserId, string updatedBy, bool canManageShared)
    {
        // Toggles and delete do not load the current user. Only ownership and canManageShared
        // decide, not visibility.
        var entity = await _uow.QuickNotes.GetByIdAsync(id)
            ?? throw new InvalidOperationException("Not bulunamadı.");

        EnsureCanEdit(entity.Scope, entity.OwnerUserId, currentUserId, canManageShared);
        entity.IsPinned = !entity.IsPinned;
        entity.UpdatedBy = updatedBy;
        _uow.QuickNotes.Update(entity);
        await _uow.SaveChangesAsync();
    }

    public async Task ToggleArchiveAsync(Guid id, Guid currentUserId, string updatedBy, bool canManageShared)
    {
        var entity = await _uow.QuickNotes.GetByIdAsync(id)
            ?? throw new InvalidOperationException("Not bulunamadı.");

        EnsureCanEdit(entity.Scope, entity.OwnerUserId, currentUserId, canManageShared);
        entity.IsArchived = !entity.IsArchived;
        entity.UpdatedBy = updatedBy;
        _uow.QuickNotes.Update(entity);
        await _uow.SaveChangesAsync();
    }

    public async Task DeleteAsync(Guid id, Guid currentUserId, string deletedBy, bool canManageShared)
    {
        var entity = await _uow.QuickNotes.GetByIdAsync(id)
            ?? throw new InvalidOperationException("Not bulunamadı.");

        EnsureCanEdit(entity.Scope, entity.OwnerUserId, currentUserId, canManageShared);
        // The deleting user is recorded on the entity before it is handed to Delete.
        entity.UpdatedBy = deletedBy;
        _uow.QuickNotes.Delete(entity);
        await _uow.SaveChangesAsync();
    }

    private async Task<IReadOnlyList<QuickNoteDto>> MapNotesAsync(IEnumerable<QuickNote> entities, Guid currentUserId, bool canManageShared)
    {
        // Materialized once because the items are enumerated several times below.
        var items = entities.ToList();
        // Owner and department ids are deduplicated, so each is fetched once even when many notes
        // share them.
        var users = await LoadUsersAsync(items.Select(x => x.OwnerUserId).Distinct().ToList());
        var departments = await LoadDepartmentsAsync(items.Where(x => x.DepartmentId.HasValue).Select(x => x.DepartmentId!.Value).Distinct().ToList());

        return items.Select(x =>
        {
            // A missing user or department leaves the variable null instead of failing. A note
            // without a department is looked up under Guid.Empty because the dictionary key cannot
            // be null.
            users.TryGetValue(x.OwnerUserId, out var user);
            departments.TryGetValue(x.DepartmentId ?? Guid.Empty, out var department);
            return new QuickNoteDto(
                x.Id,
                x.Title,
                x.Content,
                NormalizeColor(x.Color, DefaultNoteColor),
                x.IsPinned,
                x.IsArchived,
                x.Scope,
                x.OwnerUserId,
                user?.DisplayName ?? user?.FullName ?? "-")
            {
                DepartmentId = x.DepartmentId,
                DepartmentName = department?.Name,
                NoteDate = x.NoteDate,
                NoteTime = x.NoteTime,
                ReminderAt = x.ReminderAt,
                CanEdit = CanEdit(x.Scope, x.OwnerUserId, currentUserId, canManageShared)
            };
        }).ToList();
    }

    /// <summary>
    /// MapNotesAsync yields one DTO per input, so Single sees exactly one element here.
    /// </summary>
    private async Task<QuickNoteDto> MapNoteAsync(QuickNote entity, Guid currentUserId, bool canManageShared) =>
        (await MapNotesAsync([entity], currentUserId, canManageShared)).Single();

    private async Task<User> GetCurrentUserAsync(Guid currentUserId) =>
        await _uow.Users.GetByIdAsync(currentUserId)
        ?? throw new InvalidOperationException("Kullanıcı bulunamadı.");

    /// <summary>
    /// Personal returns null without a permission check, and every other scope requires
    /// canManageShared. Institution also returns null. Any other scope is treated as department
    /// scope, using the requested id or else the user's own department, which must exist. For
    /// example, a department note sent without DepartmentId by a user in a department gets that
    /// user's department.
    /// </summary>
    private async Task<Guid?> ResolveDepartmentIdAsync(ScheduleScopeType scope, Guid? requestedDepartmentId, User currentUser, bool canManageShared)
    {
        if (scope == ScheduleScopeType.Personal)
            return null;

        if (!canManageShared)
            throw new InvalidOperationException("Paylaşımlı not oluşturmak için yetkiniz yok.");

        if (scope == ScheduleScopeType.Institution)
            return null;

        var departmentId = requestedDepartmentId ?? currentUser.DepartmentId;
        if (!departmentId.HasValue)
            throw new InvalidOperationException("Birim kapsamı için birim seçmelisiniz.");

        var department = await _uow.Departments.GetByIdAsync(departmentId.Value);
        if (department is null)
            throw new InvalidOperationException("Seçilen birim bulunamadı.");

        return department.Id;
    }

    /// <summary>
    /// Issues one GetByIdAsync per id, and ids with no matching user are left out of the
    /// dictionary.
    /// </summary>
    private async Task<Dictionary<Guid, User>> LoadUsersAsync(IReadOnlyCollection<Guid> userIds)
    {
        var result = new Dictionary<Guid, User>();
        foreach (var userId in userIds)
        {
            var user = await _uow.Users.GetByIdAsync(userId);
            if (user is not null)
                result[userId] = user;
        }
        return result;
    }

    private async Task<Dictionary<Guid, Department>> LoadDepartmentsAsync(IReadOnlyCollection<Guid> departmentIds)
    {
        var result = new Dictionary<Guid, Department>();
        foreach (var departmentId in departmentIds)
        {
            var department = await _uow.Departments.GetByIdAsync(departmentId);
            if (department is not null)
                result[departmentId] = department;
        }
        return result;
    }

    /// <summary>
    /// Unknown scope values match no filter and are hidden.
    /// </summary>
    private static bool MatchesScopeFilter(ScheduleScopeType scope, NoteQueryDto query) => scope switch
    {
        ScheduleScopeType.Personal => query.IncludePersonal,
        ScheduleScopeType.Department => query.IncludeDepartment,
        ScheduleScopeType.Institution => query.IncludeInstitution,
        _ => false,
    };

    /// <summary>
    /// Department notes require the viewer to belong to the note's department, and the owner gets
    /// no exception: an owner outside that department does not see it. Institution notes are
    /// visible to everyone.
    /// </summary>
    private static bool CanView(ScheduleScopeType scope, Guid ownerUserId, Guid? departmentId, User currentUser) => scope switch
    {
        ScheduleScopeType.Personal => ownerUserId == currentUser.Id,
        ScheduleScopeType.Department => currentUser.DepartmentId.HasValue && currentUser.DepartmentId == departmentId,
        ScheduleScopeType.Institution => true,
        _ => false,
    };

    /// <summary>
    /// Owners may always edit. Others may edit only shared notes, and only with canManageShared, so
    /// another user's personal note is never editable. Visibility is not part of this check.
    /// </summary>
    private static bool CanEdit(ScheduleScopeType scope, Guid ownerUserId, Guid currentUserId, bool canManageShared) =>
        ownerUserId == currentUserId || (scope != ScheduleScopeType.Personal && canManageShared);

    private static void EnsureCanEdit(ScheduleScopeType scope, Guid ownerUserId, Guid currentUserId, bool canManageShared)
    {
        if (!CanEdit(scope, ownerUserId, currentUserId, canManageShared))
            throw new InvalidOperationException("Bu notu düzenleme yetkiniz yok.");
    }

    /// <summary>
    /// Checked only when both a note date and a reminder are given. Without a time the note counts
    /// as 09:00, so a reminder at 09:30 that day is rejected while exactly 09:00 passes.
    /// </summary>
    private static void ValidateReminder(DateTime? noteDate, TimeSpan? noteTime, DateTime? reminderAt)
    {
        if (noteDate is null || reminderAt is null)
            return;

        var noteAt = noteDate.Value.Date.Add(noteTime ?? TimeSpan.FromHours(9));
        if (reminderAt.Value > noteAt)
            throw new InvalidOperationException("Hatırlatma zamanı not tarihinden sonra olamaz.");
    }

    /// <summary>
    /// A whitespace-only value counts as missing; any other value is trimmed before use.
    /// </summary>
    private static string NormalizeColor(string? color, string fallback) =>
        string.IsNullOrWhiteSpace(color) ? fallback : color.Trim();
}
