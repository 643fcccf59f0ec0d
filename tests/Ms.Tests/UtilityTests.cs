/*
 * Checks the shared utilities: JSON helpers with camelCase names and a fixed date format, and key
 * generators, including uniqueness under parallel calls. It also covers the file size and name
 * helpers, the URL, wind direction and pinyin helpers, and the timing helpers TimeoutHelper and
 * WaitingMessagePool. The pool tests depend on the order in which a waiter registers and a reply
 * arrives.
 */
using System.Collections.Concurrent;
using System.Text;
using Ms.Common;
using Ms.Serializer;
using Xunit;

namespace Ms.Tests;

public class UtilityTests
{
    public class Sample
    {
        public string UserName { get; set; } = "";
        public DateTime Time { get; set; }
    }

    [Fact]
    public void Json_UsesCamelCaseAndTheDateFormat()
    {
        var sample = new Sample { UserName = "张三", Time = new DateTime(2024, 1, 2, 3, 4, 5) };
        var json = JsonHelper.Serialize(sample);
        // Names are camelCased, Chinese text is written unescaped, and DateTime uses yyyy-MM-dd
        // HH:mm:ss with no T or offset; deserializing reads that format back to the same value.
        Assert.Equal("{\"userName\":\"张三\",\"time\":\"2024-01-02 03:04:05\"}", json);
        Assert.Equal(sample.Time, JsonHelper.Deserialize<Sample>(json).Time);
        Assert.Equal("张三", ((Sample)JsonHelper.Deserialize(Encoding.UTF8.GetBytes(json), Encoding.UTF8, typeof(Sample))).UserName);

        var serializer = new JsonDataSerializer();
        Assert.Equal("张三", serializer.Deserialize<Sample>(serializer.Serialize(sample)).UserName);
        // A string is written as its raw UTF-8 bytes, not as a quoted JSON string.
        Assert.Equal(Encoding.UTF8.GetBytes("raw"), serializer.Serialize<string>("raw"));
    }

    [Fact]
    public void Json_EmptyInputGivesDefault()
    {
        // Empty text, empty bytes and null input give the type's default: null for a class, 0 for
        // int.
        Assert.Null(JsonHelper.Deserialize<Sample>(""));
        Assert.Equal(0, JsonHelper.Deserialize<int>(Array.Empty<byte>(), Encoding.UTF8));
        Assert.Null(JsonHelper.Deserialize(null!, typeof(Sample)));
    }

    [Fact]
    public void Keys_AreGeneratedInTheirForms()
    {
        Assert.Matches("^[0-9a-f]+$", KeyGenerate.GenerateStringId());
        Assert.Equal(6, KeyGenerate.GenerateStringId(6).Length);
        // GenerateLong(10) gives 10 digits whose first digit is 1 to 8; GenerateLongId gives 20
        // digits.
        Assert.Matches("^[1-8][0-9]{9}$", KeyGenerate.GenerateLong(10));
        Assert.Matches("^[0-9]{20}$", KeyGenerate.GenerateLongId());
    }

    [Fact]
    public void Keys_GenerateLongIdIsUniqueUnderConcurrentCallers()
    {
        var ids = new ConcurrentBag<string>();
        // Eight parallel workers each make 10000 ids, and all 80000 must be distinct.
        Parallel.For(0, 8, new ParallelOptions { MaxDegreeOfParallelism = 8 }, _ =>
        {
            for (var i = 0; i < 10000; i++)
            {
                ids.Add(KeyGenerate.GenerateLongId());
            }
        });
        Assert.Equal(ids.Count, ids.Distinct().Count());
    }

    [Fact]
    public void Files_SizeNameAndExtension()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        try
        {
            File.WriteAllBytes(Path.Combine(folder, "a.bin"), new byte[1024]);
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            // 2048 + 512 = 2560 bytes in a subfolder; with the 1024-byte file the folder totals
            // 3584 bytes.
            File.WriteAllBytes(Path.Combine(folder, "sub", "b.bin"), new byte[2048 + 512]);

            Assert.Equal(1024, FileExtensions.GetFileSize(Path.Combine(folder, "a.bin")));
            // 3584 / 1024 = 3.5 KB, so directory sizes include subfolders; 3584 / 1048576 ≈
            // 0.00342 MB, which rounds to 0.003 at 3 places.
            Assert.Equal(3.5, FileExtensions.GetFileSize(folder, FileSizeUnit.KB));
            Assert.Equal(0.003, FileExtensions.GetFileSize(folder, FileSizeUnit.MB, 3));
            // A missing path reports 0 rather than throwing; the default unit is bytes.
            Assert.Equal(0, FileExtensions.GetFileSize(Path.Combine(folder, "missing")));
        }
        finally
        {
            Directory.Delete(folder, true);
        }

