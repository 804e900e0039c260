/*
 * Mobile signature settings hold a global switch, a default operator, two timeouts and one
 * settings object per operator, each prefilled by a factory with service endpoints. For maps an
 * operator value to its object. Every property has a public setter, so callers can change any
 * value in place.
 */
using Ebys.Domain.Enums;
using System;

namespace Ebys.Application.DTOs;

public sealed class MobileSignatureSettingsDto
{
    public bool IsEnabled { get; set; }
    public MobileSignatureOperator DefaultOperator { get; set; } =
        MobileSignatureOperator.Turkcell;
    public int QueryTimeoutSeconds { get; set; } = 120;
    /// <summary>
    /// The two timeouts use different units, yet their defaults match: 120 seconds and 120_000
    /// milliseconds are both two minutes.
    /// </summary>
    public int ConnectionTimeoutMilliseconds { get; set; } = 120_000;
    public MobileSignatureOperatorSettingsDto Turkcell { get; set; } =
        MobileSignatureOperatorSettingsDto.CreateTurkcell();
    public MobileSignatureOperatorSettingsDto TurkTelekom { get; set; } =
        MobileSignatureOperatorSettingsDto.CreateTurkTelekom();
    public MobileSignatureOperatorSettingsDto Vodafone { get; set; } =
        MobileSignatureOperatorSettingsDto.CreateVodafone();

    /// <summary>
    /// This returns the instance held by the matching property, so edits made through it remain on
    /// this settings object. Any other value, including an undefined cast, throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public MobileSignatureOperatorSettingsDto For(MobileSignatureOperator mobileOperator) =>
        mobileOperator switch
        {
            MobileSignatureOperator.Turkcell => Turkcell,
            MobileSignatureOperator.TurkTelekom => TurkTelekom,
            MobileSignatureOperator.Vodafone => Vodafone,
            _ => throw new ArgumentOutOfRangeException(nameof(mobileOperator))
        };
}

public sealed class MobileSignatureOperatorSettingsDto
{
    public bool IsEnabled { get; set; }
    public string ApId { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    /// <summary>
    /// Nothing here keeps this flag in step with Password; each is set on its own.
    /// </summary>
    public bool HasPasswordConfigured { get; set; }
    public string DnsName { get; set; } = string.Empty;
    public string SignatureServiceUrl { get; set; } = string.Empty;
    public string ProfileServiceUrl { get; set; } = string.Empty;

    /// <summary>
    /// Each call builds a new instance, so operators never share defaults; IsEnabled starts false
    /// and ApId and Password start empty.
    /// </summary>
    public static MobileSignatureOperatorSettingsDto CreateTurkcell() => new()
    {
        DnsName = "www.turkcelltech.com",
        SignatureServiceUrl = "https://msign.turkcell.com.tr/MSSP2/services/MSS_Signature",
        ProfileServiceUrl = "https://msign.turkcell.com.tr/MSSP2/services/MSS_ProfileQueryPort"
    };

    /// <summary>
    /// These defaults leave DnsName empty.
    /// </summary>
    public static MobileSignatureOperatorSettingsDto CreateTurkTelekom() => new()
    {
        SignatureServiceUrl =
            "https://mobilimza.turktelekom.com.tr/EGAMsspWSAP2/MSS_SignatureService",
        ProfileServiceUrl =
            "https://mobilimza.turktelekom.com.tr/EGAMsspWSAP2/MSS_ProfileQueryService"
    };

    /// <summary>
    /// These defaults leave ProfileServiceUrl empty, unlike the other two factories.
    /// </summary>
    public static MobileSignatureOperatorSettingsDto CreateVodafone() => new()
    {
        DnsName = "mobilimza.vodafone.com.tr",
        SignatureServiceUrl =
            "https://mobilimza.vodafone.com.tr:443/Dianta2/MSS_SignatureService"
    };
}
