/*
 * Inspects an uploaded stream using its file name and a declared content type, which may be null.
 */
namespace Ebys.Application.Services;

public interface IArchiveFileInspectionService
{
    Task<ArchiveFileInspectionResult> InspectAsync(string fileName, string? declaredContentType, Stream content, CancellationToken cancellationToken = default);
}
