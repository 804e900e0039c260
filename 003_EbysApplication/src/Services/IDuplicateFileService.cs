/*
 * Declares hashing content into a SHA-256 string and finding duplicate matches for that string,
 * with the option to exclude one document.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IDuplicateFileService
{
    string ComputeSha256(byte[] content);

    Task<IReadOnlyList<DuplicateFileMatchDto>> FindMatchesAsync(
        string sha256,
        Guid? excludeDocumentId = null,
        CancellationToken cancellationToken = default);
}
