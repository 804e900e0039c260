/*
 * Describes a template data source entry; its Children list lets descriptors nest into a tree.
 */
using System.Collections.Generic;

namespace Ebys.Application.DTOs;

public record TemplateDataSourceDescriptor(
    string Path,
    string Label,
    string ValueType,
    bool IsCollection = false,
    bool RequiresSelection = false)
{
    public List<TemplateDataSourceDescriptor> Children { get; init; } = new();
}
