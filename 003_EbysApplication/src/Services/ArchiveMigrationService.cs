/*
 * Moves a legacy document folder into the new archive as an archive folder under a chosen folder
 * group, and records the move in a mapping row that feeds a status report. MigrateAsync checks
 * that the source folder and the folder group exist and that the group belongs to the given
 * department. It then returns early for an already completed mapping or a dry run. Otherwise it
 * creates the folder, inserts or updates the mapping, saves, audits and commits inside one
 * transaction, rolling back and rethrowing on any exception.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities.Archive;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
namespace Ebys.Application.Services;
/// <summary>
/// Counts mappings whose Status is exactly "Pending", "Completed" or "Failed", so any other status
/// value is left out of all three counts. It returns at most 100 error texts, taken from failed
/// mappings that have a non-null Error.
/// </summary>
public sealed class ArchiveMigrationService(IUnitOfWork uow, IAuditService audit) : IArchiveMigrationService { public async Task<ArchiveMigrationReportDto> GetReportAsync(){var mappings=(await uow.ArchiveMigrationMappings.GetAllAsync()).ToList();return new(mappings.Count(x=>x.Status=="Pending"),mappings.Count(x=>x.Status=="Completed"),mappings.Count(x=>x.Status=="Failed"),mappings.Where(x=>x.Status=="Failed"&&x.Error!=null).Select(x=>x.Error!).Take(100).ToList());}
/// <summary>
/// A Failed or Pending mapping is reused and updated rather than duplicated. A dry run reports one
/// pending item and writes nothing. The folder code keeps the first 25 characters of "LEGACY-"
/// followed by the 32-hex-digit id, which is 7 prefix characters plus 18 hex digits.
/// </summary>
public async Task<ArchiveMigrationReportDto> MigrateAsync(Guid sourceFolderId,Guid targetDepartmentId,Guid targetFolderGroupId,bool dryRun,Guid userId,string actor){var source=await uow.DocumentFolders.GetByIdAsync(sourceFolderId)??throw new InvalidOperationException("Eski klasör bulunamadı.");var group=await uow.ArchiveFolderGroups.GetByIdAsync(targetFolderGroupId)??throw new InvalidOperationException("Hedef klasör grubu bulunamadı.");if(group.DepartmentId!=targetDepartmentId)throw new InvalidOperationException("Hedef klasör grubu seçilen birime ait değil.");var existing=await uow.ArchiveMigrationMappings.FirstOrDefaultAsync(x=>x.SourceType==ArchiveMigrationSourceType.Folder&&x.SourceId==sourceFolderId);if(existing?.Status=="Completed")return await GetReportAsync();if(dryRun)return new(1,0,0,[]);await uow.BeginTransactionAsync();try{var target=new ArchiveFolder{FolderGroupId=targetFolderGroupId,Code=$"LEGACY-{source.Id:N}"[..25],Name=source.Name,Description=source.Description,CreatedBy=actor};await uow.ArchiveFolders.AddAsync(target);var m=existing??new ArchiveMigrationMapping{SourceType=ArchiveMigrationSourceType.Folder,SourceId=source.Id,CreatedBy=actor};m.TargetType="ArchiveFolder";m.TargetId=target.Id;m.TargetDepartmentId=targetDepartmentId;m.TargetFolderGroupId=targetFolderGroupId;m.Status="Completed";m.MigratedAtUtc=DateTime.UtcNow;m.UpdatedBy=actor;if(existing==null)await uow.ArchiveMigrationMappings.AddAsync(m);else uow.ArchiveMigrationMappings.Update(m);await uow.SaveChangesAsync();await audit.LogAsync("ArchiveMigrationCompleted","DocumentFolder",source.Id,"Success",userId,null,"Eski klasör yeni arşive eşlendi.",new{TargetFolderId=target.Id,DryRun=false});await uow.CommitAsync();return await GetReportAsync();}catch{await uow.RollbackAsync();throw;}}
}
