/*
 * Adds conditional filtering, string-driven sorting and paging to IQueryable. Every sorting
 * overload ends in GetOrderSelector, which picks a default key when no field name is given. That
 * key comes from GetKeySelector, which builds a property-access lambda from a dotted name and
 * caches it per type and path in a shared static dictionary. Because the key type is known only at
 * runtime, the lambda is passed through dynamic so Queryable binds OrderBy or ThenBy with the
 * right key type. Multi-key sorting starts with an OrderBy overload and continues with ThenBy on
 * its result.
 */
using Ms;
using Ms.Data;
using Ms.Database;
using Ms.Dtos;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using System.Reflection;

namespace System.Linq;

/// <summary>
/// IQueryable扩展
/// </summary>
public static class IQueryableExtensions
{
    /// <summary>
    /// Keyed by the element type's full name plus the raw key path, and shared by all threads and
    /// element types; entries are never removed.
    /// </summary>
    private static readonly ConcurrentDictionary<string, LambdaExpression> _caches = new();

    /// <summary>
    /// 按条件执行查询条件
    /// </summary>
    public static IQueryable<T> WhereIf<T>(this IQueryable<T> source, bool condition, Expression<Func<T, bool>> predicate)
    {
        return condition ? source.Where(predicate) : source;
    }

    #region OrderBy

    /// <summary>
    /// 排序
    /// </summary>
    /// <param name="source">IQueryable</param>
    /// <param name="order">排序字段</param>
    /// <param name="sort">{Asc;升序},其余为降序</param>
    /// <returns>IOrderedQueryable</returns>
    public static IOrderedQueryable<T> OrderBy<T>(this IQueryable<T> source, string order, string sort)
    {
        // GetOrderSelector may overwrite sort: with an empty order on a type implementing IOrder,
        // sort becomes "asc" whatever the caller passed. A null selector means no default key
        // could be found.
        var orderBy = GetOrderSelector<T>(order, ref sort) ?? throw new ArgumentNullException(nameof(order));

        // Only "asc", ignoring case, sorts ascending; anything else, including null, sorts
        // descending. The dynamic cast lets the runtime infer TKey from the lambda's real type,
        // for example Expression<Func<T,int>> for an int Order property.
        IOrderedQueryable<T> query = "asc".Equals(sort, StringComparison.OrdinalIgnoreCase) ?
            (IOrderedQueryable<T>)Queryable.OrderBy(source, (dynamic)orderBy) :
            (IOrderedQueryable<T>)Queryable.OrderByDescending(source, (dynamic)orderBy);

        return query;
    }

    /// <summary>
    /// 排序
    /// </summary>
    public static IOrderedQueryable<T> OrderBy<T>(this IQueryable<T> source, OrderSortDto dto)
    {
        if (dto == null)
            throw new ArgumentNullException(nameof(dto));

        return OrderBy(source, dto.Order, dto.Sort);
    }

    /// <summary>
    /// 排序
    /// </summary>
    /// <param name="source"></param>
    /// <param name="sorts">如果不传排序参数,则查询Order,Created,Modified,Id,如果没有,则抛出异常</param>
    public static IOrderedQueryable<T> OrderBy<T>(this IQueryable<T> source, params OrderSortDto[] sorts)
    {
        // A null order makes GetOrderSelector choose the default key, and it also replaces the
        // "desc" passed here with that key's own direction.
        if (sorts == null || sorts.Length == 0)
            return source.OrderBy((string?)null, "desc");

        // The array order is the sort priority: the first entry is the primary key and each later
        // entry breaks ties of the ones before it.
        var query = source.OrderBy(sorts[0]);
        for (int i = 1; i < sorts.Length; i++)
        {
            query = query.ThenBy(sorts[i]);
        }
        return query;
    }

    /// <summary>
    /// 排序
    /// </summary>
    public static IOrderedQueryable<T> OrderBy<T>(this IQueryable<T> source, OrderDto? dto)
    {
        // A null dto gives null sorts, which falls back to the default key ordering.
        return OrderBy(source, dto?.Sorts);
    }

    /// <summary>
    /// 排序
    /// </summary>
    /// <param name="source">IOrderedQueryable</param>
    /// <param name="order">排序字段</param>
    /// <param name="sort">{Asc;升序},其余为降序</param>
    /// <returns>IOrderedQueryable</returns>
    public static IOrderedQueryable<T> ThenBy<T>(this IOrderedQueryable<T> source, string order, string sort)
    {
        // Same selector and default-direction rules as the OrderBy form, applied as a secondary
        // key.
        var orderBy = GetOrderSelector<T>(order, ref sort) ?? throw new ArgumentNullException(nameof(order));

        IOrderedQueryable<T> query = "asc".Equals(sort, StringComparison.OrdinalIgnoreCase) ?
            (IOrderedQueryable<T>)Queryable.ThenBy(source, (dynamic)orderBy) :
            (IOrderedQueryable<T>)Queryable.ThenByDescending(source, (dynamic)orderBy);

        return query;
    }

    /// <summary>
    /// 排序
    /// </summary>
    public static IOrderedQueryable<T> ThenBy<T>(this IOrderedQueryable<T> source, OrderSortDto dto)
    {
        if (dto == null)
            throw new ArgumentNullException(nameof(dto));

        return ThenBy(source, dto.Order, dto.Sort);
    }

