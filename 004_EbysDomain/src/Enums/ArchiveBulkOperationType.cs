/*
 * Names the seven archive bulk operations, numbered from 0 to 6.
 */
namespace Ebys.Domain.Enums;

public enum ArchiveBulkOperationType
{
    Move = 0,
    UpdateMetadata = 1,
    ChangeDocumentType = 2,
    AddTags = 3,
    Download = 4,
    Archive = 5,
    Ocr = 6
}
