/*
 * Configures a KEP account: the provider code, the environment (Test by default), the endpoint and
 * account address, polling and package size limits, a default operator, and encrypted provider
 * settings. It also holds which users may work with the account and where incoming messages are
 * routed. LeaseOwner and LeaseExpiresAtUtc record who holds the lease and until when.
 */
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

public class KepConfiguration : BaseEntity
{
    public string ProviderCode { get; set; } = "PTTKEP";
    public KepEnvironment Environment { get; set; } = KepEnvironment.Test;
    public string Endpoint { get; set; } = string.Empty;
    public string AccountAddress { get; set; } = string.Empty;
    public bool IsActive { get; set; }
    public int PollIntervalSeconds { get; set; } = 60;
    /// <summary>
    /// The default package limit is 32 * 1024 * 1024 = 33,554,432 bytes, which is 32 MiB. Polling
    /// defaults to every 60 seconds.
    /// </summary>
    public int MaximumPackageBytes { get; set; } = 32 * 1024 * 1024;
    public Guid? DefaultOperatorUserId { get; set; }
    public DateTime? LastDailyScanUtc { get; set; }
    public string? LeaseOwner { get; set; }
    public DateTime? LeaseExpiresAtUtc { get; set; }

    // Provider parolaları düz ayar değeri olarak dahi tutulmaz.
    public string ProviderSettingsEncrypted { get; set; } = string.Empty;

    public User? DefaultOperatorUser { get; set; }
    public ICollection<KepUserAuthorization> UserAuthorizations { get; set; }
        = new List<KepUserAuthorization>();
    public ICollection<KepIncomingRouteTarget> IncomingRouteTargets { get; set; }
        = new List<KepIncomingRouteTarget>();
}

public class KepIncomingRouteTarget : BaseEntity
{
    public Guid KepConfigurationId { get; set; }
    public DocumentRouteType RouteType { get; set; } = DocumentRouteType.Geregi;
    public KepRouteTargetType TargetType { get; set; }
    public Guid? UserId { get; set; }
    public Guid? DepartmentId { get; set; }
    /// <summary>
    /// A new route target starts at Order 1 with RouteType Geregi.
    /// </summary>
    public int Order { get; set; } = 1;

    public KepConfiguration KepConfiguration { get; set; } = null!;
    public User? User { get; set; }
    public Department? Department { get; set; }
}
