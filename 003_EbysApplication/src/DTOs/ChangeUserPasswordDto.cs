/*
 * Carries a user id plus a new password and its confirmation.
 */
namespace Ebys.Application.DTOs;

public record ChangeUserPasswordDto(
    Guid UserId,
    string NewPassword,
    string ConfirmPassword);
