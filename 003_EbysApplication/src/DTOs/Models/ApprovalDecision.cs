/*
 * Decision outcomes with fixed values: approve 0, reject 1, conditional 2.
 */
namespace Ebys.Application.DTOs.Models;

public enum ApprovalDecision
{
    Approve = 0,
    Reject = 1,
    Conditional = 2
}
