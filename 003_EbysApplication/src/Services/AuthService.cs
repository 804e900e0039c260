/*
 * Authenticates active users either by email and BCrypt-verified password or by national ID alone.
 * Both paths build the same profile result through BuildAuthResultForUserAsync, which resolves
 * role names from user-role links and looks up title, department and position names. Every result
 * built here carries a null Token.
 */
using BCrypt.Net;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class AuthService : IAuthService
{
    private readonly IUnitOfWork _uow;

    public AuthService(IUnitOfWork uow) => _uow = uow;

    public async Task<AuthResultDto> LoginAsync(LoginDto dto)
    {
        // The email is only trimmed, not case-folded, and a null email becomes an empty string.
        var normalizedEmail = dto.Email?.Trim() ?? string.Empty;

        var user = await _uow.Users.FirstOrDefaultAsync(u => u.Email == normalizedEmail && u.IsActive);
        // Unknown, inactive and wrong-password logins all return the same message, so the response
        // does not reveal which of these it was.
        if (user == null || !BCrypt.Net.BCrypt.Verify(dto.Password, user.PasswordHash))
            return new AuthResultDto(Success: false, Token: null,
                Error: "Geçersiz e-posta veya şifre.", User: null);

        return await BuildAuthResultForUserAsync(user);
    }

    /// <summary>
    /// No secret is checked here: any active user whose trimmed national ID matches is logged in.
    /// </summary>
    public async Task<AuthResultDto> LoginByNationalIdAsync(string nationalId)
    {
        if (string.IsNullOrWhiteSpace(nationalId))
            return new AuthResultDto(Success: false, Token: null,
                Error: "T.C. kimlik numarası bulunamadı.", User: null);

        var normalizedNationalId = nationalId.Trim();
        var user = await _uow.Users.FirstOrDefaultAsync(u => u.NationalId == normalizedNationalId && u.IsActive);
        if (user == null)
            return new AuthResultDto(Success: false, Token: null,
                Error: "Bu e-imza sertifikası için aktif kullanıcı bulunamadı.", User: null);

        return await BuildAuthResultForUserAsync(user);
    }

    private async Task<AuthResultDto> BuildAuthResultForUserAsync(User user)
    {

        var userRoleLinks = await _uow.UserRoles.FindAsync(ur => ur.UserId == user.Id);
        var roleIds = userRoleLinks.Select(ur => ur.RoleId).ToList();
        // All roles are loaded and filtered in memory, and link rows pointing to a missing role
        // are dropped.
        var allRoles = await _uow.Roles.GetAllAsync();
        var roles = allRoles.Where(r => roleIds.Contains(r.Id)).Select(r => r.Name).ToList();

        // A set reference whose record is missing yields a null name instead of failing the login.
        var title = user.TitleId.HasValue
            ? (await _uow.Titles.GetByIdAsync(user.TitleId.Value))?.Name
            : null;

        var department = user.DepartmentId.HasValue
            ? (await _uow.Departments.GetByIdAsync(user.DepartmentId.Value))?.Name
            : null;

        var positionName = user.PositionId.HasValue
            ? (await _uow.Positions.GetByIdAsync(user.PositionId.Value))?.Name
            : null;

        var userDto = new UserDto(user.Id, user.FirstName, user.LastName, user.Email,
            user.IsActive, title, department, roles)
        {
            PositionName = positionName,
            PositionId = user.PositionId
        };

        return new AuthResultDto(Success: true, Token: null, Error: null, User: userDto);
    }
}
