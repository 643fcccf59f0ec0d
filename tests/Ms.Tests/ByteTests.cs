/*
 * Tests pin down the byte helpers. They cover a two-byte CRC16 over lists, array slices and
 * segment chains, and number and BCD packing that defaults to big-endian with an optional
 * little-endian flag. They also cover fixed, plain and length-prefixed string and hex packing,
 * IPv4 and MAC conversion with validation, dates read from Unix timestamps and BCD, and PNG
 * encoding of a bitmap. The read tests pack values and then read them back in order through one
 * shared index that each read advances.
 */
using System.Text;
using SkiaSharp;
using Xunit;

namespace Ms.Tests;

public class ByteTests
{
    /// <summary>
    /// ASCII "123456789", the input whose CRC every case below compares.
    /// </summary>
    private static readonly byte[] Digits = Encoding.ASCII.GetBytes("123456789");

    [Fact]
    public void Crc16_OfListOffsetAndSegments()
    {
        Assert.Equal(new byte[] { 0x4B, 0x37 }, CrcHelper.CRC16(Digits.ToList()));

        // Two header bytes are prepended. Offset 2 with length 9 picks out exactly the digits, and
        // segments (2,4) and (6,5) split them 4 + 5, so all three calls must give the plain list's
        // CRC, carried across segments.
        var framed = new byte[] { 0xAA, 0xBB }.Concat(Digits).ToArray();
        Assert.Equal(new byte[] { 0x4B, 0x37 }, CrcHelper.CRC16(framed, 2, 9));
        Assert.Equal(new byte[] { 0x4B, 0x37 },
            CrcHelper.CRC16(new ArraySegment<byte>(framed, 2, 4), new ArraySegment<byte>(framed, 6, 5)));
    }

    [Fact]
    public void Crc16_OutOfRangeOrEmptyGivesZeroes()
    {
        // Offset 5 plus length 5 reaches index 10, past the 9 bytes, yet the result is two zero
        // bytes instead of a throw; an empty list or segment array gives the same.
        Assert.Equal(new byte[2], CrcHelper.CRC16(Digits, 5, 5));
        Assert.Equal(new byte[2], CrcHelper.CRC16(new List<byte>()));
        Assert.Equal(new byte[2], CrcHelper.CRC16(Array.Empty<ArraySegment<byte>>()));
    }

    [Fact]
    public void Numbers_PackAndReadBackInBothByteOrders()
    {
        // The default order puts the most significant byte first; passing false reverses it.
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, ByteSerializer.ToBytes(0x01020304));
        Assert.Equal(new byte[] { 4, 3, 2, 1 }, ByteSerializer.ToBytes(0x01020304, false));

        // Seven values of 8, 4, 2, 2, 4, 8 and 8 bytes, 36 in all, in alternating byte orders, so
        // a read with the wrong order or width would shift every later value.
        var data = ByteSerializer.ToBytes(-2L)
            .Concat(ByteSerializer.ToBytes(0xFEDCBA98u, false))
            .Concat(ByteSerializer.ToBytes((short)-3))
            .Concat(ByteSerializer.ToBytes((ushort)0xABCD, false))
            .Concat(ByteSerializer.ToBytes(1.5f))
            .Concat(ByteSerializer.ToBytes(-2.25d, false))
            .Concat(ByteSerializer.ToBytes(ulong.MaxValue - 1, false)).ToArray();
        var index = 0;
        Assert.Equal(-2L, ByteSerializer.ReadInt64(data, ref index));
        Assert.Equal(0xFEDCBA98u, ByteSerializer.ReadUInt32(data, ref index, false));
        Assert.Equal((short)-3, ByteSerializer.ReadInt16(data, ref index));
        Assert.Equal((ushort)0xABCD, ByteSerializer.ReadUInt16(data, ref index, false));
        Assert.Equal(1.5f, ByteSerializer.ReadFloat(data, ref index));
        Assert.Equal(-2.25d, ByteSerializer.ReadDouble(data, ref index, false));
        Assert.Equal(ulong.MaxValue - 1, ByteSerializer.ReadUInt64(data, ref index, false));
        // The index has advanced by exactly the 36 packed bytes.
        Assert.Equal(data.Length, index);

