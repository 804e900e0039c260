using System.Linq.Expressions;
using System.Security.Cryptography;
using Ebys.Application.Common;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using System.Text.Json;

namespace Ebys.Application.Services;

public partial class DocumentService : IDocumentService
{
    private static void ApplyIncomingFields(Document document, CreateDocumentDto dto)
    {
        if (dto.DocumentType == DocumentType.Gelen)
        {
            document.IncomingSource = NormalizeNullable(dto.IncomingSource);
            document.IncomingNumber = NormalizeNullable(dto.IncomingNumber);
            document.IncomingDate = dto.IncomingDate;
            document.IncomingDocumentKind = dto.IncomingDocumentKind;
            document.IncomingDocumentKindOther = NormalizeNullable(dto.IncomingDocumentKindOther);
            document.IncomingDeliveryChannel = dto.IncomingDeliveryChannel;
            document.IncomingDeliveryChannelOther = NormalizeNullable(dto.IncomingDeliveryChannelOther);
            return;
        }

        document.IncomingSource = null;
        document.IncomingNumber = null;
        document.IncomingDate = null;
        document.IncomingDocumentKind = null;
        document.IncomingDocumentKindOther = null;
        document.IncomingDeliveryChannel = null;
        document.IncomingDeliveryChannelOther = null;
    }

    // Repeat of SaveSignatoriesAsync in DocumentService.RouteTargetsAndSignatories.cs, which also records the position snapshots; kept out of the build.
#if EBYS_REPEATED_MEMBER
    private async Task SaveSignatoriesAsync(Guid documentId, IEnumerable<CreateDocumentSignatoryDto>? items, string by)
    {
        int order = 1;
        foreach (var item in items ?? [])
        {
            if (string.IsNullOrWhiteSpace(item.DisplayText))
                continue;

            await _uow.DocumentSignatories.AddAsync(new DocumentSignatory
            {
                DocumentId = documentId,
                SignatoryType = item.SignatoryType,
                DisplayText = item.DisplayText.Trim(),
                UserId = item.UserId,
                ExternalRecipientId = item.ExternalRecipientId,
                Order = item.Order <= 0 ? order : item.Order,
                CreatedBy = by
            });
            order++;
        }
    }
#endif

    private async Task EnsurePositionResourceAccessAsync(CreateDocumentDto dto, Guid? userPositionId)
    {
        if (_activePositionService == null || !userPositionId.HasValue)
            return;

        var grants = await _activePositionService.GetResourceGrantsAsync(userPositionId.Value);
        if (dto.SdpCodeId.HasValue && grants.SdpAccessMode == PositionResourceAccessMode.Restricted &&
            !grants.SdpCodeIds.Contains(dto.SdpCodeId.Value))
            throw new InvalidOperationException("Aktif pozisyonun seçilen SDP kodunu kullanma yetkisi yok.");

        if (dto.LetterheadId.HasValue && grants.LetterheadAccessMode == PositionResourceAccessMode.Restricted &&
            !grants.LetterheadIds.Contains(dto.LetterheadId.Value))
            throw new InvalidOperationException("Aktif pozisyonun seçilen anteti kullanma yetkisi yok.");

        if (dto.ArchiveLocationId.HasValue && grants.ArchiveAccessMode == PositionResourceAccessMode.Restricted &&
            !grants.ArchiveLocationIds.Contains(dto.ArchiveLocationId.Value))
            throw new InvalidOperationException("Aktif pozisyonun seçilen arşiv lokasyonuna erişim yetkisi yok.");
    }

    private async Task ReplaceSignatoriesAsync(Guid documentId, IEnumerable<CreateDocumentSignatoryDto>? items, string by)
    {
        var existing = await _uow.DocumentSignatories.FindAsync(s => s.DocumentId == documentId);
        foreach (var item in existing)
            _uow.DocumentSignatories.Delete(item);

        await SaveSignatoriesAsync(documentId, items, by);
    }

