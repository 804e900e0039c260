namespace Ebys.Application.DTOs;

public record CreateDepartmentDto
{
}
