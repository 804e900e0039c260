namespace Ebys.Application.DTOs;

public record CreateExternalRecipientDto
{
}
