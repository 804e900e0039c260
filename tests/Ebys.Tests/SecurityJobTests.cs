/*
 * Exercises the sign-in protections. Failed attempts are counted per address under LAN or WAN
 * thresholds, leading first to a captcha and then to a timed block that a success lifts. Per-user
 * allow and deny rules apply to one sign-in scope. Captcha tokens are bound to their answers, and
 * each new session stamp voids the previous one. Settings are changed through the settings service
 * and read by the security services in later scopes, and refusals are checked in the audit log.
 */
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Tests;

/// <summary>Failed sign-ins, per-user network rules, the sign-in captcha and session stamps.</summary>
public class SecurityJobTests
{
    [Fact]
    public async Task Failed_sign_ins_from_a_lan_address_bring_captcha_then_a_block_that_a_success_lifts()
    {
        using var host = new TestHost();
        var admin = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz");
        using (var scope = host.Scope())
        {
            var settings = scope.Get<ISystemSettingService>();
            var security = await settings.GetSecuritySettingsAsync();
            // Small thresholds for private-range addresses: a captcha from the second failure and
            // a block from the third, lasting 15 minutes.
            security.FailedAttemptCaptchaThresholdLan = 2;
            security.FailedAttemptAutoBlockThresholdLan = 3;
            security.TemporaryBlockMinutesLan = 15;
            await settings.SaveSecuritySettingsAsync(security, null, "Sistem Yöneticisi");
            // An administrator to notify: e-mail is not configured, so the notice fails quietly.
            var role = await scope.Get<IRoleService>().CreateAsync(new CreateRoleDto("Admin", "Yönetici", []), "seed");
            var uow = scope.Get<IUnitOfWork>();
            await uow.UserRoles.AddAsync(new UserRole { UserId = admin.UserId, RoleId = role.Id, CreatedBy = "seed" });
            await uow.SaveChangesAsync();
        }

        using (var scope = host.Scope())
        {
            var ip = scope.Get<IIpSecurityService>();
            await ip.RegisterFailedAttemptAsync("10.0.0.7");
            // One failure is below the captcha threshold. The second reaches it, but access stays
            // allowed until the third.
            Assert.False(await ip.ShouldRequireCaptchaAsync("10.0.0.7"));
            await ip.RegisterFailedAttemptAsync("10.0.0.7");
            Assert.True(await ip.ShouldRequireCaptchaAsync("10.0.0.7"));
            Assert.True(await ip.IsAccessAllowedAsync("10.0.0.7"));
            await ip.RegisterFailedAttemptAsync("10.0.0.7");
            Assert.False(await ip.IsAccessAllowedAsync("10.0.0.7"));

            // A public address follows the WAN policy (captcha after 3), and other addresses are untouched.
            await ip.RegisterFailedAttemptAsync("203.0.113.5");
            await ip.RegisterFailedAttemptAsync("203.0.113.5");
            Assert.False(await ip.ShouldRequireCaptchaAsync("203.0.113.5"));
            // Counts are kept per address, so a neighbouring address in the same range is still
            // allowed.
            Assert.True(await ip.IsAccessAllowedAsync("10.0.0.8"));

            var blocked = Assert.Single(await scope.Get<IAuditService>().SearchAsync(new AuditQueryDto { Action = "LoginIpBlocked" }));
            Assert.Equal("10.0.0.7", blocked.IpAddress);
            var state = (await scope.Get<IUnitOfWork>().LoginSecurityStates.FirstOrDefaultAsync(x => x.IpAddress == "10.0.0.7"))!;
            // The block runs 15 minutes from the third failure; the window starts a minute earlier
            // to absorb the time the test has taken since then.
            Assert.InRange(state.BlockedUntilUtc!.Value, DateTime.UtcNow.AddMinutes(14), DateTime.UtcNow.AddMinutes(15));

            // A successful sign-in clears both the block and the captcha requirement for that
            // address.
            await ip.RegisterSuccessfulAttemptAsync("10.0.0.7");
            Assert.True(await ip.IsAccessAllowedAsync("10.0.0.7"));
            Assert.False(await ip.ShouldRequireCaptchaAsync("10.0.0.7"));
        }
    }

