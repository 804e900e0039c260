/*
 * Resolves, edits and saves dynamic metadata for archive documents and folders. A document's
 * fields come from its document type. Each field's value is taken from the document's own stored
 * value first. If there is none, the value comes from the nearest folder up the parent chain that
 * has a field with the same key and adapted data type and a stored value. Failing that, it is the
 * default of that field in the root-most folder's group. Folder editors take their fields from the
 * folder group chain, falling back to the folder's own schema. Both save paths check permission
 * and the ETag and validate through the field engine, then write values, index outbox rows and an
 * audit entry in one transaction that is rolled back on any exception.
 */
using System.Text.Json;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Entities.Archive;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

/// <summary>Schema-driven document/folder editable metadata with nearest-parent resolution.</summary>
public sealed class ArchiveMetadataService : IArchiveMetadataService
{
    private readonly IUnitOfWork _uow;
    private readonly IArchiveAuthorizationService _authorization;
    /// <summary>
    /// The engine turns stored fields into definitions and validates raw input; its adapted
    /// DataType is also what cross-schema matching compares.
    /// </summary>
    private readonly IDynamicFieldEngine _engine;
    private readonly IAuditService _audit;

    public ArchiveMetadataService(
        IUnitOfWork uow,
        IArchiveAuthorizationService authorization,
        IDynamicFieldEngine engine,
        IAuditService audit)
    {
        _uow = uow;
        _authorization = authorization;
        _engine = engine;
        _audit = audit;
    }

    /// <summary>
    /// Returns an empty list when the user lacks View or the document has no resolvable type, and
    /// throws if the document row is missing. Each field yields at most one entry, tagged
    /// "Document", "Folder" or "FolderGroup" by where the value came from. A field with no value at
    /// any level is left out.
    /// </summary>
    public async Task<IReadOnlyList<ArchiveMetadataValueDto>>
        ResolveDocumentMetadataAsync(Guid documentId, Guid userId)
    {
        if (!await _authorization.CanAsync(
                ArchiveResourceType.Document, documentId,
                userId, ArchivePermission.View))
            return [];
        var document = await _uow.ArchiveDocuments.GetByIdAsync(documentId)
            ?? throw new InvalidOperationException("Arşiv belgesi bulunamadı.");
        var type = document.DocumentTypeId is { } typeId
            ? await _uow.ArchiveDocumentTypes.GetByIdAsync(typeId)
            : null;
        if (type == null) return [];
        var fields = await GetDocumentTypeFieldsAsync(type);
        // ToDictionary assumes one stored row per field and throws on a duplicate FieldId.
        var directValues = (await _uow.ArchiveDocumentMetadataValues
            .FindAsync(x => x.ArchiveDocumentId == documentId))
            .ToDictionary(x => x.FieldId);
        // Layers run from the document's own folder up to the root-most reachable folder, so [^1]
        // is the top folder and its group supplies the last-resort defaults.
        var folderLayers = await ReadFolderLayersAsync(document.FolderId);
        var group = folderLayers.Count == 0
            ? null
            : await _uow.ArchiveFolderGroups.GetByIdAsync(folderLayers[^1].FolderGroupId);
        var result = new List<ArchiveMetadataValueDto>();
        foreach (var field in fields)
        {
            // The adapted definition, not the field id, is what the folder and group lookups match
            // on, because those levels may use different schemas.
            var target = _engine.Adapt(field);
            if (directValues.TryGetValue(field.Id, out var direct))
            {
                result.Add(new(
                    field.Id, field.FieldKey, field.Label,
                    target.DataType, direct.ValueJson,
                    "Document"));
                continue;
            }
            // Runs queries for each layer and each field not set directly on the document, so deep
            // chains cost more round trips.
            var folderValue = await FindNearestFolderValueAsync(folderLayers, target);
            if (folderValue != null)
            {
                result.Add(new(
                    field.Id, field.FieldKey, field.Label,
                    target.DataType, folderValue.ValueJson, "Folder"));
                continue;
            }
            // A group field whose DefaultValueJson is null gives null here, so the field is
            // omitted.
            var groupDefault = await FindGroupDefaultAsync(group, target);
            if (groupDefault != null)
            {
                result.Add(new(
                    field.Id, field.FieldKey, field.Label,
                    target.DataType, groupDefault, "FolderGroup"));
            }
        }
        return result;
    }

