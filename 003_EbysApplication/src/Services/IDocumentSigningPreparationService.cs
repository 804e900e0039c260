/*
 * Declares a synchronous SHA-256 hash of document bytes, returned as a Base64 string.
 */
namespace Ebys.Application.Services;

public interface IDocumentSigningPreparationService
{
    string ComputeSha256Base64(byte[] documentBytes);
}