    /// <summary>
    /// 排序
    /// </summary>
    /// <param name="source"></param>
    /// <param name="sorts">如果不传排序参数,则保持原有排序</param>
    public static IOrderedQueryable<T> ThenBy<T>(this IOrderedQueryable<T> source, OrderSortDto[] sorts)
    {
        var ordered = source;
        // A null or empty array returns the source unchanged, keeping its existing ordering.
        if (sorts != null && sorts.Length > 0)
        {
            for (int i = 0; i < sorts.Length; i++)
            {
                ordered = ThenBy(ordered, sorts[i]);
            }
        }
        return ordered;
    }
    #endregion

    #region Paging

    public static Paging<T> ToPageList<T>(this IQueryable<T> source, int pageSize, int pageIndex)
    {
        // Page size below 1 is rejected, but a page index below 1 is quietly clamped to the first
        // page.
        if (pageSize < 1)
        {
            throw new ArgumentOutOfRangeException(nameof(pageSize), @"pageSize必须大于0");
        }

        if (pageIndex < 1)
            pageIndex = 1;

        // The total is counted over the whole source as a separate query before the page itself is
        // fetched.
        var totalCount = source.Count();

        // Pages are 1-based: with pageSize 10 and pageIndex 3, rows 21 to 30 are returned (skip
        // 20, take 10).
        var items = source.Skip((pageIndex - 1) * pageSize)
                          .Take(pageSize)
                          .ToList();

        var paging = new Paging<T>(items, pageIndex, pageSize, totalCount);
        return paging;
    }

    public static Paging<T> ToPageList<T>(this IQueryable<T> source, PagingQueryDto dto)
    {
        // Rejects a null dto explicitly before reading its page size and page index.
        if (dto == null)
            throw new ArgumentNullException(nameof(dto));

        return ToPageList(source, dto.PageSize, dto.PageIndex);
    }

    #endregion

    /// <summary>
    /// 获取排序选择器
    /// </summary>
    public static object? GetOrderSelector<T>(string? order, ref string sort)
    {
        object? orderSelector = null;

        // Default key priority: IOrder ascending, then ICreated, IModified, and finally a public
        // instance Id property, each descending. If none applies, null is returned and sort is
        // left untouched.
        if (string.IsNullOrEmpty(order))
        {
            if (typeof(IOrder).IsAssignableFrom(typeof(T)))
            {
                orderSelector = GetKeySelector<T>(nameof(IOrder.Order));
                sort = "asc";
            }
            else if (typeof(ICreated).IsAssignableFrom(typeof(T)))
            {
                orderSelector = GetKeySelector<T>(nameof(ICreated.Created));
                sort = "desc";
            }
            else if (typeof(IModified).IsAssignableFrom(typeof(T)))
            {
                orderSelector = GetKeySelector<T>(nameof(IModified.Modified));
                sort = "desc";
            }
            else if (typeof(T).GetProperty("Id", BindingFlags.Public | BindingFlags.Instance) != null)
            {
                orderSelector = GetKeySelector<T>("Id");
                sort = "desc";
            }
        }
        else
        {
            // An explicit field keeps the caller's sort direction unchanged.
            orderSelector = GetKeySelector<T>(order);
        }

        return orderSelector;
    }

    /// <summary>
    /// 获取Lambda表达式(指定对象的属性名获取选择器)<br/>
    /// 这里构造只使用了属性名, 不像一般的构造需要组构变量的全称; 支持以.分隔的多级属性, 例如 Parent.Child.Name
    /// </summary>
    /// <typeparam name="T">指定对象</typeparam>
    /// <param name="keyName">属性名称</param>
    /// <returns>包含选择器的 Lambda 表达式</returns>
    /// <exception cref="ArgumentNullException">如果keyName为null</exception>
    /// <exception cref="KeyNotFoundException">如果在指定对象属性里不存在同名名称</exception>
    public static LambdaExpression? GetKeySelector<T>(string keyName)
    {
        if (string.IsNullOrEmpty(keyName))
        {
            throw new ArgumentNullException(nameof(keyName));
        }

        var type = typeof(T);
        // The key uses keyName as given, so "name" and "Name" are cached separately even though
        // the lookup below ignores case.
        var key = type.FullName + "." + keyName;
        if (_caches.ContainsKey(key))
        {
            return _caches[key];
        }

        var parameter = Expression.Parameter(type, "e");
        var propertyNames = keyName.Split('.');
        Expression propertyAccess = parameter;

        foreach (var name in propertyNames)
        {
            // Each segment is resolved, ignoring case, against the previous segment's property
            // type, so "Parent.Child.Name" builds e => e.Parent.Child.Name. A missing segment
            // throws and nothing is cached.
            var propertyInfo = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (propertyInfo == null)
            {
                throw new KeyNotFoundException("指定对象中不存在名称为“" + name + "”的属性。");
            }
            type = propertyInfo.PropertyType;
            propertyAccess = Expression.MakeMemberAccess(propertyAccess, propertyInfo);
        }

        // Without an explicit delegate type the lambda becomes Expression<Func<T, TLast>>, where
        // TLast is the last property's type; the dynamic calls above depend on this.
        var result = Expression.Lambda(propertyAccess, parameter);
        _caches[key] = result;
        return result;
    }
}
