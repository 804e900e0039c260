namespace Ebys.Application.DTOs;

public record UpdateTitleDto
{
}
