namespace Ebys.Application.DTOs;

public record TimestampSettingsDto
{
}
