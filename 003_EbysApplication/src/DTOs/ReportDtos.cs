/*
 * Records holding a titled table of string cells, and file bytes with type and name.
 */
namespace Ebys.Application.DTOs;

public record TabularExportDto(
    string Title,
    IReadOnlyList<string> Headers,
    IReadOnlyList<IReadOnlyList<string>> Rows);

public record ExportFileDto(
    byte[] Content,
    string ContentType,
    string FileName);
