/*
 * Record describing a named schema for an entity type, with its fields.
 */
using System;
using System.Collections.Generic;

namespace Ebys.Application.DTOs
{
    public record DynamicSchemaDto(
        Guid Id,
        string Name,
        string EntityType,
        string? TargetKey,
        string? Description,
        List<DynamicSchemaFieldDto> Fields);

}
