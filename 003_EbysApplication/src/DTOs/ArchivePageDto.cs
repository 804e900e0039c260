namespace Ebys.Application.DTOs;

// ── Response Wrapper ──────────────────────────────────────────────────────────

/// <summary>Paginated result envelope for archive queries.</summary>
public sealed record ArchivePageDto<T>(
    IReadOnlyList<T>    Items,
    int                 Page,
    int                 PageSize,
    int                 TotalCount);
