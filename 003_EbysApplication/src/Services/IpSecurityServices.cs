/*
 * Two login-security services that share the system settings and the unit of work, and each write
 * persists through SaveChangesAsync. SecurityPolicyService keeps one session stamp per user in a
 * settings row and, when single-session mode is on, accepts only the latest stamp.
 * IpSecurityService decides whether an address may log in. It applies global allow and block
 * lists, temporary blocks, and per-user Allow/Deny rules with CIDR matching. It counts failures
 * per normalized address, picks LAN or WAN thresholds by address class, and writes audit events
 * and emails active Admin-role users when a block happens. RegisterFailedAttemptAsync and
 * RegisterSuccessfulAttemptAsync update the LoginSecurityState rows that the captcha and access
 * checks later read.
 */
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

/// <summary>
/// Stores session stamps as SystemSetting rows keyed "Security.Session." plus the user id, for
/// example "Security.Session.3f2a…", rather than in a table of its own.
/// </summary>
public class SecurityPolicyService : ISecurityPolicyService
{
    private readonly IUnitOfWork _uow;
    private readonly ISystemSettingService _systemSettingService;
    private const string SessionKeyPrefix = "Security.Session.";

    public SecurityPolicyService(IUnitOfWork uow, ISystemSettingService systemSettingService)
    {
        _uow = uow;
        _systemSettingService = systemSettingService;
    }

    public Task<SecuritySettingsDto> GetSettingsAsync() =>
        _systemSettingService.GetSecuritySettingsAsync();

    /// <summary>
    /// Upserts the user's stamp row and saves it. The stamp is a new Guid in "N" format, which is
    /// 32 hex digits. Issuing a stamp overwrites the previous one, so any stamp handed out earlier
    /// stops matching in IsSessionStampValidAsync once single-session mode is on.
    /// </summary>
    public async Task<string> IssueSessionStampAsync(Guid userId, string? ipAddress, string updatedBy)
    {
        var stamp = Guid.NewGuid().ToString("N");
        var key = $"{SessionKeyPrefix}{userId}";
        var existing = await _uow.SystemSettings.FirstOrDefaultAsync(x => x.Key == key);
        if (existing is null)
        {
            await _uow.SystemSettings.AddAsync(new SystemSetting
            {
                Key = key,
                Value = stamp,
                Description = $"Aktif oturum damgası ({ipAddress ?? "unknown"})",
                Category = SettingCategory.Security,
                CreatedBy = updatedBy
            });
        }
        else
        {
            existing.Value = stamp;
            existing.Category = SettingCategory.Security;
            existing.Description = $"Aktif oturum damgası ({ipAddress ?? "unknown"})";
            existing.UpdatedBy = updatedBy;
            existing.LastModifiedDate = DateTime.UtcNow;
            // This records the session's own user id, while UpdatedBy takes the caller-supplied
            // name.
            existing.LastModifiedByUserId = userId;
            _uow.SystemSettings.Update(existing);
        }
        await _uow.SaveChangesAsync();
        return stamp;
    }

    /// <summary>
    /// If enforcement is off, every stamp passes, including null. If it is on, a blank presented
    /// stamp fails. A missing or blank stored row passes, because no stamp has been issued to
    /// compare against. Otherwise the comparison is ordinal and case-sensitive, so "ABC" does not
    /// equal "abc".
    /// </summary>
    public async Task<bool> IsSessionStampValidAsync(Guid userId, string? sessionStamp)
    {
        var settings = await _systemSettingService.GetSecuritySettingsAsync();
        if (!settings.EnforceSingleSession)
            return true;

        if (string.IsNullOrWhiteSpace(sessionStamp))
            return false;

        var key = $"{SessionKeyPrefix}{userId}";
        var existing = await _uow.SystemSettings.FirstOrDefaultAsync(x => x.Key == key);
        if (existing is null || string.IsNullOrWhiteSpace(existing.Value))
            return true;

        return string.Equals(existing.Value, sessionStamp, StringComparison.Ordinal);
    }
}

public class IpSecurityService : IIpSecurityService
{
    private readonly IUnitOfWork _uow;
    private readonly ISystemSettingService _systemSettingService;
    private readonly IEmailNotificationSender _emailSender;

    public IpSecurityService(IUnitOfWork uow, ISystemSettingService systemSettingService, IEmailNotificationSender emailSender)
    {
        _uow = uow;
        _systemSettingService = systemSettingService;
        _emailSender = emailSender;
    }

