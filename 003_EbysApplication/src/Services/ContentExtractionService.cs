/*
 * Gathers text blocks in a fixed order: heading fields, body, metadata, then attachments. Each
 * block is added only when it has text, and the blocks are joined with newlines. A parallel list
 * records which sources contributed. Each attachment is routed by IsText or by the OCR extension
 * and content-type checks. ReadTextAsync fetches and decodes the bytes, and HtmlToText strips
 * markup from both the body and HTML attachments. Warnings collected along the way set the status
 * and are returned joined by spaces.
 */
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

/// <summary>
/// Builds a document's searchable text from its heading fields, its body (HTML reduced to text),
/// its metadata items and the text of its text attachments (inline bytes, or the stored object
/// when object storage is available). Scanned kinds (PDF, images) are left to OCR: the status is
/// then "PendingOcr"; attachments that cannot be read make it "Partial"; otherwise "Ready".
/// </summary>
public class ContentExtractionService : IContentExtractionService
{
    /// <summary>
    /// Text read from one attachment is capped so one large file cannot swamp the index.
    /// </summary>
    private const int MaxAttachmentChars = 200_000;
    /// <summary>
    /// Both sets compare ignoring case, so ".TXT" counts as text. ExtensionOf supplies the leading
    /// dot these entries carry.
    /// </summary>
    private static readonly HashSet<string> TextExtensions = new(StringComparer.OrdinalIgnoreCase)
        { ".txt", ".csv", ".md", ".html", ".htm", ".xml", ".json", ".log", ".tsv" };
    private static readonly HashSet<string> OcrExtensions = new(StringComparer.OrdinalIgnoreCase)
        { ".pdf", ".png", ".jpg", ".jpeg", ".tif", ".tiff", ".bmp", ".gif" };

    private readonly IUnitOfWork _uow;
    private readonly IClock _clock;
    /// <summary>
    /// Optional. Without storage, an attachment held only as a stored object cannot be read and
    /// produces a warning.
    /// </summary>
    private readonly IArchiveObjectStorage? _storage;

    public ContentExtractionService(IUnitOfWork uow, IClock clock, IArchiveObjectStorage? storage = null)
    {
        _uow = uow;
        _clock = clock;
        _storage = storage;
    }

    public async Task<ContentExtractionResultDto> ExtractAsync(
        Document document,
        IReadOnlyCollection<DocumentAttachment> attachments,
        IReadOnlyCollection<DocumentMetadataSearchItemDto> metadataItems,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(document);
        var blocks = new List<string>();
        var sources = new List<string>();
        var warnings = new List<string>();
        var needsOcr = false;

        // Heading values are trimmed and duplicates dropped ignoring case, so a Title equal to the
        // Subject appears once, at the first position it held.
        var fields = new[]
            {
                document.DocumentNumber, document.DocumentNumberExternal, document.Title, document.Subject,
                document.RecipientText, document.IncomingSource, document.IncomingNumber, document.Relevance
            }
            .Where(x => !string.IsNullOrWhiteSpace(x))
            .Select(x => x!.Trim())
            .Distinct(StringComparer.CurrentCultureIgnoreCase)
            .ToList();
        if (fields.Count > 0)
        {
            blocks.Add(string.Join(Environment.NewLine, fields));
            sources.Add("Fields");
        }

        var body = HtmlToText(document.Content);
        if (body.Length > 0)
        {
            blocks.Add(body);
            sources.Add("Body");
        }

        // A null collection counts as empty. An item with label "Kind" and value " Letter "
        // becomes "Kind: Letter", and one without a label becomes just "Letter".
        var metadata = (metadataItems ?? [])
            .Where(x => !string.IsNullOrWhiteSpace(x.Value))
            .Select(x => string.IsNullOrWhiteSpace(x.Label) ? x.Value.Trim() : $"{x.Label.Trim()}: {x.Value.Trim()}")
            .ToList();
        if (metadata.Count > 0)
        {
            blocks.Add(string.Join(Environment.NewLine, metadata));
            sources.Add("Metadata");
        }

        var attachmentTexts = new List<string>();
        // Deleted attachments are skipped, and the rest are read in Order, so the extracted text
        // follows attachment order.
        foreach (var attachment in (attachments ?? []).Where(x => !x.IsDeleted).OrderBy(x => x.Order))
        {
            // Checked before each attachment, so a long list can be stopped between files.
            cancellationToken.ThrowIfCancellationRequested();
            // The file name is indexed even when the content is not extracted.
            if (!string.IsNullOrWhiteSpace(attachment.FileName))
                attachmentTexts.Add(attachment.FileName.Trim());
            var extension = ExtensionOf(attachment);
            // Text wins over OCR: an attachment marked as text by its extension or content type is
            // read directly.
            if (IsText(attachment, extension))
            {
                var text = await ReadTextAsync(attachment, extension, cancellationToken);
                // Null means the bytes were unavailable and yields a warning. An empty string,
                // from a file with no text, is skipped silently.
                if (text is null)
                    warnings.Add($"{attachment.FileName}: içerik okunamadı.");
                else if (text.Length > 0)
                    attachmentTexts.Add(text);
            }
            else if (OcrExtensions.Contains(extension)
                     || attachment.ContentType.StartsWith("image/", StringComparison.OrdinalIgnoreCase)
                     || attachment.ContentType.Equals("application/pdf", StringComparison.OrdinalIgnoreCase))
            {
                // OCR kinds add no text here; the flag makes the final status PendingOcr even when
                // other attachments failed.
                needsOcr = true;
                warnings.Add($"{attachment.FileName}: metin OCR ile çıkarılacak.");
            }
            else
            {
                warnings.Add($"{attachment.FileName}: bu dosya türünden metin çıkarılamıyor.");
            }
        }
        if (attachmentTexts.Count > 0)
        {
            blocks.Add(string.Join(Environment.NewLine, attachmentTexts));
            sources.Add("Attachments");
        }

        // PendingOcr outranks Partial, which outranks Ready. Example: one PDF plus one unreadable
        // text file gives PendingOcr with two warnings.
        var status = needsOcr ? "PendingOcr" : warnings.Count > 0 ? "Partial" : "Ready";
        return new ContentExtractionResultDto(
            string.Join(Environment.NewLine, blocks),
            string.Join(", ", sources),
            status,
            warnings.Count == 0 ? null : string.Join(" ", warnings),
            _clock.UtcNow);
    }

