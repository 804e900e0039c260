namespace Ebys.Application.Services;

public record ArchiveFileInspectionResult
{
}
