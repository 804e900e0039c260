using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

/// <summary>
/// What inspection found in the stream itself. Only a Clean status accepts the file; for any other
/// status Message says why it was refused.
/// </summary>
public sealed record ArchiveFileInspectionResult(
    string Extension,
    string ContentType,
    long Length,
    string Sha256Hash,
    StoredFileStatus Status,
    string? Message);
