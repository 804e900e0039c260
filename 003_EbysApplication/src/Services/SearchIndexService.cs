/*
 * Rebuilds and reads each document's search index. ReindexAsync gathers the document, its
 * attachments, metadata values resolved to field labels, and text from completed OCR jobs. It
 * passes the first three to the content extraction service, then merges the OCR text into the
 * extracted search text and source summary. When OCR text exists, a PendingOcr or Partial result
 * is raised to Ready and its warning is dropped, and the outcome is upserted into the document's
 * index row. If the stored status still needs OCR, a pending OCR job may be queued and saved
 * separately.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class SearchIndexService : ISearchIndexService
{
    private readonly IContentExtractionService _contentExtractionService;
    private readonly IUnitOfWork _uow;

    public SearchIndexService(IUnitOfWork uow, IContentExtractionService contentExtractionService)
    {
        _uow = uow;
        _contentExtractionService = contentExtractionService;
    }

    public async Task ReindexAsync(Guid documentId, string? updatedBy, CancellationToken cancellationToken = default)
    {
        var document = await _uow.Documents.GetByIdAsync(documentId)
            ?? throw new InvalidOperationException("Belge bulunamadı.");

        var attachments = (await _uow.DocumentAttachments.FindAsync(x => x.DocumentId == documentId)).ToList();
        var metadataValues = (await _uow.DocumentMetadataValues.FindAsync(x => x.DocumentId == documentId)).ToList();
        // The null check runs in the query. Whitespace-only texts are dropped below, and
        // duplicates that differ only by case collapse to one.
        var completedOcrJobs = (await _uow.DocumentOcrJobs.FindAsync(x => x.DocumentId == documentId
            && x.Status == DocumentOcrJobStatus.Completed
            && x.ExtractedText != null)).ToList();
        var completedOcrTexts = completedOcrJobs
            .Select(x => x.ExtractedText)
            .Where(x => !string.IsNullOrWhiteSpace(x))
            .Distinct(StringComparer.CurrentCultureIgnoreCase)
            .ToList();
        var metadataItems = await BuildMetadataItemsAsync(metadataValues);

        var extraction = await _contentExtractionService.ExtractAsync(document, attachments, metadataItems, cancellationToken);
        var searchText = BuildSearchText(extraction.SearchText, completedOcrTexts);
        var sourceSummary = BuildSourceSummary(extraction.SourceSummary, completedOcrTexts.Count > 0 ? "OCR" : null);
        // `is` binds tighter than &&, so this reads as Count > 0 && (Status is PendingOcr or
        // Partial). For example, if extraction returns Partial and one completed OCR text exists,
        // the status becomes Ready and the warning is cleared. With no OCR text, Partial and its
        // warning stay.
        var effectiveStatus = completedOcrTexts.Count > 0 && extraction.Status is "PendingOcr" or "Partial"
            ? "Ready"
            : extraction.Status;
        var warningSummary = completedOcrTexts.Count > 0 && effectiveStatus == "Ready"
            ? null
            : extraction.WarningSummary;

        // Updates the row when one is found and otherwise adds one. CreatedBy is set only on
        // insert, and UpdatedBy only on update.
        var index = await _uow.DocumentSearchIndices.FirstOrDefaultAsync(x => x.DocumentId == documentId);
        if (index is null)
        {
            await _uow.DocumentSearchIndices.AddAsync(new DocumentSearchIndex
            {
                DocumentId = documentId,
                SearchText = searchText,
                SourceSummary = sourceSummary,
                Status = effectiveStatus,
                WarningSummary = warningSummary,
                IndexedAt = extraction.IndexedAt,
                CreatedBy = updatedBy
            });
        }
        else
        {
            index.SearchText = searchText;
            index.SourceSummary = sourceSummary;
            index.Status = effectiveStatus;
            index.WarningSummary = warningSummary;
            index.IndexedAt = extraction.IndexedAt;
            index.UpdatedBy = updatedBy;
            _uow.DocumentSearchIndices.Update(index);
        }

        // The index is saved before the OCR job check, so it stays persisted even if queuing the
        // job later fails.
        await _uow.SaveChangesAsync(cancellationToken);

        // A document without an owner gets no job, because RequestedByUserId takes the owner's id.
        if (effectiveStatus is "PendingOcr" or "Partial" && document.OwnerUserId.HasValue)
        {
            // Skips queuing while a job for this document is Pending or Processing, so repeated
            // reindexing does not stack jobs. Jobs in any other status do not block a new one.
            var existing = await _uow.DocumentOcrJobs.FirstOrDefaultAsync(x => x.DocumentId == documentId &&
                (x.Status == DocumentOcrJobStatus.Pending || x.Status == DocumentOcrJobStatus.Processing));
            if (existing is null)
            {
                await _uow.DocumentOcrJobs.AddAsync(new DocumentOcrJob
                {
                    DocumentId = documentId,
                    RequestedByUserId = document.OwnerUserId.Value,
                    Status = DocumentOcrJobStatus.Pending,
                    CreatedBy = updatedBy
                });
                await _uow.SaveChangesAsync(cancellationToken);
            }
        }
    }

    public async Task<DocumentSearchIndexDto?> GetAsync(Guid documentId, CancellationToken cancellationToken = default)
    {
        var index = await _uow.DocumentSearchIndices.FirstOrDefaultAsync(x => x.DocumentId == documentId);
        return index is null ? null : Map(index);
    }

    public async Task<IReadOnlyDictionary<Guid, DocumentSearchIndexDto>> GetMapAsync(IEnumerable<Guid> documentIds, CancellationToken cancellationToken = default)
    {
        var ids = documentIds.Distinct().ToList();
        // Returns an empty map without querying when no ids are given.
        if (ids.Count == 0)
            return new Dictionary<Guid, DocumentSearchIndexDto>();

        var indices = await _uow.DocumentSearchIndices.FindAsync(x => ids.Contains(x.DocumentId));
        return indices.ToDictionary(x => x.DocumentId, Map);
    }

    private async Task<IReadOnlyList<DocumentMetadataSearchItemDto>> BuildMetadataItemsAsync(IEnumerable<DocumentMetadataValue> values)
    {
        var result = new List<DocumentMetadataSearchItemDto>();
        foreach (var value in values)
        {
            if (string.IsNullOrWhiteSpace(value.Value))
                continue;

            // Each field is fetched by its own lookup. Values that are blank or whose field cannot
            // be found are left out of the extraction input.
            var field = await _uow.DynamicSchemaFields.GetByIdAsync(value.FieldId);
            if (field is null)
                continue;

            result.Add(new DocumentMetadataSearchItemDto(field.Id, field.Label, value.Value));
        }

        return result;
    }

    private static DocumentSearchIndexDto Map(DocumentSearchIndex index)
        => new(index.DocumentId, index.SearchText, index.SourceSummary, index.Status, index.WarningSummary, index.IndexedAt);

    private static string BuildSearchText(string extractedText, IReadOnlyCollection<string> completedOcrTexts)
    {
        var blocks = new List<string>();
        if (!string.IsNullOrWhiteSpace(extractedText))
            blocks.Add(extractedText.Trim());

        foreach (var ocrText in completedOcrTexts.Where(x => !string.IsNullOrWhiteSpace(x)))
            blocks.Add(ocrText.Trim());

        // Extracted text comes first, then each OCR block, one per line. With nothing to add, the
        // result is an empty string, not null.
        return string.Join(Environment.NewLine, blocks);
    }

    private static string? BuildSourceSummary(string? currentSourceSummary, string? additionalSource)
    {
        var parts = new List<string>();
        if (!string.IsNullOrWhiteSpace(currentSourceSummary))
            parts.AddRange(currentSourceSummary.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
        if (!string.IsNullOrWhiteSpace(additionalSource))
            parts.Add(additionalSource);

        // For example, "Text, ocr" plus "OCR" splits into Text, ocr and OCR, then dedupes
        // case-insensitively to "Text, ocr", keeping the first spelling. With no parts at all, the
        // result is null.
        var distinct = parts.Distinct(StringComparer.CurrentCultureIgnoreCase).ToList();
        return distinct.Count == 0 ? null : string.Join(", ", distinct);
    }
}
