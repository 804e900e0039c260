namespace Ebys.Application.Services;

public record HelperDesktopImportResponse
{
}
