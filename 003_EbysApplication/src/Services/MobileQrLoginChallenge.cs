namespace Ebys.Application.Services;

public record MobileQrLoginChallenge
{
}
