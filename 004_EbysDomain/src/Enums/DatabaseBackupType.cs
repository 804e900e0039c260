/*
 * Database backup kinds; Full (1) is the only member.
 */
namespace Ebys.Domain.Enums;

public enum DatabaseBackupType
{
    Full = 1
}
