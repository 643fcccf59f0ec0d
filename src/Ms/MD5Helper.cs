/*
 * Computes MD5 hashes of strings and returns lowercase hex, either 16 characters from the middle
 * of the hash or all 32.
 */
using System.Security.Cryptography;
using System.Text;

namespace Ms;

public static class MD5Helper
{
    [Obsolete]
    public static string Encrypt_MD5_16(string ConvertString)
    {
        var md5 = new MD5CryptoServiceProvider();

        // Takes 8 of the 16 hash bytes starting at index 4, that is bytes 4 to 11, which gives 16
        // hex characters once the dashes are removed.
        return BitConverter.ToString(md5.ComputeHash(Encoding.Default.GetBytes(ConvertString)), 4, 8).Replace("-", "")
            .ToLower();
    }

    [Obsolete]
    public static string Encrypt_MD5_32(string AppKey)
    {
        var md5 = new MD5CryptoServiceProvider();

        // The input is encoded as gb2312 here, not Encoding.Default, so for non-ASCII text the two
        // methods hash different bytes.
        var hByte = Encoding.GetEncoding("gb2312").GetBytes(AppKey);

        hByte = md5.ComputeHash(hByte);

        var sb = new StringBuilder(32);

        for (var i = 0; i < hByte.Length; i++) sb.Append(hByte[i].ToString("x").PadLeft(2, '0'));

        return sb.ToString();
    }
}