        // The extension starts at the last dot; a name whose only dot is its first character has
        // none, and empty input gives null.
        Assert.Equal(".png", FileExtensions.GetFileExtension("upload/a.b.png"));
        Assert.Equal("", FileExtensions.GetFileExtension(".gitignore"));
        Assert.Null(FileExtensions.GetFileExtension(""));
        Assert.Equal("a.png", FileExtensions.GetFileName("upload/2024/a.png"));
        Assert.Null(FileExtensions.GetFileName(null!));
    }

    [Fact]
    public void Url_GivesTheFirstSegmentOfThreeOrMore()
    {
        // Returns the first of three or more dot-separated segments, lowercased; a two-segment
        // host gives null.
        Assert.Equal("dev", UrlHelper.GetUrlDomainName("Dev.example.com"));
        Assert.Null(UrlHelper.GetUrlDomainName("example.com"));
    }

    /// <summary>
    /// The directions are 北风 north, 东北风 northeast, 东风 east and 西南风 southwest. Eight 45-degree
    /// sectors are centred on the compass points, and a boundary such as 22.5 or 337.5 goes to the
    /// next sector clockwise.
    /// </summary>
    [Theory]
    [InlineData(0f, "北风")]
    [InlineData(22.5f, "东北风")]
    [InlineData(90f, "东风")]
    [InlineData(210f, "西南风")]
    [InlineData(337.5f, "北风")]
    public void Wind_NamesTheSector(float degrees, string direction)
    {
        Assert.Equal(direction, WindHelper.WindDirection(degrees));
    }

    [Fact]
    public void PinYin_GivesInitialsAndKeepsOtherText()
    {
        // Chinese characters become uppercase pinyin initials; spaces, Latin letters and digits
        // pass through unchanged.
        Assert.Equal("ZGR abc1", PinYinConverter.ConvertToFirstPinYin("中国人 abc1"));
        // Accented and full-width letters are not Chinese, so they stay as they are.
        Assert.Equal("café ＡＢ ZW", PinYinConverter.ConvertToFirstPinYin("café ＡＢ 中文"));
        // Null gives an empty string; IsValidChar is true for the Chinese character but false for
        // an ASCII letter and a full-width comma.
        Assert.Equal("", PinYinConverter.ConvertToFirstPinYin(null));
        Assert.True(PinYinConverter.IsValidChar('汉'));
        Assert.False(PinYinConverter.IsValidChar('a'));
        Assert.False(PinYinConverter.IsValidChar('，'));
    }

    [Fact]
    public void Timeout_RunsAfterTheDelayUnlessCleared()
    {
        using var ran = new ManualResetEventSlim();
        // The action runs on another thread after 50 ms; waiting up to 5 seconds leaves room for a
        // slow machine.
        TimeoutHelper.Set(ran.Set, 50);
        Assert.True(ran.Wait(5000));

        var cleared = false;
        var result = TimeoutHelper.Set(() => cleared = true, 200);
        TimeoutHelper.Clear(result);
        // 400 ms is twice the delay, long enough for the cleared action to have run if Clear had
        // not stopped it.
        Thread.Sleep(400);
        Assert.False(cleared);
    }

    [Fact]
    public void WaitingPool_WaitIsAnsweredBySet()
    {
        var pool = new WaitingMessagePool<int, string>();
        // WaitAction registers the waiter for key 1 before starting the action, so the Set from
        // the background task answers it.
        Assert.True(pool.WaitAction(1, "tag", () => Task.Run(() => pool.Set(1, "pong")), 5000, out var response));
        Assert.Equal("pong", response);
    }

    [Fact]
    public void WaitingPool_TimeoutsAndOneWaiterPerKey()
    {
        var pool = new WaitingMessagePool<string, string>(StringComparer.OrdinalIgnoreCase);
        Assert.False(pool.Wait("a", 20, out var response));
        Assert.Null(response);

        // A Set with no waiter for the key is dropped, so the later Wait still times out.
        pool.Set("a", "dropped");
        Assert.False(pool.Wait("a", "tag", 20, out _));

        object? tag = null;
        var second = true;
        // While the outer wait holds key a, GetTag finds its tag through the case-insensitive
        // comparer and a second Wait on the same key fails; afterwards the tag is removed.
        pool.WaitAction("a", "tag", () =>
        {
            tag = pool.GetTag("A");
            second = pool.Wait("a", 5000, out _);
        }, 20, out _);
        Assert.Equal("tag", tag);
        Assert.False(second);
        Assert.Null(pool.GetTag("a"));

        var started = DateTime.UtcNow;
        // WaitFunc returns false when the function returns false, and returns the reply when the
        // function sets one and returns true; the 4-second check shows neither call waited out its
        // 5000 ms timeout.
        Assert.False(pool.WaitFunc("a", null, () => false, 5000, out _));
        Assert.True(pool.WaitFunc("a", null, () => { pool.Set("a", "now"); return true; }, 5000, out response));
        Assert.Equal("now", response);
        Assert.True(DateTime.UtcNow - started < TimeSpan.FromSeconds(4));
    }
}
