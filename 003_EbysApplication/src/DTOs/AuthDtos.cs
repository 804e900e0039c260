namespace Ebys.Application.DTOs;

public record LoginDto(string Email, string Password);
/// <summary>
/// Token and User are null whenever Success is false; Error carries the failure text and is null on success.
/// </summary>
public record AuthResultDto(bool Success, string? Token, string? Error, UserDto? User);
