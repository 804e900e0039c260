/*
 * Searches archive documents by loading all of them and filtering in memory by folder, type,
 * status, date range and free text, then sorting newest first. Each remaining document must then
 * pass a folder-group or department check, a metadata check, an archive read permission check and,
 * if it is linked to an EBYS document, a visibility check on that document. Paging happens only
 * after all checks, so the total is the count of documents the user may actually see.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public sealed class ArchiveSearchService(IUnitOfWork uow, IArchiveAuthorizationService authorization, IDocumentService documentService) : IArchiveSearchService
{
    public async Task<ArchiveSearchResultDto> SearchAsync(ArchiveSearchQueryDto query, Guid userId, bool canViewAllEbys = false, CancellationToken cancellationToken = default)
    {
        // Out-of-range input is corrected rather than rejected: page 0 becomes 1, PageSize 0
        // becomes 1 and PageSize 500 becomes 100.
        var page=Math.Max(1,query.Page);
        var size=Math.Clamp(query.PageSize,1,100);
        var documents=(await uow.ArchiveDocuments.GetAllAsync()).AsEnumerable();
        if(query.FolderId!=null)documents=documents.Where(x=>x.FolderId==query.FolderId);
        if(query.DocumentTypeId!=null)documents=documents.Where(x=>x.DocumentTypeId==query.DocumentTypeId);
        if(query.Status!=null)documents=documents.Where(x=>x.Status==query.Status);
        if(query.DateFrom!=null)documents=documents.Where(x=>x.DocumentDate>=query.DateFrom);
        if(query.DateTo!=null)documents=documents.Where(x=>x.DocumentDate<=query.DateTo);
        // The trimmed term matches anywhere in the title, number or description, ignoring case
        // under the current culture; a null description never matches.
        if(!string.IsNullOrWhiteSpace(query.Query)){var term=query.Query.Trim();documents=documents.Where(x=>x.Title.Contains(term,StringComparison.CurrentCultureIgnoreCase)||x.Number.Contains(term,StringComparison.CurrentCultureIgnoreCase)||(x.Description?.Contains(term,StringComparison.CurrentCultureIgnoreCase)??false));}
        // Documents without a DocumentDate are sorted by their CreatedDate instead.
        var ordered=documents.OrderByDescending(x=>x.DocumentDate??x.CreatedDate).ToList();
        var accessible=new List<Domain.Entities.Archive.ArchiveDocument>();
        // Every filtered document goes through the per-document repository checks before paging,
        // so the cost grows with the whole match set, not the page size.
        foreach(var document in ordered){
            cancellationToken.ThrowIfCancellationRequested();
            if(!await MatchesHierarchyAsync(document,query))continue;
            if(!await MatchesMetadataAsync(document.Id,query.Metadata))continue;
            if(!await authorization.CanAsync(Domain.Enums.ArchiveResourceType.Document,document.Id,userId,ArchivePermission.Read))continue;
            var link=await uow.ArchiveDocumentEbysLinks.FirstOrDefaultAsync(x=>x.ArchiveDocumentId==document.Id);
            // Unlinked documents skip this check and need only the archive read permission.
            if (link!=null && !await documentService.CanViewDocumentAsync(link.EbysDocumentId, userId, canViewAllEbys)) continue;
            accessible.Add(document);
        }
        // With page 3 and size 20, the first 40 accessible documents are skipped.
        var items=accessible.Skip((page-1)*size).Take(size).Select(x=>new ArchiveDocumentDto(x.Id,x.FolderId,x.DocumentTypeId,x.Number,x.Title,x.DocumentDate,x.SourceType,x.Status,null,null,ArchiveEtags.ToETag(x.RowVersion))).ToList();
        return new ArchiveSearchResultDto(new(items,page,size,accessible.Count),false);
    }
    private async Task<bool> MatchesHierarchyAsync(Domain.Entities.Archive.ArchiveDocument document,ArchiveSearchQueryDto query)
    {
        // Without a folder-group or department filter, the check passes without loading the
        // folder.
        if(query.FolderGroupId==null&&query.DepartmentId==null)return true;
        var folder=await uow.ArchiveFolders.GetByIdAsync(document.FolderId);
        // When a hierarchy filter is set, a document whose folder cannot be found is excluded.
        if(folder==null)return false;
        if(query.FolderGroupId!=null&&folder.FolderGroupId!=query.FolderGroupId.Value)return false;
        if(query.DepartmentId==null)return true;
        // The department is reached through the folder's group; a missing group compares null to
        // the value and excludes the document.
        var group=await uow.ArchiveFolderGroups.GetByIdAsync(folder.FolderGroupId);
        return group?.DepartmentId==query.DepartmentId.Value;
    }
    private async Task<bool> MatchesMetadataAsync(Guid documentId,IReadOnlyDictionary<string,string>? metadata)
    {
        // No criteria means every document matches.
        if(metadata==null||metadata.Count==0)return true;
        var values=(await uow.ArchiveDocumentMetadataValues.FindAsync(x=>x.ArchiveDocumentId==documentId)).ToList();
        foreach(var criterion in metadata){
            // Every schema field with this key counts, whichever schema defines it.
            var fieldIds=(await uow.DynamicSchemaFields.FindAsync(x=>x.FieldKey==criterion.Key)).Select(x=>x.Id).ToHashSet();
            // All criteria must match, each as a case-insensitive substring of the raw JSON value;
            // for example, criterion "20" matches a ValueJson of "\"2020\"".
            if(!values.Any(x=>fieldIds.Contains(x.FieldId)&&x.ValueJson.Contains(criterion.Value,StringComparison.CurrentCultureIgnoreCase)))return false;
        }
        return true;
    }
}
