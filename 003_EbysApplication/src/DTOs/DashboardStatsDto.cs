namespace Ebys.Application.DTOs;

public record DashboardStatsDto
{
}
