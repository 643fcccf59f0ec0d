/*
 * Builds and parses binary packets. The writer methods turn strings, hex text, IP and MAC
 * addresses, numbers and BCD into byte arrays. Writers can prefix the data with a length of one
 * byte (Lv) or two big-endian bytes (Lv2). The reader methods take a buffer and a ref index
 * cursor: each one reads at index and advances it by the bytes it consumed, so consecutive calls
 * walk a packet field by field. Multi-byte numbers default to high byte first. Neither writers nor
 * readers check bounds, so reading past the buffer's end throws from the array access.
 */
using Ms.Extensions;
using SkiaSharp;
using System.Linq;
using System.Text;

namespace Ms;
/// <summary>
/// 字节拼包工具
/// </summary>
public static class ByteSerializer
{
    #region 转换为字节

    #region 转换为字符串

    /// <summary>
    /// 输出固定长度的字节,长度不包含长度字节
    /// </summary>
    /// <param name="value">字符串内容</param>
    /// <param name="fixLen">指定长度</param>
    /// <param name="encoding">字符串的编码</param>
    public static byte[] ToBytesForFixLen(string value, int fixLen, Encoding? encoding = null)
    {
        // A null or empty value encodes to zero bytes, which yields an all-zero field of fixLen
        // bytes.
        encoding ??= Encoding.UTF8;
        var buffer = string.IsNullOrEmpty(value) ? Array.Empty<byte>() : encoding.GetBytes(value);
        // When the encoded length already equals fixLen, the encoded array is returned directly.
        if (buffer.Length == fixLen)
        {
            return buffer;
        }

        var fixBuffer = new byte[fixLen];
        // Shorter data is padded with trailing zeros and longer data is cut off, counting bytes
        // rather than characters. For example, "abc" with fixLen 5 gives 61 62 63 00 00.
        int realLen = buffer.Length < fixLen ? buffer.Length : fixLen;

        Array.Copy(buffer, 0, fixBuffer, 0, realLen);
        return fixBuffer;
    }

    /// <summary>
    /// 输出字符串的字节
    /// </summary>
    /// <param name="value">字符串内容</param>
    /// <param name="encoding">
    /// 字符串的编码
    /// <para>不指定则使用 UTF8编码</para>
    /// </param>
    public static byte[] ToBytesForEn(string value, Encoding? encoding = null)
    {
        // A prefix width of 0 means the raw encoded bytes with no length in front.
        return ToBytesForEnLv(value, 0, encoding);
    }

    /// <summary>
    /// 输出带一个字节长度描述的字符串字节
    /// </summary>
    /// <param name="value">字符串内容</param>
    /// <param name="encoding">字符串的编码
    /// <para>不指定则使用 UTF8编码</para>
    /// </param>
    public static byte[] ToBytesForEnLv(string value, Encoding? encoding = null)
    {
        return ToBytesForEnLv(value, 1, encoding);
    }

    /// <summary>
    /// 输出带两个字节长度描述的字符串字节
    /// </summary>
    /// <param name="value">字符串内容</param>
    /// <param name="encoding">字符串的编码
    /// <para>不指定则使用 UTF8编码</para>
    /// </param>
    public static byte[] ToBytesForEnLv2(string value, Encoding? encoding = null)
    {
        return ToBytesForEnLv(value, 2, encoding);
    }

