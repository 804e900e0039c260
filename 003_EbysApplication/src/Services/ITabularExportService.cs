/*
 * Declares exporting a table DTO to a file. The format and base file name are passed as strings.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ITabularExportService
{
    ExportFileDto Export(TabularExportDto table, string format, string baseFileName);
}
