namespace Ebys.Domain.Entities;

public class UserRole : BaseEntity
{
}
