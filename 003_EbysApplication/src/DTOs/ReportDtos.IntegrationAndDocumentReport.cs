/*
 * Holds two records: a mutable settings record that groups connection fields for KEP, UETS,
 * Exchange, LDAP, folder watching with OCR, and webhooks, and an immutable positional record
 * describing one document row in a report. Each secret string in the settings record sits next to
 * its own boolean flag.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record IntegrationSettingsDto
{
    public bool KepEnabled { get; set; }
    public string KepServiceUrl { get; set; } = string.Empty;
    public string KepSenderAddress { get; set; } = string.Empty;
    public string KepUsername { get; set; } = string.Empty;
    public string KepPassword { get; set; } = string.Empty;
    /// <summary>
    /// This flag is a separate property from KepPassword, and nothing here links the two, so
    /// callers must keep them consistent.
    /// </summary>
    public bool HasKepPasswordConfigured { get; set; }
    public string KepAuthorizationPassword { get; set; } = string.Empty;
    public bool HasKepAuthorizationPasswordConfigured { get; set; }
    public string KepAuthorizedTCNo { get; set; } = string.Empty;

    public string UetsServiceUrl { get; set; } = string.Empty;
    public string UetsUsername { get; set; } = string.Empty;
    public string UetsPassword { get; set; } = string.Empty;
    public bool HasUetsPasswordConfigured { get; set; }

    public string ExchangeServiceUrl { get; set; } = string.Empty;
    public string ExchangeUsername { get; set; } = string.Empty;
    public string ExchangePassword { get; set; } = string.Empty;
    public bool HasExchangePasswordConfigured { get; set; }

    public string LdapServer { get; set; } = string.Empty;
    public string LdapDomain { get; set; } = string.Empty;

    public string FolderWatchPath { get; set; } = string.Empty;
    public bool EnableOcrProcessing { get; set; }
    public string OcrExecutablePath { get; set; } = string.Empty;
    /// <summary>
    /// Every other string property here starts empty; this is the only non-empty default.
    /// </summary>
    public string OcrLanguages { get; set; } = "tur+eng";

    public string WebhookSecret { get; set; } = string.Empty;
    public bool HasWebhookSecretConfigured { get; set; }
}
/// <summary>
/// SignatoryCount and ApprovedCount are independent integers; this record does not require
/// ApprovedCount to stay at or below SignatoryCount.
/// </summary>
public record DocumentReportItemDto(
    Guid Id,
    string DocumentNumber,
    string Subject,
    DocumentType DocumentType,
    DocumentStatus Status,
    string? OwnerFullName,
    string? OwnerDepartment,
    int VersionNo,
    DateTime CreatedDate,
    DateTime? UpdatedDate,
    int SignatoryCount,
    int ApprovedCount);
