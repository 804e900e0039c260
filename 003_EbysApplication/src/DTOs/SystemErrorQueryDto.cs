/*
 * Records describing system errors: a request that carries a caught exception with optional user
 * and HTTP context, an optional-field filter with paging for querying stored errors, and a row
 * shape for listing them.
 */
namespace Ebys.Application.DTOs;

public sealed record SystemErrorRecordRequest(
    Exception Exception,
    string Source,
    string? Operation = null,
    Guid? UserId = null,
    string? TraceId = null,
    string? IpAddress = null,
    string? HttpMethod = null,
    string? RequestPath = null,
    string? ControllerName = null,
    string? ActionName = null,
    string? UserAgent = null);

public sealed record SystemErrorQueryDto
{
    public string? ErrorCode { get; init; }
    public DateTime? FromUtc { get; init; }
    public DateTime? ToUtc { get; init; }
    public string? Source { get; init; }
    public Guid? UserId { get; init; }
    public string? ExceptionType { get; init; }
    public string? Operation { get; init; }
    /// <summary>
    /// Page defaults to 1 and PageSize to 25 when the caller sets neither; nothing here rejects
    /// zero or negative values.
    /// </summary>
    public int Page { get; init; } = 1;
    public int PageSize { get; init; } = 25;
}

public sealed record SystemErrorListItemDto(
    Guid Id,
    string ErrorCode,
    string Source,
    string? Operation,
    Guid? UserId,
    string? UserFullName,
    DateTime OccurredAtUtc,
    string ExceptionType,
    string Message,
    string? RequestPath);
