using System.IO.Compression;
using System.Security.Cryptography;
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

/// <summary>
/// Measures and hashes the stream and tells its type from the leading bytes, then checks that the
/// file name's extension is an accepted type and names the same type. The extensions are the ones
/// the collaboration uploads accept. Executable content is Infected; an empty file, a refused
/// extension, unknown content or content that does not match its extension is ScanFailed.
/// </summary>
public sealed class ArchiveFileInspectionService : IArchiveFileInspectionService
{
    private const int HeadLength = 8192;

    private static readonly Dictionary<string, string> ContentTypes = new(StringComparer.OrdinalIgnoreCase)
    {
        [".pdf"] = "application/pdf",
        [".png"] = "image/png",
        [".jpg"] = "image/jpeg",
        [".jpeg"] = "image/jpeg",
        [".tif"] = "image/tiff",
        [".tiff"] = "image/tiff",
        [".doc"] = "application/msword",
        [".xls"] = "application/vnd.ms-excel",
        [".ppt"] = "application/vnd.ms-powerpoint",
        [".docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
        [".xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
        [".pptx"] = "application/vnd.openxmlformats-officedocument.presentationml.presentation",
        [".txt"] = "text/plain",
    };

    /// <summary>The part every Office Open XML package of that extension holds.</summary>
    private static readonly Dictionary<string, string> OfficeMainParts = new(StringComparer.OrdinalIgnoreCase)
    {
        [".docx"] = "word/document.xml",
        [".xlsx"] = "xl/workbook.xml",
        [".pptx"] = "ppt/presentation.xml",
    };

    private enum Kind { Unknown, Executable, Pdf, Png, Jpeg, Tiff, OleCompound, Zip, Text }

    public async Task<ArchiveFileInspectionResult> InspectAsync(string fileName, string? declaredContentType, Stream content, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(content);
        var extension = Path.GetExtension(fileName ?? string.Empty).ToLowerInvariant();

        // A stream that cannot seek is copied to a temporary file so a ZIP package can be opened
        // after hashing.
        Stream? spool = null;
        if (!content.CanSeek)
        {
            spool = new FileStream(Path.GetTempFileName(), FileMode.Open, FileAccess.ReadWrite, FileShare.None, 81920, FileOptions.DeleteOnClose | FileOptions.Asynchronous);
            await content.CopyToAsync(spool, cancellationToken);
            spool.Position = 0;
            content = spool;
        }
        try
        {
            var start = content.Position;
            var head = new byte[HeadLength];
            var headLength = 0;
            long length = 0;
            using var hash = IncrementalHash.CreateHash(HashAlgorithmName.SHA256);
            var buffer = new byte[81920];
            int read;
            while ((read = await content.ReadAsync(buffer, cancellationToken)) > 0)
            {
                if (headLength < HeadLength)
                {
                    var take = Math.Min(read, HeadLength - headLength);
                    Array.Copy(buffer, 0, head, headLength, take);
                    headLength += take;
                }
                hash.AppendData(buffer, 0, read);
                length += read;
            }
            var sha256 = Convert.ToHexString(hash.GetHashAndReset()).ToLowerInvariant();
            var leading = head.AsSpan(0, headLength);

            ArchiveFileInspectionResult Result(StoredFileStatus status, string contentType, string? message)
                => new(extension, contentType, length, sha256, status, message);

            if (length == 0)
                return Result(StoredFileStatus.ScanFailed, "application/octet-stream", "Dosya boş.");
            var kind = Detect(leading);
            if (kind == Kind.Executable)
                return Result(StoredFileStatus.Infected, "application/octet-stream", "Dosya çalıştırılabilir program içeriyor; kabul edilmez.");
            if (!ContentTypes.TryGetValue(extension, out var contentType))
                return Result(StoredFileStatus.ScanFailed, "application/octet-stream", $"'{extension}' uzantılı dosyalar arşive kabul edilmez.");
            if (kind == Kind.Unknown)
                return Result(StoredFileStatus.ScanFailed, "application/octet-stream", "Dosya içeriğinin türü tanınamadı.");

            var matches = extension switch
            {
                ".pdf" => kind == Kind.Pdf,
                ".png" => kind == Kind.Png,
                ".jpg" or ".jpeg" => kind == Kind.Jpeg,
                ".tif" or ".tiff" => kind == Kind.Tiff,
                ".doc" or ".xls" or ".ppt" => kind == Kind.OleCompound,
                ".docx" or ".xlsx" or ".pptx" => kind == Kind.Zip && HoldsPart(content, start, OfficeMainParts[extension]),
                ".txt" => kind == Kind.Text,
                _ => false
            };
            return matches
                ? Result(StoredFileStatus.Clean, contentType, null)
                : Result(StoredFileStatus.ScanFailed, "application/octet-stream", $"Dosya içeriği '{extension}' uzantısıyla uyuşmuyor.");
        }
        finally
        {
            if (spool is not null) await spool.DisposeAsync();
        }
    }

    private static Kind Detect(ReadOnlySpan<byte> head)
    {
        // "MZ" followed by binary bytes is a DOS/Windows program; a text that merely begins with
        // those two letters is not.
        if ((head.StartsWith("MZ"u8) && !IsText(head)) || Starts(head, 0x7F, (byte)'E', (byte)'L', (byte)'F') ||
            Starts(head, 0xFE, 0xED, 0xFA, 0xCE) || Starts(head, 0xFE, 0xED, 0xFA, 0xCF) ||
            Starts(head, 0xCE, 0xFA, 0xED, 0xFE) || Starts(head, 0xCF, 0xFA, 0xED, 0xFE) ||
            Starts(head, 0xCA, 0xFE, 0xBA, 0xBE))
            return Kind.Executable;
        // The PDF header may follow a little leading junk; readers look within the first 1024 bytes.
        if (head[..Math.Min(head.Length, 1024)].IndexOf("%PDF-"u8) >= 0) return Kind.Pdf;
        if (Starts(head, 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A)) return Kind.Png;
        if (Starts(head, 0xFF, 0xD8, 0xFF)) return Kind.Jpeg;
        if (head.StartsWith("II*\0"u8) || head.StartsWith("MM\0*"u8)) return Kind.Tiff;
        if (Starts(head, 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1)) return Kind.OleCompound;
        if (Starts(head, (byte)'P', (byte)'K', 0x03, 0x04)) return Kind.Zip;
        return IsText(head) ? Kind.Text : Kind.Unknown;
    }

    /// <summary>
    /// Text with a Unicode byte-order mark, or bytes without NUL and without control characters
    /// other than tab, line feed, form feed, carriage return and the old end-of-file mark (any
    /// 8-bit encoding such as Windows-1254 passes).
    /// </summary>
    private static bool IsText(ReadOnlySpan<byte> head)
    {
        if (Starts(head, 0xFF, 0xFE) || Starts(head, 0xFE, 0xFF)) return true;
        foreach (var b in head)
            if (b < 0x20 && b is not (0x09 or 0x0A or 0x0C or 0x0D or 0x1A)) return false;
        return true;
    }

    private static bool Starts(ReadOnlySpan<byte> head, params ReadOnlySpan<byte> signature) => head.StartsWith(signature);

    private static bool HoldsPart(Stream content, long start, string partName)
    {
        try
        {
            content.Position = start;
            using var zip = new ZipArchive(content, ZipArchiveMode.Read, leaveOpen: true);
            return zip.GetEntry("[Content_Types].xml") is not null && zip.GetEntry(partName) is not null;
        }
        catch (InvalidDataException)
        {
            return false;
        }
    }
}
