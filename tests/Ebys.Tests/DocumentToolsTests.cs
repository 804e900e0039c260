/*
 * Tests of the services that work on a document apart from its approval flow: version history and
 * restore, the edit lock, access logging, folders with saved searches, the OCR queue and dynamic
 * field schemas. Most tests create one person and save a draft for them through DraftAsync in its
 * own scope. They then open the owner's scope and drive a single service, checking its results
 * alongside what IDocumentService or IUnitOfWork show afterwards. Text and names are often given
 * with surrounding spaces to check the trimming the services do.
 */
using System.Security.Claims;
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Tests;

/// <summary>The tools around a document: versions, the edit lock, access log, folders and saved searches, OCR queue, field schemas.</summary>
public class DocumentToolsTests : IDisposable
{
    /// <summary>
    /// A separate host per test instance, released in Dispose.
    /// </summary>
    private readonly TestHost _host = new();

    public void Dispose() => _host.Dispose();

    [Fact]
    public async Task Edited_draft_lists_its_versions_and_restoring_the_first_brings_its_text_back()
    {
        var owner = await TestData.AddPersonAsync(_host, "Ayşe", "Yılmaz");
        // The first save stores the text as version 1.
        var draft = await DraftAsync(owner.UserId, "İlk metin");
        using var scope = _host.Scope(owner.UserId);
        var documents = scope.Get<IDocumentService>();
        // Editing the draft adds version 2 with the new text.
        await documents.UpdateDraftAsync(draft.Id, Dto("İkinci metin"), owner.UserId, "ayse");
        var versions = scope.Get<IDocumentVersionService>();

        var listed = await versions.GetVersionsAsync(draft.Id);
        // Restoring version 1 does not rewind the history; it adds version 3 holding version 1's
        // text, so the list grows from two entries to three.
        var restored = await versions.RestoreAsync(draft.Id, listed.Single(x => x.VersionNo == 1).Id, owner.UserId, "ayse");

        // Versions are listed newest first.
        Assert.Equal([2, 1], listed.Select(x => x.VersionNo));
        Assert.Equal(3, restored.VersionNo);
        Assert.Equal("<p>İlk metin</p>", (await documents.GetByIdAsync(draft.Id)).Content);
        Assert.Equal(3, (await versions.GetVersionsAsync(draft.Id)).Count);
    }

    [Fact]
    public async Task Edit_lock_refuses_a_second_user_until_its_holder_releases_it()
    {
        var owner = await TestData.AddPersonAsync(_host, "Ayşe", "Yılmaz");
        var other = await TestData.AddPersonAsync(_host, "Burak", "Demir", owner.DepartmentId);
        var draft = await DraftAsync(owner.UserId, "Metin");
        using var scope = _host.Scope(owner.UserId);
        var locks = scope.Get<IDocumentLockService>();

        // The owner takes the lock first; the second user's attempt returns false instead of
        // throwing.
        Assert.True(await locks.TryAcquireAsync(draft.Id, owner.UserId, "Ayşe Yılmaz"));
        Assert.False(await locks.TryAcquireAsync(draft.Id, other.UserId, "Burak Demir"));
        // Read as the other user, the lock names the owner as holder and is not marked as theirs.
        var held = await locks.GetActiveLockAsync(draft.Id, other.UserId);
        // The holder sees the lock as their own on the document too.
        Assert.True((await scope.Get<IDocumentService>().GetByIdAsync(draft.Id)).ActiveLock!.IsOwnedByCurrentUser);
        // A release by someone who does not hold the lock leaves it in place, as the HasLockAsync
        // check that follows shows.
        await locks.ReleaseAsync(draft.Id, other.UserId, "burak");
        Assert.True(await locks.HasLockAsync(draft.Id, owner.UserId));
        await locks.ReleaseAsync(draft.Id, owner.UserId, "ayse");

        // held was read while the owner still held the lock, so checking it after the releases
        // still shows the owner.
        Assert.Equal((owner.UserId, false), (held!.LockedByUserId, held.IsOwnedByCurrentUser));
        Assert.Null(await locks.GetActiveLockAsync(draft.Id, owner.UserId));
        // Once the owner has released it, the second user can lock the same document.
        Assert.True(await locks.TryAcquireAsync(draft.Id, other.UserId, "Burak Demir"));
    }

