/*
 * Tests the archive services through a TestHost. Each test seeds an archive manager from
 * PermissionAndAuditTests, builds a document type, folder group and folder with CreateFolderAsync,
 * and uploads small PDFs with UploadAsync. The tests then check search, folder grants, folder
 * moves, ETag checks, two-person destruction, storage locations and legacy migration. Work is done
 * in scopes opened for a given user, and a separate scope for a second user shows what that user
 * may see or do. Each test uses its own host.
 */
using System.Text;
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace Ebys.Tests;

public class ArchiveFlowTests
{
    /// <summary>
    /// Display name passed as the acting person on every archive call the seeded manager makes.
    /// </summary>
    private const string Actor = "Ayşe Yılmaz";
    /// <summary>
    /// A minimal PDF body, from header to end marker, shared by every upload; UploadAsync wraps it
    /// in a new stream each time and declares its length as the size.
    /// </summary>
    private static readonly byte[] Pdf = Encoding.ASCII.GetBytes("%PDF-1.7\n1 0 obj << /Type /Catalog >> endobj\ntrailer << /Root 1 0 R >>\n%%EOF\n");

    [Fact]
    public async Task A_document_uploaded_into_a_new_folder_is_found_by_search_in_its_unit()
    {
        using var host = new TestHost();
        var (userId, departmentId) = await PermissionAndAuditTests.SeedArchiveManagerAsync(host);
        using var scope = host.Scope(userId);
        var (typeId, groupId, folderId) = await CreateFolderAsync(scope, userId, departmentId);
        var budget = await UploadAsync(scope, userId, folderId, typeId, "2025 Bütçe teklifi");
        await UploadAsync(scope, userId, folderId, typeId, "Personel listesi");

        var search = scope.Get<IArchiveSearchService>();
        // The lower-case "bütçe" matches the title "2025 Bütçe teklifi", so this search ignores
        // case. The department, group and type filters all keep the budget document, while the
        // second upload has no match.
        var found = await search.SearchAsync(new ArchiveSearchQueryDto { Query = "bütçe", DepartmentId = departmentId, FolderGroupId = groupId, DocumentTypeId = typeId }, userId);
        Assert.Equal(budget.Id, Assert.Single(found.Page.Items).Id);
        // The same query under an unknown department finds nothing, so the department filter
        // narrows the results rather than being ignored.
        Assert.Empty((await search.SearchAsync(new ArchiveSearchQueryDto { Query = "bütçe", DepartmentId = Guid.NewGuid() }, userId)).Page.Items);

        // The explorer returns page 1 of the folder with up to 20 documents, and both uploads are
        // in it.
        var explorer = (await scope.Get<IArchiveHierarchyService>().ExploreAsync(null, folderId, userId, 1, 20))!;
        Assert.Equal(2, explorer.Documents.TotalCount);
        Assert.Equal(budget.Title, (await scope.Get<IArchiveDocumentService>().GetAsync(budget.Id, userId))!.Title);
    }

