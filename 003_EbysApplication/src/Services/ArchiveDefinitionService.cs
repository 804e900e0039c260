/*
 * Manages archive definitions: folder groups, document types and metadata fields, plus the
 * bindings that attach fields to groups and types, each binding with its own required flag.
 * GetAsync reads all of these in one pass and joins them in memory into a single DTO. Each
 * mutating method loads the entity, checks the client ETag against the stored RowVersion where the
 * input carries one, validates the input and stages changes through the unit of work. It then
 * calls SaveChangesAsync and writes an audit entry. Fields live in one shared catalog schema,
 * which EnsureCatalogAsync creates on first use. Every binding edit, from either side, ends in
 * ReplaceBindingsAsync, which only stages changes and leaves saving to its caller.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities.Archive;
using Ebys.Domain.Enums;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;
using System.Text.Json;

namespace Ebys.Application.Services;

public sealed class ArchiveDefinitionService : IArchiveDefinitionService
{
    /// <summary>
    /// The EntityType and TargetKey pair identifies the catalog schema that holds archive metadata
    /// fields. GetAsync looks it up, and EnsureCatalogAsync finds or creates it with the same two
    /// values.
    /// </summary>
    private const string CatalogEntityType = "Archive";
    private const string CatalogTargetKey = "Definitions";
    private readonly IUnitOfWork _uow;
    private readonly IArchiveHierarchyService _hierarchy;
    private readonly IDynamicSchemaService _schemas;
    private readonly IDynamicFieldEngine _engine;
    private readonly IAuditService _audit;

    public ArchiveDefinitionService(IUnitOfWork uow, IArchiveHierarchyService hierarchy,
        IDynamicSchemaService schemas, IDynamicFieldEngine engine, IAuditService audit)
    {
        _uow = uow;
        _hierarchy = hierarchy;
        _schemas = schemas;
        _engine = engine;
        _audit = audit;
    }

    public async Task<ArchiveDefinitionsDto> GetAsync()
    {
        // Each set is loaded whole and joined in memory below. Departments and groups are ordered
        // by name, types by SortOrder then name, and fields by SortOrder then label.
        var departments = (await _uow.Departments.GetAllAsync()).OrderBy(x => x.Name).ToList();
        var groups = (await _uow.ArchiveFolderGroups.GetAllAsync()).OrderBy(x => x.Name).ToList();
        var types = (await _uow.ArchiveDocumentTypes.GetAllAsync()).OrderBy(x => x.SortOrder).ThenBy(x => x.Name).ToList();
        var groupBindings = (await _uow.ArchiveFolderGroupMetadataFields.GetAllAsync()).ToList();
        var typeBindings = (await _uow.ArchiveDocumentTypeMetadataFields.GetAllAsync()).ToList();
        var catalog = await _uow.DynamicSchemas.FirstOrDefaultAsync(x => x.EntityType == CatalogEntityType && x.TargetKey == CatalogTargetKey);
        var catalogId = catalog?.Id;
        // Fields are taken from the catalog schema plus any field referenced by a binding, so a
        // bound field stored under another schema still appears in the result.
        var linkedIds = groupBindings.Select(x => x.FieldId).Concat(typeBindings.Select(x => x.FieldId)).ToHashSet();
        var fields = (await _uow.DynamicSchemaFields.FindAsync(x => x.SchemaId == catalogId || linkedIds.Contains(x.Id)))
            .OrderBy(x => x.SortOrder).ThenBy(x => x.Label).ToList();
        // These are lookup maps for display names. A group whose department no longer exists gets
        // a fixed placeholder name, and a parent id with no matching group gives a null parent
        // name.
        var departmentNames = departments.ToDictionary(x => x.Id, x => x.Name);
        var groupNames = groups.ToDictionary(x => x.Id, x => x.Name);

        return new ArchiveDefinitionsDto(
            departments.Select(x => new ArchiveDefinitionDepartmentDto(x.Id, x.Name, x.Code)).ToList(),
            groups.Select(x => new ArchiveDefinitionFolderGroupDto(
                x.Id, x.DepartmentId,
                departmentNames.GetValueOrDefault(x.DepartmentId, "Silinmiş birim"), x.ParentFolderGroupId,
                x.ParentFolderGroupId.HasValue ? groupNames.GetValueOrDefault(x.ParentFolderGroupId.Value) : null, x.Code, x.Name, x.Description,
                ArchiveEtags.ToETag(x.RowVersion),
                [.. groupBindings.Where(y => y.FolderGroupId == x.Id).Select(y => y.FieldId)])
            {
                RequiredFieldIds = [.. groupBindings.Where(y => y.FolderGroupId == x.Id && y.IsRequired).Select(y => y.FieldId)]
            }).ToList(),
            fields.Select(x =>
            {
                // The DataType sent to the client comes from the engine's adapted definition of
                // each stored field.
                var definition = _engine.Adapt(x);
                // Each field lists every group and type it is bound to, and separately the subset
                // whose binding is marked required. For example, bindings (G1, required) and (G2,
                // optional) give FolderGroupIds [G1, G2] and RequiredFolderGroupIds [G1].
                return new ArchiveDefinitionFieldDto(x.Id, x.FieldKey, x.Label, definition.DataType, x.Placeholder,
                    x.HelpText, x.OptionsJson, x.IsRequired, x.SortOrder,
                    [.. groupBindings.Where(y => y.FieldId == x.Id).Select(y => y.FolderGroupId)],
                    [.. typeBindings.Where(y => y.FieldId == x.Id).Select(y => y.DocumentTypeId)])
                {
                    RequiredFolderGroupIds = [.. groupBindings.Where(y => y.FieldId == x.Id && y.IsRequired).Select(y => y.FolderGroupId)],
                    RequiredDocumentTypeIds = [.. typeBindings.Where(y => y.FieldId == x.Id && y.IsRequired).Select(y => y.DocumentTypeId)]
                };
            }).ToList(),
            types.Select(x => Map(x, [.. typeBindings.Where(y => y.DocumentTypeId == x.Id).Select(y => y.FieldId)])
            with
            {
                // Map fills the type's bound field ids, and the with expression adds the ids of
                // the bindings flagged required.
                RequiredFieldIds = [.. typeBindings.Where(y => y.DocumentTypeId == x.Id && y.IsRequired).Select(y => y.FieldId)]
            }).ToList());
    }

    public async Task<ArchiveFolderGroupDto> UpdateFolderGroupAsync(UpdateArchiveFolderGroupDefinitionDto dto, Guid userId, string actor, string? ipAddress = null)
    {
        // Steps run in order: existence, version check, input validation, code uniqueness, parent
        // validation, and only then mutation. A request rejected at any step therefore leaves the
        // entity unchanged.
        var group = await _uow.ArchiveFolderGroups.GetByIdAsync(dto.Id) ?? throw new InvalidOperationException("Klasör grubu bulunamadı.");
        ArchiveEtags.EnsureMatches(group.RowVersion, dto.ETag);
        ValidateName(dto.Code, dto.Name, dto.Description);
        // Codes must be unique within a department, compared trimmed and case-insensitively, with
        // the group itself excluded. For example, a stored "ab" in the same department blocks " AB
        // ".
        if ((await _uow.ArchiveFolderGroups.FindAsync(x => x.DepartmentId == group.DepartmentId && x.Id != group.Id))
            .Any(x => string.Equals(x.Code, dto.Code.Trim(), StringComparison.OrdinalIgnoreCase)))
            throw new InvalidOperationException("Bu birimde aynı kodla başka bir klasör grubu bulunuyor.");
        // This must run before ParentFolderGroupId is assigned, because it checks the proposed
        // parent against the group's own id, department and current ancestry.
        await ValidateParentAsync(group, dto.ParentFolderGroupId);
        group.ParentFolderGroupId = dto.ParentFolderGroupId;
        // Code and name are stored trimmed, and a blank description is stored as null through
        // Normalize.
        group.Code = dto.Code.Trim(); group.Name = dto.Name.Trim(); group.Description = Normalize(dto.Description);
        group.UpdatedBy = actor; _uow.ArchiveFolderGroups.Update(group);
        await _uow.SaveChangesAsync();
        await AuditAsync("ArchiveFolderGroupUpdated", "ArchiveFolderGroup", group.Id, userId, actor, ipAddress);
        // The ETag is built after SaveChangesAsync, so it comes from whatever RowVersion the
        // entity holds once the save has completed.
        return new(group.Id, group.DepartmentId, group.Code, group.Name, group.Description, ArchiveEtags.ToETag(group.RowVersion), group.ParentFolderGroupId,
            group.DefaultMetadataSchemaId);
    }

    public async Task DeleteFolderGroupAsync(Guid id, Guid userId, string actor, string etag, string? ipAddress = null)
    {
        var group = await _uow.ArchiveFolderGroups.GetByIdAsync(id) ?? throw new InvalidOperationException("Klasör grubu bulunamadı.");
        ArchiveEtags.EnsureMatches(group.RowVersion, etag);
        // A group with child groups or folders is refused. Otherwise its field bindings are
        // deleted in the same unit of work as the group, and one SaveChangesAsync writes both.
        if ((await _uow.ArchiveFolderGroups.FindAsync(x => x.ParentFolderGroupId == id)).Any()
            || (await _uow.ArchiveFolders.FindAsync(x => x.FolderGroupId == id)).Any())
            throw new InvalidOperationException("Alt grup veya klasör içeren klasör grubu silinemez.");
        foreach (var binding in (await _uow.ArchiveFolderGroupMetadataFields.FindAsync(x => x.FolderGroupId == id)).ToList())
            _uow.ArchiveFolderGroupMetadataFields.Delete(binding);
        group.UpdatedBy = actor; _uow.ArchiveFolderGroups.Delete(group);
        await _uow.SaveChangesAsync();
        await AuditAsync("ArchiveFolderGroupDeleted", "ArchiveFolderGroup", id, userId, actor, ipAddress);
    }

    public async Task<ArchiveDefinitionDocumentTypeDto> CreateDocumentTypeAsync(CreateArchiveDocumentTypeDto dto, Guid userId, string actor, string? ipAddress = null)
    {
        // Document type codes must be unique across all types, whereas folder group codes are only
        // checked within one department.
        ValidateName(dto.Code, dto.Name, dto.Description);
        await EnsureDocumentTypeCodeAsync(dto.Code);
        var entity = new ArchiveDocumentType { Code = dto.Code.Trim(), Name = dto.Name.Trim(), Description = Normalize(dto.Description),
            IsActive = dto.IsActive, SortOrder = dto.SortOrder, CreatedBy = actor };
        await _uow.ArchiveDocumentTypes.AddAsync(entity); await _uow.SaveChangesAsync();
        await AuditAsync("ArchiveDocumentTypeCreated", "ArchiveDocumentType", entity.Id, userId, actor, ipAddress);
        // A newly created type has no field bindings yet, so the mapped DTO carries an empty field
        // list.
        return Map(entity, []);
    }

    public async Task<ArchiveDefinitionDocumentTypeDto> UpdateDocumentTypeAsync(UpdateArchiveDocumentTypeDto dto, Guid userId, string actor, string? ipAddress = null)
    {
        var entity = await _uow.ArchiveDocumentTypes.GetByIdAsync(dto.Id) ?? throw new InvalidOperationException("Belge türü bulunamadı.");
        ArchiveEtags.EnsureMatches(entity.RowVersion, dto.ETag);
        ValidateName(dto.Code, dto.Name, dto.Description);
        // Passing the type's own id excludes it from the duplicate check, so saving the type with
        // an unchanged code succeeds.
        await EnsureDocumentTypeCodeAsync(dto.Code, dto.Id);
        entity.Code = dto.Code.Trim(); entity.Name = dto.Name.Trim(); entity.Description = Normalize(dto.Description);
        entity.IsActive = dto.IsActive; entity.SortOrder = dto.SortOrder; entity.UpdatedBy = actor;
        _uow.ArchiveDocumentTypes.Update(entity); await _uow.SaveChangesAsync();
        await AuditAsync("ArchiveDocumentTypeUpdated", "ArchiveDocumentType", entity.Id, userId, actor, ipAddress);
        // Bindings are read back after the save so that the returned DTO lists the type's current
        // field ids. The required ids are not filled in on this path.
        var fields = (await _uow.ArchiveDocumentTypeMetadataFields.FindAsync(x => x.DocumentTypeId == entity.Id)).Select(x => x.FieldId).ToList();
        return Map(entity, fields);
    }

    public async Task DeleteDocumentTypeAsync(Guid id, Guid userId, string actor, string etag, string? ipAddress = null)
    {
        var entity = await _uow.ArchiveDocumentTypes.GetByIdAsync(id) ?? throw new InvalidOperationException("Belge türü bulunamadı.");
        ArchiveEtags.EnsureMatches(entity.RowVersion, etag);
        // A type used by any archive document cannot be deleted. Otherwise its bindings are
        // removed along with it in a single save.
        if ((await _uow.ArchiveDocuments.FindAsync(x => x.DocumentTypeId == id)).Any())
            throw new InvalidOperationException("Arşiv belgelerinde kullanılan belge türü silinemez.");
        foreach (var binding in (await _uow.ArchiveDocumentTypeMetadataFields.FindAsync(x => x.DocumentTypeId == id)).ToList())
            _uow.ArchiveDocumentTypeMetadataFields.Delete(binding);
        entity.UpdatedBy = actor; _uow.ArchiveDocumentTypes.Delete(entity); await _uow.SaveChangesAsync();
        await AuditAsync("ArchiveDocumentTypeDeleted", "ArchiveDocumentType", id, userId, actor, ipAddress);
    }

    public async Task CreateFieldAsync(CreateArchiveDefinitionFieldDto dto, Guid userId, string actor, string? ipAddress = null)
    {
        // The key, label, lengths and options are all checked before the catalog is looked up, so
        // invalid input never creates the catalog schema.
        ValidateField(dto.FieldKey, dto.Label, dto.Placeholder, dto.HelpText, dto.SortOrder);
        ValidateOptions(dto.DataType, dto.Options);
        // When the catalog is missing, EnsureCatalogAsync saves the new schema immediately, so its
        // Id is available for the field created below.
        var schema = await EnsureCatalogAsync(actor);
        // The catalog field is always created with required set to false, because requiredness is
        // set per group or type binding. FieldType lower-cases the enum name, so SingleSelect
        // becomes "singleselect".
        await _schemas.CreateFieldAsync(new CreateDynamicSchemaFieldDto(schema.Id, dto.FieldKey, dto.Label, FieldType(dto.DataType),
            dto.Placeholder, dto.HelpText, dto.Options, false, dto.SortOrder), actor);
        // This audit entry is logged against the catalog schema id, not against the new field.
        await AuditAsync("ArchiveMetadataFieldCreated", "DynamicSchema", schema.Id, userId, actor, ipAddress);
    }

    public async Task UpdateFieldAsync(UpdateArchiveDefinitionFieldDto dto, Guid userId, string actor, string? ipAddress = null)
    {
        ValidateField(dto.FieldKey, dto.Label, dto.Placeholder, dto.HelpText, dto.SortOrder);
        ValidateOptions(dto.DataType, dto.Options);
        var field = await _uow.DynamicSchemaFields.GetByIdAsync(dto.Id) ?? throw new InvalidOperationException("Üst veri alanı bulunamadı.");
        // The key and the required flag (set per binding) are kept from the stored field; the
        // rest comes from the input.
        field.DataType = dto.DataType;
        // The input FieldKey still has to pass ValidateField, even though the stored key is the
        // one passed on. The schema service receives the lower-cased name of the same DataType
        // that was just set on the loaded entity.
        await _schemas.UpdateFieldAsync(new UpdateDynamicSchemaFieldDto(field.Id, field.SchemaId, field.FieldKey, dto.Label, FieldType(dto.DataType),
            dto.Placeholder, dto.HelpText, dto.Options, field.IsRequired, dto.SortOrder), actor);
        await AuditAsync("ArchiveMetadataFieldUpdated", "DynamicSchemaField", field.Id, userId, actor, ipAddress);
    }

    public async Task DeleteFieldAsync(Guid id, Guid userId, string actor, string? ipAddress = null)
    {
        // A field that has any stored folder or document metadata value cannot be deleted.
        if ((await _uow.ArchiveFolderMetadataValues.FindAsync(x => x.FieldId == id)).Any()
            || (await _uow.ArchiveDocumentMetadataValues.FindAsync(x => x.FieldId == id)).Any())
            throw new InvalidOperationException("Arşiv metadata değeri bulunan alan silinemez.");
        foreach (var binding in (await _uow.ArchiveFolderGroupMetadataFields.FindAsync(x => x.FieldId == id)).ToList())
            _uow.ArchiveFolderGroupMetadataFields.Delete(binding);
        foreach (var binding in (await _uow.ArchiveDocumentTypeMetadataFields.FindAsync(x => x.FieldId == id)).ToList())
            _uow.ArchiveDocumentTypeMetadataFields.Delete(binding);
        // Bindings are removed and saved first, and the schema service then deletes the field
        // itself in a separate call.
        await _uow.SaveChangesAsync();
        await _schemas.DeleteFieldAsync(id, actor);
        await AuditAsync("ArchiveMetadataFieldDeleted", "DynamicSchemaField", id, userId, actor, ipAddress);
    }

    /// <summary>
    /// Replaces the whole set of fields bound to one folder group. The private method first checks
    /// that the group and every field exist.
    /// </summary>
    public Task SetFolderGroupFieldsAsync(Guid folderGroupId, IReadOnlyCollection<Guid> fieldIds, Guid userId, string actor, string? ipAddress = null,
        IReadOnlyCollection<Guid>? requiredIds = null) =>
        ReplaceGroupBindingsAsync(folderGroupId, fieldIds, userId, actor, ipAddress, requiredIds);

    /// <summary>
    /// Replaces the whole set of fields bound to one document type, after checking that the type
    /// and every field exist.
    /// </summary>
    public Task SetDocumentTypeFieldsAsync(Guid documentTypeId, IReadOnlyCollection<Guid> fieldIds, Guid userId, string actor, string? ipAddress = null,
        IReadOnlyCollection<Guid>? requiredIds = null) =>
        ReplaceTypeBindingsAsync(documentTypeId, fieldIds, userId, actor, ipAddress, requiredIds);

    /// <summary>
    /// The mirror of SetFolderGroupFieldsAsync: here the field is fixed and the set of groups bound
    /// to it is replaced. Each distinct group id is checked to exist first, and the first missing
    /// one throws.
    /// </summary>
    public async Task SetFieldFolderGroupsAsync(Guid fieldId, IReadOnlyCollection<Guid> folderGroupIds, Guid userId, string actor, string? ipAddress = null,
        IReadOnlyCollection<Guid>? requiredIds = null)
    {
        await EnsureFieldAsync(fieldId);
        foreach (var id in folderGroupIds.Distinct())
            _ = await _uow.ArchiveFolderGroups.GetByIdAsync(id) ?? throw new InvalidOperationException("Klasör grubu bulunamadı.");
        await ReplaceBindingsAsync(await _uow.ArchiveFolderGroupMetadataFields.FindAsync(x => x.FieldId == fieldId), folderGroupIds,
            x => x.FolderGroupId, id => new ArchiveFolderGroupMetadataField { FolderGroupId = id, FieldId = fieldId, CreatedBy = actor },
            _uow.ArchiveFolderGroupMetadataFields, actor, requiredIds, (x, value) => x.IsRequired = value);
        await _uow.SaveChangesAsync(); await AuditAsync("ArchiveMetadataFieldFolderGroupsChanged", "DynamicSchemaField", fieldId, userId, actor, ipAddress);
    }

    /// <summary>
    /// Same as SetFieldFolderGroupsAsync, but it replaces the set of document types bound to the
    /// field.
    /// </summary>
    public async Task SetFieldDocumentTypesAsync(Guid fieldId, IReadOnlyCollection<Guid> documentTypeIds, Guid userId, string actor, string? ipAddress = null,
        IReadOnlyCollection<Guid>? requiredIds = null)
    {
        await EnsureFieldAsync(fieldId);
        foreach (var id in documentTypeIds.Distinct())
            _ = await _uow.ArchiveDocumentTypes.GetByIdAsync(id) ?? throw new InvalidOperationException("Belge türü bulunamadı.");
        await ReplaceBindingsAsync(await _uow.ArchiveDocumentTypeMetadataFields.FindAsync(x => x.FieldId == fieldId), documentTypeIds,
            x => x.DocumentTypeId, id => new ArchiveDocumentTypeMetadataField { DocumentTypeId = id, FieldId = fieldId, CreatedBy = actor },
            _uow.ArchiveDocumentTypeMetadataFields, actor, requiredIds, (x, value) => x.IsRequired = value);
        await _uow.SaveChangesAsync(); await AuditAsync("ArchiveMetadataFieldDocumentTypesChanged", "DynamicSchemaField", fieldId, userId, actor, ipAddress);
    }

    /// <summary>
    /// Nothing is written until SaveChangesAsync, and the audit entry is logged only after that
    /// save succeeds.
    /// </summary>
    private async Task ReplaceGroupBindingsAsync(Guid groupId, IReadOnlyCollection<Guid> fieldIds, Guid userId, string actor, string? ipAddress,
        IReadOnlyCollection<Guid>? requiredIds)
    {
        if (await _uow.ArchiveFolderGroups.GetByIdAsync(groupId) is null) throw new InvalidOperationException("Klasör grubu bulunamadı.");
        await EnsureFieldsAsync(fieldIds);
        await ReplaceBindingsAsync(await _uow.ArchiveFolderGroupMetadataFields.FindAsync(x => x.FolderGroupId == groupId), fieldIds,
            x => x.FieldId, id => new ArchiveFolderGroupMetadataField { FolderGroupId = groupId, FieldId = id, CreatedBy = actor },
            _uow.ArchiveFolderGroupMetadataFields, actor, requiredIds, (x, value) => x.IsRequired = value);
        await _uow.SaveChangesAsync(); await AuditAsync("ArchiveFolderGroupFieldsChanged", "ArchiveFolderGroup", groupId, userId, actor, ipAddress);
    }

    private async Task ReplaceTypeBindingsAsync(Guid typeId, IReadOnlyCollection<Guid> fieldIds, Guid userId, string actor, string? ipAddress,
        IReadOnlyCollection<Guid>? requiredIds)
    {
        if (await _uow.ArchiveDocumentTypes.GetByIdAsync(typeId) is null) throw new InvalidOperationException("Belge türü bulunamadı.");
        await EnsureFieldsAsync(fieldIds);
        await ReplaceBindingsAsync(await _uow.ArchiveDocumentTypeMetadataFields.FindAsync(x => x.DocumentTypeId == typeId), fieldIds,
            x => x.FieldId, id => new ArchiveDocumentTypeMetadataField { DocumentTypeId = typeId, FieldId = id, CreatedBy = actor },
            _uow.ArchiveDocumentTypeMetadataFields, actor, requiredIds, (x, value) => x.IsRequired = value);
        await _uow.SaveChangesAsync(); await AuditAsync("ArchiveDocumentTypeFieldsChanged", "ArchiveDocumentType", typeId, userId, actor, ipAddress);
    }

    /// <summary>
    /// getTargetId returns the id on the side that varies, and that id is compared with
    /// selectedIds. The method stages deletes, updates and adds only, so callers must call
    /// SaveChangesAsync afterwards.
    /// </summary>
    private static async Task ReplaceBindingsAsync<T>(IEnumerable<T> currentItems, IReadOnlyCollection<Guid> selectedIds, Func<T, Guid> getTargetId,
        Func<Guid, T> create, IRepository<T> repository, string actor, IReadOnlyCollection<Guid>? requiredIds, Action<T, bool> setRequired) where T : BaseEntity
    {
        // Duplicate ids in the selection collapse, so each target gets at most one new binding.
        var selected = selectedIds.Distinct().ToHashSet();
        var current = currentItems.ToList();
        // Bindings whose target is no longer selected are deleted, with the actor recorded on each
        // one first.
        foreach (var binding in current.Where(x => !selected.Contains(getTargetId(x))))
        {
            binding.UpdatedBy = actor;
            repository.Delete(binding);
        }
        // Kept bindings are touched only when requiredIds is given. A null requiredIds leaves
        // their flags as they are, while an empty collection marks them all optional.
        foreach (var binding in current.Where(x => selected.Contains(getTargetId(x))))
            if (requiredIds is not null)
            {
                setRequired(binding, requiredIds.Contains(getTargetId(binding)));
                binding.UpdatedBy = actor;
                repository.Update(binding);
            }
        // Selected targets that are not yet bound get a new binding, required only if listed in
        // requiredIds. Example: current {A, B}, selected {B, C}, required {C} deletes A, sets B
        // optional and adds C as required. With required null, B keeps its flag and C is added as
        // optional. Ids in requiredIds that are not selected are ignored.
        foreach (var newId in selected.Except(current.Select(getTargetId)))
        {
            var binding = create(newId);
            setRequired(binding, requiredIds?.Contains(newId) == true);
            await repository.AddAsync(binding);
        }
    }

    private async Task ValidateParentAsync(ArchiveFolderGroup group, Guid? parentId)
    {
        // A null parent makes the group a root, so no further checks are needed.
        if (!parentId.HasValue) return;
        if (parentId == group.Id) throw new InvalidOperationException("Klasör grubu kendisinin üst grubu olamaz.");
        var parent = await _uow.ArchiveFolderGroups.GetByIdAsync(parentId.Value) ?? throw new InvalidOperationException("Üst klasör grubu bulunamadı.");
        if (parent.DepartmentId != group.DepartmentId) throw new InvalidOperationException("Üst grup aynı birimde olmalıdır.");
        // Walks up from the new parent, recording each id. Meeting an id already seen, including
        // the group itself, means the link would close a loop. Example: making B the parent of A
        // when B's parent is A gives visited {A}, adds B, meets A again and throws. The walk ends
        // at a root or at a parent id with no stored group.
        var visited = new HashSet<Guid> { group.Id };
        while (parent is not null)
        {
            if (!visited.Add(parent.Id)) throw new InvalidOperationException("Klasör grubu hiyerarşisinde döngü oluşturulamaz.");
            parent = parent.ParentFolderGroupId is null ? null : await _uow.ArchiveFolderGroups.GetByIdAsync(parent.ParentFolderGroupId.Value);
        }
    }

    private async Task<Domain.Entities.DynamicSchema> EnsureCatalogAsync(string actor)
    {
        // Uses the same lookup as GetAsync, so both always see the same catalog schema.
        var schema = await _uow.DynamicSchemas.FirstOrDefaultAsync(x => x.EntityType == CatalogEntityType && x.TargetKey == CatalogTargetKey);
        if (schema is not null) return schema;
        schema = new() { Name = "Arşiv Üst Veri Alanları", EntityType = CatalogEntityType, TargetKey = CatalogTargetKey,
            Description = "Arşiv tanımlarında kullanılan ortak alanlar.", CreatedBy = actor };
        // The schema is saved at once so that later calls find it and the caller can use its Id.
        await _uow.DynamicSchemas.AddAsync(schema); await _uow.SaveChangesAsync(); return schema;
    }

    /// <summary>
    /// Each distinct id is checked in turn, and the first missing field throws.
    /// </summary>
    private async Task EnsureFieldsAsync(IEnumerable<Guid> ids)
    { foreach (var id in ids.Distinct()) await EnsureFieldAsync(id); }

    private async Task EnsureFieldAsync(Guid id)
    {
        if (await _uow.DynamicSchemaFields.GetByIdAsync(id) is null) throw new InvalidOperationException("Üst veri alanı bulunamadı.");
    }

    private async Task EnsureDocumentTypeCodeAsync(string code, Guid? currentId = null)
    {
        // Loads every type and compares codes in memory, trimmed and case-insensitively. On
        // create, currentId is null, so no type is excluded from the check.
        if ((await _uow.ArchiveDocumentTypes.GetAllAsync()).Any(x => x.Id != currentId
            && string.Equals(x.Code, code.Trim(), StringComparison.OrdinalIgnoreCase)))
            throw new InvalidOperationException("Bu belge türü kodu zaten kullanılıyor.");
    }

    private static ArchiveDefinitionDocumentTypeDto Map(ArchiveDocumentType x, IReadOnlyList<Guid> fieldIds) => new(
        x.Id, x.Code, x.Name, x.Description, x.IsActive, x.SortOrder, ArchiveEtags.ToETag(x.RowVersion), fieldIds);

    private static void ValidateName(string code, string name, string? description)
    {
        // Code and name are measured after trimming, with limits of 100 and 300 characters. The
        // description is measured untrimmed up to 2000 characters and may be null.
        if (string.IsNullOrWhiteSpace(code) || code.Trim().Length > 100 || string.IsNullOrWhiteSpace(name)
            || name.Trim().Length > 300 || description?.Length > 2000)
            throw new InvalidOperationException("Kod ve ad zorunludur; alan uzunluklarını kontrol ediniz.");
    }

    private static void ValidateField(string key, string label, string? placeholder, string? helpText, int sortOrder)
    {
        // After trimming, the key is limited to 100 characters and the label to 200. The
        // placeholder is limited to 500, the help text to 1000, and the sort order must not be
        // negative.
        if (string.IsNullOrWhiteSpace(key) || key.Trim().Length > 100 || string.IsNullOrWhiteSpace(label)
            || label.Trim().Length > 200 || placeholder?.Length > 500 || helpText?.Length > 1000 || sortOrder < 0)
            throw new InvalidOperationException("Alan anahtarı ve etiketi zorunludur; alan uzunluklarını ve sırayı kontrol ediniz.");
    }

    private static void ValidateOptions(DynamicFieldDataType type, string? options)
    {
        // IsDefined rejects integers cast to the enum that match no declared member.
        if (!Enum.IsDefined(type)) throw new InvalidOperationException("Alan türü geçersiz.");
        // Single and multi select fields need a JSON string array with at least one entry, none
        // blank and none over 500 characters. Blank options count as an empty array, and JSON null
        // fails the length pattern, so ["A",""] is rejected. Malformed JSON makes the deserializer
        // throw its own exception, and other types skip this check.
        if ((type is DynamicFieldDataType.SingleSelect or DynamicFieldDataType.MultiSelect)
            && ((string.IsNullOrWhiteSpace(options) ? [] : JsonSerializer.Deserialize<string[]>(options)) is not { Length: > 0 } values
            || values.Any(x => string.IsNullOrWhiteSpace(x) || x.Length > 500)))
            throw new InvalidOperationException("Liste için en az bir geçerli seçenek ekleyiniz.");
    }

    /// <summary>
    /// Whitespace-only or null input becomes null, and any other text is trimmed.
    /// </summary>
    private static string? Normalize(string? value) => string.IsNullOrWhiteSpace(value) ? null : value.Trim();
    private static string FieldType(DynamicFieldDataType type) => type.ToString().ToLowerInvariant();
    /// <summary>
    /// Every entry is logged with a success status, a fixed category and a message naming the
    /// actor, whichever action it records.
    /// </summary>
    private Task AuditAsync(string action, string target, Guid id, Guid userId, string actor, string? ipAddress) =>
        _audit.LogAsync(action, target, id, "Success", userId, ipAddress, $"{actor} tarafından güncellendi.", null, default, "UserAction", null);
}
