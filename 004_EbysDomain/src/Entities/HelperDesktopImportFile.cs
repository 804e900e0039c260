namespace Ebys.Domain.Entities;

public class HelperDesktopImportFile : BaseEntity
{
}
