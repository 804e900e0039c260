namespace Ebys.Domain.Entities;

public class StoredFileObject : BaseEntity
{
}
