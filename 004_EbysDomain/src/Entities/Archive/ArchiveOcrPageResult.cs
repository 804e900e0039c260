namespace Ebys.Domain.Entities.Archive;

public class ArchiveOcrPageResult : BaseEntity
{
}
