namespace Ebys.Application.DTOs;

public record AuditQueryDto
{
}
