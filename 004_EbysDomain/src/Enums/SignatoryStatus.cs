/*
 * Signatory states 1 to 3; four aliases map to Pending or Approved.
 */
namespace Ebys.Domain.Enums;

public enum SignatoryStatus
{
    Pending = 1,
    Approved = 2,
    Rejected = 3,
    Waiting = Pending,
    Bekliyor = Pending,
    Signed = Approved,
    SignedAndDispatched = Approved
}