    private async Task SaveRouteTargetsAsync(Guid documentId, Guid ownerUserId, IEnumerable<CreateDocumentRouteTargetDto>? items, string by)
    {
        var orderedTargets = (items ?? Enumerable.Empty<CreateDocumentRouteTargetDto>())
            .Where(x => x.UserId.HasValue || x.DepartmentId.HasValue)
            .OrderBy(x => x.Order)
            .ToList();

        int order = 1;

        foreach (var target in orderedTargets)
        {
            var resolved = await ResolveIncomingRouteTargetAsync(target);
            var actorContext = await _userActorService.GetCurrentAsync();
            var targetPosition = (await _uow.UserPositions.FindAsync(x =>
                    x.UserId == resolved.UserId &&
                    x.IsPrimary &&
                    x.Status == UserPositionStatus.Active))
                .OrderByDescending(x => x.StartAtUtc)
                .FirstOrDefault();

            await _uow.DocumentRoutes.AddAsync(new DocumentRoute
            {
                DocumentId = documentId,
                TargetUserId = resolved.UserId,
                TargetUserPositionId = targetPosition?.Id,
                TargetOrganizationPositionId = targetPosition?.OrganizationPositionId,
                TargetDepartmentId = target.DepartmentId,
                CreatedByUserId = ownerUserId,
                CreatedByUserPositionId = actorContext.ActiveUserPositionId,
                RouteType = target.RouteType,
                Status = DocumentRouteStatus.Waiting,
                Note = NormalizeNullable(target.DisplayText),
                CreatedBy = by,
                UpdatedBy = by
            });

            order++;
        }
    }

    private async Task ReplaceRouteTargetsAsync(Guid documentId, Guid ownerUserId, IEnumerable<CreateDocumentRouteTargetDto>? items, string by)
    {
        var existing = await _uow.DocumentRoutes.FindAsync(x => x.DocumentId == documentId);
        foreach (var item in existing)
            _uow.DocumentRoutes.Delete(item);

        if (ownerUserId == Guid.Empty)
            return;

        await SaveRouteTargetsAsync(documentId, ownerUserId, items, by);
    }

    private async Task<(Guid UserId, Guid? OrganizationPositionId)> ResolveIncomingRouteTargetAsync(CreateDocumentRouteTargetDto target)
    {
        if (target.UserId.HasValue)
            return (target.UserId.Value, null);

        if (target.DepartmentId.HasValue)
            throw new InvalidOperationException("Gelen havale görevi yalnızca tek kişiye atanabilir; departmana görev verilemez.");

        throw new InvalidOperationException("Gelen havale görevi için bir kullanıcı seçilmelidir.");
    }

    private async Task SaveInterestsAsync(Guid documentId, IEnumerable<CreateDocumentInterestDto>? items, string by)
    {
        var orderedInterests = (items ?? Enumerable.Empty<CreateDocumentInterestDto>())
            .OrderBy(x => x.Order)
            .ToList();

        int order = 1;

        foreach (var interest in orderedInterests)
        {
            InterestAttachment? attachment = null;

            if (interest.InterestAttachmentId.HasValue)
            {
                attachment = await _uow.InterestAttachments.GetByIdAsync(interest.InterestAttachmentId.Value);
                if (attachment != null)
                {
                    attachment.DocumentId = documentId;
                    attachment.UpdatedBy = by;
                    _uow.InterestAttachments.Update(attachment);
                }
            }

            var interestText = NormalizeNullable(interest.Text) ?? string.Empty;
            if (string.IsNullOrWhiteSpace(interestText) && attachment != null)
                interestText = attachment.FileName;
            if (string.IsNullOrWhiteSpace(interestText) && interest.RelatedDocumentId.HasValue)
                interestText = await BuildRelatedDocumentInterestTextAsync(interest.RelatedDocumentId.Value);

            if (string.IsNullOrWhiteSpace(interestText))
                continue;

            await _uow.DocumentInterests.AddAsync(new DocumentInterest
            {
                DocumentId = documentId,
                RelatedDocumentId = interest.RelatedDocumentId,
                InterestAttachmentId = interest.InterestAttachmentId,
                Text = interestText,
                Order = order++,
                CreatedBy = by
            });
        }
    }

    private async Task ReplaceInterestsAsync(Guid documentId, IEnumerable<CreateDocumentInterestDto>? items, string by)
    {
        var existing = await _uow.DocumentInterests.FindAsync(x => x.DocumentId == documentId);
        foreach (var item in existing)
            _uow.DocumentInterests.Delete(item);

        await SaveInterestsAsync(documentId, items, by);
    }

