/*
 * Tests two paths through the archive and search services. The first validates folder metadata
 * against field definitions attached to a folder group. The second builds the search index for a
 * document from its own fields, its HTML body, dynamic metadata and attachments. Both tests seed a
 * user from PermissionAndAuditTests and work in scopes opened as that user.
 */
using System.Text;
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Tests;

public class ArchiveMetadataAndSearchTests
{
    [Fact]
    public async Task Folder_metadata_is_checked_by_each_field_type_and_required_flag()
    {
        using var host = new TestHost();
        var (userId, departmentId) = await PermissionAndAuditTests.SeedArchiveManagerAsync(host);
        using var scope = host.Scope(userId);
        var definitions = scope.Get<IArchiveDefinitionService>();
        var hierarchy = scope.Get<IArchiveHierarchyService>();
        var metadata = scope.Get<IArchiveMetadataService>();

        await definitions.CreateFieldAsync(new CreateArchiveDefinitionFieldDto("dosya_no", "Dosya No", DynamicFieldDataType.Integer, null, null, null, false, 1), userId, "Ayşe Yılmaz");
        // A Select field takes its allowed values as a JSON array of strings, and a value outside
        // that array is refused below.
        await definitions.CreateFieldAsync(new CreateArchiveDefinitionFieldDto("durum", "Durum", DynamicFieldDataType.Select, null, null, "[\"Açık\",\"Kapalı\"]", false, 2), userId, "Ayşe Yılmaz");
        var fields = (await definitions.GetAsync()).Fields;
        var number = fields.Single(x => x.Label == "Dosya No");
        var state = fields.Single(x => x.Label == "Durum");
        // The engine reads the type back from the stored field.
        Assert.Equal(DynamicFieldDataType.Integer, number.DataType);
        Assert.Equal(DynamicFieldDataType.Select, state.DataType);
        // An update keeps the key and takes the new placeholder, help text and sort order.
        await definitions.UpdateFieldAsync(new UpdateArchiveDefinitionFieldDto(state.Id, "yeni_anahtar", "Durum", DynamicFieldDataType.Select, "Seçiniz", "Dosyanın durumu", "[\"Açık\",\"Kapalı\"]", true, 5), userId, "Ayşe Yılmaz");
        var updated = (await definitions.GetAsync()).Fields.Single(x => x.Id == state.Id);
        Assert.Equal(("durum", "Seçiniz", "Dosyanın durumu", 5), (updated.FieldKey, updated.Placeholder, updated.HelpText, updated.SortOrder));

        var group = await hierarchy.CreateFolderGroupAsync(new CreateArchiveFolderGroupDto(departmentId, "G1", "Genel Yazışmalar"), userId, "Ayşe Yılmaz");
        // Both fields are attached to the group, but only Dosya No is required; folders created in
        // the group are then validated against these fields.
        await definitions.SetFolderGroupFieldsAsync(group.Id, [number.Id, state.Id], userId, "Ayşe Yılmaz", requiredIds: [number.Id]);
        var folder = await hierarchy.CreateFolderAsync(new CreateArchiveFolderDto(group.Id, null, "K1", "Klasör 1"), userId, "Ayşe Yılmaz");

        // Save always sends the ETag the folder had when it was created. The three refused saves
        // change nothing, so the first accepted save still carries a current ETag.
        Task Save(Dictionary<Guid, string?> values) => metadata.SaveFolderAsync(folder.Id,
            new SaveArchiveFolderDto("K1", "Klasör 1", null, folder.ETag, values), userId, "Ayşe Yılmaz");
        // "on iki" is not an integer, and the error names the field by its label.
        var notNumber = await Assert.ThrowsAsync<InvalidOperationException>(() => Save(new() { [number.Id] = "on iki" }));
        Assert.Contains("Dosya No", notNumber.Message);
        // 12 is valid but Belki is not one of the Select options, so the whole save is refused.
        await Assert.ThrowsAsync<InvalidOperationException>(() => Save(new() { [number.Id] = "12", [state.Id] = "Belki" }));
        // Leaving out the required Dosya No fails with a message about a required field, even
        // though Durum is valid.
        var missing = await Assert.ThrowsAsync<InvalidOperationException>(() => Save(new() { [state.Id] = "Açık" }));
        Assert.Contains("zorunlu", missing.Message);

        // Values are trimmed before they are stored: " 12 " is read back as "12".
        await Save(new() { [number.Id] = " 12 ", [state.Id] = "Kapalı" });
        var editor = await metadata.GetFolderEditorAsync(folder.Id, userId);
        Assert.Equal("12", editor.Fields.Single(x => x.Id == number.Id).Value);
        Assert.Equal("Kapalı", editor.Fields.Single(x => x.Id == state.Id).Value);
        // With the required value stored, a rename alone needs no values.
        var renamed = await metadata.SaveFolderAsync(folder.Id, new SaveArchiveFolderDto("K1", "Klasör Bir", null, editor.Folder.ETag, new Dictionary<Guid, string?>()), userId, "Ayşe Yılmaz");
        Assert.Equal("Klasör Bir", renamed.Name);
    }