    private static byte[] ToBytesForEnLv(string value, int lv = 0, Encoding? encoding = null)
    {
        // Only prefix widths of 0, 1 and 2 bytes are supported.
        if (lv < 0 || lv > 2)
        {
            throw new ArgumentOutOfRangeException(nameof(lv), "lv的值只能是0-2");
        }

        encoding ??= Encoding.UTF8;
        var buffer = string.IsNullOrEmpty(value) ? Array.Empty<byte>() : encoding.GetBytes(value);
        List<byte> list = new List<byte>(buffer.Length + lv);
        // With a one-byte prefix, "abc" becomes 03 61 62 63.
        if (lv == 1)
        {
            if (buffer.Length > byte.MaxValue)
            {
                throw new ArgumentOutOfRangeException(nameof(value), "数据长度不能超过255");
            }

            list.Add((byte)buffer.Length);
        }
        else if (lv == 2)
        {
            if (buffer.Length > ushort.MaxValue)
            {
                throw new ArgumentOutOfRangeException(nameof(value), "数据长度不能超过65535");
            }

            // The two-byte prefix goes through ToBytes(ushort) with its big-endian default, so
            // "abc" becomes 00 03 61 62 63.
            var bytes = ToBytes((ushort)buffer.Length);
            list.AddRange(bytes);
        }

        // An empty value still gets its zero length prefix when lv is 1 or 2.
        if (buffer.Length is not 0)
        {
            list.AddRange(buffer);
        }

        return list.ToArray();
    }

    #endregion

    #region 转换为16进制

    #region Hex

    /// <summary>
    /// 将Hex格式的字符串字符串转为字节 每两位字符将代表一个字节
    /// <para>例如:字符串为 [313233] 将返回 [0x31,0x32,0x33]</para>
    /// </summary>
    public static byte[] ToBytesForHex(string value)
    {
        return ToBytesForHexLv(value, 0);
    }

    /// <summary>
    /// 将Hex格式的字符串字符串转为字节 每两位字符将代表一个字节
    /// <para>例如:字符串为 [313233] 将返回 [1,0x31,0x32,0x33]</para>
    /// <para>1代表 [313233]长度占一个字节</para>
    /// </summary>
    public static byte[] ToBytesForHexLv(string value)
    {
        return ToBytesForHexLv(value, 1);
    }

    /// <summary>
    /// 将Hex格式的字符串字符串转为字节 每两位字符将代表一个字节
    /// <para>例如:字符串为 [313233] 将返回 [0,3,0x31,0x32,0x33]</para>
    /// <para>0,3代表 [313233]长度占两个字节为:3</para>
    /// </summary>
    public static byte[] ToBytesForHexLv2(string value)
    {
        return ToBytesForHexLv(value, 2);
    }

    private static byte[] ToBytesForHexLv(string value, int lv)
    {
        // Spaces are removed, and null is treated as an empty string.
        value = value?.Replace(" ", "") ?? string.Empty;
        // An odd number of digits gets a leading '0', so "123" becomes "0123", which is 01 23.
        value = value.Length % 2 == 0 ? value : $"0{value}";
        // The length prefix counts bytes, which is half the number of hex digits.
        int length = value.Length / 2;
        List<byte> list = new List<byte>(length + lv);

        if (lv == 1)
        {
            if (length > byte.MaxValue)
            {
                throw new ArgumentOutOfRangeException(nameof(value), "数据长度不能超过255");
            }

            list.Add((byte)length);
        }
        else if (lv == 2)
        {
            if (length > ushort.MaxValue)
            {
                throw new ArgumentOutOfRangeException(nameof(value), "数据长度不能超过65535");
            }

            var bytes = ToBytes((ushort)length);
            list.AddRange(bytes);
        }

        for (int i = 0; i < value.Length; i += 2)
        {
            // Any pair that is not valid base-16 throws a FormatException.
            byte b = Convert.ToByte(value.Substring(i, 2), 16);
            list.Add(b);
        }

        return list.ToArray();
    }

    #endregion

    #region Ip

    /// <summary>
    /// IP转字节
    /// </summary>
    /// <exception cref="ArgumentException"></exception>
    public static byte[] IpToBytes(string ip)
    {
        if (ip.IsValidIp())
        {
            return ip.Split('.').Select(n => byte.Parse(n)).ToArray();
        }

        throw new ArgumentException($"IP({ip})格式不正确");
    }

    #endregion

    #region Mac

    /// <summary>
    /// Mac转字节
    /// </summary>
    /// <exception cref="ArgumentException"></exception>
    public static byte[] MacToBytes(string mac)
    {
        if (mac.IsValidMac())
        {
            // The parts are split on '-' and each is read as hex. For example, "0A-0B-0C-0D-0E-0F"
            // becomes six bytes.
            return mac.Split('-').Select(n => Convert.ToByte(n, 16)).ToArray();
        }

        throw new ArgumentException($"MAC({mac})格式不正确");
    }

