namespace Ebys.Application.DTOs;

/// <summary>
/// One recorded error with its request context and stack trace.
/// </summary>
public sealed record SystemErrorDetailDto(
    Guid Id,
    string ErrorCode,
    string Source,
    string? Operation,
    Guid? UserId,
    string? UserFullName,
    DateTime OccurredAtUtc,
    string ExceptionType,
    string Message,
    string? StackTrace,
    string? TraceId,
    string? IpAddress,
    string? HttpMethod,
    string? RequestPath,
    string? ControllerName,
    string? ActionName,
    string? UserAgent);
