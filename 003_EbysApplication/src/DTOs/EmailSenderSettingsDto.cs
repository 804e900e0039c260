namespace Ebys.Application.DTOs;

public record EmailSenderSettingsDto
{
}
