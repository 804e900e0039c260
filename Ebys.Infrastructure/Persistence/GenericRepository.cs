/*
 * Reads entities of T from the context's set through one pipeline: Query applies comma-separated
 * includes and an optional predicate, then dotted filter and sort paths are resolved by reflection
 * and turned into expression trees. For each request IsStored checks whether every path maps to
 * stored columns through reference navigations. If it does, filtering, sorting, counting and
 * paging run in the store. If not, the predicate-and-include result is loaded whole and the same
 * expressions run on that list, with a null check on each step. AddAsync, Update and Delete only
 * mark entities in the context through EntityMarks, and SaveChangesAsync writes them.
 */
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using Ebys.Application.Common.Wrappers;
using Ebys.Application.InterfaceAdapters.Repositories;
using Ebys.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Query;

namespace Ebys.Infrastructure.Persistence;

/// <summary>
/// IGenericRepository over the scope's DbContext. Filter and sort property paths are matched
/// case-insensitively. A path that ends in a member the store does not hold (such as
/// "DelegateeUser.FullName") is applied in memory after the predicate and includes, so it works on
/// the loaded navigations.
/// </summary>
public class GenericRepository<T> : IGenericRepository<T> where T : BaseEntity
{
    /// <summary>
    /// Marks made here stay in this context until SaveChangesAsync, or another save on the same
    /// context, writes them.
    /// </summary>
    private readonly DbContext _context;

    public GenericRepository(DbContext context)
    {
        _context = context;
    }

    /// <summary>
    /// No sort is applied, so the first match is whichever one the store yields first; null when
    /// nothing matches.
    /// </summary>
    public Task<T?> GetAsync(
        Expression<Func<T, bool>> predicate,
        string? includeProperties = null,
        CancellationToken cancellationToken = default)
        => Query(predicate, includeProperties).FirstOrDefaultAsync(cancellationToken);

    /// <summary>
    /// With no sort field the list keeps the store's order, and a null sortOrder is passed on as
    /// "asc".
    /// </summary>
    public async Task<List<T>> GetListByPropertySortedAsync(
        Expression<Func<T, bool>>? predicate,
        string? includeProperties,
        string? sortField,
        string? sortOrder,
        CancellationToken cancellationToken = default)
    {
        var query = Query(predicate, includeProperties);
        if (string.IsNullOrWhiteSpace(sortField))
            return await query.ToListAsync(cancellationToken);

        var sort = new SortDescriptor(sortField, sortOrder ?? "asc");
        // A stored path is sorted in the query. Otherwise every match is loaded and sorted in
        // memory, where an entity whose navigation is null gets a null key, which in-memory
        // ordering puts before every value when ascending. A path naming no property of T throws
        // ArgumentException here.
        if (IsStored(sortField))
            return await ApplySort(query, sort, nullSafe: false).ToListAsync(cancellationToken);

        var loaded = await query.ToListAsync(cancellationToken);
        return ApplySort(loaded.AsQueryable(), sort, nullSafe: true).ToList();
    }

