namespace Ebys.Application.DTOs;

public record LoginDto(string Email, string Password);
/// <summary>
/// Token and User are null whenever Success is false; Message carries the outcome text either way.
/// </summary>
public record AuthResultDto(bool Success, string? Token, string Message, UserDto? User);
