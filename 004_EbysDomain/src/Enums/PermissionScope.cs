/*
 * Permission scopes from Account (0) through Position and Tenant to Global (3).
 */
namespace Ebys.Domain.Enums;

public enum PermissionScope
{
    Account = 0,
    Position = 1,
    Tenant = 2,
    Global = 3
}
