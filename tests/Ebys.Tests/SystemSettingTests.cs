/*
 * Checks that security settings saved through the settings service change what the IP and
 * session-stamp services decide in later scopes. Also checks that e-mail sender passwords are
 * hidden on normal reads and kept when a form saves them back blank.
 */
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace Ebys.Tests;

public class SystemSettingTests
{
    /// <summary>
    /// IpSecurityService needs a mail sender to be built; the access checks below never send.
    /// </summary>
    private sealed class UnusedMailSender : IEmailNotificationSender
    {
        /// <summary>
        /// Throwing makes any unexpected send fail the test.
        /// </summary>
        public Task SendAsync(SendEmailMessageDto message, CancellationToken cancellationToken = default)
            => throw new NotSupportedException();
    }

    [Fact]
    public async Task Saved_security_settings_drive_ip_access_and_session_stamps()
    {
        using var host = new TestHost(configure: s => s.AddScoped<IEmailNotificationSender, UnusedMailSender>());
        var userId = Guid.NewGuid();
        using (var scope = host.Scope())
        {
            // Defaults: single session enforced, no IP lists.
            Assert.False(await scope.Get<ISecurityPolicyService>().IsSessionStampValidAsync(userId, null));
            Assert.True(await scope.Get<IIpSecurityService>().IsAccessAllowedAsync("10.0.0.9"));

            var settings = await scope.Get<ISystemSettingService>().GetSecuritySettingsAsync();
            settings.EnforceSingleSession = false;
            // Two blocked addresses separated by a semicolon and a space. The next scope refuses
            // the second, so both entries are parsed.
            settings.BlockedIpAddresses = "10.0.0.9; 10.0.0.10";
            await scope.Get<ISystemSettingService>().SaveSecuritySettingsAsync(settings, null, "Sistem Yöneticisi");
        }

        using (var scope = host.Scope())
        {
            var ip = scope.Get<IIpSecurityService>();
            Assert.False(await ip.IsAccessAllowedAsync("10.0.0.10"));
            Assert.True(await ip.IsAccessAllowedAsync("10.0.0.1"));
            // With single session turned off, a null stamp is now accepted.
            Assert.True(await scope.Get<ISecurityPolicyService>().IsSessionStampValidAsync(userId, null));

            var settings = await scope.Get<ISystemSettingService>().GetSecuritySettingsAsync();
            // Saving other settings left the default session timeout unchanged.
            Assert.Equal(480, settings.SessionTimeoutMinutes);
            // An allow list makes access exclusive: an address absent from it is refused even
            // though it is not blocked.
            settings.AllowedIpAddresses = "192.168.1.20";
            await scope.Get<ISystemSettingService>().SaveSecuritySettingsAsync(settings, null, "Sistem Yöneticisi");
        }

        using (var scope = host.Scope())
        {
            var ip = scope.Get<IIpSecurityService>();
            Assert.False(await ip.IsAccessAllowedAsync("10.0.0.1"));
            Assert.True(await ip.IsAccessAllowedAsync("192.168.1.20"));
            var audits = await scope.Get<IAuditService>().SearchAsync(new AuditQueryDto { Action = "SystemSettingsUpdated" });
            // Each of the two saves wrote one settings audit entry naming the actor.
            Assert.Equal(2, audits.Count);
            Assert.All(audits, x => Assert.Contains("Sistem Yöneticisi", x.Description));
        }
    }

    [Fact]
    public async Task Passwords_are_left_out_unless_asked_and_a_blank_one_keeps_the_stored()
    {
        using var host = new TestHost();
        using (var scope = host.Scope())
        {
            await scope.Get<ISystemSettingService>().SaveEmailSenderSettingsAsync(new EmailSenderSettingsDto
            {
                IsEnabled = true, SmtpHost = "smtp.kurum.gov.tr", UserName = "ebys", Password = "s3cret", FromAddress = "ebys@kurum.gov.tr"
            }, null, "Sistem Yöneticisi");
        }

        using (var scope = host.Scope())
        {
            var settings = scope.Get<ISystemSettingService>();
            var plain = await settings.GetEmailSenderSettingsAsync();
            Assert.Equal("smtp.kurum.gov.tr", plain.SmtpHost);
            // The port was never set in the saved form and reads back as 587.
            Assert.Equal(587, plain.SmtpPort);
            Assert.Equal(string.Empty, plain.Password);
            // A normal read blanks the password but flags that one is stored.
            Assert.True(plain.HasPasswordConfigured);
            Assert.Equal("s3cret", (await settings.GetEmailSenderSettingsAsync(includePassword: true)).Password);

            // A form read without the password and saved back must not wipe it.
            await settings.SaveEmailSenderSettingsAsync(plain with { SmtpPort = 25 }, null, "Sistem Yöneticisi");
            var stored = await scope.Get<IUnitOfWork>().SystemSettings.GetAllAsync();
            // No stored setting value contains the password text as it was written.
            Assert.DoesNotContain(stored, x => x.Value.Contains("s3cret"));
        }

        using (var scope = host.Scope())
        {
            var withPassword = await scope.Get<ISystemSettingService>().GetEmailSenderSettingsAsync(includePassword: true);
            // A new scope sees both the new port and the kept password.
            Assert.Equal(25, withPassword.SmtpPort);
            Assert.Equal("s3cret", withPassword.Password);
            // The SMS settings, never saved, report no password.
            Assert.False((await scope.Get<ISystemSettingService>().GetSmsSettingsAsync()).HasPasswordConfigured);
        }
    }
}
