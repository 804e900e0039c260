namespace Ebys.Application.DTOs;

public record PositionDto
{
}
