/*
 * Sealed positional records carry archive retention policy data and archive definition field
 * updates, holding values only with no validation.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// Read shape of a policy: DurationMonths is nullable, and the ETag travels with the values.
/// </summary>
public sealed record ArchiveRetentionPolicyDto(
    Guid Id,
    string Code,
    string Name,
    int? DurationMonths,
    ArchiveRetentionTriggerType TriggerType,
    ArchiveDispositionAction DispositionAction,
    bool KeepPermanently,
    bool ApprovalRequired,
    string ETag);

/// <summary>
/// Same fields as the read record, minus Id and ETag.
/// </summary>
public sealed record CreateArchiveRetentionPolicyDto(
    string Code,
    string Name,
    int? DurationMonths,
    ArchiveRetentionTriggerType TriggerType,
    ArchiveDispositionAction DispositionAction,
    bool KeepPermanently,
    bool ApprovalRequired);

/// <summary>
/// Carries the field's Id alongside every value being set.
/// </summary>
public sealed record UpdateArchiveDefinitionFieldDto(
    Guid Id,
    string FieldKey,
    string Label,
    DynamicFieldDataType DataType,
    string Placeholder,
    string HelpText,
    string Options,
    bool IsRequired,
    int SortOrder);
