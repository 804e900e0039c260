namespace Ebys.Application.DTOs;

public record ArchiveMigrationReportDto
{
}