    private async Task SaveDistributionsAsync(Guid documentId, IEnumerable<CreateDocumentDistributionDto>? items, string by)
    {
        var orderedDistributions = (items ?? Enumerable.Empty<CreateDocumentDistributionDto>())
            .Where(x => !string.IsNullOrWhiteSpace(x.DisplayText))
            .OrderBy(x => x.Order)
            .ToList();

        int order = 1;

        foreach (var distribution in orderedDistributions)
        {
            await _uow.DocumentDistributions.AddAsync(new DocumentDistribution
            {
                DocumentId = documentId,
                DistributionType = distribution.DistributionType,
                DepartmentId = distribution.DepartmentId,
                UserId = distribution.UserId,
                ExternalRecipientId = distribution.ExternalRecipientId,
                DisplayText = distribution.DisplayText.Trim(),
                Order = order++,
                CreatedBy = by
            });
        }
    }

    private async Task ReplaceDistributionsAsync(Guid documentId, IEnumerable<CreateDocumentDistributionDto>? items, string by)
    {
        var existing = await _uow.DocumentDistributions.FindAsync(x => x.DocumentId == documentId);
        foreach (var item in existing)
            _uow.DocumentDistributions.Delete(item);

        await SaveDistributionsAsync(documentId, items, by);
    }

    private async Task<string> BuildRelatedDocumentInterestTextAsync(Guid relatedDocumentId)
    {
        var related = await _uow.Documents.GetByIdAsync(relatedDocumentId);
        if (related == null)
            return string.Empty;

        if (!string.IsNullOrWhiteSpace(related.DocumentNumberExternal) && !string.IsNullOrWhiteSpace(related.Subject))
            return $"{related.DocumentNumberExternal} sayılı {related.Subject}";

        if (!string.IsNullOrWhiteSpace(related.Subject))
            return related.Subject;

        return related.DocumentNumber;
    }

    private async Task<string> GenerateDocumentNumberAsync(DocumentType type)
    {
        var prefix = type switch
        {
            DocumentType.Giden => "IC",
            DocumentType.Internal => "DS",
            DocumentType.Gelen => "GE",
            DocumentType.Official => "OL",
            _ => "BLG"
        };

        var year = DateTime.UtcNow.Year;
        var countInYear = (await _uow.Documents.FindAsync(d =>
            d.DocumentType == type &&
            d.CreatedDate.Year == year)).Count() + 1;

        return $"{prefix}-{year}-{countInYear:D5}";
    }

    private async Task<string> GenerateUniqueVerificationCodeAsync()
    {
        for (var i = 0; i < 20; i++)
        {
            var code = $"BAR-{RandomNumberGenerator.GetHexString(12)}";
            var existing = await _uow.Documents.FirstOrDefaultAsync(x => x.VerificationCode == code);
            if (existing == null)
                return code;
        }

        throw new InvalidOperationException("Doğrulama barkodu üretilemedi.");
    }

    private async Task EnsureOfficialFieldsForPhysicalModeAsync(Document document)
    {
        if (!document.PreparationMode.IsPhysical())
            return;

        document.DocumentDate ??= DateTime.UtcNow;
        document.DocumentNumberExternal ??= await GenerateOfficialNumberAsync(
            document.PreparationMode,
            document.LetterheadId,
            document.SdpCodeId);
    }

    private async Task<string> GenerateOfficialNumberAsync(DocumentPreparationMode preparationMode, Guid? letterheadId, Guid? sdpCodeId)
    {
        var institutionCode = NormalizeInstitutionCode(await ResolveInstitutionCodeAsync(letterheadId));
        var sdpCode = NormalizeSdpCode(await ResolveSdpCodeAsync(sdpCodeId));
        var prefix = $"{preparationMode.GetOfficialPrefixToken()}-{institutionCode}-{sdpCode}-";

        var existingNumbers = await _uow.Documents.FindAsync(d =>
            d.DocumentNumberExternal != null &&
            d.DocumentNumberExternal.StartsWith(prefix));

        var maxSuffix = existingNumbers
            .Select(d => d.DocumentNumberExternal!)
            .Select(x => x.Split('-', StringSplitOptions.RemoveEmptyEntries).LastOrDefault())
            .Select(x => int.TryParse(x, out var value) ? value : 0)
            .DefaultIfEmpty(0)
            .Max();

        return $"{prefix}{maxSuffix + 1:D6}";
    }

    private async Task<string> ResolveSdpCodeAsync(Guid? sdpCodeId)
    {
        if (!sdpCodeId.HasValue)
            return "000.00";

        var sdp = await _uow.SdpCodes.GetByIdAsync(sdpCodeId.Value);
        return string.IsNullOrWhiteSpace(sdp?.Code) ? "000.00" : sdp.Code;
    }

