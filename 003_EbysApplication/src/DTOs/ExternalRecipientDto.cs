namespace Ebys.Application.DTOs;

public record ExternalRecipientDto
{
}
