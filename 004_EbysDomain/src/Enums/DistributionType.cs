/*
 * Distribution kinds Geregi (1) and Bilgi (2); default 0 names neither.
 */
namespace Ebys.Domain.Enums;

public enum DistributionType
{
    Geregi = 1,
    Bilgi = 2
}
