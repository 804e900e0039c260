/*
 * Declares the user account operations: listing, lookup by id returning a nullable UserDto,
 * create, update, password change, delete and a select list.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IUserService
{
    Task<IEnumerable<UserDto>> GetAllAsync();
    Task<UserDto?> GetByIdAsync(Guid id);
    Task<UserDto> CreateAsync(CreateUserDto dto, string createdBy);
    Task<UserDto> UpdateAsync(UpdateUserDto dto, string updatedBy);
    Task ChangePasswordAsync(ChangeUserPasswordDto dto, string updatedBy);
    Task DeleteAsync(Guid id, string deletedBy);
    Task<IEnumerable<UserSelectDto>> GetSelectListAsync();
}
