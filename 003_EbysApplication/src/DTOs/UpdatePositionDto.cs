namespace Ebys.Application.DTOs;

public record UpdatePositionDto
{
}
