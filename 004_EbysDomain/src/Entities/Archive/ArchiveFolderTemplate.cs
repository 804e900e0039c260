namespace Ebys.Domain.Entities.Archive;

public class ArchiveFolderTemplate : BaseEntity
{
}
