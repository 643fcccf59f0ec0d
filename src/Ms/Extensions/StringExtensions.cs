/*
 * Format checks for dotted IPv4 strings and dash-separated MAC strings; null input is simply
 * invalid.
 */
using System.Text.RegularExpressions;

namespace Ms.Extensions;

public static class StringExtensions
{
    private static readonly Regex MacRegex = new Regex("^[0-9A-Fa-f]{2}(-[0-9A-Fa-f]{2}){5}$");

    /// <summary>
    /// 是否为IPv4地址，如 192.168.1.1
    /// </summary>
    public static bool IsValidIp(this string? ip)
    {
        var parts = ip?.Split('.');
        // Needs four parts of one to three ASCII digits, each fitting a byte: "256" or an empty
        // part fails, while "01" passes.
        return parts is { Length: 4 } && parts.All(p => p.Length <= 3 && p.All(char.IsAsciiDigit) && byte.TryParse(p, out _));
    }

    /// <summary>
    /// 是否为以-分隔的Mac地址，如 00-1A-2B-3C-4D-5E
    /// </summary>
    public static bool IsValidMac(this string? mac)
    {
        return mac != null && MacRegex.IsMatch(mac);
    }
}
