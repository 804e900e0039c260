using BCrypt.Net;
using System.Security.Cryptography;
using FluentValidation;
using Ebys.Application.DTOs;
using Ebys.Application.Validators;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace Ebys.Application.Services;

public partial class DocumentService : IDocumentService
{
    // Repeat of GenerateUniqueVerificationCodeAsync in DocumentService.DraftParts.cs, which bounds its tries; kept out of the build.
#if EBYS_REPEATED_MEMBER
    private async Task<string> GenerateUniqueVerificationCodeAsync()
    {
        while (true)
        {
            // 8 random bytes become a 16-character uppercase hex code, so collisions are rare and
            // the loop usually runs once.
            var code = Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
            // Uniqueness is only checked here, not reserved, so two concurrent calls could still
            // pick the same code unless storage enforces it.
            var exists = await _uow.Documents.FirstOrDefaultAsync(d => d.VerificationCode == code) != null;
            if (!exists)
                return code;
        }
    }
#endif

    private static DocumentDto MapToDto(
        Document document,
        IReadOnlyDictionary<Guid, List<DocumentSignatory>> signatories,
        IReadOnlyDictionary<Guid, List<DocumentRoute>> routes,
        IReadOnlyDictionary<Guid, DocumentFolder> folders,
        IReadOnlyDictionary<Guid, DocumentSearchIndex> searchIndexMap,
        IReadOnlyDictionary<Guid, DocumentLock> locks,
        IReadOnlyDictionary<Guid, User> lockOwners)
    {
        // Missing entries leave these null, and the mapping below then yields empty lists or null
        // fields.
        signatories.TryGetValue(document.Id, out var ss);
        routes.TryGetValue(document.Id, out var rs);
        // A document without a folder looks up Guid.Empty, which leaves folder null unless such a
        // key exists.
        folders.TryGetValue(document.FolderId ?? Guid.Empty, out var folder);
        searchIndexMap.TryGetValue(document.Id, out var searchIndex);

        DocumentLockDto? activeLock = null;
        if (locks.TryGetValue(document.Id, out var lockEntity))
        {
            lockOwners.TryGetValue(lockEntity.LockedByUserId, out var lockOwner);
            // Falls back from display name to full name to a fixed placeholder when the lock owner
            // is missing from the map.
            var lockOwnerName = lockOwner?.DisplayName ?? lockOwner?.FullName ?? "Bilinmeyen kullanıcı";
            activeLock = new DocumentLockDto(lockEntity.Id, lockEntity.DocumentId, lockEntity.LockedByUserId, lockOwnerName, lockEntity.LockedAt, false);
        }

        return new DocumentDto(
            document.Id,
            document.DocumentNumber,
            document.DocumentType,
            document.Status,
            document.ConfidentialityLevel,
            document.HeaderType,
            document.Title,
            document.Subject,
            document.Relevance,
            string.Empty,
            document.VersionNo,
            document.CreatedByActorFullName,
            document.CreatedDate,
            new List<DocumentAttachmentDto>(),
            ss?.Select(signatory => new DocumentSignatoryDto(
                    signatory.Id,
                    signatory.UserId,
                    string.Empty,
                    null,
                    null,
                    signatory.SignatoryType,
                    signatory.Status,
                    signatory.Order))
                .ToList() ?? new List<DocumentSignatoryDto>(),
            new List<DocumentSignatureDto>()
        )
        {
            Priority = document.Priority,
            FolderId = document.FolderId,
            FolderName = folder?.Name,
            IsPublished = document.IsPublished,
            PublishedAt = document.PublishedAt,
            ActiveLock = activeLock,
            PreparationMode = document.PreparationMode,
            RouteTargets = rs?.Select((route, index) => new DocumentRouteTargetDto(
                    route.Id,
                    route.TargetDepartmentId,
                    route.TargetUserId,
                    route.RouteType,
                    route.Note ?? string.Empty,
                    index + 1)
                {
                    Status = route.Status,
                    ActionDate = route.ActionDate,
                    ParentRouteId = route.ParentRouteId
                })
                .ToList() ?? new List<DocumentRouteTargetDto>(),
            SearchSourceSummary = searchIndex?.SourceSummary,
            SearchIndexStatus = searchIndex?.Status,
            SearchWarningSummary = searchIndex?.WarningSummary,
            SearchIndexedAt = searchIndex?.IndexedAt
        };
    }

    /// <summary>
    /// True only when this user completed a child route of this document whose parent route was
    /// forwarded.
    /// </summary>
    private async Task<bool> HasAnyCompletedRouteAsync(Guid documentId, Guid currentUserId)
    {
        var documentRoutes = (await _uow.DocumentRoutes.FindAsync(x =>
            x.DocumentId == documentId &&
            x.TargetUserId == currentUserId &&
            x.Status == DocumentRouteStatus.Completed &&
            x.ParentRouteId != null)).ToList();

        foreach (var route in documentRoutes)
        {
            // Always false after the query's ParentRouteId filter, but it guards the .Value access
            // below.
            if (!route.ParentRouteId.HasValue)
                continue;

            // One lookup per matching route; the first parent found in Forwarded status ends the
            // search.
            var parentRoute = await _uow.DocumentRoutes.GetByIdAsync(route.ParentRouteId.Value);
            if (parentRoute?.Status == DocumentRouteStatus.Forwarded)
                return true;
        }

        return false;
    }
}
