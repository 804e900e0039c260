namespace Ebys.Domain.Entities.Archive;

public class ArchiveDocumentType : BaseEntity
{
}
