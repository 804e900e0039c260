namespace Ebys.Application.DTOs;

public record TitleDto
{
}
