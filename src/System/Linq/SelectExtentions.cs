/*
 * Projects a source type into a result type by building a member-init expression. Each writable
 * result property is filled from a source property, found by a Mapped path, by the same name, or
 * by a name that joins a source navigation property with one of its members. Nested class
 * properties are mapped recursively. Each projection is built once per parameter type, source type
 * and result type, then cached. The IQueryable overloads hand the expression to the provider,
 * while the IEnumerable overloads compile it on every call. The object overloads read the real
 * element type from the runtime collection and insert a cast to it.
 */
using Ms.Extensions;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using System.Reflection;

namespace System.Linq;

public static class SelectExtentions
{
    /// <summary>
    /// Keyed by a Func&lt;,,&gt; type used only as a composite key of three types, not as a
    /// delegate.
    /// </summary>
    static readonly ConcurrentDictionary<Type, LambdaExpression> _cache = new();

    public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable<TSource> query)
    {
        var selector = GetLamda<TSource, TResult>();
        // The cached expression is compiled again on each call; only the expression tree itself is
        // reused.
        return query.Select(selector.Compile());
    }

    public static IEnumerable<TResult> Select<TResult>(this IEnumerable<object> query)
    {
        // This takes the runtime element type from an array's element type, or else from the
        // sequence's first generic argument, so a collection must be generic over the real type.
        var otype = query.GetType().GetElementType() ?? query.GetType().GetGenericArguments()[0];
        var selector = GetLamda<object, TResult>(otype);
        return query.Select(selector.Compile());
    }

    public static IQueryable<TResult> Select<TResult>(this IQueryable<object> query)
    {
        // Relies on the runtime queryable type's first generic argument being the element type.
        var otype = query.GetType().GetGenericArguments()[0];
        var lambda = GetLamda<object, TResult>(otype);
        return query.Select(lambda);
    }

    public static IQueryable<TResult> Select<TSource, TResult>(this IQueryable<TSource> query)
    {
        var lambda = GetLamda<TSource, TResult>();
        return query.Select(lambda);
    }

    /// <summary>
    /// When type is given, the lambda still takes TSource (object) but casts it to type and reads
    /// that type's members.
    /// </summary>
    internal static Expression<Func<TSource, TResult>> GetLamda<TSource, TResult>(Type? type = null)
    {
        Expression propertyParameter;
        var sourceType = typeof(TSource);
        var resultType = typeof(TResult);
        var parameter = Expression.Parameter(sourceType);
        if (type != null)
        {
            propertyParameter = Expression.Convert(parameter, type);
            sourceType = type;
        }
        else
        {
            propertyParameter = parameter;
        }
        // The cache is keyed on the lambda's parameter type with the effective source and result
        // types, so each triple builds its projection only once.
        var key = typeof(Func<,,>).MakeGenericType(typeof(TSource), sourceType, resultType);
        // Example: Select<UserDto> over a collection of User gives the key Func<object, User,
        // UserDto>. The factory reuses parameter and propertyParameter built above, so the lambda
        // body refers to its own parameter.
        return (Expression<Func<TSource, TResult>>)_cache.GetOrAddForSafe(key, _ =>
        {
            var bindingExpression = GetExpression(propertyParameter, sourceType, resultType);
            return Expression.Lambda<Func<TSource, TResult>>(bindingExpression, parameter);
        });
    }

    static MemberInitExpression GetExpression(Expression parameter, Type sourceType, Type resultType)
    {
        //结果类型的所有属性
        var memBindlist = new List<MemberBinding>();
        // Only writable properties are bound; read-only result properties keep whatever the
        // constructor sets.
        foreach (var resultItem in resultType.GetProperties().Where(x => x.CanWrite))
        {
            //处理映射到属性
            var mappedAttr = resultItem.GetCustomAttribute<MappedAttribute>();
            // A Mapped attribute takes priority. If its path does not resolve, the property is
            // left unset and name matching is not tried.
            if (mappedAttr != null)
            {
                var expression = GetSelectExpression(parameter, sourceType, mappedAttr);
                if (expression != null)
                {
                    memBindlist.Add(Expression.Bind(resultItem, ToNullable(expression, resultItem.PropertyType)));
                }
                continue;
            }

            // The same-name lookup is case-sensitive; when it fails, the combined-name search is
            // tried next.
            var sourceItem = sourceType.GetProperty(resultItem.Name);
            if (sourceItem == null)
            {
                //查找组合属性(
                /*
                    class Order
                    {
                        User user{get;set;}
                    }
                    class OrderDto
                    {
                        string UserName{get;set;}
                    }
                 */
                var combinationExpression = GetCombinationExpression(parameter, sourceType, resultItem);
                if (combinationExpression != null)
                {
                    memBindlist.Add(Expression.Bind(resultItem, ToNullable(combinationExpression, resultItem.PropertyType)));
                }
                continue;
            }

            //这里如果Source属性是复杂类型,则递归
            if (sourceItem != null && sourceItem.CanRead && sourceItem.GetCustomAttribute<NotMappedAttribute>() == null)
            {
                Expression propertyExpress = Expression.Property(parameter, sourceItem);
                // A reference-typed source property whose type differs from the target's is only
                // recursed into when both are non-array, non-generic classes; otherwise it is
                // skipped entirely. The resultType check skips a target of the result's own type,
                // which prevents endless recursion when a type refers to itself.
                if (!sourceItem.PropertyType.IsValueType && sourceItem.PropertyType != resultItem.PropertyType)
                {
                    //处理复杂类型,复杂类型有可能嵌套,这里需要递归,数组和泛型除外
                    if (resultItem.PropertyType != resultType
                        && sourceItem.PropertyType.IsClass
                        && resultItem.PropertyType.IsClass
                        && !sourceItem.PropertyType.IsArray
                        && !resultItem.PropertyType.IsArray
                        && !sourceItem.PropertyType.IsGenericType
                        && !resultItem.PropertyType.IsGenericType
                        )
                    {
                        // The nested object is built by a member-init that reads every nested
                        // value through the source navigation property.
                        var subExpression = GetExpression(propertyExpress, sourceItem.PropertyType, resultItem.PropertyType);
                        memBindlist.Add(Expression.Bind(resultItem, subExpression));
                    }
                }
                else
                {
                    //类型相同,直接赋值
                    memBindlist.Add(Expression.Bind(resultItem, ToNullable(propertyExpress, resultItem.PropertyType)));
                }
            }
        }

        // The result type needs a public parameterless constructor for Expression.New.
        return Expression.MemberInit(Expression.New(resultType), memBindlist);
    }

    /// <summary>
    /// Only widens to a nullable target: an int source for an int? target becomes Convert(int to
    /// int?). An int? source for an int target is returned unchanged.
    /// </summary>
    static Expression ToNullable(Expression expression, Type resultType)
    {
        //如果，目标为可空类型，则将值转换为目标类型
        return expression.Type != resultType && Nullable.GetUnderlyingType(resultType) != null
            ? Expression.Convert(expression, resultType)
            : expression;
    }

    /// <summary>
    /// Example: [Mapped("CreateUser.RealName")] walks CreateUser and then reads RealName, giving
    /// e.CreateUser.RealName. Any missing segment makes the whole mapping return null.
    /// </summary>
    static Expression? GetSelectExpression(Expression sourceProperty, Type sourceType, MappedAttribute mappedAttr)
    {
        var sourcePropertyType = sourceType;
        var sourcePropertyExpress = sourceProperty;
        if (mappedAttr.EntityNames != null)
        {
            foreach (var name in mappedAttr.EntityNames)
            {
                var propertyInfo = sourcePropertyType.GetProperty(name);
                if (propertyInfo == null)
                {
                    return null;
                }
                sourcePropertyType = propertyInfo.PropertyType;
                sourcePropertyExpress = Expression.Property(sourcePropertyExpress, propertyInfo);
            }
            var sourcePropertyInfo = sourcePropertyType.GetProperty(mappedAttr.PropertyName);
            if (sourcePropertyInfo != null)
            {
                return Expression.Property(sourcePropertyExpress, sourcePropertyInfo);
            }
        }
        else
        {
            // With no entity path, the property is read directly from the current source object.
            var sourcePropertyInfo = sourcePropertyType.GetProperty(mappedAttr.PropertyName);
            if (sourcePropertyInfo != null)
            {
                return Expression.Property(sourcePropertyExpress, sourcePropertyInfo);
            }
        }
        return null;
    }


    /// <summary>
    /// Returns the first readable source property whose name prefixes the result name and whose
    /// type has a member named by the rest. For CreateUserName that is CreateUser plus Name, giving
    /// e.CreateUser.Name.
    /// </summary>
    static Expression? GetCombinationExpression(Expression sourceProperty, Type sourceType, PropertyInfo resultItem)
    {
        var sourceItems = sourceType.GetProperties()
                                    .Where(x => x.CanRead);
        foreach (var sourceItem in sourceItems)
        {
            if (resultItem.Name.StartsWith(sourceItem.Name))
            {
                //属性处理规则:比如 CreateUserName, 拆分CreateUser和Name; CreateUser为Source类型的属性,Name从该属性的类型里找
                if (sourceItem != null && sourceItem.CanRead && sourceItem.PropertyType.IsClass && !sourceItem.PropertyType.IsGenericType)
                {
                    //取剩余部分,在sourceItem的类型里查找同名属性
                    var propertyName = resultItem.Name.Substring(sourceItem.Name.Length);
                    var propertyInfo = sourceItem.PropertyType.GetProperty(propertyName);
                    if (propertyInfo != null && propertyInfo.CanRead)
                    {
                        return Expression.Property(Expression.Property(sourceProperty, sourceItem), propertyInfo);
                    }
                }
            }
        }
        return null;
    }
}
