/*
 * Attachment roles start at 1, so default 0 names no role; Main equals MainDocument.
 */
namespace Ebys.Domain.Enums;

public enum AttachmentRole
{
    Supplementary = 1,
    MainDocument = 2,
    Main = MainDocument
}
