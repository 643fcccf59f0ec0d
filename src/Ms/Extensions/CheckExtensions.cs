/*
 * Argument guards that throw ArgumentNullException naming the parameter.
 */
namespace Ms.Extensions;

/// <summary>
/// 参数检查
/// </summary>
public static class CheckExtensions
{
    /// <summary>
    /// 为null时抛出<see cref="ArgumentNullException"/>
    /// </summary>
    public static void CheckNotNull<T>(this T value, string paramName)
    {
        // For a non-nullable value type T this is never true, so such values always pass.
        if (value == null)
        {
            throw new ArgumentNullException(paramName);
        }
    }

    /// <summary>
    /// 为null或空字符串时抛出<see cref="ArgumentNullException"/>
    /// </summary>
    public static void CheckNotNullOrEmpty(this string? value, string paramName)
    {
        // An empty string fails like null, also with ArgumentNullException; whitespace passes.
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentNullException(paramName);
        }
    }
}
