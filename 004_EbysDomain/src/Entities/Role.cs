namespace Ebys.Domain.Entities;

public class Role : BaseEntity
{
}
