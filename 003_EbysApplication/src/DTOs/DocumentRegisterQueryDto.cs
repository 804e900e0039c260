namespace Ebys.Application.DTOs;

public record DocumentRegisterQueryDto
{
}