    [Fact]
    public async Task Access_log_records_the_readers_position_and_an_audit_entry()
    {
        var owner = await TestData.AddPersonAsync(_host, "Ayşe", "Yılmaz");
        var draft = await DraftAsync(owner.UserId, "Metin");
        // The scope carries the owner's position as a claim, and the log row is expected to record
        // that position.
        using var scope = _host.Scope(owner.UserId, new Claim(EbysClaimTypes.UserPositionId, owner.UserPositionId.ToString()));

        // The note is passed with surrounding spaces and stored trimmed.
        await scope.Get<IDocumentAccessLogService>().LogAsync(draft.Id, owner.UserId, DocumentAccessType.PdfDownloaded, "ayse", "  yazdırma için ");

        var log = Assert.Single(await scope.Get<IUnitOfWork>().DocumentAccessLogs.FindAsync(x => x.DocumentId == draft.Id));
        Assert.Equal((DocumentAccessType.PdfDownloaded, owner.UserPositionId, "yazdırma için"), (log.AccessType, log.UserPositionId, log.Note));
        // Besides the log row, one audit entry is written whose action is the access type's name.
        Assert.Single(await scope.Get<IAuditService>().SearchAsync(new AuditQueryDto { Action = "PdfDownloaded" }));
    }

    [Fact]
    public async Task Saved_search_names_its_folder_and_a_folder_holding_a_document_is_not_deleted()
    {
        var owner = await TestData.AddPersonAsync(_host, "Ayşe", "Yılmaz");
        using var scope = _host.Scope(owner.UserId);
        var folders = scope.Get<IFolderService>();
        var root = await folders.CreateAsync(new CreateDocumentFolderDto("Personel", null, null), "ayse");
        // Name and description are padded with spaces; the saved search later reports the name
        // trimmed.
        var child = await folders.CreateAsync(new CreateDocumentFolderDto(" İzinler ", " yıllık ", root.Id), "ayse");
        await scope.Get<IDocumentService>().SaveDraftAsync(Dto("Metin") with { FolderId = child.Id }, owner.UserId, "ayse");
        var searches = scope.Get<IDocumentSavedSearchService>();

        // VersionScope is given a value that the test expects to read back as Latest.
        await searches.CreateAsync(owner.UserId, new SaveDocumentSavedSearchDto("İzin yazıları", "izin", child.Id, false) { VersionScope = "Tümü" }, "ayse");
        // A saved search whose name is only whitespace is refused.
        await Assert.ThrowsAsync<InvalidOperationException>(() => searches.CreateAsync(owner.UserId, new SaveDocumentSavedSearchDto(" ", "x", null, false), "ayse"));

        var saved = Assert.Single(await searches.GetByUserAsync(owner.UserId));
        Assert.Equal(("İzinler", "Latest"), (saved.FolderName, saved.VersionScope));
        // Setting the root's parent to its own child would form a cycle, and the update is
        // refused.
        await Assert.ThrowsAsync<InvalidOperationException>(() => folders.UpdateAsync(new UpdateDocumentFolderDto(root.Id, "Personel", null, child.Id), "ayse"));
        var tree = Assert.Single(await folders.GetTreeAsync());
        // The tree has one root, and its one child counts the draft filed in it.
        Assert.Equal(1, Assert.Single(tree.Children).DocumentCount);
        // A folder holding a document cannot be deleted; the root, which holds no document itself
        // but has that child, is refused too.
        await Assert.ThrowsAsync<InvalidOperationException>(() => folders.DeleteAsync(child.Id, "ayse"));
        await Assert.ThrowsAsync<InvalidOperationException>(() => folders.DeleteAsync(root.Id, "ayse"));
    }

