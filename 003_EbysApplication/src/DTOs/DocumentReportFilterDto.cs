namespace Ebys.Application.DTOs;

public record DocumentReportFilterDto
{
}