    [Fact]
    public async Task Reindexing_reads_fields_body_metadata_and_text_attachments_and_queues_ocr_for_scans()
    {
        using var host = new TestHost();
        // Only the user id from the seeded tuple is used.
        var (userId, _, _) = await PermissionAndAuditTests.SeedAsync(host);
        // The HTML body is there to check that markup is stripped before indexing. The document is
        // saved together with a dynamic schema for Document entities, one field, its value and a
        // text attachment.
        var document = new Document
        {
            DocumentNumber = "E-2024-0042", Title = "Bütçe talebi", Subject = "2025 yılı bütçe teklifi",
            Content = "<p>Ödenek <strong>ihtiyacı</strong> ekte sunulmuştur.</p>", OwnerUserId = userId, CreatedBy = "test"
        };
        using (var scope = host.Scope(userId))
        {
            var uow = scope.Get<IUnitOfWork>();
            var schema = new DynamicSchema { Name = "Evrak", EntityType = "Document", TargetKey = "Default", CreatedBy = "test" };
            var field = new DynamicSchemaField { SchemaId = schema.Id, FieldKey = "proje", Label = "Proje Kodu", CreatedBy = "test" };
            await uow.Documents.AddAsync(document);
            await uow.DynamicSchemas.AddAsync(schema);
            await uow.DynamicSchemaFields.AddAsync(field);
            await uow.DocumentMetadataValues.AddAsync(new DocumentMetadataValue { DocumentId = document.Id, FieldId = field.Id, Value = "PRJ-77", CreatedBy = "test" });
            await uow.DocumentAttachments.AddAsync(new DocumentAttachment
            {
                DocumentId = document.Id, FileName = "gerekce.txt", FileExtension = ".txt", ContentType = "text/plain",
                FileContent = Encoding.UTF8.GetBytes("Personel giderleri artışı"), CreatedBy = "test"
            });
            await uow.SaveChangesAsync();
            // Reindexing runs after SaveChangesAsync, so the index reads rows that are already
            // stored.
            await scope.Get<ISearchIndexService>().ReindexAsync(document.Id, "test");
        }

        using (var scope = host.Scope(userId))
        {
            var index = (await scope.Get<ISearchIndexService>().GetAsync(document.Id))!;
            Assert.Equal("Ready", index.Status);
            // Each piece must appear: the number, the subject, the body text with tags removed and
            // words still separated by spaces, the metadata as "label: value", and the text
            // attachment's content.
            foreach (var text in new[] { "E-2024-0042", "2025 yılı bütçe teklifi", "Ödenek ihtiyacı ekte", "Proje Kodu: PRJ-77", "Personel giderleri artışı" })
                Assert.Contains(text, index.SearchText);
            Assert.DoesNotContain("<p>", index.SearchText);

            // A scanned attachment needs OCR: the index is pending and an OCR job is queued for the owner.
            var uow = scope.Get<IUnitOfWork>();
            await uow.DocumentAttachments.AddAsync(new DocumentAttachment
            {
                DocumentId = document.Id, FileName = "imzali.pdf", FileExtension = ".pdf", ContentType = "application/pdf",
                FileContent = [0x25, 0x50, 0x44, 0x46], Order = 2, CreatedBy = "test"
            });
            await uow.SaveChangesAsync();
            await scope.Get<ISearchIndexService>().ReindexAsync(document.Id, "test");
            Assert.Equal("PendingOcr", (await scope.Get<ISearchIndexService>().GetAsync(document.Id))!.Status);
            Assert.Single(await uow.DocumentOcrJobs.FindAsync(x => x.DocumentId == document.Id && x.RequestedByUserId == userId));
        }
    }
}
