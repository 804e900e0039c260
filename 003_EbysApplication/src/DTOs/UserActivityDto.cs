namespace Ebys.Application.DTOs;

public record UserActivityDto
{
}
