/*
 * Manages user accounts through a unit of work. Create and update first run the same checks on
 * national ID, roles, title and position, then write the user and its role links. They then keep
 * one primary organization position in step with the user before a single SaveChangesAsync commits
 * it all. Create, update and delete then clear the user's cached permissions through the
 * permission service. Reads resolve title, position, department and role names from full in-memory
 * tables.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;
using BCrypt.Net;

namespace Ebys.Application.Services;

/// <summary>
/// Each public method that fails on bad input throws InvalidOperationException with a Turkish
/// message, and does so before anything is saved.
/// </summary>
public class UserService : IUserService
{
    private readonly IUnitOfWork _uow;
    private readonly IPermissionService _permissionService;

    public UserService(IUnitOfWork uow, IPermissionService permissionService)
    {
        _uow = uow;
        _permissionService = permissionService;
    }

    /// <summary>
    /// Users are sorted by DisplayName before mapping, so the mapped list keeps that order.
    /// </summary>
    public async Task<IEnumerable<UserDto>> GetAllAsync()
    {
        var users = (await _uow.Users.GetAllAsync())
            .OrderBy(x => x.DisplayName)
            .ToList();

        return await MapUsersAsync(users);
    }

    public async Task<UserDto?> GetByIdAsync(Guid id)
    {
        var user = await _uow.Users.GetByIdAsync(id);
        if (user is null) return null;

        // MapUsersAsync returns one DTO per input user, so a one-element list always yields
        // exactly one item here.
        return (await MapUsersAsync(new List<User> { user })).Single();
    }

    /// <summary>
    /// The three checks run before anything is added, so a duplicate national ID or an unknown
    /// role, title or position leaves nothing staged. The new user starts active, and the password
    /// is stored only as a BCrypt hash.
    /// </summary>
    public async Task<UserDto> CreateAsync(CreateUserDto dto, string createdBy)
    {
        await EnsureNationalIdUniqueAsync(dto.NationalId, null);
        await EnsureRolesExistAsync(dto.RoleIds);
        await EnsurePersonnelDefinitionsExistAsync(dto.TitleId, dto.PositionId);

        var user = new User
        {
            FirstName = dto.FirstName.Trim(),
            LastName = dto.LastName.Trim(),
            Email = dto.Email.Trim(),
            PasswordHash = BCrypt.Net.BCrypt.HashPassword(dto.Password),
            NamePrefix = NormalizeOptional(dto.NamePrefix),
            PhoneNumber = NormalizeOptional(dto.PhoneNumber),
            NationalId = NormalizeOptional(dto.NationalId),
            TitleId = dto.TitleId,
            PositionId = dto.PositionId,
            DepartmentId = dto.DepartmentId,
            IsActive = true,
            CreatedBy = createdBy
        };

        await _uow.Users.AddAsync(user);

        // Distinct stops a repeated role id in the request from creating two identical UserRole
        // rows.
        foreach (var roleId in dto.RoleIds.Distinct())
        {
            await _uow.UserRoles.AddAsync(new UserRole
            {
                UserId = user.Id,
                RoleId = roleId,
                CreatedBy = createdBy
            });
        }

        // This may fill the user's DepartmentId and PositionId with fallback values, so it must
        // run before SaveChangesAsync for those values to be saved with the user.
        await EnsurePrimaryPositionAsync(user, dto.RoleIds, createdBy);

        await _uow.SaveChangesAsync();
        // Permissions are cleared only after the save succeeds, so a failed save does not drop the
        // cache for data that was never written.
        await _permissionService.InvalidateUserPermissionsAsync(user.Id);

        return (await MapUsersAsync(new List<User> { user })).Single();
    }

    /// <summary>
    /// The user's own id is passed to the national ID check so the user's current value is not
    /// counted as a duplicate of itself.
    /// </summary>
    public async Task<UserDto> UpdateAsync(UpdateUserDto dto, string updatedBy)
    {
        var user = await _uow.Users.GetByIdAsync(dto.Id)
            ?? throw new InvalidOperationException("Kullanıcı bulunamadı.");

        await EnsureNationalIdUniqueAsync(dto.NationalId, dto.Id);
        await EnsureRolesExistAsync(dto.RoleIds);
        await EnsurePersonnelDefinitionsExistAsync(dto.TitleId, dto.PositionId);

        user.FirstName = dto.FirstName.Trim();
        user.LastName = dto.LastName.Trim();
        user.Email = dto.Email.Trim();
        user.NamePrefix = NormalizeOptional(dto.NamePrefix);
        user.PhoneNumber = NormalizeOptional(dto.PhoneNumber);
        user.NationalId = NormalizeOptional(dto.NationalId);
        user.IsActive = dto.IsActive;
        user.TitleId = dto.TitleId;
        user.PositionId = dto.PositionId;
        user.DepartmentId = dto.DepartmentId;
        user.UpdatedBy = updatedBy;

        _uow.Users.Update(user);

        // Roles are replaced as a whole: every existing link is deleted and the requested set is
        // added again, so an empty RoleIds leaves the user with no roles.
        var existingUserRoles = await _uow.UserRoles.FindAsync(userRole => userRole.UserId == user.Id);
        foreach (var userRole in existingUserRoles)
        {
            _uow.UserRoles.Delete(userRole);
        }

        foreach (var roleId in dto.RoleIds.Distinct())
        {
            await _uow.UserRoles.AddAsync(new UserRole
            {
                UserId = user.Id,
                RoleId = roleId,
                CreatedBy = updatedBy
            });
        }

        await EnsurePrimaryPositionAsync(user, dto.RoleIds, updatedBy);

        await _uow.SaveChangesAsync();
        await _permissionService.InvalidateUserPermissionsAsync(user.Id);

        return (await MapUsersAsync(new List<User> { user })).Single();
    }

    /// <summary>
    /// Rules are checked in this order: the value must be present, then at least 6 characters, then
    /// equal to the confirmation. No permission cache is cleared here, because roles do not change.
    /// </summary>
    public async Task ChangePasswordAsync(ChangeUserPasswordDto dto, string updatedBy)
    {
        var user = await _uow.Users.GetByIdAsync(dto.UserId)
            ?? throw new InvalidOperationException("Kullanıcı bulunamadı.");

        if (string.IsNullOrWhiteSpace(dto.NewPassword))
            throw new InvalidOperationException("Yeni şifre zorunludur.");

        if (dto.NewPassword.Length < 6)
            throw new InvalidOperationException("Yeni şifre en az 6 karakter olmalıdır.");

        // Ordinal comparison means the confirmation must match exactly, including letter case and
        // character form.
        if (!string.Equals(dto.NewPassword, dto.ConfirmPassword, StringComparison.Ordinal))
            throw new InvalidOperationException("Şifre tekrarı eşleşmiyor.");

        user.PasswordHash = BCrypt.Net.BCrypt.HashPassword(dto.NewPassword);
        user.UpdatedBy = updatedBy;

        _uow.Users.Update(user);
        await _uow.SaveChangesAsync();
    }

    public async Task DeleteAsync(Guid id, string deletedBy)
    {
        var user = await _uow.Users.GetByIdAsync(id)
            ?? throw new InvalidOperationException("Kullanıcı bulunamadı.");

        // UpdatedBy is set on the tracked entity before Delete, so it is part of the same save.
        user.UpdatedBy = deletedBy;
        _uow.Users.Delete(user);

        await _uow.SaveChangesAsync();
        await _permissionService.InvalidateUserPermissionsAsync(id);
    }

    /// <summary>
    /// Only active users are listed. Title, position and department names are looked up from tables
    /// loaded once per call rather than once per user.
    /// </summary>
    public async Task<IEnumerable<UserSelectDto>> GetSelectListAsync()
    {
        var users = (await _uow.Users.FindAsync(u => u.IsActive))
            .OrderBy(u => u.DisplayName)
            .ToList();

        var titles = (await _uow.Titles.GetAllAsync()).ToDictionary(x => x.Id, x => x.Name);
        var positions = (await _uow.Positions.GetAllAsync()).ToDictionary(x => x.Id, x => x.Name);
        var departments = (await _uow.Departments.GetAllAsync()).ToDictionary(x => x.Id, x => x.Name);

        // A missing id, or an id that no longer matches a row, gives a null name instead of an
        // error.
        return users.Select(u => new UserSelectDto(u.Id, u.DisplayName, u.TitleId.HasValue && titles.TryGetValue(u.TitleId.Value, out var t) ? t : null, u.DepartmentId.HasValue && departments.TryGetValue(u.DepartmentId.Value, out var d) ? d : null)
        {
            PhoneNumber = u.PhoneNumber,
            PositionName = u.PositionId.HasValue && positions.TryGetValue(u.PositionId.Value, out var p) ? p : null
        });
    }

    /// <summary>
    /// Five whole tables are loaded on each call, whether one user or all users are mapped. For
    /// example, a user with role ids A, A and B, where only A exists, gets RoleIds [A, B] and
    /// RoleNames holding only A's name.
    /// </summary>
    private async Task<List<UserDto>> MapUsersAsync(List<User> users)
    {
        var titles = (await _uow.Titles.GetAllAsync()).ToDictionary(x => x.Id, x => x.Name);
        var positions = (await _uow.Positions.GetAllAsync()).ToDictionary(x => x.Id, x => x.Name);
        var departments = (await _uow.Departments.GetAllAsync()).ToDictionary(x => x.Id, x => x.Name);
        var roles = (await _uow.Roles.GetAllAsync()).ToDictionary(x => x.Id, x => x.Name);
        var userRoles = (await _uow.UserRoles.GetAllAsync()).ToLookup(x => x.UserId, x => x.RoleId);

        return users.Select(u =>
        {
            // A lookup returns an empty sequence for a key it does not hold, so a user with no
            // roles gets empty lists instead of an exception.
            var roleIds = userRoles[u.Id].Distinct().ToList();

            // Role names are filtered to roles that still exist and sorted by name. RoleIds keeps
            // every linked id, even when no matching role is found.
            return new UserDto(
                u.Id,
                u.FirstName,
                u.LastName,
                u.Email,
                u.IsActive,
                u.TitleId.HasValue && titles.TryGetValue(u.TitleId.Value, out var t) ? t : null,
                u.DepartmentId.HasValue && departments.TryGetValue(u.DepartmentId.Value, out var d) ? d : null,
                roleIds.Where(roles.ContainsKey).Select(id => roles[id]).OrderBy(x => x).ToList()
            )
            {
                DisplayName = u.DisplayName,
                NamePrefix = u.NamePrefix,
                PhoneNumber = u.PhoneNumber,
                NationalId = u.NationalId,
                PositionName = u.PositionId.HasValue && positions.TryGetValue(u.PositionId.Value, out var p) ? p : null,
                TitleId = u.TitleId,
                PositionId = u.PositionId,
                DepartmentId = u.DepartmentId,
                RoleIds = roleIds
            };
        }).ToList();
    }

    /// <summary>
    /// The value is trimmed and blank input counts as absent, so empty IDs are never checked. " 123
    /// " clashes with a stored "123", and letter case is ignored.
    /// </summary>
    private async Task EnsureNationalIdUniqueAsync(string? nationalId, Guid? currentUserId)
    {
        var normalized = NormalizeOptional(nationalId);
        if (string.IsNullOrWhiteSpace(normalized))
            return;

        // Every user is loaded and compared in memory, so this check grows with the size of the
        // user table.
        var existing = await _uow.Users.GetAllAsync();
        var duplicate = existing.Any(u =>
            string.Equals(u.NationalId, normalized, StringComparison.OrdinalIgnoreCase)
            && (!currentUserId.HasValue || u.Id != currentUserId.Value));

        if (duplicate)
            throw new InvalidOperationException("Bu T.C. Kimlik No zaten tanımlı.");
    }

    /// <summary>
    /// An empty or null-free empty list passes at once, and duplicates are removed before checking.
    /// One unknown id fails the whole request.
    /// </summary>
    private async Task EnsureRolesExistAsync(IEnumerable<Guid> roleIds)
    {
        var requestedRoleIds = roleIds.Distinct().ToList();
        if (requestedRoleIds.Count == 0)
            return;

        var existingRoleIds = (await _uow.Roles.GetAllAsync())
            .Select(x => x.Id)
            .ToHashSet();

        if (requestedRoleIds.Any(x => !existingRoleIds.Contains(x)))
            throw new InvalidOperationException("Seçilen rollerden biri bulunamadı.");
    }

    /// <summary>
    /// A null title or position is allowed. Only an id that is given must match a row.
    /// </summary>
    private async Task EnsurePersonnelDefinitionsExistAsync(Guid? titleId, Guid? positionId)
    {
        if (titleId.HasValue && await _uow.Titles.GetByIdAsync(titleId.Value) is null)
            throw new InvalidOperationException("Seçilen ünvan bulunamadı.");

        if (positionId.HasValue && await _uow.Positions.GetByIdAsync(positionId.Value) is null)
            throw new InvalidOperationException("Seçilen pozisyon bulunamadı.");
    }

    /// <summary>
    /// With no department on the user, the earliest-created department is used; with no position,
    /// the earliest-created position is used. Either throws only when its table is empty. For
    /// example, a user without a department, when departments D1 (older) and D2 exist, gets D1.
    /// </summary>
    private async Task EnsurePrimaryPositionAsync(User user, IEnumerable<Guid> roleIds, string performedBy)
    {
        var departmentId = user.DepartmentId
            ?? (await _uow.Departments.GetAllAsync()).OrderBy(x => x.CreatedDate).Select(x => (Guid?)x.Id).FirstOrDefault()
            ?? throw new InvalidOperationException("Asli pozisyon için kullanılabilir birim bulunamadı.");

        var positionId = user.PositionId
            ?? (await _uow.Positions.GetAllAsync()).OrderBy(x => x.CreatedDate).Select(x => (Guid?)x.Id).FirstOrDefault()
            ?? throw new InvalidOperationException("Asli pozisyon için kullanılabilir pozisyon tanımı bulunamadı.");

        // These values are written back onto the tracked user entity, so the caller's later save
        // stores them too.
        user.DepartmentId = departmentId;
        user.PositionId = positionId;

        // If several primary assignments exist, the one with the latest StartAtUtc is the one
        // updated.
        var primary = (await _uow.UserPositions
            .FindAsync(x => x.UserId == user.Id && x.IsPrimary))
            .OrderByDescending(x => x.StartAtUtc)
            .FirstOrDefault();

        OrganizationPosition organizationPosition;
        if (primary is null)
        {
            var position = await _uow.Positions.GetByIdAsync(positionId);
            // The "N" format writes the user id as 32 hex digits with no hyphens, giving one code
            // per user.
            organizationPosition = new OrganizationPosition
            {
                Code = $"USR-{user.Id:N}",
                DisplayName = position?.Name ?? "Asli Pozisyon",
                DepartmentId = departmentId,
                TitleId = user.TitleId,
                PositionId = positionId,
                IsActive = user.IsActive,
                CreatedBy = performedBy
            };
            await _uow.OrganizationPositions.AddAsync(organizationPosition);

            // An inactive user gets a Suspended assignment that ends now and has no activation
            // time.
            primary = new UserPosition
            {
                UserId = user.Id,
                OrganizationPositionId = organizationPosition.Id,
                AssignmentType = Ebys.Domain.Enums.UserPositionAssignmentType.Primary,
                IsPrimary = true,
                StartAtUtc = DateTime.UtcNow,
                Status = user.IsActive ? Ebys.Domain.Enums.UserPositionStatus.Active : Ebys.Domain.Enums.UserPositionStatus.Suspended,
                ActivatedAtUtc = user.IsActive ? DateTime.UtcNow : null,
                EndedAtUtc = user.IsActive ? null : DateTime.UtcNow,
                Reason = "Asli pozisyon",
                SdpAccessMode = Ebys.Domain.Enums.PositionResourceAccessMode.Inherit,
                LetterheadAccessMode = Ebys.Domain.Enums.PositionResourceAccessMode.Inherit,
                ArchiveAccessMode = Ebys.Domain.Enums.PositionResourceAccessMode.Inherit,
                CreatedBy = performedBy
            };
            await _uow.UserPositions.AddAsync(primary);
        }
        else
        {
            // An assignment whose organization position is missing stops the whole operation, so
            // nothing is saved.
            organizationPosition = await _uow.OrganizationPositions.GetByIdAsync(primary.OrganizationPositionId)
                ?? throw new InvalidOperationException("Kullanıcının asli organizasyon pozisyonu bulunamadı.");

            organizationPosition.DepartmentId = departmentId;
            organizationPosition.TitleId = user.TitleId;
            organizationPosition.PositionId = positionId;
            // If the position id no longer matches a row, the current display name is kept.
            organizationPosition.DisplayName = (await _uow.Positions.GetByIdAsync(positionId))?.Name ?? organizationPosition.DisplayName;
            organizationPosition.IsActive = user.IsActive;
            organizationPosition.UpdatedBy = performedBy;
            organizationPosition.UpdatedDate = DateTime.UtcNow;
            _uow.OrganizationPositions.Update(organizationPosition);

            primary.Status = user.IsActive ? Ebys.Domain.Enums.UserPositionStatus.Active : Ebys.Domain.Enums.UserPositionStatus.Suspended;
            // On reactivation, the first activation time is kept if one exists. A suspension
            // leaves it as it was.
            primary.ActivatedAtUtc = user.IsActive ? (primary.ActivatedAtUtc ?? DateTime.UtcNow) : primary.ActivatedAtUtc;
            primary.EndedAtUtc = user.IsActive ? null : DateTime.UtcNow;
            // The version goes up on every update, even when nothing about the assignment changed.
            primary.AuthorizationVersion++;
            primary.UpdatedBy = performedBy;
            primary.UpdatedDate = DateTime.UtcNow;
            _uow.UserPositions.Update(primary);

            // As with the user's own roles, the assignment's roles are deleted here and re-added
            // below from the request.
            var existingAssignmentRoles = await _uow.UserPositionRoles.FindAsync(x => x.UserPositionId == primary.Id);
            foreach (var item in existingAssignmentRoles)
                _uow.UserPositionRoles.Delete(item);
        }

        // Both branches leave primary set, so the roles always attach to the current primary
        // assignment.
        foreach (var roleId in roleIds.Distinct())
        {
            await _uow.UserPositionRoles.AddAsync(new UserPositionRole
            {
                UserPositionId = primary.Id,
                RoleId = roleId,
                CreatedBy = performedBy
            });
        }
    }

    /// <summary>
    /// Null, empty or whitespace-only input becomes null; anything else is trimmed, so " 555 "
    /// becomes "555".
    /// </summary>
    private static string? NormalizeOptional(string? value) => string.IsNullOrWhiteSpace(value) ? null : value.Trim();
}
