using System.Linq.Expressions;
using Ebys.Application.Common.Wrappers;
using Ebys.Domain.Entities;

namespace Ebys.Application.InterfaceAdapters.Repositories;

/// <summary>
/// Query-side repository used by the MediatR handlers. includeProperties is a comma-separated list
/// of navigation names to load with the entity.
/// </summary>
public interface IGenericRepository<T> where T : BaseEntity
{
    Task<T?> GetAsync(
        Expression<Func<T, bool>> predicate,
        string? includeProperties = null,
        CancellationToken cancellationToken = default);

    Task<List<T>> GetListByPropertySortedAsync(
        Expression<Func<T, bool>>? predicate,
        string? includeProperties,
        string? sortField,
        string? sortOrder,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Applies predicate, filter and sort, then one page when usePagination is set; without it
    /// every row comes back in one page.
    /// </summary>
    Task<PagedList<T>> GetListWithPagingAsync(
        FilterCondition? filter,
        SortDescriptor? sort,
        int pageNumber,
        int pageSize,
        bool usePagination,
        Expression<Func<T, bool>>? predicate = null,
        string? includeProperties = null,
        CancellationToken cancellationToken = default);

    Task AddAsync(T entity, CancellationToken cancellationToken = default);
    void Update(T entity);
    void Delete(T entity);
    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
}