    private async Task<string> ResolveInstitutionCodeAsync(Guid? letterheadId)
    {
        if (letterheadId.HasValue)
        {
            var letterhead = await _uow.Letterheads.GetByIdAsync(letterheadId.Value);
            if (letterhead != null && letterhead.IsActive)
                return letterhead.InstitutionCode;
        }

        var defaultLetterhead = await _uow.Letterheads.FirstOrDefaultAsync(x => x.IsDefault && x.IsActive);
        if (defaultLetterhead != null)
            return defaultLetterhead.InstitutionCode;

        var fallback = await _uow.Letterheads.FirstOrDefaultAsync(x => x.IsActive);
        return fallback?.InstitutionCode ?? "000000";
    }

    private static string NormalizeInstitutionCode(string code)
    {
        if (string.IsNullOrWhiteSpace(code))
            return "000000";

        var normalized = new string(code.ToUpperInvariant().Where(char.IsLetterOrDigit).ToArray());
        return string.IsNullOrWhiteSpace(normalized) ? "000000" : normalized;
    }

    private static string NormalizeSdpCode(string? sdpCode)
    {
        if (string.IsNullOrWhiteSpace(sdpCode))
            return "000.00";

        var normalized = new string(sdpCode.ToUpperInvariant().Where(ch => char.IsLetterOrDigit(ch) || ch == '.').ToArray());
        return string.IsNullOrWhiteSpace(normalized) ? "000.00" : normalized;
    }

    // The detail mapping that fits DocumentDto is MapToDetailDtoAsync in DocumentService.DetailMapping.cs; its callers use this name.
    private Task<DocumentDto> MapToDto(Document doc, DocumentSearchIndex? searchIndex = null)
        => MapToDetailDtoAsync(doc, searchIndex);

    // Repeat of MapToDetailDtoAsync in DocumentService.DetailMapping.cs; it fills a document model that DocumentDto does not hold, so it is kept out of the build.
#if EBYS_REPEATED_MEMBER
    private async Task<DocumentDto> MapToDto(Document doc, DocumentSearchIndex? searchIndex = null)
    {
        var owner = await _uow.Users.GetByIdAsync(doc.CreatedBy);
        var preparedBy = doc.PreparedBy;
        var modifiedBy = doc.ModifiedBy;
        var reviewedBy = doc.ReviewedBy;

        if (string.IsNullOrWhiteSpace(preparedBy) && owner != null)
        {
            var creatorName = $"{owner.FirstName} {owner.LastName}".Trim();
            preparedBy = string.IsNullOrWhiteSpace(creatorName) ? owner.Username : creatorName;
        }

        if (string.IsNullOrWhiteSpace(modifiedBy) && owner != null)
        {
            var modifierName = $"{owner.FirstName} {owner.LastName}".Trim();
            modifiedBy = string.IsNullOrWhiteSpace(modifierName) ? owner.Username : modifierName;
        }

        if (string.IsNullOrWhiteSpace(reviewedBy) && owner != null)
        {
            var reviewerName = $"{owner.FirstName} {owner.LastName}".Trim();
            reviewedBy = string.IsNullOrWhiteSpace(reviewerName) ? owner.Username : reviewerName;
        }

        return new DocumentDto
        {
            Id = doc.Id,
            DocumentNumber = doc.DocumentNumber,
            DocumentNumberExternal = doc.DocumentNumberExternal,
            Subject = doc.Subject,
            Content = doc.Content,
            DocumentType = doc.DocumentType,
            DocumentCategory = doc.DocumentCategory,
            Status = doc.Status,
            DocumentDate = doc.DocumentDate,
            FileNumber = doc.FileNumber,
            IncomingSource = doc.IncomingSource,
            IncomingNumber = doc.IncomingNumber,
            IncomingDate = doc.IncomingDate,
            IncomingDocumentKind = doc.IncomingDocumentKind,
            IncomingDocumentKindOther = doc.IncomingDocumentKindOther,
            IncomingDeliveryChannel = doc.IncomingDeliveryChannel,
            IncomingDeliveryChannelOther = doc.IncomingDeliveryChannelOther,
            RegistrySeries = doc.RegistrySeries,
            RegistrySequence = doc.RegistrySequence,
            Deadline = DocumentDeadlinePolicy.Normalize(doc.Deadline),
            OwnerUserId = doc.CreatedBy,
            OwnerFullName = owner is null ? null : $"{owner.FirstName} {owner.LastName}",
            OwnerEmail = owner?.Email,
            OwnerProfilePhotoPath = owner?.ProfilePhotoPath,
            WorkflowTemplateId = doc.WorkflowTemplateId,
            SdpCodeId = doc.SdpCodeId,
            ParentDocumentId = doc.ParentDocumentId,
            ArchiveLocationId = doc.ArchiveLocationId,
            ReferencedDocumentId = doc.ReferencedDocumentId,
            LetterheadId = doc.LetterheadId,
            VerificationCode = doc.VerificationCode,
            QrCodeImageBase64 = doc.QrCodeImageBase64,
            VerificationUrl = doc.VerificationUrl,
            PreparationMode = doc.PreparationMode,
            DynamicSchemaId = doc.DynamicSchemaId,
            DynamicFieldValuesJson = doc.DynamicFieldValuesJson,
            GenerationTemplateId = doc.GenerationTemplateId,
            GenerationBindingsJson = doc.GenerationBindingsJson,
            Font = doc.Font,
            FontSize = doc.FontSize,
            PageHeader = doc.PageHeader,
            PageFooter = doc.PageFooter,
            SecurityLevel = doc.SecurityLevel,
            PreparedBy = preparedBy,
            PreparedByDepartment = doc.PreparedByDepartment,
            ModifiedBy = modifiedBy,
            ModifiedByDepartment = doc.ModifiedByDepartment,
            CreatedDate = doc.CreatedDate,
            UpdatedDate = doc.UpdatedDate,
            ReviewedBy = reviewedBy,
            SigningAuthority = doc.SigningAuthority
        };
    }
#endif

