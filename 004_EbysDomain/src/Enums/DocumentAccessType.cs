/*
 * Kinds of document access, from Viewed to HistoryViewed, numbered 1 to 4.
 */
namespace Ebys.Domain.Enums;

public enum DocumentAccessType
{
    Viewed = 1,
    PdfDownloaded = 2,
    AttachmentDownloaded = 3,
    HistoryViewed = 4
}