    /// <summary>
    /// Needs UpdateFolder on the group. Returns an unsaved folder shape with Guid.Empty id and
    /// empty strings, plus each group field with its default passed through ReadValue.
    /// </summary>
    public async Task<ArchiveFolderEditorDto> GetNewFolderEditorAsync(Guid groupId, Guid userId)
    {
        if (!await _authorization.CanAsync(
                ArchiveResourceType.Group, groupId, userId,
                ArchivePermission.UpdateFolder))
            throw new UnauthorizedAccessException("Grup bulunamadı.");
        var schemaId = await ArchiveHierarchyService.ResolveGroupSchemaAsync(_uow, groupId);
        var fields = await GetGroupFieldsAsync(groupId);
        return new(
            new ArchiveFolderDto(
                Guid.Empty, groupId, null, "", "", null, ""),
            schemaId,
            [.. fields.Select(x => new ArchiveFolderFieldDto(
                x.Id, _engine.Adapt(x), ReadValue(x.DefaultValueJson)))]);
    }

    /// <summary>
    /// Needs View on the folder. The folder's own MetadataSchemaId takes precedence over the
    /// group's. Each field shows its stored value if one exists, otherwise its default. The ETag
    /// built from RowVersion is what SaveFolderAsync later compares against.
    /// </summary>
    public async Task<ArchiveFolderEditorDto> GetFolderEditorAsync(Guid folderId, Guid userId)
    {
        if (!await _authorization.CanAsync(
                ArchiveResourceType.Folder, folderId, userId,
                ArchivePermission.View))
            throw new UnauthorizedAccessException("Klasör bulunamadı.");
        var folder = await _uow.ArchiveFolders.GetByIdAsync(folderId)
            ?? throw new InvalidOperationException("Klasör bulunamadı.");
        var schemaId = folder.MetadataSchemaId
            ?? await ArchiveHierarchyService.ResolveGroupSchemaAsync(
                _uow, folder.FolderGroupId);
        var fields = await GetFolderFieldsAsync(folder);
        var values = (await _uow.ArchiveFolderMetadataValues
            .FindAsync(x => x.FolderId == folderId))
            .ToDictionary(x => x.FieldId);
        return new(
            new ArchiveFolderDto(
                folder.Id, folder.FolderGroupId, folder.ParentFolderId,
                folder.Code, folder.Name, folder.Description,
                ArchiveEtags.ToETag(folder.RowVersion)),
            schemaId,
            [.. fields.Select(x => new ArchiveFolderFieldDto(x.Id,
                _engine.Adapt(x),
                ReadValue(values.TryGetValue(x.Id, out var value) ? value.ValueJson : x.DefaultValueJson)))]);
    }

