// Stand-in: the Chinese character class that PinYinConverter.cs uses is served by no package, so this
// small replacement holds only the members that file calls, and hands the reading itself to ICU's
// "Han-Latin" and "Latin-ASCII" transliterators.
using System.Collections.ObjectModel;
using ICU4N.Text;

namespace Microsoft.International.Converters.PinYinConverter;

/// <summary>
/// A Chinese character and its pinyin readings, in capitals and without tones.
/// </summary>
public class ChineseChar
{
    private static readonly Transliterator HanToLatin = Transliterator.GetInstance("Han-Latin");
    private static readonly Transliterator LatinToAscii = Transliterator.GetInstance("Latin-ASCII");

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
    /// True for a Chinese character: one that the Han-Latin step changes into Latin letters.
    /// </summary>
    public static bool IsValidChar(char ch) => IsReading(ch, ToLatin(ch));

    private static bool IsReading(char ch, string latin)
    {
        return latin.Length > 0 && latin != ch.ToString() && latin.All(char.IsAsciiLetter);
    }

    private static string ToLatin(char ch)
    {
        lock (HanToLatin)
        {
            // A character that Han-Latin leaves as it is (é, Ａ) is not Chinese and stays whole.
            var latin = HanToLatin.Transliterate(ch.ToString());
            return latin == ch.ToString() ? latin : LatinToAscii.Transliterate(latin).Trim();
        }
    }
}
