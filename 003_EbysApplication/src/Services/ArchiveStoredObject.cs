namespace Ebys.Application.Services;

public record ArchiveStoredObject
{
}