    public async Task<PagedList<T>> GetListWithPagingAsync(
        FilterCondition? filter,
        SortDescriptor? sort,
        int pageNumber,
        int pageSize,
        bool usePagination,
        Expression<Func<T, bool>>? predicate = null,
        string? includeProperties = null,
        CancellationToken cancellationToken = default)
    {
        // A filter or sort with a blank field is dropped, so the later steps see either null or a
        // named path.
        if (string.IsNullOrWhiteSpace(filter?.Field))
            filter = null;
        if (string.IsNullOrWhiteSpace(sort?.Field))
            sort = null;

        IQueryable<T> query = Query(predicate, includeProperties);
        // Both paths must be stored for the work to stay in the store. If either is not, the
        // predicate-and-include result is loaded, and filtering, sorting, counting and paging all
        // run on that list. IsStored throws ArgumentException first for a path naming no property
        // of T, even when the filter has no value.
        var inStore = (filter is null || IsStored(filter.Field)) && (sort is null || IsStored(sort.Field));
        if (!inStore)
            query = (await query.ToListAsync(cancellationToken)).AsQueryable();

        // ApplyFilter returns the query unchanged for a null filter or for one whose value it
        // treats as empty.
        query = ApplyFilter(query, filter, nullSafe: !inStore);
        if (sort is not null)
            query = ApplySort(query, sort, nullSafe: !inStore);

        // Without paging, every row comes back as a single page: for 37 rows that is page 1, page
        // size 37 and total 37; for none, the page size is 0.
        if (!usePagination || pageSize <= 0)
        {
            var all = await ToListAsync(query, cancellationToken);
            return new PagedList<T>(all, all.Count, 1, all.Count);
        }

        // Page numbers below 1 are read as page 1.
        pageNumber = Math.Max(1, pageNumber);
        // The total is counted after the filter but before Skip and Take, so it covers all pages.
        // The loaded list has no async provider, hence the plain Count.
        var total = inStore ? await query.CountAsync(cancellationToken) : query.Count();
        if (sort is null)
            query = query.OrderBy(x => x.Id); // a fixed order, so pages do not overlap
        // Page 3 of size 20 skips 40 rows and takes up to 20; a page past the end comes back empty
        // with the true total.
        var page = query.Skip((pageNumber - 1) * pageSize).Take(pageSize);
        var items = await ToListAsync(page, cancellationToken);
        return new PagedList<T>(items, total, pageNumber, pageSize);
    }

    public async Task AddAsync(T entity, CancellationToken cancellationToken = default)
        => await _context.Set<T>().AddAsync(entity, cancellationToken);

    public void Update(T entity) => EntityMarks.MarkUpdated(_context, entity);

    public void Delete(T entity) => EntityMarks.MarkDeleted(_context, entity);

    public Task<int> SaveChangesAsync(CancellationToken cancellationToken = default)
        => _context.SaveChangesAsync(cancellationToken);

    /// <summary>
    /// Each comma-separated entry, trimmed, becomes one Include path and blank entries are skipped,
    /// so "A, ,B.C" includes A and B.C.
    /// </summary>
    private IQueryable<T> Query(Expression<Func<T, bool>>? predicate, string? includeProperties)
    {
        IQueryable<T> query = _context.Set<T>();
        if (!string.IsNullOrWhiteSpace(includeProperties))
        {
            foreach (var navigation in includeProperties.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                query = query.Include(navigation);
        }
        return predicate is null ? query : query.Where(predicate);
    }

    /// <summary>
    /// EF's async methods reject a query over a loaded list, whose provider is LINQ-to-objects, so
    /// that case runs synchronously; store queries stay async.
    /// </summary>
    private static async Task<List<T>> ToListAsync(IQueryable<T> query, CancellationToken cancellationToken)
        => query.Provider is IAsyncQueryProvider
            ? await query.ToListAsync(cancellationToken)
            : query.ToList();

    /// <summary>
    /// True when every step of the path is a stored column or a reference navigation of the model.
    /// </summary>
    private bool IsStored(string path)
    {
        // The loop walks the model alongside the reflected path and looks up each reflected
        // property by its own name, so a path typed in any case still finds the model member.
        var entityType = _context.Model.FindEntityType(typeof(T));
        var properties = ResolvePath(path);
        for (var i = 0; i < properties.Count; i++)
        {
            if (entityType is null)
                return false;
            // The last step must be a mapped property. A navigation or an unmapped member there,
            // as FullName in "DelegateeUser.FullName", makes the path unstored.
            if (i == properties.Count - 1)
                return entityType.FindProperty(properties[i].Name) is not null;
            // Earlier steps must be reference navigations; a collection cannot be followed to a
            // single column, so it makes the path unstored.
            var navigation = entityType.FindNavigation(properties[i].Name);
            if (navigation is null || navigation.IsCollection)
                return false;
            entityType = navigation.TargetEntityType;
        }
        return false;
    }

    private static List<PropertyInfo> ResolvePath(string path)
    {
        var properties = new List<PropertyInfo>();
        var type = typeof(T);
        // Each dot-separated name, trimmed, is looked up case-insensitively among the public
        // instance properties of the current type, and that property's type becomes the current
        // type. So "department.name" resolves the same as "Department.Name". An empty or unknown
        // name throws ArgumentException naming the path.
        foreach (var name in path.Split('.', StringSplitOptions.TrimEntries))
        {
            var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)
                ?? throw new ArgumentException($"'{path}' is not a property path of {typeof(T).Name}.", nameof(path));
            properties.Add(property);
            type = property.PropertyType;
        }
        return properties;
    }