    #endregion

    #endregion

    #region 数字类型转换

    /// <summary>
    /// 将Float类型转为字节类型
    /// </summary>
    public static byte[] ToBytes(float value, bool big = true)
    {
        // BitConverter returns bytes in machine order. Reversing them puts the high byte first on
        // little-endian hosts.
        var array = BitConverter.GetBytes(value);
        return big ? array.Reverse().ToArray() : array;
    }

    /// <summary>
    /// 将Double类型转为字节类型
    /// </summary>
    public static byte[] ToBytes(double value, bool big = true)
    {
        var array = BitConverter.GetBytes(value);
        return big ? array.Reverse().ToArray() : array;
    }

    /// <summary>
    /// 将字节转为字节数组
    /// </summary>
    /// <param name="value">要转换的数据</param>
    /// <param name="big">true:高在前,false低位在前</param>
    public static byte[] ToBytes(long value, bool big = true)
    {
        byte[] arr = new byte[8];
        // The loop fills from the last slot, taking the lowest byte each pass, so the array comes
        // out high byte first. The value 258 as an int gives 00 00 01 02, and big=false reverses
        // this to 02 01 00 00.
        for (int i = arr.Length - 1; i >= 0; i--)
        {
            arr[i] = (byte)(value & 0xff);
            // For negative values the arithmetic shift brings in sign bits. Every slot is still
            // written from the original bits, so the result is the exact two's-complement pattern.
            value >>= 8;
        }

        return big ? arr : arr.Reverse().ToArray();
    }

    /// <summary>
    /// 将整型数据以8字节返回BCD码字节数组
    /// </summary>
    /// <param name="value">要转换的数据</param>
    /// <returns>字节数组</returns>
    public static byte[] ToBcdBytes(long value)
    {
        var array = new byte[8];
        for (int i = array.Length - 1; i >= 0; i--)
        {
            // Each output byte holds two decimal digits, with the tens in the high nibble and the
            // units in the low one. For example, 1234 as an int gives 00 00 12 34.
            var left = value / 10 % 10;
            var right = value % 10;
            array[i] = (byte)(left << 4 | right & 0x0F);
            // Dividing by 100 moves to the next digit pair. Digits that do not fit in the fixed
            // width are dropped.
            value /= 100;
        }

        return array;
    }
    /// <summary>
    /// 将字节转为字节数组
    /// </summary>
    /// <param name="value">要转换的数据</param>
    /// <param name="big">true:高在前,false低位在前</param>
    public static byte[] ToBytes(ulong value, bool big = true)
    {
        byte[] arr = new byte[8];
        for (int i = arr.Length - 1; i >= 0; i--)
        {
            arr[i] = (byte)(value & 0xff);
            value >>= 8;
        }

        return big ? arr : arr.Reverse().ToArray();
    }

    /// <summary>
    /// 将整型数据以8字节返回BCD码字节数组
    /// </summary>
    /// <param name="value">要转换的数据</param>
    public static byte[] ToBcdBytes(ulong value)
    {
        var array = new byte[8];
        for (int i = array.Length - 1; i >= 0; i--)
        {
            // Same packing as the signed version: with 8 bytes, up to 16 decimal digits survive.
            var left = value / 10 % 10;
            var right = value % 10;
            array[i] = (byte)(left << 4 | right & 0x0F);
            value /= 100;
        }

        return array;
    }

    /// <summary>
    /// 将字节转为字节数组
    /// </summary>
    /// <param name="value">要转换的数据</param>
    /// <param name="big">true:高在前,false低位在前</param>
    public static byte[] ToBytes(int value, bool big = true)
    {
        byte[] arr = new byte[4];
        for (int i = arr.Length - 1; i >= 0; i--)
        {
            arr[i] = (byte)(value & 0xff);
            value >>= 8;
        }

        return big ? arr : arr.Reverse().ToArray();
    }

