/*
 * Immutable request carrying the raw bytes of a signed document to verify.
 */
namespace Ebys.Application.DTOs;

public record VerifySignatureRequest(byte[] SignedDocumentBytes);
