namespace Ebys.Application.DTOs;

public record DocumentLayoutSettingsDto
{
}
