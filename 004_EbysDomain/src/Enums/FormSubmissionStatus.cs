/*
 * Form submission states from Draft (1) to Cancelled (7).
 */
namespace Ebys.Domain.Enums;

public enum FormSubmissionStatus
{
    Draft = 1,
    Submitted = 2,
    DocumentCreated = 3,
    InWorkflow = 4,
    Completed = 5,
    Rejected = 6,
    Cancelled = 7
}
