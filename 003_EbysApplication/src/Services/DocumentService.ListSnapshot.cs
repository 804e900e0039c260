/*
 * Converts a batch of document entities into list DTOs with a fixed number of repository calls per
 * batch. It collects the document ids, loads folders, signatories, routes, open locks and lock
 * owners with one FindAsync call each, and keys the results by id in dictionaries. It then
 * projects each document through dictionary lookups only. Metadata comes from the caller's search
 * index map when that map has an entry for the document.
 */
using System.Linq.Expressions;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using FluentValidation;
using FluentValidation.Results;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace Ebys.Application.Services;

public partial class DocumentService : IDocumentService
{
    /// <summary>
    /// The search index map is keyed by document id. A document with no entry in the map falls back
    /// to its own MetadataValuesJson.
    /// </summary>
    private async Task<List<DocumentDto>> BuildDocumentListSnapshotAsync(IReadOnlyCollection<Document> documents, IReadOnlyDictionary<Guid, DocumentSearchIndex> searchIndexMap)
    {
        // Returning early on an empty batch means none of the repository queries run.
        if (documents.Count == 0)
        {
            return new List<DocumentDto>();
        }

        var documentIds = documents.Select(x => x.Id).ToList();
        // Only documents that have a folder contribute an id, and Distinct removes repeats, so
        // three documents in one folder produce a single id.
        var folderIds = documents.Where(x => x.FolderId.HasValue).Select(x => x.FolderId!.Value).Distinct().ToList();
        // The folder query is skipped when no document has a folder, and the result is an empty
        // dictionary.
        var folders = folderIds.Count == 0
            ? new Dictionary<Guid, DocumentFolder>()
            : (await _uow.DocumentFolders.FindAsync(x => folderIds.Contains(x.Id))).ToDictionary(x => x.Id);
        // Signatories are grouped per document and sorted by ascending Order. A document with no
        // signatories has no key, so GetValueOrDefault passes null to BuildSignatoryDtoList.
        var signatories = (await _uow.DocumentSignatories.FindAsync(x => documentIds.Contains(x.DocumentId)))
            .GroupBy(x => x.DocumentId)
            .ToDictionary(x => x.Key, x => x.OrderBy(item => item.Order).ToList());
        // Routes are grouped the same way but sorted oldest first by CreatedDate.
        var routes = (await _uow.DocumentRoutes.FindAsync(x => documentIds.Contains(x.DocumentId)))
            .GroupBy(x => x.DocumentId)
            .ToDictionary(x => x.Key, x => x.OrderBy(item => item.CreatedDate).ToList());
        // Only locks with no ReleasedAt value are loaded. If a document has several such locks,
        // the one with the latest LockedAt is kept and the rest are ignored.
        var locks = (await _uow.DocumentLocks.FindAsync(x => documentIds.Contains(x.DocumentId) && x.ReleasedAt == null))
            .GroupBy(x => x.DocumentId)
            .ToDictionary(x => x.Key, x => x.OrderByDescending(item => item.LockedAt).First());
        // Owner ids come only from the kept locks. The users are fetched together and the
        // dictionary is passed to BuildLockDto with each lock.
        var lockOwnerIds = locks.Values.Select(x => x.LockedByUserId).Distinct().ToList();
        var lockOwners = lockOwnerIds.Count == 0
            ? new Dictionary<Guid, User>()
            : (await _uow.Users.FindAsync(x => lockOwnerIds.Contains(x.Id))).ToDictionary(x => x.Id);

        // The projection follows the input order of documents. Folder names resolve to null when
        // the folder id is absent or the folder was not found.
        return documents.Select(doc => new DocumentDto
        {
            Id = doc.Id,
            ProjectName = doc.ProjectName,
            DocCode = doc.DocCode,
            Subject = doc.Subject,
            Content = doc.Content,
            DocDate = doc.DocDate,
            FolderId = doc.FolderId,
            FolderName = doc.FolderId.HasValue && folders.TryGetValue(doc.FolderId.Value, out var folder) ? folder.Name : null,
            MetadataSchemaKey = doc.MetadataSchemaKey,
            OriginTitleId = doc.OriginTitleId,
            OriginPositionId = doc.OriginPositionId,
            OriginDepartmentId = doc.OriginDepartmentId,
            SenderTitleId = doc.SenderTitleId,
            CurrentTitleId = doc.CurrentTitleId,
            CurrentDepartmentId = doc.CurrentDepartmentId,
            VersionNumber = doc.VersionNumber,
            ParentVersionId = doc.ParentVersionId,
            DocumentKind = doc.DocumentKind,
            NextDispatchNumber = doc.NextDispatchNumber,
            TransactionType = doc.TransactionType,
            WorkflowState = doc.WorkflowState,
            ArchiveStatus = doc.ArchiveStatus,
            ArchiveRegistryYear = doc.ArchiveRegistryYear,
            SourceSystem = doc.SourceSystem,
            SourceSystemDossierNumber = doc.SourceSystemDossierNumber,
            SourceSystemDocumentNumber = doc.SourceSystemDocumentNumber,
            SourceSystemPageNumber = doc.SourceSystemPageNumber,
            ArchiveDossierNumber = doc.ArchiveDossierNumber,
            ArchiveDocumentNumber = doc.ArchiveDocumentNumber,
            ArchiveAssignedAt = doc.ArchiveAssignedAt,
            ArchiveAssignedByName = doc.ArchiveAssignedByName,
            ArchiveSelectionName = doc.ArchiveSelectionName,
            ArchiveLocationId = doc.ArchiveLocationId,
            ArchiveLocationCode = doc.ArchiveLocationCode,
            DisposalDurationYears = doc.DisposalDurationYears,
            DisposalDecision = doc.DisposalDecision,
            DisposalResponsibleName = doc.DisposalResponsibleName,
            SearchIndexVersion = doc.SearchIndexVersion,
            SearchIndexUpdatedAt = doc.SearchIndexUpdatedAt,
            CorrespondentInstitution = doc.CorrespondentInstitution,
            CorrespondentPerson = doc.CorrespondentPerson,
            CorrespondentTitleId = doc.CorrespondentTitleId,
            IsInreg = doc.IsInreg,
            RegisteredDocDate = doc.RegisteredDocDate,
            DeadlineDate = doc.DeadlineDate,
            ExtensionDaysUsed = doc.ExtensionDaysUsed,
            ExtensionReason = doc.ExtensionReason,
            ExtensionUsedAt = doc.ExtensionUsedAt,
            IsClosed = doc.IsClosed,
            ClosedAt = doc.ClosedAt,
            ClosedByName = doc.ClosedByName,
            ClosedReason = doc.ClosedReason,
            KeywordsSummary = doc.KeywordsSummary,
            IsSensitive = doc.IsSensitive,
            ProtectionLevel = doc.ProtectionLevel,
            SeparatelyStored = doc.SeparatelyStored,
            Classification = doc.Classification.ToString(),
            LastModifiedByName = doc.LastModifiedByName,
            LastModifiedAt = doc.LastModifiedAt,
            Lock = BuildLockDto(locks.GetValueOrDefault(doc.Id), lockOwners),
            Signatories = BuildSignatoryDtoList(signatories.GetValueOrDefault(doc.Id)),
            Routes = BuildRouteTargetDtoList(routes.GetValueOrDefault(doc.Id)),
            Attachments = doc.AttachmentFileName == null ? null : new List<DocumentAttachmentDto>
            {
                new DocumentAttachmentDto
                {
                    // The attachment list holds a single entry built from the document's own
                    // attachment columns, and the null check above guarantees a file name here.
                    // The preview URL is set only for names ending in .pdf, compared ignoring
                    // case, so "Report.PDF" gets one and "Report.docx" does not.
                    FileName = doc.AttachmentFileName,
                    ContentType = doc.AttachmentContentType,
                    Size = doc.AttachmentSize,
                    StoragePath = doc.AttachmentPath,
                    DownloadUrl = $"/api/documents/{doc.Id}/attachment",
                    PreviewUrl = doc.AttachmentFileName!.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) ? $"/api/documents/{doc.Id}/attachment/preview" : null
                }
            },
            MetadataValues = BuildMetadataValueDtoList(
                searchIndexMap.GetValueOrDefault(doc.Id)?.MetadataJson ?? doc.MetadataValuesJson)
        }).ToList();
    }
}
