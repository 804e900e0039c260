namespace Ebys.Application.Services;

/// <summary>
/// Claim types, beside ClaimTypes.NameIdentifier (the user id), that a host puts on the scope's
/// ClaimsPrincipal to tell CurrentUserContextService how the signed-in user acts.
/// </summary>
public static class EbysClaimTypes
{
    /// <summary>
    /// Id of the UserPosition the user chose to act in; without it the primary position is used.
    /// </summary>
    public const string UserPositionId = "ebys:user_position_id";

    /// <summary>
    /// Id of the approved UserProxy under which the user acts for its delegator.
    /// </summary>
    public const string ProxyId = "ebys:proxy_id";

    /// <summary>
    /// Stamp of the host's position session, passed through to PositionContextDto.ContextStamp.
    /// </summary>
    public const string ContextStamp = "ebys:context_stamp";
}
