/*
 * Pairs an identifier with a display label, plus an optional description set at initialization.
 */
using System;

namespace Ebys.Application.DTOs;

public record TemplateDataSourceOptionDto(Guid Id, string Label)
{
    public string? Description { get; init; }
}
