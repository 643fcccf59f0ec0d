using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Ms;
using Ms.Caching;
using Ms.Logging;

// Registration as an application would do it: the cache and log managers come from the container.
var services = new ServiceCollection();
services.AddCache();
services.AddLog();
using var provider = services.BuildServiceProvider();

// A region cache with a read-through value.
var cache = provider.GetRequiredService<ICacheManager>().GetCacher("example");
cache.Set("greeting", "hello", TimeSpan.FromMinutes(5));
var answer = cache.Get<int>("answer", () => 42, DateTime.Now.AddMinutes(5));
Console.WriteLine($"cache: greeting={cache.Get("greeting")}, answer={answer}, keys={string.Join(",", cache.GetAllKey().Order())}");

// An AES round trip.
const string key = "0123456789abcdef";
var cipher = AesHelper.AesEncryptECB("你好, world", key);
Console.WriteLine($"aes: {cipher} -> {AesHelper.Decrypt(cipher, key)}");

// Pinyin initials.
Console.WriteLine($"pinyin: 中华人民共和国 -> {PinYinConverter.ConvertToFirstPinYin("中华人民共和国")}");

// A CRC16 over a packed frame.
var frame = ByteSerializer.ToBytes((ushort)0x0103).Concat(ByteSerializer.ToBytesForEnLv("123456789")).ToArray();
Console.WriteLine($"crc16: {Convert.ToHexString(frame)} -> {Convert.ToHexString(CrcHelper.CRC16(frame.ToList()))}");

provider.GetRequiredService<ILogManager>().Log.Info($"verify code: {VerifyCodeHelper.GetVerifyCode()}");
