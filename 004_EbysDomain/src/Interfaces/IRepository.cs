/*
 * Generic data access contract for entities deriving from BaseEntity: lookup by Guid id, whole-set
 * and predicate queries, reload, add, update and delete.
 */
using System;
using System.Linq.Expressions;
using Ebys.Domain.Entities;

namespace Ebys.Domain.Interfaces;

public interface IRepository<T> where T : BaseEntity
{
    Task<T?> GetByIdAsync(Guid id);
    Task<IEnumerable<T>> GetAllAsync();
    Task<IEnumerable<T>> FindAsync(Expression<Func<T, bool>> predicate);
    Task<T?> FirstOrDefaultAsync(Expression<Func<T, bool>> predicate);
    /// <summary>
    /// Only ReloadAsync takes a cancellation token; Update and Delete are synchronous.
    /// </summary>
    Task ReloadAsync(T entity, CancellationToken cancellationToken = default);
    Task AddAsync(T entity);
    void Update(T entity);
    void Delete(T entity);
}
