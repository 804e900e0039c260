using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// Represents an uploaded file to be attached to a collaboration record.
/// </summary>
public record CollaborationUploadDto(string FileName, string ContentType, byte[] Content);

/// <summary>
/// Represents an attachment or linked document associated with a collaboration record.
/// </summary>
public record CollaborationAttachmentDto(Guid Id, Guid? DocumentId, string FileName, string ContentType, long FileSizeBytes, bool IsDocumentLink);
