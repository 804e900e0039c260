using System.Linq.Expressions;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace Ebys.Infrastructure.Persistence;

/// <summary>
/// IRepository over one DbSet of the unit's context. Reads are tracked, so what they return can be
/// changed and saved by the unit; AddAsync, Update and Delete only mark, SaveChangesAsync writes.
/// </summary>
public class Repository<T> : IRepository<T> where T : BaseEntity
{
    private readonly DbContext _context;
    private readonly DbSet<T> _set;

    public Repository(DbContext context)
    {
        _context = context;
        _set = context.Set<T>();
    }

    public async Task<T?> GetByIdAsync(Guid id)
        => await _set.FindAsync(id);

    public async Task<IEnumerable<T>> GetAllAsync()
        => await _set.ToListAsync();

    public async Task<IEnumerable<T>> FindAsync(Expression<Func<T, bool>> predicate)
        => await _set.Where(predicate).ToListAsync();

    public Task<T?> FirstOrDefaultAsync(Expression<Func<T, bool>> predicate)
        => _set.FirstOrDefaultAsync(predicate);

    public Task ReloadAsync(T entity, CancellationToken cancellationToken = default)
        => _context.Entry(entity).ReloadAsync(cancellationToken);

    public async Task AddAsync(T entity)
        => await _set.AddAsync(entity);

    public void Update(T entity) => EntityMarks.MarkUpdated(_context, entity);

    public void Delete(T entity) => EntityMarks.MarkDeleted(_context, entity);
}
