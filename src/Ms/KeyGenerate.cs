/*
 * Builds string ids in three ways: hex strings from a GUID byte product offset by the current tick
 * count, 20-digit timestamp-plus-counter ids, and digit-only strings from GUID bytes with a random
 * leading digit. Only GenerateLongId shares state: a static counter guarded by a lock.
 */
using System;
using System.Linq;

namespace Ms;

/// <summary>
///     主键生成器
/// </summary>
public class KeyGenerate
{
    private static readonly object Locker = new();
    private static int _key;

    /// <summary>
    ///     根据Guid生成十六进制字符串Id
    /// </summary>
    public static string GenerateStringId()
    {
        var guid = Guid.NewGuid();
        //将Guid每个字节想成,若为0则*1
        var bytes = guid.ToByteArray();
        // Each of the 16 GUID bytes adds one factor of b + 1, so a zero byte multiplies by 1; the
        // product overflows long and wraps in the default unchecked context.
        var value = bytes.Aggregate(1L, (current, b) => current * (b + 1));

        // The x format on a negative long prints its two's-complement form as 16 hex digits; a
        // positive result prints without leading zeros.
        return $"{value - DateTime.Now.Ticks:x}";
    }

    /// <summary>
    ///     根据Guid生成十六进制字符串Id，并截取指定长度
    /// </summary>
    /// <param name="length">需要取的长度</param>
    public static string GenerateStringId(byte length)
    {
        var str = GenerateStringId();
        // A length longer than the generated string throws ArgumentOutOfRangeException.
        return str.Substring(0, length);
    }

    /// <summary>
    ///     生成极大概率下不重复的key
    /// </summary>
    public static string GenerateLongId()
    {
        var time = DateTime.Now.ToString("yyMMddHHmmssfff");
        int key;
        lock (Locker)
        {
            // The counter runs 1 to 99999 and then wraps; after 99999 it becomes 100000, is reset
            // to 0 and is padded to 00000.
            _key++;
            if (_key > 99999)
                _key = 0;
            key = _key;
        }

        // 15 timestamp digits plus 5 counter digits give a 20-character id.
        return time + key.ToString().PadLeft(5, '0');
    }

    /// <summary>
    ///     创建Guid主键
    /// </summary>
    private static string GenerateGuid()
    {
        var guid = BitConverter.ToUInt64(Guid.NewGuid().ToByteArray(), 0);
        var tick = guid.ToString();
        var rd = new Random();
        // Next(1, 9) excludes 9, so the first digit is 1 to 8, followed by the decimal form of the
        // GUID's first 8 bytes.
        return rd.Next(1, 9) + tick;
    }

    /// <summary>
    ///     创建Guid主键，只有0-9的数字
    /// </summary>
    /// <param name="length">需要取的长度</param>
    public static string GenerateLong(byte length)
    {
        var str = GenerateGuid();
        return str.Substring(0, length);
    }
}
