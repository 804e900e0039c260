/*
 * Collaboration target kinds: user, role or department, numbered from 1.
 */
namespace Ebys.Domain.Enums;

public enum CollaborationTargetType
{
    User = 1,
    Role = 2,
    Department = 3
}
