/*
 * Immutable positional record describing one document attachment: file metadata, display order and
 * its AttachmentRole.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record DocumentAttachmentDto(
    Guid Id,
    string FileName,
    string? Description,
    int Order,
    long FileSizeBytes,
    string? ContentType,
    AttachmentRole AttachmentRole
);
