/*
 * Computes a 16-bit CRC with initial value 0xFFFF and the reflected polynomial 0xA001, the
 * parameters of the CRC-16/MODBUS variant. Every overload returns two bytes, high byte first.
 * Invalid or empty input returns two zero bytes instead of throwing.
 */
using System.Collections.Generic;

namespace Ms;

/// <summary>
/// Holds no state; each overload computes its result from its arguments alone.
/// </summary>
public class CrcHelper
{
    /// <summary>
    /// 计算CRC16
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static byte[] CRC16(IList<byte> data)
    {
        // Covers the whole list from offset 0.
        return CRC16(data, 0, data.Count);
    }

    /// <summary>
    /// 计算CRC16
    /// </summary>
    /// <param name="data"></param>
    /// <param name="offset"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    public static byte[] CRC16(IList<byte> data, int offset, int length)
    {
        var count = data.Count;
        // An empty list, or a range that runs past the end, gives 00 00 rather than an exception.
        if (count > 0 && offset + length <= count)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                // Each byte is XORed into the low byte of the register, which is then shifted bit
                // by bit.
                crc = (ushort)(crc ^ (data[offset + i]));
                for (int j = 0; j < 8; j++)
                {
                    // On each shift, if the bit falling out was 1, the register is XORed with
                    // 0xA001.
                    crc = ((crc & 1) != 0) ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }

            byte hi = (byte)((crc & 0xFF00) >> 8);
            byte lo = (byte)(crc & 0x00FF);
            // The high byte goes first in the result.
            return new byte[] { hi, lo };
        }
        else
            return new byte[2];
    }

    /// <summary>
    /// 计算CRC16
    /// </summary>
    /// <param name="datas"></param>
    /// <returns></returns>
    public static byte[] CRC16(params ArraySegment<byte>[] datas)
    {
        // Null or zero segments return 00 00.
        if (datas == null || datas.Length == 0)
            return new byte[2];

        ushort crc = 0xFFFF;
        // The register carries over between segments, so CRC16(a, b) equals the CRC of a and b
        // joined together.
        foreach (var data in datas)
        {
            for (int i = 0; i < data.Count; i++)
            {
                crc = (ushort)(crc ^ (data[i]));
                for (int j = 0; j < 8; j++)
                {
                    crc = ((crc & 1) != 0) ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
        }

        byte hi = (byte)((crc & 0xFF00) >> 8);
        byte lo = (byte)(crc & 0x00FF);
        return new byte[] { hi, lo };
    }

}
