namespace Ebys.Application.DTOs;

/// <summary>
/// Counts of migration mappings by status, with failure messages (at most the first 100).
/// </summary>
public sealed record ArchiveMigrationReportDto(
    int PendingCount,
    int CompletedCount,
    int FailedCount,
    IReadOnlyList<string> Errors);
