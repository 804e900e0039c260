/*
 * Declares the outgoing delivery flow for documents: list eligible documents, load detail, prepare
 * a delivery record, send it over KEP, and fetch signature access for a KEP message.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IOutgoingDeliveryService
{
    Task<IEnumerable<OutgoingDeliveryListItemDto>> GetEligibleDocumentsAsync();
    Task<OutgoingDeliveryPageDto> GetDetailAsync(Guid documentId);
    Task<OutgoingDeliveryDto> PrepareAsync(SaveOutgoingDeliveryDto dto, Guid preparedByUserId, string preparedBy);
    Task<KepSendResultDto> SendViaKepAsync(Guid outgoingDeliveryId, Guid senderUserId, string sentBy);
    /// <summary>
    /// The result is nullable, so callers must handle no access being returned.
    /// </summary>
    Task<KepSignatureAccessDto?> GetKepSignatureAccessAsync(Guid kepMessageId, Guid userId, string updatedBy);
}
