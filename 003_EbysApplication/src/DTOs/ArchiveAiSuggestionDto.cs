namespace Ebys.Application.DTOs;

public record ArchiveAiSuggestionDto
{
}
