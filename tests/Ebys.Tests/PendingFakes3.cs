// Test-local stand-ins for ISystemSettingService, IAuditService and IUserActorService, which other helpers are
// writing. Delete this whole file (and the PendingFakes3.Register calls) once they land.
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Microsoft.Extensions.DependencyInjection;

namespace Ebys.Tests;

public static class PendingFakes3
{
    public static void Register(IServiceCollection services, EmailSenderSettingsDto? email = null)
    {
        services.AddSingleton(email ?? new EmailSenderSettingsDto());
        services.AddScoped<ISystemSettingService, FakeSystemSettingService3>();
        services.AddSingleton<FakeAuditService3>();
        services.AddSingleton<IAuditService>(provider => provider.GetRequiredService<FakeAuditService3>());
        services.AddScoped<IUserActorService, FakeUserActorService3>();
    }
}

public sealed class FakeAuditService3 : IAuditService
{
    public List<string> Actions { get; } = [];

    public Task LogAsync(string action, string targetType, Guid? targetId, string result, Guid? userId, string? ipAddress = null, string? description = null,
        object? details = null, CancellationToken cancellationToken = default, string eventType = "UserAction", string? correlationId = null,
        string? note = null, object? metadata = null, string? failureReason = null)
    {
        lock (Actions) Actions.Add(action);
        return Task.CompletedTask;
    }

    public Task<IReadOnlyList<AuditEventDto>> SearchAsync(AuditQueryDto query, CancellationToken cancellationToken = default) => throw new NotSupportedException();
}

public sealed class FakeUserActorService3 : IUserActorService
{
    public Task<UserActorContextDto> GetCurrentAsync(CancellationToken cancellationToken = default) => throw new NotSupportedException();
}

public sealed class FakeSystemSettingService3(EmailSenderSettingsDto email) : ISystemSettingService
{
    public Task<EmailSenderSettingsDto> GetEmailSenderSettingsAsync(bool includePassword = false) => Task.FromResult(email with { });
    public Task<NotificationTemplateSettingsDto> GetNotificationTemplateSettingsAsync() => throw new NotSupportedException();
    public Task<SecuritySettingsDto> GetSecuritySettingsAsync() => throw new NotSupportedException();
    public Task<MobileSignatureSettingsDto> GetMobileSignatureSettingsAsync(bool includeSecrets = false) => throw new NotSupportedException();
    public Task SaveMobileSignatureSettingsAsync(MobileSignatureSettingsDto settings, Guid? modifiedByUserId, string modifiedBy) => throw new NotSupportedException();
    public Task<TimestampSettingsDto> GetTimestampSettingsAsync(bool includePassword = false) => throw new NotSupportedException();
    public Task SaveTimestampSettingsAsync(TimestampSettingsDto settings, Guid? modifiedByUserId, string modifiedBy) => throw new NotSupportedException();
    public Task<DocumentLayoutSettingsDto> GetDocumentLayoutSettingsAsync() => throw new NotSupportedException();
    public Task SaveDocumentLayoutSettingsAsync(DocumentLayoutSettingsDto settings, Guid? modifiedByUserId, string modifiedBy) => throw new NotSupportedException();
    public Task SaveEmailSenderSettingsAsync(EmailSenderSettingsDto settings, Guid? modifiedByUserId, string modifiedBy) => throw new NotSupportedException();
    public Task<SmsSettingsDto> GetSmsSettingsAsync(bool includePassword = false) => throw new NotSupportedException();
    public Task SaveSmsSettingsAsync(SmsSettingsDto settings, Guid? modifiedByUserId, string modifiedBy) => throw new NotSupportedException();
    public Task<InstitutionBrandingSettingsDto> GetBrandingSettingsAsync() => throw new NotSupportedException();
    public Task SaveBrandingSettingsAsync(InstitutionBrandingSettingsDto settings, Guid? modifiedByUserId, string modifiedBy) => throw new NotSupportedException();
    public Task SaveNotificationTemplateSettingsAsync(NotificationTemplateSettingsDto settings, Guid? modifiedByUserId, string modifiedBy) => throw new NotSupportedException();
    public Task<NotificationRulesSettingsDto> GetNotificationRulesSettingsAsync() => throw new NotSupportedException();
    public Task SaveNotificationRulesSettingsAsync(NotificationRulesSettingsDto settings, Guid? modifiedByUserId, string modifiedBy) => throw new NotSupportedException();
    public Task SaveSecuritySettingsAsync(SecuritySettingsDto settings, Guid? modifiedByUserId, string modifiedBy) => throw new NotSupportedException();
    public Task<IntegrationSettingsDto> GetIntegrationSettingsAsync(bool includeSecrets = false) => throw new NotSupportedException();
    public Task SaveIntegrationSettingsAsync(IntegrationSettingsDto settings, Guid? modifiedByUserId, string modifiedBy) => throw new NotSupportedException();
}
