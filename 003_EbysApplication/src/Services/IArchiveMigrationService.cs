/*
 * Both calls return a migration report. MigrateAsync takes a source folder, a target department
 * and folder group, and a dryRun flag.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IArchiveMigrationService
{
    Task<ArchiveMigrationReportDto> GetReportAsync();
    Task<ArchiveMigrationReportDto> MigrateAsync(Guid sourceFolderId, Guid targetDepartmentId, Guid targetFolderGroupId, bool dryRun, Guid userId, string actor);
}
