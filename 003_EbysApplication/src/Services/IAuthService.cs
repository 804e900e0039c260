/*
 * Contract for logging in by credentials DTO or national ID, each returning AuthResultDto.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IAuthService
{
    Task<AuthResultDto> LoginAsync(LoginDto dto);
    Task<AuthResultDto> LoginByNationalIdAsync(string nationalId);
}
