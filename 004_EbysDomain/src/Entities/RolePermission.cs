namespace Ebys.Domain.Entities;

public class RolePermission : BaseEntity
{
}
