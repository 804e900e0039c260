/*
 * Manages dynamic schemas and the fields under them through one unit of work, then maps the stored
 * entities back to DTOs. Every write follows the same order: load or build the entity, check
 * uniqueness, normalize the input, and call SaveChangesAsync once. Reads go through
 * MapSchemaAsync, which runs its own query to load each schema's fields. A schema or field is only
 * deleted when no document, archive folder or archive document metadata value refers to it. Every
 * rule is enforced by throwing InvalidOperationException.
 */
using System.Text.Json;
using System.Linq;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Entities.Archive;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class DynamicSchemaService : IDynamicSchemaService
{
    private readonly IUnitOfWork _uow;

    public DynamicSchemaService(IUnitOfWork uow)
    {
        _uow = uow;
    }

    public async Task<IReadOnlyList<DynamicSchemaDto>> GetAllAsync(string entityType = "Document")
    {
        // Filtering runs in the repository, while ordering by TargetKey and then Name happens in
        // memory on the returned list.
        var schemas = (await _uow.DynamicSchemas.FindAsync(x => x.EntityType == entityType))
            .OrderBy(x => x.TargetKey)
            .ThenBy(x => x.Name)
            .ToList();

        var result = new List<DynamicSchemaDto>();
        // Schemas are mapped one at a time, and each one issues its own field query.
        foreach (var schema in schemas)
            result.Add(await MapSchemaAsync(schema));

        return result;
    }

    public async Task<DynamicSchemaDto?> GetByIdAsync(Guid id)
    {
        var schema = await _uow.DynamicSchemas.GetByIdAsync(id);
        return schema is null ? null : await MapSchemaAsync(schema);
    }

    public async Task<DynamicSchemaDto?> GetByTargetAsync(string entityType, string targetKey)
    {
        var schema = await _uow.DynamicSchemas.FirstOrDefaultAsync(x => x.EntityType == entityType && x.TargetKey == targetKey);
        return schema is null ? null : await MapSchemaAsync(schema);
    }

    public async Task<DynamicSchemaDto> CreateAsync(CreateDynamicSchemaDto dto, string createdBy)
    {
        // Uniqueness is checked before the entity is built, so a conflicting EntityType and
        // TargetKey pair never reaches AddAsync.
        await EnsureSchemaUniqueAsync(dto.EntityType, dto.TargetKey);

        var entity = new DynamicSchema
        {
            Name = dto.Name.Trim(),
            EntityType = dto.EntityType.Trim(),
            TargetKey = dto.TargetKey.Trim(),
            Description = Normalize(dto.Description),
            CreatedBy = createdBy
        };

        await _uow.DynamicSchemas.AddAsync(entity);
        await _uow.SaveChangesAsync();
        // The schema was just created, so the field query in MapSchemaAsync returns an empty
        // Fields list.
        return await MapSchemaAsync(entity);
    }

    public async Task<DynamicSchemaDto> UpdateAsync(UpdateDynamicSchemaDto dto, string updatedBy)
    {
        var entity = await _uow.DynamicSchemas.GetByIdAsync(dto.Id)
            ?? throw new InvalidOperationException("Dinamik şema bulunamadı.");

        // The current Id is passed so that the schema's own row does not count as a duplicate when
        // its target stays unchanged.
        await EnsureSchemaUniqueAsync(dto.EntityType, dto.TargetKey, dto.Id);

        entity.Name = dto.Name.Trim();
        entity.EntityType = dto.EntityType.Trim();
        entity.TargetKey = dto.TargetKey.Trim();
        entity.Description = Normalize(dto.Description);
        entity.UpdatedBy = updatedBy;

        _uow.DynamicSchemas.Update(entity);
        await _uow.SaveChangesAsync();
        return await MapSchemaAsync(entity);
    }

    public async Task DeleteAsync(Guid id, string deletedBy)
    {
        var entity = await _uow.DynamicSchemas.GetByIdAsync(id)
            ?? throw new InvalidOperationException("Dinamik şema bulunamadı.");

        // DocumentMetadataValues and both archive value sets are checked, as in DeleteFieldAsync.
        var fields = await _uow.DynamicSchemaFields.FindAsync(x => x.SchemaId == id);
        var fieldIds = fields.Select(x => x.Id).ToHashSet();
        // A schema with no fields skips the metadata queries, since no value can reference it.
        if (fieldIds.Count > 0 && ((await _uow.DocumentMetadataValues.FindAsync(x => fieldIds.Contains(x.FieldId))).Any()
            || (await _uow.ArchiveFolderMetadataValues.FindAsync(x => fieldIds.Contains(x.FieldId))).Any()
            || (await _uow.ArchiveDocumentMetadataValues.FindAsync(x => fieldIds.Contains(x.FieldId))).Any()))
            throw new InvalidOperationException("Bu şemaya ait metadata kayıtları bulunduğu için silinemez.");

        // The deleting user is stamped on the entity before Delete, so it is part of the same
        // save.
        entity.UpdatedBy = deletedBy;
        _uow.DynamicSchemas.Delete(entity);
        await _uow.SaveChangesAsync();
    }

    public async Task<DynamicSchemaFieldDto> CreateFieldAsync(CreateDynamicSchemaFieldDto dto, string createdBy)
    {
        // This call also rejects a key that normalizes to empty, before any entity is created.
        await EnsureFieldUniqueAsync(dto.SchemaId, dto.FieldKey);

        var entity = new DynamicSchemaField
        {
            SchemaId = dto.SchemaId,
            FieldKey = NormalizeFieldKey(dto.FieldKey),
            Label = dto.Label.Trim(),
            FieldType = dto.FieldType.Trim().ToLowerInvariant(),
            Placeholder = Normalize(dto.Placeholder),
            HelpText = Normalize(dto.HelpText),
            OptionsJson = NormalizeOptions(dto.OptionsJson),
            IsRequired = dto.IsRequired,
            SortOrder = dto.SortOrder,
            CreatedBy = createdBy
        };

        await _uow.DynamicSchemaFields.AddAsync(entity);
        await _uow.SaveChangesAsync();
        return MapField(entity);
    }

    public async Task<DynamicSchemaFieldDto> UpdateFieldAsync(UpdateDynamicSchemaFieldDto dto, string updatedBy)
    {
        var entity = await _uow.DynamicSchemaFields.GetByIdAsync(dto.Id)
            ?? throw new InvalidOperationException("Dinamik alan bulunamadı.");

        // The check runs against dto.SchemaId, the schema the field is moving to, so moving a
        // field is refused when its key is already used there.
        await EnsureFieldUniqueAsync(dto.SchemaId, dto.FieldKey, dto.Id);

        entity.SchemaId = dto.SchemaId;
        entity.FieldKey = NormalizeFieldKey(dto.FieldKey);
        entity.Label = dto.Label.Trim();
        entity.FieldType = dto.FieldType.Trim().ToLowerInvariant();
        entity.Placeholder = Normalize(dto.Placeholder);
        entity.HelpText = Normalize(dto.HelpText);
        entity.OptionsJson = NormalizeOptions(dto.OptionsJson);
        entity.IsRequired = dto.IsRequired;
        entity.SortOrder = dto.SortOrder;
        entity.UpdatedBy = updatedBy;

        _uow.DynamicSchemaFields.Update(entity);
        await _uow.SaveChangesAsync();
        return MapField(entity);
    }

    public async Task DeleteFieldAsync(Guid id, string deletedBy)
    {
        var entity = await _uow.DynamicSchemaFields.GetByIdAsync(id)
            ?? throw new InvalidOperationException("Dinamik alan bulunamadı.");

        // Each later query runs only when the earlier ones found nothing, because the || operator
        // short-circuits.
        var usedByDocuments = (await _uow.DocumentMetadataValues.FindAsync(x => x.FieldId == id)).Any();
        var usedByDocumentsOrFolders = usedByDocuments || (await _uow.ArchiveFolderMetadataValues.FindAsync(x => x.FieldId == id)).Any();
        var inUse = usedByDocumentsOrFolders || (await _uow.ArchiveDocumentMetadataValues.FindAsync(x => x.FieldId == id)).Any();

        if (inUse)
            throw new InvalidOperationException("Bu alana ait metadata kayıtları bulunduğu için silinemez.");

        entity.UpdatedBy = deletedBy;
        _uow.DynamicSchemaFields.Delete(entity);
        await _uow.SaveChangesAsync();
    }

    private async Task EnsureSchemaUniqueAsync(string entityType, string targetKey, Guid? currentId = null)
    {
        // Both sides are compared after trimming, which matches the trimmed values that
        // CreateAsync and UpdateAsync store.
        var existing = await _uow.DynamicSchemas.FirstOrDefaultAsync(x =>
            x.EntityType == entityType.Trim() &&
            x.TargetKey == targetKey.Trim() &&
            (!currentId.HasValue || x.Id != currentId.Value));

        if (existing is not null)
            throw new InvalidOperationException("Bu hedef için zaten bir dinamik şema tanımlı.");
    }

    private async Task EnsureFieldUniqueAsync(Guid schemaId, string fieldKey, Guid? currentId = null)
    {
        // The key is normalized exactly as it will be stored, so "Due Date" and "duedate" collide.
        var normalizedKey = NormalizeFieldKey(fieldKey);
        var existing = await _uow.DynamicSchemaFields.FirstOrDefaultAsync(x =>
            x.SchemaId == schemaId &&
            x.FieldKey == normalizedKey &&
            (!currentId.HasValue || x.Id != currentId.Value));

        if (existing is not null)
            throw new InvalidOperationException("Aynı alan anahtarı bu şemada zaten kullanılıyor.");
    }

    private async Task<DynamicSchemaDto> MapSchemaAsync(DynamicSchema schema)
    {
        // Sorting by SortOrder and then Label gives a stable display order even when fields share
        // a SortOrder.
        var fields = await _uow.DynamicSchemaFields.FindAsync(x => x.SchemaId == schema.Id);
        var mappedFields = fields
            .OrderBy(x => x.SortOrder)
            .ThenBy(x => x.Label)
            .Select(MapField)
            .ToList();

        return new DynamicSchemaDto(
            schema.Id,
            schema.Name,
            schema.EntityType,
            schema.TargetKey,
            schema.Description,
            mappedFields);
    }

    private static DynamicSchemaFieldDto MapField(DynamicSchemaField field) => new(
        field.Id,
        field.SchemaId,
        field.FieldKey,
        field.Label,
        field.FieldType,
        field.Placeholder,
        field.HelpText,
        field.OptionsJson,
        field.IsRequired,
        field.SortOrder);

    /// <summary>
    /// The input is trimmed and lower-cased, and only letters, digits, '-' and '_' are kept, so "
    /// Due Date!" becomes "duedate". Input that keeps nothing, such as "!!", throws.
    /// </summary>
    private static string NormalizeFieldKey(string value)
    {
        var normalized = new string(value.Trim().ToLowerInvariant()
            .Where(ch => char.IsLetterOrDigit(ch) || ch == '-' || ch == '_')
            .ToArray());

        if (string.IsNullOrWhiteSpace(normalized))
            throw new InvalidOperationException("Alan anahtarı boş olamaz.");

        return normalized;
    }

    /// <summary>
    /// Empty or whitespace-only text is stored as null rather than as an empty string.
    /// </summary>
    private static string? Normalize(string? value) => string.IsNullOrWhiteSpace(value) ? null : value.Trim();
    private static string? NormalizeOptions(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return null;

        // Input starting with '[' is read as a JSON string array. Any other input is treated as
        // plain text split into a list.
        if (value.TrimStart().StartsWith("[", StringComparison.Ordinal))
        {
            // Malformed JSON makes the deserializer throw here. An array whose items are all blank
            // still serializes as "[]" and not as null.
            var items = JsonSerializer.Deserialize<string[]>(value)
                ?? throw new InvalidOperationException("Liste seçenekleri geçersiz.");

            return JsonSerializer.Serialize(items
                .Select(x => x.Trim())
                .Where(x => x.Length > 0)
                .Distinct(StringComparer.CurrentCultureIgnoreCase));
        }

        var normalized = value
            .Split(new[] { '\r', '\n', ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Where(x => !string.IsNullOrWhiteSpace(x))
            .Distinct(StringComparer.CurrentCultureIgnoreCase)
            .ToList();

        // Text that yields no entries, such as ",,", is stored as null.
        return normalized.Count == 0 ? null : JsonSerializer.Serialize(normalized);
    }
}
