/*
 * Manages a folder hierarchy in which each DocumentFolder points to its parent through
 * ParentFolderId and each document points to a folder through FolderId. The read methods load all
 * folders and documents and build DTOs in memory. GetTreeAsync nests them from the root level, and
 * GetFlatAsync returns a flat list sorted by name. UpdateAsync walks up the chain from the
 * requested parent to refuse a move into the folder's own subtree. DeleteAsync removes a folder
 * only when it has no child folders and no documents.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class FolderService : IFolderService
{
    private readonly IUnitOfWork _uow;

    public FolderService(IUnitOfWork uow)
    {
        _uow = uow;
    }

    public async Task<IReadOnlyList<DocumentFolderDto>> GetTreeAsync()
    {
        var folders = (await _uow.DocumentFolders.GetAllAsync()).ToList();
        var documents = (await _uow.Documents.GetAllAsync()).ToList();

        return BuildTree(folders, documents);
    }

    public async Task<IReadOnlyList<DocumentFolderDto>> GetFlatAsync()
    {
        var folders = (await _uow.DocumentFolders.GetAllAsync()).OrderBy(x => x.Name).ToList();
        var documents = await _uow.Documents.GetAllAsync();
        // Counts documents per folder in one pass and skips documents with no FolderId. A folder
        // missing from the dictionary gets a count of 0, and children stay empty in this flat
        // form.
        var documentCounts = documents
            .Where(x => x.FolderId.HasValue)
            .GroupBy(x => x.FolderId!.Value)
            .ToDictionary(x => x.Key, x => x.Count());

        return folders
            .Select(folder => new DocumentFolderDto(
                folder.Id,
                folder.Name,
                folder.Description,
                folder.ParentFolderId,
                documentCounts.TryGetValue(folder.Id, out var count) ? count : 0,
                []))
            .ToList();
    }

    public async Task<DocumentFolderDto> CreateAsync(CreateDocumentFolderDto dto, string createdBy)
    {
        var entity = new DocumentFolder
        {
            Name = dto.Name.Trim(),
            Description = string.IsNullOrWhiteSpace(dto.Description) ? null : dto.Description.Trim(),
            ParentFolderId = dto.ParentFolderId,
            CreatedBy = createdBy
        };

        await _uow.DocumentFolders.AddAsync(entity);
        await _uow.SaveChangesAsync();

        // The returned DTO carries a document count of 0 and no children; it does not reload them.
        return new DocumentFolderDto(entity.Id, entity.Name, entity.Description, entity.ParentFolderId, 0, []);
    }

    public async Task<DocumentFolderDto> UpdateAsync(UpdateDocumentFolderDto dto, string updatedBy)
    {
        var entity = await _uow.DocumentFolders.GetByIdAsync(dto.Id)
            ?? throw new InvalidOperationException("Klasör bulunamadı.");

        entity.Name = dto.Name.Trim();
        entity.Description = string.IsNullOrWhiteSpace(dto.Description) ? null : dto.Description.Trim();
        // The new parent is taken as given, with no check that it exists; it must not be this
        // folder or lie inside this folder's own subtree.
        var ancestorId = dto.ParentFolderId;
        // Walks parent links upward from the requested parent. Moving A under C, where C's parent
        // is B and B's parent is A, visits C, then B, then A and throws. The walk stops at a root,
        // at a folder that is not found, or at a repeated id, so a cycle already in the data
        // cannot loop forever.
        var visited = new HashSet<Guid>();
        while (ancestorId.HasValue && visited.Add(ancestorId.Value))
        {
            if (ancestorId.Value == entity.Id)
                throw new InvalidOperationException("Klasör kendi altına taşınamaz.");

            var ancestor = await _uow.DocumentFolders.GetByIdAsync(ancestorId.Value);
            ancestorId = ancestor?.ParentFolderId;
        }

        entity.ParentFolderId = dto.ParentFolderId;
        entity.UpdatedBy = updatedBy;

        _uow.DocumentFolders.Update(entity);
        await _uow.SaveChangesAsync();

        return new DocumentFolderDto(entity.Id, entity.Name, entity.Description, entity.ParentFolderId, 0, []);
    }

    public async Task DeleteAsync(Guid id, string deletedBy)
    {
        var entity = await _uow.DocumentFolders.GetByIdAsync(id)
            ?? throw new InvalidOperationException("Klasör bulunamadı.");

        var childFolders = await _uow.DocumentFolders.FindAsync(x => x.ParentFolderId == id);
        if (childFolders.Any())
            throw new InvalidOperationException("Alt klasörler bulunduğu için silinemez.");

        var documents = await _uow.Documents.FindAsync(x => x.FolderId == id);
        if (documents.Any())
            throw new InvalidOperationException("Bu klasörde belge bulunduğu için silinemez.");

        entity.UpdatedBy = deletedBy;
        _uow.DocumentFolders.Delete(entity);
        await _uow.SaveChangesAsync();
    }

    /// <summary>
    /// Recursively collects the folders whose parent is parentId, starting at null for roots, so a
    /// folder reachable only through a missing parent never appears. Each count covers only the
    /// documents directly in that folder, not those in its subfolders.
    /// </summary>
    private static IReadOnlyList<DocumentFolderDto> BuildTree(
        List<DocumentFolder> folders,
        List<Document> documents,
        Guid? parentId = null)
    {
        return folders
            .Where(x => x.ParentFolderId == parentId)
            .OrderBy(x => x.Name)
            .Select(folder =>
            {
                var children = BuildTree(folders, documents, folder.Id).ToList();
                var count = documents.Count(x => x.FolderId == folder.Id);

                return new DocumentFolderDto(
                    folder.Id,
                    folder.Name,
                    folder.Description,
                    folder.ParentFolderId,
                    count,
                    children);
            })
            .ToList();
    }
}
