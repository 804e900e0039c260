namespace Ebys.Application.Services;

public record ArchiveContentResult
{
}