    /// <summary>
    /// x.A.B for the path "A.B"; with nullSafe a null step gives null instead of throwing, for
    /// evaluation in memory.
    /// </summary>
    private static Expression BuildMember(ParameterExpression parameter, string path, bool nullSafe)
    {
        var properties = ResolvePath(path);
        var lastType = properties[^1].PropertyType;
        // In null-safe mode a non-nullable value type at the end is lifted to its nullable form so
        // that a null step can yield null. For "Department.Order" with an int Order the key is
        // int?, and an entity without a Department gives null.
        var resultType = nullSafe && lastType.IsValueType && Nullable.GetUnderlyingType(lastType) is null
            ? typeof(Nullable<>).MakeGenericType(lastType)
            : lastType;

        Expression Build(Expression instance, int index)
        {
            var access = Expression.Property(instance, properties[index]);
            if (index == properties.Count - 1)
                return access.Type == resultType ? access : Expression.Convert(access, resultType);
            var rest = Build(access, index + 1);
            // Only reference-type steps are guarded, each as access == null ? default : rest.
            // Without nullSafe the plain member chain is left for the provider to translate.
            if (!nullSafe || access.Type.IsValueType)
                return rest;
            return Expression.Condition(
                Expression.Equal(access, Expression.Constant(null, access.Type)),
                Expression.Default(rest.Type),
                rest);
        }

        return Build(parameter, 0);
    }

    private static IQueryable<T> ApplySort(IQueryable<T> query, SortDescriptor sort, bool nullSafe)
    {
        // The key's type is known only at run time, so the Queryable method is found by name with
        // T and that type as generic arguments, and the lambda is quoted as Queryable expects.
        // CreateQuery then works on either provider. OrderBy replaces any earlier ordering rather
        // than adding to it.
        var parameter = Expression.Parameter(typeof(T), "x");
        var key = Expression.Lambda(BuildMember(parameter, sort.Field, nullSafe), parameter);
        var call = Expression.Call(
            typeof(Queryable),
            sort.Descending ? nameof(Queryable.OrderByDescending) : nameof(Queryable.OrderBy),
            [typeof(T), key.ReturnType],
            query.Expression,
            Expression.Quote(key));
        return query.Provider.CreateQuery<T>(call);
    }

    /// <summary>
    /// Looked up once. Contains and StartsWith take one string; Compare takes two and returns a
    /// signed result that is tested against 0.
    /// </summary>
    private static readonly MethodInfo StringContains = typeof(string).GetMethod(nameof(string.Contains), [typeof(string)])!;
    private static readonly MethodInfo StringStartsWith = typeof(string).GetMethod(nameof(string.StartsWith), [typeof(string)])!;
    private static readonly MethodInfo StringCompare = typeof(string).GetMethod(nameof(string.Compare), [typeof(string), typeof(string)])!;

