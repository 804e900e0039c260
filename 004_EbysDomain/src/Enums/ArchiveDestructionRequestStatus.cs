/*
 * States of an archive destruction request, from Pending (0) to Cancelled (4).
 */
namespace Ebys.Domain.Enums;

public enum ArchiveDestructionRequestStatus
{
    Pending = 0,
    Approved = 1,
    Rejected = 2,
    Completed = 3,
    Cancelled = 4
}
