// Stand-in: the Chinese character class that PinYinConverter.cs uses is served by no package, so this
// small replacement holds only the members that file calls, and hands the reading itself to ICU's
// "Han-Latin; Latin-ASCII" transliterator.
using System.Collections.ObjectModel;
using ICU4N.Text;

namespace Microsoft.International.Converters.PinYinConverter;

/// <summary>
/// A Chinese character and its pinyin readings, in capitals and without tones.
/// </summary>
public class ChineseChar
{
    private static readonly Transliterator HanToAscii = Transliterator.GetInstance("Han-Latin; Latin-ASCII");

    public ChineseChar(char ch)
    {
        var latin = ToLatin(ch);
        if (!IsReading(ch, latin))
        {
            throw new ArgumentOutOfRangeException(nameof(ch));
        }
        Pinyins = new ReadOnlyCollection<string>([latin.ToUpperInvariant()]);
    }

    /// <summary>
    /// The readings of the character; the transliterator gives one.
    /// </summary>
    public ReadOnlyCollection<string> Pinyins { get; }

    /// <summary>
    /// True for a character that becomes Latin letters.
    /// </summary>
    public static bool IsValidChar(char ch) => IsReading(ch, ToLatin(ch));

    private static bool IsReading(char ch, string latin)
    {
        return latin.Length > 0 && latin != ch.ToString() && latin.All(char.IsAsciiLetter);
    }

    private static string ToLatin(char ch)
    {
        lock (HanToAscii)
        {
            return HanToAscii.Transliterate(ch.ToString()).Trim();
        }
    }
}
