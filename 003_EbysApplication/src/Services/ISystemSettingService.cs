/*
 * Declares get and save pairs for every system setting group. The groups are mobile signature,
 * timestamp, document layout, email sender, SMS, branding, notification templates, notification
 * rules, security and integration. Getters for groups that carry credentials take an opt-in flag,
 * includeSecrets or includePassword, which defaults to false. Every save takes a nullable user id
 * and an audit name for the change.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ISystemSettingService
{
    /// <summary>
    /// Passing includeSecrets as true is the explicit request for secret values on this read.
    /// </summary>
    Task<MobileSignatureSettingsDto> GetMobileSignatureSettingsAsync(bool includeSecrets = false);
    Task SaveMobileSignatureSettingsAsync(MobileSignatureSettingsDto settings, Guid? modifiedByUserId, string modifiedBy);
    Task<TimestampSettingsDto> GetTimestampSettingsAsync(bool includePassword = false);
    Task SaveTimestampSettingsAsync(TimestampSettingsDto settings, Guid? modifiedByUserId, string modifiedBy);
    Task<DocumentLayoutSettingsDto> GetDocumentLayoutSettingsAsync();
    Task SaveDocumentLayoutSettingsAsync(DocumentLayoutSettingsDto settings, Guid? modifiedByUserId, string modifiedBy);
    Task<EmailSenderSettingsDto> GetEmailSenderSettingsAsync(bool includePassword = false);
    Task SaveEmailSenderSettingsAsync(EmailSenderSettingsDto settings, Guid? modifiedByUserId, string modifiedBy);
    Task<SmsSettingsDto> GetSmsSettingsAsync(bool includePassword = false);
    Task SaveSmsSettingsAsync(SmsSettingsDto settings, Guid? modifiedByUserId, string modifiedBy);
    Task<InstitutionBrandingSettingsDto> GetBrandingSettingsAsync();
    Task SaveBrandingSettingsAsync(InstitutionBrandingSettingsDto settings, Guid? modifiedByUserId, string modifiedBy);
    Task<NotificationTemplateSettingsDto> GetNotificationTemplateSettingsAsync();
    Task SaveNotificationTemplateSettingsAsync(NotificationTemplateSettingsDto settings, Guid? modifiedByUserId, string modifiedBy);
    Task<NotificationRulesSettingsDto> GetNotificationRulesSettingsAsync();
    Task SaveNotificationRulesSettingsAsync(NotificationRulesSettingsDto settings, Guid? modifiedByUserId, string modifiedBy);
    /// <summary>
    /// Returns the same SecuritySettingsDto type as ISecurityPolicyService.GetSettingsAsync.
    /// </summary>
    Task<SecuritySettingsDto> GetSecuritySettingsAsync();
    Task SaveSecuritySettingsAsync(SecuritySettingsDto settings, Guid? modifiedByUserId, string modifiedBy);
    Task<IntegrationSettingsDto> GetIntegrationSettingsAsync(bool includeSecrets = false);
    Task SaveIntegrationSettingsAsync(IntegrationSettingsDto settings, Guid? modifiedByUserId, string modifiedBy);
}
