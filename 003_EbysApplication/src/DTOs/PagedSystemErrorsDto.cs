namespace Ebys.Application.DTOs;

/// <summary>
/// One page of recorded errors with the paging values needed to request further pages.
/// </summary>
public sealed record PagedSystemErrorsDto(
    IReadOnlyList<SystemErrorListItemDto> Items,
    int Page,
    int PageSize,
    int TotalCount,
    int TotalPages);
