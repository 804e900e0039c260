/*
 * In SettingCategory, System shares value 0 with General, so the two compare equal.
 */
namespace Ebys.Domain.Entities;

public enum SettingCategory
{
    General = 0,
    Email = 1,
    ESign = 2,
    FileStorage = 3,
    Security = 4,
    Integration = 5,
    System = General
}

public enum InboxAccessType
{
    PostDelegation = 0,
    All = 1
}
