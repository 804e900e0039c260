namespace Ebys.Domain.Entities;

public class SdpCode : BaseEntity
{
}
