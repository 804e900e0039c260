namespace Ebys.Application.DTOs;

/// <summary>
/// Resmileştirilmiş, henüz gönderime hazır belgeleri listede göstermek için kullanılan kayıt modeli.
/// </summary>
public record OutgoingDeliveryListItemDto(
    Guid DocumentId,
    string DocumentNumber,
    string Subject,
    string RecipientText,
    DateTime ApprovedDate,
    int TotalDeliveries,
    int ReadyDeliveries);
