/*
 * Declares adapting two field entity types, DynamicSchemaField and FormTemplateField, into one
 * DynamicFieldDefinitionDto shape, then validating a nullable value against that shape.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;

namespace Ebys.Application.Services;

public interface IDynamicFieldEngine
{
    DynamicFieldDefinitionDto Adapt(DynamicSchemaField field);
    DynamicFieldDefinitionDto Adapt(FormTemplateField field);
    DynamicFieldValidationResult Validate(DynamicFieldDefinitionDto field, string? value);
}
