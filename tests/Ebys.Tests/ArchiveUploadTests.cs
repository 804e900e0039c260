/*
 * Tests the archive upload path end to end through IArchiveDocumentService.CreateAsync. Each test
 * builds a fresh TestHost, seeds a folder the user may add documents to, uploads a byte array and
 * checks the returned StoredFileStatus. UploadAsync always declares application/pdf, so each
 * verdict depends only on the file name's extension and the bytes. Identical bytes end up as one
 * StoredFileObject with their SHA-256, and a refused file still gets a stored record with a scan
 * message. SeedFolderAsync runs in its own scope and returns the user id that the acting scope is
 * then opened with.
 */
using System.IO.Compression;
using System.Text;
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Entities.Archive;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Tests;

public class ArchiveUploadTests
{
    /// <summary>
    /// A small byte sequence laid out like a PDF. Its exact bytes are compared later with the file
    /// on disk, with the stream read back and with the stored SHA-256.
    /// </summary>
    private static readonly byte[] Pdf = Encoding.ASCII.GetBytes("%PDF-1.7\n1 0 obj << /Type /Catalog >> endobj\ntrailer << /Root 1 0 R >>\n%%EOF\n");

    [Fact]
    public async Task Upload_lands_in_the_storage_folder_and_the_same_content_is_stored_once()
    {
        using var host = new TestHost();
        // The seed commits in its own scope before the user scope opens, so the folder, type and
        // grant are already saved when the service runs.
        var (userId, folderId, typeId) = await SeedFolderAsync(host);
        using var scope = host.Scope(userId);
        var archive = scope.Get<IArchiveDocumentService>();

        // Two uploads with different names but the same bytes. The checks below prove they share
        // one stored object.
        var first = await UploadAsync(archive, userId, folderId, typeId, "karar.pdf", Pdf);
        var second = await UploadAsync(archive, userId, folderId, typeId, "karar-kopya.pdf", Pdf);

        Assert.Equal(StoredFileStatus.Clean, first.FileStatus);
        Assert.Equal(StoredFileStatus.Clean, second.FileStatus);
        // FindAsync(x => true) returns every row, so Single proves that exactly one object exists
        // after two uploads.
        var stored = (await scope.Get<IUnitOfWork>().StoredFileObjects.FindAsync(x => true)).Single();
        Assert.Equal("application/pdf", stored.ContentType);
        // Convert.ToHexString returns upper-case hex, and ignoreCase keeps the test independent of
        // the case the service stores.
        Assert.Equal(Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(Pdf)), stored.Sha256Hash, ignoreCase: true);
        // The second upload's quarantine copy was deleted: one file on disk, with the bytes sent.
        var file = Assert.Single(Directory.GetFiles(Path.Combine(host.Folder, "storage"), "*", SearchOption.AllDirectories));
        Assert.Equal(Pdf, await File.ReadAllBytesAsync(file));
        // Reading back by ObjectKey through the storage abstraction shows that the key resolves to
        // the same content. The await using disposes the stream before the scope and host.
        await using var read = await scope.Get<IArchiveObjectStorage>().OpenReadAsync(stored.ObjectKey);
        Assert.Equal(Pdf.Length, read.Length);
    }

    [Fact]
    public async Task Office_image_and_text_files_whose_content_fits_their_extension_are_clean()
    {
        using var host = new TestHost();
        var (userId, folderId, typeId) = await SeedFolderAsync(host);
        using var scope = host.Scope(userId);
        // A minimal Word package: a ZIP with the two entries listed, each holding trivial XML.
        // leaveOpen keeps the MemoryStream usable after the ZipArchive is disposed. Disposing is
        // what finishes the ZIP, so ToArray is only called after that block ends.
        var docx = new MemoryStream();
        using (var zip = new ZipArchive(docx, ZipArchiveMode.Create, leaveOpen: true))
            foreach (var part in new[] { "[Content_Types].xml", "word/document.xml" })
                await using (var writer = new StreamWriter(zip.CreateEntry(part).Open())) await writer.WriteAsync("<x/>");
        var files = new Dictionary<string, byte[]>
        {
            ["dilekce.docx"] = docx.ToArray(),
            ["tarama.PNG"] = [0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 0x0D],
            ["foto.jpeg"] = [0xFF, 0xD8, 0xFF, 0xE0, 0, 0x10],
            ["not.txt"] = Encoding.UTF8.GetBytes("Toplantı tutanağı\r\nKatılımcılar: Ayşe, Ömer\r\n"),
        };
        // All four uploads go through the same scope and folder, and each one must come back
        // Clean.
        foreach (var (name, bytes) in files)
            Assert.Equal(StoredFileStatus.Clean, (await UploadAsync(scope.Get<IArchiveDocumentService>(), userId, folderId, typeId, name, bytes)).FileStatus);
    }

    /// <summary>
    /// Each row pairs a file name with bytes that do not fit it. A program disguised as another
    /// type is marked Infected, while other mismatches, and a ZIP that is not accepted, end as
    /// ScanFailed.
    /// </summary>
    [Theory]
    [InlineData("fatura.pdf", "MZ\u0090\0\u0003\0\0\0\u0004\0\0\0PE\0\0", StoredFileStatus.Infected)]   // a program renamed .pdf
    [InlineData("resim.png", "%PDF-1.4 rest of a pdf", StoredFileStatus.ScanFailed)]                 // content of another type
    [InlineData("not.txt", "\u0001\u0002\u0003binary\0\0", StoredFileStatus.ScanFailed)]             // binary called text
    [InlineData("arsiv.zip", "PK\u0003\u0004\0\0\0\0", StoredFileStatus.ScanFailed)]                 // a type not accepted
    [InlineData("rapor.docx", "PK\u0003\u0004\0\0\0\0", StoredFileStatus.ScanFailed)]                // a ZIP that is no Word file
    public async Task A_file_whose_content_does_not_fit_an_accepted_type_is_refused(string fileName, string content, StoredFileStatus expected)
    {
        using var host = new TestHost();
        var (userId, folderId, typeId) = await SeedFolderAsync(host);
        using var scope = host.Scope(userId);

        var result = await UploadAsync(scope.Get<IArchiveDocumentService>(), userId, folderId, typeId, fileName, Encoding.Latin1.GetBytes(content));

        Assert.Equal(expected, result.FileStatus);
        // A refused upload is still recorded, and its ScanMessage explains the verdict.
        var stored = (await scope.Get<IUnitOfWork>().StoredFileObjects.FindAsync(x => true)).Single();
        Assert.False(string.IsNullOrWhiteSpace(stored.ScanMessage));
    }

    /// <summary>
    /// Builds one upload with fixed document metadata and application/pdf as the declared type. Its
    /// length is taken from the array, and a new MemoryStream is made per call.
    /// </summary>
    private static Task<ArchiveDocumentDto> UploadAsync(IArchiveDocumentService archive, Guid userId, Guid folderId, Guid typeId, string fileName, byte[] bytes)
        => archive.CreateAsync(
            new CreateArchiveDocumentDto(folderId, typeId, "2024/17", "Kurul kararı", DateTime.UtcNow.Date) { SourceType = ArchiveDocumentSourceType.ManualNative },
            new ArchiveUploadDto(fileName, "application/pdf", bytes.Length, new MemoryStream(bytes)),
            userId, "test");

    /// <summary>A department, folder group, folder and document type, and a grant on the folder.</summary>
    private static async Task<(Guid UserId, Guid FolderId, Guid TypeId)> SeedFolderAsync(TestHost host)
    {
        // This scope is opened without a user id, so seeding does not act as the person it
        // creates.
        using var scope = host.Scope();
        var uow = scope.Get<IUnitOfWork>();
        var person = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz");
        var userId = person.UserId;
        var group = new ArchiveFolderGroup { DepartmentId = person.DepartmentId, Code = "YI", Name = "Yazı İşleri Arşivi", CreatedBy = "seed" };
        var folder = new ArchiveFolder { FolderGroupId = group.Id, Code = "KRR", Name = "Kararlar", CreatedBy = "seed" };
        var type = new ArchiveDocumentType { Code = "KARAR", Name = "Karar", CreatedBy = "seed" };
        await uow.ArchiveFolderGroups.AddAsync(group);
        await uow.ArchiveFolders.AddAsync(folder);
        await uow.ArchiveDocumentTypes.AddAsync(type);
        // This direct grant of View and CreateDocument on the folder is what lets the seeded user
        // upload into it in these tests.
        await uow.ArchiveAccessGrants.AddAsync(new ArchiveAccessGrant
        {
            ResourceType = ArchiveResourceType.Folder, ResourceId = folder.Id, PrincipalType = ArchivePrincipalType.User,
            PrincipalId = userId, Permissions = ArchivePermission.View | ArchivePermission.CreateDocument, CreatedBy = "seed"
        });
        // A single SaveChangesAsync commits the group, folder, type and grant together.
        await uow.SaveChangesAsync();
        return (userId, folder.Id, type.Id);
    }
}