    /// <summary>
    /// 将整型数据以4字节返回BCD码字节数组
    /// </summary>
    /// <param name="value">要转换的数据</param>
    public static byte[] ToBcdBytes(int value)
    {
        var array = new byte[4];
        for (int i = array.Length - 1; i >= 0; i--)
        {
            // With 4 bytes only the lowest 8 decimal digits are kept, so 123456789 gives 23 45 67
            // 89.
            var left = value / 10 % 10;
            var right = value % 10;
            array[i] = (byte)(left << 4 | right & 0x0F);
            value /= 100;
        }

        return array;
    }
    /// <summary>
    /// 将字节转为字节数组
    /// </summary>
    /// <param name="value">要转换的数据</param>
    /// <param name="big">true:高在前,false低位在前</param>
    public static byte[] ToBytes(uint value, bool big = true)
    {
        byte[] arr = new byte[4];
        for (int i = arr.Length - 1; i >= 0; i--)
        {
            arr[i] = (byte)(value & 0xff);
            value >>= 8;
        }

        return big ? arr : arr.Reverse().ToArray();
    }

    /// <summary>
    /// 将整型数据以4字节返回BCD码字节数组
    /// </summary>
    /// <param name="value">要转换的数据</param>
    public static byte[] ToBcdBytes(uint value)
    {
        var array = new byte[4];
        for (int i = array.Length - 1; i >= 0; i--)
        {
            // Same two-digits-per-byte packing, limited to 8 digits.
            var left = value / 10 % 10;
            var right = value % 10;
            array[i] = (byte)(left << 4 | right & 0x0F);
            value /= 100;
        }

        return array;
    }

    /// <summary>
    /// 将字节转为字节数组
    /// </summary>
    /// <param name="value">要转换的数据</param>
    /// <param name="big">true:高在前,false低位在前</param>
    public static byte[] ToBytes(short value, bool big = true)
    {
        byte[] arr = new byte[2];
        for (int i = arr.Length - 1; i >= 0; i--)
        {
            // Two slots, so for example -2 gives FF FE.
            arr[i] = (byte)(value & 0xff);
            value >>= 8;
        }

        return big ? arr : arr.Reverse().ToArray();
    }

    /// <summary>
    /// 将整型数据以2字节返回BCD码字节数组
    /// </summary>
    /// <param name="value">要转换的数据</param>
    public static byte[] ToBcdBytes(short value)
    {
        var array = new byte[2];
        for (int i = array.Length - 1; i >= 0; i--)
        {
            // Two bytes hold four decimal digits, so 9999 gives 99 99.
            var left = value / 10 % 10;
            var right = value % 10;
            array[i] = (byte)(left << 4 | right & 0x0F);
            value /= 100;
        }

        return array;
    }
    /// <summary>
    /// 将字节转为字节数组
    /// </summary>
    /// <param name="value">要转换的数据</param>
    /// <param name="big">true:高在前,false低位在前</param>
    public static byte[] ToBytes(ushort value, bool big = true)
    {
        byte[] arr = new byte[2];
        for (int i = arr.Length - 1; i >= 0; i--)
        {
            // For example, 0x1234 gives 12 34, or 34 12 when big is false.
            arr[i] = (byte)(value & 0xff);
            value >>= 8;
        }

        return big ? arr : arr.Reverse().ToArray();
    }

    /// <summary>
    /// 将布尔类型转为字节
    /// </summary>
    public static byte ToByte(bool value, byte @true = 1, byte @false = 0)
    {
        // Callers can choose the marker bytes, for example 0x01 and 0x00 or other protocol values.
        return value ? @true : @false;
    }

    /// <summary>
    /// 将字节转为BCD字节
    /// </summary>
    public static byte ByteToBcd(byte value)
    {
        // Only meaningful for 0–99. For example, 45 becomes 0x45.
        return (byte)((value / 10 << 4) + value % 10);
    }