    /// <summary>
    /// Requires UpdateFolder, and through the editor call also View. EditMetadata is additionally
    /// required when dynamic values are sent. Validation finishes before the transaction opens, so
    /// a rejected request writes nothing.
    /// </summary>
    public async Task<ArchiveFolderDto> SaveFolderAsync(
        Guid folderId,
        SaveArchiveFolderDto dto,
        Guid userId,
        string actor,
        string? ipAddress = null)
    {
        if (!await _authorization.CanAsync(
                ArchiveResourceType.Folder, folderId, userId,
                ArchivePermission.UpdateFolder))
            throw new UnauthorizedAccessException("Klasörü düzenleme izniniz yok.");
        // Loaded first to get the exact field list the editor shows; submitted keys and required
        // checks are compared against it.
        var editor = await GetFolderEditorAsync(folderId, userId);
        var folder = await _uow.ArchiveFolders.GetByIdAsync(folderId)
            ?? throw new InvalidOperationException("Klasör bulunamadı.");
        // The concurrency check runs before any other validation, so a stale ETag fails even on
        // otherwise valid input.
        ArchiveEtags.EnsureMatches(folder.RowVersion, dto.ETag);
        // Code and Name limits apply after trimming (100 and 300 chars). Description is measured
        // untrimmed against 2000, and null is allowed.
        if (string.IsNullOrWhiteSpace(dto.Code) || dto.Code.Trim().Length > 100
            || string.IsNullOrWhiteSpace(dto.Name) || dto.Name.Trim().Length > 300
            || dto.Description?.Length > 2000)
            throw new InvalidOperationException("Kod ve ad zorunludur; alan uzunluklarını kontrol ediniz.");
        // Sibling uniqueness is among folders with the same group and parent, excluding this
        // folder, compared case-insensitively on the trimmed code; "ab" clashes with an existing
        // "AB".
        if ((await _uow.ArchiveFolders.FindAsync(x =>
                x.FolderGroupId == folder.FolderGroupId
                && x.ParentFolderId == folder.ParentFolderId
                && x.Id != folderId)).Any(x =>
                    string.Equals(x.Code, dto.Code.Trim(),
                        StringComparison.OrdinalIgnoreCase)))
            throw new InvalidOperationException("Aynı düzeyde bu klasör kodu zaten kullanılıyor.");
        // This check only catches a wholly empty submission while a required field has no stored
        // value; per-field required rules are enforced by the engine below.
        var existing = (await _uow.ArchiveFolderMetadataValues
            .FindAsync(x => x.FolderId == folderId)).ToDictionary(x => x.FieldId);
        if (dto.Values.Count == 0
            && editor.Fields.Any(x => x.Definition.IsRequired && !existing.ContainsKey(x.Id)))
            throw new InvalidOperationException("Zorunlu üst veri alanlarını doldurunuz.");
        var values = new Dictionary<Guid, string>();
        // Every editor field is validated, not only the submitted ones; an omitted field is
        // validated with a null raw value. For example, with fields A and B stored and only A
        // sent, B's normalized result is written. If that result is null or "null", B's row is
        // deleted below.
        if (dto.Values.Count > 0)
        {
            if (!await _authorization.CanAsync(
                    ArchiveResourceType.Folder, folderId, userId,
                    ArchivePermission.EditMetadata))
                throw new UnauthorizedAccessException("Dinamik alanları düzenleme izniniz yok.");
            if (dto.Values.Keys.Except(editor.Fields.Select(x => x.Id)).Any())
                throw new InvalidOperationException("Şemaya ait olmayan alan gönderildi.");
            foreach (var field in editor.Fields)
            {
                dto.Values.TryGetValue(field.Id, out var raw);
                var validation = _engine.Validate(field.Definition, raw);
                // Stops at the first invalid field, unlike the document save, which collects all
                // errors.
                if (!validation.IsValid)
                    throw new InvalidOperationException(string.Join(" ", validation.Errors));
                values[field.Id] = validation.NormalizedValueJson;
            }
        }
        await _uow.BeginTransactionAsync();
        try
        {
            folder.Code = dto.Code.Trim();
            folder.Name = dto.Name.Trim();
            folder.Description = dto.Description?.Trim();
            folder.UpdatedBy = actor;
            folder.UpdatedDate = DateTime.UtcNow;
            _uow.ArchiveFolders.Update(folder);
            // Per field: an existing row with a null or "null" result is deleted, and with any
            // other result it is updated in place. A missing row is inserted only for a non-null
            // result.
            foreach (var (id, json) in values)
            {
                if (existing.TryGetValue(id, out var row))
                {
                    if (json == null || json == "null")
                        _uow.ArchiveFolderMetadataValues.Delete(row);
                    else
                    {
                        row.ValueJson = json;
                        row.UpdatedBy = actor;
                        _uow.ArchiveFolderMetadataValues.Update(row);
                    }
                }
                else if (json != null && json != "null")
                    await _uow.ArchiveFolderMetadataValues.AddAsync(new()
                    {
                        FolderId = folderId,
                        FieldId = id,
                        ValueJson = json,
                        CreatedBy = actor
                    });
            }
            // Breadth-first walk collecting the folder and all its descendants. Each new frontier
            // holds only ids that affected.Add accepted, so revisited ids stop the loop. Example:
            // F has child C and grandchild G; the frontier goes {F}, {C}, {G}, then empty, leaving
            // affected = {F, C, G}.
            var affected = new HashSet<Guid> { folderId };
            var frontier = new HashSet<Guid> { folderId };
            while (frontier.Count > 0)
            {
                var children = await _uow.ArchiveFolders.FindAsync(x =>
                    x.ParentFolderId.HasValue && frontier.Contains(x.ParentFolderId.Value));
                frontier = children.Select(x => x.Id).Where(affected.Add).ToHashSet();
            }
            // Documents in any affected folder can inherit these values through nearest-folder
            // resolution, so each gets an Upsert outbox row.
            var documents = await _uow.ArchiveDocuments
                .FindAsync(x => affected.Contains(x.FolderId));
            foreach (var document in documents)
                await _uow.ArchiveIndexOutbox.AddAsync(new ArchiveIndexOutbox
                {
                    AggregateType = "ArchiveDocument",
                    AggregateId = document.Id,
                    Operation = "Upsert",
                    CreatedBy = actor
                });
            // Changes are saved before the audit and commit. An exception from LogAsync or
            // CommitAsync still reaches the catch and triggers rollback.
            await _uow.SaveChangesAsync();
            await _audit.LogAsync(
                "ArchiveFolderUpdated", "ArchiveFolder", folderId, "Success", userId,
                ipAddress, "Klasör üst bilgileri güncellendi.");
            await _uow.CommitAsync();
            return new(folder.Id, folder.FolderGroupId, folder.ParentFolderId, folder.Code,
                folder.Name, folder.Description, ArchiveEtags.ToETag(folder.RowVersion));
        }
        catch
        {
            await _uow.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Turns stored JSON into editor text. Null or "null" gives null, a JSON string gives its
    /// unescaped content, and any other kind gives its raw JSON text. For example, "\"abc\""
    /// becomes abc and "42" stays 42. Invalid JSON makes JsonDocument.Parse throw.
    /// </summary>
    private static string? ReadValue(string? json)
    {
        if (json == null || json == "null") return null;
        using var document = JsonDocument.Parse(json);
        return document.RootElement.ValueKind == JsonValueKind.String
            ? document.RootElement.GetString()
            : document.RootElement.ToString();
    }

    /// <summary>
    /// Needs only EditMetadata on the document. Validates every field of the type, gathering all
    /// errors into one exception, then replaces the stored rows and queues one index Upsert and an
    /// audit entry in a single transaction.
    /// </summary>
    public async Task SaveDocumentMetadataAsync(
        Guid documentId, SaveArchiveMetadataDto dto,
        Guid userId, string actor, string? ipAddress = null)
    {
        if (!await _authorization.CanAsync(ArchiveResourceType.Document,
            documentId, userId, ArchivePermission.EditMetadata))
            throw new UnauthorizedAccessException(
                "Belge metadata alanlarını düzenleme izniniz yok.");
        var document = await _uow.ArchiveDocuments.GetByIdAsync(documentId)
            ?? throw new InvalidOperationException("Arşiv belgesi bulunamadı.");
        ArchiveEtags.EnsureMatches(document.RowVersion, dto.ETag);
        // Unlike resolution, which returns an empty list, saving throws when the document has no
        // type or the type row is missing.
        var type = document.DocumentTypeId is { } typeId
            ? await _uow.ArchiveDocumentTypes.GetByIdAsync(typeId)
            : null;
        if (type == null)
            throw new InvalidOperationException("Belge türü bulunamadı.");
        // Keyed by field id; a duplicate id would make ToDictionary throw.
        var fields = (await GetDocumentTypeFieldsAsync(type))
            .ToDictionary(x => x.Id);
        if (fields.Count == 0)
            throw new InvalidOperationException("Belge türünün üst veri alanı yok.");
        var normalized = new Dictionary<Guid, string?>();
        var errors = new List<string>();
        foreach (var field in fields.Values)
        {
            dto.Values.TryGetValue(field.Id, out var raw);
            // A field absent from dto.Values is validated with null, so a partial submission still
            // decides every field of the type.
            var result = _engine.Validate(_engine.Adapt(field), raw);
            if (!result.IsValid) errors.AddRange(result.Errors);
            normalized[field.Id] = result.NormalizedValueJson;
        }
        if (errors.Count > 0)
            throw new InvalidOperationException(string.Join(" ", errors));
        var existing = (await _uow.ArchiveDocumentMetadataValues
            .FindAsync(x => x.ArchiveDocumentId == documentId))
            .ToDictionary(x => x.FieldId);
        // Snapshot taken before the loop because existing rows are mutated in place, which would
        // otherwise overwrite the "before" values in the audit.
        var before = existing.ToDictionary(x => x.Key, x => x.Value.ValueJson);
        await _uow.BeginTransactionAsync();
        try
        {
            foreach (var item in normalized)
            {
                // Unlike the folder save, whitespace-only results are also treated as empty here
                // and delete any stored row.
                if (string.IsNullOrWhiteSpace(item.Value) || item.Value == "null")
                {
                    if (existing.TryGetValue(item.Key, out var obsolete))
                        _uow.ArchiveDocumentMetadataValues.Delete(obsolete);
                    continue;
                }
                if (existing.TryGetValue(item.Key, out var value))
                {
                    value.ValueJson = item.Value;
                    value.UpdatedBy = actor;
                    _uow.ArchiveDocumentMetadataValues.Update(value);
                }
                else
                    await _uow.ArchiveDocumentMetadataValues
                        .AddAsync(new ArchiveDocumentMetadataValue
                        {
                            ArchiveDocumentId = documentId,
                            FieldId = item.Key,
                            ValueJson = item.Value,
                            CreatedBy = actor
                        });
            }
            // Only this document is queued, since document values are not inherited by anything
            // else in this service.
            await _uow.ArchiveIndexOutbox.AddAsync(new ArchiveIndexOutbox
            {
                AggregateType = "ArchiveDocument",
                AggregateId = documentId,
                Operation = "Upsert",
                PayloadJson = JsonSerializer.Serialize(new { documentId }),
                CreatedBy = actor
            });
            _uow.ArchiveDocuments.Update(document);
            await _uow.SaveChangesAsync();
            // The audit payload carries the old stored map and the new normalized map, including
            // nulls for cleared fields.
            await _audit.LogAsync(
                "ArchiveMetadataChanged", "ArchiveDocument", documentId, "Success",
                userId, ipAddress, "Arşiv belge metadata alanları güncellendi.",
                new { before, after = normalized });
            await _uow.CommitAsync();
        }
        catch
        {
            await _uow.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Walks from the given folder to its root. The list starts with the folder itself. A missing
    /// folder gives an empty list, a missing parent ends the chain, and the visited set stops a
    /// parent cycle after each folder appears once.
    /// </summary>
    private async Task<List<ArchiveFolder>> ReadFolderLayersAsync(Guid folderId)
    {
        var result = new List<ArchiveFolder>();
        var visited = new HashSet<Guid>();
        var current = await _uow.ArchiveFolders.GetByIdAsync(folderId);
        while (current != null && visited.Add(current.Id))
        {
            result.Add(current);
            current = current.ParentFolderId is { } parentId
                ? await _uow.ArchiveFolders.GetByIdAsync(parentId)
                : null;
        }
        return result;
    }

    /// <summary>
    /// Checks folders in list order, so the first hit is the nearest ancestor. A folder counts only
    /// if its field list has the same key and adapted data type. A folder with a matching field but
    /// no stored value does not stop the search.
    /// </summary>
    private async Task<ArchiveFolderMetadataValue?> FindNearestFolderValueAsync(
        IEnumerable<ArchiveFolder> folders,
        DynamicFieldDefinitionDto target)
    {
        foreach (var folder in folders)
        {
            var fields = await GetFolderFieldsAsync(folder);
            var compatible = fields.FirstOrDefault(x =>
                x.FieldKey == target.FieldKey
                && _engine.Adapt(x).DataType == target.DataType);
            if (compatible == null) continue;
            var value = await _uow.ArchiveFolderMetadataValues.FirstOrDefaultAsync(
                x => x.FolderId == folder.Id && x.FieldId == compatible.Id);
            if (value != null) return value;
        }
        return null;
    }

    /// <summary>
    /// Uses the group's resolved field list, which may be inherited from a parent group. It returns
    /// the first match's raw DefaultValueJson, which can itself be null.
    /// </summary>
    private async Task<string?> FindGroupDefaultAsync(
        ArchiveFolderGroup? group, DynamicFieldDefinitionDto target)
    {
        if (group == null) return null;
        var fields = await GetGroupFieldsAsync(group.Id);
        return fields.FirstOrDefault(x =>
            x.FieldKey == target.FieldKey
            && _engine.Adapt(x).DataType == target.DataType)?.DefaultValueJson;
    }

    /// <summary>
    /// Explicit type bindings take precedence over the type's schema. When neither exists the list
    /// is empty. A binding's IsRequired overrides the field's own flag. Results are ordered by
    /// SortOrder, then Label.
    /// </summary>
    private async Task<List<DynamicSchemaField>> GetDocumentTypeFieldsAsync(ArchiveDocumentType type)
    {
        var bindings = (await _uow.ArchiveDocumentTypeMetadataFields
            .FindAsync(x => x.DocumentTypeId == type.Id)).ToList();
        var ids = bindings.Select(x => x.FieldId).ToHashSet();
        // Only binding ids that exist in DynamicSchemaFields come back, so a binding to a missing
        // field contributes nothing.
        var fields = ids.Count > 0
            ? await _uow.DynamicSchemaFields.FindAsync(x => ids.Contains(x.Id))
            : type.MetadataSchemaId.HasValue
                ? await _uow.DynamicSchemaFields.FindAsync(
                    x => x.SchemaId == type.MetadataSchemaId.Value)
                : [];
        return fields.Select(x => WithRequired(x, bindings.FirstOrDefault(
            b => b.FieldId == x.Id)?.IsRequired ?? x.IsRequired))
            .OrderBy(x => x.SortOrder)
            .ThenBy(x => x.Label)
            .ToList();
    }

    /// <summary>
    /// The group chain's fields take precedence. The folder's own schema is read only when the
    /// chain yields none, and those results are ordered by SortOrder alone.
    /// </summary>
    private async Task<List<DynamicSchemaField>> GetFolderFieldsAsync(ArchiveFolder folder)
    {
        var fields = await GetGroupFieldsAsync(folder.FolderGroupId);
        if (fields.Count > 0 || folder.MetadataSchemaId == null)
            return fields;
        return (await _uow.DynamicSchemaFields.FindAsync(
                x => x.SchemaId == folder.MetadataSchemaId.Value))
            .OrderBy(x => x.SortOrder)
            .ToList();
    }

    /// <summary>
    /// Builds a new field object so the required override never changes the loaded field entity.
    /// </summary>
    private static DynamicSchemaField WithRequired(
        DynamicSchemaField field,
        bool required) => new()
        {
            Id = field.Id,
            SchemaId = field.SchemaId,
            FieldKey = field.FieldKey,
            Label = field.Label,
            FieldType = field.FieldType,
            DataType = field.DataType,
            IsRequired = required,
            OptionsJson = field.OptionsJson,
            ValidationJson = field.ValidationJson,
            DefaultValueJson = field.DefaultValueJson,
            SortOrder = field.SortOrder,
            Placeholder = field.Placeholder,
            HelpText = field.HelpText
        };

    /// <summary>
    /// Climbs from the group through its parents. At each level, explicit bindings win, then the
    /// group's default schema; otherwise it moves up. The first level with either ends the search.
    /// Example: a child with neither, under a parent with schema S, yields S's fields. The visited
    /// set stops cycles, and an empty list means no level had fields.
    /// </summary>
    private async Task<List<DynamicSchemaField>> GetGroupFieldsAsync(Guid groupId)
    {
        var visited = new HashSet<Guid>();
        var group = await _uow.ArchiveFolderGroups.GetByIdAsync(groupId);
        while (group != null && visited.Add(group.Id))
        { var bindings = (
                await _uow.ArchiveFolderGroupMetadataFields
                    .FindAsync(x => x.FolderGroupId == group.Id)).ToList();
            var ids = bindings.Select(x => x.FieldId).ToHashSet();
            // Single expects exactly one binding per field in a group and throws if two bindings
            // share a FieldId.
            if (ids.Count > 0)
                return (await _uow.DynamicSchemaFields.FindAsync(
    x => ids.Contains(x.Id)))
    .Select(x => WithRequired(x, bindings.Single(
        b => b.FieldId == x.Id).IsRequired))
    .OrderBy(x => x.SortOrder)
    .ThenBy(x => x.Label)
    .ToList();
            if (group.DefaultMetadataSchemaId is { } schemaId)
                return (await _uow.DynamicSchemaFields
                    .FindAsync(x => x.SchemaId == schemaId))
                    .OrderBy(x => x.SortOrder)
                    .ThenBy(x => x.Label)
                    .ToList();
            group = group.ParentFolderGroupId is { } parentId
                ? await _uow.ArchiveFolderGroups.GetByIdAsync(parentId)
                : null;
        }
        return [];
    }
}