    [Fact]
    public async Task A_user_without_a_grant_is_refused_until_the_manager_grants_the_folder()
    {
        using var host = new TestHost();
        var (userId, departmentId) = await PermissionAndAuditTests.SeedArchiveManagerAsync(host);
        var other = await TestData.AddPersonAsync(host, "Mehmet", "Demir", departmentId);
        Guid folderId, typeId, documentId;
        using (var scope = host.Scope(userId))
        {
            (typeId, _, folderId) = await CreateFolderAsync(scope, userId, departmentId);
            documentId = (await UploadAsync(scope, userId, folderId, typeId, "Bütçe teklifi")).Id;
        }

        using (var scope = host.Scope(other.UserId))
        {
            var authorization = scope.Get<IArchiveAuthorizationService>();
            // Being in the same department is not enough: without a grant the second user cannot
            // even view the folder.
            Assert.False(await authorization.CanAsync(ArchiveResourceType.Folder, folderId, other.UserId, ArchivePermission.View));
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => UploadAsync(scope, other.UserId, folderId, typeId, "Gizli"));
            // A user without rights on the folder cannot grant rights on it, even to himself.
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => authorization.SetGrantAsync(
                new ArchiveGrantDto(ArchiveResourceType.Folder, folderId, ArchivePrincipalType.User, other.UserId, ArchivePermission.FullControl, false), other.UserId, "Mehmet Demir"));
            Assert.Empty((await scope.Get<IArchiveSearchService>().SearchAsync(new ArchiveSearchQueryDto { Query = "bütçe" }, other.UserId)).Page.Items);
            // A refused read gives null rather than an exception, unlike the refused upload and
            // grant above.
            Assert.Null(await scope.Get<IArchiveDocumentService>().GetAsync(documentId, other.UserId));
        }

        using (var scope = host.Scope(userId))
            await scope.Get<IArchiveAuthorizationService>().SetGrantAsync(
                new ArchiveGrantDto(ArchiveResourceType.Folder, folderId, ArchivePrincipalType.User, other.UserId, ArchivePermission.View, false), userId, Actor);

        using (var scope = host.Scope(other.UserId))
        {
            var authorization = scope.Get<IArchiveAuthorizationService>();
            // A grant on the folder reaches its documents, but View alone does not allow adding one.
            Assert.True(await authorization.CanAsync(ArchiveResourceType.Document, documentId, other.UserId, ArchivePermission.View));
            // Both flags are asked for at once and CreateDocument is missing, so CanAsync needs
            // every requested flag, not just one.
            Assert.False(await authorization.CanAsync(ArchiveResourceType.Folder, folderId, other.UserId, ArchivePermission.View | ArchivePermission.CreateDocument));
            Assert.Equal(documentId, Assert.Single((await scope.Get<IArchiveSearchService>().SearchAsync(new ArchiveSearchQueryDto { Query = "bütçe" }, other.UserId)).Page.Items).Id);
        }
    }

    [Fact]
    public async Task A_folder_is_moved_only_under_a_folder_the_user_may_manage()
    {
        using var host = new TestHost();
        var (userId, departmentId) = await PermissionAndAuditTests.SeedArchiveManagerAsync(host);
        var other = await TestData.AddPersonAsync(host, "Mehmet", "Demir", departmentId);
        ArchiveFolderDto target;
        Guid folderId;
        using (var scope = host.Scope(userId))
        {
            (_, var groupId, folderId) = await CreateFolderAsync(scope, userId, departmentId);
            // The target folder sits at the root of the same group. The second user gets View and
            // Move on the source folder but nothing on the target.
            target = await scope.Get<IArchiveHierarchyService>().CreateFolderAsync(new CreateArchiveFolderDto(groupId, null, "2025", "2025 Yazışmaları"), userId, Actor);
            await scope.Get<IArchiveAuthorizationService>().SetGrantAsync(
                new ArchiveGrantDto(ArchiveResourceType.Folder, folderId, ArchivePrincipalType.User, other.UserId, ArchivePermission.View | ArchivePermission.Move, false), userId, Actor);
        }

        using var act = host.Scope(other.UserId);
        var folder = await act.Get<IUnitOfWork>().ArchiveFolders.GetByIdAsync(folderId);
        // The ETag is built from the folder's current RowVersion, so the refusal cannot come from
        // a stale ETag; it comes from the missing right on the target.
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => act.Get<IArchiveHierarchyService>().MoveFolderAsync(
            folderId, new MoveArchiveFolderDto(target.Id, ArchiveEtags.ToETag(folder!.RowVersion)), other.UserId, "Mehmet Demir"));
        // The refused move leaves the folder at the root, with no parent.
        Assert.Null((await act.Get<IUnitOfWork>().ArchiveFolders.GetByIdAsync(folderId))!.ParentFolderId);
    }

    [Fact]
    public async Task Document_metadata_saved_again_on_the_same_etag_is_refused()
    {
        using var host = new TestHost();
        var (userId, departmentId) = await PermissionAndAuditTests.SeedArchiveManagerAsync(host);
        using var scope = host.Scope(userId);
        var (typeId, _, folderId) = await CreateFolderAsync(scope, userId, departmentId);
        var definitions = scope.Get<IArchiveDefinitionService>();
        // The text field is defined and attached to the document type before the upload, so the
        // document accepts a value for it.
        await definitions.CreateFieldAsync(new CreateArchiveDefinitionFieldDto("dosya_no", "Dosya No", DynamicFieldDataType.Text, null, null, null, false, 1), userId, Actor);
        var field = Assert.Single((await definitions.GetAsync()).Fields);
        await definitions.SetDocumentTypeFieldsAsync(typeId, [field.Id], userId, Actor);
        var document = await UploadAsync(scope, userId, folderId, typeId, "Bütçe teklifi");
        var metadata = scope.Get<IArchiveMetadataService>();

        // The first save uses the ETag from the upload and succeeds. After it the stored row has
        // changed, so the same ETag is stale for the second save.
        await metadata.SaveDocumentMetadataAsync(document.Id, new SaveArchiveMetadataDto(new Dictionary<Guid, string> { [field.Id] = "12" }, document.ETag), userId, Actor);
        await Assert.ThrowsAsync<InvalidOperationException>(() => metadata.SaveDocumentMetadataAsync(document.Id, new SaveArchiveMetadataDto(new Dictionary<Guid, string> { [field.Id] = "13" }, document.ETag), userId, Actor));
        // The value is stored as JSON, so the quotes around the string are trimmed before
        // comparing; it is still 12, because the refused save changed nothing.
        Assert.Equal("12", Assert.Single(await metadata.ResolveDocumentMetadataAsync(document.Id, userId)).ValueJson.Trim('"'));
    }

    [Fact]
    public async Task A_destruction_request_is_decided_by_a_second_person_and_removes_the_file()
    {
        using var host = new TestHost();
        var (userId, departmentId) = await PermissionAndAuditTests.SeedArchiveManagerAsync(host);
        var approver = await TestData.AddPersonAsync(host, "Mehmet", "Demir", departmentId);
        using var scope = host.Scope(userId);
        var (typeId, _, folderId) = await CreateFolderAsync(scope, userId, departmentId);
        var documentId = (await UploadAsync(scope, userId, folderId, typeId, "Eski yazışma")).Id;
        var uow = scope.Get<IUnitOfWork>();
        (await uow.ArchiveDocuments.GetByIdAsync(documentId))!.Status = ArchiveDocumentStatus.ArchiveCandidate;   // as the retention review leaves it
        await uow.SaveChangesAsync();
        var lifecycle = scope.Get<IArchiveLifecycleService>();

        // A reason made only of a space is refused, so the reason must contain some text.
        await Assert.ThrowsAsync<InvalidOperationException>(() => lifecycle.RequestDestructionAsync(documentId, userId, " ", Actor));
        var request = await lifecycle.RequestDestructionAsync(documentId, userId, "Saklama süresi doldu", Actor);
        Assert.Equal(ArchiveDestructionRequestStatus.Pending, request.Status);
        // Two-person rule: the requester may not decide, even holding every right.
        await Assert.ThrowsAsync<InvalidOperationException>(() => lifecycle.DecideDestructionAsync(request.Id, userId, true, null, Actor));

        // The manager grants the second person only ApproveDestruction on this document, and that
        // is enough for him to decide.
        await scope.Get<IArchiveAuthorizationService>().SetGrantAsync(
            new ArchiveGrantDto(ArchiveResourceType.Document, documentId, ArchivePrincipalType.User, approver.UserId, ArchivePermission.ApproveDestruction, false), userId, Actor);
        using (var second = host.Scope(approver.UserId))
        {
            var decided = await second.Get<IArchiveLifecycleService>().DecideDestructionAsync(request.Id, approver.UserId, true, "Uygundur", "Mehmet Demir");
            Assert.Equal(ArchiveDestructionRequestStatus.Approved, decided.Status);
        }

        using var check = host.Scope(userId);
        var checkUow = check.Get<IUnitOfWork>();
        // Approval destroys the record and marks its single stored file object destroyed. It also
        // deletes the bytes, so no file is left anywhere under the host's storage folder.
        Assert.Equal(ArchiveDocumentStatus.Destroyed, (await checkUow.ArchiveDocuments.GetByIdAsync(documentId))!.Status);
        Assert.Equal(StoredFileStatus.Destroyed, Assert.Single(await checkUow.StoredFileObjects.GetAllAsync()).Status);
        Assert.Empty(Directory.GetFiles(Path.Combine(host.Folder, "storage"), "*", SearchOption.AllDirectories));
    }

    [Fact]
    public async Task Locations_are_listed_by_name_with_blank_parts_stored_as_none()
    {
        using var host = new TestHost();
        // Locations need no user: the scope is opened without one, and only the actor name is
        // passed.
        using var scope = host.Scope();
        var locations = scope.Get<IArchiveLocationService>();

        await locations.CreateAsync(new CreateArchiveLocationDto(" Zemin Kat Arşivi ", "A Blok", "Z-04", "  ", null, null), Actor);
        await locations.CreateAsync(new CreateArchiveLocationDto("Bodrum Arşivi", " B Blok ", "B-01", "D-3", "Raf 2", ""), Actor);

        var listed = await locations.GetAllAsync();
        // The list is sorted by name, and the spaces around " Zemin Kat Arşivi " are gone.
        Assert.Equal(["Bodrum Arşivi", "Zemin Kat Arşivi"], listed.Select(x => x.Name));
        // The building is trimmed too, and an empty notes value is stored as null; the all-blank
        // fourth value of the first location comes back as a null Cabinet.
        Assert.Equal(("B Blok", null), (listed[0].Building, listed[0].Notes));
        Assert.Null(listed[1].Cabinet);
    }

    [Fact]
    public async Task A_legacy_folder_migrates_once_into_the_archive_and_the_report_counts_it()
    {
        using var host = new TestHost();
        var (userId, departmentId) = await PermissionAndAuditTests.SeedArchiveManagerAsync(host);
        using var scope = host.Scope(userId);
        var (_, groupId, _) = await CreateFolderAsync(scope, userId, departmentId);
        var legacy = new DocumentFolder { Name = "2019 Yazışmaları", Description = "Eski sistem", CreatedBy = "seed" };
        await scope.Get<IUnitOfWork>().DocumentFolders.AddAsync(legacy);
        await scope.Get<IUnitOfWork>().SaveChangesAsync();
        var migration = scope.Get<IArchiveMigrationService>();

        // An unknown department id is refused before anything is written.
        await Assert.ThrowsAsync<InvalidOperationException>(() => migration.MigrateAsync(legacy.Id, Guid.NewGuid(), groupId, false, userId, Actor));
        // The true flag makes this a dry run: it reports one folder pending, but as the report
        // below shows, it completes nothing.
        Assert.Equal(1, (await migration.MigrateAsync(legacy.Id, departmentId, groupId, true, userId, Actor)).PendingCount);
        Assert.Equal(0, (await migration.GetReportAsync()).CompletedCount);   // the dry run wrote nothing

        var report = await migration.MigrateAsync(legacy.Id, departmentId, groupId, false, userId, Actor);
        // The real migration runs twice, yet it still reports one completed folder, and the check
        // below finds one archive folder with the legacy name, coded LEGACY-; the second run does
        // not copy it again.
        var again = await migration.MigrateAsync(legacy.Id, departmentId, groupId, false, userId, Actor);

        Assert.Equal((0, 1, 0), (report.PendingCount, report.CompletedCount, report.FailedCount));
        Assert.Equal(1, again.CompletedCount);
        var folder = Assert.Single(await scope.Get<IUnitOfWork>().ArchiveFolders.FindAsync(x => x.FolderGroupId == groupId && x.Name == legacy.Name));
        Assert.StartsWith("LEGACY-", folder.Code);
    }

    /// <summary>A document type, a folder group in the unit and a folder in it, made through the services.</summary>
    private static async Task<(Guid TypeId, Guid GroupId, Guid FolderId)> CreateFolderAsync(IServiceScope scope, Guid userId, Guid departmentId)
    {
        // The type, group and folder codes are fixed, and every test here calls this method once
        // per host.
        var type = await scope.Get<IArchiveDefinitionService>().CreateDocumentTypeAsync(new CreateArchiveDocumentTypeDto("YAZI", "Resmi Yazı", null), userId, Actor);
        var hierarchy = scope.Get<IArchiveHierarchyService>();
        var group = await hierarchy.CreateFolderGroupAsync(new CreateArchiveFolderGroupDto(departmentId, "MALI", "Mali İşler"), userId, Actor);
        // The null parent puts the folder at the root of the group.
        var folder = await hierarchy.CreateFolderAsync(new CreateArchiveFolderDto(group.Id, null, "2024", "2024 Yazışmaları"), userId, Actor);
        return (type.Id, group.Id, folder.Id);
    }

    /// <summary>
    /// The third DTO value is "2024/" plus the title's length: "Bütçe teklifi" has 13 characters
    /// and gives "2024/13", so titles of different lengths get different values. The date is
    /// today's UTC date, and the file is named after the title.
    /// </summary>
    private static Task<ArchiveDocumentDto> UploadAsync(IServiceScope scope, Guid userId, Guid folderId, Guid typeId, string title)
        => scope.Get<IArchiveDocumentService>().CreateAsync(
            new CreateArchiveDocumentDto(folderId, typeId, "2024/" + title.Length, title, DateTime.UtcNow.Date) { SourceType = ArchiveDocumentSourceType.ManualNative },
            new ArchiveUploadDto(title + ".pdf", "application/pdf", Pdf.Length, new MemoryStream(Pdf)), userId, Actor);
}
