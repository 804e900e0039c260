using System.Security.Claims;

namespace Ebys.Application.InterfaceAdapters.Commands
{
    /// <summary>
    /// Reads the acting user of a user-proxy command from its ClaimsPrincipal: the id from
    /// ClaimTypes.NameIdentifier, the name from the identity (falling back to the id).
    /// </summary>
    internal static class UserProxyCommandActor
    {
        public static Guid? GetUserId(ClaimsPrincipal user)
            => Guid.TryParse(user.FindFirst(ClaimTypes.NameIdentifier)?.Value, out var id) ? id : null;

        public static string GetName(ClaimsPrincipal user)
            => user.Identity?.Name
               ?? user.FindFirst(ClaimTypes.Name)?.Value
               ?? user.FindFirst(ClaimTypes.NameIdentifier)?.Value
               ?? string.Empty;
    }
}
