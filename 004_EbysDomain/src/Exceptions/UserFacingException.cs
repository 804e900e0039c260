namespace Ebys.Domain.Exceptions;

/// <summary>
/// Kullanıcıya neden başarısız olduğu açıklanabilen hata.
/// </summary>
public sealed class UserFacingException : Exception
{
    /// <summary>
    /// Kind defaults to BusinessRule, so callers only pass it when the failure is of another kind.
    /// </summary>
    public UserFacingException(string message, UserErrorKind kind = UserErrorKind.BusinessRule)
        : base(message)
    {
        Kind = kind;
    }

    public UserErrorKind Kind { get; }
}