    private static DateTime? NormalizeDeadline(DateTime? value)
    {
        if (value is null)
            return null;

        // Deadline is date-based by product rule: use end of selected day in Turkey time.
        var turkeyDate = value.Value.Date.AddDays(1).AddTicks(-1);
        var unspecified = DateTime.SpecifyKind(turkeyDate, DateTimeKind.Unspecified);
        var turkeyTimeZone = ResolveTurkeyTimeZone();
        return TimeZoneInfo.ConvertTimeToUtc(unspecified, turkeyTimeZone);
    }

    private static TimeZoneInfo ResolveTurkeyTimeZone()
    {
        // Linux container commonly uses IANA ids; Windows dev uses Windows ids.
        foreach (var id in new[] { "Turkey Standard Time", "Europe/Istanbul" })
        {
            try
            {
                return TimeZoneInfo.FindSystemTimeZoneById(id);
            }
            catch (TimeZoneNotFoundException)
            {
                // Try next known id.
            }
        }

        return TimeZoneInfo.Utc;
    }

    private async Task<Dictionary<Guid, DocumentSearchIndex>> BuildSearchIndexMapAsync(IReadOnlyCollection<Guid> documentIds)
    {
        if (documentIds.Count == 0)
            return new Dictionary<Guid, DocumentSearchIndex>();

        var indices = await _uow.DocumentSearchIndices.FindAsync(x => documentIds.Contains(x.DocumentId));
        return indices.ToDictionary(x => x.DocumentId, x => x);
    }

    private async Task<Dictionary<Guid, List<DocumentMetadataSearchItemDto>>> BuildMetadataSearchMapAsync(IReadOnlyCollection<Guid> documentIds)
    {
        if (documentIds.Count == 0)
            return new Dictionary<Guid, List<DocumentMetadataSearchItemDto>>();

        var metadataValues = await _uow.DocumentMetadataValues.FindAsync(x => documentIds.Contains(x.DocumentId));
        var metadataValueList = metadataValues.ToList();
        if (metadataValueList.Count == 0)
            return new Dictionary<Guid, List<DocumentMetadataSearchItemDto>>();

        var fieldIds = metadataValueList.Select(x => x.FieldId).Distinct().ToList();
        var fields = await _uow.DynamicSchemaFields.FindAsync(x => fieldIds.Contains(x.Id));
        var fieldMap = fields.ToDictionary(x => x.Id, x => x);

        return metadataValueList
            .Where(x => !string.IsNullOrWhiteSpace(x.Value) && fieldMap.ContainsKey(x.FieldId))
            .GroupBy(x => x.DocumentId)
            .ToDictionary(
                x => x.Key,
                x => x.Select(item => new DocumentMetadataSearchItemDto(
                    item.FieldId,
                    fieldMap[item.FieldId].Label,
                    item.Value)).ToList());
    }
}
