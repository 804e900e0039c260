/*
 * Reads a document's version history and restores an earlier version. Restoring copies the source
 * version's stored field snapshot back onto the document and raises its version number. It appends
 * a new version row that carries the source's snapshots and replaces every metadata value with
 * those parsed from the source's metadata snapshot. It then saves once and writes an audit entry.
 * Map turns version rows into DTOs, deserializing the field snapshot when present.
 */
using Ebys.Application.DTOs;
using System.Text.Json;
using Ebys.Domain.Interfaces;
using Ebys.Domain.Entities;
using System.Security.Cryptography;
using System.Text;

namespace Ebys.Application.Services;

/// <summary>Belge versiyon geçmişi — okuma ve geri dönüş.</summary>
public sealed class DocumentVersionService : IDocumentVersionService
{
    private readonly IUnitOfWork _uow;
    private readonly IAuditService _audit;

    public DocumentVersionService(IUnitOfWork uow, IAuditService audit)
    {
        _uow = uow;
        _audit = audit;
    }

    public async Task<IReadOnlyList<DocumentVersionDto>> GetVersionsAsync(Guid documentId)
    {
        var versions = await _uow.DocumentVersions.FindAsync(x => x.DocumentId == documentId);
        // Results are ordered highest VersionNo first, so the newest version comes first; an
        // unknown document yields an empty list.
        return versions.OrderByDescending(x => x.VersionNo).Select(Map).ToList();
    }

    public async Task<DocumentVersionDto?> GetVersionAsync(Guid documentId, Guid versionId)
    {
        // Both ids must match, so a version id that belongs to another document returns null
        // rather than that version.
        var version = await _uow.DocumentVersions.FirstOrDefaultAsync(
            x => x.Id == versionId && x.DocumentId == documentId);
        return version is null ? null : Map(version);
    }

    public async Task<DocumentVersionDto> RestoreAsync(Guid documentId, Guid versionId, Guid userId, string updatedBy)
    {
        var document = await _uow.Documents.GetByIdAsync(documentId)
            ?? throw new InvalidOperationException("Belge bulunamadı.");
        var source = await _uow.DocumentVersions.FirstOrDefaultAsync(x => x.Id == versionId && x.DocumentId == documentId)
            ?? throw new InvalidOperationException("Belge sürümü bulunamadı.");

        // A version without SnapshotJson has no fields to copy back, so the restore stops here
        // before the document is touched.
        if (string.IsNullOrWhiteSpace(source.SnapshotJson))
            throw new InvalidOperationException("Bu eski sürümde geri dönüş için alan snapshot'ı bulunmuyor.");

        var snapshot = JsonSerializer.Deserialize<DocumentVersionSnapshotDto>(source.SnapshotJson)
            ?? throw new InvalidOperationException("Sürüm snapshot'ı okunamadı.");

        document.Title = snapshot.Title;
        document.Subject = snapshot.Subject;
        document.Relevance = snapshot.Relevance;
        document.Content = snapshot.Content;
        document.DocumentType = snapshot.DocumentType;
        document.Priority = snapshot.Priority;
        document.ConfidentialityLevel = snapshot.ConfidentialityLevel;
        document.RecipientText = snapshot.RecipientText;
        document.SdpCodeId = snapshot.SdpCodeId;
        document.LetterheadId = snapshot.LetterheadId;
        document.FolderId = snapshot.FolderId;
        document.ArchiveLocationId = snapshot.ArchiveLocationId;

        // Restoring never rewrites history: restoring v2 of a document currently at v5 sets the
        // document to v6 and adds a v6 row whose snapshot is copied from v2.
        document.VersionNo = document.VersionNo + 1;
        document.UpdatedBy = updatedBy;
        _uow.Documents.Update(document);

        // ChangeNote names the source version number, and the snapshot JSON and completeness flag
        // are copied so this row can itself be restored later.
        var restored = new DocumentVersion
        {
            DocumentId = documentId,
            VersionNo = document.VersionNo,
            Content = snapshot.Content,
            ChangeNote = $"v{source.VersionNo} snapshot'ından geri dönüş",
            SnapshotJson = source.SnapshotJson,
            MetadataSnapshotJson = source.MetadataSnapshotJson,
            IsSnapshotComplete = source.IsSnapshotComplete,
            CreatedBy = updatedBy
        };
        await _uow.DocumentVersions.AddAsync(restored);

        // All current metadata values are deleted first, so fields absent from the snapshot end up
        // with no value, and an empty MetadataSnapshotJson leaves the document with no metadata at
        // all.
        var existingMetadataValues = (await _uow.DocumentMetadataValues.FindAsync(x => x.DocumentId == documentId)).ToList();
        foreach (var value in existingMetadataValues)
            _uow.DocumentMetadataValues.Delete(value);

        if (!string.IsNullOrWhiteSpace(source.MetadataSnapshotJson))
        {
            using var metadataJson = JsonDocument.Parse(source.MetadataSnapshotJson);
            // The metadata snapshot must be a JSON array; EnumerateArray throws for any other root
            // kind, which aborts the restore before anything is saved.
            foreach (var item in metadataJson.RootElement.EnumerateArray())
            {
                // FieldId is read through ToString before parsing; items whose FieldId is missing
                // or is not a GUID are skipped silently.
                if (item.TryGetProperty("FieldId", out var fieldIdElement)
                    && Guid.TryParse(fieldIdElement.ToString(), out var metadataFieldId))
                {
                    // GetString throws if Value is a number or object; a missing, null or blank
                    // value skips the field rather than storing an empty value.
                    var metadataValue = item.TryGetProperty("Value", out var valueElement)
                        ? valueElement.GetString()
                        : null;
                    if (!string.IsNullOrWhiteSpace(metadataValue))
                    {
                        await _uow.DocumentMetadataValues.AddAsync(new DocumentMetadataValue
                        {
                            DocumentId = documentId,
                            FieldId = metadataFieldId,
                            Value = metadataValue,
                            CreatedBy = updatedBy
                        });
                    }
                }
            }
        }

        // The document update, new version row, deletions and inserts are all saved in this single
        // call, and only then is the audit written with source and restored version numbers.
        await _uow.SaveChangesAsync();
        await _audit.LogAsync("DocumentVersionRestored", "Document", documentId, "Success", userId,
            note: restored.ChangeNote, metadata: new { sourceVersion = source.VersionNo, restoredVersion = restored.VersionNo });

        return Map(restored);
    }

    /// <summary>
    /// Versions without SnapshotJson map with a null Snapshot; MetadataSnapshotJson is passed
    /// through as raw text, not parsed.
    /// </summary>
    private static DocumentVersionDto Map(DocumentVersion version) => new(
        version.Id, version.DocumentId, version.VersionNo, version.Content, version.ChangeNote, version.CreatedDate)
    {
        Snapshot = string.IsNullOrWhiteSpace(version.SnapshotJson)
            ? null
            : JsonSerializer.Deserialize<DocumentVersionSnapshotDto>(version.SnapshotJson)!,
        MetadataSnapshotJson = version.MetadataSnapshotJson,
        IsSnapshotComplete = version.IsSnapshotComplete
    };
}
