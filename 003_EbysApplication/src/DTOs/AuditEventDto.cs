namespace Ebys.Application.DTOs;

public record AuditEventDto
{
}