    /// <summary>
    /// A null or blank address is allowed. The block list wins over the allow list, so an address
    /// on both is refused. Matching is exact string equality after Normalize, with no CIDR ranges
    /// at this level.
    /// </summary>
    public async Task<bool> IsAccessAllowedAsync(string? ipAddress)
    {
        var normalizedIp = Normalize(ipAddress);
        if (string.IsNullOrWhiteSpace(normalizedIp))
            return true;

        // Sistem geneli IP engelleme/izin politikası (global)
        var settings = await _systemSettingService.GetSecuritySettingsAsync();
        // Entries go through Normalize too, so a listed "::1" compares equal to a normalized
        // loopback request.
        var allowed = ParseIpList(settings.AllowedIpAddresses);
        var blocked = ParseIpList(settings.BlockedIpAddresses);

        // IP beyaz listesi doluysa yalnızca listedeki kaynaklar kabul edilir.
        if (blocked.Contains(normalizedIp))
            return false;

        if (allowed.Count > 0 && !allowed.Contains(normalizedIp))
            return false;

        // Hata eşiği sonrası geçici engel varsa login denemesini de durdur.
        var state = await _uow.LoginSecurityStates.FirstOrDefaultAsync(x => x.IpAddress == normalizedIp);
        // An expired block is only ignored here, not cleared, and the failure count stays. For
        // example, with BlockedUntilUtc at 10:15 a request at 10:10 is refused and one at 10:15
        // passes.
        return state?.BlockedUntilUtc == null || state.BlockedUntilUtc <= DateTime.UtcNow;
    }

    /// <summary>
    /// Selects the user's active rules that fit the scope. A rule scoped Both always applies, and a
    /// request with scope Both picks up every active rule. Without any matching rule it falls back
    /// to the global check. With rules, an empty or unparsable address is refused, Deny beats
    /// Allow, and Allow rules act as a whitelist only when at least one exists.
    /// </summary>
    public async Task<bool> IsUserAccessAllowedAsync(Guid userId, string? ipAddress,
        NetworkAccessScope scope = NetworkAccessScope.Both)
    {
        var normalizedIp = Normalize(ipAddress);
        var rules = (await _uow.UserAccessRules.FindAsync(x =>
            x.UserId == userId && x.IsActive &&
            (x.Scope == NetworkAccessScope.Both ||
             scope == NetworkAccessScope.Both ||
             x.Scope == scope))).ToList();

        // Kullanıcının seçili ağ türüne uygun aktif kuralı yoksa eski global IP engel/izin ayarlari uygulanir.
        if (rules.Count == 0)
            return await IsAccessAllowedAsync(normalizedIp);

        if (string.IsNullOrWhiteSpace(normalizedIp) || !IPAddress.TryParse(normalizedIp, out var address))
            return false;

        var denied = rules.Any(x => x.RuleType == "Deny" && MatchesAddress(address, x.AddressOrCidr));
        var allowRules = rules.Where(x => x.RuleType == "Allow").ToList();
        var allowed = !denied && (allowRules.Count == 0 || allowRules.Any(x => MatchesAddress(address, x.AddressOrCidr)));
        if (!allowed)
        {
            await _uow.AuditEvents.AddAsync(new AuditEvent
            {
                UserId = userId,
                Action = "UserIpAccessBlocked",
                TargetType = "User",
                TargetId = userId,
                Result = "Blocked",
                EventType = "Security",
                IpAddress = normalizedIp,
                Description = "Kullanıcıya özel IP/CIDR kuralı girişi engelledi.",
                OccurredAtUtc = DateTime.UtcNow,
                CreatedBy = "security"
            });
            // The audit event is saved before the emails go out, so it is stored even if
            // notification then stops partway.
            await _uow.SaveChangesAsync();
            await NotifyAdministratorsForUserRuleAsync(userId, normalizedIp!);
        }

        return allowed;
    }

    /// <summary>
    /// The policy comes from the raw address, so EnableCaptchaOnEveryLogin applies even when the
    /// address is blank. The threshold is clamped to at least 1. With a threshold of 0, an address
    /// with no recorded failures still gets no captcha.
    /// </summary>
    public async Task<bool> ShouldRequireCaptchaAsync(string? ipAddress)
    {
        var settings = await _systemSettingService.GetSecuritySettingsAsync();
        var policy = ResolvePolicyForIp(settings, ipAddress);
        if (policy.EnableCaptchaOnEveryLogin)
            return true;

        if (!policy.EnableCaptchaAfterFailedAttempts)
            return false;

        var normalizedIp = Normalize(ipAddress);
        if (string.IsNullOrWhiteSpace(normalizedIp))
            return false;

        var state = await _uow.LoginSecurityStates.FirstOrDefaultAsync(x => x.IpAddress == normalizedIp);
        return (state?.FailedAttemptCount ?? 0) >= Math.Max(1, policy.FailedAttemptCaptchaThreshold);
    }

