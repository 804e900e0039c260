using Ebys.Domain.Entities;

namespace Ebys.Application.Services;

/// <summary>
/// The stored batch as the desktop helper is told about it.
/// </summary>
public sealed record HelperDesktopImportResponse(
    Guid BatchId,
    HelperDesktopImportAction Action,
    DateTime ExpiresAtUtc,
    IReadOnlyList<HelperDesktopImportFileMetadata> Files);
