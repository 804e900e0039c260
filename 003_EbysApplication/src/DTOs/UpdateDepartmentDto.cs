namespace Ebys.Application.DTOs;

public record UpdateDepartmentDto
{
}