    /// <summary>
    /// BCD字节转为字节
    /// </summary>
    public static byte BcdToByte(byte value)
    {
        // Reverses ByteToBcd: 0x45 gives 4*10 + 5 = 45.
        return (byte)(10 * (value >> 4) + (value & 0x0F));
    }

    #endregion

    #endregion

    #region 互相转换

    #region 读取数字

    /// <summary>
    /// 读取数字
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    /// <param name="len">要读取的字节长度</param>
    /// <param name="big">true:高在前,false:低位在前</param>
    public static long ReadNumber(byte[] data, ref int index, int len, bool big = true)
    {
        // A len of 0 reads nothing and returns 0.
        if (len is < 0 or > 8)
        {
            throw new ArgumentOutOfRangeException(nameof(len));
        }

        long number = 0;

        for (int i = 0; i < len; i++)
        {
            long b = data[index++];
            if (big)
            {
                // Big-endian shifts the running value left one byte per read, so 01 02 gives
                // 0x0102, which is 258. Results shorter than 8 bytes are not sign-extended.
                number = (number << 8) | b;
            }
            else
            {
                // Little-endian places byte i at bit 8*i, so 01 02 gives 0x0201, which is 513.
                number = (b << (8 * i)) | number;
            }
        }

        return number;
    }


    /// <summary>
    /// 读数字(BCD字节)
    /// </summary>
    /// <param name="data"></param>
    /// <param name="index"></param>
    /// <param name="len"></param>
    /// <returns></returns>
    public static long ReadNumberFromBcd(byte[] data, ref int index, int len)
    {
        if (len is < 0 or > 8)
        {
            throw new ArgumentOutOfRangeException(nameof(len));
        }

        long number = 0;
        for (int i = 0; i < len; i++)
        {
            // Each byte adds two decimal digits, so 12 34 gives 12*100 + 34 = 1234.
            number = 100 * number + BcdToByte(data[index++]);
        }

        return number;
    }

    #endregion

    #region UInt64

    /// <summary>
    /// 读64位无符号整数
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    /// <param name="big">true:高在前,false:低位在前</param>
    public static ulong ReadUInt64(byte[] data, ref int index, bool big = true)
    {
        ulong number = 0;
        for (int i = 0; i < 8; i++)
        {
            ulong b = data[index++];

            if (big)
            {
                // Reads exactly 8 bytes. Big-endian 00 00 00 00 00 00 01 00 gives 256.
                number = (number << 8) | b;
            }
            else
            {
                number = (b << (8 * i)) | number;
            }
        }

        return number;
    }

    /// <summary>
    /// 读取BCD字节的64位无符号整数
    /// </summary>
    /// <param name="data"></param>
    /// <param name="index"></param>
    public static ulong ReadUInt64FromBcd(byte[] data, ref int index)
    {
        ulong number = 0;

        for (int i = 0; i < 8; i++)
        {
            // Eight BCD bytes give up to 16 decimal digits.
            number = 100 * number + BcdToByte(data[index++]);
        }

        return number;
    }

    #endregion

    #region Int64

    /// <summary>
    /// 读64位整数
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    /// <param name="big">true:高在前,false:低位在前</param>
    public static long ReadInt64(byte[] data, ref int index, bool big = true)
    {
        long number = 0;
        for (int i = 0; i < 8; i++)
        {
            long b = data[index++];

            if (big)
            {
                // Eight bytes fill all 64 bits, so a high first byte of 0x80 or more gives a
                // negative result.
                number = (number << 8) | b;
            }
            else
            {
                number = (b << (8 * i)) | number;
            }
        }

        return number;
    }

    /// <summary>
    /// 读取BCD字节的64位整数
    /// </summary>
    /// <param name="data"></param>
    /// <param name="index"></param>
    public static long ReadInt64FromBcd(byte[] data, ref int index)
    {
        long number = 0;

        for (int i = 0; i < 8; i++)
        {
            number = 100 * number + BcdToByte(data[index++]);
        }

        return number;
    }

    #endregion

    #region UInt32

