/*
 * Replaces each character that ChineseChar recognises with the first letter of its first listed
 * pinyin reading and copies every other character unchanged.
 */
using System.Text;
using Microsoft.International.Converters.PinYinConverter;

namespace Ms;

public static class PinYinConverter
{
    /// <summary>
    /// 返回拼音首字母，其他文本则返回原文
    /// </summary>
    /// <param name="chineseStr"></param>
    public static string ConvertToFirstPinYin(string? chineseStr)
    {
        // Null returns an empty string instead of throwing; an empty input also gives empty
        // output.
        if (chineseStr == null)
            return "";

        var charArray = chineseStr.ToCharArray();
        var sb = new StringBuilder();
        foreach (var ch in charArray)
        {
            if (IsValidChar(ch))
            {
                //是有效字符
                var chineseChar = new ChineseChar(ch);
                // Pinyins[0] is the first listed reading, so for a character with several readings
                // the others are ignored.
                var pinyin = chineseChar.Pinyins[0].ToString();
                sb.Append(pinyin.Substring(0, 1));
            }
            else
            {
                sb.Append(ch);
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// 判断汉字是否为常用汉字
    /// </summary>
    /// <param name="ch"></param>
    public static bool IsValidChar(char ch)
    {
        return ChineseChar.IsValidChar(ch);
    }
}