    /// <summary>
    /// Blank addresses are not counted. A first failure creates the state row, and the counter then
    /// rises by one per call.
    /// </summary>
    public async Task RegisterFailedAttemptAsync(string? ipAddress)
    {
        var normalizedIp = Normalize(ipAddress);
        if (string.IsNullOrWhiteSpace(normalizedIp))
            return;

        var settings = await _systemSettingService.GetSecuritySettingsAsync();
        var policy = ResolvePolicyForIp(settings, normalizedIp);
        var state = await _uow.LoginSecurityStates.FirstOrDefaultAsync(x => x.IpAddress == normalizedIp);
        if (state is null)
        {
            state = new LoginSecurityState
            {
                IpAddress = normalizedIp,
                CreatedBy = "security"
            };
            await _uow.LoginSecurityStates.AddAsync(state);
        }

        state.FailedAttemptCount += 1;
        state.LastFailedAtUtc = DateTime.UtcNow;
        state.UpdatedBy = "security";

        // For example, with a threshold of 5 the fifth failure sets a block of
        // TemporaryBlockMinutes (at least 1) from now. The counter is reset only by a success.
        // Each later failure therefore re-extends the block and adds another audit event.
        var shouldBlockByThreshold = state.FailedAttemptCount >= Math.Max(1, policy.FailedAttemptAutoBlockThreshold);
        if (shouldBlockByThreshold)
        {
            state.BlockedUntilUtc = DateTime.UtcNow.AddMinutes(Math.Max(1, policy.TemporaryBlockMinutes));
            await _uow.AuditEvents.AddAsync(new AuditEvent
            {
                Action = "LoginIpBlocked",
                TargetType = "IpAddress",
                Result = "Blocked",
                IpAddress = normalizedIp,
                OccurredAtUtc = DateTime.UtcNow,
                Description = $"{state.FailedAttemptCount} başarısız giriş sonrasında geçici IP engeli uygulandı.",
                DetailsJson = JsonSerializer.Serialize(new { state.FailedAttemptCount, state.BlockedUntilUtc }),
                CreatedBy = "security"
            });
        }

        await _uow.SaveChangesAsync();

        // The check runs after saving. It notifies whenever a block is still in force, including
        // one set by an earlier call.
        if (state.BlockedUntilUtc.HasValue && state.BlockedUntilUtc.Value > DateTime.UtcNow)
        {
            await NotifyAdministratorsAsync(normalizedIp, state.FailedAttemptCount, state.BlockedUntilUtc.Value);
        }
    }

    /// <summary>
    /// Clears the counter and the block but keeps LastFailedAtUtc. An address with no row is left
    /// alone, so no row is created for it.
    /// </summary>
    public async Task RegisterSuccessfulAttemptAsync(string? ipAddress)
    {
        var normalizedIp = Normalize(ipAddress);
        if (string.IsNullOrWhiteSpace(normalizedIp))
            return;

        var state = await _uow.LoginSecurityStates.FirstOrDefaultAsync(x => x.IpAddress == normalizedIp);
        if (state is null)
            return;

        state.FailedAttemptCount = 0;
        state.BlockedUntilUtc = null;
        state.UpdatedBy = "security";
        _uow.LoginSecurityStates.Update(state);
        await _uow.SaveChangesAsync();
    }

    /// <summary>
    /// Holds the five per-network settings, and CreateLan and CreateWan copy either the Lan or the
    /// Wan variant of each from the same DTO.
    /// </summary>
    private sealed record IpSecurityPolicy(
        bool EnableCaptchaOnEveryLogin,
        bool EnableCaptchaAfterFailedAttempts,
        int FailedAttemptCaptchaThreshold,
        int FailedAttemptAutoBlockThreshold,
        int TemporaryBlockMinutes)
    {
        public static IpSecurityPolicy CreateLan(SecuritySettingsDto settings) => new(
            settings.EnableCaptchaOnEveryLoginLan,
            settings.EnableCaptchaAfterFailedAttemptsLan,
            settings.FailedAttemptCaptchaThresholdLan,
            settings.FailedAttemptAutoBlockThresholdLan,
            settings.TemporaryBlockMinutesLan);

        public static IpSecurityPolicy CreateWan(SecuritySettingsDto settings) => new(
            settings.EnableCaptchaOnEveryLoginWan,
            settings.EnableCaptchaAfterFailedAttemptsWan,
            settings.FailedAttemptCaptchaThresholdWan,
            settings.FailedAttemptAutoBlockThresholdWan,
            settings.TemporaryBlockMinutesWan);
    }

