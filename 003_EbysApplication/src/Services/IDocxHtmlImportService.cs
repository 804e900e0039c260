/*
 * Declares an asynchronous conversion of a DOCX stream into an HTML string.
 */
using System.IO;

namespace Ebys.Application.Services;

public interface IDocxHtmlImportService
{
    Task<string> ConvertToHtmlAsync(
        Stream stream,
        CancellationToken cancellationToken = default);
}
