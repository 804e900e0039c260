/*
 * Immutable records for a dynamic field definition and for the outcome of validating a value.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// The options, validation and default-value settings are optional JSON strings that default to
/// null.
/// </summary>
public sealed record DynamicFieldDefinitionDto(
    string FieldKey,
    string Label,
    DynamicFieldDataType DataType,
    bool IsRequired,
    string? OptionsJson = null,
    string? ValidationJson = null,
    string? DefaultValueJson = null);

public sealed record DynamicFieldValidationResult(
    bool IsValid,
    string? NormalizedValueJson,
    IReadOnlyList<string> Errors);