    private static HashSet<string> ParseIpList(string? input)
    {
        return (input ?? string.Empty)
            .Split(new[] { '\r', '\n', ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(Normalize)
            .Where(x => !string.IsNullOrWhiteSpace(x))
            .ToHashSet(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// A missing or unparsable address gets the WAN policy, and only private or local addresses get
    /// the LAN one.
    /// </summary>
    private static IpSecurityPolicy ResolvePolicyForIp(SecuritySettingsDto settings, string? ipAddress)
    {
        if (!TryNormalizeToIpAddress(ipAddress, out var address))
            return IpSecurityPolicy.CreateWan(settings);

        return IsPrivateOrLocal(address!)
            ? IpSecurityPolicy.CreateLan(settings)
            : IpSecurityPolicy.CreateWan(settings);
    }

    /// <summary>
    /// Only the exact text "::1" is rewritten to the IPv4 loopback, and everything else is just
    /// trimmed.
    /// </summary>
    private static string? Normalize(string? ipAddress) => ipAddress switch
    {
        "::1" => "127.0.0.1",
        _ => ipAddress?.Trim()
    };

    private static bool TryNormalizeToIpAddress(string? ipAddress, out IPAddress? address)
    {
        address = null;
        if (string.IsNullOrWhiteSpace(ipAddress))
            return false;

        if (IPAddress.TryParse(Normalize(ipAddress), out var parsed))
        {
            address = parsed;
            return true;
        }

        return false;
    }

    /// <summary>
    /// LAN vs WAN ayrımı: loopback ve IANA özel adres aralıkları (CGNAT / paylaşımlı uzay hariç) LAN sayılır;
    /// diğer adresler (ör. 100.64.0.0/10, yaygın genel CIDR’ler) WAN politikası uygular.
    /// </summary>
    private static bool IsPrivateOrLocal(IPAddress address)
    {
        var normalized = address;
        if (normalized.IsIPv4MappedToIPv6)
            normalized = normalized.MapToIPv4();

        if (normalized.AddressFamily is not (AddressFamily.InterNetwork or AddressFamily.InterNetworkV6))
            return false;

        if (normalized.AddressFamily == AddressFamily.InterNetworkV6 && normalized.IsIPv6LinkLocal)
            return true;

        if (normalized.AddressFamily == AddressFamily.InterNetworkV6 && normalized.Equals(IPAddress.IPv6Loopback))
            return true;

        if (normalized.AddressFamily == AddressFamily.InterNetwork)
            return IsPrivateIpv4(normalized.GetAddressBytes());

        if (normalized.Equals(IPAddress.Loopback))
            return true;

        // Only IPv6 addresses reach this point. For example, fd12::1 has first byte 0xFD, and 0xFD
        // & 0xFE is 0xFC, so it counts as local. For fe80::1 the second byte 0x80 & 0xC0 is 0x80.
        var bytes = normalized.GetAddressBytes();
        // ULA fc00::/7
        if ((bytes[0] & 0xFE) == 0xFC)
            return true;
        // Link-local fe80::/10
        if (bytes[0] == 0xFE && (bytes[1] & 0xC0) == 0x80)
            return true;

        return normalized.Equals(IPAddress.IPv6Loopback);
    }

    private static bool IsPrivateIpv4(byte[] bytes)
    {
        if (bytes[0] == 10)
            return true;

        if (bytes[0] == 172 && bytes[1] >= 16 && bytes[1] <= 31)
            return true;

        if (bytes[0] == 192 && bytes[1] == 168)
            return true;

        if (bytes[0] == 127)
            return true;

        if (bytes[0] == 169 && bytes[1] == 254)
            return true;

        if (bytes[0] == 0)
            return true;

        return false;
    }

    /// <summary>
    /// Splits at the first '/'. Without a prefix it needs exact equality. The rule and the address
    /// must be the same family, so an IPv4 rule never matches an IPv6 address. A prefix outside
    /// 0–32 (IPv4) or 0–128 (IPv6), or one that does not parse, fails. Prefix 0 matches every
    /// address of that family, and host bits in the rule address are ignored.
    /// </summary>
    public static bool MatchesAddress(IPAddress address, string addressOrCidr)
    {
        var pieces = addressOrCidr.Trim().Split('/', 2);
        if (!IPAddress.TryParse(pieces[0], out var ruleAddress) || ruleAddress.AddressFamily != address.AddressFamily)
            return false;
        if (pieces.Length == 1)
            return ruleAddress.Equals(address);
        if (!int.TryParse(pieces[1], out var prefix))
            return false;
        var addressBytes = address.GetAddressBytes();
        var ruleBytes = ruleAddress.GetAddressBytes();
        if (prefix < 0 || prefix > addressBytes.Length * 8)
            return false;
        var fullBytes = prefix / 8;
        var remainingBits = prefix % 8;
        for (var index = 0; index < fullBytes; index++)
            if (addressBytes[index] != ruleBytes[index]) return false;
        if (remainingBits == 0)
            return true;
        // For 2 remaining bits, 0xFF << 6 is 0x3FC0, which truncates to 0xC0. Then 77 & 0xC0 = 64
        // matches 64 & 0xC0 = 64, while 130 & 0xC0 = 128 would not.
        var mask = (byte)(0xFF << (8 - remainingBits));
        return (addressBytes[fullBytes] & mask) == (ruleBytes[fullBytes] & mask);
    }

    /// <summary>
    /// Finds the role named exactly "Admin", and without it nobody is told. Each active admin with
    /// a non-empty email gets one HTML message, with the address HTML-encoded and the expiry in
    /// round-trip "O" format. A failed send is swallowed per recipient, so the remaining admins are
    /// still tried.
    /// </summary>
    private async Task NotifyAdministratorsAsync(string ipAddress, int attemptCount, DateTime blockedUntilUtc)
    {
        var adminRole = await _uow.Roles.FirstOrDefaultAsync(x => x.Name == "Admin");
        if (adminRole is null)
            return;

        var adminIds = (await _uow.UserRoles.FindAsync(x => x.RoleId == adminRole.Id))
            .Select(x => x.UserId)
            .ToList();
        var adminUsers = await _uow.Users.FindAsync(x => adminIds.Contains(x.Id) && x.IsActive);

        foreach (var user in adminUsers.Where(x => !string.IsNullOrWhiteSpace(x.Email)))
        {
            try
            {
                await _emailSender.SendAsync(new SendEmailMessageDto(
                    user.Email,
                    "EBYS güvenlik olayı: IP geçici olarak engellendi",
                    $"<p><strong>IP:</strong> {WebUtility.HtmlEncode(ipAddress)}</p><p><strong>Başarısız deneme:</strong> {attemptCount}</p><p><strong>Engel bitişi (UTC):</strong> {blockedUntilUtc:O}</p>"));
            }
            catch
            {
                // Login flow must not fail only because SMTP/notification delivery failed.
            }
        }
    }

    /// <summary>
    /// Uses the same admin lookup and per-recipient error swallowing as NotifyAdministratorsAsync,
    /// but sends a message about a per-user rule that names the user id.
    /// </summary>
    private async Task NotifyAdministratorsForUserRuleAsync(Guid userId, string ipAddress)
    {
        var adminRole = await _uow.Roles.FirstOrDefaultAsync(x => x.Name == "Admin");
        if (adminRole is null) return;
        var adminIds = (await _uow.UserRoles.FindAsync(x => x.RoleId == adminRole.Id)).Select(x => x.UserId).ToList();
        var adminUsers = await _uow.Users.FindAsync(x => adminIds.Contains(x.Id) && x.IsActive);
        foreach (var user in adminUsers.Where(x => !string.IsNullOrWhiteSpace(x.Email)))
        {
            try
            {
                await _emailSender.SendAsync(new SendEmailMessageDto(
                    user.Email,
                    "EBYS güvenlik olayı: kullanıcı IP kuralı",
                    $"<p><strong>Kullanıcı:</strong> {userId}</p><p><strong>IP:</strong> {WebUtility.HtmlEncode(ipAddress)}</p><p>Giriş kullanıcıya özel IP/CIDR kuralıyla engellendi.</p>"));
            }
            catch { }
        }
    }
}
