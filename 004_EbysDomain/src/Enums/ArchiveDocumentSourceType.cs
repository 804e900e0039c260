/*
 * Archive document origins; ManualScan equals Scanned, while ManualNative and New both equal
 * Uploaded.
 */
namespace Ebys.Domain.Enums;

public enum ArchiveDocumentSourceType
{
    Ebys = 0,
    Scanned = 1,
    Uploaded = 2,
    Imported = 3,
    Generated = 4,
    ManualScan = Scanned,
    ManualNative = Uploaded,
    New = Uploaded
}
