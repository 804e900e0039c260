/*
 * Declares create, read, update and delete operations for dynamic schemas and their fields, with
 * lookups by id or by entity type plus target key.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IDynamicSchemaService
{
    /// <summary>
    /// entityType defaults to the string "Document", so a call without arguments passes that value.
    /// </summary>
    Task<IReadOnlyList<DynamicSchemaDto>> GetAllAsync(string entityType = "Document");
    Task<DynamicSchemaDto> GetByIdAsync(Guid id);
    Task<DynamicSchemaDto> GetByTargetAsync(string entityType, string targetKey);
    Task<DynamicSchemaDto> CreateAsync(CreateDynamicSchemaDto dto, string createdBy);
    Task<DynamicSchemaDto> UpdateAsync(UpdateDynamicSchemaDto dto, string updatedBy);
    Task DeleteAsync(Guid id, string deletedBy);

    /// <summary>
    /// Fields are created, updated and deleted through their own DTOs and ids, separately from
    /// schema updates.
    /// </summary>
    Task<DynamicSchemaFieldDto> CreateFieldAsync(CreateDynamicSchemaFieldDto dto, string createdBy);
    Task<DynamicSchemaFieldDto> UpdateFieldAsync(UpdateDynamicSchemaFieldDto dto, string updatedBy);
    Task DeleteFieldAsync(Guid id, string deletedBy);
}
