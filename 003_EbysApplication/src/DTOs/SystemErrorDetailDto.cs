namespace Ebys.Application.DTOs;

public record SystemErrorDetailDto
{
}
