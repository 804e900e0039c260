namespace Ebys.Application.DTOs;

public record ArchiveSearchQueryDto
{
}
