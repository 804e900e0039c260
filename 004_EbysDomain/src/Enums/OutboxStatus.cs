namespace Ebys.Domain.Enums;

/// <summary>
/// Numbers are explicit, so Processing was placed at 5 without moving the other values.
/// </summary>
public enum OutboxStatus
{
    Pending = 1,      // Henüz işlenmedi
    Sent = 2,         // Kimliği doğrulanmış teslim başarıyla tamamlandı
    Skipped = 3,      // Kasıtlı olarak işlenmedi
    Failed = 4,       // Kimliği doğrulanmış teslim denemesi başarısız oldu
    Processing = 5    // Teslim penceresi şu anda sahiplenilmiş durumda
}
