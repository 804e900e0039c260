namespace Ebys.Application.DTOs;

public record UserProxyDto
{
}