    private static string ExtensionOf(DocumentAttachment attachment)
    {
        // The stored FileExtension is preferred. " txt" becomes ".txt", and a name with no
        // extension gives an empty string that matches neither set.
        var extension = string.IsNullOrWhiteSpace(attachment.FileExtension)
            ? Path.GetExtension(attachment.FileName)
            : attachment.FileExtension.Trim();
        return extension.Length == 0 || extension.StartsWith('.') ? extension : "." + extension;
    }

    private static bool IsText(DocumentAttachment attachment, string extension)
        => TextExtensions.Contains(extension)
           || attachment.ContentType.StartsWith("text/", StringComparison.OrdinalIgnoreCase)
           || attachment.ContentType.StartsWith("application/json", StringComparison.OrdinalIgnoreCase)
           || attachment.ContentType.StartsWith("application/xml", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Null when the bytes are not at hand: no inline content, and no readable stored object.
    /// </summary>
    private async Task<string?> ReadTextAsync(DocumentAttachment attachment, string extension, CancellationToken cancellationToken)
    {
        var bytes = attachment.FileContent;
        // Storage is consulted only when there are no inline bytes; inline FileContent is used
        // first.
        if (bytes is null && attachment.StoredFileObjectId is { } objectId && _storage is not null)
        {
            // A missing record or an empty key leaves nothing to open, so the attachment is
            // reported as unreadable.
            var stored = await _uow.StoredFileObjects.GetByIdAsync(objectId);
            if (stored is null || string.IsNullOrWhiteSpace(stored.ObjectKey))
                return null;
            try
            {
                // The whole object is copied into memory; the character cap applies only after
                // decoding.
                await using var stream = await _storage.OpenReadAsync(stored.ObjectKey, cancellationToken);
                using var buffer = new MemoryStream();
                await stream.CopyToAsync(buffer, cancellationToken);
                bytes = buffer.ToArray();
            }
            catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or InvalidOperationException)
            {
                return null;
            }
        }
        if (bytes is null)
            return null;

        var text = Decode(bytes);
        // HTML is recognized by extension or by a text/html content type, and is reduced with the
        // same routine as the body.
        if (extension is ".html" or ".htm" || attachment.ContentType.StartsWith("text/html", StringComparison.OrdinalIgnoreCase))
            text = HtmlToText(text);
        text = text.Trim();
        // Example: a 250,000-character text keeps its first 200,000 characters.
        return text.Length > MaxAttachmentChars ? text[..MaxAttachmentChars] : text;
    }

    /// <summary>
    /// UTF-8 unless a byte-order mark names another Unicode encoding.
    /// </summary>
    private static string Decode(byte[] bytes)
    {
        // The reader consumes a byte-order mark, so the mark does not appear in the returned text.
        using var reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, detectEncodingFromByteOrderMarks: true);
        return reader.ReadToEnd();
    }

    private static string HtmlToText(string? html)
    {
        if (string.IsNullOrWhiteSpace(html))
            return string.Empty;
        // Script and style blocks are removed together with their contents. The backreference
        // makes the closing tag match the opening one.
        var text = Regex.Replace(html, @"<(script|style)[^>]*>.*?</\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        // Line breaks and closing block tags become newlines before the other tags are removed,
        // which keeps paragraph and row boundaries.
        text = Regex.Replace(text, @"<(br|/p|/div|/li|/tr|/h[1-6])[^>]*>", "\n", RegexOptions.IgnoreCase);
        text = Regex.Replace(text, "<[^>]+>", " ");
        // Entities are decoded only after tags are gone, so an encoded &lt;b&gt; survives as the
        // literal text <b>.
        text = WebUtility.HtmlDecode(text);
        // Runs of spaces, tabs and no-break spaces collapse to one space. The next step then
        // removes spaces around newlines and merges blank lines, so "a \n\n b" becomes "a\nb".
        text = Regex.Replace(text, @"[ \t\u00A0]+", " ");
        text = Regex.Replace(text, @"\s*\n\s*", "\n");
        return text.Trim();
    }
}
