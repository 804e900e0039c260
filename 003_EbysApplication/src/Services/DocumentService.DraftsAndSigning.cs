/*
 * Handles the editing, publishing and e-signing of documents for a partial document service,
 * working through one unit of work (`_uow`). Edit rights are decided in one place (permission or
 * creator, editable status, or an incoming document sent back to the user) and used by the page
 * check, the batch check and `UpdateDraftAsync`. Saving and updating follow the same order:
 * validate the preparation mode, resolve the acting position, set the entity fields, replace the
 * child rows, add a version row, call `SaveChangesAsync` once, then write the audit entry. Signing
 * first calls the e-signature service, then copies the result onto the document and adds a
 * `DocumentSignature` row.
 */
using Ebys.Application.Common;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public partial class DocumentService : IDocumentService
{
    /// <summary>
    /// Returns false when the document is missing or the user has neither edit permission nor
    /// creator status. Draft, Returned and Withdrawn documents are then editable. A Routed incoming
    /// document is editable only while the user holds a pending route whose parent route was
    /// returned.
    /// </summary>
    public async Task<bool> CanAccessEditPageAsync(
        Guid documentId,
        Guid currentUserId,
        bool hasDocumentEditPermission)
    {
        var document = await _uow.Documents.GetByIdAsync(documentId);
        if (document is null)
            return false;

        if (!hasDocumentEditPermission && !IsDocumentCreator(document, currentUserId))
            return false;

        if (document.Status is DocumentStatus.Draft or DocumentStatus.Returned or DocumentStatus.Withdrawn)
            return true;

        return document.DocumentType == DocumentType.Incoming &&
               document.Status == DocumentStatus.Routed &&
               await HasPendingReturnedIncomingRouteAsync(document.Id, currentUserId);
    }

    /// <summary>
    /// Applies the same rule as `CanAccessEditPageAsync` to many ids, but with one document query
    /// and at most one route query instead of one per document. Duplicate ids are removed first,
    /// and ids with no matching document are left out of the result.
    /// </summary>
    public async Task<IReadOnlyCollection<Guid>> GetEditableDocumentIdsAsync(
        IEnumerable<Guid> documentIds,
        Guid currentUserId,
        bool hasDocumentEditPermission)
    {
        var ids = documentIds.Distinct().ToList();
        if (ids.Count == 0)
            return Array.Empty<Guid>();

        // The permission-or-creator filter runs before both status checks, so both the editable
        // set and the incoming candidates hold only documents the user may touch.
        var documents = (await _uow.Documents.FindAsync(x => ids.Contains(x.Id)))
            .Where(document => hasDocumentEditPermission || IsDocumentCreator(document, currentUserId))
            .ToList();

        var editableIds = documents
            .Where(document => document.Status is DocumentStatus.Draft or DocumentStatus.Returned or DocumentStatus.Withdrawn)
            .Select(x => x.Id)
            .ToHashSet();

        var incomingApprovalIds = documents
            .Where(x => x.DocumentType == DocumentType.Incoming &&
                        x.Status == DocumentStatus.Routed)
            .Select(x => x.Id)
            .ToList();

        // If no Routed incoming documents remain, the route query is skipped.
        if (incomingApprovalIds.Count == 0)
            return editableIds;

        // Routes for every candidate document are loaded together. Returned parents are matched by
        // route id, not by document.
        var routes = (await _uow.DocumentRoutes.FindAsync(x =>
            incomingApprovalIds.Contains(x.DocumentId))).ToList();

        var returnedParentIds = routes
            .Where(x => x.Status == DocumentRouteStatus.Returned)
            .Select(x => x.Id)
            .ToHashSet();

        // A route counts when it targets the current user, is still Pending and hangs under a
        // Returned route. For example, if route A is Returned and its child B is Pending for this
        // user, B's document is added. Adding to the `HashSet` ignores documents that are already
        // present.
        foreach (var route in routes.Where(x =>
            x.TargetUserId == currentUserId &&
            x.Status == DocumentRouteStatus.Pending &&
            x.ParentRouteId.HasValue &&
            returnedParentIds.Contains(x.ParentRouteId.Value)))
        {
            editableIds.Add(route.DocumentId);
        }

        return editableIds;
    }

    /// <summary>
    /// Creates a new Draft at version 1. The document, its child rows and the first version row are
    /// persisted together by the single `SaveChangesAsync`, and the audit entry is written only
    /// after that save succeeds.
    /// </summary>
    public async Task<DocumentDto> SaveDraftAsync(CreateDocumentDto dto, Guid ownerUserId, string createdBy)
    {
        // Validation and the position access check run before a number is allocated, so a rejected
        // request does not use up a number.
        ValidatePreparationMode(dto);
        var actorContext = await _userActorService.GetCurrentAsync();
        await EnsurePositionResourceAccessAsync(dto, actorContext.ActiveUserPositionId);

        // Uses the numbering service when one is injected. Otherwise it falls back to
        // `GenerateDocumentNumberAsync`.
        var number = _documentNumberService is null
            ? await GenerateDocumentNumberAsync(dto.DocumentType)
            : await _documentNumberService.AllocateAsync(dto.DocumentType);

        // A code supplied by the caller is trimmed and used as given. Only a blank code is
        // replaced by a generated unique one.
        var verificationCode = string.IsNullOrWhiteSpace(dto.VerificationCode)
            ? await GenerateUniqueVerificationCodeAsync()
            : dto.VerificationCode.Trim();

        // A blank URL becomes a relative path built from the final verification code.
        var verificationUrl = string.IsNullOrWhiteSpace(dto.VerificationUrl)
            ? $"/Verify/{verificationCode}"
            : dto.VerificationUrl.Trim();

        // Physical-only fields (document date, external number, physical status) are null or
        // `NotApplicable` in other modes. Workflow fields are cleared in physical mode. Incoming
        // documents get no recipient text, no footer explanation and empty content. The owner
        // fields copy the actor's active position and names as they are at creation.
        var document = new Document
        {
            DocumentNumber = number,
            DocumentType = dto.DocumentType,
            Status = DocumentStatus.Draft,
            ConfidentialityLevel = dto.ConfidentialityLevel,
            Priority = dto.Priority,
            HeaderType = dto.HeaderType,
            Title = ResolveTitle(dto),
            Subject = dto.Subject.Trim(),
            Relevance = NormalizeNullable(dto.Relevance),
            DocumentDate = dto.PreparationMode.IsPhysical()
                ? dto.DocumentDate ?? DateTime.UtcNow
                : null,
            DeadlineAtUtc = NormalizeDeadline(dto.DeadlineAtUtc),
            DocumentNumberExternal = dto.PreparationMode.IsPhysical()
                ? NormalizeNullable(dto.DocumentNumberExternal)
                : null,
            PreparationMode = dto.PreparationMode,
            PhysicalPreparationJustification = NormalizeNullable(dto.PhysicalPreparationJustification),
            PhysicalProcessStatus = dto.PreparationMode.IsPhysical()
                ? (dto.PhysicalProcessStatus == PhysicalProcessStatus.NotApplicable
                    ? PhysicalProcessStatus.ResourceCreated
                    : dto.PhysicalProcessStatus)
                : PhysicalProcessStatus.NotApplicable,
            WetSignatureCompletedAt = dto.WetSignatureCompletedAt,
            WetSignatureCompletedBy = dto.WetSignatureCompletedBy,
            RecipientText = dto.DocumentType == DocumentType.Incoming
                ? null
                : NormalizeNullable(dto.RecipientText),
            SignatureFooterExplanation = dto.DocumentType == DocumentType.Incoming
                ? null
                : NormalizeNullable(dto.SignatureFooterExplanation),
            SdpCodeId = dto.SdpCodeId,
            LetterheadId = dto.LetterheadId,
            FolderId = dto.FolderId,
            ArchiveLocationId = dto.ArchiveLocationId,
            WorkflowDefinitionId = dto.PreparationMode.IsPhysical() ? null : dto.WorkflowDefinitionId,
            WorkflowDefinitionName = dto.PreparationMode.IsPhysical()
                ? null
                : NormalizeNullable(dto.WorkflowDefinitionName),
            VerificationCode = verificationCode,
            VerificationUrl = verificationUrl,
            Content = dto.DocumentType == DocumentType.Incoming ? string.Empty : dto.Content,
            VersionNo = 1,
            OwnerUserId = ownerUserId,
            OwnerUserPositionId = actorContext.ActiveUserPositionId,
            OwnerOrganizationPositionId = actorContext.ActiveOrganizationPositionId,
            OwnerPositionSnapshot = actorContext.ActivePositionName ?? actorContext.ActorTitleDisplay,
            OwnerTitleSnapshot = actorContext.EffectiveTitleName,
            OwnerDepartmentSnapshot = actorContext.EffectiveDepartmentName,
            CreatedByActorUserId = actorContext.RealUserId,
            CreatedByActorFullName = actorContext.ActorFullName,
            CreatedByActorTitle = actorContext.ActorTitleDisplay,
            CreatedBy = createdBy
        };

        // Incoming fields and the physical-mode official fields are applied after construction, so
        // they can override the values set above before the entity is added.
        ApplyIncomingFields(document, dto);
        await EnsureOfficialFieldsForPhysicalModeAsync(document);
        await _uow.Documents.AddAsync(document);

        // An incoming document stores route targets instead of signatories, and an outgoing one
        // stores signatories instead of route targets.
        if (dto.DocumentType == DocumentType.Incoming)
            await SaveRouteTargetsAsync(document.Id, ownerUserId, dto.RouteTargets, createdBy);
        else
            await SaveSignatoriesAsync(document.Id, ResolveSignatoriesForPersistence(dto), createdBy);

        await SaveInterestsAsync(document.Id, dto.InterestItems, createdBy);
        await SaveDistributionsAsync(document.Id, dto.DistributionItems, createdBy);

        // The first version snapshot has empty metadata and is flagged incomplete.
        await _uow.DocumentVersions.AddAsync(new DocumentVersion
        {
            DocumentId = document.Id,
            VersionNo = 1,
            Content = document.Content,
            ChangeNote = "İlk taslak",
            SnapshotJson = CreateSnapshotJson(document),
            MetadataSnapshotJson = "[]",
            IsSnapshotComplete = false,
            CreatedBy = createdBy
        });

        await _uow.SaveChangesAsync();
        await _auditService.LogAsync(
            action: "DocumentCreated",
            targetType: "Document",
            targetId: document.Id,
            result: "Success",
            userId: ownerUserId,
            description: "Belge taslağı oluşturuldu.");

        return await MapToDto(document);
    }

    /// <summary>
    /// Accepts a document that is editable by status, or a Routed incoming document sent back to
    /// the current user. Every field is rewritten from the dto, except values that must stay fixed
    /// once set. The version number goes up by one and a matching version row is added.
    /// </summary>
    public async Task<DocumentDto> UpdateDraftAsync(
        Guid id,
        CreateDocumentDto dto,
        Guid currentUserId,
        string updatedBy)
    {
        ValidatePreparationMode(dto);
        var actorContext = await _userActorService.GetCurrentAsync();
        await EnsurePositionResourceAccessAsync(dto, actorContext.ActiveUserPositionId);

        var document = await _uow.Documents.GetByIdAsync(id)
            ?? throw new InvalidOperationException("Belge bulunamadı.");

        // Unlike `CanAccessEditPageAsync`, no permission or creator check is made here, so callers
        // must do that check before calling.
        var canEditOutgoing = document.Status is DocumentStatus.Draft or DocumentStatus.Returned or DocumentStatus.Withdrawn;

        // The route query runs only when the status check has already failed, because `&&` stops
        // at the first false operand.
        var canEditReturnedIncoming = !canEditOutgoing &&
                                      document.DocumentType == DocumentType.Incoming &&
                                      document.Status == DocumentStatus.Routed &&
                                      await HasPendingReturnedIncomingRouteAsync(document.Id, currentUserId);

        if (!canEditOutgoing && !canEditReturnedIncoming)
            throw new InvalidOperationException("Sadece taslak, iade edilen, reddedilen veya geri çekilen belgeler düzenlenebilir.");

        document.DocumentType = dto.DocumentType;
        document.ConfidentialityLevel = dto.ConfidentialityLevel;
        document.Priority = dto.Priority;
        document.HeaderType = dto.HeaderType;
        document.Title = ResolveTitle(dto);
        document.Subject = dto.Subject.Trim();
        document.Relevance = NormalizeNullable(dto.Relevance);
        document.PreparationMode = dto.PreparationMode;
        document.PhysicalPreparationJustification = NormalizeNullable(dto.PhysicalPreparationJustification);
        // An existing physical status is kept while the document stays physical. A document
        // switching into physical mode starts at `ResourceCreated`.
        document.PhysicalProcessStatus = dto.PreparationMode.IsPhysical()
            ? (document.PhysicalProcessStatus == PhysicalProcessStatus.NotApplicable
                ? PhysicalProcessStatus.ResourceCreated
                : document.PhysicalProcessStatus)
            : PhysicalProcessStatus.NotApplicable;
        // In physical mode a null dto value keeps the stored wet-signature value. Leaving physical
        // mode clears it.
        document.WetSignatureCompletedAt = dto.PreparationMode.IsPhysical()
            ? dto.WetSignatureCompletedAt ?? document.WetSignatureCompletedAt
            : null;
        document.WetSignatureCompletedBy = dto.PreparationMode.IsPhysical()
            ? dto.WetSignatureCompletedBy ?? document.WetSignatureCompletedBy
            : null;
        // A stored document date wins over the dto date, so the first date recorded for a physical
        // document is never replaced by an update.
        document.DocumentDate = dto.PreparationMode.IsPhysical()
            ? document.DocumentDate ?? dto.DocumentDate ?? DateTime.UtcNow
            : null;
        // The deadline can change only while the document is a Draft. For Returned, Withdrawn or
        // Routed documents the stored deadline stays.
        if (document.Status == DocumentStatus.Draft)
            document.DeadlineAtUtc = NormalizeDeadline(dto.DeadlineAtUtc);

        // The stored external number wins over the dto value. A new one is accepted only when none
        // was stored.
        document.DocumentNumberExternal = dto.PreparationMode.IsPhysical()
            ? NormalizeNullable(document.DocumentNumberExternal) ?? NormalizeNullable(dto.DocumentNumberExternal)
            : null;
        document.RecipientText = dto.DocumentType == DocumentType.Incoming
            ? null
            : NormalizeNullable(dto.RecipientText);
        document.SignatureFooterExplanation = dto.DocumentType == DocumentType.Incoming
            ? null
            : NormalizeNullable(dto.SignatureFooterExplanation);
        document.SdpCodeId = dto.SdpCodeId;
        document.LetterheadId = dto.LetterheadId;
        document.FolderId = dto.FolderId;
        document.ArchiveLocationId = dto.ArchiveLocationId;
        document.WorkflowDefinitionId = dto.PreparationMode.IsPhysical() ? null : dto.WorkflowDefinitionId;
        document.WorkflowDefinitionName = dto.PreparationMode.IsPhysical()
            ? null
            : NormalizeNullable(dto.WorkflowDefinitionName);
        // The verification code and URL are kept once set. They are generated only when still
        // blank, so links issued earlier keep working.
        document.VerificationCode = string.IsNullOrWhiteSpace(document.VerificationCode)
            ? await GenerateUniqueVerificationCodeAsync()
            : document.VerificationCode;
        document.VerificationUrl = string.IsNullOrWhiteSpace(document.VerificationUrl)
            ? $"/Verify/{document.VerificationCode}"
            : document.VerificationUrl;
        document.Content = dto.DocumentType == DocumentType.Incoming ? string.Empty : dto.Content;
        // For example, a document at version 3 becomes version 4, and both the version row and the
        // audit text use 4.
        document.VersionNo += 1;
        document.UpdatedBy = updatedBy;

        ApplyIncomingFields(document, dto);
        await EnsureOfficialFieldsForPhysicalModeAsync(document);
        _uow.Documents.Update(document);

        await _uow.DocumentVersions.AddAsync(new DocumentVersion
        {
            DocumentId = document.Id,
            VersionNo = document.VersionNo,
            Content = document.Content,
            ChangeNote = $"v{document.VersionNo} güncelleme",
            SnapshotJson = CreateSnapshotJson(document),
            MetadataSnapshotJson = "[]",
            IsSnapshotComplete = false,
            CreatedBy = updatedBy
        });

        if (dto.DocumentType == DocumentType.Incoming)
        {
            // Switching type clears the other kind of child rows: an incoming document loses all
            // signatories, and an outgoing one loses all route targets. A null owner is passed as
            // `Guid.Empty`.
            await ReplaceSignatoriesAsync(id, Array.Empty<CreateDocumentSignatoryDto>(), updatedBy);
            await ReplaceRouteTargetsAsync(id, document.OwnerUserId ?? Guid.Empty, dto.RouteTargets, updatedBy);
        }
        else
        {
            await ReplaceRouteTargetsAsync(id, document.OwnerUserId ?? Guid.Empty, Array.Empty<CreateDocumentRouteTargetDto>(), updatedBy);
            await ReplaceSignatoriesAsync(id, ResolveSignatoriesForPersistence(dto), updatedBy);
        }

        await ReplaceInterestsAsync(id, dto.InterestItems, updatedBy);
        await ReplaceDistributionsAsync(id, dto.DistributionItems, updatedBy);

        await _uow.SaveChangesAsync();
        await _auditService.LogAsync(
            action: "DocumentUpdated",
            targetType: "Document",
            targetId: document.Id,
            result: "Success",
            userId: currentUserId,
            description: $"Belge v{document.VersionNo} sürümüne güncellendi.");
        return await MapToDto(document);
    }

    /// <summary>
    /// Does nothing when the document is already published, so repeated calls keep the first
    /// `PublishedAt` and skip saving.
    /// </summary>
    public async Task PublishAsync(Guid documentId, string updatedBy)
    {
        var document = await _uow.Documents.GetByIdAsync(documentId)
            ?? throw new InvalidOperationException("Belge bulunamadı.");

        if (document.IsPublished)
            return;

        document.IsPublished = true;
        document.PublishedAt = DateTime.UtcNow;
        document.UpdatedBy = updatedBy;

        _uow.Documents.Update(document);
        await _uow.SaveChangesAsync();
    }

    /// <summary>
    /// Does nothing when the document is not published. Otherwise it clears the flag and the
    /// publish time.
    /// </summary>
    public async Task UnpublishAsync(Guid documentId, string updatedBy)
    {
        var document = await _uow.Documents.GetByIdAsync(documentId)
            ?? throw new InvalidOperationException("Belge bulunamadı.");

        if (!document.IsPublished)
            return;

        document.IsPublished = false;
        document.PublishedAt = null;
        document.UpdatedBy = updatedBy;

        _uow.Documents.Update(document);
        await _uow.SaveChangesAsync();
    }

    /// <summary>
    /// The missing-document check runs before the service check, and documents in physical mode are
    /// refused. The external signing call happens before any field is changed, so if that call
    /// throws, the document is left as it was and nothing is saved.
    /// </summary>
    public async Task<DocumentDto> SignDocumentAsync(Guid documentId, byte[] documentHash, string pin, Guid signedByUserId, string? readerId = null, CancellationToken cancellationToken = default)
    {
        var document = await _uow.Documents.GetByIdAsync(documentId) ?? throw new InvalidOperationException("Belge bulunamadı.");
        if (this._esignService == null) throw new InvalidOperationException("E-imza servisi yapılandırılmamış.");

        if (document.PreparationMode.IsPhysical())
            throw new InvalidOperationException("Zorunlu hâl ve olağanüstü durum belgeleri e-imza ile imzalanamaz.");

        var result = await this._esignService.SignDocumentAsync(documentHash, pin, readerId, cancellationToken);

        // The document keeps only the latest signature, so each signing overwrites these fields.
        // The full history is in the `DocumentSignature` rows.
        document.IsElectronicallySigned = true;
        document.SignedAt = DateTime.UtcNow;
        document.SignedByUserId = signedByUserId;
        document.SignatureCertificateSubject = TurkishEncodingRepair.NormalizeRequired(result.CertificateInfo.Subject);
        document.SignatureCertificateSerialNumber = result.CertificateInfo.SerialNumber;
        document.SignatureData = result.SignedDocumentBytes;
        document.SignatureAlgorithm = result.SignatureAlgorithm;
        document.UpdatedBy = signedByUserId.ToString();

        // The document reads its signatures from DocumentSignature rows, so the signature is also
        // recorded there, with the signer's name and certificate copied at signing time.
        var signer = await _uow.Users.GetByIdAsync(signedByUserId);
        // `OrderIndex` is one more than the highest existing index for the document: with rows 1
        // and 2 it is 3, and with no rows `DefaultIfEmpty(0)` gives 1. `SignedAt.Value` is safe
        // because it was set just above. The signature type falls back to CAdES-BES when the
        // service returns none.
        var certificate = result.CertificateInfo;
        await _uow.DocumentSignatures.AddAsync(new DocumentSignature
        {
            DocumentId = document.Id,
            OrderIndex = (await _uow.DocumentSignatures.FindAsync(x => x.DocumentId == document.Id)).Select(x => x.OrderIndex).DefaultIfEmpty(0).Max() + 1,
            UserId = signedByUserId,
            UserFullName = signer?.FullName ?? string.Empty,
            CertificateSubject = document.SignatureCertificateSubject,
            CertificateIssuer = certificate.Issuer,
            CertificateSerialNumber = certificate.SerialNumber,
            CertificateThumbprint = certificate.Thumbprint,
            CertificateValidFrom = certificate.ValidFrom,
            CertificateValidTo = certificate.ValidTo,
            SignatureData = result.SignedDocumentBytes,
            SignatureAlgorithm = result.SignatureAlgorithm,
            SignatureType = result.SignatureType ?? "CAdES-BES",
            HasTimestamp = result.HasTimestamp,
            TimestampDate = result.TimestampDate,
            TimestampServer = result.TimestampServer,
            SignedAt = document.SignedAt.Value,
            CreatedBy = document.UpdatedBy
        });

        this._uow.Documents.Update(document);
        await this._uow.SaveChangesAsync();

        return await this.MapToDto(document);
    }

    /// <summary>
    /// A missing document throws. An unsigned document, missing signature bytes or an unconfigured
    /// service all return false instead of calling the service. Only the signature bytes stored on
    /// the document, which are the latest, are checked.
    /// </summary>
    public async Task<bool> VerifySignedDocumentAsync(Guid documentId, CancellationToken cancellationToken = default)
    {
        var document = await _uow.Documents.GetByIdAsync(documentId) ?? throw new InvalidOperationException("Belge bulunamadı.");
        if (!document.IsElectronicallySigned || document.SignatureData == null)
            return false;
        if (_esignService == null) return false;

        var result = await this._esignService.VerifySignatureAsync(document.SignatureData, cancellationToken);
        return result.IsValid;
    }

    /// <summary>
    /// An incoming document's title is its trimmed source, or a fixed default text when the source
    /// is blank. Other documents use the trimmed title.
    /// </summary>
    private static string ResolveTitle(CreateDocumentDto dto)
    {
        return dto.DocumentType == DocumentType.Incoming
            ? NormalizeNullable(dto.IncomingSource) ?? "Kurum Dışından Gelen Evrak"
            : dto.Title.Trim();
    }

    /// <summary>
    /// Blank or whitespace-only input becomes null. Anything else is trimmed, so "  x " becomes
    /// "x".
    /// </summary>
    private static string? NormalizeNullable(string? value)
    {
        return string.IsNullOrWhiteSpace(value) ? null : value.Trim();
    }

    /// <summary>
    /// Returns false for blank values. Otherwise it matches ignoring case, using the current
    /// culture.
    /// </summary>
    private static bool ContainsTerm(string? value, string term)
    {
        return !string.IsNullOrWhiteSpace(value) &&
               value.Contains(term, StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// The real acting user and the owner both count, so a document created on another user's
    /// behalf is editable by either one.
    /// </summary>
    private static bool IsDocumentCreator(Document document, Guid currentUserId)
    {
        return document.CreatedByActorUserId == currentUserId ||
               document.OwnerUserId == currentUserId;
    }

    /// <summary>
    /// Loads every route of the document once and checks it in memory. It is true when some route
    /// targets the user, is Pending and has a parent route whose status is Returned.
    /// </summary>
    private async Task<bool> HasPendingReturnedIncomingRouteAsync(Guid documentId, Guid currentUserId)
    {
        var routes = await _uow.DocumentRoutes.FindAsync(x => x.DocumentId == documentId);
        var returnedParentIds = routes
            .Where(x => x.Status == DocumentRouteStatus.Returned)
            .Select(x => x.Id)
            .ToHashSet();

        return routes.Any(x =>
            x.TargetUserId == currentUserId &&
            x.Status == DocumentRouteStatus.Pending &&
            x.ParentRouteId.HasValue &&
            returnedParentIds.Contains(x.ParentRouteId.Value));
    }

    /// <summary>
    /// Any physical mode needs a justification. An Emergency outgoing document must have at least
    /// one Signer and no other signatory type. For example, one Signer plus one initialer fails the
    /// second check. Incoming documents skip the signatory rules.
    /// </summary>
    internal static void ValidatePreparationMode(CreateDocumentDto dto)
    {
        if (dto.PreparationMode.IsPhysical() && string.IsNullOrWhiteSpace(dto.PhysicalPreparationJustification))
            throw new InvalidOperationException("Zorunlu hâl ve olağanüstü durum belgeleri için gerekçe zorunludur.");

        if (dto.PreparationMode != DocumentPreparationMode.Emergency || dto.DocumentType == DocumentType.Incoming)
            return;

        var signatories = dto.Signatories ?? new List<CreateDocumentSignatoryDto>();
        if (!signatories.Any(x => x.SignatoryType == SignatoryType.Signer))
            throw new InvalidOperationException("Olağanüstü durum belgesi için en az bir fiziksel imzacı seçilmelidir.");
        if (signatories.Any(x => x.SignatoryType != SignatoryType.Signer))
            throw new InvalidOperationException("Olağanüstü durum belgelerine yalnızca fiziksel imzacı eklenebilir; parafçı eklenemez.");
    }

    /// <summary>
    /// Automatic mode stores no signatories at all, and Emergency mode keeps only Signers. A null
    /// list becomes empty, so the callers always get a sequence.
    /// </summary>
    private static IEnumerable<CreateDocumentSignatoryDto> ResolveSignatoriesForPersistence(CreateDocumentDto dto)
    {
        if (dto.PreparationMode == DocumentPreparationMode.Automatic)
            return Enumerable.Empty<CreateDocumentSignatoryDto>();

        var items = dto.Signatories ?? new List<CreateDocumentSignatoryDto>();
        return dto.PreparationMode == DocumentPreparationMode.Emergency
            ? items.Where(x => x.SignatoryType == SignatoryType.Signer)
            : items;
    }
}
