using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

/// <summary>Mesaj/Gorev eki (CollaborationAttachment) icin indirme servisi.</summary>
public interface ICollaborationAttachmentService
{
    /// <summary>
    /// Takes userId, so download access is decided per user.
    /// </summary>
    Task<CollaborationDownloadDto> DownloadAsync(Guid attachmentId, Guid userId);
}
