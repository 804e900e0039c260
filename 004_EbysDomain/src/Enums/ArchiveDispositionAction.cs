/*
 * Three disposition actions for archive items: review, permanent archiving or destruction.
 */
namespace Ebys.Domain.Enums;

public enum ArchiveDispositionAction
{
    Review = 0,
    ArchivePermanently = 1,
    Destroy = 2
}
