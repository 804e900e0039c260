using Microsoft.EntityFrameworkCore;

namespace Ebys.Infrastructure.Persistence;

/// <summary>
/// The Update and Delete marks shared by both repositories; nothing is written until a save.
/// </summary>
internal static class EntityMarks
{
    /// <summary>
    /// A tracked, unchanged entity is marked modified; an added, modified or deleted one keeps its mark. An entity the
    /// context does not track is attached with its graph as EF's Update does.
    /// </summary>
    public static void MarkUpdated<T>(DbContext context, T entity) where T : class
    {
        var entry = context.Entry(entity);
        switch (entry.State)
        {
            case EntityState.Detached:
                context.Set<T>().Update(entity);
                break;
            case EntityState.Unchanged:
                entry.State = EntityState.Modified;
                break;
        }
    }

    /// <summary>
    /// Marks the entity deleted; one that was only added is simply no longer added.
    /// </summary>
    public static void MarkDeleted<T>(DbContext context, T entity) where T : class
        => context.Set<T>().Remove(entity);
}
