/*
 * Stores, lists and deletes a user's saved document searches through the unit of work. Creation
 * cleans up the text fields, validates the JSON design fields and reduces the mode fields to fixed
 * values before saving. Listing and creation both build DTOs whose folder name comes from a
 * separate folder lookup. Deletion is allowed only for the search's owner.
 */
using System.Text.Json;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

/// <summary>
/// Kayıtlı belge arama işlemleri — sayfaların dağılmadan merkezi katmanda sorgulanması için.
/// </summary>
public class DocumentSavedSearchService : IDocumentSavedSearchService
{
    private readonly IUnitOfWork _uow;
    public DocumentSavedSearchService(IUnitOfWork uow) { _uow = uow; }

    public async Task<IReadOnlyList<DocumentSavedSearchDto>> GetByUserAsync(Guid userId)
    {
        // Searches are sorted by name, and entries with the same name are ordered newest first.
        var items = (await _uow.DocumentSavedSearches.FindAsync(x => x.UserId == userId))
            .OrderBy(x => x.Name).ThenByDescending(x => x.CreatedDate).ToList();

        // Folder names are loaded in one query for the distinct folder ids, and that query is
        // skipped when no search has a folder. If a folder id has no matching folder, that search
        // gets a null folder name instead of an error.
        var folderIds = items.Where(x => x.FolderId.HasValue).Select(x => x.FolderId!.Value).Distinct().ToList();
        var folderMap = folderIds.Count == 0
            ? []
            : (await _uow.DocumentFolders.FindAsync(x => folderIds.Contains(x.Id)))
                .ToDictionary(x => x.Id, x => x);

        return items.Select(item => new DocumentSavedSearchDto(
            item.Id,
            item.Name,
            item.Query,
            item.FolderId,
            item.FolderId.HasValue && folderMap.TryGetValue(item.FolderId.Value, out var folder) ? folder.Name : null,
            item.PublishedOnly,
            item.CreatedDate)
        {
            CriteriaJson = item.CriteriaJson,
            ResultColumnsJson = item.ResultColumnsJson,
            GroupByField = item.GroupByField,
            VersionScope = item.VersionScope,
            LogicalOperator = item.LogicalOperator
        }).ToList();
    }

    public async Task<DocumentSavedSearchDto> CreateAsync(Guid userId, SaveDocumentSavedSearchDto dto, string? createdBy)
    {
        // A null, empty or whitespace-only name is rejected before anything is built.
        if (string.IsNullOrWhiteSpace(dto.Name))
            throw new InvalidOperationException("Kayıtlı sorgu adı zorunludur.");

        // Mode fields are compared by exact, case-sensitive match. For example, "all" becomes
        // "Latest" and "or" becomes "And", because only "All" and "Or" survive as given.
        var entity = new DocumentSavedSearch
        {
            UserId = userId,
            Name = dto.Name.Trim(),
            Query = Normalize(dto.Query),
            FolderId = dto.FolderId,
            PublishedOnly = dto.PublishedOnly,
            CriteriaJson = NormalizeJson(dto.CriteriaJson),
            ResultColumnsJson = NormalizeJson(dto.ResultColumnsJson),
            GroupByField = Normalize(dto.GroupByField),
            VersionScope = dto.VersionScope == "All" ? "All" : "Latest",
            LogicalOperator = dto.LogicalOperator == "Or" ? "Or" : "And",
            CreatedBy = createdBy
        };

        await _uow.DocumentSavedSearches.AddAsync(entity);
        // The DTO is built from the entity after the save, so it carries the values as persisted.
        await _uow.SaveChangesAsync();

        // If the folder is missing at this point, the DTO gets a null folder name and the create
        // still succeeds.
        var folderName = entity.FolderId.HasValue
            ? (await _uow.DocumentFolders.GetByIdAsync(entity.FolderId.Value))?.Name
            : null;

        return new DocumentSavedSearchDto(entity.Id, entity.Name, entity.Query, entity.FolderId, folderName, entity.PublishedOnly, entity.CreatedDate)
        {
            CriteriaJson = entity.CriteriaJson,
            ResultColumnsJson = entity.ResultColumnsJson,
            GroupByField = entity.GroupByField,
            VersionScope = entity.VersionScope,
            LogicalOperator = entity.LogicalOperator
        };
    }

    public async Task DeleteAsync(Guid id, Guid userId, string? deletedBy)
    {
        // An unknown id throws InvalidOperationException, which callers can tell apart from the
        // ownership failure below.
        var entity = await _uow.DocumentSavedSearches.GetByIdAsync(id)
            ?? throw new InvalidOperationException("Kayıtlı sorgu bulunamadı.");

        if (entity.UserId != userId)
            throw new UnauthorizedAccessException("Bu kayıtlı sorguyu silme yetkiniz yok.");

        // The deleter is set on the entity before Delete, so it is part of the same save.
        entity.UpdatedBy = deletedBy;
        _uow.DocumentSavedSearches.Delete(entity);
        await _uow.SaveChangesAsync();
    }

    /// <summary>
    /// Returns null for null, empty or whitespace-only input, otherwise the trimmed text. For
    /// example, "  x " becomes "x".
    /// </summary>
    private static string? Normalize(string? value) => string.IsNullOrWhiteSpace(value) ? null : value.Trim();

    private static string? NormalizeJson(string? value)
    {
        if (string.IsNullOrWhiteSpace(value)) return null;
        // Malformed JSON makes Parse throw; nothing here catches it. The root must be an array of
        // at most 20 elements, so 21 criteria are rejected. The stored value is the re-serialized
        // element, not the caller's original text.
        using var document = JsonDocument.Parse(value);
        if (document.RootElement.ValueKind != JsonValueKind.Array)
            throw new InvalidOperationException("Arama tasarımı JSON dizisi olmalıdır.");
        if (document.RootElement.GetArrayLength() > 20)
            throw new InvalidOperationException("En fazla 20 arama kriteri tanımlanabilir.");
        return JsonSerializer.Serialize(document.RootElement);
    }
}
