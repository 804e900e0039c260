namespace Ebys.Application.DTOs;

public record DepartmentDto
{
}
