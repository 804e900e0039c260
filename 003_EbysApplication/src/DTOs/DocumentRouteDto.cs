namespace Ebys.Application.DTOs;

public record DocumentRouteDto
{
}
