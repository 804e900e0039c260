namespace Ebys.Domain.Entities;

public class Letterhead : BaseEntity
{
}
