using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// Belgenin bir revizyonunun frozen snapshot'ı. Response document'a bağlıysa hangi revizyonda
/// hazırlandığı ve hangi bayttı kilitli biçimde saklanır — document sonra ilerlese bile
/// builder'a giden içerik değişmez.
/// </summary>
public record DocumentArtifactDto(
    Guid Id,
    Guid DocumentId,
    int RevisionNumber,
    DocumentArtifactKind ArtifactKind,
    string FileName,
    string ContentType,
    byte[] FileContent,
    string Sha256Hash,
    DateTime FrozenAt);
