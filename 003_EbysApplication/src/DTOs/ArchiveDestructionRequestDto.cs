namespace Ebys.Application.DTOs;

public record ArchiveDestructionRequestDto
{
}
