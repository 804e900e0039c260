/*
 * Carries the input for creating a document. The positional parameters are required at
 * construction, while the init-only properties below are optional and are set with object
 * initializers. Properties that have no default value stay null unless the caller assigns them.
 */
using Ebys.Domain.Enums;
using System;
using System.Collections.Generic;

namespace Ebys.Application.DTOs;

public record CreateDocumentDto(
        DocumentType DocumentType,
        ConfidentialityLevel ConfidentialityLevel,
        string HeaderType,
        string Title,
        string Subject,
        string Relevance,
        string Content,
        List<CreateDocumentSignatoryDto> Signatories)
{
    /// <summary>
    /// Defaults to Normal when the caller does not set it.
    /// </summary>
    public DocumentPriority Priority { get; init; } = DocumentPriority.Normal;
    public DateTime? DocumentDate { get; init; }
    public DateTime? DeadlineAtUtc { get; init; }
    public string? DocumentNumberExternal { get; init; }

    // Nasıl belge oluşturulacak — Sistem veya Fiziksel.
    public DocumentPreparationMode PreparationMode { get; init; } = DocumentPreparationMode.System;
    public string? PhysicalPreparationJustification { get; init; }
    /// <summary>
    /// Starts as NotStarted unless the caller supplies another status.
    /// </summary>
    public PhysicalProcessStatus PhysicalProcessStatus { get; init; } = PhysicalProcessStatus.NotStarted;
    public DateTime? WetSignatureCompletedAt { get; init; }
    public Guid? WetSignatureCompletedBy { get; init; }
    public string? RecipientText { get; init; }
    public string? SignatureFooterExplanation { get; init; }

    /// <summary>
    /// These nullable Guid references stay null when the caller does not provide them.
    /// </summary>
    public Guid? SdpCodeId { get; init; }
    public Guid? LetterheadId { get; init; }
    public Guid? FolderId { get; init; }
    public Guid? ArchiveLocationId { get; init; }

    // Akış şablonu.
    public Guid? WorkflowDefinitionId { get; init; }

    public string? WorkflowDefinitionName { get; init; }
    public string? VerificationCode { get; init; }
    public string? VerificationUrl { get; init; }

    // Gelen belge bilgileri.
    public string? IncomingSource { get; init; }
    public string? IncomingNumber { get; init; }
    public DateTime? IncomingDate { get; init; }
    public IncomingDocumentKind? IncomingDocumentKind { get; init; }
    public string? IncomingDocumentKindOther { get; init; }
    public IncomingDeliveryChannel? IncomingDeliveryChannel { get; init; }
    public string? IncomingDeliveryChannelOther { get; init; }

    /// <summary>
    /// These lists start out empty, so a caller that omits them gets an empty collection rather
    /// than null. An initializer that assigns null explicitly still replaces the empty list.
    /// </summary>
    public List<CreateDocumentInterestDto> InterestItems { get; init; } = new();
    public List<CreateDocumentDistributionDto> DistributionItems { get; init; } = new();

    // Akış hedefi — kişi veya pozisyon seçimi.
    public List<CreateDocumentRouteTargetDto> RouteTargets { get; init; } = new();
}
