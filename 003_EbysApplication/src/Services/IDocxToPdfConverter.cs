/*
 * Declares an asynchronous conversion of a DOCX file path into an output directory that returns a
 * string.
 */
namespace Ebys.Application.Services;

public interface IDocxToPdfConverter
{
    Task<string> ConvertAsync(
        string docxPath,
        string outputDirectory,
        CancellationToken cancellationToken = default);
}