    /// <summary>
    /// A filter without a value (or with an empty one where that cannot mean anything) is not
    /// applied. contains and startswith on a property that is not text compare for equality.
    /// </summary>
    private static IQueryable<T> ApplyFilter(IQueryable<T> query, FilterCondition? filter, bool nullSafe)
    {
        if (filter?.Value is null)
            return query;

        var parameter = Expression.Parameter(typeof(T), "x");
        var member = BuildMember(parameter, filter.Field, nullSafe);
        // valueType strips Nullable so that parsing and the operator rules see the plain type. The
        // constant keeps member.Type so that both sides of each comparison match.
        var valueType = Nullable.GetUnderlyingType(member.Type) ?? member.Type;
        var op = string.IsNullOrWhiteSpace(filter.Operator) ? "contains" : filter.Operator.Trim().ToLowerInvariant();
        // A blank operator means contains. On a non-text field, contains or startswith becomes eq,
        // so "contains 5" on an int field matches exactly 5.
        if (valueType != typeof(string) && op is "contains" or "startswith")
            op = "eq";
        // An empty value is skipped on a non-text field, where it could not be parsed, and for
        // contains or startswith. On a text field, eq or neq with an empty value still compares
        // with the empty string.
        if (filter.Value.Length == 0 && (valueType != typeof(string) || op is "contains" or "startswith"))
            return query;

        var value = Expression.Constant(ConvertValue(filter.Value, valueType, filter.Field), member.Type);
        Expression body;
        if (op is "contains" or "startswith")
        {
            // The null test comes first, so the string method is never called on a null member.
            body = Expression.AndAlso(
                Expression.NotEqual(member, Expression.Constant(null, typeof(string))),
                Expression.Call(member, op == "contains" ? StringContains : StringStartsWith, value));
        }
        else if (op is "eq" or "neq")
        {
            body = op == "eq" ? Expression.Equal(member, value) : Expression.NotEqual(member, value);
        }
        else if (op is "gt" or "gte" or "lt" or "lte")
        {
            Expression left = member, right = value;
            // Text is ordered through string.Compare against 0: gt "M" keeps rows where
            // Compare(member, "M") > 0.
            if (valueType == typeof(string))
            {
                left = Expression.Call(StringCompare, member, value);
                right = Expression.Constant(0);
            }
            else if (valueType.IsEnum)
            {
                // Expression trees define no ordering operators on enums, so both sides are
                // converted to the underlying integer type, made nullable when the member is.
                var numberType = member.Type == valueType
                    ? Enum.GetUnderlyingType(valueType)
                    : typeof(Nullable<>).MakeGenericType(Enum.GetUnderlyingType(valueType));
                left = Expression.Convert(member, numberType);
                right = Expression.Convert(value, numberType);
            }
            body = op switch
            {
                "gt" => Expression.GreaterThan(left, right),
                "gte" => Expression.GreaterThanOrEqual(left, right),
                "lt" => Expression.LessThan(left, right),
                _ => Expression.LessThanOrEqual(left, right)
            };
        }
        else
        {
            // The value has already been converted by this point, so a request with both a bad
            // value and a bad operator reports the value.
            throw new ArgumentException($"Unknown filter operator '{filter.Operator}'.", nameof(filter));
        }

        return query.Where(Expression.Lambda<Func<T, bool>>(body, parameter));
    }

    /// <summary>
    /// Parses the text into the field's plain type using the invariant culture. Enum names match in
    /// any case, and a DateTime keeps the kind its text states through RoundtripKind. Other types
    /// go through Convert.ChangeType, so "1.5" reads as one and a half for a decimal. Any format,
    /// cast, overflow or argument failure is rethrown as ArgumentException naming the value, type
    /// and field, with the original as the inner exception.
    /// </summary>
    private static object ConvertValue(string value, Type type, string field)
    {
        try
        {
            if (type == typeof(string)) return value;
            if (type == typeof(Guid)) return Guid.Parse(value);
            if (type.IsEnum) return Enum.Parse(type, value, ignoreCase: true);
            if (type == typeof(DateTime)) return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (type == typeof(DateTimeOffset)) return DateTimeOffset.Parse(value, CultureInfo.InvariantCulture);
            if (type == typeof(DateOnly)) return DateOnly.Parse(value, CultureInfo.InvariantCulture);
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(value, CultureInfo.InvariantCulture);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
        catch (Exception ex) when (ex is FormatException or InvalidCastException or OverflowException or ArgumentException)
        {
            throw new ArgumentException($"'{value}' is not a valid {type.Name} for filter field '{field}'.", nameof(value), ex);
        }
    }
}
