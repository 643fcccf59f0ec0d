using System.Collections.Concurrent;

namespace Ms.Extensions;

public static class ConcurrentDictionaryExtensions
{
    /// <summary>
    /// 获取或添加，同一个key的valueFactory最多只执行一次
    /// </summary>
    public static TValue GetOrAddForSafe<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, TKey key,
        Func<TKey, TValue> valueFactory) where TKey : notnull
    {
        if (dictionary.TryGetValue(key, out var value))
        {
            return value;
        }
        // Every adder through here takes the same lock, so a second caller finds the value the
        // first one added.
        lock (dictionary)
        {
            return dictionary.GetOrAdd(key, valueFactory);
        }
    }
}
