/*
 * Incoming delivery channels 1 to 5, with Other set apart at 99.
 */
namespace Ebys.Domain.Enums;

public enum IncomingDeliveryChannel
{
    Cargo = 1,
    Email = 2,
    Kep = 3,
    Fax = 4,
    HandDelivery = 5,
    Other = 99
}