    [Fact]
    public async Task Ocr_job_is_queued_once_and_its_manual_text_becomes_searchable()
    {
        var owner = await TestData.AddPersonAsync(_host, "Ayşe", "Yılmaz");
        var draft = await DraftAsync(owner.UserId, "Metin");
        using var scope = _host.Scope(owner.UserId);
        var queue = scope.Get<IDocumentOcrQueueService>();

        // The first request for a document queues a job, and a second request for the same
        // document is refused.
        var job = await queue.EnqueueAsync(draft.Id, owner.UserId, "ayse");
        await Assert.ThrowsAsync<InvalidOperationException>(() => queue.EnqueueAsync(draft.Id, owner.UserId, "ayse"));
        // The manual text feeds the document search: the draft's own content lacks the word
        // searched for, so the match below comes from the OCR text.
        await queue.CompleteManualAsync(job.Id, "  taranmış kadastro paftası ", "ayse");

        Assert.Equal(DocumentOcrJobStatus.Completed, Assert.Single(await queue.GetJobsAsync()).Status);
        var found = await scope.Get<IDocumentService>().SearchAsync(owner.UserId, new DocumentSearchQueryDto { Query = "kadastro" });
        Assert.Equal(draft.Id, Assert.Single(found).Id);
    }

    [Fact]
    public async Task Field_schema_normalises_keys_and_options_and_refuses_a_second_schema_for_its_target()
    {
        using var scope = _host.Scope();
        var schemas = scope.Get<IDynamicSchemaService>();
        // A schema for the target pair Document and Internal.
        var schema = await schemas.CreateAsync(new CreateDynamicSchemaDto("Sözleşme", "Document", "Internal", null), "admin");

        // The key is lowercased with spaces and punctuation removed, the type is trimmed and
        // lowercased, and the comma-separated options are trimmed, with the repeat that differs
        // only in case dropped and the first spelling kept.
        var field = await schemas.CreateFieldAsync(new CreateDynamicSchemaFieldDto(schema.Id, " Sözleşme No! ", "Sözleşme No", " SELECT ", null, null, "Açık, Kapalı,açık", true, 1), "admin");
        // A key that equals an existing key in the schema is refused.
        await Assert.ThrowsAsync<InvalidOperationException>(() => schemas.CreateFieldAsync(new CreateDynamicSchemaFieldDto(schema.Id, "sözleşmeno", "Tekrar", "text", null, null, null, false, 2), "admin"));
        // A second schema for the same target pair is refused.
        await Assert.ThrowsAsync<InvalidOperationException>(() => schemas.CreateAsync(new CreateDynamicSchemaDto("İkinci", "Document", "Internal", null), "admin"));

        Assert.Equal(("sözleşmeno", "select"), (field.FieldKey, field.FieldType));
        Assert.Equal(["Açık", "Kapalı"], System.Text.Json.JsonSerializer.Deserialize<string[]>(field.OptionsJson!));
        // Looking up by target returns the schema with its one field.
        Assert.Equal(field.Id, Assert.Single((await schemas.GetByTargetAsync("Document", "Internal")).Fields).Id);
    }

    /// <summary>
    /// Internal draft DTO with no signatories that wraps the given text in a paragraph.
    /// </summary>
    private static CreateDocumentDto Dto(string text) =>
        new(DocumentType.Internal, ConfidentialityLevel.Normal, "Standart", "Başlık", "Bilgi talebi", null!, $"<p>{text}</p>", []);

    /// <summary>
    /// Saves the draft in the owner's scope, just as a signed-in owner would.
    /// </summary>
    private async Task<DocumentDto> DraftAsync(Guid ownerId, string text)
    {
        using var scope = _host.Scope(ownerId);
        return await scope.Get<IDocumentService>().SaveDraftAsync(Dto(text), ownerId, "ayse");
    }
}
