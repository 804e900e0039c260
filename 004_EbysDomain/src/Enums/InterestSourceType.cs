/*
 * Two interest sources: EbysDocument (1) or UploadedFile (2).
 */
namespace Ebys.Domain.Enums;

public enum InterestSourceType
{
    EbysDocument = 1,
    UploadedFile = 2
}