    /// <summary>
    /// 读无符号整数
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    /// <param name="big">true:高在前,false:低位在前</param>
    public static uint ReadUInt32(byte[] data, ref int index, bool big = true)
    {
        // Always consumes 4 bytes from the cursor.
        uint number = 0;

        for (int i = 0; i < 4; i++)
        {
            uint b = data[index++];

            if (big)
            {
                number = (number << 8) | b;
            }
            else
            {
                number = (b << (8 * i)) | number;
            }
        }

        return number;
    }

    /// <summary>
    /// 读取BCD码无符号整数
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    public static uint ReadUInt32FromBcd(byte[] data, ref int index)
    {
        uint number = 0;

        for (int i = 0; i < 4; i++)
        {
            // Four BCD bytes give up to 8 decimal digits.
            number = 100 * number + BcdToByte(data[index++]);
        }

        return number;
    }

    #endregion

    #region Int32

    /// <summary>
    /// 读整数
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    /// <param name="big">true:高在前,false:低位在前</param>
    public static int ReadInt32(byte[] data, ref int index, bool big = true)
    {
        int number = 0;

        for (int i = 0; i < 4; i++)
        {
            int b = data[index++];

            if (big)
            {
                number = (number << 8) | b;
            }
            else
            {
                // For i = 3 the shift by 24 reaches the sign bit, so FF FF FF FF read
                // little-endian gives -1.
                number = (b << (8 * i)) | number;
            }
        }

        return number;
    }

    /// <summary>
    /// 读取BCD码整数
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    /// <returns>最大值为99999999</returns>
    public static int ReadInt32FromBcd(byte[] data, ref int index)
    {
        int number = 0;

        for (int i = 0; i < 4; i++)
        {
            // Each step multiplies by 100 and adds the next decoded byte, so 00 12 34 56 gives
            // 123456.
            number = 100 * number + BcdToByte(data[index++]);
        }

        return number;
    }

    #endregion

    #region UInt16

    /// <summary>
    /// 读WORD类型数据
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    /// <param name="big">true:高在前,false:低位在前</param>
    public static ushort ReadUInt16(byte[] data, ref int index, bool big = true)
    {
        // The value is built in an int and cut to 16 bits on return.
        int number = 0;

        for (int i = 0; i < 2; i++)
        {
            int b = data[index++];

            if (big)
            {
                number = (number << 8) | b;
            }
            else
            {
                number = (b << (8 * i)) | number;
            }
        }

        return (ushort)number;
    }


    /// <summary>
    /// 读WORD类型数据(BCD字节)
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    public static ushort ReadUInt16FromBcd(byte[] data, ref int index)
    {
        int number = 0;

        for (int i = 0; i < 2; i++)
        {
            // Two BCD bytes give 0–9999. For example, 20 48 gives 2048.
            number = 100 * number + BcdToByte(data[index++]);
        }

        return (ushort)number;
    }

    #endregion

    #region Int16

    /// <summary>
    /// 读short类型数据
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    /// <param name="big">true:高在前,false:低位在前</param>
    public static short ReadInt16(byte[] data, ref int index, bool big = true)
    {
        int number = 0;

        for (int i = 0; i < 2; i++)
        {
            int b = data[index++];

            if (big)
            {
                number = (number << 8) | b;
            }
            else
            {
                number = (b << (8 * i)) | number;
            }
        }

        // Casting to short reinterprets bit 15, so FF FE gives -2.
        return (short)number;
    }


    /// <summary>
    /// 读short类型数据(BCD字节)
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    public static short ReadInt16FromBcd(byte[] data, ref int index)
    {
        int number = 0;

        for (int i = 0; i < 2; i++)
        {
            number = 100 * number + BcdToByte(data[index++]);
        }

        // Four BCD digits always fit in a short.
        return (short)number;
    }

    #endregion

    #region Float类型

