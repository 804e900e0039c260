namespace Ebys.Domain.Enums;

/// <summary>
/// Starts at one, so zero is not a valid document status.
/// </summary>
public enum DocumentStatus
{
    Draft = 1,
    InApproval = 2,
    Approved = 3,
    Distributed = 4,
    Archived = 5,
    Rejected = 6,
    Cancelled = 7,
    Withdrawn = 8
}
