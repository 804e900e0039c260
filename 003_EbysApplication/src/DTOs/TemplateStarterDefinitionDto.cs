/*
 * Immutable record describing a starter form template: its key, category, template kind, layout
 * JSON and editable field definitions.
 */
using Ebys.Domain.Enums;
using System.Text.Json.Serialization;

namespace Ebys.Application.DTOs;

public sealed record TemplateStarterDefinitionDto(
    string Key,
    string Name,
    string Description,
    string CategoryKey,
    FormTemplateKind TemplateKind,
    string LayoutJson,
    List<EditableFormTemplateFieldDto> Fields);
