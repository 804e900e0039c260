/*
 * Manages reusable signing workflows, which are named, ordered lists of user steps that the owner
 * may share, and turns them into document signatories. Public methods check access first. Reads go
 * through MapDefinitionsAsync or MapDefinitionAsync, which join steps with user, title and
 * department names. Create and update save the definition row first and then rewrite its steps
 * through ReplaceStepsAsync, which saves separately. Every incoming step list goes through
 * NormalizeSteps, so each user appears at most once and orders run 1..n. ImportAsync builds a
 * create request from exported data and reuses CreateAsync.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using System.Linq.Expressions;

namespace Ebys.Application.Services;

public class WorkflowDefinitionService : IWorkflowDefinitionService
{
    private readonly IUnitOfWork _uow;

    public WorkflowDefinitionService(IUnitOfWork uow)
    {
        _uow = uow;
    }

    /// <summary>
    /// Returns active definitions the user owns or that are shared. When a document type is given,
    /// definitions with no target type also match it, because a null target means the definition
    /// fits any type. The list is sorted with shared definitions first (true sorts above false when
    /// descending), then by name.
    /// </summary>
    public async Task<IReadOnlyList<WorkflowDefinitionDto>> GetAccessibleAsync(Guid userId, DocumentType? documentType = null)
    {
        var definitions = await _uow.WorkflowDefinitions.FindAsync(x =>
            x.IsActive
            && (x.OwnerUserId == userId || x.IsShared)
            && (!documentType.HasValue || x.TargetDocumentType == null || x.TargetDocumentType == documentType));

        return await MapDefinitionsAsync(
            definitions
                .OrderByDescending(x => x.IsShared)
                .ThenBy(x => x.Name)
                .ToList(),
            userId);
    }

    public async Task<WorkflowDefinitionDto?> GetByIdAsync(Guid id, Guid userId)
    {
        var definition = await _uow.WorkflowDefinitions.GetByIdAsync(id);
        // Not found and no access both give null, so callers cannot tell them apart.
        if (definition == null || !CanAccess(definition, userId))
            return null;

        return await MapDefinitionAsync(definition, userId);
    }

    public async Task<WorkflowDefinitionDto> CreateAsync(CreateWorkflowDefinitionDto dto, Guid userId, string createdBy)
    {
        // Steps are normalized before anything is written, so an empty step list throws before a
        // definition row exists.
        var normalizedSteps = NormalizeSteps(dto.Steps);
        await EnsureNameUniqueAsync(dto.Name, userId, null);

        var definition = new WorkflowDefinition
        {
            OwnerUserId = userId,
            Name = dto.Name.Trim(),
            Description = NormalizeNullable(dto.Description),
            TargetDocumentType = dto.TargetDocumentType,
            IsShared = dto.IsShared,
            IsActive = true,
            VersionNo = 1,
            CreatedBy = createdBy
        };

        // The definition is saved first, and its Id then keys the steps that ReplaceStepsAsync
        // writes. The two saves are separate calls.
        await _uow.WorkflowDefinitions.AddAsync(definition);
        await _uow.SaveChangesAsync();
        await ReplaceStepsAsync(definition.Id, normalizedSteps, createdBy);

        // The null-forgiving operator holds because the caller is the owner, and CanAccess always
        // passes for the owner.
        return (await GetByIdAsync(definition.Id, userId))!;
    }

    public async Task<WorkflowDefinitionDto> UpdateAsync(UpdateWorkflowDefinitionDto dto, Guid userId, string updatedBy)
    {
        var definition = await _uow.WorkflowDefinitions.GetByIdAsync(dto.Id)
            ?? throw new InvalidOperationException("İş akışı tanımı bulunamadı.");

        if (!CanEdit(definition, userId))
            throw new InvalidOperationException("Bu iş akışı tanımını düzenleme yetkiniz yok.");

        var normalizedSteps = NormalizeSteps(dto.Steps);
        // Passing dto.Id lets the definition keep its own name without tripping the uniqueness
        // check.
        await EnsureNameUniqueAsync(dto.Name, userId, dto.Id);

        definition.Name = dto.Name.Trim();
        definition.Description = NormalizeNullable(dto.Description);
        definition.TargetDocumentType = dto.TargetDocumentType;
        definition.IsShared = dto.IsShared;
        // Every update bumps VersionNo by one, even if nothing changed. ExportAsync carries this
        // number out with the data.
        definition.VersionNo += 1;
        definition.UpdatedBy = updatedBy;
        definition.UpdatedDate = DateTime.UtcNow;

        _uow.WorkflowDefinitions.Update(definition);
        await _uow.SaveChangesAsync();
        await ReplaceStepsAsync(definition.Id, normalizedSteps, updatedBy);

        return (await GetByIdAsync(definition.Id, userId))!;
    }

    /// <summary>
    /// The definition and all its steps are marked for deletion and committed in one
    /// SaveChangesAsync. UpdatedBy is stamped on each entity before it is deleted.
    /// </summary>
    public async Task DeleteAsync(Guid id, Guid userId, string deletedBy)
    {
        var definition = await _uow.WorkflowDefinitions.GetByIdAsync(id)
            ?? throw new InvalidOperationException("İş akışı tanımı bulunamadı.");

        if (!CanEdit(definition, userId))
            throw new InvalidOperationException("Bu iş akışı tanımını silme yetkiniz yok.");

        definition.UpdatedBy = deletedBy;
        _uow.WorkflowDefinitions.Delete(definition);

        var steps = await _uow.WorkflowDefinitionSteps.FindAsync(x => x.WorkflowDefinitionId == id);
        foreach (var step in steps)
        {
            step.UpdatedBy = deletedBy;
            _uow.WorkflowDefinitionSteps.Delete(step);
        }

        await _uow.SaveChangesAsync();
    }

    public async Task<IReadOnlyList<CreateDocumentSignatoryDto>> BuildSignatoriesAsync(Guid id, Guid userId)
    {
        var definition = await _uow.WorkflowDefinitions.GetByIdAsync(id)
            ?? throw new InvalidOperationException("İş akışı tanımı bulunamadı.");

        if (!CanAccess(definition, userId))
            throw new InvalidOperationException("Bu iş akışı tanımına erişim yetkiniz yok.");

        // Stored Order values can have gaps, so the steps are sorted by them and then renumbered
        // by position. For example, orders 2, 5, 9 become signatory orders 1, 2, 3.
        var steps = (await _uow.WorkflowDefinitionSteps.FindAsync(x => x.WorkflowDefinitionId == id))
            .OrderBy(x => x.Order)
            .ToList();

        return steps
            .Select((x, index) =>
            {
                // Any step without a concrete user makes the whole call throw. No partial list is
                // returned.
                if (!x.UserId.HasValue)
                    throw new InvalidOperationException("Genel evrak iş akışında somut kullanıcı hedefi zorunludur.");

                return new CreateDocumentSignatoryDto(x.UserId.Value, x.SignatoryType, index + 1);
            })
            .ToList();
    }

    /// <summary>
    /// Replaces a document's signatory list with the workflow's steps and records the workflow's id
    /// and name on the document. The name is copied, so later renames do not reach it.
    /// </summary>
    public async Task ApplyToDocumentAsync(Guid workflowDefinitionId, Guid documentId, Guid userId, string updatedBy)
    {
        var definition = await _uow.WorkflowDefinitions.GetByIdAsync(workflowDefinitionId)
            ?? throw new InvalidOperationException("İş akışı tanımı bulunamadı.");

        if (!CanAccess(definition, userId))
            throw new InvalidOperationException("Bu iş akışı tanımına erişim yetkiniz yok.");

        var document = await _uow.Documents.GetByIdAsync(documentId)
            ?? throw new InvalidOperationException("Belge bulunamadı.");

        // Incoming documents are rejected before any change is staged.
        if (document.DocumentType == DocumentType.Incoming)
            throw new InvalidOperationException("Gelen evraklarda iş akışı tanımı uygulanamaz.");

        document.WorkflowDefinitionId = definition.Id;
        document.WorkflowDefinitionName = definition.Name;
        document.UpdatedBy = updatedBy;
        document.UpdatedDate = DateTime.UtcNow;
        _uow.Documents.Update(document);

        // Existing signatories are removed rather than merged. Every new signatory starts as
        // Pending.
        var existing = await _uow.DocumentSignatories.FindAsync(x => x.DocumentId == documentId);
        foreach (var signatory in existing)
        {
            signatory.UpdatedBy = updatedBy;
            _uow.DocumentSignatories.Delete(signatory);
        }

        // The definition is loaded and access is checked again here. If a step lacks a user, the
        // exception comes before the single SaveChangesAsync at the end of this method, so the
        // staged document update and deletions are never saved by this method.
        var signatories = await BuildSignatoriesAsync(workflowDefinitionId, userId);
        foreach (var dto in signatories)
        {
            await _uow.DocumentSignatories.AddAsync(new DocumentSignatory
            {
                DocumentId = documentId,
                UserId = dto.UserId,
                SignatoryType = dto.SignatoryType,
                Status = SignatoryStatus.Pending,
                Order = dto.Order,
                CreatedBy = updatedBy
            });
        }

        await _uow.SaveChangesAsync();
    }

    public async Task<WorkflowDefinitionExportDto> ExportAsync(Guid id, Guid userId)
    {
        // Going through GetByIdAsync applies the access rule and provides resolved user, title and
        // department names for each step.
        var definition = await GetByIdAsync(id, userId)
            ?? throw new InvalidOperationException("İş akışı tanımı bulunamadı.");

        return new WorkflowDefinitionExportDto(definition.Name, definition.VersionNo)
        {
            Description = definition.Description,
            TargetDocumentType = definition.TargetDocumentType,
            IsShared = definition.IsShared,
            ExportedAtUtc = DateTime.UtcNow,
            Steps = definition.Steps
                .OrderBy(x => x.Order)
                .Select(x => new WorkflowDefinitionExportStepDto(x.UserId, x.SignatoryType, x.Order)
                {
                    NodeType = x.NodeType,
                    StepName = x.StepName,
                    FullName = x.FullName,
                    TitleName = x.TitleName,
                    DepartmentName = x.DepartmentName
                })
                .ToList()
        };
    }

    public async Task<WorkflowDefinitionDto> ImportAsync(WorkflowDefinitionExportDto dto, Guid userId, string createdBy)
    {
        // Imported steps are sorted by Order and renumbered from 1. Any step without a UserId
        // aborts the import before the name search or any write.
        var steps = dto.Steps
            .OrderBy(x => x.Order)
            .Select((x, index) =>
            {
                if (!x.UserId.HasValue)
                    throw new InvalidOperationException("İçe aktarılan genel iş akışında kullanıcı hedefi zorunludur.");

                return new CreateDocumentSignatoryDto(x.UserId.Value, x.SignatoryType, index + 1);
            })
            .ToList();

        var targetName = dto.Name.Trim();
        // Name clashes are checked case-insensitively against every definition the user can see,
        // including other owners' shared ones. CreateAsync's own check only looks at the user's
        // definitions and compares the trimmed name exactly.
        var existing = await GetAccessibleAsync(userId);
        var baseName = targetName;
        var importNo = 1;
        // Trace: if the name is taken, the first pass uses the plain suffix and sets importNo to
        // 2. If that is also taken, the next pass adds the number 2 to the suffix and sets
        // importNo to 3, and so on until a free name is found.
        while (existing.Any(x => string.Equals(x.Name, targetName, StringComparison.OrdinalIgnoreCase)))
        {
            targetName = importNo == 1 ? $"{baseName} (İçe Aktarıldı)" : $"{baseName} (İçe Aktarıldı {importNo})";
            importNo++;
        }

        var createDto = new CreateWorkflowDefinitionDto(targetName, steps)
        {
            Description = dto.Description,
            TargetDocumentType = dto.TargetDocumentType,
            IsShared = dto.IsShared
        };

        // CreateAsync normalizes the steps again, so a user listed twice in the export keeps only
        // their first step.
        return await CreateAsync(createDto, userId, createdBy);
    }

    /// <summary>
    /// Batch mapping loads steps for all listed definitions in one query. It loads the user, title
    /// and department tables once, however many definitions there are.
    /// </summary>
    private async Task<IReadOnlyList<WorkflowDefinitionDto>> MapDefinitionsAsync(
        IEnumerable<WorkflowDefinition> definitions,
        Guid userId)
    {
        var definitionList = definitions.ToList();
        // An empty input returns early, before any repository query.
        if (definitionList.Count == 0)
            return Array.Empty<WorkflowDefinitionDto>();

        var steps = (await _uow.WorkflowDefinitionSteps.FindAsync(x =>
                definitionList.Select(d => d.Id).Contains(x.WorkflowDefinitionId)))
            .ToList();

        var users = (await _uow.Users.GetAllAsync()).ToDictionary(x => x.Id);
        var titles = (await _uow.Titles.GetAllAsync()).ToDictionary(x => x.Id, x => x.Name);
        var departments = (await _uow.Departments.GetAllAsync()).ToDictionary(x => x.Id, x => x.Name);

        return definitionList
            .Select(definition => MapDefinition(definition, steps, users, titles, departments, userId))
            .ToList();
    }

    private async Task<WorkflowDefinitionDto> MapDefinitionAsync(WorkflowDefinition definition, Guid userId)
    {
        var users = (await _uow.Users.GetAllAsync()).ToDictionary(x => x.Id);
        var titles = (await _uow.Titles.GetAllAsync()).ToDictionary(x => x.Id, x => x.Name);
        var departments = (await _uow.Departments.GetAllAsync()).ToDictionary(x => x.Id, x => x.Name);
        // Single-definition mapping still loads every user, title and department, but only this
        // definition's steps.
        var steps = (await _uow.WorkflowDefinitionSteps.FindAsync(x => x.WorkflowDefinitionId == definition.Id)).ToList();

        return MapDefinition(definition, steps, users, titles, departments, userId);
    }

    private static WorkflowDefinitionDto MapDefinition(
        WorkflowDefinition definition,
        IEnumerable<WorkflowDefinitionStep> allSteps,
        IReadOnlyDictionary<Guid, User> users,
        IReadOnlyDictionary<Guid, string> titles,
        IReadOnlyDictionary<Guid, string> departments,
        Guid userId)
    {
        // allSteps may hold steps of many definitions, so they are filtered by this definition's
        // Id before ordering.
        var steps = allSteps
            .Where(x => x.WorkflowDefinitionId == definition.Id)
            .OrderBy(x => x.Order)
            .Select(x =>
            {
                // A step whose UserId is missing or unknown still maps. It gets a fixed
                // placeholder name and null title and department.
                var user = x.UserId.HasValue && users.TryGetValue(x.UserId.Value, out var mappedUser)
                    ? mappedUser
                    : null;

                return new WorkflowDefinitionStepDto(
                    x.Id,
                    x.UserId,
                    user?.FullName ?? "Bilinmeyen kullanıcı",
                    user?.TitleId.HasValue == true && titles.TryGetValue(user.TitleId.Value, out var titleName) ? titleName : null,
                    user?.DepartmentId.HasValue == true && departments.TryGetValue(user.DepartmentId.Value, out var departmentName) ? departmentName : null,
                    x.SignatoryType,
                    x.Order)
                {
                    NodeType = x.NodeType,
                    StepName = x.StepName
                };
            })
            .ToList();

        return new WorkflowDefinitionDto(definition.Id, definition.Name)
        {
            Description = definition.Description,
            TargetDocumentType = definition.TargetDocumentType,
            IsShared = definition.IsShared,
            CanEdit = CanEdit(definition, userId),
            VersionNo = definition.VersionNo,
            CreatedDate = definition.CreatedDate,
            Steps = steps
        };
    }

    private async Task EnsureNameUniqueAsync(string name, Guid userId, Guid? currentId)
    {
        var normalized = name.Trim();
        // The lookup ignores IsActive, so an inactive definition with the same trimmed name still
        // blocks the name.
        var existing = await _uow.WorkflowDefinitions.FirstOrDefaultAsync(x => x.OwnerUserId == userId && x.Name == normalized);
        // currentId excludes the definition being updated. On create it is null, so any match
        // throws.
        if (existing != null && (currentId == null || existing.Id != currentId.Value))
            throw new InvalidOperationException("Aynı isimde iş akışı tanımı zaten var.");
    }

    private async Task ReplaceStepsAsync(Guid workflowDefinitionId, IEnumerable<CreateDocumentSignatoryDto> steps, string updatedBy)
    {
        // All existing steps are deleted and the normalized list is inserted fresh, so step Ids
        // change on every save.
        var existing = await _uow.WorkflowDefinitionSteps.FindAsync(x => x.WorkflowDefinitionId == workflowDefinitionId);
        foreach (var step in existing)
        {
            step.UpdatedBy = updatedBy;
            _uow.WorkflowDefinitionSteps.Delete(step);
        }

        var normalizedSteps = NormalizeSteps(steps);
        foreach (var dto in normalizedSteps)
        {
            await _uow.WorkflowDefinitionSteps.AddAsync(new WorkflowDefinitionStep
            {
                WorkflowDefinitionId = workflowDefinitionId,
                UserId = dto.UserId,
                SignatoryType = dto.SignatoryType,
                Order = dto.Order,
                NodeType = "UserAction",
                StepName = dto.SignatoryType == SignatoryType.Signature ? "İmza" : "Paraf",
                CreatedBy = updatedBy
            });
        }

        await _uow.SaveChangesAsync();
    }

    private static List<CreateDocumentSignatoryDto> NormalizeSteps(IEnumerable<CreateDocumentSignatoryDto> steps)
    {
        // A null list counts as empty. Duplicates by UserId keep the first entry, and input order
        // is kept, not sorted by Order. For example, [A signature, B, A] becomes [A signature at
        // order 1, B at order 2].
        var normalized = (steps ?? Enumerable.Empty<CreateDocumentSignatoryDto>())
            .GroupBy(x => x.UserId)
            .Select(x => x.First())
            .Select((x, index) => new CreateDocumentSignatoryDto(x.UserId, x.SignatoryType, index + 1))
            .ToList();

        if (normalized.Count == 0)
            throw new InvalidOperationException("İş akışı tanımı için en az bir kullanıcı adımı eklenmelidir.");

        return normalized;
    }

    /// <summary>
    /// Shared definitions are readable by anyone, but only the owner may edit or delete them
    /// (CanEdit).
    /// </summary>
    private static bool CanAccess(WorkflowDefinition definition, Guid userId)
        => definition.OwnerUserId == userId || definition.IsShared;

    private static bool CanEdit(WorkflowDefinition definition, Guid userId)
        => definition.OwnerUserId == userId;

    /// <summary>
    /// Blank or whitespace-only text becomes null. Other text is trimmed.
    /// </summary>
    private static string? NormalizeNullable(string? value)
        => string.IsNullOrWhiteSpace(value) ? null : value.Trim();
}
