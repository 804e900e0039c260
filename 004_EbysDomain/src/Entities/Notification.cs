namespace Ebys.Domain.Entities;

public class Notification : BaseEntity
{
}
