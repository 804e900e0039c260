/*
 * Records describing the fields of a form template, in two shapes. FormTemplateFieldDto carries an
 * Id and FormTemplateFieldOptionDto options. EditableFormTemplateFieldDto has no Id and uses
 * EditableFormTemplateFieldOptionDto options.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record FormTemplateFieldDto(
    Guid Id,
    string Key,
    string Label,
    FormFieldType FieldType,
    bool IsRequired,
    int SortOrder)
{
    /// <summary>
    /// These optional settings are init-only, so they can only be set in an object initializer
    /// after the positional constructor.
    /// </summary>
    public string? PlaceholderText { get; init; }
    public string? HelpText { get; init; }
    public string? DefaultValue { get; init; }
    /// <summary>
    /// Stays Manual unless an initializer sets it.
    /// </summary>
    public FormFieldValueMode ValueMode { get; init; } = FormFieldValueMode.Manual;
    public string? DataSourcePath { get; init; }
    public string? ValidationJson { get; init; }
    public string? FormattingJson { get; init; }
    public string? VisibilityConditionJson { get; init; }
    public string? LegacyAliasesJson { get; init; }
    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public List<FormTemplateFieldOptionDto> Options { get; init; } = [];
}

public record EditableFormTemplateFieldOptionDto(
    string Value,
    string Label,
    int SortOrder);

/// <summary>
/// SortOrder is 0 when the caller leaves it out.
/// </summary>
public record EditableFormTemplateFieldDto(
    string Key,
    string Label,
    FormFieldType FieldType,
    bool IsRequired,
    int SortOrder = 0)
{
    public string? PlaceholderText { get; init; }
    public string? HelpText { get; init; }
    public string? DefaultValue { get; init; }
    public FormFieldValueMode ValueMode { get; init; } = FormFieldValueMode.Manual;
    public string? DataSourcePath { get; init; }
    public string? ValidationJson { get; init; }
    public string? FormattingJson { get; init; }
    public string? VisibilityConditionJson { get; init; }
    public string? LegacyAliasesJson { get; init; }
    public List<EditableFormTemplateFieldOptionDto> Options { get; init; } = [];
}
