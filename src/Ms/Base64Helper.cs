namespace Ms;

using System;
using System.Text;

/// <summary>
/// base 64
/// </summary>
public class Base64Helper
{
    /// <summary>
    /// 将字符串用Base64加密
    /// </summary>
    /// <param name="Message"></param>
    /// <returns></returns>
    public static string Base64Code(string Message)
    {
        byte[]? bytes = Encoding.Default.GetBytes(Message);
        return Convert.ToBase64String(bytes);
    }

    /// <summary>
    /// 将字符串用Base64解密
    /// </summary>
    /// <param name="Message"></param>
    /// <returns></returns>
    public static string Base64Decode(string Message)
    {
        byte[]? outputb = Convert.FromBase64String(Message);
        return Encoding.Default.GetString(outputb);
    }

}
