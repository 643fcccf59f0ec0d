/*
 * Round-trips text through the AES, DES, Base64, MD5 and SHA-1 helpers and checks that the Base64,
 * hex and raw UTF-8 forms of one key and cipher text give the same plain text. It also checks what
 * each helper does with empty input. Keys and IVs are passed as strings whose UTF-8 bytes serve as
 * the key material.
 */
using System.Security.Cryptography;
using System.Text;
using Ms.Common;
using Xunit;

namespace Ms.Tests;

#pragma warning disable CS0612 // MD5Helper is marked obsolete

public class CryptoTests
{
    /// <summary>
    /// Sixteen ASCII characters, so 16 UTF-8 bytes: an AES-128 key in raw form, and the source of
    /// the Base64 and hex key forms below.
    /// </summary>
    private const string Key16 = "0123456789abcdef";

    [Fact]
    public void Aes_RoundTripsThroughEachForm()
    {
        var base64Key = Convert.ToBase64String(Encoding.UTF8.GetBytes(Key16));
        var cipher = AesHelper.AES_Encrypt("你好 hello", base64Key);
        Assert.Equal("你好 hello", AesHelper.AES_Decrypt(cipher, base64Key));

        // Re-encodes the same cipher bytes and key bytes as hex so AesDecrypt, which takes hex for
        // both, can be checked against the Base64 result.
        var hexCipher = Convert.ToHexString(Convert.FromBase64String(cipher));
        var hexKey = Convert.ToHexString(Encoding.UTF8.GetBytes(Key16));
        Assert.Equal("你好 hello", AesHelper.AesDecrypt(hexCipher, hexKey));

        // AesEncryptECB with a UTF-8 key writes the same cipher text as AES_Encrypt.
        Assert.Equal(cipher, AesHelper.AesEncryptECB("你好 hello", Key16));
        Assert.Equal("hello", AesHelper.Decrypt(AesHelper.AesEncryptECB("hello", Key16), Key16));
        // Encrypt returns raw bytes rather than text, so they are Base64-encoded before Decrypt,
        // which reads Base64 cipher text with a UTF-8 key.
        Assert.Equal("hello", AesHelper.Decrypt(Convert.ToBase64String(AesHelper.Encrypt("hello", Key16)), Key16));
    }

    [Fact]
    public void Aes_EmptyInput()
    {
        Assert.Null(AesHelper.AES_Encrypt("", Key16));
        Assert.Null(AesHelper.AesDecrypt("", Key16));
        // AES_Encrypt and AesDecrypt return null on empty input, while Decrypt throws instead.
        Assert.Throws<ArgumentNullException>(() => AesHelper.Decrypt("", Key16));
    }

    [Fact]
    public void Des_RoundTripsWithDefaultAndGivenKey()
    {
        var cipher = DesEncryption.Encrypt("明文 text");
        Assert.Equal("明文 text", DesEncryption.Decrypt(cipher));

        // Key and IV are 8 characters each, matching the 8-byte DES key and block size.
        var own = DesEncryption.Encrypt("明文 text", "k1k2k3k4", "iv1iv2iv");
        Assert.NotEqual(cipher, own);
        Assert.Equal("明文 text", DesEncryption.Decrypt(own, "k1k2k3k4", "iv1iv2iv"));
        // Decrypting with the default key must throw; ThrowsAny accepts any CryptographicException
        // subtype.
        Assert.ThrowsAny<CryptographicException>(() => DesEncryption.Decrypt(own));
    }

    [Fact]
    public void Base64_EncodesAndDecodesText()
    {
        Assert.Equal("YWJj", Base64Helper.Base64Code("abc"));
        // Round-trips non-ASCII text, so encode and decode must use the same text encoding.
        Assert.Equal("中文", Base64Helper.Base64Decode(Base64Helper.Base64Code("中文")));
    }

    [Fact]
    public void Md5_GivesThe32And16CharacterDigests()
    {
        // gb2312 is not built into .NET Core; registering the code-pages provider makes it
        // available for the Chinese case below.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Helper.Encrypt_MD5_32("abc"));
        // The 16-character digest is the 32-character one with its first 8 and last 8 characters
        // removed, as the two strings here show.
        Assert.Equal("3cd24fb0d6963f7d", MD5Helper.Encrypt_MD5_16("abc"));
        // Chinese text is hashed in gb2312: 0xD6D0 is 中.
        Assert.Equal(Convert.ToHexString(MD5.HashData(new byte[] { 0xD6, 0xD0 })).ToLower(), MD5Helper.Encrypt_MD5_32("中"));
    }

    [Fact]
    public void WeChat_ChecksTheSortedSha1Signature()
    {
        // SHA1_Hash returns uppercase hex.
        Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", WeChatHelper.SHA1_Hash("abc"));

        // The signature is SHA-1 over token, 1700000000 and nonce1 sorted as strings and joined,
        // digits first: 1700000000nonce1token; CheckSignature expects it in lowercase.
        var signature = WeChatHelper.SHA1_Hash("1700000000nonce1token").ToLower();
        Assert.True(WeChatHelper.CheckSignature("token", signature, "1700000000", "nonce1"));
        // The comparison is case-sensitive, and a changed nonce or an empty signature also fails.
        Assert.False(WeChatHelper.CheckSignature("token", signature.ToUpper(), "1700000000", "nonce1"));
        Assert.False(WeChatHelper.CheckSignature("token", signature, "1700000000", "nonce2"));
        Assert.False(WeChatHelper.CheckSignature("token", "", "1700000000", "nonce1"));
    }
}
