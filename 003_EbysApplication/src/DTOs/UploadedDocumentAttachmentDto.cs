/*
 * Carries one attachment sent with a new document, holding its file content as base64 plus an
 * optional duplicate-upload confirmation and justification.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// Belge oluştururken gönderilen attachment verisi (base64).
/// </summary>
public record UploadedDocumentAttachmentDto(
    Guid? Id,
    string FileName,
    string ContentType,
    long FileSizeBytes,
    string Base64Content,
    AttachmentRole AttachmentRole,
    int Order,
    string? Description)
{
    /// <summary>
    /// Stays false, and the justification stays null, unless set in an object initializer.
    /// </summary>
    public bool DuplicateUploadConfirmed { get; init; }
    public string? DuplicateUploadJustification { get; init; }
}
