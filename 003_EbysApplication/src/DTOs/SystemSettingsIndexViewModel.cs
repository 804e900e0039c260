/*
 * Groups the ten system settings sections into one view model. Each section is init-only and
 * starts as a new default instance, so a view model built without arguments has no null sections.
 */
namespace Ebys.Application.DTOs;

public record SystemSettingsIndexViewModel
{
    public TimestampSettingsDto Timestamp { get; init; } = new();
    public MobileSignatureSettingsDto MobileSignature { get; init; } = new();
    public DocumentLayoutSettingsDto DocumentLayout { get; init; } = new();
    public EmailSenderSettingsDto EmailSender { get; init; } = new();
    public SmsSettingsDto Sms { get; init; } = new();
    public InstitutionBrandingSettingsDto Branding { get; init; } = new();
    public NotificationTemplateSettingsDto NotificationTemplate { get; init; } = new();
    public NotificationRulesSettingsDto NotificationRules { get; init; } = new();
    public SecuritySettingsDto Security { get; init; } = new();
    public IntegrationSettingsDto Integration { get; init; } = new();
}
