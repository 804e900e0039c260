namespace Ebys.Domain.Entities;

public class MobileDeviceInstallation : BaseEntity
{
}
