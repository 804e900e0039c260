namespace Ebys.Domain.Entities;

public class Permission : BaseEntity
{
}
