namespace Ebys.Application.DTOs;

public record PagedSystemErrorsDto
{
}
