using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

/// <summary>Mesaj/Gorev eki (MessageAttachment/TaskAttachment) icin indirme servisi (4.3.5.10 K9).</summary>
public interface ICollaborationAttachmentService
{
    /// <summary>
    /// Takes userId, so download access is decided per user.
    /// </summary>
    Task<CollaborationDownloadDto> DownloadAsync(Guid attachmentId, Guid userId);
}
