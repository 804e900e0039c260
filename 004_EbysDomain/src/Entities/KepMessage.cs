/*
 * Tracks one KEP message in either direction, with its status, type and directory (INBOX by
 * default). It holds provider ids, addresses, a MIME hash, an optional package id and linked
 * document, and retry data.
 */
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

public class KepMessage : BaseEntity
{
    public Guid KepConfigurationId { get; set; }
    public KepMessageDirection Direction { get; set; }
    public KepMessageStatus Status { get; set; }
    public KepMessageType MessageType { get; set; }
    public string Directory { get; set; } = "INBOX";
    public string? KepId { get; set; }
    public string? KepSequenceNumber { get; set; }
    public string? OriginalMessageId { get; set; }
    public string? ProviderMessageId { get; set; }
    public string? Subject { get; set; }
    public string? SenderAddress { get; set; }
    public string? RecipientAddress { get; set; }
    public string? MimeHashBase64 { get; set; }
    public string? EypPackageId { get; set; }
    public Guid? DocumentId { get; set; }
    public Guid? OperatorUserId { get; set; }
    public string OperationKey { get; set; } = string.Empty;
    /// <summary>
    /// AttemptCount starts at zero. NextAttemptAtUtc, ErrorCode and ErrorMessage stay null when
    /// nothing has been recorded.
    /// </summary>
    public int AttemptCount { get; set; }
    public DateTime? NextAttemptAtUtc { get; set; }
    public string? ErrorCode { get; set; }
    public string? ErrorMessage { get; set; }
    public DateTime? SentAtUtc { get; set; }
    public DateTime? ProcessedAtUtc { get; set; }
    /// <summary>
    /// ReceiptConfirmed starts false, and the sent and processed times are null until they are set.
    /// </summary>
    public bool ReceiptConfirmed { get; set; }

    public KepConfiguration KepConfiguration { get; set; } = null!;
    public Document? Document { get; set; }
    public User? OperatorUser { get; set; }
    public ICollection<KepMessageArtifact> Artifacts { get; set; } = new List<KepMessageArtifact>();
}