    [Fact]
    public async Task A_users_network_rule_admits_its_range_for_its_scope_only()
    {
        using var host = new TestHost();
        var ayse = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz");
        var ali = await TestData.AddPersonAsync(host, "Ali", "Kaya", ayse.DepartmentId);
        using var scope = host.Scope();
        var rules = scope.Get<IUserAccessRuleService>();
        // The allow rule's range carries spaces and a lower-case scope, and the listing shows both
        // normalised.
        await rules.CreateAsync(new SaveUserAccessRuleDto(ayse.UserId, "Allow", " 10.1.0.0/16 ", true, "web"), "admin");
        await rules.CreateAsync(new SaveUserAccessRuleDto(ayse.UserId, "Deny", "10.1.9.9", true, "Web"), "admin");

        var listed = await rules.GetAllAsync();
        Assert.Equal([("Allow", "10.1.0.0/16", "Web"), ("Deny", "10.1.9.9", "Web")], listed.Select(x => (x.RuleType, x.AddressOrCidr, x.Scope)));
        Assert.All(listed, x => Assert.Equal("Ayşe Yılmaz", x.UserName));

        var ip = scope.Get<IIpSecurityService>();
        // An address inside the allowed range passes. The single denied address is refused even
        // though the range covers it. An address outside the range is refused because an allow
        // rule exists.
        Assert.True(await ip.IsUserAccessAllowedAsync(ayse.UserId, "10.1.2.3", NetworkAccessScope.Web));
        Assert.False(await ip.IsUserAccessAllowedAsync(ayse.UserId, "10.1.9.9", NetworkAccessScope.Web));
        Assert.False(await ip.IsUserAccessAllowedAsync(ayse.UserId, "10.2.0.1", NetworkAccessScope.Web));
        // No rule for mobile sign-ins, nor for Ali: the global policy (no lists) applies.
        Assert.True(await ip.IsUserAccessAllowedAsync(ayse.UserId, "10.2.0.1", NetworkAccessScope.Mobile));
        Assert.True(await ip.IsUserAccessAllowedAsync(ali.UserId, "10.2.0.1", NetworkAccessScope.Web));
        // Each of the two refusals above was written to the audit log for that user.
        Assert.Equal(2, (await scope.Get<IAuditService>().SearchAsync(new AuditQueryDto { Action = "UserIpAccessBlocked", UserId = ayse.UserId })).Count);

        // Once deactivated, the rule no longer restricts.
        var allow = listed[0];
        await rules.UpdateAsync(allow.Id, new SaveUserAccessRuleDto(ayse.UserId, "Allow", allow.AddressOrCidr, false, "Web"), "admin");
        // The deny rule is still active, but it does not match this address.
        Assert.True(await ip.IsUserAccessAllowedAsync(ayse.UserId, "10.2.0.1", NetworkAccessScope.Web));

        // An IPv4 prefix above 32 is rejected with this message. The next two calls use the
        // four-argument form, so the scope takes its default, and they fail on an unknown rule
        // type and an unknown scope.
        Assert.Equal("CIDR öneki geçersiz.", (await Assert.ThrowsAsync<InvalidOperationException>(() =>
            rules.CreateAsync(new SaveUserAccessRuleDto(ayse.UserId, "Allow", "10.1.0.0/33", true), "admin"))).Message);
        await Assert.ThrowsAsync<InvalidOperationException>(() => rules.CreateAsync(new SaveUserAccessRuleDto(ayse.UserId, "Permit", "10.1.0.1", true), "admin"));
        await Assert.ThrowsAsync<InvalidOperationException>(() => rules.CreateAsync(new SaveUserAccessRuleDto(ayse.UserId, "Allow", "10.1.0.1", true, "Intranet"), "admin"));
    }

    [Fact]
    public async Task A_captcha_answer_passes_with_its_own_token_only()
    {
        using var host = new TestHost();
        CaptchaChallengeDto challenge;
        using (var scope = host.Scope())
            challenge = scope.Get<ICaptchaChallengeService>().Generate();
        // The question is read as three space-separated terms, and the answer is the sum of the
        // first and third; a question of 3 + 4 gives 7.
        var terms = challenge.Question.Split(' ');
        var answer = (int.Parse(terms[0]) + int.Parse(terms[2])).ToString();

        // The answer comes back in a later request.
        using (var scope = host.Scope())
        {
            var captcha = scope.Get<ICaptchaChallengeService>();
            // The answer is checked in a new scope, and surrounding spaces in it are ignored.
            Assert.True(captcha.Validate(challenge.Token, $" {answer} "));
            Assert.False(captcha.Validate(challenge.Token, (int.Parse(answer) + 1).ToString()));
            // Changing one character of the token makes even the right answer fail.
            var tampered = challenge.Token[..10] + (challenge.Token[10] == 'A' ? 'B' : 'A') + challenge.Token[11..];
            Assert.False(captcha.Validate(tampered, answer));
            Assert.False(captcha.Validate(challenge.Token, ""));
        }
    }

    [Fact]
    public async Task A_new_session_stamp_voids_the_one_issued_before()
    {
        using var host = new TestHost();
        var ayse = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz");
        using var scope = host.Scope();
        var policy = scope.Get<ISecurityPolicyService>();
        var first = await policy.IssueSessionStampAsync(ayse.UserId, "10.0.0.5", "Ayşe Yılmaz");
        Assert.True(await policy.IsSessionStampValidAsync(ayse.UserId, first));
        var second = await policy.IssueSessionStampAsync(ayse.UserId, "10.0.0.6", "Ayşe Yılmaz");

        // Issuing a second stamp for the user replaces the first, so only the newest one passes.
        Assert.False(await policy.IsSessionStampValidAsync(ayse.UserId, first));
        Assert.True(await policy.IsSessionStampValidAsync(ayse.UserId, second));
        // The stamp comparison is case-sensitive.
        Assert.False(await policy.IsSessionStampValidAsync(ayse.UserId, second.ToUpperInvariant()));
        Assert.Equal(480, (await policy.GetSettingsAsync()).SessionTimeoutMinutes);
    }
}
