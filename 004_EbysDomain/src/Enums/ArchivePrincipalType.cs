/*
 * Principal kinds: user, role or department, numbered 0 to 2.
 */
namespace Ebys.Domain.Enums;

public enum ArchivePrincipalType
{
    User = 0,
    Role = 1,
    Department = 2
}
