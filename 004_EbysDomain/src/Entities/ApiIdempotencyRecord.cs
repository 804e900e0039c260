/*
 * An entity type that declares no members beyond what BaseEntity gives it.
 */
namespace Ebys.Domain.Entities;

public class ApiIdempotencyRecord : BaseEntity
{
}
