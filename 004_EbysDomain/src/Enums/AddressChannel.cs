namespace Ebys.Domain.Enums;

public enum AddressChannel
{
    /// <summary>
    /// Numbers are explicit; a persisted value keeps meaning this number only.
    /// </summary>
    Post = 0,
    Kep = 1,
    Email = 2,
    Hand = 3
}
