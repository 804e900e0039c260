/*
 * Holds one KEP provider configuration as init-only values, with defaults for any property a
 * caller leaves unset, along with the user sets and the ordered targets used for routing incoming
 * messages.
 */
using Ebys.Domain.Enums;
using System;
using System.Collections.Generic;

namespace Ebys.Application.DTOs;

public record KepConfigurationDto
{
    public Guid? Id { get; init; }
    public string ProviderCode { get; init; } = "PTTKEP";
    public bool IsActive { get; init; }
    public KepEnvironment Environment { get; init; } = KepEnvironment.Test;
    public string Endpoint { get; init; } = string.Empty;
    public string AccountAddress { get; init; } = string.Empty;
    public Guid? DefaultOperatorUserId { get; init; }
    public int PollIntervalSeconds { get; init; } = 60;
    public int MaximumPackageBytes { get; init; } = 33_554_432;
    /// <summary>
    /// Keys match case-insensitively, so "Timeout" and "timeout" name the same entry; setting one
    /// through the indexer overwrites the other, while Add with the second throws.
    /// </summary>
    public Dictionary<string, string> ProviderSettings { get; init; } =
        new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// A HashSet keeps each user id once, so duplicate ids in the input collapse to a single entry.
    /// </summary>
    public HashSet<Guid> OperatorUserIds { get; init; } = [];
    public HashSet<Guid> SenderUserIds { get; init; } = [];
    public List<KepRouteTargetDto> IncomingRouteTargets { get; init; } = [];
    public bool HasSecretSettings { get; init; }
    public bool SecretsRequireReset { get; init; }
}

public record KepRouteTargetDto(
    KepRouteTargetType TargetType,
    Guid TargetId,
    DocumentRouteType RouteType,
    int Order
);