    /// <summary>
    /// 读取Float
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    /// <param name="big">true:高在前,false:低位在前</param>
    public static float ReadFloat(byte[] data, ref int index, bool big = true)
    {
        byte[] arr = new byte[4];
        for (int i = 0; i < 4; i++)
        {
            if (big)
            {
                // Big-endian input is stored back to front, so the array ends up low byte first
                // for BitConverter.ToSingle on little-endian hosts.
                arr[3 - i] = data[index++];
            }
            else
            {
                arr[i] = data[index++];
            }
        }

        return BitConverter.ToSingle(arr, 0);
    }

    #endregion

    #region Double类型

    /// <summary>
    /// 读取Double
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    /// <param name="big">true:高在前,false:低位在前</param>

    public static double ReadDouble(byte[] data, ref int index, bool big = true)
    {
        byte[] arr = new byte[8];
        for (int i = 0; i < 8; i++)
        {
            if (big)
            {
                arr[7 - i] = data[index++];
            }
            else
            {
                arr[i] = data[index++];
            }
        }

        return BitConverter.ToDouble(arr, 0);
    }

    #endregion

    #region BCD转换

    /// <summary>
    /// 读字节(BCD字节)
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    public static byte ReadFromBcd(byte[] data, ref int index)
    {
        // Advances the cursor by one byte and returns its decimal value, so 0x59 gives 59.
        return BcdToByte(data[index++]);
    }

    #endregion

    #region 字符串类型数据

    /// <summary>
    /// 读字符串,由字节中第一个表示长度的字节 结合后续长度的字节转为字符串
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    /// <param name="encoding">编码类型默认:<see cref="Encoding.UTF8"/></param>
    public static string ReadStringByLv(byte[] data, ref int index, Encoding? encoding = null)
    {
        // The one-byte prefix limits the string to 255 bytes.
        int length = data[index++];
        return ReadString(data, ref index, length, encoding);
    }

    /// <summary>
    /// 读ASCII字符串,由字节中前两个字节,结合后续的字节转为字符串
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    /// <param name="encoding">编码类型默认:<see cref="Encoding.UTF8"/></param>
    public static string ReadStringByLv2(byte[] data, ref int index, Encoding? encoding = null)
    {
        // C# evaluates operands left to right, so the first byte read becomes the high byte of the
        // length. For example, 00 05 gives 5.
        int length = (data[index++] << 8) | data[index++];
        return ReadString(data, ref index, length, encoding);
    }

    /// <summary>
    /// 读字符串
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    /// <param name="len">长度</param>
    /// <param name="encoding">编码类型默认:<see cref="Encoding.UTF8"/></param>
    public static string ReadString(byte[] data, ref int index, int len, Encoding? encoding = null)
    {
        encoding ??= Encoding.UTF8;
        // GetString throws if index + len runs past the end of the array.
        string result = encoding.GetString(data, index, len);
        // The cursor moves by the byte count, not by the number of decoded characters.
        index = index + len;
        return result;
    }


    /// <summary>
    /// 读16进制字符串类型数据
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    public static string ReadHexStringByLv(byte[] data, ref int index)
    {
        int length = data[index++];
        return ReadHexString(data, ref index, length);
    }

    /// <summary>
    /// 读16进制字符串类型数据
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    public static string ReadHexStringByLv2(byte[] data, ref int index)
    {
        int length = (data[index++] << 8) | data[index++];
        return ReadHexString(data, ref index, length);
    }

    /// <summary>
    /// 读16进制字符串类型数据
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    /// <param name="length">len 长度</param>
    /// <returns></returns>
    public static string ReadHexString(byte[] data, ref int index, int length)
    {
        StringBuilder sb = new StringBuilder();

        for (int i = 0; i < length; i++)
        {
            // Each byte becomes two uppercase hex digits with no separators, so 0A 1B gives
            // "0A1B".
            sb.Append(data[index + i].ToString("X2"));
        }

        // The cursor is advanced once after the loop, which reads at index + i.
        index = index + length;
        return sb.ToString();
    }
    #endregion

