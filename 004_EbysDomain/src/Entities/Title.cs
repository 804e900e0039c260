namespace Ebys.Domain.Entities;

public class Title : BaseEntity
{
}
