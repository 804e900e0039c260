/*
 * Kep artifact types numbered 1 to 6, Eyp through DetachedSignature.
 */
namespace Ebys.Domain.Enums;

public enum KepArtifactType
{
    Eyp = 1,
    RawSmime = 2,
    OriginalMessage = 3,
    Attachment = 4,
    Evidence = 5,
    DetachedSignature = 6
}
