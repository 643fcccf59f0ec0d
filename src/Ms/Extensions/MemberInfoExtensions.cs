/*
 * Generic shorthands for checking for, or fetching, one attribute type on a member.
 */
using System.Reflection;

namespace Ms.Extensions;

public static class MemberInfoExtensions
{
    /// <summary>
    /// 成员是否有指定的特性
    /// </summary>
    public static bool HasAttribute<T>(this MemberInfo member, bool inherit) where T : Attribute
    {
        return member.IsDefined(typeof(T), inherit);
    }

    /// <summary>
    /// 获取成员上指定的特性，没有则返回null
    /// </summary>
    public static T? GetAttribute<T>(this MemberInfo member, bool inherit) where T : Attribute
    {
        // More than one matching attribute makes this throw AmbiguousMatchException.
        return member.GetCustomAttribute<T>(inherit);
    }
}
