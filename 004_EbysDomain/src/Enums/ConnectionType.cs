namespace Ebys.Domain.Enums;

public enum ConnectionType
{
    /// <summary>
    /// Numbers are explicit; renumbering changes the meaning of values already stored.
    /// </summary>
    Reference = 0,
    Attachment = 1,
    Reply = 2,
    Related = 3
}
