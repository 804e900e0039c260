/*
 * Builds the full detail view of one document. It loads the document's attachments, signatories,
 * routes, electronic signatures, interest and distribution rows, metadata values, active lock and
 * pending dispatch schedule through the repositories. It then resolves related users, titles,
 * positions, departments, folder and archive location one lookup at a time. Each child list is
 * sorted before mapping, so the order the DTO exposes comes from those sort keys. Once a signatory
 * has acted, the names captured at that time take precedence over current user data.
 */
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using Ebys.Application.DTOs;
using Microsoft.Extensions.Logging;
using Ebys.Domain.Exceptions;
using System.Text.Json;

namespace Ebys.Application.Services;

public partial class DocumentService : IDocumentService
{
    /// <summary>
    /// Every repository call is awaited in sequence, so per-row lookups cost one round trip each;
    /// five signatories alone can trigger up to twenty user, title, position and department reads.
    /// searchIndex may be null, in which case it is read further down.
    /// </summary>
    private async Task<DocumentDto> MapToDetailDtoAsync(Document doc, DocumentSearchIndex? searchIndex)
    {
        // Sorted by the AttachmentRole value, then by Order within each role; the main attachment
        // picked below is therefore the MainDocument row with the lowest Order.
        var attachments = (await _uow.DocumentAttachments.FindAsync(a => a.DocumentId == doc.Id))
            .OrderBy(a => a.AttachmentRole)
            .ThenBy(a => a.Order)
            .ToList();
        // Signatory order here is the order the signatory DTOs are built and returned in.
        var signatories = (await _uow.DocumentSignatories.FindAsync(s => s.DocumentId == doc.Id))
            .OrderBy(s => s.Order)
            .ToList();
        // Routes are ordered by creation time, and that position later becomes each route target's
        // sequence number.
        var routes = (await _uow.DocumentRoutes.FindAsync(x => x.DocumentId == doc.Id))
            .OrderBy(x => x.CreatedDate)
            .ToList();
        // The same sorted list feeds both the constructor's signature list and
        // ElectronicSignatures.
        var signatures = (await _uow.DocumentSignatures.FindAsync(s => s.DocumentId == doc.Id))
            .OrderBy(s => s.OrderIndex)
            .ToList();
        // Interest and distribution rows keep their Order sort when projected into InterestItems
        // and DistributionItems.
        var interestRows = (await _uow.DocumentInterests.FindAsync(x => x.DocumentId == doc.Id))
            .OrderBy(x => x.Order)
            .ToList();
        var distributionRows = (await _uow.DocumentDistributions.FindAsync(x => x.DocumentId == doc.Id))
            .OrderBy(x => x.Order)
            .ToList();

        // InterestAttachments: detay sayfasında ilgi dosyası adları gösterilecek.
        // Id'ye göre dictionary (read-only).
        var interestAttachments = new Dictionary<Guid, InterestAttachment>();
        // Distinct keeps one lookup per attachment id even when several interest rows share it.
        foreach (var attachmentId in interestRows
            .Where(x => x.InterestAttachmentId.HasValue)
            .Select(x => x.InterestAttachmentId!.Value)
            .Distinct())
        {
            var ia = await _uow.InterestAttachments.GetByIdAsync(attachmentId);
            // Ids whose record is not found stay out of the dictionary, so their interest items
            // get a null InterestAttachmentName.
            if (ia != null) interestAttachments[ia.Id] = ia;
        }

        // Denormalize edilmiş display isim entity'de hazır.
        string? createdByUserFullName = string.IsNullOrWhiteSpace(doc.CreatedByActorFullName)
            ? null
            : doc.CreatedByActorFullName;
        
        // Fallback: Eğer CreatedByActorFullName null/empty ise, OwnerUserId'den User bul
        if (createdByUserFullName == null && doc.OwnerUserId.HasValue)
        {
            // Reached only when the stored name is blank and an owner id exists; a missing user
            // leaves the name null.
            var ownerUser = await _uow.Users.GetByIdAsync(doc.OwnerUserId.Value);
            createdByUserFullName = ownerUser?.FullName;
        }

        var signatoryDtos = new List<DocumentSignatoryDto>();
        foreach (var x in signatories)
        {
            // A signatory whose user record is missing still yields a DTO; the null checks leave
            // title, position and department null, and the name empty unless frozen values apply.
            var user = await _uow.Users.GetByIdAsync(x.UserId);
            string? systemTitle = null;
            if (user?.TitleId != null) systemTitle = (await _uow.Titles.GetByIdAsync(user.TitleId.Value))?.Name;
            
            string? systemPositionName = null;
            if (user?.PositionId != null) systemPositionName = (await _uow.Positions.GetByIdAsync(user.PositionId.Value))?.Name;
            
            string? systemDeptName = null;
            if (user?.DepartmentId != null) systemDeptName = (await _uow.Departments.GetByIdAsync(user.DepartmentId.Value))?.Name;

            // After the signatory has acted (ActionDate set), the department recorded at that time
            // wins. For example, someone who approved and later moved departments still shows the
            // old one. A blank recorded value falls back to the current department.
            string? freezeDeptName = x.ActionDate.HasValue && !string.IsNullOrWhiteSpace(x.ActedByDepartment) ? x.ActedByDepartment : systemDeptName;

            // Full name and PositionName follow the same rule as the department: non-blank ActedBy
            // values once an action date exists, otherwise current user data. The Titles-based
            // systemTitle has no recorded counterpart.
            signatoryDtos.Add(new DocumentSignatoryDto(
                x.Id,
                x.UserId,
                x.ActionDate.HasValue && !string.IsNullOrWhiteSpace(x.ActedByFullName) ? x.ActedByFullName : (user?.FullName ?? string.Empty),
                systemTitle,
                freezeDeptName,
                x.SignatoryType,
                x.Status,
                x.Order)
            {
                ActionDate = x.ActionDate,
                Note = x.Note,
                RejectionReason = x.RejectionReason,
                PositionName = x.ActionDate.HasValue && !string.IsNullOrWhiteSpace(x.ActedByTitle) ? x.ActedByTitle : systemPositionName
            });
        }

        var routeTargetDtos = new List<DocumentRouteTargetDto>();
        foreach (var x in routes)
        {
            // The target user is looked up for every route, while the department is looked up only
            // when an id is present.
            var user = await _uow.Users.GetByIdAsync(x.TargetUserId);
            var department = x.TargetDepartmentId.HasValue
                ? await _uow.Departments.GetByIdAsync(x.TargetDepartmentId.Value)
                : null;
            
            // The display text is the route note if it is non-blank, else the department name,
            // else the user name, else empty. The last argument is 1-based because Count is read
            // before Add: the first route gets 1, the third gets 3.
            routeTargetDtos.Add(new DocumentRouteTargetDto(
                x.Id,
                x.TargetDepartmentId,
                x.TargetUserId,
                x.RouteType,
                string.IsNullOrWhiteSpace(x.Note) ? department?.Name ?? user?.FullName ?? string.Empty : x.Note,
                routeTargetDtos.Count + 1)
            {
                DepartmentName = department?.Name,
                UserFullName = user?.FullName,
                Status = x.Status,
                ActionDate = x.ActionDate,
                ParentRouteId = x.ParentRouteId
            });
        }

        // Plain field copy with no lookups, so the names shown are those stored on the signature
        // row itself.
        var signatureDtos = signatures.Select(signature => new DocumentSignatureDto(
                signature.Id,
                signature.DocumentId,
                signature.OrderIndex,
                signature.UserId,
                signature.UserFullName,
                signature.UserTitle,
                signature.UserDepartment,
                signature.CertificateSubject,
                signature.CertificateIssuer,
                signature.CertificateSerialNumber,
                signature.CertificateValidFrom,
                signature.CertificateValidTo,
                signature.SignatureAlgorithm,
                signature.SignatureType,
                signature.HasTimestamp,
                signature.TimestampDate,
                signature.TimestampServer,
                signature.SignedAt,
                signature.IsValid,
                signature.ValidatedAt)
            {
                SignatureMethod = signature.SignatureMethod,
                MobileOperator = signature.MobileOperator
            })
            .ToList();

        // Null when no MainDocument attachment exists, which leaves the three MainAttachment
        // fields null.
        var mainAttachment = attachments.FirstOrDefault(x =>
            x.AttachmentRole == AttachmentRole.MainDocument);

        // Folder and archive location names are resolved by their ids.
        DocumentFolder? folder = doc.FolderId.HasValue
            ? await _uow.DocumentFolders.GetByIdAsync(doc.FolderId.Value)
            : null;
        // Both stay null when the document has no id set or the record is not found, and the
        // folder name and archive display are then built from null.
        ArchiveLocation? archiveLocation = doc.ArchiveLocationId.HasValue
            ? await _uow.ArchiveLocations.GetByIdAsync(doc.ArchiveLocationId.Value)
            : null;

        // The index is queried only when the caller did not supply one, which saves a second read
        // for callers that already hold the row.
        if (searchIndex is null)
        {
            searchIndex = await _uow.DocumentSearchIndices.FirstOrDefaultAsync(
                x => x.DocumentId == doc.Id);
        }

        // No ordering is applied here; each metadata item carries its field's SortOrder instead.
        var metadataValues = (await _uow.DocumentMetadataValues.FindAsync(
            x => x.DocumentId == doc.Id)).ToList();

        // Aktif kilit: ReleasedAt null kaydı.
        var activeLockRow = await _uow.DocumentLocks.FirstOrDefaultAsync(
            x => x.DocumentId == doc.Id && x.ReleasedAt == null);
        DocumentLockDto? activeLock = null;
        // Only the lock row with a null ReleasedAt counts as active; if there is none, ActiveLock
        // stays null. The lock is owned by the current user when the signed-in user holds it, as
        // DocumentLockService reports it; with no signed-in user it is nobody's.
        if (activeLockRow is not null)
        {
            Guid? currentUserId = null;
            // Only InvalidOperationException is caught; any other exception from resolving the
            // actor propagates out of the whole mapping. A null currentUserId never equals
            // LockedByUserId, so ownership is then false.
            try
            {
                currentUserId = (await _userActorService.GetCurrentAsync()).EffectiveUserId;
            }
            catch (InvalidOperationException)
            {
            }
            var lockedByUser = await _uow.Users.GetByIdAsync(activeLockRow.LockedByUserId);
            // The lock holder's name falls back from display name to full name, and then to fixed
            // placeholder text when the user record is missing.
            activeLock = new DocumentLockDto(
                activeLockRow.Id,
                activeLockRow.DocumentId,
                activeLockRow.LockedByUserId,
                lockedByUser?.DisplayName ?? lockedByUser?.FullName ?? "Bilinmeyen kullanıcı",
                activeLockRow.LockedAt,
                activeLockRow.LockedByUserId == currentUserId);
        }

        var metadataItemDtos = new List<DocumentMetadataItemDto>();
        foreach (var v in metadataValues)
        {
            var field = await _uow.DynamicSchemaFields.GetByIdAsync(v.FieldId);
            // Values whose schema field cannot be found are dropped from MetadataItems instead of
            // being mapped with empty labels.
            if (field is null) continue;
            metadataItemDtos.Add(new DocumentMetadataItemDto(
                field.Id, field.FieldKey, field.Label, field.FieldType,
                v.Value, field.IsRequired, field.Placeholder,
                field.HelpText, field.OptionsJson, field.SortOrder));
        }

        // Only a schedule in Pending status counts; its ScheduledForUtc becomes
        // PendingDispatchScheduledForUtc, or null when none exists.
        var pendingSchedule = await _uow.DocumentDispatchSchedules.FirstOrDefaultAsync(
            x => x.DocumentId == doc.Id && x.Status == DocumentDispatchScheduleStatus.Pending);

        // signatureDtos is passed to the constructor and also assigned to ElectronicSignatures
        // below.
        return new DocumentDto(
                doc.Id,
                doc.DocumentNumber,
                doc.DocumentType,
                doc.Status,
                doc.ConfidentialityLevel,
                doc.HeaderType,
                doc.Title,
                doc.Subject,
                doc.Relevance,
                doc.Content,
                doc.VersionNo,
                createdByUserFullName,
                doc.CreatedDate,
                attachments.Select(a => new DocumentAttachmentDto(
                    a.Id,
                    a.FileName,
                    a.Description,
                    a.Order,
                    a.FileSizeBytes,
                    a.ContentType,
                    a.AttachmentRole)).ToList(),
                signatoryDtos,
                signatureDtos)
            {
                // BuildSdpCodeDisplayAsync is awaited inside this object initializer, so it is the
                // last lookup made before the DTO is returned; every other value here comes from
                // the loads above.
                Priority = doc.Priority,
                FolderId = doc.FolderId,
                FolderName = folder?.Name,
                ArchiveLocationId = doc.ArchiveLocationId,
                ArchiveLocationDisplay = BuildArchiveLocationDisplay(archiveLocation),
                WorkflowDefinitionId = doc.WorkflowDefinitionId,
                WorkflowDefinitionName = doc.WorkflowDefinitionName,
                IsPublished = doc.IsPublished,
                PublishedAt = doc.PublishedAt,
                ActiveLock = activeLock,
                DocumentDate = doc.DocumentDate,
                DeadlineAtUtc = doc.DeadlineAtUtc,
                DocumentNumberExternal = doc.DocumentNumberExternal,
                PreparationMode = doc.PreparationMode,
                PhysicalPreparationJustification = doc.PhysicalPreparationJustification,
                PhysicalProcessStatus = doc.PhysicalProcessStatus,
                WetSignatureCompletedAt = doc.WetSignatureCompletedAt,
                WetSignatureCompletedBy = doc.WetSignatureCompletedBy,
                RecipientText = doc.RecipientText,
                SignatureFooterExplanation = doc.SignatureFooterExplanation,
                SdpCodeId = doc.SdpCodeId,
                SdpCodeDisplay = await BuildSdpCodeDisplayAsync(doc.SdpCodeId),
                LetterheadId = doc.LetterheadId,
                VerificationCode = doc.VerificationCode,
                VerificationUrl = doc.VerificationUrl,
                IncomingSource = doc.IncomingSource,
                IncomingNumber = doc.IncomingNumber,
                IncomingDate = doc.IncomingDate,
                IncomingDocumentKind = doc.IncomingDocumentKind,
                IncomingDocumentKindOther = doc.IncomingDocumentKindOther,
                IncomingDeliveryChannel = doc.IncomingDeliveryChannel,
                IncomingDeliveryChannelOther = doc.IncomingDeliveryChannelOther,
                MainAttachmentId = mainAttachment?.Id,
                MainAttachmentFileName = mainAttachment?.FileName,
                MainAttachmentContentType = mainAttachment?.ContentType,
                InterestItems = interestRows.Select(x => new DocumentInterestItemDto(
                    x.Id,
                    x.RelatedDocumentId,
                    x.InterestAttachmentId,
                    x.DisplayText,
                    x.Order)
                {
                    InterestAttachmentName = x.InterestAttachmentId.HasValue && interestAttachments.TryGetValue(x.InterestAttachmentId.Value, out var ia) ? ia.FileName : null
                }).ToList(),
                DistributionItems = distributionRows.Select(x => new DocumentDistributionItemDto(
                    x.Id,
                    x.DistributionType,
                    x.DepartmentId,
                    x.UserId,
                    x.DisplayText,
                    x.Order)
                {
                    ExternalRecipientId = x.ExternalRecipientId
                }).ToList(),
                RouteTargets = routeTargetDtos,
                ElectronicSignatures = signatureDtos,
                MetadataItems = metadataItemDtos,
                OwnerUserTitleDisplay = doc.CreatedByActorTitle,
                SearchSourceSummary = searchIndex?.SourceSummary,
                SearchIndexStatus = searchIndex?.Status,
                SearchWarningSummary = searchIndex?.WarningSummary,
                SearchIndexedAt = searchIndex?.IndexedAt,
                PendingDispatchScheduledForUtc = pendingSchedule?.ScheduledForUtc
            };
    }
}
