/*
 * Whether an archive relation is directed or symmetric; Directed is the default 0.
 */
namespace Ebys.Domain.Enums;

public enum ArchiveRelationDirection
{
    Directed = 0,
    Symmetric = 1
}