        index = 0;
        // The width is an argument here: bytes 2, 1 read little-endian give 0x0102, which is 258.
        Assert.Equal(0x0102, ByteSerializer.ReadNumber(new byte[] { 2, 1 }, ref index, 2, false));
        // Index 2 plus 9 bytes stays inside the 36-byte buffer, so the throw comes from the width
        // of 9 itself.
        Assert.Throws<ArgumentOutOfRangeException>(() => ByteSerializer.ReadNumber(data, ref index, 9));
    }

    [Fact]
    public void Bcd_PacksAndReadsBack()
    {
        // BCD stores two decimal digits per byte with the tens in the high nibble: 12345678
        // becomes 12 34 56 78.
        Assert.Equal(new byte[] { 0x12, 0x34, 0x56, 0x78 }, ByteSerializer.ToBcdBytes(12345678));
        // A long always takes 8 bytes, zero-padded on the left, so 123 ends in 01 23.
        Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, 0x01, 0x23 }, ByteSerializer.ToBcdBytes(123L));
        Assert.Equal((byte)0x45, ByteSerializer.ByteToBcd(45));

        // Four bytes for the int, then the short 9876 as 98 76, read back in that order.
        var data = ByteSerializer.ToBcdBytes(12345678).Concat(ByteSerializer.ToBcdBytes((short)9876)).ToArray();
        var index = 0;
        Assert.Equal(12345678, ByteSerializer.ReadInt32FromBcd(data, ref index));
        Assert.Equal((short)9876, ByteSerializer.ReadInt16FromBcd(data, ref index));
        index = 0;
        // A 2-byte BCD read from the start yields only the first four digits, 1234.
        Assert.Equal(1234L, ByteSerializer.ReadNumberFromBcd(data, ref index, 2));
    }

    [Fact]
    public void Strings_PackFixedPlainAndWithLength()
    {
        // A fixed length pads with zero bytes or truncates: "ab" in 4 gives 61 62 00 00, and "abc"
        // in 1 keeps only 61.
        Assert.Equal(new byte[] { 0x61, 0x62, 0, 0 }, ByteSerializer.ToBytesForFixLen("ab", 4));
        Assert.Equal(new byte[] { 0x61 }, ByteSerializer.ToBytesForFixLen("abc", 1));
        Assert.Equal(new byte[] { 0x61, 0x62 }, ByteSerializer.ToBytesForEn("ab"));

        // Lv prefixes a one-byte length and Lv2 a two-byte big-endian one; lengths count UTF-8
        // bytes, so "中" gets 3 followed by E4 B8 AD.
        var data = ByteSerializer.ToBytesForEnLv("中")
            .Concat(ByteSerializer.ToBytesForEnLv2("ab"))
            .Concat(ByteSerializer.ToBytesForEn("xyz")).ToArray();
        Assert.Equal(new byte[] { 3, 0xE4, 0xB8, 0xAD, 0, 2, 0x61, 0x62 }, data[..8]);
        var index = 0;
        Assert.Equal("中", ByteSerializer.ReadStringByLv(data, ref index));
        Assert.Equal("ab", ByteSerializer.ReadStringByLv2(data, ref index));
        // A plain string carries no length, so the reader is told it: 3.
        Assert.Equal("xyz", ByteSerializer.ReadString(data, ref index, 3));

        // 256 one-byte characters overflow a one-byte length, whose maximum is 255.
        Assert.Throws<ArgumentOutOfRangeException>(() => ByteSerializer.ToBytesForEnLv(new string('a', 256)));
    }

    [Fact]
    public void Hex_PacksAndReadsBack()
    {
        // Spaces are skipped, and an odd digit count gains a leading zero: "123" becomes 01 23.
        Assert.Equal(new byte[] { 0x31, 0x32, 0x33 }, ByteSerializer.ToBytesForHex("31 32 33"));
        Assert.Equal(new byte[] { 0x01, 0x23 }, ByteSerializer.ToBytesForHex("123"));

        var data = ByteSerializer.ToBytesForHexLv("ABCD").Concat(ByteSerializer.ToBytesForHexLv2("0102")).ToArray();
        // Hex lengths count bytes, not digits: "ABCD" is 2 bytes, prefixed 2 in Lv and 00 02 in
        // Lv2.
        Assert.Equal(new byte[] { 2, 0xAB, 0xCD, 0, 2, 1, 2 }, data);
        var index = 0;
        Assert.Equal("ABCD", ByteSerializer.ReadHexStringByLv(data, ref index));
        Assert.Equal("0102", ByteSerializer.ReadHexStringByLv2(data, ref index));
    }

    [Fact]
    public void IpAndMac_PackAndReadBack()
    {
        // An IPv4 address packs to 4 bytes and a MAC to 6; mixed-case MAC input reads back in
        // upper case.
        var data = ByteSerializer.IpToBytes("192.168.1.20").Concat(ByteSerializer.MacToBytes("00-1A-2b-3C-4D-5E")).ToArray();
        Assert.Equal(new byte[] { 192, 168, 1, 20, 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E }, data);
        var index = 0;
        Assert.Equal("192.168.1.20", ByteSerializer.ReadIpString(data, ref index));
        Assert.Equal("00-1A-2B-3C-4D-5E", ByteSerializer.ReadMacString(data, ref index));
    }

    [Theory]
    [InlineData("256.1.1.1")]
    [InlineData("1.2.3")]
    [InlineData("a.b.c.d")]
    public void Ip_RejectsBadAddresses(string ip)
    {
        // Rejected cases: a part above 255, only three parts, and non-digit parts.
        Assert.Throws<ArgumentException>(() => ByteSerializer.IpToBytes(ip));
    }

    [Theory]
    [InlineData("00:1A:2B:3C:4D:5E")]
    [InlineData("00-1A-2B-3C-4D")]
    [InlineData("00-1A-2B-3C-4D-5G")]
    public void Mac_RejectsBadAddressesNamingTheMac(string mac)
    {
        // Colons, five pairs and a non-hex digit all fail, each with a message beginning "MAC(".
        var error = Assert.Throws<ArgumentException>(() => ByteSerializer.MacToBytes(mac));
        Assert.StartsWith("MAC(", error.Message);
    }

    [Fact]
    public void Dates_ReadFromTimestampAndBcd()
    {
        // A zone with daylight saving: a summer timestamp must take summer's offset, not 1970's.
        var zone = Environment.GetEnvironmentVariable("TZ");
        // One of the two timestamps falls in summer time, so the zone's offset must be taken per
        // instant; ClearCachedData drops the cached local zone so the new TZ value is read.
        Environment.SetEnvironmentVariable("TZ", "America/New_York");
        TimeZoneInfo.ClearCachedData();
        try
        {
            foreach (var timestamp in new[] { 1700000000, 1690000000 })
            {
                // The timestamp is packed as 4 big-endian bytes and read back as local time.
                var data = ByteSerializer.ToBytes(timestamp);
                var start = 0;
                Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(timestamp).LocalDateTime,
                    ByteSerializer.ReadDateTimeByTimestamp(data, ref start, 4));
            }
        }
        finally
        {
            // TZ is restored even after a failure, since all tests share the process.
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }

        var index = 0;
        // Seven BCD bytes: the year as four digits in two bytes, then month, day, hour, minute and
        // second, one byte each.
        var bcd = new byte[] { 0x20, 0x24, 0x12, 0x31, 0x23, 0x59, 0x58 };
        Assert.Equal(new DateTime(2024, 12, 31, 23, 59, 58), ByteSerializer.ReadDateTimeByBcd(bcd, ref index));
        Assert.Equal(7, index);
    }

    [Fact]
    public void Bitmap_BecomesPngBytes()
    {
        using var bitmap = new SKBitmap(4, 3);
        bitmap.Erase(SKColors.Red);
        // ToBytes encodes the bitmap as PNG, checked here by the signature bytes 89 50 4E 47 and
        // by decoding it back.
        var png = bitmap.ToBytes();
        using var decoded = SKBitmap.Decode(png);
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, png[..4]);
        // The bottom-right pixel of the 4×3 bitmap; the lossless encoding returns exactly red.
        Assert.Equal(SKColors.Red, decoded.GetPixel(3, 2));
    }
}