    #region IP
    /// <summary>
    /// 读IP类型数据
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    /// <returns></returns>
    public static string ReadIpString(byte[] data, ref int index)
    {
        return $"{data[index++]}.{data[index++]}.{data[index++]}.{data[index++]}";
    }
    #endregion

    #region Mac

    /// <summary>
    /// 读Mac类型数据
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    /// <returns></returns>
    public static string ReadMacString(byte[] data, ref int index)
    {
        // Six bytes become uppercase hex joined by '-', the same form MacToBytes parses.
        return
            $"{data[index++].ToString("X2")}-{data[index++].ToString("X2")}-{data[index++].ToString("X2")}-{data[index++].ToString("X2")}-{data[index++].ToString("X2")}-{data[index++].ToString("X2")}";
    }
    #endregion

    #region 字节数组

    /// <summary>
    /// 读取字节
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    /// <param name="length">要读取的个数</param>
    /// <returns></returns>
    public static byte[] ReadByteArray(byte[] data, ref int index, int length)
    {
        var arr = new byte[length];
        // Array.Copy throws when fewer than length bytes remain after index.
        Array.Copy(data, index, arr, 0, length);
        index = index + length;
        return arr;
    }

    /// <summary>
    /// 读取字节,由字节中长度的字节 结合后续的字节
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    public static byte[] ReadByteArrayByLv(byte[] data, ref int index)
    {
        // A one-byte length allows up to 255 bytes.
        byte length = data[index++];
        return ReadByteArray(data, ref index, length);
    }

    /// <summary>
    /// 读取字节,由字节中长度的字节 结合后续的字节
    /// </summary>
    /// <param name="data">数据字节</param>
    /// <param name="index">读取后的新值</param>
    public static byte[] ReadByteArrayByLv2(byte[] data, ref int index)
    {
        // The two-byte length is big-endian and allows up to 65535 bytes.
        int length = (data[index++] << 8) | data[index++];
        return ReadByteArray(data, ref index, length);
    }
    #endregion

    #region 日期和时间字节

    /// <summary>
    /// 通过时间戳还原为时间
    /// </summary>
    public static DateTime ReadDateTimeByTimestamp(byte[] data, ref int index, int length)
    {
        // The field holds whole seconds since 1970-01-01, read big-endian over length bytes. For
        // example, 00 00 0E 10 is 3600 seconds.
        long timestamp = ReadNumber(data, ref index, length, true);

        var startTime = new DateTime(1970, 1, 1);
        //长整型类型是为总秒数
        var ticks = timestamp * TimeSpan.TicksPerSecond;
        var toNow = new TimeSpan(ticks);
        //时区
        return TimeZoneInfo.ConvertTimeFromUtc(startTime.Add(toNow), TimeZoneInfo.Local);
    }

    /// <summary>
    /// 读取BCD字节为时间,BCD由7个字节组成(年2个字节BCD,月月日时分秒1BCD)
    /// </summary>
    public static DateTime ReadDateTimeByBcd(byte[] data, ref int index)
    {
        // The year takes two BCD bytes, so 12 34 gives 1234. Month, day, hour, minute and second
        // follow with one byte each, seven bytes in all.
        var year = ReadUInt16FromBcd(data, ref index);
        var month = BcdToByte(data[index++]);
        var day = BcdToByte(data[index++]);
        var hour = BcdToByte(data[index++]);
        var minute = BcdToByte(data[index++]);
        var second = BcdToByte(data[index++]);
        // An impossible value such as month 0 or day 32 makes the DateTime constructor throw
        // ArgumentOutOfRangeException.
        var time = new DateTime(year, month, day, hour, minute, second);
        return time;
    }

    #endregion

    #endregion

    /// <summary>
    /// 将<see cref="SKBitmap"/> 转为字节
    /// </summary>
    public static byte[] ToBytes(this SKBitmap bitmap)
    {
        // The bitmap is encoded as PNG, and the encoded bytes are copied out before the image and
        // data objects are disposed.
        using var image = SKImage.FromBitmap(bitmap);
        using var data = image.Encode(SKEncodedImageFormat.Png, 100);
        return data.ToArray();

    }
}
