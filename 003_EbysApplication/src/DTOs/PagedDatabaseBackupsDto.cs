/*
 * Wraps one page of backup operations together with the paging counts for the whole set.
 */
namespace Ebys.Application.DTOs;

public record PagedDatabaseBackupsDto(
    IReadOnlyList<DatabaseBackupOperationDto> Items,
    int Page,
    int PageSize,
    int TotalCount,
    int TotalPages);
