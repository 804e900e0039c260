/*
 * Lists the actions recorded for a processed document, numbered 1 through 7. No member has the
 * value 0.
 */
namespace Ebys.Application.DTOs;

public enum ProcessedDocumentActionType
{
    Created = 1,
    Signed = 2,
    Paraphed = 3,
    Forwarded = 4,
    Returned = 5,
    Cancelled = 6,
    Filed = 7
}
