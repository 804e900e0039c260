/*
 * Outgoing delivery channels 1 to 11; six aliases reuse values, e.g. Email equals SystemEmail (2)
 * and PrintForSending equals Elden (5).
 */
namespace Ebys.Domain.Enums;

public enum OutgoingDeliveryChannel
{
    PersonalEmail = 1,
    SystemEmail = 2,
    Kep = 3,
    Uets = 4,
    Elden = 5,
    Sistem = 6,
    Posta = 7,
    Kargo = 8,
    EYazisma = 9,
    Edevlet = 10,
    Fax = 11,
    Email = SystemEmail,
    Ual = Uets,
    OtherSystem = Sistem,
    Ptt = Posta,
    MngaKargo = Kargo,
    PrintForSending = Elden
}
