namespace Ebys.Domain.Entities;

public class Position : BaseEntity
{
}
